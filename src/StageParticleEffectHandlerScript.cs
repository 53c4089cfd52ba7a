/*
 * Plays pooled particle effects by key and tracks each playing one by the instance ID of its game
 * object. Initialize builds one ObjectPool per entry in arrayParticleEffectPrefab, sized with
 * maxParticleEffectCount. Play then borrows from that key's pool, positions and starts the effect,
 * and records it in dicActiveParticle_ under the returned ID. Stop, StopAllEffect and LateProcess
 * stop effects, return them to their pool and drop their records. Initialize must run before Play,
 * or every key is reported as unrecognized.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;

/*!
 * @brief
 * For stage effect
 */
public class StageParticleEffectHandlerScript : SingletonMonoBehaviour<StageParticleEffectHandlerScript> {
	
	/*!
	 * Database
	 */
	public	StageParticleEffectDataTable[]	arrayParticleEffectPrefab;
	
	/**
	 * @brief Maximum count of the same Particle is playing in the scene.
	 */
	public	uint	maxParticleEffectCount	= 12;
	// Effect source variable
	private	Dictionary<AppReference.eParticleEffectKey, ObjectPool>			dicParticleObjectPool_ = new Dictionary<AppReference.eParticleEffectKey, ObjectPool>();
	
	// Active effect list
	private	Dictionary<int, ActiveParticleSet>								dicActiveParticle_ = new Dictionary<int, ActiveParticleSet>();
	/// <summary>
	/// This scratch list holds keys to drop from dicActiveParticle_. The bulk loops walk the
	/// dictionary by index with a count taken up front, so entries are removed only after the scan.
	/// The list is cleared at the end of each pass.
	/// </summary>
	private	List<int>														listDeactiveParticleKey_ = new List<int>();
	
	/*!
	 * Sub Class (struct)
	 * For the active particle set
	 */
	private struct ActiveParticleSet {
		/// <summary>
		/// The key picks which pool the object goes back to on release. The particle is the root
		/// ParticleSystem of the borrowed object.
		/// </summary>
		public AppReference.eParticleEffectKey	effectKey;
		public ParticleSystem					particle;
	}

	/*!
	 * @brief
	 * Get DeterminedText effect key by eNoteDeterminedValue
	 * 
	 * @return
	 * eParticleEffectKey
	 */
	public AppReference.eParticleEffectKey GetDeterminedTextEffectKey( AppReference.eNoteDeterminedValue _noteDeterminedValue ) {
		// Excellent, great, good and miss map to their text effects. Any other result gives
		// Default.
		switch ( _noteDeterminedValue ) {
			case AppReference.eNoteDeterminedValue.excellent:	return AppReference.eParticleEffectKey.fx_text_excellent;
			case AppReference.eNoteDeterminedValue.great:		return AppReference.eParticleEffectKey.fx_text_great;
			case AppReference.eNoteDeterminedValue.good:		return AppReference.eParticleEffectKey.fx_text_good;
			case AppReference.eNoteDeterminedValue.miss:		return AppReference.eParticleEffectKey.fx_text_miss;
			default:											return AppReference.eParticleEffectKey.Default;
		}
	}

	/*!
	 * @brief
	 * Get DeterminedNote effect key by eNoteDeterminedValue
	 * 
	 * @return
	 * eParticleEffectKey
	 */
	public AppReference.eParticleEffectKey GetDeterminedNoteEffectKey( AppReference.eNoteDeterminedValue _noteDeterminedValue ) {
		// This uses the same mapping as the text keys above but yields tap effects. Any other
		// result gives Default.
		switch ( _noteDeterminedValue ) {
			case AppReference.eNoteDeterminedValue.excellent:	return AppReference.eParticleEffectKey.fx_tap_excellent;
			case AppReference.eNoteDeterminedValue.great:		return AppReference.eParticleEffectKey.fx_tap_great;
			case AppReference.eNoteDeterminedValue.good:		return AppReference.eParticleEffectKey.fx_tap_good;
			case AppReference.eNoteDeterminedValue.miss:		return AppReference.eParticleEffectKey.fx_tap_miss;
			default:											return AppReference.eParticleEffectKey.Default;
		}
	}

