/*
 * Holds the Intro popup objects and switches them on or off when the logic script asks. Button
 * events from the UI are forwarded to delegates that IntroSceneLogicScript assigns, and each
 * forwarder does nothing when its delegate is unset. The start button plays a click sound and
 * starts the game 0.25 s later.
 */
using UnityEngine;

public class IntroUIHandlerScript : NUIObjectSetHandlerScript {
	// public UI Object
	public GameObject termsAnsConditionsPopup;
	public GameObject enableTermsofServiceCheckObject;
	public GameObject enablePrivacypolicyCheckObject;
	public GameObject enableYesNoButtonSet;
	
	public AppReference.Delegate_void_void callbackViewTermsofService;
	
	public AppReference.Delegate_void_void callbackTermsofServiceCheck;
	
	public AppReference.Delegate_void_void callbackViewPrivacypolicy;
	
	public AppReference.Delegate_void_void callbackPrivacypolicyCheck;
	
	public AppReference.Delegate_void_void callbackYesButton;
	
	public AppReference.Delegate_void_void callbackNoButton;
	
	public AppReference.Delegate_void_void onStartGame;
	
	/// <summary>
	/// Only hides the popup, and nothing in this class shows it again.
	/// </summary>
	public void DisableTermsAndConditionsPopop()
	{
		if(null == termsAnsConditionsPopup)
		{
			return;
		}
		
		termsAnsConditionsPopup.SetActive(false);
	}
	
	public void ActivationTermsofServiceCheck(bool _value)
	{
		if(null == enableTermsofServiceCheckObject)
		{
			return;
		}
		
		enableTermsofServiceCheckObject.SetActive(_value);
	}
	
	public void ActivationPrivacypolicyCheck(bool _value)
	{
		if(null == enablePrivacypolicyCheckObject)
		{
			return;
		}
		
		enablePrivacypolicyCheckObject.SetActive(_value);
	}
	
	public void ActivationYesNoButtonSet(bool _value)
	{
		if(null == enableYesNoButtonSet)
		{
			return;
		}
		
		enableYesNoButtonSet.SetActive(_value);
	}
	
	public void OnEventViewTermsofService() 
	{
		if(null != callbackViewTermsofService)
		{
			callbackViewTermsofService();
		}
	}
	
	public void OnEventTermsofServiceCheck()
	{
		if(null != callbackTermsofServiceCheck)
		{
			callbackTermsofServiceCheck();
		}
	}
	
	public void OnEventViewPrivacypolicy()
	{
		if(null != callbackViewPrivacypolicy)
		{
			callbackViewPrivacypolicy();
		}
	}
	
	public void OnEventPrivacypolicyCheck()
	{
		if(null != callbackPrivacypolicyCheck)
		{
			callbackPrivacypolicyCheck();
		}
	}
	
	public void OnEventYesButton()
	{
		if(null != callbackYesButton)
		{
			callbackYesButton();
		}
	} // end OnEventYesButton
	
	public void OnEventNoButton()
	{
		if(null != callbackNoButton)
		{
			callbackNoButton();
		}
	} // end OnEventNoButton
	
	void OnEventStartGameButton()
	{
		// Effect Sound
		SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_ui_003);
		// InvokeStartGame is found by its name string, so renaming it stops the game from
		// starting. The 0.25 s delay comes after the click sound starts.
		Invoke("InvokeStartGame", 0.25f);
	}
	
	void InvokeStartGame()
	{
		if(null != onStartGame)
		{
			onStartGame();
		}
	}
}
