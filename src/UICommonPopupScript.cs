using UnityEngine;

/// <summary>
/// Shared popup that shows either a Yes/No button set or a single OK button set, with callbacks
/// supplied by the caller.
/// </summary>
public class UICommonPopupScript : MonoBehaviour {
    
	/*
		general popup controll script
	*/

	public UILabel subjectLabel;
	
	public UILabel contentsLabel;
	
	public GameObject yesNoSet;
	
	public GameObject okSet;
	
	public AppReference.Delegate_void_void callbackButtonYes;
	public AppReference.Delegate_void_void callbackButtonNo;
	
	public AppReference.Delegate_void_void callbackButtonOk;
	
	/*
		Yes, No select Popup Set function
		@_contents : Contents Relevant Text
		@_callbackYes : Callback function, when this button is selected(use delegate)
		@_callbackNo : Callback function, when this button is selected(use delegate)
		@_subject : This Popup subject
	*/
	public void SetYesNo(string _contents, AppReference.Delegate_void_void _callbackYes, AppReference.Delegate_void_void _callbackNo, string _subject)
	{
		// If any of these references is missing, the method returns before any state changes, so
		// the previous callbacks and texts stay in place.
		if(null == contentsLabel)
		{
			return;
		}
		
		if(null == yesNoSet)
		{
			return;
		}
		
		if(null == okSet)
		{
			return;
		}
		
		yesNoSet.SetActive(true);
		
		okSet.SetActive(false);
		
		callbackButtonYes = _callbackYes;
		
		callbackButtonNo = _callbackNo;
		
		// subjectLabel is not checked above, so it must be assigned in the inspector.
		subjectLabel.text = _subject;
		
		contentsLabel.text = _contents;
	}
	
	/*
		Ok Select Popup Set function
		@_contents : Contents Relevant Text
		@_callbackOk : Callback function, when this button is selected(use delegate)
		@_subject : This Popup subject
	*/
	public void SetOk(string _contents, AppReference.Delegate_void_void _callbackOk, string _subject)
	{
		// Same guards as SetYesNo. The Yes and No callbacks are left as they were and not cleared.
		if(null == contentsLabel)
		{
			return;
		}
		
		if(null == yesNoSet)
		{
			return;
		}
		
		if(null == okSet)
		{
			return;
		}
		
		yesNoSet.SetActive(false);
		
		okSet.SetActive(true);
		
		callbackButtonOk = _callbackOk;
		
		subjectLabel.text = _subject;
		
		contentsLabel.text = _contents;
	}
	
	/*
		UI button event func : Yes
	*/
	public void OnEventYes()
	{
		// A null callback makes the button do nothing.
		if(null != callbackButtonYes)
		{
			callbackButtonYes();
		}
	}
	
	/*
		UI button event func : No
	*/
	public void OnEventNo()
	{
		if(null != callbackButtonNo)
		{
			callbackButtonNo();
		}
	}
	
	/*
		UI button event func : Ok
	*/
	public void OnEventOk()
	{
		if(null != callbackButtonOk)
		{
			callbackButtonOk();
		}
	}
}
