/*
 * Drives the music-list scene through the TestWorld helpers: each test boots, opens one DJ's song
 * list and checks the song rows, the difficulty popup, the coin charge, the chart path the stage
 * receives and buying a locked song with records. The assertions show a boot starting with 500
 * coins and 0 records, so each test can trace the balance from those numbers. Tests that change
 * the store take or give items before the list opens, or between clicks.
 */
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>
/// J9: choosing a song, a difficulty and a pattern on the music list, paying and playing.
/// </summary>
public class MusicListTests : TestWorld
{
	/// <summary>
	/// Tests append an index such as [0] to pick one cloned row, then a child name such as /Title.
	/// </summary>
	private const string songs_ = "UI/MusicList/Panel/List/MusicListItem(Clone)";
	private const string popup_ = "UI/MusicList/SelectDifficulty";

	/// <summary>
	/// Boots to the DJ list and clicks the row at _dj; Go is given MusicList as the scene that
	/// click should reach.
	/// </summary>
	private void OpenMusicList_( int _dj )
	{
		BootToDJList();
		Go( "UI/DJList/Panel/List/DJListItem(Clone)[" + _dj + "]", "OnClick", "MusicList" );
	}

	[Fact]
	public void ASongIsPlayedAtTheChosenDifficultyAndPatternForItsPrice()
	{
		// The first song of DJ 0 needs no purchase: its price reads 0, Play is shown and Lock is
		// hidden.
		OpenMusicList_( 0 );
		Assert.Equal( "Start the Party", Text( songs_ + "[0]/Title" ) );
		Assert.Equal( "DJ Nadia", Text( songs_ + "[0]/Composer" ) );
		Assert.Equal( "0", Text( songs_ + "[0]/Price" ) );
		Assert.Equal( "Friday Night", Text( songs_ + "[1]/Title" ) );
		Assert.True( Shows( songs_ + "[0]/Play" ) );
		Assert.False( Shows( songs_ + "[0]/Lock" ) );

		// Clicking an owned row opens the difficulty popup with one price per difficulty; the
		// pattern selection starts on Random.
		Send( songs_ + "[0]", "OnClick" );
		Assert.Equal( "0", Text( popup_ + "/EasyPrice" ) );
		Assert.Equal( "30", Text( popup_ + "/NormalPrice" ) );
		Assert.Equal( "50", Text( popup_ + "/HardPrice" ) );
		Assert.True( Shows( popup_ + "/PatternRandomSelected" ) );
		// Closing the popup charges nothing, so the balance is still the starting 500.
		Send( popup_ + "/Close", "OnClick" );
		Assert.False( Shows( popup_ ) );
		Assert.Equal( 500, StoreInventory.GetItemBalance( "coin" ) );

		Send( songs_ + "[0]", "OnClick" );
		// Choosing pattern B moves the selection mark off Random, as the next two asserts check.
		Send( popup_ + "/PatternB", "OnClick" );
		Assert.True( Shows( popup_ + "/PatternBSelected" ) );
		Assert.False( Shows( popup_ + "/PatternRandomSelected" ) );
		// Normal costs 30, so once the stage scene has loaded the balance is 500 - 30 = 470.
		Go( popup_ + "/Normal", "OnClick", "Stage" );
		Assert.Equal( 470, StoreInventory.GetItemBalance( "coin" ) );
		// The chart path joins the song folder, the difficulty and the pattern letter:
		// start_the_party, normal, b.
		Assert.Equal( "Music/start_the_party/normal_b", StageSceneDataHandler.instance.noteDataFilePath );
		Assert.Equal( AppReference.eMusicDiffculty.normal, StageSceneDataHandler.instance.musicDiffculty );
		Assert.Equal( 8, StageNoteDataHandler.instance.GetCount() );
		Assert.Equal( AppReference.eNoteType.hitHead, StageNoteDataHandler.instance.GetNoteType( 4 ) );
		// A pattern picked by hand is not flagged as random for the result screen.
		Assert.False( ResultSceneDataHandler.instance.isRandomPattern );
		// After 3.5 s the song's name shows in the host's screen output, which means its audio is
		// playing.
		GameHost.Wait( 3.5f );
		Assert.Contains( "start_the_party (", GameHost.Screen() );
	}

