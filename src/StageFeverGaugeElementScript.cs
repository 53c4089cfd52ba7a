/*
 * Shows or hides one gauge segment's frame and sets its fill sprite's alpha, clamped to the range
 * from float.Epsilon to 1.
 */
using UnityEngine;

public class StageFeverGaugeElementScript : MonoBehaviour
{
    public UISprite frameSprite;
    public UISprite gaugeSprite;

    public void SetFrameActive( bool _value )
    {
        if( null == frameSprite ) return;
        frameSprite.gameObject.SetActive( _value );
    }

    public bool IsFrameActive()
    {
        if( null == frameSprite ) return false;
        return frameSprite.gameObject.activeInHierarchy;
    }

    public void SetGaugeAlpha( float _value )
    {
        if( null == gaugeSprite ) return;

        // Zero and negative values become float.Epsilon rather than 0, so the alpha stays a tiny
        // positive value.
        if( 0.0f >= _value )
        {
            _value = float.Epsilon;
        }
        if( 1.0f < _value )
        {
            _value = 1.0f;
        }

        gaugeSprite.alpha = _value;
    }
}
