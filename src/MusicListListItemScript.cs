/*
 * Drives one music list row. Initialization copies a MusicListItemTable, or loose values, into the
 * frame sprite, title and DJ labels, price label and lock state, and each setter skips its widget
 * if it is unassigned. A touch reports the row's index through onTouchEvent.
 */
using UnityEngine;

public class MusicListListItemScript : MonoBehaviour
{
	#region properties...
	// [ ç\ë¢ëÃÇ≈égÇ$óp ]
	[HideInInspector]
	public uint index = 0;
	
	// [ inspector ]
	public UISprite frameSprite = null;
	public UILabel musicTitleLabal = null;
	public UILabel djNameLabel = null;
	public GameObject playButtonObject = null;
	public GameObject lockObject = null;
	public UILabel priceLabel = null;
	
	// [ ê›íË ]
	public AppReference.Delegate_void_int onTouchEvent = null;
	#endregion
	
	#region functions...
	private Transform cashedThisTransform_ = null;
	/// <summary>
	/// Cached on first read.
	/// </summary>
	public Transform thisTransform
	{
		get
		{
			if (null == cashedThisTransform_)
				cashedThisTransform_ = this.transform;
			
			if (null == cashedThisTransform_)
				Log.OutputError("DJListItemHandlerScript :: thisTransform : Can not found thisTransform");
			
			return cashedThisTransform_;
		}
	}
	
	// èâä˙âªèàóù
	public void Initialization(uint _index, MusicListItemTable _value)
	{
		// A null table leaves the row untouched, including its index.
		if (null == _value) return;
		Initialization(_index
		               , _value.frameSpriteName
		               , _value.musicTitle
		               , _value.djName
		               , _value.unlockPrice
		               , _value.isLocked );
	}

	// èâä˙âªèàóù
	public void Initialization(uint _index
	                         , string _frameSpriteName
	                         , string _titleLabel
	                         , string _composerName
	                         , int _price
	                         , bool _locked )
	{
		index = _index;
		SetFrameSprite(_frameSpriteName);
		SetMusicTitle(_titleLabel);
		SetDJName(_composerName);
		SetUnlockPrice(_price);
		SetLockedState(_locked);
	}
	
	// sprite
	public void SetFrameSprite(string _spriteName)
	{
		if (null == frameSprite) return;
		frameSprite.spriteName = _spriteName;
	}

	// ã»çÏé“åÍ
	public void SetMusicTitle(string _label)
	{
		if (null == musicTitleLabal) return;
		musicTitleLabal.text = _label;
	}
	
	// è£ÇÍDJñº
	public void SetDJName(string _label)
	{
		if (null == djNameLabel) return;
		djNameLabel.text = _label;
	}
	
	// äJï˙âøäi
	public void SetUnlockPrice(int _value)
	{
		if (null == priceLabel) return;
		
		// The price goes through AppReference.GetThousandsSeparatorsNumber rather than a plain
		// ToString.
		priceLabel.text = AppReference.GetThousandsSeparatorsNumber(_value);
	}
	
	// âüÇπÇÈÇ©ÇªÇ§Ç≈Ç»Ç¢ÇÃÇ©ÇÃèÛë‘ÇÉZÉbÉgÇ∑ÇÈ
	public void SetLockedState(bool _locked)
	{
		// Both objects are needed, or neither changes; locked shows the lock object and hides the
		// play button, and unlocked does the reverse.
		if (null == playButtonObject) return;
		if (null == lockObject) return;
		
		playButtonObject.SetActive(!_locked);
		lockObject.SetActive(_locked);
	}
	#endregion

	#region event...
	public void OnTouchEvent()
	{
		// The index is cast to int for the delegate; it is the row position given by
		// Initialization.
		if (null != onTouchEvent)
			onTouchEvent((int)index);
	}
	#endregion
}
