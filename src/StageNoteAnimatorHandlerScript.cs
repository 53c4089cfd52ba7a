/*
 * Manages the stage's note animations. Initialize builds one object pool for each note type listed
 * in arrayNoteAnimationPrefab, and caches an Animator hash for every eNoteAnimationKey name.
 * Callers borrow an animated object with Install, which returns the object's instance ID as a
 * handle. They pass that handle to Play, Pause, Resume, Stop, IsPlaying and Uninstall, which all
 * look it up in the active-animation dictionary. Uninstall and UninstallAll reset the animator to
 * waiting and hand the object back to the pool for its type. GetNoteAnimationKey turns a note type
 * and state into the key that Play expects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StageNoteAnimatorHandlerScript : SingletonMonoBehaviour<StageNoteAnimatorHandlerScript> {
    /// <summary>
	/// ノーツAnimationPrefab配列
	/// </summary>
	public StageNoteAnimatorDataTable[] arrayNoteAnimationPrefab;
	/// <summary>
	/// Animationオブジェクト最大生成数
	/// </summary>
	public uint maxNoteAnimatorCount = 12;
	/// <summary>
	/// 管理用：ノーツ種別毎のAnimationPoolキャッシュ
	/// </summary>
	private Dictionary<AppReference.eNoteType, ObjectPool> dicNoteAnimationObjectPool_ = new Dictionary<AppReference.eNoteType, ObjectPool>();
	/// <summary>
	/// 管理用：アクティブなAnimationキャッシュ
	/// </summary>
	private Dictionary<int, ActiveNoteAnimationSet> dicActiveNoteAnimation_ = new Dictionary<int, ActiveNoteAnimationSet>();
	/// <summary>
	/// 管理用：AnimationHashIDキャッシュ
	/// </summary>
	private Dictionary<AppReference.eNoteAnimationKey, int> dicNoteAnimationHashID_ = new Dictionary<AppReference.eNoteAnimationKey, int>();

	/// <summary>
	/// Maps a note type and state to an animation key. Any state without its own clip, and any type
	/// other than normal, slide, holdHead and hitHead, falls back to waiting. For example, holdHead
	/// in sustained gives tile_hold_idle, the same as shouldAppear, while slide in sustained gives
	/// waiting.
	/// </summary>
	public AppReference.eNoteAnimationKey GetNoteAnimationKey( AppReference.eNoteType _noteType, AppReference.eNoteState _noteState ) {
		switch ( _noteType ) {
			//Normalノーツ
			case AppReference.eNoteType.normal:
				switch ( _noteState ) {
					//判定待機中状態
					case AppReference.eNoteState.inAppearanceWaiting:
						return AppReference.eNoteAnimationKey.tile_normal_start;
					//判定中状態
					case AppReference.eNoteState.shouldAppear:
						return AppReference.eNoteAnimationKey.tile_normal_idle;
					//判定済み状態
					case AppReference.eNoteState.isDetermined:
						return AppReference.eNoteAnimationKey.tile_normal_end;
					default:
						return AppReference.eNoteAnimationKey.waiting;
				}
			//Slideノーツ
			case AppReference.eNoteType.slide:
				switch ( _noteState ) {
					//判定待機中状態
					case AppReference.eNoteState.inAppearanceWaiting:
						return AppReference.eNoteAnimationKey.tile_slide_start;
					//判定中状態
					case AppReference.eNoteState.shouldAppear:
						return AppReference.eNoteAnimationKey.tile_slide_idle;
					//判定済み状態
					case AppReference.eNoteState.isDetermined:
						return AppReference.eNoteAnimationKey.tile_slide_end;
					default:
						return AppReference.eNoteAnimationKey.waiting;
				}
			//HoldHeadノーツ
			case AppReference.eNoteType.holdHead:
				switch ( _noteState ) {
					//判定待機中状態
					case AppReference.eNoteState.inAppearanceWaiting:
						return AppReference.eNoteAnimationKey.tile_hold_start;
					//判定中状態
					case AppReference.eNoteState.shouldAppear:
						return AppReference.eNoteAnimationKey.tile_hold_idle;
					//判定中状態
					case AppReference.eNoteState.sustained:
						return AppReference.eNoteAnimationKey.tile_hold_idle;
					//判定済み状態
					case AppReference.eNoteState.isDetermined:
						return AppReference.eNoteAnimationKey.tile_hold_end;
					default:
						return AppReference.eNoteAnimationKey.waiting;
				}
			//HitHeadノーツ
			case AppReference.eNoteType.hitHead:
				switch ( _noteState ) {
					//判定待機中状態
					case AppReference.eNoteState.inAppearanceWaiting:
						return AppReference.eNoteAnimationKey.tile_hit_start;
					//判定中状態
					case AppReference.eNoteState.shouldAppear:
						return AppReference.eNoteAnimationKey.tile_hit_idle;
					//判定中状態
					case AppReference.eNoteState.sustained:
						return AppReference.eNoteAnimationKey.tile_hit_idle;
					//判定済み状態
					case AppReference.eNoteState.isDetermined:
						return AppReference.eNoteAnimationKey.tile_hit_end;
					default:
						return AppReference.eNoteAnimationKey.waiting;
				}
			default:
				return AppReference.eNoteAnimationKey.waiting;
		}
	}

	/// <summary>
	/// アニメーションキー値に変換されたHashIDを取得
	/// </summary>
	/// <param name="_keyValue"></param>
	/// <returns></returns>
	public int GetNoteAnimationHashID( AppReference.eNoteAnimationKey _keyValue ) {
		int hashID;
		// A key that is not cached returns EXCEPTION_VALUE. Until Initialize has run LoadSource_,
		// that is every key.
		if ( !this.dicNoteAnimationHashID_.TryGetValue( _keyValue, out hashID ) ) {
			return AppReference.EXCEPTION_VALUE;
		} else {
			return hashID;
		}
	}

	/// <summary>
	/// ロード処理
	/// </summary>
	private bool LoadSource_() {
		// Without a prefab table nothing is pooled or hashed, and Initialize reports false.
		if ( this.arrayNoteAnimationPrefab == null ) {
			return false;
		}

		//Animatorキャッシュ
		for ( int i = 0, iMax = this.arrayNoteAnimationPrefab.Length; i < iMax; ++i ) {
			// A null slot is logged and skipped, so the remaining types still get their pools.
			if ( this.arrayNoteAnimationPrefab[ i ] == null ) {
				Log.OutputError( "StageNoteAnimatorHandlerScript :: LoadSource_ : Note Animation Source Load Failed at Index " + i );
				continue;
			}
			// Pools are keyed by note type through Dictionary.Add, so each type may appear only
			// once in the table; a second entry throws.
			this.InstantiateNoteAnimation_( this.arrayNoteAnimationPrefab[ i ].noteType );
		}

		//プロパティ取得
		System.Array enumValues = Enum.GetValues( typeof( AppReference.eNoteAnimationKey ) );
		// Hashes each enum member name with Animator.StringToHash, so Animator states must be
		// named exactly after the eNoteAnimationKey members for Play and Stop to reach them. Add
		// throws on an existing key, so this may run only once per instance.
		for ( int i = 0, iMax = enumValues.Length; i < iMax; ++i ) {
			string argName = enumValues.GetValue( i ).ToString();
			AppReference.eNoteAnimationKey keyValue = ( AppReference.eNoteAnimationKey )Enum.Parse( typeof( AppReference.eNoteAnimationKey ), argName );
			int hashValue = Animator.StringToHash( argName );
			this.dicNoteAnimationHashID_.Add( keyValue, hashValue );
		}
		return true;
	}

	/// <summary>
	/// ノーツAnimationプレファブ初期化
	/// </summary>
	/// <param name="_noteType"></param>
	private void InstantiateNoteAnimation_( AppReference.eNoteType _noteType ) {
		// Uses the first table entry with this type. A missing or null prefab is logged and leaves
		// the type without a pool, so Install later rejects that type.
		GameObject source = this.GetNoteAnimationPrefab_( _noteType );
		if ( source == null ) {
			Log.OutputError( "StageNoteAnimatorHandlerScript :: InstantiateEffectSource_ : Note Animation Source Load Failed " + _noteType );
			return;
		}
		
		//ObjectPool初期化
		ObjectPool newPool = new ObjectPool();
		// The pool receives the prefab and maxNoteAnimatorCount, which defaults to 12.
		newPool.Initialization( source, this.maxNoteAnimatorCount );
		this.dicNoteAnimationObjectPool_.Add( _noteType, newPool );
	}

	/// <summary>
	/// get NoteAnimation Prefab by Note Type.
	/// </summary>
	/// <returns>The note animation prefab.</returns>
	/// <param name="_noteType">Note type.</param>
	private GameObject GetNoteAnimationPrefab_( AppReference.eNoteType _noteType ) {
		if ( this.arrayNoteAnimationPrefab == null ) {
			return null;
		}
		for ( int i = 0, iMax = this.arrayNoteAnimationPrefab.Length; i < iMax; ++i ) {
			// Empty slots are skipped, as in LoadSource_.
			if ( this.arrayNoteAnimationPrefab[ i ] != null && this.arrayNoteAnimationPrefab[ i ].noteType.Equals( _noteType ) ) {
				// This prefab reference can itself be null, which the caller treats as a load
				// failure.
				return this.arrayNoteAnimationPrefab[ i ].noteAnimationPrefab;
			}
		}

		return null;
	}

	/// <summary>
	/// 外部からアニメーションを設置する
	/// </summary>
	/// <param name="_noteType">States note type.</param>
	/// <param name="_position">States Near position.</param>
	public int Install( AppReference.eNoteType _noteType, Vector3 _position ) {
		ObjectPool objectPool;
		// Only types that got a pool during Initialize can be installed; any other type returns
		// EXCEPTION_VALUE instead of a handle.
		if ( !this.dicNoteAnimationObjectPool_.TryGetValue( _noteType, out objectPool ) ) {
			Log.OutputError( "StageNoteAnimatorHandlerScript :: Install : It is an unrecognized type. // " + _noteType );
			return AppReference.EXCEPTION_VALUE;
		}

		// A null borrow means the pool has nothing to lend. It is reported as a warning and no
		// handle is created.
		GameObject source = objectPool.BorrowObject();
		if ( source == null ) {
			Log.OutputWarning("StageNoteAnimatorHandlerScript :: Install : It is not possible to assign any more.");
			return AppReference.EXCEPTION_VALUE;
		}
		
		//キャッシュからAnimator取得
		Animator animator = source.GetComponent<Animator>();
		if ( animator == null ) {
			Log.OutputError( "StageNoteAnimatorHandlerScript :: Install : It was not able to find that animation." );
			return AppReference.EXCEPTION_VALUE;
		}

		//設置マーカーの下に設置
		if ( source.transform.parent == null ) {
			source.transform.position = _position;
		} else {
			source.transform.localPosition = _position;
		}

		//アクティブなアニメーション情報を配列に格納
		ActiveNoteAnimationSet animationSet = new ActiveNoteAnimationSet();
		animationSet.noteType = _noteType;
		animationSet.animator = animator;
		// The GameObject's instance ID is the handle every other public method expects. It stays
		// registered until Uninstall or UninstallAll removes it.
		int instanceID = source.GetInstanceID();
		this.dicActiveNoteAnimation_.Add( instanceID, animationSet );

		return instanceID;
	}

	/// <summary>
	/// 外部からアニメーションを再生する
	/// </summary>
	/// <param name="_animatorInstanceID"></param>
	public void Play( int _animatorInstanceID, AppReference.eNoteAnimationKey _animationKey ) {
		ActiveNoteAnimationSet animationSet;
		// An unknown handle is logged and ignored, so Play on an animation that has been
		// uninstalled changes nothing.
		if ( !this.dicActiveNoteAnimation_.TryGetValue( _animatorInstanceID, out animationSet ) ) {
			Log.OutputError( "StageNoteAnimatorHandlerScript :: Play : The instanceID is not able to find. // " + _animatorInstanceID );
			return;
		}
		int hashID = this.GetNoteAnimationHashID( _animationKey );
		if ( hashID != int.MinValue ) {
			animationSet.animator.Play( hashID );
		}
	}

	/// <summary>
	/// 外部からアニメーションを一時停止する
	/// </summary>
	/// <param name="_animatorInstanceID"></param>
	public void Pause( int _animatorInstanceID ) {
		ActiveNoteAnimationSet animationSet;
		if ( !this.dicActiveNoteAnimation_.TryGetValue( _animatorInstanceID, out animationSet ) ) {
			Log.OutputError( "StageNoteAnimatorHandlerScript :: Play : The instanceID is not able to find. // " + _animatorInstanceID );
			return;
		}

		// Saves the current speed so that Resume can restore it. A second Pause before the Resume
		// keeps the speed the first one saved.
		if ( animationSet.animator.speed != 0f ) {
			animationSet.previousPlaySpeed = animationSet.animator.speed;
		}
		// Speed 0 freezes the Animator without changing its current state.
		animationSet.animator.speed = 0f;
	}

	/// <summary>
	/// 外部からアニメーションを全て一時停止する
	/// </summary>
	public void PauseAll() {
		// Pauses every active animation the same way as Pause.
		foreach ( var animationSet in this.dicActiveNoteAnimation_ ) {
			if ( animationSet.Value.animator.speed != 0f ) {
				animationSet.Value.previousPlaySpeed = animationSet.Value.animator.speed;
			}
			animationSet.Value.animator.speed = 0f;
		}
	}

	/// <summary>
	/// 外部からアニメーションを一時停止を解除する
	/// </summary>
	/// <param name="_animatorInstanceID"></param>
	public void Resume( int _animatorInstanceID ) {
		ActiveNoteAnimationSet animationSet;
		if ( !this.dicActiveNoteAnimation_.TryGetValue( _animatorInstanceID, out animationSet ) ) {
			Log.OutputError( "StageNoteAnimatorHandlerScript :: Play : The instanceID is not able to find. // " + _animatorInstanceID );
			return;
		}

		// Restores the speed that the latest Pause or PauseAll saved.
		animationSet.animator.speed = animationSet.previousPlaySpeed;
	}

	/// <summary>
	/// 外部からアニメーションを全て一時停止を解除する
	/// </summary>
	public void ResumeAll() {
		foreach ( var animationSet in this.dicActiveNoteAnimation_ ) {
			// Resume for every active animation.
			animationSet.Value.animator.speed = animationSet.Value.previousPlaySpeed;
		}
	}

	/// <summary>
	/// 外部からアニメーションを停止させて、通常状態に戻す(Uninstallと間違いやすいので注意)
	/// </summary>
	/// <param name="_animatorInstanceID"></param>
	public void Stop( int _animatorInstanceID ) {
		ActiveNoteAnimationSet animationSet;
		if ( !this.dicActiveNoteAnimation_.TryGetValue( _animatorInstanceID, out animationSet ) ) {
			Log.OutputError( "StageNoteAnimatorHandlerScript :: Stop : The instanceID is not able to find. // " + _animatorInstanceID );
			return;
		}
		// Switches to the waiting state but keeps the object installed and leaves its speed alone,
		// so a paused animation stays paused. Uninstall is the call that frees the object.
		animationSet.animator.Play( this.GetNoteAnimationHashID( AppReference.eNoteAnimationKey.waiting ) );
	}

	/// <summary>
	/// 再生状態かを調べる
	/// </summary>
	/// <returns>再生状態の場合はtrue</returns>
	/// <param name="_animatorInstanceID">調べたいアニメーションのInstanceID</param>
	/// <param name="_animationKey">調べたいアニメーションのKey</param>
	public bool IsPlaying( int _animatorInstanceID, AppReference.eNoteAnimationKey _animationKey ) {
		ActiveNoteAnimationSet animationSet;
		// An unknown handle answers false without logging, so callers can poll this after
		// Uninstall.
		if ( !this.dicActiveNoteAnimation_.TryGetValue( _animatorInstanceID, out animationSet ) ) {
			return false;
		}

		// Reads only layer 0 and compares each clip's name with the key's member name. It matches
		// only when the clip, not just the state, carries the key's name.
		AnimationInfo[] animationClipInfo = animationSet.animator.GetCurrentAnimationClipState( 0 );
		// With no clip on the layer, nothing can be playing.
		if ( animationClipInfo.Length == 0 ) {
			return false;
		}
		for ( int i = 0, iMax = animationClipInfo.Length; i < iMax; ++i ) {
			if ( animationClipInfo[ i ].clip.name.Equals( _animationKey.ToString() ) ) {
				return true;
			}
		}
		return false;
    }

	/// <summary>
	/// 登録中かを調べる
	/// </summary>
	/// <param name="_animatorInstanceID"></param>
	/// <returns></returns>
	public bool IsMounted( int _animatorInstanceID ) {
		// True from Install until Uninstall or UninstallAll releases this handle.
		return this.dicActiveNoteAnimation_.ContainsKey( _animatorInstanceID );
	}

	/// <summary>
	/// 外部からアニメーションを解体する(Stopと間違いやすいので注意)
	/// </summary>
	/// <param name="_animatorInstanceID"></param>
	public void Uninstall( int _animatorInstanceID ) {
		ActiveNoteAnimationSet animationSet;
		if ( !this.dicActiveNoteAnimation_.TryGetValue( _animatorInstanceID, out animationSet ) ) {
			Log.OutputError( "StageNoteAnimatorHandlerScript :: Uninstall : The instanceID is not able to find. // " + _animatorInstanceID );
			return;
		}
		// Resets to waiting, and a paused animator to its saved speed, before returning the object
		// to the pool, so the next borrower starts from a neutral state.
		animationSet.animator.Play( this.GetNoteAnimationHashID( AppReference.eNoteAnimationKey.waiting ) );
		if ( animationSet.animator.speed == 0f ) {
			animationSet.animator.speed = animationSet.previousPlaySpeed;
		}

		ObjectPool objectPool;
		// The type stored at Install selects the pool, so the object returns to the pool it was
		// borrowed from.
		if ( !this.dicNoteAnimationObjectPool_.TryGetValue( animationSet.noteType, out objectPool ) ) {
			Log.OutputError( "StageNoteAnimatorHandlerScript :: Uninstall : It is an unrecognized type. // " + animationSet.noteType );
			return;
		}
		objectPool.ReturnObject( animationSet.animator.gameObject );
		// The handle is dropped only after the object is returned, so a failed pool lookup leaves
		// it registered.
		this.dicActiveNoteAnimation_.Remove( _animatorInstanceID );
	}

	/// <summary>
	/// 全アニメーションを解体する(Stopと間違いやすいので注意)
	/// </summary>
	public void UninstallAll() {
		// Removing entries inside the foreach would invalidate the enumerator, so the dictionary
		// is cleared once after the loop.
		foreach ( var animationSet in this.dicActiveNoteAnimation_ ) {
			animationSet.Value.animator.Play( this.GetNoteAnimationHashID( AppReference.eNoteAnimationKey.waiting ) );
			if ( animationSet.Value.animator.speed == 0f ) {
				animationSet.Value.animator.speed = animationSet.Value.previousPlaySpeed;
			}
			ObjectPool objectPool;
			if ( !this.dicNoteAnimationObjectPool_.TryGetValue( animationSet.Value.noteType, out objectPool ) ) {
				Log.OutputError( "StageNoteAnimatorHandlerScript :: UninstallAll : It is an unrecognized type. // " + animationSet.Value.noteType );
				return;
			}
			objectPool.ReturnObject( animationSet.Value.animator.gameObject );
		}
		this.dicActiveNoteAnimation_.Clear();
	}

	/// <summary>
	/// ノーツAnimation管理初期化
	/// </summary>
	/// <returns>The initialize.</returns>
	public bool Initialize() {
		// Returns false only when arrayNoteAnimationPrefab is null. Null slots and missing prefabs
		// are logged, but Initialize still returns true.
		if ( !this.LoadSource_() ) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// アクティブ状態のノーツAnimation格納用クラス 
	/// </summary>
	private class ActiveNoteAnimationSet {
		public AppReference.eNoteType noteType;
		public Animator animator;
		public float previousPlaySpeed;
	}

	/// <summary>
	/// Animation ID用構造体
	/// </summary>
	private struct NoteAnimationHashID {
		public AppReference.eNoteAnimationKey noteAnimationKey;
		public int noteHashID;
	}
}