	/*!
	 * @brief
	 * Get ParticleEffect key by note_type & state
	 * 
	 * @return
	 * AppReference.eParticleEffectKey
	 */
	public AppReference.eParticleEffectKey GetParticleEffectKey( AppReference.eNoteType _noteType, AppReference.eNoteState _noteState, AppReference.eNoteDirection _noteDirection=AppReference.eNoteDirection.nothing ) {
		// Only normal, slide, holdHead and hitHead have effects. Any other type, or a state or
		// direction not listed, breaks out and reaches the Default return at the end.
		switch ( _noteType ) {
			// For nomal type
			case AppReference.eNoteType.normal: {
				switch ( _noteState ) {
					case AppReference.eNoteState.inAppearanceWaiting:	return AppReference.eParticleEffectKey.fx_normal1;
					case AppReference.eNoteState.shouldAppear:			return AppReference.eParticleEffectKey.fx_normal2;
					case AppReference.eNoteState.isDetermined:			return AppReference.eParticleEffectKey.fx_normal3;
					default:											break;
				}
			} break;

			// For slide type
			case AppReference.eNoteType.slide: {
				// Slide effects also depend on direction. With the default direction nothing,
				// every slide state yields Default. For example, (slide, shouldAppear) returns
				// Default, but with left it returns fx_slide2_left.
				switch ( _noteState ) {
					case AppReference.eNoteState.inAppearanceWaiting: {
						switch ( _noteDirection ) {
							case AppReference.eNoteDirection.left:	return AppReference.eParticleEffectKey.fx_slide1_left;
							case AppReference.eNoteDirection.right:	return AppReference.eParticleEffectKey.fx_slide1_right;
							case AppReference.eNoteDirection.up:	return AppReference.eParticleEffectKey.fx_slide1_up;
							case AppReference.eNoteDirection.down:	return AppReference.eParticleEffectKey.fx_slide1_down;
							default:								break;
						}
					} break;

					case AppReference.eNoteState.shouldAppear: {
						switch ( _noteDirection ) {
							case AppReference.eNoteDirection.left:	return AppReference.eParticleEffectKey.fx_slide2_left;
							case AppReference.eNoteDirection.right:	return AppReference.eParticleEffectKey.fx_slide2_right;
							case AppReference.eNoteDirection.up:	return AppReference.eParticleEffectKey.fx_slide2_up;
							case AppReference.eNoteDirection.down:	return AppReference.eParticleEffectKey.fx_slide2_down;
							default:								break;
						}
					} break;

					case AppReference.eNoteState.isDetermined: {
						switch ( _noteDirection ) {
							case AppReference.eNoteDirection.left:	return AppReference.eParticleEffectKey.fx_slide3_left;
							case AppReference.eNoteDirection.right:	return AppReference.eParticleEffectKey.fx_slide3_right;
							case AppReference.eNoteDirection.up:	return AppReference.eParticleEffectKey.fx_slide3_up;
							case AppReference.eNoteDirection.down:	return AppReference.eParticleEffectKey.fx_slide3_down;
							default:								break;
						}

					} break;
					
					default: break;
				}
			} break;

			// For hold type
			case AppReference.eNoteType.holdHead: {
				// The sustained state reuses the shouldAppear effect, fx_hold2.
				switch ( _noteState ) {
					case AppReference.eNoteState.inAppearanceWaiting:	return AppReference.eParticleEffectKey.fx_hold1;
					case AppReference.eNoteState.shouldAppear:			return AppReference.eParticleEffectKey.fx_hold2;
					case AppReference.eNoteState.sustained:			return AppReference.eParticleEffectKey.fx_hold2;
					case AppReference.eNoteState.isDetermined:			return AppReference.eParticleEffectKey.fx_hold3;
					default:											break;
				}
			} break;

			// For hit type
			case AppReference.eNoteType.hitHead: {
				// As with hold, sustained reuses the shouldAppear effect, fx_beat2.
				switch ( _noteState ) {
					case AppReference.eNoteState.inAppearanceWaiting:	return AppReference.eParticleEffectKey.fx_beat1;
					case AppReference.eNoteState.shouldAppear:			return AppReference.eParticleEffectKey.fx_beat2;
					case AppReference.eNoteState.sustained:			return AppReference.eParticleEffectKey.fx_beat2;
					case AppReference.eNoteState.isDetermined:			return AppReference.eParticleEffectKey.fx_beat3;
					default:											break;
				}
			} break;

			// Non-task
			default: break;
		}

		// Default is the common fallback for every unmatched combination.
		return AppReference.eParticleEffectKey.Default;
	}

