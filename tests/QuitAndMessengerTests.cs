/*
 * Checks the back key's quit prompt on each scene that shows it, and EventMessenger's delivery by
 * message type. While the prompt is up, time runs at float.Epsilon; No puts it back at 1 and Yes
 * sets GameHost.quit. The messenger test records what each listener hears into one list, so both
 * order and removal show in a single assert.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// J14 (the back key's quit prompt) and J15 (EventMessenger).
/// </summary>
public class QuitAndMessengerTests : TestWorld
{
	/// <summary>
	/// Presses escape on the scene whose UI root is _set, checks the prompt text and the frozen
	/// time scale, then answers with the button named _answer.
	/// </summary>
	private static void AnswerBackKey_( string _set, string _answer )
	{
		GameHost.KeyEscape();
		Assert.Equal( "Are you sure you want to quit the game ?", Text( "UI/" + _set + "/Popup/Contents" ) );
		Assert.Equal( float.Epsilon, Time.timeScale );
		Send( "UI/" + _set + "/Popup/YesNo/" + _answer, "OnClick" );
	}

	[Fact]
	public void TheBackKeyAsksBeforeQuittingOnTheListsTheStageAndTheResult()
	{
		// Escape during launch and again on the intro neither leaves Intro nor changes the time
		// scale.
		GameHost.Launch( save_ );
		GameHost.Wait( 1.0f );
		GameHost.KeyEscape();
		GameHost.Wait( 3.0f );
		GameHost.KeyEscape();
		Assert.Equal( "Intro", Application.loadedLevelName );
		Assert.Equal( 1.0f, Time.timeScale );

		PlayerPrefs.SetString( "17S3GR1S", "Accepted" );
		Send( "UI/Intro/Start", "OnClick" );
		GameHost.Wait( 0.5f );
		AnswerBackKey_( "DJList", "No" );
		Assert.False( Shows( "UI/DJList/Popup" ) );
		Assert.Equal( 1.0f, Time.timeScale );
		// DJ 1's first song on Easy with pattern A, then 1 s into the stage before the prompt.
		StartStage( 1, "Easy", "PatternA" );
		GameHost.Wait( 1.0f );
		AnswerBackKey_( "Stage", "No" );
		Assert.Equal( 1.0f, Time.timeScale );
		while( "Result" != Application.loadedLevelName ) Engine.Step();
		// The stage runs to its end by itself before the result screen's prompt is checked.
		AnswerBackKey_( "Result", "No" );
		// Leaving the result for the music list goes through an OK popup first, and Go waits for
		// MusicList.
		Send( "UI/Result/MusicList", "OnClick" );
		Go( "UI/Result/Popup/Ok/OK", "OnClick", "MusicList" );
		AnswerBackKey_( "MusicList", "Yes" );
		Assert.True( GameHost.quit );
	}

	private class Greeting : EventMessageBase { public string text; }

	private class Farewell : EventMessageBase {}

	[Fact]
	public void ListenersGetTheMessagesOfTheirTypeUntilRemoved()
	{
		List<string> heard = new List<string>();
		// The delegate is kept in a variable so the same instance can be passed to RemoveListener.
		EventMessenger.EventDelegate<Greeting> listener = _message => heard.Add( _message.text );
		EventMessenger.instance.AddListener( listener );
		EventMessenger.instance.AddListener<Farewell>( _message => heard.Add( "farewell" ) );
		EventMessenger.instance.Raise( new Greeting { text = "hello" } );
		EventMessenger.instance.Raise( new Farewell() );
		EventMessenger.instance.RemoveListener( listener );
		EventMessenger.instance.Raise( new Greeting { text = "again" } );
		// Greeting reaches only its own listener and Farewell only its own; "again" is missing
		// because the Greeting listener was removed before that Raise.
		Assert.Equal( new[] { "hello", "farewell" }, heard );
		// Raising a null message throws instead of being skipped.
		Assert.Throws<ArgumentNullException>( () => EventMessenger.instance.Raise<Greeting>( null ) );
	}
}
