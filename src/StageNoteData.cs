/// <summary>
/// ノート情報格納用クラス
/// </summary>
public class StageNoteData {
	public int id;
	/// <summary>
	/// Written only by SetType and read through typeValue.
	/// </summary>
	private AppReference.eNoteType typeValue_;
	/// <summary>
	/// 固定登場までの時間
	/// </summary>
	public float fixedTime;
	/// <summary>
	/// 登場までの時間
	/// </summary>
	public float appearanceTime;
	/// <summary>
	/// 登場維持する時間
	/// </summary>
	public float sustainedTime;
	/// <summary>
	/// 頭ノーツ Goodタイミングになる時間
	/// </summary>
	public float headGoodTimeline;
	/// <summary>
	/// 頭ノーツ Greatタイミングになる時間
	/// </summary>
	public float headGreatTimeline;
	/// <summary>
	/// 頭ノーツ Excellentタイミングになる時間
	/// </summary>
	public float headExcellentTimeline;
	/// <summary>
	/// 尻尾ノーツ Excellentタイミングになる時間
	/// </summary>
	public float tailExcellentTimeline;
	/// <summary>
	/// 尻尾ノーツ Greatタイミングになる時間
	/// </summary>
	public float tailGreatTimeline;
	/// <summary>
	/// 尻尾ノーツ Goodタイミングになる時間
	/// </summary>
	public float tailGoodTimeline;
	/// <summary>
	/// Starts at center, so a note whose position code SetPosition rejects stays centered.
	/// </summary>
	private AppReference.eNotePosition positionValue_ = AppReference.eNotePosition.center;
	/// <summary>
	/// タッチ範囲開始時の時間
	/// </summary>
	public float timeThatTouchBegan;
	/// <summary>
	/// Starts at nothing. SetDirection cannot set nothing, so this value marks a note that never
	/// received a valid direction.
	/// </summary>
	private AppReference.eNoteDirection dirctionValue_ = AppReference.eNoteDirection.nothing;
	/// <summary>
	/// 次に判定する時間
	/// </summary>
	public float nextDetermineTime;
	/// <summary>
	/// タッチした指の総数
	/// </summary>
	public int touchCount;
	/// <summary>
	/// 判定値
	/// </summary>
	public AppReference.eNoteDeterminedValue noteDetermind;
	/// <summary>
	/// ノートの今の状態
	/// </summary>
	public AppReference.eNoteState noteState;
	/// <summary>
	/// タッチの状態
	/// </summary>
	public AppReference.eNoteTouchState noteTouchState;
	/// <summary>
	/// エフェクト表示状態
	/// </summary>
	public AppReference.eNoteEffectState noteEffectState;

	/// <summary>
	/// The three properties are read-only. Type, position and direction change only through the Set
	/// methods, which check the code first.
	/// </summary>
	public AppReference.eNoteType typeValue {
		get { return this.typeValue_; }
	}
	public AppReference.eNotePosition positionValue {
		get { return this.positionValue_; }
	}
	public AppReference.eNoteDirection dirctionValue {
		get { return this.dirctionValue_; }
	}

	/// <summary>
	/// タイプコードをセット
	/// </summary>
	public bool SetType( int _value ) {
		//Normalノーツ
		if ( _value == (int)AppReference.eNoteType.normal ) {
			// Accepts only the seven listed members. An int matching none of them returns false
			// and leaves the previous type in place, so callers can detect an unknown code.
			this.typeValue_ = AppReference.eNoteType.normal;
			return true;

		//Slideノーツ
		} else if ( _value == (int)AppReference.eNoteType.slide ) {
			this.typeValue_ = AppReference.eNoteType.slide;
			return true;

		//SlideHeadノーツ
		} else if ( _value == (int)AppReference.eNoteType.slideHead ) {
			this.typeValue_ = AppReference.eNoteType.slideHead;
			return true;

		//HoldHeadノーツ
		} else if ( _value == (int)AppReference.eNoteType.holdHead ) {
			this.typeValue_ = AppReference.eNoteType.holdHead;
			return true;

		//HoldTailノーツ
		} else if ( _value == (int)AppReference.eNoteType.holdTail ) {
			this.typeValue_ = AppReference.eNoteType.holdTail;
			return true;

		//HitHeadノーツ
		} else if ( _value == (int)AppReference.eNoteType.hitHead ) {
			this.typeValue_ = AppReference.eNoteType.hitHead;
			return true;

		//HitTailノーツ
		} else if ( _value == (int)AppReference.eNoteType.hitTail ) {
			this.typeValue_ = AppReference.eNoteType.hitTail;
			return true;
		}
		return false;
	}

