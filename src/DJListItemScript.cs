/*
 * Drives one list entry. Initialization fills in its sprites, price and locked state, then starts
 * a repeating call that shrinks and fades the item by its vertical distance from the list centre.
 * The owning list sets boundaryValue, listCenterPosition and the two delegates, and OnTouchEvent
 * and OnDragEvent report the item's index through those delegates. DJListItemTable is the plain
 * row of data queued for each item.
 */
using UnityEngine;

public class DJListItemScript : MonoBehaviour {
	/*
		Item component
	*/
	
	// own index for this objects
	[HideInInspector]
	public uint index = 0;
	
	public UISprite enabledDJSymbol;
	
	public UISprite disabledDJSymbol;
	
	public GameObject lockObject;
	
	public UILabel priceLabel; 
	
	/// <summary>
	/// Distance ratio base, set by the list handler right after Initialization. The first scaling
	/// pass runs 0.01 s later, so the value is in place by then.
	/// </summary>
	public float boundaryValue;
	
	public Vector3 listCenterPosition;
	
	public AppReference.Delegate_void_int onTouchEvent;
	
	public AppReference.Delegate_void_int onDragEvent;
	
	Transform cashedThisTransform_ = null;
	
	public Transform thisTransform
	{
		get
		{
			if( null == cashedThisTransform_)
			{
				cashedThisTransform_ = transform;
			}
			
			if( null == cashedThisTransform_)
			{
				Log.OutputError("DJListItemHandlerScript :: thisTransform : Can not found thisTransform");
			}
			
			return cashedThisTransform_;
		} // end get
	} // end cashedThisTransform_
	
	public void Initialization(uint _index , DJListItemTable _value)
	{
		// A null row leaves the item untouched, and no scaling loop is started.
		if(null == _value)
		{
			return;
		}
		
		Initialization(_index, _value.enabledDJSymbolSpriteName, _value.disabledDJSymbolSpriteName, _value.unlockPrice, _value.isLocked);
	}
	
	public void Initialization(uint _index , string _enabledSpriteName, string _disabledSpriteName, int _price, bool _locked)
	{
		index = _index;
		SetEnabledDJSymbol(_enabledSpriteName);
		SetDisabledDJSymbol(_disabledSpriteName);
		SetUnlockPrice(_price);
		SetLockedState(_locked);
		
		
		// Scale Controll
		InvokeRepeating("InvokerScaleControl_", 0.01f, 0.02f);
	}
	
	void InvokerScaleControl_()
	{
		// The vertical distance from the list centre is multiplied by half the screen height and
		// divided by boundaryValue to give a ratio s. Both branches yield the absolute distance.
		float scale = 0f;
		
		float maxAlpha = 1f;
		
		// Check Start & End
		if(listCenterPosition.y < thisTransform.position.y)
		{
			// Start
			scale = (thisTransform.position.y - listCenterPosition.y) * Screen.height * 0.5f;
		}
		else
		{
			// End
			scale = (listCenterPosition.y - thisTransform.position.y) * Screen.height * 0.5f;
		}
		
		// Convert
		scale /= boundaryValue;
		// Alpha becomes 1 - s and scale becomes 1 - s/2. For example, a distance of 0.01 on an
		// 800-pixel-high screen gives 4; with boundaryValue 8, s = 0.5, so scale is 0.75 and alpha
		// is 0.5. At s = 0 the item is full size and opaque.
		maxAlpha -= scale;
		scale = 0.5f - 0.5f * (scale - 1f);
		
		thisTransform.localScale = new Vector3(scale, scale, 1);
		
		// Color Alpha
		enabledDJSymbol.alpha = maxAlpha;
	}
	
	public void SetEnabledDJSymbol(string _spriteName)
	{
		if(null == enabledDJSymbol)
		{
			return;
		}
		
		enabledDJSymbol.spriteName = _spriteName;
	}
	
	public void SetDisabledDJSymbol(string _spriteName)
	{
		if(null == disabledDJSymbol)
		{
			return;
		}
		
		disabledDJSymbol.spriteName = _spriteName;
	}
	
	public void SetUnlockPrice(int _value)
	{
		if(null == priceLabel)
		{
			return;
		}
		
		priceLabel.text = AppReference.GetThousandsSeparatorsNumber(_value);
	}
	
	public void SetLockedState(bool _locked)
	{
		// All four references must be set, or the item keeps its current locked display.
		if(null == enabledDJSymbol)
		{
			return;
		}
		
		if(null == disabledDJSymbol)
		{
			return;
		}
		
		if(null == lockObject)
		{
			return;
		}
		
		if(null == priceLabel)
		{
			return;
		}
		
		// Locked shows the disabled symbol, the lock and the price. Unlocked shows only the
		// enabled symbol.
		enabledDJSymbol.gameObject.SetActive(!_locked);
		disabledDJSymbol.gameObject.SetActive(_locked);
		lockObject.gameObject.SetActive(_locked);
		priceLabel.gameObject.SetActive(_locked);
	}
	
	/* Public Delegate Event */
	
	public void OnTouchEvent()
	{
		if(null != onTouchEvent)
		{
			// Reports the index set in Initialization, which the list handler treats as the row
			// index.
			onTouchEvent((int)index);
		}
	}
	
	public void OnDragEvent()
	{
		if(null != onDragEvent)
		{
			onDragEvent((int)index);
		}
	}
}

/// <summary>
/// Data for one list row, queued by the handler's AddItem and read by
/// DJListItemScript.Initialization.
/// </summary>
public class DJListItemTable
{
	public string enabledDJSymbolSpriteName;
	public string disabledDJSymbolSpriteName;
	public int unlockPrice;
	public bool isLocked;
	
	public DJListItemTable(string _enabledDJSymbolSpriteName, string _disabledDJSymbolSpriteName, int _unlockPrice, bool _isLocked)
	{
		enabledDJSymbolSpriteName = _enabledDJSymbolSpriteName;
		disabledDJSymbolSpriteName = _disabledDJSymbolSpriteName;
		unlockPrice = _unlockPrice;
		isLocked = _isLocked;
	}
}