	[Fact]
	public void ARandomPatternPicksChartAOrBOrCAndIsRemembered()
	{
		OpenMusicList_( 0 );
		Send( songs_ + "[0]", "OnClick" );
		Go( popup_ + "/Easy", "OnClick", "Stage" );
		// With no pattern picked, Easy draws one of three charts.
		int pattern = StageSceneDataHandler.instance.selectedPatternValue;
		Assert.InRange( pattern, 0, 2 );
		// The drawn value picks the file letter from "abc": 0 gives easy_a, 1 gives easy_b, 2
		// gives easy_c.
		Assert.Equal( "Music/start_the_party/easy_" + "abc"[ pattern ], StageSceneDataHandler.instance.noteDataFilePath );
		// The result data keeps both the random flag and the value that was drawn.
		Assert.True( ResultSceneDataHandler.instance.isRandomPattern );
		Assert.Equal( pattern, ResultSceneDataHandler.instance.selectedPattern );
		// Easy is free here, so the balance stays 500.
		Assert.Equal( 500, StoreInventory.GetItemBalance( "coin" ) );
	}

	[Fact]
	public void WithTooFewCoinsTheShopIsOfferedAndNothingIsPaid()
	{
		// 500 - 300 leaves 200 coins, which is below the 250 that Hard costs on DJ 2's first song;
		// the preferences are saved before OpenMusicList_ boots again.
		BootToIntro();
		StoreInventory.TakeItem( "coin", 300 );
		PlayerPrefs.Save();
		OpenMusicList_( 2 );
		Send( songs_ + "[0]", "OnClick" );
		Assert.Equal( "250", Text( popup_ + "/HardPrice" ) );
		// With 200 coins Hard brings up the not-enough-coins prompt and does not start the stage.
		Send( popup_ + "/Hard", "OnClick" );
		Assert.Equal( "Don't have enough coins.\r\nDo you want to purchase more?", Text( "UI/MusicList/Popup/Contents" ) );
		// No only closes the prompt, so Hard is pressed again to reach Yes.
		Send( "UI/MusicList/Popup/YesNo/No", "OnClick" );
		Assert.False( Shows( "UI/MusicList/Popup" ) );
		// Yes opens the shop while staying in the MusicList scene, and the balance stays 200.
		Send( popup_ + "/Hard", "OnClick" );
		Send( "UI/MusicList/Popup/YesNo/Yes", "OnClick" );
		Assert.True( Shows( "UI/MusicList/Shop" ) );
		Assert.Equal( "MusicList", Application.loadedLevelName );
		Assert.Equal( 200, StoreInventory.GetItemBalance( "coin" ) );
	}

	[Fact]
	public void ASongNotOwnedIsBoughtWithRecords()
	{
		BootToIntro();
		// Taking away the one owned copy locks DJ 2's second song.
		StoreInventory.TakeItem( "music_Beethoven_Virus", 1 );
		PlayerPrefs.Save();
		OpenMusicList_( 2 );
		Assert.True( Shows( songs_ + "[1]/Lock" ) );
		Assert.False( Shows( songs_ + "[1]/Play" ) );
		Assert.Equal( "800", Text( songs_ + "[1]/Price" ) );
		// A locked row opens the purchase dialog instead of the difficulty popup.
		Send( songs_ + "[1]", "OnClick" );
		Assert.False( Shows( popup_ ) );
		Assert.Equal( "Beethoven Virus", Text( "UI/MusicList/PurchaseMusic/Name" ) );
		Assert.Equal( "800 Records", Text( "UI/MusicList/PurchaseMusic/Price" ) );
		// With 0 records the 800-record price fails and offers more records.
		Send( "UI/MusicList/PurchaseMusic/Yes", "OnClick" );
		Assert.Equal( "Don't have enough records.\r\nDo you want to purchase more?", Text( "UI/MusicList/Popup/Contents" ) );
		Send( "UI/MusicList/Popup/YesNo/No", "OnClick" );

		// Exactly 800 records, so the purchase leaves a record balance of 0.
		StoreInventory.GiveItem( "record", 800 );
		Send( songs_ + "[1]", "OnClick" );
		Send( "UI/MusicList/PurchaseMusic/Yes", "OnClick" );
		Assert.Equal( "Purchase Success.\r\nThank You!", Text( "UI/MusicList/Popup/Contents" ) );
		Assert.Equal( 0, StoreInventory.GetItemBalance( "record" ) );
		Assert.Equal( 1, StoreInventory.GetItemBalance( "music_Beethoven_Virus" ) );
		// The row unlocks as soon as the purchase succeeds, before OK is pressed.
		Assert.False( Shows( songs_ + "[1]/Lock" ) );
		Send( "UI/MusicList/Popup/Ok/OK", "OnClick" );
		// Once bought, the same row opens the difficulty popup.
		Send( songs_ + "[1]", "OnClick" );
		Assert.True( Shows( popup_ ) );
	}
}
