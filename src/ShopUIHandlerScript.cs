/*
 * Acts as the shop screen's single entry point and forwards every call either to the list handler
 * or to the popup script. Item data goes in through AddItem, and nothing is drawn until
 * DisplayList builds the rows; ResetItem clears both the data and the rows. Each member checks its
 * target reference first and does nothing when that reference is unset, except AddItem, which
 * returns EXCEPTION_VALUE.
 */
using UnityEngine;

public class ShopUIHandlerScript : MonoBehaviour
{
    public ShopUIListItemHandlerScript  listItemHandler;
    public ShopUIPopupScript            popupScript;

    /// <summary>
    /// This property is write-only: the delegate is stored on listItemHandler, not here, so a value
    /// assigned while listItemHandler is null is dropped without notice.
    /// </summary>
    public AppReference.Delegate_void_int   callbackListItemSelected
    {
        set
        {
            if( null == listItemHandler ) return;
            listItemHandler.callbackListItemSelected = value;
        }
    }

    /// <summary>
    /// The same forwarding applies here: the delegate lives on popupScript and is lost if
    /// popupScript is unset when assigned.
    /// </summary>
    public AppReference.Delegate_void_void  callbackPopupButtonYes
    {
        set
        {
            if( null == popupScript ) return;
            popupScript.callbackButtonYes = value;
        }
    }

    public AppReference.Delegate_void_void  callbackPopupButtonNo
    {
        set
        {
            if( null == popupScript ) return;
            popupScript.callbackButtonNo = value;
        }
    }

    /// <summary>
    /// Returns the new entry's position in the handler's table, for example 0 for the first entry
    /// and 2 for the third.
    /// </summary>
    public int  AddItem( ShopUIListItemTable _value )
    {
        if( null == listItemHandler ) return AppReference.EXCEPTION_VALUE;
        return listItemHandler.AddItem( _value );
    }

    public void ResetItem()
    {
        if( null == listItemHandler ) return;
        listItemHandler.RemoveAllItems();
    }

    public void DisplayList()
    {
        if( null == listItemHandler ) return;
        listItemHandler.OrganizeItems();
    }

    /// <summary>
    /// Activates the popup and then fills whichever of the two labels is assigned; a missing label
    /// is skipped and the popup still shows.
    /// </summary>
    public void DisplayPopup( string _goodsName, string _price )
    {
        if( null == popupScript ) return;
        popupScript.gameObject.SetActive( true );
        if( null != popupScript.goodsNameLabel )
        {
            popupScript.goodsNameLabel.text = _goodsName;
        }

        if( null != popupScript.priceLabel )
        {
            popupScript.priceLabel.text = _price;
        }
    }

    public void HidePopup()
    {
        if( null == popupScript ) return;
        popupScript.gameObject.SetActive( false );
    }
}
