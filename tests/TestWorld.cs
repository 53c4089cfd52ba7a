using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// A fresh engine and fresh game singletons for each test, with its own save file in a temporary
/// directory.
/// </summary>
public abstract class TestWorld : IDisposable
{
	protected readonly string folder_ = Path.Combine( Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString( "N" ) );

	protected TestWorld()
	{
		Directory.CreateDirectory( folder_ );
		PlayerPrefs.path = Path.Combine( folder_, "save.txt" );
		Resources.rootPath = Path.Combine( AppContext.BaseDirectory, "Resources" );
		GameHost.ResetStatics();
		Engine.Reset();
	}

	/// <summary>
	/// Writes a resource file of the test's own; resources then load from the test's folder.
	/// </summary>
	protected void WriteResource( string _path, string _text )
	{
		Resources.rootPath = Path.Combine( folder_, "Resources" );
		string file = Path.Combine( Resources.rootPath, _path );
		Directory.CreateDirectory( Path.GetDirectoryName( file ) );
		File.WriteAllText( file, _text );
	}

	protected string save_ { get { return Path.Combine( folder_, "save.txt" ); } }

	/// <summary>
	/// Starts the program on this test's save and runs until the Intro screen shows.
	/// </summary>
	protected void BootToIntro()
	{
		GameHost.Launch( save_ );
		GameHost.Wait( 4.0f );
		Assert.Equal( "Intro", Application.loadedLevelName );
	}

	/// <summary>
	/// Boots past the consent popup and starts the game: the DJ list shows.
	/// </summary>
	protected void BootToDJList()
	{
		BootToIntro();
		PlayerPrefs.SetString( "17S3GR1S", "Accepted" );
		Send( "UI/Intro/Start", "OnClick" );
		GameHost.Wait( 0.5f );
		Assert.Equal( "DJList", Application.loadedLevelName );
	}

	/// <summary>
	/// From the DJ list, starts a song of dj_nadia at a difficulty and pattern (a button name of
	/// the difficulty popup: PatternRandom, PatternA, PatternB, PatternC).
	/// </summary>
	protected void StartStage( int _song, string _difficulty, string _pattern )
	{
		Go( "UI/DJList/Panel/List/DJListItem(Clone)[0]", "OnClick", "MusicList" );
		Send( "UI/MusicList/Panel/List/MusicListItem(Clone)[" + _song + "]", "OnClick" );
		Send( "UI/MusicList/SelectDifficulty/" + _pattern, "OnClick" );
		Go( "UI/MusicList/SelectDifficulty/" + _difficulty, "OnClick", "Stage" );
	}

	/// <summary>
	/// Runs until the song has played that long.
	/// </summary>
	protected static void WaitForMusic( float _time )
	{
		for( int frame = 0; frame < 2000 && StageSceneDataHandler.instance.currentAudioProgressTime < _time; ++frame ) Engine.Step();
		Assert.True( StageSceneDataHandler.instance.currentAudioProgressTime >= _time );
	}

	/// <summary>
	/// A tap: the finger goes down at a screen point and comes up again.
	/// </summary>
	protected static void Tap( float _x, float _y )
	{
		GameHost.Touch( _x, _y );
		GameHost.Release();
	}

	/// <summary>
	/// Plays a chart of five notes without touching them and waits for the result screen.
	/// </summary>
	protected void PlayToResult()
	{
		BootToDJList();
		StartStage( 1, "Easy", "PatternRandom" );
		GameHost.Wait( 20.0f );
		Assert.Equal( "Result", Application.loadedLevelName );
	}

	/// <summary>
	/// Leaves a scene through a button and waits for the next level.
	/// </summary>
	protected static void Go( string _path, string _method, string _level )
	{
		Send( _path, _method );
		GameHost.Wait( 0.2f );
		Assert.Equal( _level, Application.loadedLevelName );
	}

	protected static void Send( string _path, string _method, string _argument = null )
	{
		Assert.Null( GameHost.Send( _path, _method, _argument ) );
	}

	protected static bool Shows( string _path )
	{
		return null != GameHost.Find( _path );
	}

	protected static string Text( string _path )
	{
		GameObject go = GameHost.Find( _path );
		Assert.NotNull( go );
		UILabel label = go.GetComponent<UILabel>();
		return null != label ? label.text : go.GetComponent<NUINumberScript>().number;
	}

	public void Dispose()
	{
		try { Directory.Delete( folder_, true ); } catch( IOException ) {}
	}
}
