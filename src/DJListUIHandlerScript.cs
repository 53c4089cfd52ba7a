/*
 * Acts as the view side of a DJ selection screen. Other code wires up behaviour by assigning the
 * public delegate fields; UI widgets call the OnEvent methods, and each one forwards to its
 * delegate only when one is set. In the other direction, the owner pushes state in through the
 * Set, Display, Hide and Activation methods, which write labels, sliders and marker objects and
 * return silently when a needed inspector reference is missing. Shop menu callbacks are not stored
 * here: write-only properties pass them straight into the shop menu's own list and popup. The user
 * info panel opens here, but closing finishes only when the panel's own script reports back
 * through callbackOut.
 */
using UnityEngine;

/// <summary>
/// Holds inspector references for the DJ list, shop menu, popups, user info panel and settings
/// menu, plus the delegates that carry UI events out to the controlling code.
/// </summary>
public class DJListUIHandlerScript : NUIObjectSetHandlerScript
{
	// \“ü‹Cƒ_ƒCƒAƒƒO‚Ì•W€ƒ^ƒCƒgƒ‹
	private const string commonPopupDefaultSubject_ = "Notice";
	
	#region properties...
	
	// [ DJƒŠƒXƒg ]
	public DJListItemHandlerScript listItemHandler = null;

	/// <summary>
	/// Coin and record totals, written as plain integers by SetCoin and SetRecord.
	/// </summary>
	public UILabel coinLabel = null;
	public UILabel recordLabel = null;
	
	// [ ƒVƒ‡[ƒbƒvƒƒjƒ… ]
	public ShopUIHandlerScript shopMenuScript = null;
	
	// [ ‹¤—Ï—p‚ÌŒx˜gƒ_ƒCƒAƒƒO ]
	public UICommonPopupScript commonPopupScript = null;
	/// <summary>
	/// Used by DisplayPurchaseDJPopup, which overwrites its labels and Yes/No callbacks on every
	/// display.
	/// </summary>
	public ShopUIPopupScript purchaseDJPopupScript = null;
	
	// [ ƒ†[ƒU[î•ñ ]
	public DJListUserInfoScript userInfoObject = null;
	/// <summary>
	/// Number widgets of the user info panel, filled by the SetUserInfo methods with decimal
	/// strings.
	/// </summary>
	public NUINumberScript userInfoHighestScore = null;
	public NUINumberScript userInfoCoin = null;
	public NUINumberScript userInfoRecord = null;
	/// <summary>
	/// Plays the panel's enter and out clips; the clip names used in OnEventOpenUserInfo and
	/// OnEventCloseUserInfo must exist here for the panel to animate.
	/// </summary>
	public Animation userInfoAnimation = null;
	
	// [ Šî–{§Œä -> İ’è ]
	public GameObject settingObject = null;
	/// <summary>
	/// Slider and label pairs; each Set method below changes nothing unless both members of its
	/// pair are assigned.
	/// </summary>
	public UISlider settingSliderBGMVolume = null;
	public UILabel settingLabelBGMVolume = null;
	public UISlider settingSliderSoundVolume = null;
	public UILabel settingLabelSoundVolume = null;
	public UISlider settingSliderNoteSynchro = null;
	public UILabel settingLabelNoteSynchro = null;
	/// <summary>
	/// Marker groups; SetSettingVibration, SetSettingVoiceEffect and SetSettingBGEffect keep one
	/// marker per group active.
	/// </summary>
	public GameObject settingVibrationMarkerHighObject = null;
	public GameObject settingVibrationMarkerLowObject = null;
	public GameObject settingVibrationMarkerOffObject = null;
	public GameObject settingVoiceEffectMarkerOnObject = null;
	public GameObject settingVoiceEffectMarkerOffObject = null;
	public GameObject settingBGEffectMarkerOnObject = null;
	public GameObject settingBGEffectMarkerOffObject = null;
	
	#endregion
	
