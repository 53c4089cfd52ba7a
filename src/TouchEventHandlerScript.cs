/*
 * Generic MonoBehaviour singleton that routes touch events by name. Each OnEvent method takes a
 * factor name, fetches or creates its TouchEventDelegate from a per-instance dictionary, and
 * forwards the event to it. The method names match the defaults that TouchEventTransmitterScript
 * sends with SendMessage, along with its factor name.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchEventHandlerScript < T > : MonoBehaviour where T : MonoBehaviour
{
	private static T	instance_;					
	protected	Dictionary<
		string				,
		TouchEventDelegate
	>				dicTouchEventDelegate_	= new Dictionary<string, TouchEventDelegate>();
	
#region Singleton
	private static bool						applicationIsQuitting_	= false;
	/// <summary>
	/// Finds an existing T in the scene and logs an error if there are several, returning the one
	/// found. When there is none, it creates a new GameObject named after T.
	/// </summary>
	public static T instance {
		get {
			// Once the application quits this returns null from then on, so no new object is
			// created while it shuts down.
			if( applicationIsQuitting_ ) {
				return null;
			}
			if ( null == instance_ ) {
				instance_ = FindObjectOfType( typeof (T) ) as T;
				if ( 1 < FindObjectsOfType( typeof (T) ).Length ) {
					Log.OutputError( "[Singleton] Something went really wrong " +
									 " - there should never be more than 1 singleton!" +
									 " Reopening the scene might fix it.");
					return instance_;
				}
				if ( null == instance_ ) {
					GameObject singleton = new GameObject();
					instance_ = singleton.AddComponent<T>();
					instance_.name = typeof(T).ToString();
				}
			}
			return instance_;
		}
	}
	
	protected virtual void OnApplicationQuit() {
		// Set on quit only; an object destroyed by a scene change leaves the flag alone.
		applicationIsQuitting_ = true;
	}
#endregion
	
	
#region Event Listener
	public virtual void OnEventPress( string _factorName ) {
		if( string.IsNullOrEmpty( _factorName ) ) {
			return;
		}
		TouchEventDelegate delegateMethod	= GetDelegate( _factorName );
		// GetDelegate creates an entry on a miss, so an unknown name gets a new delegate with null
		// arguments instead of returning here.
		if( null == delegateMethod ) {
			return;
		}
		delegateMethod.OnEventPress();
	}
	
	public virtual void OnEventHoverOver( string _factorName ) {
		if( string.IsNullOrEmpty( _factorName ) ) {
			return;
		}
		TouchEventDelegate delegateMethod	= GetDelegate( _factorName );
		if( null == delegateMethod ) {
			return;
		}
		delegateMethod.OnEventHoverOver();
	}
	
	public virtual void OnEventHoverOut( string _factorName ) {
		if( string.IsNullOrEmpty( _factorName ) ) {
			return;
		}
		TouchEventDelegate delegateMethod	= GetDelegate( _factorName );
		if( null == delegateMethod ) {
			return;
		}
		delegateMethod.OnEventHoverOut();
	}
	
	public virtual void OnEventRelease( string _factorName ) {
		if( string.IsNullOrEmpty( _factorName ) ) {
			return;
		}
		TouchEventDelegate delegateMethod	= GetDelegate( _factorName );
		if( null == delegateMethod ) {
			return;
		}
		delegateMethod.OnEventRelease();
	}
	
	/// <summary>
	/// Arguments are stored only when a name is first seen. Later calls with other arguments get
	/// the existing delegate unchanged.
	/// </summary>
	protected TouchEventDelegate GetDelegate
	(
		string		_delegateName	,
		object[]	_pressParams	= null	,
		object[]	_hoverOverParams= null	,
		object[]	_hoverOutParams	= null	,
		object[]	_releaseParams	= null
	)
	{
		TouchEventDelegate delegateMethod	= null;
		if( !dicTouchEventDelegate_.TryGetValue( _delegateName, out delegateMethod ) ) {
			delegateMethod				= new TouchEventDelegate();
			delegateMethod.arrayPressArg		= _pressParams;
			delegateMethod.arrayHoverOverArg	= _hoverOverParams;
			delegateMethod.arrayHoverOutArg		= _hoverOutParams;
			delegateMethod.arrayReleaseArg		= _releaseParams;
			dicTouchEventDelegate_.Add( _delegateName, delegateMethod );
		}
		return delegateMethod;
	}

#endregion
}
