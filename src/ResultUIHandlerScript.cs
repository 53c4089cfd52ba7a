/*
 * Acts as the view for the result screen. Setters push values into counter and number components
 * and return quietly when one is unassigned. Button handlers forward to delegates that the scene
 * logic assigns. The shop callbacks are write-only properties that pass straight through to the
 * shop script's list handler and popup, so they are not stored here and are dropped if
 * shopMenuScript is unset at assignment time. Common popups are shown by activating their object
 * and then filling text and callbacks.
 */
using UnityEngine;

using System;

/// <summary>
/// ResultScene에 쓰이는 UI Component들을 제어한다.
/// </summary>
public class ResultUIHandlerScript : NUIObjectSetHandlerScript
{
    /// <summary>
    /// Default subject for both common popup methods when the caller gives none.
    /// </summary>
    private const string commonPopupDefaultSubject_ = "Notice";

    public NumberCounterScript totalScoreNumber;

    public NumberCounterScript currentCoinNumber;

    public NumberCounterScript rewardCoinNumber;

    public NumberCounterScript comboNumber;

    public NumberCounterScript perfactNumber;

    public NumberCounterScript greatNumber;

    public NumberCounterScript goodNumber;

    public NumberCounterScript missNumber;

    public NUINumberScript retryBaseNumber;

    public NUINumberScript retryOnOffNumber;

    public UICommonPopupScript commonPopupScript;

    public ShopUIHandlerScript shopMenuScript;

    public AppReference.Delegate_void_void callbackRetry;

    public AppReference.Delegate_void_void callbackGoToMusicList;

    public AppReference.Delegate_void_void callbackGetRecord;

    public AppReference.Delegate_void_void callbackOpenShopMenuButton;

    public AppReference.Delegate_void_void callbackCloseShopMenuButton;

    /// <summary>
    /// Setting this stores the delegate on the shop list handler. Assigning it before
    /// shopMenuScript is set has no effect, and there is no getter.
    /// </summary>
    public AppReference.Delegate_void_int callbackShopMenuListItemSelected
    {
        set
        {
            if( this.shopMenuScript == null ){ return; }
            this.shopMenuScript.listItemHandler.callbackListItemSelected = value;
        }
    }

    public AppReference.Delegate_void_void callbackShopMenuPopupButtonYes
    {
        set
        {
            if( this.shopMenuScript == null ){ return; }
            this.shopMenuScript.popupScript.callbackButtonYes = value;
        }
    }

    public AppReference.Delegate_void_void callbackShopMenuPopupButtonNo
    {
        set
        {
            if( this.shopMenuScript == null ){ return; }
            this.shopMenuScript.popupScript.callbackButtonNo = value;
        }
    }

    /*****************/

    public void SetTotalScore( Int32 _value )
    {
        if( this.totalScoreNumber == null )
        {
            return;
        }

        this.totalScoreNumber.value = _value;
    }

    /// <summary>
    /// The two coin counters are set together. If either is unassigned, neither is updated.
    /// </summary>
    public void SetCoin( Int32 _currentValue, Int32 _rewardValue )
    {
        if( this.currentCoinNumber == null )
        {
            return;
        }

        if( this.rewardCoinNumber == null )
        {
            return;
        }

        this.currentCoinNumber.value = _currentValue;
        this.rewardCoinNumber.value = _rewardValue;
    }

    /// <summary>
    /// The same string goes to both retry number components, and nothing is updated unless both are
    /// assigned.
    /// </summary>
    public void SetRetryCoin( String _value )
    {
        if( this.retryBaseNumber == null )
        {
            return;
        }

        if( this.retryOnOffNumber == null )
        {
            return;
        }

        this.retryBaseNumber.number = _value;
        this.retryOnOffNumber.number = _value;
    }

    public void SetCombo( Int32 _value )
    {
        if( this.comboNumber == null )
        {
            return;
        }

        this.comboNumber.value = _value;
    }

    public void SetExcellent( Int32 _value )
    {
        if( this.perfactNumber == null )
        {
            return;
        }

        this.perfactNumber.value = _value;
    }

    public void SetGreat( Int32 _value )
    {
        if( this.greatNumber == null )
        {
            return;
        }

        this.greatNumber.value = _value;
    }

    public void SetGood( Int32 _value )
    {
        if( this.goodNumber == null )
        {
            return;
        }

        this.goodNumber.value = _value;
    }

    public void SetMiss( Int32 _value )
    {
        if( this.missNumber == null )
        {
            return;
        }

        this.missNumber.value = _value;
    }

    public void DisplayShopMenu()
    {
        if( this.shopMenuScript == null )
        {
            return;
        }

        this.shopMenuScript.gameObject.SetActive( true );
    }

    public void HideShopMenu()
    {
        if( this.shopMenuScript == null )
        {
            return;
        }

        this.shopMenuScript.gameObject.SetActive( false );
    }

    /// <summary>
    /// The second argument is displayed in the popup's price slot, whatever text the caller passes.
    /// </summary>
    public void DisplayShopMenuPopup( String _goodsName, String _price )
    {
        if( this.shopMenuScript != null )
        {
            this.shopMenuScript.DisplayPopup( _goodsName, _price );
        }
    }

    public void HideShopMenuPopup()
    {
        if( this.shopMenuScript != null )
        {
            this.shopMenuScript.HidePopup();
        }
    }
    /*****************/

    public void OnEventRetry()
    {
        if( this.callbackRetry != null )
        {
            this.callbackRetry();
        }
    }

    public void OnEventGoToMusicList()
    {
        if( this.callbackGoToMusicList != null )
        {
            this.callbackGoToMusicList();
        }
    }

    public void OnEventOpenShopMenu()
    {
        if( this.callbackOpenShopMenuButton != null )
        {
            this.callbackOpenShopMenuButton();
        }
    }

    public void OnEventCloseShopMenu()
    {
        if( this.callbackCloseShopMenuButton != null )
        {
            this.callbackCloseShopMenuButton();
        }
    }

    /*****************/

    public void DisplayCommonPopupYesNo( String _contents, AppReference.Delegate_void_void _callbackYes, AppReference.Delegate_void_void _callbackNo, String _subject = commonPopupDefaultSubject_ )
    {
        // The popup object is activated before SetYesNo fills it, so the text and callbacks are
        // applied to an active object.
        if( this.commonPopupScript == null )
        {
            return;
        }

        this.commonPopupScript.gameObject.SetActive( true );
        this.commonPopupScript.SetYesNo( _contents, _callbackYes, _callbackNo, _subject );
    }

    public void DisplayCommonPopupOk( String _contents, AppReference.Delegate_void_void _callbackOk, String _subject = commonPopupDefaultSubject_ )
    {
        if( this.commonPopupScript == null )
        {
            return;
        }

        this.commonPopupScript.gameObject.SetActive( true );
        this.commonPopupScript.SetOk( _contents, _callbackOk, _subject );
    }

    /// <summary>
    /// Only deactivates the popup object. The callbacks set by the last Display call stay on the
    /// popup script.
    /// </summary>
    public void HideCommonPopup()
    {
        if( this.commonPopupScript == null )
        {
            return;
        }

        this.commonPopupScript.gameObject.SetActive( false );
    }

    public void OnEventGetRecord()
    {
        if( this.callbackGetRecord != null )
        {
            this.callbackGetRecord();
        }
    }
}
