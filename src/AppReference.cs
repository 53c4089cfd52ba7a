using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Shared enums, delegates and helpers of the whole game.
/// The numeric values of eNoteType, eNotePosition and eNoteDirection are the codes written in the
/// chart files (attributes Type, MapID and NoteDir).
/// </summary>
public static class AppReference
{
	//////////////////////////////////////////////////
	//	デリゲート定義.
	//////////////////////////////////////////////////

	public delegate void Delegate_void_void();
	public delegate void Delegate_void_int( int _value );
	public delegate void Delegate_void_float( float _value );
	public delegate void Delegate_void_string( string _value );
	public delegate void Delegate_void_params( params object[] _params );
	public delegate void Delegate_void_NoteData( ref StageNoteData _noteData );

	//////////////////////////////////////////////////
	//	列挙型定義.
	//////////////////////////////////////////////////

	public enum eSceneType
	{
		Empty = 0,
		Logo,
		Loading,
		Intro,
		DJList,
		MusicList,
		Stage,
		Result,
	}

	public enum eAudioID
	{
		OutsideSource = 0,
		bgm_title,
		bgm_lobby,
		eff_fever_01,
		eff_fever_02,
		eff_fever_03,
		eff_fever_04,
		eg_cash_buy_02,
		eg_cash_buy_03,
		eg_cash_buy_04,
		eg_category_move,
		eg_choice,
		eg_combo,
		eg_judge_good,
		eg_judge_great,
		eg_judge_perfect,
		eg_notgood,
		eg_popup_new_01,
		eg_popup_new_03,
		eg_rank_A,
		eg_rank_B,
		eg_rank_C,
		eg_rank_D,
		eg_rank_E,
		eg_rank_S,
		eg_rank_SS,
		eg_rank_SSS,
		eg_score,
		eg_scratching,
		eg_start_count,
		eg_touch_blank_01,
		eg_touch_blank_02,
		eg_touch_hit_01,
		eg_touch_hold_01,
		eg_touch_normal_01,
		eg_touch_slide_01,
		eg_ui_001,
		eg_ui_002,
		eg_ui_003,
	}

	public enum eMusicDiffculty
	{
		easy = 0,
		normal,
		hard,
	}

	public enum eResultGrade
	{
		E = 0,
		D,
		C,
		B,
		A,
		S,
		SS,
		SSS,
	}

	public enum eVibrateSetting
	{
		high = 0,
		low,
		off,
	}

	/// <summary>
	/// Chart code of the attribute Type.
	/// </summary>
	public enum eNoteType
	{
		OutOfRange = 0,
		normal = 1,
		slide = 2,
		slideHead = 3,
		holdHead = 4,
		holdTail = 5,
		hitHead = 6,
		hitTail = 7,
	}

	/// <summary>
	/// Chart code of the attribute MapID: the nine slots, row by row from the top left.
	/// </summary>
	public enum eNotePosition
	{
		leftup = 1,
		up = 2,
		rightup = 3,
		left = 4,
		center = 5,
		right = 6,
		leftdown = 7,
		down = 8,
		rightdown = 9,
	}

	/// <summary>
	/// Chart code of the attribute NoteDir, the way a slide note is slid.
	/// </summary>
	public enum eNoteDirection
	{
		nothing = 0,
		up = 1,
		down = 2,
		left = 3,
		right = 4,
	}

	/// <summary>
	/// waiting is the state of a note that has not appeared yet, and must stay 0.
	/// </summary>
	public enum eNoteState
	{
		waiting = 0,
		inAppearanceWaiting,
		shouldAppear,
		sustained,
		isDetermined,
		disappearance,
	}

	/// <summary>
	/// empty (and none) mean "not judged yet", the value every note starts with.
	/// </summary>
	public enum eNoteDeterminedValue
	{
		empty = 0,
		none = 0,
		excellent,
		great,
		good,
		miss,
	}

	/// <summary>
	/// waiting and empty both mean "not touched yet", the value every note starts with.
	/// </summary>
	public enum eNoteTouchState
	{
		empty = 0,
		waiting = 0,
		touchBegan,
		touchHoverOver,
		touchHoverOut,
		touchEnded,
	}

	public enum eNoteEffectState
	{
		waiting = 0,
	}

	/// <summary>
	/// The names are the animator state and clip names of the note prefabs.
	/// </summary>
	public enum eNoteAnimationKey
	{
		empty = 0,
		None,
		waiting,
		tile_normal_start,
		tile_normal_idle,
		tile_normal_end,
		tile_slide_start,
		tile_slide_idle,
		tile_slide_end,
		tile_hold_start,
		tile_hold_idle,
		tile_hold_end,
		tile_hit_start,
		tile_hit_idle,
		tile_hit_end,
	}

