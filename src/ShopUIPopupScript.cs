/*
 * Holds the popup's two labels and relays its Yes and No events to optional callbacks; an unset
 * callback makes the event do nothing.
 */
using UnityEngine;

public class ShopUIPopupScript : MonoBehaviour
{
    public UILabel      goodsNameLabel;
    public UILabel      priceLabel;

    public AppReference.Delegate_void_void      callbackButtonYes;
    public AppReference.Delegate_void_void      callbackButtonNo;

    public void OnEventYes()
    {
        if( null != callbackButtonYes ) callbackButtonYes();
    }

    public void OnEventNo()
    {
        if( null != callbackButtonNo ) callbackButtonNo();
    }
}
