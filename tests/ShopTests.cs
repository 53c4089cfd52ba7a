/*
 * Exercises the shop panel and the ad reward in the DJ list, the music list and the result scene,
 * with helpers that take the scene's UI root name. Coin packs are paid in records and granted at
 * once; priced goods go through StoreBilling, and a purchase fails unless
 * StoreBilling.PayNextPurchase was called before it. Each ad pays 10 records, so ten ads buy the
 * 100-record coin pack. Owning no_advertisement shrinks the shop list: from 5 goods to 3 after the
 * package, and to 4 after item 4 on the result screen.
 */
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>
/// J7 (the shop) and J8 (records for watching an ad) in the DJ list, the music list and the result
/// screen.
/// </summary>
public class ShopTests : TestWorld
{
	/// <summary>
	/// The number of goods shown is the number of children under the list.
	/// </summary>
	private static int ListedGoods_( string _set )
	{
		return GameHost.Find( "UI/" + _set + "/Shop/Panel/List" ).transform.childCount;
	}

	/// <summary>
	/// Goods are named shopListItem_ plus a number; that number stays with the good when others
	/// leave the list.
	/// </summary>
	private static void Choose_( string _set, int _index )
	{
		Send( "UI/" + _set + "/Shop/Panel/List/shopListItem_" + _index + "/Button", "OnClick" );
	}

	/// <summary>
	/// Asks for an ad, accepts it, checks the 10-record message and closes it, so the helper can be
	/// called again at once.
	/// </summary>
	private static void WatchAd_( string _set )
	{
		Send( "UI/" + _set + "/GetRecord", "OnClick" );
		Send( "UI/" + _set + "/Popup/YesNo/Yes", "OnClick" );
		Assert.Equal( "Thank you!\r\nYou got 10 records!", Text( "UI/" + _set + "/Popup/Contents" ) );
		Send( "UI/" + _set + "/Popup/Ok/OK", "OnClick" );
	}

	[Fact]
	public void CoinPacksAreBoughtWithRecordsAndMarketGoodsGoToBillingWhichDoesNotPay()
	{
		BootToDJList();
		Send( "UI/DJList/ShopButton", "OnClick" );
		// Item 1 is the 500-coin pack.
		Assert.Equal( 5, ListedGoods_( "DJList" ) );
		Assert.Equal( "shop_coin_500", GameHost.Find( "UI/DJList/Shop/Panel/List/shopListItem_1" ).GetComponent<UISprite>().spriteName );
		Choose_( "DJList", 1 );
		Assert.Equal( "500 Coin Buy", Text( "UI/DJList/Shop/Popup/Name" ) );
		Assert.Equal( "100 Records", Text( "UI/DJList/Shop/Popup/Price" ) );
		// With 0 records the 100-record price fails and the balances do not change.
		Send( "UI/DJList/Shop/Popup/Yes", "OnClick" );
		Assert.Equal( "Don't have enough balance.", Text( "UI/DJList/Popup/Contents" ) );
		Send( "UI/DJList/Popup/Ok/OK", "OnClick" );
		Assert.False( Shows( "UI/DJList/Popup" ) );

		// Ten ads make exactly 100 records; the shop popup for item 1 is still open, so Yes buys
		// without choosing the item again.
		for( int i = 0; i < 10; ++i ) WatchAd_( "DJList" );
		Assert.Equal( "100", Text( "UI/DJList/Record" ) );
		Send( "UI/DJList/Shop/Popup/Yes", "OnClick" );
		Assert.Equal( "Purchase Success.\r\nThank You!", Text( "UI/DJList/Popup/Contents" ) );
		Assert.Equal( 0, StoreInventory.GetItemBalance( "record" ) );
		// 500 + 500 = 1000 coins, and both labels update.
		Assert.Equal( 1000, StoreInventory.GetItemBalance( "coin" ) );
		Assert.Equal( "1000", Text( "UI/DJList/Coin" ) );
		Assert.Equal( "0", Text( "UI/DJList/Record" ) );
		Send( "UI/DJList/Popup/Ok/OK", "OnClick" );

		Choose_( "DJList", 3 );
		// Item 3 has a money price, and without a paid purchase billing reports failure.
		Assert.Equal( "$2.99 VAT Extra.", Text( "UI/DJList/Shop/Popup/Price" ) );
		Send( "UI/DJList/Shop/Popup/Yes", "OnClick" );
		Assert.Equal( "Purchase Failed.", Text( "UI/DJList/Popup/Contents" ) );
		// A failed purchase grants neither the package nor records.
		Assert.Equal( 0, StoreInventory.GetItemBalance( "package" ) );
		Assert.Equal( 0, StoreInventory.GetItemBalance( "record" ) );
	}

