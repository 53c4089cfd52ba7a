/*
 * Reads the save path from the command line, launches the game, then runs one typed command per
 * line of standard input until input ends, the line "quit" arrives or the game sets GameHost.quit.
 * Blank lines and lines starting with "#" are skipped, each command is echoed, and Run_ turns its
 * words into one GameHost call whose reply, if any, is printed.
 */
using System;
using System.Globalization;

/// <summary>
/// The program's start: plays the game from typed commands on standard input.
/// </summary>
public static class Program
{
	private const string usage_ =
		"commands: wait SECONDS | send PATH METHOD [ARG] | touch X Y | move X Y | release | key escape | screen | quit";

	public static int Main( string[] _args )
	{
		string save = "save.txt";
		// Stopping one short of the end ignores a trailing "--save" with no value, and a later
		// pair wins: "--save a.txt --save b.txt" gives b.txt.
		for( int i = 0; i + 1 < _args.Length; ++i )
		{
			if( "--save" == _args[i] ) save = _args[ i + 1 ];
		}
		Console.WriteLine( "[host] save file " + save + "; " + usage_ );
		GameHost.Launch( save );

		string line;
		while( !GameHost.quit && null != ( line = Console.ReadLine() ) )
		{
			line = line.Trim();
			if( 0 == line.Length || line.StartsWith( "#" ) ) continue;
			Console.WriteLine( "> " + line );
			if( "quit" == line ) break;
			// Splitting into at most four words keeps the rest of the line, inner spaces included,
			// as the send argument; the trimmed line is non-empty here, so there is always a first
			// word.
			string result = Run_( line.Split( new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries ) );
			if( null != result ) Console.Write( result.EndsWith( "\n" ) ? result : result + "\n" );
		}
		if( GameHost.quit ) Console.WriteLine( "[host] the game has quit" );
		return 0;
	}

	private static string Run_( string[] _words )
	{
		float x, y;
		switch( _words[0] )
		{
		case "wait":
			// The invariant culture makes "0.5" parse whatever the machine's locale; negative
			// times are refused.
			if( 2 != _words.Length || !float.TryParse( _words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x ) || 0 > x ) return "usage: wait SECONDS";
			GameHost.Wait( x );
			return null;
		case "send":
			if( 3 > _words.Length ) return "usage: send PATH METHOD [ARG]";
			return GameHost.Send( _words[1], _words[2], 4 == _words.Length ? _words[3] : null );
		case "touch":
		case "move":
			if( 3 != _words.Length || !float.TryParse( _words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x ) || !float.TryParse( _words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y ) ) return "usage: " + _words[0] + " X Y";
			// Move prints nothing, while touch prints GameHost's reply.
			if( "move" == _words[0] ) { GameHost.Move( x, y ); return null; }
			return GameHost.Touch( x, y );
		case "release":
			GameHost.Release();
			return null;
		case "key":
			if( 2 != _words.Length || "escape" != _words[1] ) return "usage: key escape";
			GameHost.KeyEscape();
			return null;
		case "screen":
			return GameHost.Screen();
		default:
			return "unknown command; " + usage_;
		}
	}
}