	// Œ»İƒ^ƒCƒgƒ‹‚É–ß‚ËƒCƒxƒ“ƒgŽž‚ÉŒÄ‚Ño‚·Delegate
	public AppReference.Delegate_void_void callbackBackToTheTitle = null;
	// “ÁGƒŠƒXƒg‚Ö‘JˆÚ‚·‚éƒCƒxƒ“ƒgŽž‚ÉŒÄ‚Ño‚·Delegate
	public AppReference.Delegate_void_void callbackGoToMusicList = null;
	// ƒVƒ‡[ƒbƒvƒƒjƒ…‚ð•\Ž¦‚·‚éƒCƒxƒ“ƒgŽž‚ÉŒÄ‚Ño‚·Delegate
	public AppReference.Delegate_void_void callbackOpenShopMenu = null;
	// ƒVƒ‡[ƒbƒvƒƒjƒ…‚ð”ñ•\Ž¦‚É‚·‚éƒCƒxƒ“ƒgŽž‚ÉŒÄ‚Ño‚·Delegate
	public AppReference.Delegate_void_void callbackCloseShopMenu = null;
	
	// ƒ†[ƒU[”z•¨î•ñ‚ð•\Ž¦‚·‚éƒCƒxƒ“ƒgŽž‚ÉŒÄ‚Ño‚·Delegate
	public AppReference.Delegate_void_void callbackOpenUserInfo = null;
	// ƒ†[ƒU[”z•¨î•ñ‚ð”ñ•\Ž¦‚É‚·‚éƒCƒxƒ“ƒgŽž‚ÉŒÄ‚Ño‚·Delegate
	public AppReference.Delegate_void_void callbackCloseUserInfo = null;
	// ƒ†[ƒU[”z•¨î•ñ‚Æ‚Â‚È‚¬Še‚‚¢‚à‚Ì‚ð‚¢‚Ú‚é‚ÅŒÄ‚Ño‚·Delegate
	public AppReference.Delegate_void_void callbackUserInfoEventGooglePlay = null;
	/// <summary>
	/// Invoked by OnEventUserInfoSNS and OnEventUserInfoHomepage; while null, those buttons do
	/// nothing.
	/// </summary>
	public AppReference.Delegate_void_void callbackUserInfoEventSNS = null;
	public AppReference.Delegate_void_void callbackUserInfoEventHomepage = null;
	
	// İ’èƒƒjƒ…[‚ð•\Ž¦‚µ‚½’¼Œã‚ÉŒÄ‚Ño‚·Delegate
	public AppReference.Delegate_void_void callbackOpenSetting = null;
	// İ’èƒƒjƒ…[‚ð”ñ•\Ž¦‚É‚·‚éƒCƒxƒ“ƒgŽž‚ÉŒÄ‚Ño‚·Delegate
	public AppReference.Delegate_void_void callbackCloseSetting = null;
	
	// BGM‰¹—ÊƒXƒ‰ƒCƒ_[‚É‚Â‚È‚¬‚éDelegate
	public AppReference.Delegate_void_float callbackSettingBGMVolumeSlider = null;
	// Œø‰Ê‰¹‰¹—ÊƒXƒ‰ƒCƒ_[‚É‚Â‚È‚¬‚éDelegate
	public AppReference.Delegate_void_float callbackSettingSoundVolumeSlider = null;
	// ˆ³“¯’²®ƒXƒ‰ƒCƒ_[‚É‚Â‚È‚¬‚éDelegate
	public AppReference.Delegate_void_float callbackSettingNoteSynchroSlider = null;
	// ‰¹—ÊƒXƒ‰ƒCƒ_[‚É‚Â‚È‚¬‚éDelegate
	public AppReference.Delegate_void_void callbackSettingVibrationHigh = null;
	// ‰¹—ÊƒXƒ‰ƒCƒ_[‚É‚Â‚È‚¬‚éDelegate
	public AppReference.Delegate_void_void callbackSettingVibrationLow = null;
	// ‰¹—ÊƒXƒ‰ƒCƒ_[‚É‚Â‚È‚¬‚éDelegate
	public AppReference.Delegate_void_void callbackSettingVibrationOff = null;
	// ’¹“x‚È‚ÇŒ¾—t‚Ì”|Žd‚¢‚Åðƒ{ƒCƒXON‚É‚Â‚È‚¬‚éDelegate
	public AppReference.Delegate_void_void callbackSettingVoiceEffectOn = null;
	// ’¹“x‚È‚ÇŒ¾—t‚Ì”|Žd‚¢‚Åðƒ{ƒCƒXOFF‚É‚Â‚È‚¬‚éDelegate
	public AppReference.Delegate_void_void callbackSettingVoiceEffectOff = null;
	// ”wŒiƒGƒtƒFƒNƒg‚É‚Â‚È‚¬‚éDelegate
	public AppReference.Delegate_void_void callbackSettingBGEffectOn = null;
	/// <summary>
	/// Paired with callbackSettingBGEffectOn; each on/off button has its own delegate rather than a
	/// bool argument.
	/// </summary>
	public AppReference.Delegate_void_void callbackSettingBGEffectOff = null;
	
