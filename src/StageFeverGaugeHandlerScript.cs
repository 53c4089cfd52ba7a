/*
 * Spreads a fever value over a row of gauge elements, each covering an equal share of maxValue.
 * SetGauge shows the frame of every element whose share has begun and sets that element's alpha to
 * its filled fraction. It relies on Start having computed the share first.
 */
using UnityEngine;

public class StageFeverGaugeHandlerScript : MonoBehaviour
{
    public float maxValue;
    public StageFeverGaugeElementScript[] arrayElement;
    private int elementCount;
    private float intervalValue;

    public void SetGauge( float _value )
    {
        if( null == arrayElement ) return;

        // A zero or negative value becomes float.Epsilon, so element 0, whose threshold is 0,
        // still shows its frame.
        if( 0.0f >= _value ) _value = float.Epsilon;
        if( maxValue < _value ) _value = maxValue;

        for( int i=0, iMax=arrayElement.Length; i<iMax; ++i )
        {
            // Example: maxValue 100 over 4 elements gives an interval of 25. A value of 60 gives
            // alphas of 2.4 and 1.4 (both clamped to 1) and 0.4, while element 3's threshold of 75
            // is not passed, so its frame is hidden.
            if( _value > intervalValue * i )
            {
                if( false == arrayElement[i].IsFrameActive() )
                {
                    arrayElement[i].SetFrameActive( true );
                }

                arrayElement[i].SetGaugeAlpha( ( _value - ( intervalValue * i ) ) / intervalValue );
            }
            else
            {
                arrayElement[i].SetFrameActive( false );
                arrayElement[i].SetGaugeAlpha( float.Epsilon );
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        if( null == arrayElement ) return;

        elementCount    = arrayElement.Length;
        // SetGauge depends on Start having run first.
        intervalValue   = maxValue / elementCount;

        for( int i=0, iMax=arrayElement.Length; i<iMax; ++i )
        {
            arrayElement[i].SetFrameActive( false );
            arrayElement[i].SetGaugeAlpha( 0.0f );
        }
    }
}