	/*!
	 * @brief
	 * Load particle effect prefab (effect source)
	 * 
	 * @return
	 * If the condition are met
	 */
	private bool LoadSource_() {
		// A null array fails Initialize. A null entry is only logged and skipped.
		if ( null == arrayParticleEffectPrefab ) {
			return false;
		}

		for ( int i = 0, n = arrayParticleEffectPrefab.Length; i < n; ++i ) {
			if ( null == arrayParticleEffectPrefab[ i ] ) {
				Log.OutputError( "StageEffectHandlerScript :: LoadSource_ : Effect Source Load Failed at Index " + i );
				continue;
			}

			// Each entry adds its key to dicParticleObjectPool_ with Dictionary.Add. Two entries
			// with the same effectID make that Add throw on the second one.
			InstantiateParticleEffect_( arrayParticleEffectPrefab[ i ].effectID );
		}

		return true;
	}

	/// <summary>
	/// This is a linear search that returns the first matching entry's prefab. It returns null when
	/// there is no match or the matching entry's prefab is null, and the caller then logs and
	/// creates no pool.
	/// </summary>
	private GameObject GetEffectPrefab_( AppReference.eParticleEffectKey _effectKey ) {
		if ( null == arrayParticleEffectPrefab ) {
			return null;
		}

		for ( int i = 0, n = arrayParticleEffectPrefab.Length; i < n; ++i ) {
			// A null entry is skipped, as in LoadSource_.
			if ( null != arrayParticleEffectPrefab[ i ] && arrayParticleEffectPrefab[ i ].effectID.Equals( _effectKey ) ) {
				return arrayParticleEffectPrefab[ i ].effectPrefab;
			}
		}

		return null;
	}

	/*!
	 * @brief
	 * Instantiate Effect Source
	 */
	private void InstantiateParticleEffect_( AppReference.eParticleEffectKey _effectKey ) {
		GameObject effectSource = GetEffectPrefab_( _effectKey );
		if ( null == effectSource ) {
			Log.OutputError( "StageEffectHandlerScript :: InstantiateEffectSource_ : Effect Source Load Failed " + _effectKey );
			return;
		}
		// The pool receives the prefab and maxParticleEffectCount. Play treats a null from
		// BorrowObject as no instance being free.
		ObjectPool particlePool = new ObjectPool();
		particlePool.Initialization( effectSource, maxParticleEffectCount );
		dicParticleObjectPool_.Add( _effectKey, particlePool );
	}

	/// <summary>
	/// Plays the effect stretched or squeezed to last _duration. It returns the object's instance
	/// ID, or AppReference.EXCEPTION_VALUE on any failure, before anything is recorded.
	/// </summary>
	public int Play( AppReference.eParticleEffectKey _effectKey, Vector3 _position, float _duration ) {
		ObjectPool particlePool;
		if ( !dicParticleObjectPool_.TryGetValue( _effectKey, out particlePool ) ) {
			Log.OutputError( "StageParticleEffectHandlerScript :: Play : It is an unrecognized type. // " + _effectKey );
			return AppReference.EXCEPTION_VALUE;
		}

		GameObject borrowedParticle = particlePool.BorrowObject();
		if ( null == borrowedParticle ) {
			Log.OutputWarning("StageParticleEffectHandlerScript :: Play : It is not possible to assign any more. // " + _effectKey );
			return AppReference.EXCEPTION_VALUE;
		}
		
		ParticleSystem particle = borrowedParticle.GetComponent< ParticleSystem >();
		if ( null == particle ) {
			Log.OutputError( "StageParticleEffectHandlerScript :: Play : It was not able to find that particle system. // " + _effectKey );
			return AppReference.EXCEPTION_VALUE;
		}

		// A parented object is placed in its parent's local space, and an unparented one in world
		// space.
		if ( null == borrowedParticle.transform.parent ) {
			borrowedParticle.transform.position = _position;
		}
		else {
			borrowedParticle.transform.localPosition = _position;
		}

		// Playback speed is set so the system's own duration fits _duration. A 2 s system asked to
		// last 0.5 s plays at speed 4, and asked to last 4 s plays at speed 0.5. _duration must be
		// positive for a finite speed.
		float durationScale	= particle.duration / _duration;
		particle.playbackSpeed = durationScale;
		// GetComponentsInChildren also returns the root's own ParticleSystem, so every system
		// under the object gets the same speed.
		foreach ( ParticleSystem childParticle in particle.GetComponentsInChildren< ParticleSystem >() ) {
			childParticle.playbackSpeed = durationScale;
		}

		particle.Play();

		ActiveParticleSet activeParticleSet;
		activeParticleSet = new ActiveParticleSet();
		activeParticleSet.effectKey	 = _effectKey;
		activeParticleSet.particle	 = particle;
		
		// This instance ID is the handle that Stop and IsPlaying take. Dictionary.Add throws if
		// the ID is already recorded.
		int instanceID = borrowedParticle.GetInstanceID();
		dicActiveParticle_.Add( instanceID, activeParticleSet );

		return instanceID;
	}

