/*
 * Drives the stage screen's countdown, score, combo, fever gauge, fever bonus animation, pause
 * menu and common popup, and passes its button events on to delegates that the stage logic
 * assigns. Every method first checks its piece and does nothing when that reference is unassigned,
 * so a missing piece only drops that part of the display. Enabling the set resets score and combo
 * to 0 and closes the pause menu.
 */
using UnityEngine;

/// <summary>
/// StageScene에 쓰이는 UI Component들을 제어한다.
/// </summary>
public class StageUIHandlerScript : NUIObjectSetHandlerScript
{
	/// <summary>
	/// The default subject of both popup methods.
	/// </summary>
	private const string commonPopupDefaultSubject_ = "Notice";

	public StageCountScript countScript;

	public StageFeverGaugeHandlerScript feverGaugeHandler;

	public StageFeverBounsScript feverBonusScript;

	public NUINumberScript scoreNumber;

	public NUINumberScript comboNumber;

	public GameObject pauseMenuObject;

	public UICommonPopupScript commonPopupScript;

	/// <summary>
	/// When unassigned, OnEventPauseButton ignores the press; the resume and music-list delegates
	/// behave the same way.
	/// </summary>
	public AppReference.Delegate_void_void onPauseButton;

	public AppReference.Delegate_void_void onResumeButton;

	public AppReference.Delegate_void_void onGoToMusicList;

	/// <summary>
	/// Each stage starts with no score or combo shown and the pause menu closed, however the last
	/// one was left.
	/// </summary>
	void OnEnable()
	{
		SetScore( 0 );
		SetCombo( 0 );
		EnablePauseMenu( false );
	}

	/// <summary>
	/// Plays the countdown; its animation calls back for each count's sound and at its end. The
	/// stage shows nothing of the chosen pattern, so _patternValue is not used.
	/// </summary>
	public void StartCount( AppReference.Delegate_void_void _callbackEffectSound, AppReference.Delegate_void_void _callbackCountEnd, int _patternValue )
	{
		if( null == countScript )
		{
			return;
		}

		// Both callbacks are set before Play, so the countdown has them from its first frame.
		countScript.callbackCountEffectSound = _callbackEffectSound;
		countScript.callbackCountEnd = _callbackCountEnd;
		countScript.Play();
	}

	public void SetScore( int _value )
	{
		if( null == scoreNumber )
		{
			return;
		}

		// Plain ToString uses no separators: 1234567 shows as "1234567", not the "1,234,567" that
		// GetThousandsSeparatorsNumber gives.
		scoreNumber.number = _value.ToString();
	}

	public void SetCombo( int _value )
	{
		if( null == comboNumber )
		{
			return;
		}

		comboNumber.number = _value.ToString();
	}

	public void SetFeverGauge( float _value )
	{
		if( null == feverGaugeHandler )
		{
			return;
		}

		feverGaugeHandler.SetGauge( _value );
	}

	public bool IsPlayingFeverBonusAni()
	{
		// A missing script or animation reads as false, the same as a finished animation.
		if( null == feverBonusScript || null == feverBonusScript.feverBounsAnimation )
		{
			return false;
		}

		return feverBonusScript.feverBounsAnimation.isPlaying;
	}

	public void PlayFeverBounsAni( AppReference.Delegate_void_void _endCallback )
	{
		if( null == feverBonusScript )
		{
			return;
		}

		// Without a bonus script, _endCallback is never called.
		feverBonusScript.Play( _endCallback );
	}

	public void EnablePauseMenu( bool _value )
	{
		if( null == pauseMenuObject )
		{
			return;
		}

		pauseMenuObject.SetActive( _value );
	}

	public void DisplayCommonPopupYesNo( string _contents, AppReference.Delegate_void_void _callbackYes, AppReference.Delegate_void_void _callbackNo, string _subject = commonPopupDefaultSubject_ )
	{
		if( null == commonPopupScript )
		{
			return;
		}

		// The popup is activated before it is filled, so SetYesNo works on a visible object; SetOk
		// below follows the same order.
		commonPopupScript.gameObject.SetActive( true );
		commonPopupScript.SetYesNo( _contents, _callbackYes, _callbackNo, _subject );
	}

	public void DisplayCommonPopupOk( string _contents, AppReference.Delegate_void_void _callbackOk, string _subject = commonPopupDefaultSubject_ )
	{
		if( null == commonPopupScript )
		{
			return;
		}

		commonPopupScript.gameObject.SetActive( true );
		commonPopupScript.SetOk( _contents, _callbackOk, _subject );
	}

	public void HideCommonPopup()
	{
		if( null == commonPopupScript )
		{
			return;
		}

		// Hiding only deactivates the object; the texts and callbacks last set stay on the popup
		// script.
		commonPopupScript.gameObject.SetActive( false );
	}

	/// <summary>
	/// Takes no arguments so a UI button event can call it directly.
	/// </summary>
	public void OnEventPauseButton()
	{
		if( null != onPauseButton )
		{
			onPauseButton();
		}
	}

	public void OnEventResumeButton()
	{
		if( null != onResumeButton )
		{
			onResumeButton();
		}
	}

	public void OnEventGoToMusicList()
	{
		if( null != onGoToMusicList )
		{
			onGoToMusicList();
		}
	}
}
