/*
 * Boots to the DJ list and drives its flows through UI messages: listing, opening each DJ's music
 * list, buying a DJ, user info and settings. Each step reads back labels, sprite names and which
 * objects show. Settings are also checked again after a fresh boot, so what is asserted there
 * comes from what was saved.
 */
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>
/// J4 (the DJ list), J5 (user info) and J6 (settings).
/// </summary>
public class DJListTests : TestWorld
{
	/// <summary>
	/// Items of the list are told apart by the [n] suffix appended to this path, in the order the
	/// DJ table gives them.
	/// </summary>
	private const string list_ = "UI/DJList/Panel/List/DJListItem(Clone)";

	[Fact]
	public void TheDJsAreListedInTableOrderAndEachOpensItsOwnMusicList()
	{
		BootToDJList();
		Assert.Equal( "dj_nadia_on", GameHost.Find( list_ + "[0]/SymbolOn" ).GetComponent<UISprite>().spriteName );
		Assert.Equal( "dj_max_on", GameHost.Find( list_ + "[1]/SymbolOn" ).GetComponent<UISprite>().spriteName );
		Assert.Equal( "dj_sky_on", GameHost.Find( list_ + "[2]/SymbolOn" ).GetComponent<UISprite>().spriteName );
		Assert.False( Shows( list_ + "[2]/Lock" ) );
		// The list's price label groups digits as 1,000, while the purchase popup below shows the
		// same price as 1000 Records.
		Assert.Equal( "1,000", GameHost.Find( list_ + "[2]" ).GetComponent<DJListItemScript>().priceLabel.text );
		Assert.Equal( "500", Text( "UI/DJList/Coin" ) );
		Assert.Equal( "0", Text( "UI/DJList/Record" ) );
		// Dragging an item plays the move sound, whose sound objects go when it is over.
		int sources = Object.FindObjectsOfType( typeof( AudioSource ) ).Length;
		Send( list_ + "[1]", "OnDragEvent" );
		Assert.Contains( "eg_category_move", GameHost.Screen() );
		GameHost.Wait( 1.0f );
		// Counting sources before and after, rather than expecting a fixed number, keeps the check
		// independent of how many sources the list scene already holds.
		Assert.Equal( sources, Object.FindObjectsOfType( typeof( AudioSource ) ).Length );

		// Each Go names the level expected next. The DJ at index 1 must lead to MusicList, whose
		// first title and symbol must be that DJ's.
		Go( list_ + "[1]", "OnClick", "MusicList" );
		Assert.Equal( "Give me Groove", Text( "UI/MusicList/Panel/List/MusicListItem(Clone)[0]/Title" ) );
		Assert.Equal( "dj_max_on", GameHost.Find( "UI/MusicList/DJSymbol" ).GetComponent<UISprite>().spriteName );
		Go( "UI/MusicList/Back", "OnClick", "DJList" );
		// Choosing index 0 after coming back shows a different first title, so the music list is
		// built for the DJ that was chosen.
		Go( list_ + "[0]", "OnClick", "MusicList" );
		Assert.Equal( "Start the Party", Text( "UI/MusicList/Panel/List/MusicListItem(Clone)[0]/Title" ) );
		Go( "UI/MusicList/Back", "OnClick", "DJList" );
		Go( "UI/DJList/Back", "OnClick", "Intro" );
		Assert.Equal( 0, Engine.exceptionCount );
	}

	[Fact]
	public void ADJNotOwnedIsBoughtWithRecordsOrTheShopIsOffered()
	{
		// The DJ is removed and saved while on the Intro, then the DJ list is booted again, so it
		// is built from a state where the DJ at index 2 is not owned.
		BootToIntro();
		StoreInventory.TakeItem( "dj_sky", 1 );
		PlayerPrefs.Save();
		BootToDJList();
		Assert.True( Shows( list_ + "[2]/Lock" ) );
		Send( list_ + "[2]", "OnClick" );
		Assert.Equal( "DJ SKY", Text( "UI/DJList/PurchaseDJ/Name" ) );
		Assert.Equal( "1000 Records", Text( "UI/DJList/PurchaseDJ/Price" ) );
		Send( "UI/DJList/PurchaseDJ/No", "OnClick" );
		Assert.False( Shows( "UI/DJList/PurchaseDJ" ) );

		// With no records the purchase ends in a popup. Its Yes opens the shop and closes the
		// popup.
		Send( list_ + "[2]", "OnClick" );
		Send( "UI/DJList/PurchaseDJ/Yes", "OnClick" );
		Assert.Equal( "Don't have enough records.\r\nDo you want to purchase more?", Text( "UI/DJList/Popup/Contents" ) );
		Send( "UI/DJList/Popup/YesNo/Yes", "OnClick" );
		Assert.True( Shows( "UI/DJList/Shop" ) );
		Assert.False( Shows( "UI/DJList/Popup" ) );
		Send( "UI/DJList/Shop/Close", "OnClick" );
		// Closing the shop without buying leaves the DJ unowned.
		Assert.Equal( 0, StoreInventory.GetItemBalance( "dj_sky" ) );

		// 1200 records less the 1000 price leaves 200. That balance shows both in the store and in
		// the DJ list's record label, and the lock goes.
		StoreInventory.GiveItem( "record", 1200 );
		Send( list_ + "[2]", "OnClick" );
		Send( "UI/DJList/PurchaseDJ/Yes", "OnClick" );
		Assert.Equal( "Purchase Success.\r\nThank You!", Text( "UI/DJList/Popup/Contents" ) );
		Assert.Equal( 200, StoreInventory.GetItemBalance( "record" ) );
		Assert.Equal( "200", Text( "UI/DJList/Record" ) );
		Assert.Equal( 1, StoreInventory.GetItemBalance( "dj_sky" ) );
		Assert.False( Shows( list_ + "[2]/Lock" ) );
		Go( list_ + "[2]", "OnClick", "MusicList" );
		Assert.Equal( "Crush Mania", Text( "UI/MusicList/Panel/List/MusicListItem(Clone)[0]/Title" ) );
	}

