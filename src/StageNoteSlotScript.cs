/*
 * A scene component for one note slot. It holds the slot's position key, the IDs of the note,
 * effects, animator and sounds tied to it, and four touch callbacks. The slot's position is read
 * and written directly on the object's transform, and a text position is derived from it with a
 * fixed offset. Each OnEvent method forwards to its callback with the slot's position key as a
 * string, which is cached on first use. Reset sets the animation key to None and several attached
 * IDs back to Int32.MinValue.
 */
using UnityEngine;
using System;

public class StageNoteSlotScript : MonoBehaviour {

	/*!
	 * Variable
	 */
	[HideInInspector] public	AppReference.eNoteAnimationKey	currentNoteAnimationKey;

	/// <summary>
	/// Each callback receives the slot position string. They are invoked only from the OnEvent
	/// methods at the end, and each of those skips a callback that is null.
	/// </summary>
	public	AppReference.Delegate_void_string				delegateOnPress;
	public	AppReference.Delegate_void_string				delegateOnHoverOver;
	public	AppReference.Delegate_void_string				delegateOnHoverOut;
	public	AppReference.Delegate_void_string				delegateOnRelease;

	// Note - Attached NoteSlot
	private	Transform										slotTransform_;

	/// <summary>
	/// The string form of this key is cached by slotPosition_ on first read, so changing it after
	/// the first event does not change the string passed to callbacks.
	/// </summary>
	public	AppReference.eNotePosition						slotPositionID		= AppReference.eNotePosition.center;
	
	/// <summary>
	/// An empty value means not yet cached. The first read of slotPosition_ fills it.
	/// </summary>
	private	String											cashedSlotPosition_ = String.Empty;

	// Note - Attached ID
	[HideInInspector] public	int							attachedNoteDataID					= Int32.MinValue;
	[HideInInspector] public	int							appearanceParticleEffectID			= Int32.MinValue;
	[HideInInspector] public	int							sustainedParticleEffectID			= Int32.MinValue;
	[HideInInspector] public	int							holdTimeParticleEffectID			= Int32.MinValue;
	[HideInInspector] public	int							outParticleEffectID					= Int32.MinValue;
	[HideInInspector] public	int							noteAnimatorID						= Int32.MinValue;
	[HideInInspector] public	int							holdAudioID							= Int32.MinValue;
	[HideInInspector] public	int							hitAudioID							= Int32.MinValue;
	[HideInInspector] public	int							determindTextEffectID				= Int32.MinValue;

	/// <summary>
	/// This offset is added to the slot's world position. For example, a slot at (2, 0, 0) gives a
	/// text position of (2, 1.5, 0).
	/// </summary>
	private Vector3	textPositonTermValue	= new Vector3( 0, 1.5f, 0 );

	/*!
	 * Property
	 */
	private String slotPosition_ {
		get {
			if ( String.IsNullOrEmpty( cashedSlotPosition_ ) ) {
				cashedSlotPosition_ = slotPositionID.ToString();
			}

			return cashedSlotPosition_;
		}
	}

	public Transform slotTransform {
		get {
			// The transform is looked up once and then kept for later reads.
			if ( null == slotTransform_ ) {
				slotTransform_ = gameObject.transform;
			}

			return slotTransform_;
		}
	}

	/// <summary>
	/// No separate value is stored. Setting this moves the game object itself in world space.
	/// </summary>
	public Vector3 slotPositionValue {
		get { return slotTransform.position; }
		set { slotTransform.position = value; }
	}

	public Vector3 textPositionValue {
		get { return ( ( slotTransform.position ) + textPositonTermValue ); }
	}

	/*!
	 * @brief
	 * Reset Data
	 */
	public void Reset() {
		// Int32.MinValue is the starting value of every attached ID field, and Reset returns the
		// listed ones to it.
		currentNoteAnimationKey = AppReference.eNoteAnimationKey.None;
		// Note - Attached ID
		attachedNoteDataID						= Int32.MinValue;
		appearanceParticleEffectID				= Int32.MinValue;
		sustainedParticleEffectID				= Int32.MinValue;
		outParticleEffectID						= Int32.MinValue;
		noteAnimatorID							= Int32.MinValue;
		holdAudioID								= Int32.MinValue;
		hitAudioID								= Int32.MinValue;
	}

	/// <summary>
	/// Each handler passes the cached position string, so a shared callback can tell which slot
	/// fired.
	/// </summary>
	public void OnEventPress() { if ( null != delegateOnPress ) { delegateOnPress( slotPosition_ ); } }
	public void OnEventHoverOver() { if ( null != delegateOnHoverOver ) { delegateOnHoverOver( slotPosition_ ); } }
	public void OnEventHoverOut() { if ( null != delegateOnHoverOut ) { delegateOnHoverOut( slotPosition_ ); } }
	public void OnEventRelease() { if ( null != delegateOnRelease ) { delegateOnRelease( slotPosition_ ); } }
}
