/*
 * Sets up the fever-mode touch triggers. Each trigger is moved to the position listed for its ID,
 * and its press, hover and release delegates are pointed at this handler's event methods from the
 * TouchEventHandlerScript base. GetTriggerTouchEventDelegate then builds a TouchEventDelegate for
 * one trigger position, keyed by that position's name. For each touch phase it passes the
 * position, the phase and the trigger's previous and next IDs. Initialize clears the base class's
 * dicTouchEventDelegate_ dictionary before wiring.
 */
using UnityEngine;
using static AppReference;

public class StageFeverModeTriggerHandlerScript : TouchEventHandlerScript<StageFeverModeTriggerHandlerScript>
{
    /// <summary>
    /// Serializable pairing of a trigger ID with the world position its trigger is moved to.
    /// </summary>
    [System.Serializable]
    public class TriggerPosition
    {
        public eTriggerPosition positionID                              = eTriggerPosition.empty;
        public Vector3 positionValue                                    = Vector3.zero;
    };

    public TriggerPosition[] arrayTriggerPosition;
    public StageFeverModeTriggerScript[] arrayTrigger;

    private bool InitializeTrigger_()
    {
        if( null == arrayTrigger ) return false;
        if( null == arrayTriggerPosition ) return false;

        if( 0 < dicTouchEventDelegate_.Count )
        {
            dicTouchEventDelegate_.Clear();
        }

        // A trigger with no matching entry keeps its current position; when several entries match,
        // the last one wins. The delegates are reassigned once for each entry with the same
        // values.
        for( int i=0, iMax=arrayTrigger.Length; i<iMax; ++i )
        {
            for( int j=0, jMax=arrayTriggerPosition.Length; j<jMax; ++j )
            {
                if( arrayTrigger[i].thisTriggerID.Equals( arrayTriggerPosition[j].positionID ) )
                {
                    arrayTrigger[i].triggerPositionValue = arrayTriggerPosition[j].positionValue;
                }

                arrayTrigger[i].delegateOnPress             = new Delegate_void_string( OnEventPress );
                arrayTrigger[i].delegateOnHoverOver         = new Delegate_void_string( OnEventHoverOver );
                arrayTrigger[i].delegateOnHoverOut          = new Delegate_void_string( OnEventHoverOut );
                arrayTrigger[i].delegateOnRelease           = new Delegate_void_string( OnEventRelease );
            }
        }

        return true;
    }

    /// <summary>
    /// Linear search that returns the first trigger with that ID, or null when none matches.
    /// </summary>
    private StageFeverModeTriggerScript GetTriggerScript_( eTriggerPosition _triggerPosition )
    {
        for( int i=0, iMax=arrayTrigger.Length; i<iMax; ++i )
        {
            if( _triggerPosition.Equals( arrayTrigger[i].thisTriggerID ) )
            {
                return arrayTrigger[i];
            }
        }

        return null;
    }

    public TouchEventDelegate GetTriggerTouchEventDelegate( eTriggerPosition _triggerPosition )
    {
        StageFeverModeTriggerScript triggerScript   = GetTriggerScript_( _triggerPosition );

        if( null == triggerScript )
        {
            Log.OutputError( "StageFeverModeTriggerHandlerScript :: GetTriggerTouchEventDelegate : Can not found trigger." );
            return null;
        }

        // The four argument arrays follow the phase order began, hover over, hover out and ended.
        return GetDelegate( _triggerPosition.ToString(),
                            new object[]{ _triggerPosition, eTriggerTouchState.touchBegan, triggerScript.previousTriggerID, triggerScript.nextTriggerID },
                            new object[]{ _triggerPosition, eTriggerTouchState.touchHoverOver, triggerScript.previousTriggerID, triggerScript.nextTriggerID },
                            new object[]{ _triggerPosition, eTriggerTouchState.touchHoverOut, triggerScript.previousTriggerID, triggerScript.nextTriggerID },
                            new object[]{ _triggerPosition, eTriggerTouchState.touchEnded, triggerScript.previousTriggerID, triggerScript.nextTriggerID } );
    }

    /// <summary>
    /// Returns false when either array is unassigned.
    /// </summary>
    public bool Initialize()
    {
        if( false == InitializeTrigger_() ) return false;

        return true;
    }
}