	/// <summary>
	/// Same steps as the duration overload, except playbackSpeed is not set. The systems play at
	/// whatever speed they currently have.
	/// </summary>
	public int Play( AppReference.eParticleEffectKey _effectKey, Vector3 _position ) {
		ObjectPool particlePool;
		if ( !dicParticleObjectPool_.TryGetValue( _effectKey, out particlePool ) ) {
			Log.OutputError( "StageParticleEffectHandlerScript :: Play : It is an unrecognized type. // " + _effectKey );
			return AppReference.EXCEPTION_VALUE;
		}

		GameObject borrowedParticle = particlePool.BorrowObject();
		if ( null == borrowedParticle ) {
			Log.OutputWarning("StageParticleEffectHandlerScript :: Play : It is not possible to assign any more. // " + _effectKey );
			return AppReference.EXCEPTION_VALUE;
		}
		
		ParticleSystem particle = borrowedParticle.GetComponent< ParticleSystem >();
		if ( null == particle ) {
			Log.OutputError( "StageParticleEffectHandlerScript :: Play : It was not able to find that particle system. // " + _effectKey );
			return AppReference.EXCEPTION_VALUE;
		}

		if ( null == borrowedParticle.transform.parent ) {
			borrowedParticle.transform.position = _position;
		}
		else {
			borrowedParticle.transform.localPosition = _position;
		}

		particle.Play();

		ActiveParticleSet activeParticleSet;
		activeParticleSet = new ActiveParticleSet();
		activeParticleSet.effectKey		= _effectKey;
		activeParticleSet.particle		= particle;
		
		int instanceID = borrowedParticle.GetInstanceID();
		dicActiveParticle_.Add( instanceID, activeParticleSet );

		return instanceID;
	}

	/*!
	 * @brief
	 * Release particle
	 */
	public void Stop( int _effectInstanceID ) {
		
		// An unknown ID, such as EXCEPTION_VALUE or one already released, is ignored.
		ActiveParticleSet activeSet;
		if ( !dicActiveParticle_.TryGetValue( _effectInstanceID, out activeSet ) ) {
			return;
		}

		// Clear removes particles still on screen, so the object is empty when it goes back to the
		// pool.
		activeSet.particle.Stop();
		activeSet.particle.Clear();

		ObjectPool pool;
		if ( !dicParticleObjectPool_.TryGetValue( activeSet.effectKey, out pool ) ) {
			Log.OutputError( "StageParticleEffectHandlerScript :: Play : It is an unrecognized type. // " + activeSet.effectKey );
			return;
		}
		// After the object goes back to its key's pool, the record is removed. A later Stop or
		// IsPlaying with this ID then finds nothing.
		pool.ReturnObject( activeSet.particle.gameObject );
		dicActiveParticle_.Remove( _effectInstanceID );
	}

	/// <summary>
	/// Records stay in dicActiveParticle_ while paused. ResumeAllEffect calls Play on each recorded
	/// system to continue it.
	/// </summary>
	public void PauseAllEffect() {
		foreach ( KeyValuePair< int, ActiveParticleSet > activeParticle in dicActiveParticle_ ) {
			activeParticle.Value.particle.Pause();
		}
	}

