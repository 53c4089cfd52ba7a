/*
 * Holds shared stage state as one singleton. It has readonly tuning values for score caps, combo
 * bonuses and fever, per-play settings such as paths, title and difficulty, and running tallies of
 * score, combo, hit counts and fever. The class has no methods, so all updates and any reset
 * between plays are done by the code that uses these fields.
 */
using UnityEngine;

public class StageSceneDataHandler : Singleton< StageSceneDataHandler > {
	public readonly AppReference.eSceneType type = AppReference.eSceneType.Stage;

	// Select score constant
	public readonly int hardScoreMax		= 200000;
	public readonly int normalScoreMax		= 150000;
	public readonly int easyScoreMax		= 100000;
	
	/// <summary>
	/// These per-judgement values are plain fields and can be changed at runtime.
	/// </summary>
	public int scoreExcellent				= 100;
	public int scoreGreat					= 50;
	public int scoreGood					= 20;

	// Combo score constant
	public readonly int comboBonus6_20		= 15;
	public readonly int comboBonus21_40		= 30;
	public readonly int comboBonus41_60		= 45;
	public readonly int comboBonus61_80		= 60;
	public readonly int comboBouns81_100	= 75;

	public readonly int comboBouns101_150	= 200;
	public readonly int comboBouns151_200	= 250;
	public readonly int comboBouns201_300	= 300;
	public readonly int comboBounsOver301	= 350;

	// For Fever
	public readonly float feverBonusExcellent		= 1.2f;		// + feverReward
	public readonly float feverBonusGreat			= 1f;
	public readonly float feverBonusGood			= 0.8f;
	public readonly float feverBonusMiss			= -3f;		// - feverReward
	/// <summary>
	/// Declared as a float, like the other fever values.
	/// </summary>
	public readonly float feverMax					= 1000;

	public readonly float feverTimeValue			= 5;

	// Determined infor
	public Vector3	determinedTextPosition		= new Vector3( 0f, 5f, -1f );
	public float	determinedTiming			= 1f;

	// Connected event
	public AppReference.eTriggerPosition previousEventTriggerID						= AppReference.eTriggerPosition.empty;
	public AppReference.eTriggerPosition previousEventPreviousLinkedTriggerID		= AppReference.eTriggerPosition.empty;
	public AppReference.eTriggerPosition previousEventNextLinkedTriggerID			= AppReference.eTriggerPosition.empty;

	public AppReference.eTriggerPosition firstEventTriggerID						= AppReference.eTriggerPosition.empty;
	public AppReference.eTriggerPosition firstEventPreviousTriggerID				= AppReference.eTriggerPosition.empty;
	public AppReference.eTriggerPosition firstEventNextTriggerID					= AppReference.eTriggerPosition.empty;

	// About Play
	public string			noteDataFilePath;
	public string			audioTitle;
	public string			audioComposer;
	public string			audioFilePath;
	public string			selectedDJ				= string.Empty;
	public AppReference.eVibrateSetting vibrateSetting = AppReference.eVibrateSetting.low;

	public int				musicAudioID;
	public float			currentAudioProgressTime= 0f;
	public float			audioTimeGap			= 0f;

	/// <summary>
	/// This ID, and the sound IDs below, start at int.MinValue until assigned.
	/// </summary>
	public int				feverScretchingSoundID	= int.MinValue;

	// Sound Table
	public int				soundIDPerfect			= int.MinValue;
	public int				soundIDGreat			= int.MinValue;
	public int				soundIDGood				= int.MinValue;
	public readonly int		comboEffectSoundCountValue	= 50;

	public	bool			bProceededStageClear	= false;
	
	// Stage Info
	public	AppReference.eMusicDiffculty			musicDiffculty;
	public	int										selectedPatternValue;

	/// <summary>
	/// These running tallies all start at zero and are not reset by this class.
	/// </summary>
	public int				scoreMiss				= 0;
	public int				score					= 0;
	public int				comboCount				= 0;
	public int				maxComboCount			= 0;

	// Recorded count of determined type
	public int				excellentCount			= 0;
	public int				greatCount				= 0;
	public int				goodCount				= 0;
	public int				missCount				= 0;

	// Fever info
	public float			feverUnitValue			= 0f;
	public float			feverValue				= 0f;

	public int				determinedTextEffectID;

	// Note slot action info
	public AppReference.eTriggerTouchSpinState currentTriggerSpinState;
	public AppReference.eTriggerTouchSpinState previousTriggerSpinState;

	public	bool			determineVoice			= false;
	public	bool			paused					= false;

	public	bool			bStartCount				= false;
	/// <summary>
	/// bCounting and bStartCount both start false and are set only from outside.
	/// </summary>
	public bool bCounting = false;
}