	/// <summary>
	/// Fired by OnEventGetRecord; nothing on this object changes when it runs.
	/// </summary>
	public AppReference.Delegate_void_void callbackGetRecord = null;
	
	/// <summary>
	/// Write-only: the value goes straight into the shop menu's item list, so shopMenuScript must
	/// be assigned first; otherwise the value is dropped, and with no getter it cannot be read
	/// back.
	/// </summary>
	public AppReference.Delegate_void_int callbackShopMenuListItemSelected
	{
		set
		{
			if (null == shopMenuScript) return;
			shopMenuScript.listItemHandler.callbackListItemSelected = value;
		}
	}	
	/// <summary>
	/// Same pass-through, targeting the Yes button of the shop menu popup.
	/// </summary>
	public AppReference.Delegate_void_void callbackShopMenuPopupButtonYes
	{
		set
		{
			if (null == shopMenuScript) return;
			shopMenuScript.popupScript.callbackButtonYes = value;
		}
	}
	
	/// <summary>
	/// Pass-through for the shop popup's No button; nothing is kept on this object.
	/// </summary>
	public AppReference.Delegate_void_void callbackShopMenuPopupButtonNo
	{
		set
		{
			if (null == shopMenuScript) return;
			shopMenuScript.popupScript.callbackButtonNo = value;
		}
	}
	
	#region functions...
	
	/// <summary>
	/// script to DJList
	/// </summary>
	
	public AppReference.Delegate_void_int callbackTouchEventOnDJList
	{
		// Forwards the row-touch delegate into listItemHandler; with no handler assigned, the
		// assignment is ignored.
		set
		{
			if (null == listItemHandler) return;
			listItemHandler.onTouchEvent = value;
		}
	}

	/// <summary>
	/// Returns whatever listItemHandler.AddItem returns, or AppReference.EXCEPTION_VALUE when no
	/// handler is assigned.
	/// </summary>
	public int AddItem(DJListItemTable _value)
	{
		if (null == listItemHandler) return AppReference.EXCEPTION_VALUE;
		return listItemHandler.AddItem(_value);
	}
	
	/// <summary>
	/// Leaves the building of the added items to the list handler's OrganizeItem.
	/// </summary>
	public void DisplayDJList()
	{
		if (null == listItemHandler) return;
		listItemHandler.OrganizeItem();
	}
	
	public void SetCoin(int _value)
	{
		if (null == coinLabel) return;
		
		// Plain ToString, so 12500 shows as "12500" with no grouping.
		coinLabel.text = _value.ToString();
	}
	
	public void SetRecord(int _value)
	{
		if (null == recordLabel) return;
		
		recordLabel.text = _value.ToString();
	}

	
	// ƒVƒ‡[ƒbƒvƒƒjƒ…[‚Ì—LŒø/–³Œø
	public void ActivationShopMenu(bool _activation)
	{
		// Toggles the whole shop menu GameObject; its popup is handled separately by
		// DisplayShopMenuPopup and HideShopMenuPopup.
		if (null != shopMenuScript) shopMenuScript.gameObject.SetActive(_activation);
	}
	// ƒVƒ‡[ƒbƒvƒƒjƒ…[‚ÌƒXƒvƒŠƒNƒgƒgƒƒ“‚Ìî•ñ‚ð•\Ž¦‚·‚é
	public void DisplayShopMenuPopup(string _goodsName, string _price)
	{
		if (null != shopMenuScript) shopMenuScript.DisplayPopup(_goodsName, _price);
	}
	
	// ƒVƒ‡[ƒbƒvƒƒjƒ…[‚ÌƒXƒvƒŠƒNƒgƒgƒƒ“‚Ìî•ñ‚ð”ñ•\Ž¦‚É‚·‚é
	public void HideShopMenuPopup()
	{
		if (null != shopMenuScript) shopMenuScript.HidePopup();
	}
	
