/*
 * Plays whole stages through the host and checks what the screen output shows along with the
 * counters in StageSceneDataHandler: judgement of each kind of note with score, combo and fever,
 * the vibration and voice settings, pause and the resume countdown, the saved note offset, and
 * leaving from the pause menu. WaitForMusic times are song positions; in these charts the first
 * note is touched for excellent at 2.28 s. Engine.exceptionCount is checked at the end of a long
 * play, so errors raised during any frame fail the test.
 */
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>
/// J10 (playing a stage) and J11 (pausing it and leaving).
/// </summary>
public class StageTests : TestWorld
{
	/// <summary>
	/// Shorthand for the stage's shared data.
	/// </summary>
	private static StageSceneDataHandler stage_ { get { return StageSceneDataHandler.instance; } }

	[Fact]
	public void EveryKindOfNoteIsJudgedByItsTouchAndAMissResetsTheCombo()
	{
		BootToDJList();
		// DJ 0's first song, Normal, pattern B: the eight-note chart from the music-list tests.
		StartStage( 0, "Normal", "PatternB" );
		GameHost.Wait( 0.1f );
		Assert.Contains( "animation Count playing", GameHost.Screen() );
		Assert.Contains( "eg_start_count", GameHost.Screen() );
		// During the count-in no note is on screen yet, and a tap there scores nothing.
		WaitForMusic( 1.0f );
		Assert.DoesNotContain( "note ", GameHost.Screen() );
		Tap( 680, 120 );
		Assert.Equal( 0, stage_.score );
		// By 1.4 s the first note shows in the centre slot.
		WaitForMusic( 1.4f );
		Assert.Contains( "note tile_normal_", GameHost.Screen() );
		Assert.Contains( "at center", GameHost.Screen() );

		// A finger left on the slot from before the note's window judges nothing; a new touch does.
		GameHost.Touch( 480, 320 );
		// The finger has been down since before the note's window; lifting it and tapping again is
		// what judges the note.
		WaitForMusic( 2.2f );
		GameHost.Release();
		WaitForMusic( 2.28f );
		Tap( 480, 320 );
		Assert.Equal( 1, stage_.excellentCount );
		// One excellent is worth 18750 here and adds 150 to the fever gauge.
		Assert.Equal( 18750, stage_.score );
		Assert.Equal( "1", Text( "UI/Stage/Combo" ) );
		Assert.Equal( 150.0f, stage_.feverValue, 1 );

		// A press at 3.2 s that is dragged right to (680, 320) at 3.28 s and released judges the
		// second note.
		WaitForMusic( 3.2f );
		GameHost.Touch( 480, 320 );
		WaitForMusic( 3.28f );
		GameHost.Move( 680, 320 );
		GameHost.Release();
		Assert.Equal( 2, stage_.excellentCount );

		WaitForMusic( 4.28f );
		// The host reports that the press landed on the leftup slot.
		Assert.Equal( "pressed leftup", GameHost.Touch( 280, 520 ) );
		WaitForMusic( 5.25f );
		// While held, the note adds excellents over time, 4 or 5 by 5.25 s depending on frame
		// timing.
		int heldTicks = stage_.excellentCount - 2;
		Assert.InRange( heldTicks, 4, 5 );
		GameHost.Release();
		// The release adds one more, on top of the two earlier notes and the ticks.
		Assert.Equal( 3 + heldTicks, stage_.excellentCount );

		WaitForMusic( 6.3f );
		// Three taps 0.1 s apart on the hit note, which counts each of them.
		for( int i = 0; i < 3; ++i ) { Tap( 480, 120 ); GameHost.Wait( 0.1f ); }
		Assert.Equal( 3, StageNoteDataHandler.instance.GetNoteData( 4 ).touchCount );
		int afterHits = stage_.excellentCount;
		// By 7.75 s the hit's end is judged with no touch, adding one excellent.
		WaitForMusic( 7.75f );
		Assert.Equal( afterHits + 1, stage_.excellentCount );
		int scoreBeforeEarly = stage_.score;

		// A tap slightly early on the next note gives a great.
		WaitForMusic( 7.86f );
		Tap( 480, 520 );
		Assert.Equal( 1, stage_.greatCount );
		Assert.InRange( stage_.comboCount, 6, 20 );
		// A great is worth 13125 plus 15 % for the combo: 13125 * 15 / 100 = 1968 in integer
		// division, 15093 in all.
		Assert.Equal( 13125 + 13125 * 15 / 100, stage_.score - scoreBeforeEarly );
		// The fever gauge has reached 1000 and nothing has been missed yet.
		Assert.Equal( 1000.0f, stage_.feverValue );
		Assert.Equal( 0, stage_.missCount );
		Assert.True( 0 < stage_.comboCount );

		// Letting the next note pass counts a miss and resets the combo.
		WaitForMusic( 9.8f );
		Assert.Equal( 1, stage_.missCount );
		Assert.Equal( 0, stage_.comboCount );
		// The miss takes the gauge from 1000 down to 625.
		Assert.Equal( 625.0f, stage_.feverValue );
		// The gauge segments follow the new value: segment 3's frame shows, segment 4's does not,
		// and segment 3's fill has alpha 0.125.
		Assert.True( Shows( "UI/Stage/FeverGauge/Segment3/Frame" ) );
		Assert.False( Shows( "UI/Stage/FeverGauge/Segment4/Frame" ) );
		Assert.Equal( 0.125f, GameHost.Find( "UI/Stage/FeverGauge/Segment3/Fill" ).GetComponent<UISprite>().alpha, 3 );
		Assert.Equal( "0", Text( "UI/Stage/Combo" ) );
		Assert.Equal( stage_.score.ToString(), Text( "UI/Stage/Score" ) );
		// No exception was raised during the stage.
		Assert.Equal( 0, Engine.exceptionCount );
	}

