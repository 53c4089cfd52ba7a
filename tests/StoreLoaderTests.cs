using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>
/// The starter items of the first launch.
/// </summary>
public class StoreLoaderTests : TestWorld
{
	private static readonly string[] starterGoods_ =
	{
		"dj_nadia", "dj_max", "dj_sky", "music_Start_the_Party", "music_Friday_Night", "music_Give_me_Groove",
		"music_bbuing_bbuing", "music_Crush_Mania", "music_A-BA-BLA-BEEA", "music_High_Speed_Mania",
	};

	private void Launch_()
	{
		GameHost.ResetStatics();
		Engine.Reset();
		new GameObject( "StoreLoader" ).AddComponent<StoreLoaderScript>();
		Engine.Step();
	}

	[Fact]
	public void TheFirstLaunchGrantsTheStarterItemsOnce()
	{
		Launch_();
		Assert.Equal( 500, StoreInventory.GetItemBalance( "coin" ) );
		Assert.Equal( 0, StoreInventory.GetItemBalance( "record" ) );
		foreach( string good in starterGoods_ ) Assert.Equal( 1, StoreInventory.GetItemBalance( good ) );
		StoreInventory.TakeItem( "coin", 30 );
		Engine.Step();

		Launch_();
		Assert.Equal( 470, StoreInventory.GetItemBalance( "coin" ) );
		Assert.Equal( 1, StoreInventory.GetItemBalance( "start_up_pack" ) );
		Assert.Equal( 1, StoreInventory.GetItemBalance( "dj_sky" ) );
	}
}
