/*
 * Plays stages through to the result screen and checks fever, stage clear, grade, earned coins,
 * the best score kept in PlayerPrefs, and the result screen's count-up, retry and music-list
 * buttons. PlayEasyAPerfectly_ is the shared setup: all six notes of easy A judged excellent,
 * which leaves the fever gauge at 1000. The fever tests hold one touch and move it between the
 * eight trigger points in ring_. Scene changes are awaited by stepping the engine until the level
 * name reads Result.
 */
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>
/// J12 (fever and stage clear) and J13 (the result screen).
/// </summary>
public class ResultTests : TestWorld
{
	/// <summary>
	/// Eight screen points on a circle centred at (480, 320) with radius 250: 230 = 480 - 250, 570
	/// = 320 + 250, and the diagonals sit about 177 px off each axis, which is 250 times cos 45
	/// degrees, so each index is 45 degrees from the next.
	/// </summary>
	private static readonly float[][] ring_ =
	{
		new float[] { 230, 320 }, new float[] { 303, 497 }, new float[] { 480, 570 }, new float[] { 657, 497 },
		new float[] { 730, 320 }, new float[] { 657, 143 }, new float[] { 480, 70 }, new float[] { 303, 143 },
	};

	/// <summary>
	/// Shorthand for the stage's shared data, read after each step of play.
	/// </summary>
	private static StageSceneDataHandler stage_ { get { return StageSceneDataHandler.instance; } }

	/// <summary>
	/// Every note of dj_nadia's "Start the Party" easy A, touched on time.
	/// </summary>
	private void PlayEasyAPerfectly_()
	{
		StartStage( 0, "Easy", "PatternA" );
		// One note per slot: centre, up, down, left, right, then centre again, each 200 px from
		// the centre.
		float[][] notes = { new float[] { 480, 320 }, new float[] { 480, 520 }, new float[] { 480, 120 }, new float[] { 280, 320 }, new float[] { 680, 320 }, new float[] { 480, 320 } };
		for( int i = 0; i < notes.Length; ++i )
		{
			// Note i is touched at 2.28 + i s of music, one second apart.
			WaitForMusic( 2.28f + i );
			Tap( notes[i][0], notes[i][1] );
		}
		Assert.Equal( 6, stage_.excellentCount );
	}

	/// <summary>
	/// Moves the held finger onto trigger _trigger and lets 0.06 s pass so the stage handles the
	/// move before the next step.
	/// </summary>
	private static void SpinTo_( int _trigger )
	{
		GameHost.Move( ring_[ _trigger ][0], ring_[ _trigger ][1] );
		GameHost.Wait( 0.06f );
	}