	// ‹¤—Ï—p‚ÌŒx˜gƒ_ƒCƒAƒƒO‚ð‚ÝYes/No‚Ì2Ž®‚Å•\Ž¦‚·‚é
	public void DisplayCommonPopupYesNo(string _contents
		                               , AppReference.Delegate_void_void _callbackYes
		                               , AppReference.Delegate_void_void _callbackNo
		                               , string _subject = commonPopupDefaultSubject_)
	{
		if (null == commonPopupScript) return;
		
		// The popup object is switched on before its contents are set, so one call both shows the
		// dialog and fills in its text and callbacks.
		commonPopupScript.gameObject.SetActive(true);
		// When the caller omits _subject, the commonPopupDefaultSubject_ title is used.
		commonPopupScript.SetYesNo(_contents, _callbackYes, _callbackNo, _subject);
	}

	// ‹¤—Ï—p‚ÌŒx˜gƒ_ƒCƒAƒƒO‚ð‚Ímƒc‚Ì’PˆêŽ®‚Å•\Ž¦‚·‚é
	public void DisplayCommonPopupOk(string _contents
		                            , AppReference.Delegate_void_void _callbackOk
		                            , string _subject = commonPopupDefaultSubject_)
	{
		if (null == commonPopupScript) return;
		
		commonPopupScript.gameObject.SetActive(true);
		// Single-button form, with the same activation order as the Yes/No form.
		commonPopupScript.SetOk(_contents, _callbackOk, _subject);
	}
	
	// ‹¤—Ï—p‚ÌŒx˜gƒ_ƒCƒAƒƒO‚ð”ñ•\Ž¦‚É‚·‚é
	public void HideCommonPopup()
	{
		if (null == commonPopupScript) return;
		
		// Only deactivates the object; contents and callbacks are not reset here.
		commonPopupScript.gameObject.SetActive(false);
	}
	
	// ‰üÀDJ‚©‚ç‚Ì”–“k‚É‚Â‚¢‚Ä–â‚¢——‚·‚é
	public void DisplayPurchaseDJPopup(string _goodsName, string _price, AppReference.Delegate_void_void _callbackYes, AppReference.Delegate_void_void _callbackNo)
	{
		if (null == purchaseDJPopupScript) return;
		
		// The fields are written directly on the popup, so both callbacks are replaced on every
		// call, even with null.
		purchaseDJPopupScript.gameObject.SetActive(true);
		purchaseDJPopupScript.goodsNameLabel.text = _goodsName;
		purchaseDJPopupScript.priceLabel.text = _price;
		purchaseDJPopupScript.callbackButtonYes = _callbackYes;
		purchaseDJPopupScript.callbackButtonNo = _callbackNo;
	}

	// ‰üÀDJ‚©‚ç‚Ì”–“k‚É‚Â‚¢‚Ä–â‚¢——‚·‚é‚Ì”ñ•\Ž¦
	public void HidePurchaseDJPopup()
	{
		if (null == purchaseDJPopupScript) return;
		
		purchaseDJPopupScript.gameObject.SetActive(false);
	}
	
	// ƒ†[ƒU[”z•¨î•ñ‚Ì—LŒø/–³Œø
	public void ActivationUserInfo(bool _activation)
	{
		// Shows or hides the user info panel without playing an animation, unlike
		// OnEventOpenUserInfo and OnEventCloseUserInfo.
		if (null != userInfoObject) userInfoObject.gameObject.SetActive(_activation);
	}
	// ƒ†[ƒU[”z•¨î•ñ‚Ì“¾“_ƒXƒRƒA‚ð•\Ž¦‚Å‚«‚é‚æ‚¤‚Éƒtƒ@ƒCƒ‹‚ð“n‚·
	public void SetUserInfoHighestScore(uint _value)
	{
		// The number widget takes text, so the uint is passed as its decimal string.
		if (null != userInfoHighestScore)
			userInfoHighestScore.number = _value.ToString();
	}
	// ƒ†[ƒU[”z•¨î•ñ‚Ì“¾“_ƒRƒCƒ“‚ð•\Ž¦‚Å‚«‚é‚æ‚¤‚Éƒtƒ@ƒCƒ‹‚ð“n‚·
	public void SetUserInfoCoin(uint _value)
	{
		if (null != userInfoCoin)
			userInfoCoin.number = _value.ToString();

	}
	// ƒ†[ƒU[”z•¨î•ñ‚Ì“¾“_‹L˜^‚ð•\Ž¦‚Å‚«‚é‚æ‚¤‚Éƒtƒ@ƒCƒ‹‚ð“n‚·
	public void SetUserInfoRecord(uint _value)
	{
		if (null != userInfoRecord)
			userInfoRecord.number = _value.ToString();
	}
	