	[Fact]
	public void VibrationAndTheJudgementVoiceFollowTheSettings()
	{
		BootToDJList();
		StartStage( 1, "Easy", "PatternA" );
		WaitForMusic( 2.28f );
		Tap( 480, 320 );
		// One excellent vibrates once and plays the perfect voice while the settings are at their
		// defaults.
		Assert.Equal( 1, Handheld.vibrationCount );
		Assert.Contains( "eg_judge_perfect", GameHost.Screen() );
		Assert.Contains( "effect BGEffectNadia playing", GameHost.Screen() );

		// The second boot starts from a fresh engine with a zero vibration count, so 0 below shows
		// the off setting took effect.
		Engine.Reset();
		GameHost.ResetStatics();
		BootToDJList();
		Send( "UI/DJList/SettingButton", "OnClick" );
		Send( "UI/DJList/Setting/VibrationOff", "OnClick" );
		Send( "UI/DJList/Setting/VoiceEffectOff", "OnClick" );
		StartStage( 1, "Easy", "PatternA" );
		WaitForMusic( 2.28f );
		Tap( 480, 320 );
		Assert.Equal( 1, stage_.excellentCount );
		// The note is still judged; only the vibration and the voice are missing.
		Assert.Equal( 0, Handheld.vibrationCount );
		Assert.DoesNotContain( "eg_judge_perfect", GameHost.Screen() );
	}

	[Fact]
	public void PauseFreezesTheSongAndResumeCountsDownBeforeGoingOn()
	{
		BootToDJList();
		StartStage( 1, "Easy", "PatternA" );
		WaitForMusic( 1.5f );
		Send( "UI/Stage/Pause", "OnClick" );
		// Music progress is read as the pause begins and must not move while paused.
		float pausedAt = stage_.currentAudioProgressTime;
		Assert.True( Shows( "UI/Stage/PauseMenu" ) );
		Assert.True( stage_.paused );
		// Two seconds paused: the song's audio is not in the output and progress is unchanged.
		GameHost.Wait( 2.0f );
		Assert.DoesNotContain( "friday_night (", GameHost.Screen() );
		Assert.Equal( pausedAt, stage_.currentAudioProgressTime );

		// Resume hides the menu and plays the countdown animation first.
		Send( "UI/Stage/PauseMenu/Resume", "OnClick" );
		Assert.False( Shows( "UI/Stage/PauseMenu" ) );
		Assert.Contains( "animation Count playing", GameHost.Screen() );
		GameHost.Wait( 0.5f );
		// 0.5 s into the countdown, progress has moved at most 0.05 s from the pause point.
		float counting = stage_.currentAudioProgressTime;
		Assert.InRange( counting, pausedAt, pausedAt + 0.05f );
		// Progress stays put for the rest of the countdown.
		GameHost.Wait( 2.0f );
		Assert.Equal( counting, stage_.currentAudioProgressTime );
		// After about 3.5 s the stage is unpaused and the music has moved on by 0.2 to 0.8 s.
		GameHost.Wait( 1.0f );
		Assert.False( stage_.paused );
		Assert.InRange( stage_.currentAudioProgressTime, counting + 0.2f, counting + 0.8f );
		WaitForMusic( 2.28f );
		Tap( 480, 320 );
		Assert.Equal( 1, stage_.excellentCount );

		// Pausing again in the countdown keeps the notes' own speed: the judged note's end plays out.
		Send( "UI/Stage/Pause", "OnClick" );
		// The second pause comes 1 s into the first countdown.
		Send( "UI/Stage/PauseMenu/Resume", "OnClick" );
		GameHost.Wait( 1.0f );
		Send( "UI/Stage/Pause", "OnClick" );
		Send( "UI/Stage/PauseMenu/Resume", "OnClick" );
		WaitForMusic( 2.8f );
		// By 2.8 s the judged note's end tile has already gone from the centre.
		Assert.DoesNotContain( "note tile_normal_end at center", GameHost.Screen() );
	}

