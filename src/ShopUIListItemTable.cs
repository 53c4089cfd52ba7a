/*
 * Plain data holder for the two sprite names a list row uses for its normal and pressed frame.
 */
using UnityEngine;

//! Container of ShopUIListItem's info
public class ShopUIListItemTable
{
    public string   frameSpriteNameNormal;
    public string   frameSpriteNamePressed;

    public ShopUIListItemTable( string _frameSpriteNameNormal, string _frameSpriteNamePressed )
    {
        frameSpriteNameNormal   = _frameSpriteNameNormal;
        frameSpriteNamePressed  = _frameSpriteNamePressed;
    }
}
