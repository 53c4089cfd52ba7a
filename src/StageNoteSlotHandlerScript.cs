using UnityEngine;
using System;


/// <summary>
/// Catches taps on the stage note slots and forwards each one, tagged with the slot's position
/// name, to the shared touch event delegates.
/// </summary>
public class StageNoteSlotHandlerScript : TouchEventHandlerScript<StageNoteSlotHandlerScript> {
	[Serializable]
	public class NoteSlotPosition {
		public AppReference.eNotePosition	positionID		= AppReference.eNotePosition.center;
		public Vector3						positionValue	= Vector3.zero;
	}

	public NoteSlotPosition[]	arrayNoteSlotPosition;
	public StageNoteSlotScript[] arrayNoteSlotScript;

	/*!
	 * @brief
	 * Initialize NoteSlot
	 *
	 * @return
	 * If the condition are met
	 */
	private bool InitializeNoteSlot_() {
		// Validate Data
		if ( null == arrayNoteSlotScript ) {
			return false;
		}

		if ( null == arrayNoteSlotPosition ) {
			return false;
		}

		// Reset Data
		if ( 0 < dicTouchEventDelegate_.Count ) {
			dicTouchEventDelegate_.Clear();
		}

		// Set Delegate
		for ( int i = 0, n = arrayNoteSlotScript.Length; i < n; ++i ) {
			for ( int j = 0, m = arrayNoteSlotPosition.Length; j < m; ++j ) {
				// Only a slot whose position ID matches an entry gets reset and moved, so a slot
				// with no matching entry keeps its scene position.
				if ( arrayNoteSlotScript[i].slotPositionID.Equals( arrayNoteSlotPosition[j].positionID ) ) {
					arrayNoteSlotScript[i].Reset();
					arrayNoteSlotScript[i].slotPositionValue = arrayNoteSlotPosition[j].positionValue;
				}
			}

			// Every slot gets its delegates, whatever position entries there are.
			arrayNoteSlotScript[i].delegateOnPress		= OnEventPress;
			arrayNoteSlotScript[i].delegateOnHoverOver	= OnEventHoverOver;
			arrayNoteSlotScript[i].delegateOnHoverOut	= OnEventHoverOut;
			arrayNoteSlotScript[i].delegateOnRelease	= OnEventRelease;
		}

		return true;
	}

	/*!
	 * @brief
	 * Get Node slot by notePosition
	 *
	 * @return
	 * StageNoteSlotScript
	 */
	public StageNoteSlotScript GetNoteSlotByNotePosition( AppReference.eNotePosition _notePosition ) {
		// Validate Data
		if ( null == arrayNoteSlotScript ) {
			return null;
		}

		// Get slot
		for ( int i = 0, n = arrayNoteSlotScript.Length; i < n; ++i ) {
			// Returns the first match, so if two slots share a position ID the later one is never
			// found.
			if ( arrayNoteSlotScript[i].slotPositionID == _notePosition ) {
				return arrayNoteSlotScript[i];
			}
		}

		return null;
	}

	/*!
	 * @brief
	 * Get Node slot by dataID
	 *
	 * @return
	 * StageNoteSlotScript
	 */
	public StageNoteSlotScript GetNoteSlotByNoteDataID( int _dataID ) {
		// Validate Data
		if ( null == arrayNoteSlotScript ) {
			return null;
		}

		// Get slot
		for ( int i = 0, n = arrayNoteSlotScript.Length; i < n; ++i ) {
			// Reset sets attachedNoteDataID to Int32.MinValue, so a lookup with that value matches
			// the first empty slot.
			if ( arrayNoteSlotScript[i].attachedNoteDataID == _dataID ) {
				return arrayNoteSlotScript[i];
			}
		}

		return null;
	}

	/*!
	 * @brief
	 * Get NotePosition EventDelegate
	 *
	 * @return
	 * TouchEventDelegate
	 */
	public TouchEventDelegate GetNoteSlotTouchEventDelegate( AppReference.eNotePosition _notePosition ) {
		// The delegate is keyed by the position name, the same string each slot passes to its
		// press, hover and release callbacks, and the four argument arrays are in the order began,
		// hover over, hover out, ended.
		return GetDelegate( _notePosition.ToString()
				, new object[ ] { _notePosition, AppReference.eNoteTouchState.touchBegan }
				, new object[ ] { _notePosition, AppReference.eNoteTouchState.touchHoverOver }
				, new object[ ] { _notePosition, AppReference.eNoteTouchState.touchHoverOut }
				, new object[ ] { _notePosition, AppReference.eNoteTouchState.touchEnded }
		);
	}

	/*!
	 * @brief
	 * Initialize StageNoteSlot
	 *
	 * @return
	 * If the condition are met
	 */
	public bool Initialize() {
		// Initailize NoteSlot
		if ( !InitializeNoteSlot_() ) {
			return false;
		}

		return true;
	}
}