	[Fact]
	public void TheSavedNoteOffsetMovesTheFirstStagesBestTouchTime()
	{
		BootToDJList();
		Send( "UI/DJList/SettingButton", "OnClick" );
		// The setting value is sent as text; with 0.8 saved, the excellent tap lands at 2.88 s
		// instead of 2.28 s.
		Send( "UI/DJList", "OnEventSettingNoteSynchro", "0.8" );
		Send( "UI/DJList/Setting/Close", "OnClick" );
		StartStage( 1, "Easy", "PatternA" );
		WaitForMusic( 2.88f );
		Tap( 480, 320 );
		Assert.Equal( 1, stage_.excellentCount );
	}

	[Fact]
	public void PausingInTheFirstCountdownAndResumingStillBringsTheNotes()
	{
		BootToDJList();
		StartStage( 1, "Easy", "PatternA" );
		// 1.5 s after the stage starts, still inside the opening countdown.
		GameHost.Wait( 1.5f );
		Send( "UI/Stage/Pause", "OnClick" );
		Send( "UI/Stage/PauseMenu/Resume", "OnClick" );
		WaitForMusic( 2.28f );
		Tap( 480, 320 );
		Assert.Equal( 1, stage_.excellentCount );
	}

	[Fact]
	public void LeavingForTheMusicListGoesThroughAnAdUnlessNoAdsIsOwned()
	{
		BootToDJList();
		StartStage( 1, "Easy", "PatternA" );
		WaitForMusic( 1.0f );
		Send( "UI/Stage/Pause", "OnClick" );
		// The pause menu's music-list button shows an ad and pays 5 records.
		Send( "UI/Stage/PauseMenu/MusicList", "OnClick" );
		Assert.Equal( "Thank you!\r\nYou got 5 records!", Text( "UI/Stage/Popup/Contents" ) );
		Assert.Equal( 5, StoreInventory.GetItemBalance( "record" ) );
		Go( "UI/Stage/Popup/Ok/OK", "OnClick", "MusicList" );
		// The frozen time scale is back at 1 in the music list, and the stage's song has stopped.
		Assert.Equal( 1.0f, Time.timeScale );
		Assert.DoesNotContain( "friday_night", GameHost.Screen() );

		StoreInventory.GiveItem( "no_advertisement", 1 );
		Send( "UI/MusicList/Panel/List/MusicListItem(Clone)[1]", "OnClick" );
		// Reopening the song shows no PatternA selection carried over from the earlier StartStage.
		Assert.False( Shows( "UI/MusicList/SelectDifficulty/PatternASelected" ) );
		Go( "UI/MusicList/SelectDifficulty/Easy", "OnClick", "Stage" );
		// The new stage starts without the pause menu.
		Assert.False( Shows( "UI/Stage/PauseMenu" ) );
		WaitForMusic( 1.0f );
		Send( "UI/Stage/Pause", "OnClick" );
		// With no_advertisement owned, the button goes straight to MusicList, no records are
		// added, and the stage UI is gone.
		Go( "UI/Stage/PauseMenu/MusicList", "OnClick", "MusicList" );
		Assert.Equal( 5, StoreInventory.GetItemBalance( "record" ) );
		Assert.False( Shows( "UI/Stage" ) );
	}
}