	/// <summary>
	/// 位置コードを設定
	/// </summary>
	public bool SetPosition( int _value ) {
		//left-up
		if ( _value == (int)AppReference.eNotePosition.leftup ) {
			// Nine positions are accepted. Any other code returns false and keeps the current
			// position, which on a new note is center.
			this.positionValue_ = AppReference.eNotePosition.leftup;
			return true;

		//up
		} else if ( _value == (int)AppReference.eNotePosition.up ) {
			this.positionValue_ = AppReference.eNotePosition.up;
			return true;

		//right-up
		} else if ( _value == (int)AppReference.eNotePosition.rightup ) {
			this.positionValue_ = AppReference.eNotePosition.rightup;
			return true;

		//left
		} else if ( _value == (int)AppReference.eNotePosition.left ) {
			this.positionValue_ = AppReference.eNotePosition.left;
			return true;

		//center
		} else if ( _value == (int)AppReference.eNotePosition.center ) {
			this.positionValue_ = AppReference.eNotePosition.center;
			return true;

		//right
		} else if ( _value == (int)AppReference.eNotePosition.right ) {
			this.positionValue_ = AppReference.eNotePosition.right;
			return true;

		//left-down
		} else if ( _value == (int)AppReference.eNotePosition.leftdown ) {
			this.positionValue_ = AppReference.eNotePosition.leftdown;
			return true;

		//down
		} else if ( _value == (int)AppReference.eNotePosition.down ) {
			this.positionValue_ = AppReference.eNotePosition.down;
			return true;

		//right-down
		} else if ( _value == (int)AppReference.eNotePosition.rightdown ) {
			this.positionValue_ = AppReference.eNotePosition.rightdown;
			return true;
		}
		return false;
	}

	/// <summary>
	/// 方向コードを設定
	/// </summary>
	public bool SetDirection( int _value ) {
		//上にスライド
		if ( _value == (int)AppReference.eNoteDirection.up ) {
			// Only the four slide directions are accepted. A code equal to nothing, or any other
			// value, returns false and leaves the direction unchanged.
			this.dirctionValue_ = AppReference.eNoteDirection.up;
			return true;

		//下にスライド
		} else if ( _value == (int)AppReference.eNoteDirection.down ) {
			this.dirctionValue_ = AppReference.eNoteDirection.down;
			return true;

		//左にスライド
		} else if ( _value == (int)AppReference.eNoteDirection.left ) {
			this.dirctionValue_ = AppReference.eNoteDirection.left;
			return true;

		//右にスライド
		} else if ( _value == (int)AppReference.eNoteDirection.right ) {
			this.dirctionValue_ = AppReference.eNoteDirection.right;
			return true;
		}
		return false;
	}

	/// <summary>
	/// 値関連をリセットする
	/// </summary>
	public void Reset() {
		// The starting state depends on typeValue, so SetType must be called before Reset for the
		// state to match the note.
		switch ( this.typeValue ) {
			//HoldTail
			case AppReference.eNoteType.holdTail:
			//HitTail
			case AppReference.eNoteType.hitTail:
				// Tail notes start in isDetermined, while every other type starts in waiting.
				this.noteState = AppReference.eNoteState.isDetermined;
				break;
			default:
				this.noteState = AppReference.eNoteState.waiting;
				break;
		}
		this.noteTouchState = AppReference.eNoteTouchState.waiting;
		this.noteEffectState = AppReference.eNoteEffectState.waiting;
		// Only the touch, effect and judgement values are cleared. id, the timing fields,
		// nextDetermineTime, position and direction keep their values through a Reset.
		this.timeThatTouchBegan = 0;
		this.touchCount = 0;
		this.noteDetermind = AppReference.eNoteDeterminedValue.none;
	}

}