	public void ResumeAllEffect() {
		foreach ( KeyValuePair< int, ActiveParticleSet > activeParticle in dicActiveParticle_ ) {
			activeParticle.Value.particle.Play();
		}
	}

	public void StopAllEffect() {
		if ( 0 >= dicActiveParticle_.Count ) { 
			return;
		}

		// Entries are read by position with ElementAt up to the count taken before the loop.
		// Removal is deferred to the second loop.
		for ( int i = 0, n = dicActiveParticle_.Count; i < n; ++i ) {
			KeyValuePair< int, ActiveParticleSet > activeParticle = dicActiveParticle_.ElementAt( i );
			
			activeParticle.Value.particle.Stop();
			// Clear removes live particles so a reused object starts empty, as in Stop.
			activeParticle.Value.particle.Clear();

			listDeactiveParticleKey_.Add( activeParticle.Key );

			ObjectPool pool;
			// If no pool exists for the key, the object is destroyed instead of returned.
			if ( dicParticleObjectPool_.TryGetValue( activeParticle.Value.effectKey, out pool ) ) {
				pool.ReturnObject( activeParticle.Value.particle.gameObject );
			}
			else {
				Destroy( activeParticle.Value.particle.gameObject );
			}
		}

		if ( 0 >= listDeactiveParticleKey_.Count ) {
			return;
		}

		// The ContainsKey guard means a key listed twice is removed only once, without error.
		for ( int i = 0, n = listDeactiveParticleKey_.Count; i < n; ++i ) {
			if ( dicActiveParticle_.ContainsKey( listDeactiveParticleKey_[ i ] ) ) {
				dicActiveParticle_.Remove( listDeactiveParticleKey_[ i ] );
			}
		}

		listDeactiveParticleKey_.Clear();
	}

	/// <summary>
	/// Returns false for any ID not recorded, including ones released by Stop, StopAllEffect or
	/// LateProcess.
	/// </summary>
	public bool IsPlaying( int _effectInstanceID ) {
		ActiveParticleSet activeSet;
		if ( !dicActiveParticle_.TryGetValue( _effectInstanceID, out activeSet ) ) {
			return false;
		}

		return activeSet.particle.isPlaying;
	}

	/*!
	 * @brief
	 * Initialize StageParticleEffectHandler
	 * 
	 * @return
	 * If the condition are met
	 */
	public bool Initialize() {
		// Load effect source each effect
		if ( !LoadSource_() ) {
			return false;
		}

		return true;
	}

	/*!
	 * @brief
	 * Called it after update
	 * Release the played effect each other's so on
	 */
	public void LateProcess() {
		// Nothing is done when no effect is active.
		if ( 0 >= dicActiveParticle_.Count ) { 
			return;
		}

		for ( int i = 0, n = dicActiveParticle_.Count; i < n; ++i ) {
			KeyValuePair< int, ActiveParticleSet > activeParticle = dicActiveParticle_.ElementAt( i );
			// IsAlive() with no argument also checks child systems, so an effect counts as
			// finished only when all its systems are done. A looping system that keeps emitting
			// stays recorded until it is stopped.
			if ( !activeParticle.Value.particle.IsAlive() ) {
				listDeactiveParticleKey_.Add( activeParticle.Key );

				ObjectPool pool;
				if ( dicParticleObjectPool_.TryGetValue( activeParticle.Value.effectKey, out pool ) ) {
					pool.ReturnObject( activeParticle.Value.particle.gameObject );
				}
				else {
					Destroy( activeParticle.Value.particle.gameObject );
				}

			}
		}

		// Finished records are dropped only after the scan, so the index loop above sees every
		// entry once.
		if ( 0 < listDeactiveParticleKey_.Count ) {
			for ( int i = 0, n = listDeactiveParticleKey_.Count; i < n; ++i ) {
				if ( dicActiveParticle_.ContainsKey( listDeactiveParticleKey_[ i ] ) ) {
					dicActiveParticle_.Remove( listDeactiveParticleKey_[ i ] );
				}
			}

			// The list is cleared so the next call starts empty.
			listDeactiveParticleKey_.Clear();
		}
	}
}