	[Fact]
	public void EachLapRoundTheFeverRingAddsABonusThenTheStageClears()
	{
		BootToDJList();
		PlayEasyAPerfectly_();
		// The score with no fever bonus, which the lap checks below measure against.
		Assert.Equal( 102495, stage_.score );
		Assert.Equal( 1000.0f, stage_.feverValue );
		Assert.False( Shows( "FeverTriggers" ) );
		// The fever triggers appear only by 8.0 s of music.
		WaitForMusic( 8.0f );
		Assert.True( Shows( "FeverTriggers" ) );
		Assert.Contains( "effect EntireFeverIn playing", GameHost.Screen() );
		WaitForMusic( 11.8f );
		Assert.Contains( "effect FeverTouch playing", GameHost.Screen() );

		// From the left trigger clockwise: the first step sets the way round, and the finger is
		// back on that trigger a lap later.
		GameHost.Touch( ring_[0][0], ring_[0][1] );
		// step % 8 visits triggers 1 to 7, then 0, then 1 again for step 9; the 5000 bonus (102495
		// to 107495) lands only at step 9.
		for( int step = 1; step <= 9; ++step )
		{
			SpinTo_( step % 8 );
			Assert.Equal( 9 == step ? 107495 : 102495, stage_.score );
		}
		Assert.True( GameHost.Find( "UI/Stage/FeverBonus" ).GetComponent<Animation>().isPlaying );
		Assert.Contains( "eg_score", GameHost.Screen() );
		// Each step adds one step of spin, which the friction takes away before the next.
		Assert.Equal( 0.0f, GameHost.Find( "FeverEffects/FeverTouch" ).transform.localRotation.eulerAngles.z );
		// Turning back starts a new lap from the left trigger; it stops one step short.
		for( int step = 8; step >= 1; --step ) SpinTo_( step % 8 );
		// Going back through triggers 0, 7, 6 ... 1 is one step short of a lap, so no second
		// bonus.
		Assert.Equal( 107495, stage_.score );
		GameHost.Release();
		// After the release the score label catches up with the bonus within 1.2 s.
		GameHost.Wait( 1.2f );
		Assert.Equal( "107495", Text( "UI/Stage/Score" ) );

		while( "Result" != Application.loadedLevelName ) Engine.Step();
		// Grade A pays 4 coins: 500 + 4 = 504; the PlayerPrefs key read next holds the 107495 just
		// played.
		Assert.Equal( AppReference.eResultGrade.A, ResultSceneDataHandler.instance.grade );
		Assert.Equal( 4, ResultSceneDataHandler.instance.resultCoin );
		Assert.Equal( 504, StoreInventory.GetItemBalance( "coin" ) );
		Assert.Equal( 107495, PlayerPrefs.GetInt( "736IV4NE" ) );

		// The next fever starts with no lap in progress.
		GameHost.Wait( 0.5f );
		// Retry starts the same song again on the same difficulty and pattern.
		Go( "UI/Result/Retry", "OnClick", "Stage" );
		// Centre taps at each note time carry the play on to the next fever.
		for( int i = 0; i < 6; ++i )
		{
			WaitForMusic( 2.28f + i );
			GameHost.Touch( 480, 320 );
			GameHost.Release();
		}
		WaitForMusic( 11.8f );
		int score = stage_.score;
		// A single touch on the left trigger must not finish a lap, so the score stays where it
		// was.
		GameHost.Touch( ring_[0][0], ring_[0][1] );
		GameHost.Wait( 0.06f );
		Assert.Equal( score, stage_.score );
		// Neither play raised an exception in the engine.
		Assert.Equal( 0, Engine.exceptionCount );
	}

	[Fact]
	public void PauseDuringFeverEndsItAndClearsAtOnceAndALowerScoreKeepsTheBest()
	{
		BootToDJList();
		// The stored best, 200000, is above anything this play can score.
		PlayerPrefs.SetInt( "736IV4NE", 200000 );
		PlayEasyAPerfectly_();
		WaitForMusic( 8.5f );
		Assert.True( Shows( "FeverTriggers" ) );
		// Pausing while the triggers show skips the pause menu and reaches Result within 0.2 s.
		Send( "UI/Stage/Pause", "OnClick" );
		Assert.False( Shows( "UI/Stage/PauseMenu" ) );
		GameHost.Wait( 0.2f );
		Assert.Equal( "Result", Application.loadedLevelName );
		Assert.Equal( AppReference.eResultGrade.A, ResultSceneDataHandler.instance.grade );
		Assert.Equal( 4, ResultSceneDataHandler.instance.resultCoin );
		// The lower score leaves the stored best unchanged.
		Assert.Equal( 200000, PlayerPrefs.GetInt( "736IV4NE" ) );
	}