	public enum eParticleEffectKey
	{
		empty = 0,
		Default,
		fx_normal1,
		fx_normal2,
		fx_normal3,
		fx_slide1_up,
		fx_slide1_down,
		fx_slide1_left,
		fx_slide1_right,
		fx_slide2_up,
		fx_slide2_down,
		fx_slide2_left,
		fx_slide2_right,
		fx_slide3_up,
		fx_slide3_down,
		fx_slide3_left,
		fx_slide3_right,
		fx_hold1,
		fx_hold2,
		fx_hold3,
		fx_hold_time,
		fx_beat1,
		fx_beat2,
		fx_beat3,
		fx_beat_time,
		fx_tap_excellent,
		fx_tap_great,
		fx_tap_good,
		fx_tap_miss,
		fx_text_excellent,
		fx_text_great,
		fx_text_good,
		fx_text_miss,
	}

	/// <summary>
	/// The eight fever triggers round the ring, clockwise from the left.
	/// </summary>
	public enum eTriggerPosition
	{
		empty = 0,
		left,
		leftup,
		up,
		rightup,
		right,
		rightdown,
		down,
		leftdown,
	}

	public enum eTriggerTouchState
	{
		touchBegan = 0,
		touchHoverOver,
		touchHoverOut,
		touchEnded,
	}

	public enum eTriggerTouchSpinState
	{
		Stopped = 0,
		Left,
		Right,
	}

	//////////////////////////////////////////////////
	//	定数・フィールド定義.
	//////////////////////////////////////////////////

	/// <summary>
	/// Failure value of the lookups that return an index or an instance ID.
	/// </summary>
	public const int EXCEPTION_VALUE = int.MinValue;

	/// <summary>
	/// One builder shared by the whole game (Log keeps a reference to it), so it is never replaced.
	/// </summary>
	public static readonly StringBuilder stringBuilder = new StringBuilder();

	private static readonly System.Random random_ = new System.Random();

	//////////////////////////////////////////////////
	//	メソッド定義.
	//////////////////////////////////////////////////

	public static void ResetStringBuilder()
	{
		stringBuilder.Length = 0;
	}

	/// <summary>
	/// Marks the check failed and appends the name when the reference is not assigned.
	/// </summary>
	public static void AppendLogCheckCorrectReference<T>( ref bool _isSuccess, T _target, string _name )
	{
		UnityEngine.Object unityObject = _target as UnityEngine.Object;
		if( null != _target && ( null == (object)unityObject || null != unityObject ) )
		{
			return;
		}
		_isSuccess = false;
		stringBuilder.Append( _name ).Append( ' ' );
	}

	/// <summary>
	/// The level name that Application.LoadLevelAsync gets for the scene.
	/// </summary>
	public static string GetSceneString( eSceneType _sceneType )
	{
		if( eSceneType.Empty == _sceneType )
		{
			return string.Empty;
		}
		return _sceneType.ToString();
	}

	/// <summary>
	/// The highest score, inclusive, that still gets the grade; above the SS bound is SSS.
	/// </summary>
	public static string GetResultGradeString( eResultGrade _grade )
	{
		switch( _grade )
		{
		case eResultGrade.E:	return "30000";
		case eResultGrade.D:	return "50000";
		case eResultGrade.C:	return "70000";
		case eResultGrade.B:	return "90000";
		case eResultGrade.A:	return "110000";
		case eResultGrade.S:	return "140000";
		case eResultGrade.SS:	return "180000";
		default:				return int.MaxValue.ToString();
		}
	}

	/// <summary>
	/// 1234567 gives "1,234,567".
	/// </summary>
	public static string GetThousandsSeparatorsNumber( int _value )
	{
		return _value.ToString( "#,0", CultureInfo.InvariantCulture );
	}

	/// <summary>
	/// A random number from _min to _max, both included.
	/// </summary>
	public static int GetRandomNumber( int _min, int _max )
	{
		return random_.Next( _min, _max + 1 );
	}

	/// <summary>
	/// The first camera whose culling mask sees the object's layer, or null.
	/// </summary>
	public static Camera GetCamera( GameObject _target )
	{
		if( null == _target )
		{
			return null;
		}
		foreach( UnityEngine.Object found in UnityEngine.Object.FindObjectsOfType( typeof( Camera ) ) )
		{
			Camera camera = (Camera)found;
			if( 0 != ( camera.cullingMask & ( 1 << _target.layer ) ) )
			{
				return camera;
			}
		}
		return null;
	}
}