	[Fact]
	public void APaidPackageGrantsRecordsAndNoAdsWhichLeaveTheList()
	{
		BootToDJList();
		Send( "UI/DJList/ShopButton", "OnClick" );
		Choose_( "DJList", 3 );
		// Lets the next billing purchase succeed.
		StoreBilling.PayNextPurchase();
		Send( "UI/DJList/Shop/Popup/Yes", "OnClick" );
		Assert.Equal( "Purchase Success.\r\nThank You!", Text( "UI/DJList/Popup/Contents" ) );
		// The package grants 2000 records and no_advertisement.
		Assert.Equal( 2000, StoreInventory.GetItemBalance( "record" ) );
		Assert.Equal( 1, StoreInventory.GetItemBalance( "no_advertisement" ) );
		// Two goods leave the list once no_advertisement is owned.
		Assert.Equal( 3, ListedGoods_( "DJList" ) );
		// shopListItem_2 is still the 2500-coin pack after the list shrinks.
		Assert.Equal( "shop_coin_2500", GameHost.Find( "UI/DJList/Shop/Panel/List/shopListItem_2" ).GetComponent<UISprite>().spriteName );
	}

	[Fact]
	public void AnAdGivesTenRecordsAndNoClosesTheOffer()
	{
		BootToDJList();
		Send( "UI/DJList/GetRecord", "OnClick" );
		Assert.Equal( "If you watch these Ads, you can get 10 records.\r\nDo you want to watch Ads?", Text( "UI/DJList/Popup/Contents" ) );
		Send( "UI/DJList/Popup/YesNo/No", "OnClick" );
		Assert.False( Shows( "UI/DJList/Popup" ) );
		Assert.Equal( 0, StoreInventory.GetItemBalance( "record" ) );
		WatchAd_( "DJList" );
		Assert.Equal( 10, StoreInventory.GetItemBalance( "record" ) );
		Assert.Equal( "10", Text( "UI/DJList/Record" ) );
	}

	[Fact]
	public void TheMusicListSellsAndRewardsTheSameWay()
	{
		BootToDJList();
		// Opens DJ 0's music list to run the same shop there.
		Go( "UI/DJList/Panel/List/DJListItem(Clone)[0]", "OnClick", "MusicList" );
		// The ad button works in the music list too, giving 100 records after ten ads.
		for( int i = 0; i < 10; ++i ) WatchAd_( "MusicList" );
		Assert.Equal( "100", Text( "UI/MusicList/Record" ) );
		Send( "UI/MusicList/ShopButton", "OnClick" );
		Choose_( "MusicList", 1 );
		Send( "UI/MusicList/Shop/Popup/Yes", "OnClick" );
		Assert.Equal( "Purchase Success.\r\nThank You!", Text( "UI/MusicList/Popup/Contents" ) );
		Assert.Equal( "1000", Text( "UI/MusicList/Coin" ) );
		// Item 4 without a paid purchase fails the same way.
		Choose_( "MusicList", 4 );
		Send( "UI/MusicList/Shop/Popup/Yes", "OnClick" );
		Assert.Equal( "Purchase Failed.", Text( "UI/MusicList/Popup/Contents" ) );
		Send( "UI/MusicList/Shop/Close", "OnClick" );
		Assert.False( Shows( "UI/MusicList/Shop" ) );
	}

	[Fact]
	public void TheResultScreenSellsAndRewardsTheSameWay()
	{
		// One ad after playing gives 10 records, so the result scene starts with none.
		PlayToResult();
		WatchAd_( "Result" );
		Assert.Equal( 10, StoreInventory.GetItemBalance( "record" ) );
		Send( "UI/Result/ShopButton", "OnClick" );
		// Before any purchase the result shop lists the same five goods.
		Assert.Equal( 5, ListedGoods_( "Result" ) );
		// 10 records are not enough for the 2500-coin pack.
		Choose_( "Result", 2 );
		Assert.Equal( "2500 Coin Buy", Text( "UI/Result/Shop/Popup/Name" ) );
		Send( "UI/Result/Shop/Popup/Yes", "OnClick" );
		Assert.Equal( "Don't have enough balance.", Text( "UI/Result/Popup/Contents" ) );
		Send( "UI/Result/Popup/Ok/OK", "OnClick" );
		// Paying item 4 grants no_advertisement.
		Choose_( "Result", 4 );
		StoreBilling.PayNextPurchase();
		Send( "UI/Result/Shop/Popup/Yes", "OnClick" );
		Assert.Equal( "Purchase Success.\r\nThank You!", Text( "UI/Result/Popup/Contents" ) );
		Assert.Equal( 1, StoreInventory.GetItemBalance( "no_advertisement" ) );
		// One good leaves the list, leaving four.
		Assert.Equal( 4, ListedGoods_( "Result" ) );
		Send( "UI/Result/Shop/Close", "OnClick" );
		Assert.False( Shows( "UI/Result/Shop" ) );
	}
}
