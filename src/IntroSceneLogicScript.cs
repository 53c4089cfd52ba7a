/*
 * Runs the Intro scene. Enabling it shows the Intro UI and starts looping title music, and
 * disabling it stops that music and hides the UI. It wires the UI handler's buttons to a consent
 * flow for terms of service and privacy policy, where Yes and No appear only when both boxes are
 * ticked. Yes stores a consent key so later launches skip the popup, No clears the ticks and
 * quits, and starting the game asks the scene loader for the DJList scene.
 */
using UnityEngine;

public class IntroSceneLogicScript  : AbstractSceneLogicScript <IntroSceneLogicScript>, InterfaceSceneLogic 
{
	IntroSceneDataHandler cashedDataHandler_ = null;
	
	private IntroSceneDataHandler dataHandler_
	{
		get
		{
			if (cashedDataHandler_ == null)
			{
				cashedDataHandler_ = Singleton<IntroSceneDataHandler>.instance;
			}
			
			if (cashedDataHandler_ == null)
			{
				Log.OutputError("IntroSceneLogicScript :: IntroSceneDataHandler : Can not found IntroSceneDataHandler Instance");
			}
			
			return cashedDataHandler_;
		}
	}
	
	IntroUIHandlerScript uiHandler_;
	
	/// <summary>
	/// Audio instance id saved by EnableSceneElements. DisableSceneElements stops the music by this
	/// id, so Enable must run first.
	/// </summary>
	int titleBGMInstanceID_;
	
	/// <summary>
	/// Both flags start false and flip on each tap of their check box.
	/// </summary>
	bool acceptedTermsofService_ = false;
	
	bool acceptedPrivacypolicy_ = false;
	
	
	public override void EnableSceneElements ()
	{
		SingletonMonoBehaviour<NUIHandlerScript>.instance.EnableUI(dataHandler_.type);
		
		SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudio(AppReference.eAudioID.bgm_title, true, AudioPlayerScript.volumeBGM, out titleBGMInstanceID_);
	} // end EnableSceneElements
	
	public override void DisableSceneElements ()
	{
		// BGM Off
		SingletonMonoBehaviour<AudioPlayerScript>.instance.StopAudio(titleBGMInstanceID_);
		
		SingletonMonoBehaviour<NUIHandlerScript>.instance.DisableUI(dataHandler_.type);
	} // end DisableSceneElements
	
	protected override void InitializeUIHandler_ ()
	{
		uiHandler_ = SingletonMonoBehaviour<NUIHandlerScript>.instance.GetUIComponent<IntroUIHandlerScript>();
		
		// Without the Intro UI component, no callbacks are wired and the popup-skip check below
		// does not run.
		if(null == uiHandler_)
		{
			return;
		}
		
		uiHandler_.callbackViewTermsofService = OnEventViewTermsofService;
		uiHandler_.callbackTermsofServiceCheck = OnEventTermsofServiceCheck;
		uiHandler_.callbackViewPrivacypolicy = OnEventViewPrivacypolicy;
		uiHandler_.callbackPrivacypolicyCheck = OnEventPrivacypolicyCheck;
		uiHandler_.callbackYesButton = OnEventYesButton;
		uiHandler_.callbackNoButton = OnEventNoButton;
		uiHandler_.onStartGame = OnStartGame;
		
		// The key written by OnEventYesButton only needs to exist; its stored value is never read.
		if (EncryptedPlayerPrefs.HasKey("17S3GR1S") == true) 
		{ 
			uiHandler_.DisableTermsAndConditionsPopop();
		}
	} // end InitializeUIHandler_
	
	public void OnEventViewTermsofService()
	{
		Application.OpenURL("http://game-site.example/full-moon-party#!terms-of-services-2/cf7k");
	} // end OnEventViewTermsofService
	
	public void OnEventTermsofServiceCheck()
	{
		// Effect Sound
		SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_ui_001);
		
		// Toggles rather than sets, so the tick shown in the UI follows the flag after every tap.
		acceptedTermsofService_ = !acceptedTermsofService_;
		
		uiHandler_.ActivationTermsofServiceCheck(acceptedTermsofService_);
		
		// Yes and No show only while both boxes are ticked, and unticking either hides them again.
		if(acceptedTermsofService_ && acceptedPrivacypolicy_)
		{
			uiHandler_.ActivationYesNoButtonSet(true);
		}
		else
		{
			uiHandler_.ActivationYesNoButtonSet(false);
		}
	} // end OnEventTermsofServiceCheck
	
	
	public void OnEventViewPrivacypolicy()
	{
		Application.OpenURL("http://game-site.example/full-moon-party#!policy/ced7");
	} // end OnEventViewPrivacypolicy
	
	public void OnEventPrivacypolicyCheck()
	{
		// Effect Sound
		SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_ui_001);
		
		acceptedPrivacypolicy_ = !acceptedPrivacypolicy_;
		uiHandler_.ActivationPrivacypolicyCheck(acceptedPrivacypolicy_);
		
		// Same gate as the terms handler, so the order in which the two boxes are tapped does not
		// matter.
		if(acceptedTermsofService_ && acceptedPrivacypolicy_)
		{
			uiHandler_.ActivationYesNoButtonSet(true);
		}
		else
		{
			uiHandler_.ActivationYesNoButtonSet(false);
		}
	} // end OnEventPrivacypolicyCheck
	
	public void OnEventYesButton()
	{
		// Effect Sound
		SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_ui_003);
		
		// Writes the key checked in InitializeUIHandler_, so the popup stays hidden on later
		// launches.
		EncryptedPlayerPrefs.SetString("17S3GR1S", "Accepted");
		uiHandler_.DisableTermsAndConditionsPopop();
	} // end OnEventYesButton
	
	public void OnEventNoButton()
	{
		// Effect Sound
		SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_ui_001);
		
		// UI
		acceptedTermsofService_ = false;
		// State is reset before quitting. Where Application.Quit does nothing, as in the editor,
		// the popup returns to its unticked state.
		acceptedPrivacypolicy_  = false;
		
		uiHandler_.ActivationPrivacypolicyCheck(false);
		uiHandler_.ActivationTermsofServiceCheck(false);
		uiHandler_.ActivationYesNoButtonSet(false);
		
		Application.Quit();
	} // end OnEventNoButton
	
	void OnStartGame()
	{
		// Reached through the UI handler's onStartGame delegate, after that handler's 0.25 s
		// delay.
		SingletonMonoBehaviour<SceneLoaderScript>.instance.StartLoad(AppReference.eSceneType.DJList, AbstractSceneLogicScript<IntroSceneLogicScript>.instance);
	}
	
	protected override void Start()
	{
		// Parent - AbstractSceneLogicScript's Start call
		base.Start();
	} // end Start
}
