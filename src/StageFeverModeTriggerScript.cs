/*
 * One touch trigger that holds its own ID and the IDs before and after it. It forwards press,
 * hover-over, hover-out and release events to delegates set from outside, passing the name of its
 * own ID.
 */
using UnityEngine;
using static AppReference;

public class StageFeverModeTriggerScript : MonoBehaviour
{
    public eTriggerPosition previousTriggerID                       = eTriggerPosition.empty;
    public eTriggerPosition thisTriggerID                           = eTriggerPosition.empty;
    public eTriggerPosition nextTriggerID                           = eTriggerPosition.empty;

    public Delegate_void_string delegateOnPress;
    public Delegate_void_string delegateOnHoverOver;
    public Delegate_void_string delegateOnHoverOut;
    public Delegate_void_string delegateOnRelease;

    /// <summary>
    /// Computes the ID's name on first use and caches it, so a later change to thisTriggerID does
    /// not change the string passed to the delegates.
    /// </summary>
    private string triggerPosition_
    {
        get
        {
            if( string.IsNullOrEmpty( cashedTriggerPosition_ ) )
            {
                cashedTriggerPosition_ = thisTriggerID.ToString();
            }
            return cashedTriggerPosition_;
        }
    }
    private string cashedTriggerPosition_                   = string.Empty;

    private Transform triggerTransform_;
    public Transform triggerTransform
    {
        get
        {
            if( null == triggerTransform_ ) triggerTransform_ = gameObject.transform;
            return triggerTransform_;
        }
    }

    /// <summary>
    /// Reads and writes the world position; the handler sets it from its position table.
    /// </summary>
    public Vector3 triggerPositionValue
    {
        get
        {
            return triggerTransform.position;
        }
        set
        {
            triggerTransform.position   = value;
        }
    }

    /// <summary>
    /// Each event method does nothing while its delegate is unset.
    /// </summary>
    public void OnEventPress()
    {
        if( null != delegateOnPress )
        {
            delegateOnPress( triggerPosition_ );
        }
    }

    public void OnEventHoverOver()
    {
        if( null != delegateOnHoverOver )
        {
            delegateOnHoverOver( triggerPosition_ );
        }
    }

    public void OnEventHoverOut()
    {
        if( null != delegateOnHoverOut )
        {
            delegateOnHoverOut( triggerPosition_ );
        }
    }

    public void OnEventRelease()
    {
        if( null != delegateOnRelease )
        {
            delegateOnRelease( triggerPosition_ );
        }
    }
}