	[Fact]
	public void TheResultCountsUpItsNumbersAndRetryPaysAndPlaysAgain()
	{
		BootToDJList();
		// Normal costs 30 for this song, so the balance becomes 500 - 30 = 470; one tap out of
		// five notes gives 1 excellent and 4 misses.
		StartStage( 1, "Normal", "PatternA" );
		WaitForMusic( 2.28f );
		Tap( 480, 320 );
		while( "Result" != Application.loadedLevelName ) Engine.Step();
		Assert.Equal( 470, StoreInventory.GetItemBalance( "coin" ) );
		// By 0.3 s into the result screen the rank image shows E.
		GameHost.Wait( 0.3f );
		Assert.Contains( "eg_rank_E", GameHost.Screen() );
		GameHost.Wait( 1.5f );
		// 1.8 s in, the count-up has finished: 30000 for the one excellent, and no coins earned.
		Assert.Equal( "30000", Text( "UI/Result/TotalScore" ) );
		Assert.Equal( "1", Text( "UI/Result/Excellent" ) );
		Assert.Equal( "4", Text( "UI/Result/Miss" ) );
		Assert.Equal( "470", Text( "UI/Result/Coin" ) );
		Assert.Equal( "0", Text( "UI/Result/EarnedCoin" ) );
		Assert.Equal( "30", Text( "UI/Result/RetryPrice" ) );

		// Retry pays the shown 30 again: 470 - 30 = 440, and the stage score starts from 0.
		Go( "UI/Result/Retry", "OnClick", "Stage" );
		Assert.Equal( 440, StoreInventory.GetItemBalance( "coin" ) );
		Assert.Equal( "0", Text( "UI/Stage/Score" ) );
		WaitForMusic( 2.28f );
		Tap( 480, 320 );
		WaitForMusic( 3.28f );
		Tap( 480, 520 );
		while( "Result" != Application.loadedLevelName ) Engine.Step();
		GameHost.Wait( 0.5f );
		// 0.5 s into the screen the total is still counting up toward 60000, which two excellents
		// at 30000 each make.
		int halfway = int.Parse( Text( "UI/Result/TotalScore" ) );
		Assert.InRange( halfway, 1, 59999 );
		GameHost.Wait( 1.0f );
		Assert.Equal( "60000", Text( "UI/Result/TotalScore" ) );
		Assert.Equal( "2", Text( "UI/Result/Excellent" ) );
		Assert.Equal( "3", Text( "UI/Result/Miss" ) );
		Assert.Equal( "440", Text( "UI/Result/Coin" ) );
	}

	[Fact]
	public void RetryWithTooFewCoinsOffersTheShopAndARandomPatternIsDrawnAgain()
	{
		BootToDJList();
		StartStage( 1, "Normal", "PatternRandom" );
		// 18 s without a touch lets the stage end on its own and reach Result.
		GameHost.Wait( 18.0f );
		Assert.True( ResultSceneDataHandler.instance.isRandomPattern );
		// 470 - 450 leaves 20, below the 30 that Retry costs.
		StoreInventory.TakeItem( "coin", 450 );
		Send( "UI/Result/Retry", "OnClick" );
		Assert.Equal( "Don't have enough coins.\r\nDo you want to purchase more?", Text( "UI/Result/Popup/Contents" ) );
		Send( "UI/Result/Popup/YesNo/Yes", "OnClick" );
		Assert.True( Shows( "UI/Result/Shop" ) );
		// The shop opens on the result screen and nothing is charged.
		Assert.Equal( 20, StoreInventory.GetItemBalance( "coin" ) );
		Assert.Equal( "Result", Application.loadedLevelName );

		// 20 + 100 = 120 coins, and Retry then charges 30, leaving 90.
		StoreInventory.GiveItem( "coin", 100 );
		Go( "UI/Result/Retry", "OnClick", "Stage" );
		Assert.Equal( 90, StoreInventory.GetItemBalance( "coin" ) );
		// The retried stage and the result data hold the same pattern value.
		Assert.Equal( ResultSceneDataHandler.instance.selectedPattern, stage_.selectedPatternValue );
		// For this song the path ends in chart, with no difficulty or pattern letter.
		Assert.Equal( "Music/friday_night/chart", stage_.noteDataFilePath );
	}

	[Fact]
	public void TheMusicListIsReachedThroughAnAdUnlessNoAdsIsOwned()
	{
		// Without no_advertisement the music-list button shows an ad first and pays 5 records.
		PlayToResult();
		Send( "UI/Result/MusicList", "OnClick" );
		Assert.Equal( "Thank you!\r\nYou got 5 records!", Text( "UI/Result/Popup/Contents" ) );
		Assert.Equal( 5, StoreInventory.GetItemBalance( "record" ) );
		Go( "UI/Result/Popup/Ok/OK", "OnClick", "MusicList" );

		// Owning no_advertisement skips the ad, so Go reaches MusicList directly and the records
		// stay at 5.
		StoreInventory.GiveItem( "no_advertisement", 1 );
		Send( "UI/MusicList/Panel/List/MusicListItem(Clone)[1]", "OnClick" );
		Go( "UI/MusicList/SelectDifficulty/Easy", "OnClick", "Stage" );
		GameHost.Wait( 18.0f );
		Go( "UI/Result/MusicList", "OnClick", "MusicList" );
		Assert.Equal( 5, StoreInventory.GetItemBalance( "record" ) );
	}
}
