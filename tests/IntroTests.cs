/*
 * Boots to the Intro and drives the terms popup and the Start button through UI messages. Yes and
 * No show only while both boxes are checked, and a Yes is kept across boots. No clears the checks
 * and quits without saving consent. The view buttons open their pages, and Start leads through
 * Loading to the DJ list with the lobby music.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// J2 (consent) and J3 (start) on the Intro screen.
/// </summary>
public class IntroTests : TestWorld
{
	private const string popup_ = "UI/Intro/TermsPopup";

	[Fact]
	public void YesAndNoShowOnlyWhileBothAreCheckedAndYesIsRemembered()
	{
		BootToIntro();
		Assert.True( Shows( popup_ ) );
		Assert.False( Shows( popup_ + "/TermsOfServiceChecked" ) );
		Assert.False( Shows( popup_ + "/PrivacyPolicyChecked" ) );
		Assert.False( Shows( popup_ + "/YesNo" ) );
		Send( popup_ + "/TermsOfServiceCheck", "OnClick" );
		Assert.True( Shows( popup_ + "/TermsOfServiceChecked" ) );
		Assert.False( Shows( popup_ + "/YesNo" ) );
		Send( popup_ + "/PrivacyPolicyCheck", "OnClick" );
		Assert.True( Shows( popup_ + "/YesNo" ) );
		// Unchecking one box hides Yes and No again, so each check button toggles.
		Send( popup_ + "/TermsOfServiceCheck", "OnClick" );
		Assert.False( Shows( popup_ + "/YesNo" ) );
		Send( popup_ + "/TermsOfServiceCheck", "OnClick" );
		Send( popup_ + "/YesNo/Yes", "OnClick" );
		Assert.False( Shows( popup_ ) );

		// On the second boot the popup stays hidden and Start shows, so the consent was saved.
		BootToIntro();
		Assert.False( Shows( popup_ ) );
		Assert.True( Shows( "UI/Intro/Start" ) );
	}

	[Fact]
	public void NoClearsBothChecksAndQuitsWithoutConsent()
	{
		BootToIntro();
		Send( popup_ + "/TermsOfServiceCheck", "OnClick" );
		Send( popup_ + "/PrivacyPolicyCheck", "OnClick" );
		GameObject termsChecked = GameHost.Find( popup_ + "/TermsOfServiceChecked" );
		Send( popup_ + "/YesNo/No", "OnClick" );
		Assert.True( GameHost.quit );
		Assert.False( termsChecked.activeSelf );
		Assert.False( PlayerPrefs.HasKey( "17S3GR1S" ) );
	}

	[Fact]
	public void TheViewButtonsOpenTheirPages()
	{
		BootToIntro();
		// Application.OpenURL here writes "[open url]" and the link to the console. The output is
		// captured, and the old writer is put back in finally so a failing send can't leave the
		// console redirected.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut( output );
		try
		{
			Send( popup_ + "/ViewTermsOfService", "OnClick" );
			Send( popup_ + "/ViewPrivacyPolicy", "OnClick" );
		}
		finally { Console.SetOut( console ); }
		Assert.Contains( "[open url] http://game-site.example/full-moon-party#!terms-of-services-2/cf7k", output.ToString() );
		Assert.Contains( "[open url] http://game-site.example/full-moon-party#!policy/ced7", output.ToString() );
	}

	[Fact]
	public void StartPlaysItsSoundThenGoesThroughLoadingToTheDJListWithTheLobbyMusic()
	{
		BootToIntro();
		Send( "UI/Intro/Start", "OnClick" );
		// At 0.2 seconds the level is still Intro while the start sound plays. By 0.3 seconds the
		// DJ list has loaded, and the lobby music has replaced the title music.
		GameHost.Wait( 0.2f );
		Assert.Equal( "Intro", Application.loadedLevelName );
		Assert.Contains( "eg_ui_003", GameHost.Screen() );
		GameHost.Wait( 0.1f );
		Assert.Equal( "DJList", Application.loadedLevelName );
		string screen = GameHost.Screen();
		Assert.DoesNotContain( "bgm_title", screen );
		Assert.Contains( "bgm_lobby", screen );
		Assert.False( Shows( "UI/Intro" ) );
		Assert.False( Shows( "UI/Loading" ) );
		Assert.True( Shows( "UI/DJList" ) );
	}
}
