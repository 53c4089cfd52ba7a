// Stand-in for the Unity engine's assets: Resources.Load from the game's resource folder (text
// files become a TextAsset, WAV files an AudioClip whose length comes from the file's header) and
// PlayerPrefs, the saved values, kept in a plain text file whose location is settable.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private string text_;

		public TextAsset( string _name, string _text )
		{
			name = _name;
			text_ = _text;
		}

		public string text { get { return text_; } }
	}

	public class AudioClip : Object
	{
		private float length_;

		public float length { get { return length_; } }

		/// <summary>
		/// Only the name and a length of lengthSamples divided by frequency are kept here, so 44100
		/// samples at 22050 Hz give 2 seconds; channels and stream are ignored and the clip holds
		/// no sample data, while a Unity clip stores the samples of each channel.
		/// </summary>
		public static AudioClip Create( string _name, int _lengthSamples, int _channels, int _frequency, bool _stream )
		{
			AudioClip clip = new AudioClip();
			clip.name = _name;
			clip.length_ = (float)_lengthSamples / _frequency;
			return clip;
		}

		internal static AudioClip FromWav( string _name, byte[] _data )
		{
			int channels = BitConverter.ToInt16( _data, 22 );
			int frequency = BitConverter.ToInt32( _data, 24 );
			int bitsPerSample = BitConverter.ToInt16( _data, 34 );
			int offset = 12;
			while( offset + 8 <= _data.Length && "data" != Encoding.ASCII.GetString( _data, offset, 4 ) )
			{
				offset += 8 + BitConverter.ToInt32( _data, offset + 4 );
			}
			int dataSize = offset + 8 <= _data.Length ? BitConverter.ToInt32( _data, offset + 4 ) : 0;
			return Create( _name, dataSize / ( channels * bitsPerSample / 8 ), channels, frequency, false );
		}
	}

	public static class Resources
	{
		private static Dictionary<string, Object> loaded_ = new Dictionary<string, Object>();

		/// <summary>
		/// The game's resource folder; by default the Resources folder beside the program.
		/// </summary>
		public static string rootPath = Path.Combine( AppContext.BaseDirectory, "Resources" );

		public static Object Load( string _path )
		{
			Object asset;
			if( loaded_.TryGetValue( _path, out asset ) ) return asset;
			string directory = Path.GetDirectoryName( Path.Combine( rootPath, _path ) );
			string file = Path.GetFileName( _path );
			if( Directory.Exists( directory ) )
			{
				foreach( string candidate in Directory.GetFiles( directory, file + ".*" ) )
				{
					if( Path.GetFileNameWithoutExtension( candidate ) != file ) continue;
					// Only .csv, .xml and .txt files become text and only .wav files become audio
					// in this stub, and other files with the name are passed over; Unity also
					// loads other text and audio formats from its Resources folders.
					switch( Path.GetExtension( candidate ).ToLowerInvariant() )
					{
					case ".csv":
					case ".xml":
					case ".txt":
						asset = new TextAsset( file, File.ReadAllText( candidate ) );
						break;
					case ".wav":
						asset = AudioClip.FromWav( file, File.ReadAllBytes( candidate ) );
						break;
					}
					if( null != (object)asset ) break;
				}
			}
			loaded_[ _path ] = asset;
			return asset;
		}

		internal static void Clear()
		{
			loaded_.Clear();
		}
	}

	public static class PlayerPrefs
	{
		private static Dictionary<string, object> values_ = new Dictionary<string, object>();
		private static bool dirty_ = false;

		/// <summary>
		/// The save file. Set it before the engine starts; Engine.Reset reads it again.
		/// </summary>
		public static string path = "save.txt";

		public static bool HasKey( string _key ) { return values_.ContainsKey( _key ); }

		public static int GetInt( string _key ) { object value; return values_.TryGetValue( _key, out value ) && value is int ? (int)value : 0; }

		public static float GetFloat( string _key ) { object value; return values_.TryGetValue( _key, out value ) && value is float ? (float)value : 0.0f; }

		public static string GetString( string _key ) { object value; return values_.TryGetValue( _key, out value ) && value is string ? (string)value : string.Empty; }

		public static void SetInt( string _key, int _value ) { Set_( _key, _value ); }

		public static void SetFloat( string _key, float _value ) { Set_( _key, _value ); }

		public static void SetString( string _key, string _value ) { Set_( _key, _value ); }

		private static void Set_( string _key, object _value )
		{
			values_[ _key ] = _value;
			dirty_ = true;
		}

		/// <summary>
		/// One line per key: key, type letter and value, tab separated.
		/// </summary>
		public static void Save()
		{
			if( !dirty_ ) return;
			StringBuilder text = new StringBuilder();
			foreach( KeyValuePair<string, object> pair in values_ )
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is float ? ( (float)pair.Value ).ToString( "R", CultureInfo.InvariantCulture ) : Convert.ToString( pair.Value, CultureInfo.InvariantCulture );
				text.Append( pair.Key ).Append( '\t' ).Append( type ).Append( '\t' ).Append( value ).Append( '\n' );
			}
			File.WriteAllText( path, text.ToString() );
			dirty_ = false;
		}

		internal static void Reload()
		{
			values_.Clear();
			dirty_ = false;
			if( !File.Exists( path ) ) return;
			foreach( string line in File.ReadAllLines( path ) )
			{
				string[] parts = line.Split( '\t' );
				if( 3 != parts.Length ) continue;
				string value = parts[2];
				if( "i" == parts[1] ) values_[ parts[0] ] = int.Parse( value, CultureInfo.InvariantCulture );
				else if( "f" == parts[1] ) values_[ parts[0] ] = float.Parse( value, CultureInfo.InvariantCulture );
				else values_[ parts[0] ] = value;
			}
		}
	}
}
