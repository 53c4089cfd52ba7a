/*
 * Launches the game from the test's save and drives it frame by frame. It checks that the logo's
 * animation, sparkle effect and jingle run, and that the levels pass through Logo, Loading and
 * Intro and no others. It also checks what the first launch stores: settings, 500 coins, one DJ
 * and one track.
 */
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>
/// J1: the boot from the logo through Loading to the Intro, and what the first launch saves.
/// </summary>
public class BootTests : TestWorld
{
	[Fact]
	public void TheLogoPlaysThenIntroShowsAndTheStarterItemsAreGrantedOnce()
	{
		GameHost.Launch( save_ );
		GameHost.Wait( 1.0f );
		Assert.True( Shows( "UI/Logo/Logo" ) );
		string logo = GameHost.Screen();
		Assert.Contains( "animation LogoAnimation playing", logo );
		Assert.Contains( "effect LogoSparkle playing", logo );
		Assert.Contains( "logo_jingle", logo );

		HashSet<string> levels = new HashSet<string>();
		for( int frame = 0; frame < 150; ++frame )
		{
			Engine.Step();
			levels.Add( Application.loadedLevelName );
		}
		Assert.Equal( new[] { "Logo", "Loading", "Intro" }, levels );
		Assert.False( Shows( "UI/Logo" ) );
		Assert.False( Shows( "UI/Loading" ) );
		Assert.False( Shows( "LogoDirection" ) );
		Assert.True( Shows( "UI/Intro/TermsPopup" ) );
		Assert.Contains( "bgm_title", GameHost.Screen() );
		Assert.Equal( 1.0f, PlayerPrefs.GetFloat( "JCX84T82" ) );
		Assert.Equal( "low", PlayerPrefs.GetString( "5420K47H" ) );
		Assert.Equal( 500, StoreInventory.GetItemBalance( "coin" ) );
		Assert.Equal( 1, StoreInventory.GetItemBalance( "dj_sky" ) );
		Assert.Equal( 1, StoreInventory.GetItemBalance( "music_Beethoven_Virus" ) );
		StoreInventory.TakeItem( "coin", 100 );
		Engine.Step();

		// 100 coins were taken before this second boot, and the balance stays at 400. That shows
		// the starter grant is not given again on a later launch.
		BootToIntro();
		Assert.Equal( 400, StoreInventory.GetItemBalance( "coin" ) );
		Assert.Equal( 0, Engine.exceptionCount );
	}
}