	[Fact]
	public void UserInfoShowsTheBestScoreCoinsAndRecordsOnBothLists()
	{
		BootToDJList();
		Send( "UI/DJList/UserInfoButton", "OnClick" );
		Assert.Equal( "0", Text( "UI/DJList/UserInfo/HighestScore" ) );
		Assert.Equal( "500", Text( "UI/DJList/UserInfo/Coin" ) );
		Assert.Equal( "0", Text( "UI/DJList/UserInfo/Record" ) );
		Send( "UI/DJList/UserInfo/Close", "OnClick" );
		GameHost.Wait( 0.5f );
		Assert.False( Shows( "UI/DJList/UserInfo" ) );

		// The value written under this key then appears as the highest score in the music list's
		// user info, where the DJ list showed 0 before.
		PlayerPrefs.SetInt( "736IV4NE", 12345 );
		StoreInventory.GiveItem( "record", 30 );
		Go( list_ + "[0]", "OnClick", "MusicList" );
		Send( "UI/MusicList/UserInfoButton", "OnClick" );
		Assert.Equal( "12345", Text( "UI/MusicList/UserInfo/HighestScore" ) );
		Assert.Equal( "500", Text( "UI/MusicList/UserInfo/Coin" ) );
		Assert.Equal( "30", Text( "UI/MusicList/UserInfo/Record" ) );
	}

	/// <summary>
	/// The three toggle settings are checked by which marker object shows, built from the option
	/// name; for example, Low gives VibrationLowSelected.
	/// </summary>
	private static void AssertSettings_( string _bgm, string _sound, string _synchro, string _vibration, string _voice, string _background )
	{
		Assert.Equal( _bgm, Text( "UI/DJList/Setting/BGMVolumeValue" ) );
		Assert.Equal( _sound, Text( "UI/DJList/Setting/SoundVolumeValue" ) );
		Assert.Equal( _synchro, Text( "UI/DJList/Setting/NoteSynchroValue" ) );
		Assert.True( Shows( "UI/DJList/Setting/Vibration" + _vibration + "Selected" ) );
		Assert.True( Shows( "UI/DJList/Setting/VoiceEffect" + _voice + "Selected" ) );
		Assert.True( Shows( "UI/DJList/Setting/BGEffect" + _background + "Selected" ) );
	}

	[Fact]
	public void SettingsApplyAtOnceAndAreShownAgainAfterReopeningAndRestarting()
	{
		BootToDJList();
		Send( "UI/DJList/SettingButton", "OnClick" );
		AssertSettings_( "Max", "Max", "0.00", "Low", "On", "On" );
		// Slider events carry the value as text. A BGM volume of 0.3 shows at once as the looping
		// lobby music at volume 0.30.
		Send( "UI/DJList", "OnEventSettingBGMVolume", "0.3" );
		Assert.Contains( "bgm_lobby (", GameHost.Screen() );
		Assert.Contains( "loop, volume 0.30)", GameHost.Screen() );
		Send( "UI/DJList", "OnEventSettingSoundVolume", "0.5" );
		Send( "UI/DJList", "OnEventSettingNoteSynchro", "0.75" );
		Send( "UI/DJList/Setting/VibrationHigh", "OnClick" );
		Assert.False( Shows( "UI/DJList/Setting/VibrationLowSelected" ) );
		Send( "UI/DJList/Setting/VibrationOff", "OnClick" );
		Send( "UI/DJList/Setting/VoiceEffectOff", "OnClick" );
		Send( "UI/DJList/Setting/BGEffectOff", "OnClick" );
		Send( "UI/DJList/Setting/Close", "OnClick" );
		Assert.False( Shows( "UI/DJList/Setting" ) );
		Send( "UI/DJList/SettingButton", "OnClick" );
		// Below the maximum, volumes read as whole percentages, so 0.3 reads 30 and 0.5 reads 50,
		// where 1.0 read Max.
		AssertSettings_( "30", "50", "0.50", "Off", "Off", "Off" );

		// A fresh boot must bring back the same settings and restart the lobby music at 0.30, so
		// they were stored and not only shown.
		BootToDJList();
		Assert.Contains( "loop, volume 0.30)", GameHost.Screen() );
		Send( "UI/DJList/SettingButton", "OnClick" );
		AssertSettings_( "30", "50", "0.50", "Off", "Off", "Off" );
		// 1.7 is clamped to 1, so the label reads Max, the slider sits at 1 and the float saved
		// under that key is 1.
		Send( "UI/DJList", "OnEventSettingBGMVolume", "1.7" );
		Assert.Equal( "Max", Text( "UI/DJList/Setting/BGMVolumeValue" ) );
		Assert.Equal( 1.0f, GameHost.Find( "UI/DJList/Setting/BGMVolume" ).GetComponent<UISlider>().value );
		Assert.Equal( 1.0f, PlayerPrefs.GetFloat( "JCX84T82" ) );
	}
}
