/*
 * Represents one shop list row: it stores its index, sets its frame sprite and its button's normal
 * and pressed sprites, and registers a click delegate. That delegate calls a named method on a
 * receiver and passes this row's index field.
 */
using UnityEngine;

public class ShopUIListItemScript : MonoBehaviour
{
    [HideInInspector]
    public int  index;

    public UISprite     frameSprite;
    public UIButton     uiButtonScript;

    /*!
      \param targetData, container of info
      \param receiver, object you want to invoke function
      \param method, function to invoked
    */
    public void Initialization( int _index, ShopUIListItemTable _value, MonoBehaviour _receiver, string _method )
    {
        // With null data nothing is set, and index keeps its previous value.
        if( null == _value ) return;
        Initialization( _index, _value.frameSpriteNameNormal, _value.frameSpriteNamePressed, _receiver, _method );
    }

    public void Initialization( int _index, string _frameSpriteNameNormal, string _frameSpriteNamePressed, MonoBehaviour _receiver, string _method )
    {
        index = _index;
        SetFrameSprite( _frameSpriteNameNormal );
        SetUIButton( _frameSpriteNameNormal, _frameSpriteNamePressed, _receiver, _method );
    }

    public void SetFrameSprite( string _spriteName )
    {
        if( null == frameSprite ) return;
        frameSprite.spriteName = _spriteName;
    }

    /// <summary>
    /// Without a button nothing is wired, although the frame sprite may already be set.
    /// </summary>
    public void SetUIButton( string _frameSpriteNormal, string _frameSpritePressed, MonoBehaviour _receiver, string _method )
    {
        if( null == uiButtonScript ) return;

        uiButtonScript.normalSprite = _frameSpriteNormal;
        uiButtonScript.pressedSprite = _frameSpritePressed;

        // The delegate targets _method by name on _receiver, and its first parameter is bound to
        // this object's field named "index" by name, so renaming that field breaks the binding.
        EventDelegate eventDelegate = new EventDelegate( _receiver, _method );
        EventDelegate.Parameter parameter;
        parameter = new EventDelegate.Parameter();

        parameter.obj = this;
        parameter.field = "index";
        eventDelegate.parameters[0] = parameter;
        // Add appends, so each call of SetUIButton on the same row registers one more click
        // delegate.
        uiButtonScript.onClick.Add( eventDelegate );
    }
}