	// İ’èƒƒjƒ…[‚Ì—LŒø/–³Œø
	public void ActivationSetting(bool _activation)
	{
		if (null != settingObject) settingObject.SetActive(_activation);
	}
	// BGM‚Ì‰¹—Ê—p‚Ìİ’è‚ð“K—p
	public void SetSettingBGMVolume(float _value, float _min, float _max, uint _displayMax
		                           , string _minLabel, string _maxLabel)
	{
		// Both slider and label are required; if either is missing, the setting is not shown at
		// all.
		if (null == settingSliderBGMVolume) return;
		if (null == settingLabelBGMVolume) return;
		
		// Clamps into [_min, _max]; with 0 and 1, an input of 1.3 becomes 1 and -0.2 becomes 0.
		if (_max < _value) _value = _max;
		if (_min > _value) _value = _min;
		
		// The clamped value goes to the slider unscaled, unlike SetSettingNoteSynchro, which
		// normalizes it.
		settingSliderBGMVolume.value = _value;
		// After the clamp, an out-of-range input sits exactly on a bound, so the exact float
		// comparison picks the end label for it.
		if (_value == _min) {
			settingLabelBGMVolume.text = _minLabel;
		} else if(_value == _max) {
			settingLabelBGMVolume.text = _maxLabel;
		} else {
			// Interior values are scaled by _displayMax and truncated: 0.456 with _displayMax 100
			// gives 45.6 and shows "45".
			settingLabelBGMVolume.text = ((uint)(_value * _displayMax)).ToString();
		}
	}
	// Œø‰Ê‰¹‚Ì‰¹—Ê—p‚Ìİ’è‚ð“K—p
	public void SetSettingSoundVolume(float _value, float _min, float _max, uint _displayMax
		                             , string _minLabel, string _maxLabel)
	{
		// Same clamp and label rules as SetSettingBGMVolume, applied to the sound effect slider.
		if (null == settingSliderSoundVolume) return;
		if (null == settingLabelSoundVolume) return;
		
		if (_max < _value) _value = _max;
		if (_min > _value) _value = _min;
		
		settingSliderSoundVolume.value = _value;
		if (_value == _min) {
			settingLabelSoundVolume.text = _minLabel;
		} else if (_value == _max) {
			settingLabelSoundVolume.text = _maxLabel;
		} else {
			settingLabelSoundVolume.text = ((uint)(_value * _displayMax)).ToString();
		}
	}
	// ˆ³“¯’²®‚Ìİ’è‚ð“K—p
	public void SetSettingNoteSynchro(float _value, float _min, float _max)
	{
		if (null == settingSliderNoteSynchro) return;
		if (null == settingLabelNoteSynchro) return;
		
		// Clamping first keeps the normalized value below within 0 to 1.
		if (_max < _value) _value = _max;
		if (_min > _value) _value = _min;
		
		// Maps the range onto the slider's 0 to 1: with _min -0.5, _max 0.5 and a value of 0.1,
		// the slider gets 0.6; _max must be greater than _min for this division.
		settingSliderNoteSynchro.value = (_value - _min) / (_max - _min);
		// Shows the clamped value with two decimals, so 0.1 becomes "0.10"; the current culture
		// decides the decimal mark.
		settingLabelNoteSynchro.text = string.Format("{0:F2}", _value);
	}
	// ‰¹—Ê‚Ìİ’è‚ð“K—p
	public void SetSettingVibration(AppReference.eVibrateSetting _value)
	{
		// All three markers must be assigned, or none is touched.
		if (null == settingVibrationMarkerHighObject) return;		
		if (null == settingVibrationMarkerLowObject) return;
		if (null == settingVibrationMarkerOffObject) return;
		
		// Each case activates one marker and hides the other two; any other value leaves the
		// markers as they were.
		switch(_value)
		{
			case AppReference.eVibrateSetting.high:
				settingVibrationMarkerHighObject.SetActive(true);
				settingVibrationMarkerLowObject.SetActive(false);
				settingVibrationMarkerOffObject.SetActive(false);
				break;

			case AppReference.eVibrateSetting.low:
				settingVibrationMarkerHighObject.SetActive(false);
				settingVibrationMarkerLowObject.SetActive(true);
				settingVibrationMarkerOffObject.SetActive(false);
				break;

			case  AppReference.eVibrateSetting.off:
				settingVibrationMarkerHighObject.SetActive(false);
				settingVibrationMarkerLowObject.SetActive(false);
				settingVibrationMarkerOffObject.SetActive(true);
				break;
		}
	}
	// ’¹“x‚È‚¹ƒŠ‚Ì‚wn‚FOFF‚Ìİ’è‚ð“K—p
	public void SetSettingVoiceEffect(bool _activation)
	{
		if (null == settingVoiceEffectMarkerOnObject) return;
		if (null == settingVoiceEffectMarkerOffObject) return;
		
		// The on and off markers are set to opposite states, so exactly one shows.
		settingVoiceEffectMarkerOnObject.SetActive(_activation);
		settingVoiceEffectMarkerOffObject.SetActive(!_activation);
	}
	// ”wŒiƒGƒtƒFƒNƒg‚Ìİ’è‚ð“K—p
	public void SetSettingBGEffect(bool _activation)
	{
		// Same pattern as SetSettingVoiceEffect, applied to the background effect markers.
		if (null == settingBGEffectMarkerOnObject) return;
		if (null == settingBGEffectMarkerOffObject) return;
		
		settingBGEffectMarkerOnObject.SetActive(_activation);
		settingBGEffectMarkerOffObject.SetActive(!_activation);
	}
	
	/// <summary>
	/// Each OnEvent method below relays to its delegate after a null check; an unassigned delegate
	/// makes the event do nothing.
	/// </summary>
	public void OnEventBackButton()
	{
		if (null != callbackBackToTheTitle)
			callbackBackToTheTitle();
	}
	
	public void OnEventGoToMusicListButton(int _index)
	{
		if (null != callbackGoToMusicList)
			callbackGoToMusicList();
	}
	
	public void OnEventOpenShopMenuButton()
	{
		if (null != callbackOpenShopMenu)
			callbackOpenShopMenu();
	}
	
	public void OnEventCloseShopMenuButton()
	{
		if (null != callbackCloseShopMenu)
			callbackCloseShopMenu();
	}
	
	// ƒ†[ƒU[”z•¨î•ñ‚É‚Ä•K—v‚Èî•ñ‚ð•\Ž¦‚·‚é
	public void OnEventOpenUserInfo()
	{
		if (null != userInfoObject) {
			userInfoObject.gameObject.SetActive(true);
			// Re-wires the panel's callbackOut on every open, so when the panel script fires
			// OnEventOut, OnEventOutUserInfo hides the panel.
			userInfoObject.callbackOut = OnEventOutUserInfo;
		}
		if (null != userInfoAnimation) {
			// The enter clip is played after activation, because an inactive object does not
			// animate.
			userInfoAnimation.Play("UserInfo_Enter");
		}
		
		// The external delegate runs once the panel is active and its enter clip has been started.
		if (null != callbackOpenUserInfo)
			callbackOpenUserInfo();
	}

	// ƒ†[ƒU[”z•¨î•ñ‚É‚Ä•K—v‚Èî•ñ‚ðŒã¸‚è‚·‚é
	public void OnEventCloseUserInfo()
	{
		if (null != userInfoAnimation) {
			// Starts only the exit clip; the panel stays active until OnEventOutUserInfo runs
			// through callbackOut.
			userInfoAnimation.Play("UserInfo_Out");
		}
		
		if (null != callbackCloseUserInfo)
			callbackCloseUserInfo();
	}
	
	// ƒ†[ƒU[‚ÉŠ‚°‚éî•ñ‚É‚Ä•K—v‚Èî•ñ‚ðˆê“x“Ç‚Ý‚±‚ñ‚¾Œã‚É”ñ•\Ž¦
	public void OnEventOutUserInfo()
	{
		// Final step of closing: deactivates the panel once the out sequence reports back.
		if (null != userInfoObject) {
			userInfoObject.gameObject.SetActive(false);
		}
	}
	
	// ƒ†[ƒU[”z•¨î•ñ‚ÉŠÖ‚·‚éˆ—
	public void OnEventUserInfoGooglePlay()
	{
		if (null != callbackUserInfoEventGooglePlay)
			callbackUserInfoEventGooglePlay();
	}
	
	public void OnEventUserInfoSNS()
	{
		if (null != callbackUserInfoEventSNS)
			callbackUserInfoEventSNS();
	}
	
	public void OnEventUserInfoHomepage()
	{
		if (null != callbackUserInfoEventHomepage)
			callbackUserInfoEventHomepage();
	}
	
	// İ’èƒƒjƒ…[‚É‚Ä•K—v‚Èî•ñ‚ð•\Ž¦‚·‚é
	public void OnEventOpenSetting()
	{
		// Opening and closing the settings menu only relay to delegates; ActivationSetting does
		// the actual show or hide.
		if (null != callbackOpenSetting)
			callbackOpenSetting();
	}

	// İ’èƒƒjƒ…[‚É‚Ä•K—v‚Èî•ñ‚ðŒã¸‚è‚·‚é
	public void OnEventCloseSetting()
	{
		if (null != callbackCloseSetting)
			callbackCloseSetting();
	}
	
	// İ’èƒƒjƒ…[‚ÌBGM‚Ì‰¹—Êİ’è‚ðƒXƒ‰ƒCƒ_[‚ð•ÏX‚·‚éˆ—‚ðŒÄ‚Ño‚·
	public void OnEventSettingBGMVolume(float _value)
	{
		// Forwards the raw slider value unchanged; the label is refreshed only when
		// SetSettingBGMVolume is called.
		if (null != callbackSettingBGMVolumeSlider)
			callbackSettingBGMVolumeSlider(_value);
	}
	
	// İ’èƒƒjƒ…[‚ÌŒø‰Ê‰¹‚Ì‰¹—Êİ’è‚ðƒXƒ‰ƒCƒ_[‚ð•ÏX‚·‚éˆ—‚ðŒÄ‚Ño‚·
	public void OnEventSettingSoundVolume(float _value)
	{
		if (null != callbackSettingSoundVolumeSlider)
			callbackSettingSoundVolumeSlider(_value);
	}
	
	// İ’èƒƒjƒ…[‚Ì‰¹—Êİ’è‚ðƒXƒ‰ƒCƒ_[‚ð•ÏX‚·‚éˆ—‚ðŒÄ‚Ño‚·
	public void OnEventSettingNoteSynchro(float _value)
	{
		// The value is forwarded unchanged; SetSettingNoteSynchro is what updates the slider and
		// its label.
		if (null != callbackSettingNoteSynchroSlider)
			callbackSettingNoteSynchroSlider(_value);
	}
	
	/// <summary>
	/// Vibration buttons only relay; the markers change only when SetSettingVibration is called.
	/// </summary>
	public void OnEventSettingVibrationHigh()
	{
		if (null != callbackSettingVibrationHigh)
			callbackSettingVibrationHigh();
	}
	
	public void OnEventSettingVibrationLow()
	{
		if (null != callbackSettingVibrationLow)
			callbackSettingVibrationLow();
	}
	
	public void OnEventSettingVibrationOff()
	{
		if (null != callbackSettingVibrationOff)
			callbackSettingVibrationOff();
	}
	
	/// <summary>
	/// Voice effect buttons only relay; SetSettingVoiceEffect updates the markers.
	/// </summary>
	public void OnEventSettingVoiceEffectOn()
	{
		if (null != callbackSettingVoiceEffectOn)
			callbackSettingVoiceEffectOn();
	}
	
	public void OnEventSettingVoiceEffectOff()
	{
		if (null != callbackSettingVoiceEffectOff)
			callbackSettingVoiceEffectOff();
	}
	
	public void OnEventSettingBGEffectOn()
	{
		if (null != callbackSettingBGEffectOn)
			callbackSettingBGEffectOn();
	}
	
	public void OnEventSettingBGEffectOff()
	{
		if (null != callbackSettingBGEffectOff)
			callbackSettingBGEffectOff();
	}
	
	public void OnEventGetRecord()
	{
		if (null != callbackGetRecord)
			callbackGetRecord();
	}
	#endregion
}
