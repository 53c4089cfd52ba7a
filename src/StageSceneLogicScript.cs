/*
 * Runs the gameplay stage of a Unity rhythm game, from setup through note judging and a closing
 * fever phase to the hand-off to the result or music list scene. EnableSceneElements initializes
 * audio, note data, note slots, particle effects, note animators and the fever handlers in a fixed
 * chain that stops at the first failure, then derives per-judgement scores and the fever step from
 * the note count. FixedUpdate first pauses everything and starts a countdown; once the countdown's
 * end callback clears bCounting, each step feeds queued touches to the note data handler, moves
 * every slot's note through its states, and samples the music time. Judgement callbacks update
 * score, combo, fever gauge and UI, and when the note data ends the fever appearance, idle and out
 * phases run in turn before the stage clear awards coins, fills the result data and loads the
 * result scene. Nearly all play state lives on the shared StageSceneDataHandler singleton, not on
 * this object.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Soomla;
using Soomla.Store;

/// <summary>
/// The instance property handed to SceneLoaderScript on every exit path is not declared here; it
/// comes from the generic base class.
/// </summary>
public class StageSceneLogicScript : AbstractSceneLogicScript< StageSceneLogicScript >, InterfaceSceneLogic
{
	#region MemberVariable
	/// <summary>
	/// Cleared by the first Initialize step in EnableSceneElements that reports failure, which also
	/// skips every later step; while it is false FixedUpdate and LateUpdate return at once, so the
	/// countdown never starts and no note is processed.
	/// </summary>
	private bool bNoProblem_ = true;

	/// <summary>
	/// Fever phase flags, set one after another by OnEnableFeverAppearanceEffect,
	/// OnEnableFeverIdleEffect and OnEnableFeverOutEffect. While any of the three is set the pause
	/// button ends the fever instead of pausing, and trigger touches count only while the idle flag
	/// is set and the other two are not.
	/// </summary>
	private bool bFeverAppearancePlaying_ = false;

	private bool bFeverIdlePlaying_ = false;

	private bool bFeverOutPlaying_ = false;

	/// <summary>
	/// Backing caches for the lookup properties below; each is filled on first access and reused
	/// afterwards, and while it stays null the lookup is retried on every access.
	/// </summary>
	private StageSceneDataHandler cashedStageSceneDataHandler_ = null;

	private StageNoteSlotHandlerScript cashedNoteSlotHandler_ = null;

	private StageNoteDataHandler cashedNoteDataHandler_ = null;

	private AudioPlayerScript cashedAudioPlayer_ = null;

	private StageParticleEffectHandlerScript cashedParticleEffectHandler_ = null;

	private StageNoteAnimatorHandlerScript cashedNoteAnimatorHandler_ = null;

	private StageFeverModeTriggerHandlerScript cashedFeverModeTriggerHandler_ = null;

	private StageFeverEffectHandlerScript cashedFeverEffectHandler_ = null;

	/// <summary>
	/// Set by InitializeUIHandler_ and fetched again when the first countdown starts; the event
	/// callbacks below use it without a null check.
	/// </summary>
	private StageUIHandlerScript uiHandler_ = null;

	// stage bg effect
	public GameObject bgEffectDJNadia;
	/// <summary>
	/// Fever background prefabs; EnableSceneElements instantiates at most one of them, chosen by
	/// selectedDJ, and only when the stored flag reads "True".
	/// </summary>
	public GameObject bgEffectDJMax;
	public GameObject bgEffectDJSky;

	#endregion


	#region MemberProperty
	/// <summary>
	/// Resolves the StageSceneDataHandler singleton lazily; if it is absent the error is logged and
	/// null is returned, and the callers in this class dereference the result without checking it.
	/// </summary>
	private StageSceneDataHandler stageSceneDataHandler_
	{
		get
		{
			if ( null == cashedStageSceneDataHandler_ )
			{
				cashedStageSceneDataHandler_ = StageSceneDataHandler.instance;
			}

			if ( null == cashedStageSceneDataHandler_ )
			{
				Log.OutputError( "StageSceneLogicScript :: stageSceneDataHandler_ : Can not found StageSceneDataHandler Instance" );
			}

			return cashedStageSceneDataHandler_;
		}
	}

	/// <summary>
	/// Falls back to a FindObjectOfType scene search when the singleton is not set; the cache
	/// matters because NoteFixedProcess_ reads this property several times per slot on every fixed
	/// step.
	/// </summary>
	private StageNoteSlotHandlerScript noteSlotHandler_
	{
		get
		{
			if ( null == cashedNoteSlotHandler_ )
			{
				cashedNoteSlotHandler_ = StageNoteSlotHandlerScript.instance;
			}

			if ( null == cashedNoteSlotHandler_ )
			{
				cashedNoteSlotHandler_ = GameObject.FindObjectOfType< StageNoteSlotHandlerScript >();
			}

			if ( null == cashedNoteSlotHandler_ )
			{
				Log.OutputError( "StageSceneLogicScript :: noteSlotHandler_ : Can not found StageNoteSlotHandlerScript Instance" );
			}

			return cashedNoteSlotHandler_;
		}
	}

	/// <summary>
	/// Same lazy lookup as the scene data property, with no scene-search fallback, so an absent
	/// instance stays null.
	/// </summary>
	private StageNoteDataHandler noteDataHandler_
	{
		get
		{
			if ( null == cashedNoteDataHandler_ )
			{
				cashedNoteDataHandler_ = StageNoteDataHandler.instance;
			}

			if ( null == cashedNoteDataHandler_ )
			{
				Log.OutputError( "StageSceneLogicScript :: noteDataHandler_ : Can not found StageNoteDataHandler Instance" );
			}

			return cashedNoteDataHandler_;
		}
	}

	/// <summary>
	/// Lazy lookup of the audio player singleton, also without a scene-search fallback.
	/// </summary>
	private AudioPlayerScript audioPlayer_
	{
		get
		{
			if ( null == cashedAudioPlayer_ )
			{
				cashedAudioPlayer_ = AudioPlayerScript.instance;
			}

			if ( null == cashedAudioPlayer_ )
			{
				Log.OutputError( "StageSceneLogicScript :: audioPlayer_ : Can not found AudioPlayerScript Instance" );
			}

			return cashedAudioPlayer_;
		}
	}

	/// <summary>
	/// Singleton first, then a scene search, then an error log; the animator and both fever handler
	/// properties use the same three-step lookup.
	/// </summary>
	private StageParticleEffectHandlerScript particleEffectHandler_
	{
		get
		{
			if ( null == cashedParticleEffectHandler_ )
			{
				cashedParticleEffectHandler_ = StageParticleEffectHandlerScript.instance;
			}

			if ( null == cashedParticleEffectHandler_ )
			{
				cashedParticleEffectHandler_ = GameObject.FindObjectOfType< StageParticleEffectHandlerScript >();
			}

			if ( null == cashedParticleEffectHandler_ )
			{
				Log.OutputError( "StageSceneLogicScript :: particleEffectHandler_ : Can not found StageParticleEffectHandlerScript Instance" );
			}

			return cashedParticleEffectHandler_;
		}
	}

	/// <summary>
	/// Note animator handler, looked up the same way as the particle handler.
	/// </summary>
	private StageNoteAnimatorHandlerScript noteAnimatorHandler_
	{
		get
		{
			if ( null == cashedNoteAnimatorHandler_ )
			{
				cashedNoteAnimatorHandler_ = StageNoteAnimatorHandlerScript.instance;
			}

			if ( null == cashedNoteAnimatorHandler_ )
			{
				cashedNoteAnimatorHandler_ = GameObject.FindObjectOfType< StageNoteAnimatorHandlerScript >();
			}

			if ( null == cashedNoteAnimatorHandler_ )
			{
				Log.OutputError( "StageSceneLogicScript :: noteAnimatorHandler_ : Can not found StageNoteAnimatorHandlerScript Instance" );
			}

			return cashedNoteAnimatorHandler_;
		}
	}

	/// <summary>
	/// Its first access is in InitializeFeverTriggerHandler_, before that method deactivates the
	/// object; FindObjectOfType skips inactive objects, so later calls rely on the value cached
	/// then.
	/// </summary>
	private StageFeverModeTriggerHandlerScript feverModeTriggerHandler_
	{
		get
		{
			if ( null == cashedFeverModeTriggerHandler_ )
			{
				cashedFeverModeTriggerHandler_ = StageFeverModeTriggerHandlerScript.instance;
			}

			if ( null == cashedFeverModeTriggerHandler_ )
			{
				cashedFeverModeTriggerHandler_ = GameObject.FindObjectOfType< StageFeverModeTriggerHandlerScript >();
			}

			if ( null == cashedFeverModeTriggerHandler_ )
			{
				Log.OutputError( "StageSceneLogicScript :: feverModeTriggerHandler_ : Can not found StageFeverModeTriggerHandlerScript Instance" );
			}

			return cashedFeverModeTriggerHandler_;
		}
	}

	/// <summary>
	/// Its first access is in InitializeFeverEffectHandler_, just before the object is deactivated,
	/// so the scene search can still find it and the result stays cached.
	/// </summary>
	private StageFeverEffectHandlerScript feverEffectHandler_
	{
		get
		{
			if ( null == cashedFeverEffectHandler_ )
			{
				cashedFeverEffectHandler_ = StageFeverEffectHandlerScript.instance;
			}

			if ( null == cashedFeverEffectHandler_ )
			{
				cashedFeverEffectHandler_ = GameObject.FindObjectOfType< StageFeverEffectHandlerScript >();
			}

			if ( null == cashedFeverEffectHandler_ )
			{
				Log.OutputError( "StageSceneLogicScript :: feverEffectHandler_ : Can not found StageFeverEffectHandlerScript Instance" );
			}

			return cashedFeverEffectHandler_;
		}
	}
	#endregion


	#region MemberMethod
	/// <summary>
	/// Enables the stage UI, runs the Initialize chain, then resets the per-play state on the scene
	/// data handler. Each step runs only while bNoProblem_ is still true, so the first failure
	/// skips the rest, but the reset code after the chain runs either way.
	/// </summary>
	public override void EnableSceneElements()
	{
		NUIHandlerScript.instance.EnableUI( stageSceneDataHandler_.type );

		if ( bNoProblem_ )
		{
			InitializeAudioPlayer_( out bNoProblem_ );
		}

		if ( bNoProblem_ )
		{
			InitializeNoteDataHandler_( out bNoProblem_ );
		}

		if ( bNoProblem_ )
		{
			InitializeNoteSlotHandler_( out bNoProblem_ );
		}

		if ( bNoProblem_ )
		{
			InitializeParticleEffectHandler_( out bNoProblem_ );
		}

		if ( bNoProblem_ )
		{
			InitializeNoteAnimationHandler_( out bNoProblem_ );
		}

		if ( bNoProblem_ )
		{
			InitializeFeverTriggerHandler_( out bNoProblem_ );
		}
		
		if ( bNoProblem_ )
		{
			InitializeFeverEffectHandler_( out bNoProblem_ );
		}


		// Splits the difficulty's maximum score evenly over the notes with integer division; for
		// example a maximum of 1000000 over 300 notes gives 3333 per excellent. An unlisted
		// difficulty uses the easy maximum, and with no notes scoreExcellent keeps whatever value
		// it already had.
		int countAll = noteDataHandler_.GetCount();
		if (countAll > 0)
		{
			switch(stageSceneDataHandler_.musicDiffculty)
			{
			case AppReference.eMusicDiffculty.hard:
				stageSceneDataHandler_.scoreExcellent = stageSceneDataHandler_.hardScoreMax / countAll;
				break;
			case AppReference.eMusicDiffculty.normal:
				stageSceneDataHandler_.scoreExcellent = stageSceneDataHandler_.normalScoreMax / countAll;
				break;
			case AppReference.eMusicDiffculty.easy:
				stageSceneDataHandler_.scoreExcellent = stageSceneDataHandler_.easyScoreMax / countAll;
				break;
			default:
				stageSceneDataHandler_.scoreExcellent = stageSceneDataHandler_.easyScoreMax / countAll;
				break;
			}
		}
		// Great and good are 70 and 40 percent of excellent, truncated: 3333 gives 2333 and 1333,
		// and a miss scores nothing.
		stageSceneDataHandler_.scoreGreat = stageSceneDataHandler_.scoreExcellent * 70 / 100;
		stageSceneDataHandler_.scoreGood = stageSceneDataHandler_.scoreExcellent * 40 / 100;
		stageSceneDataHandler_.scoreMiss = 0;
		stageSceneDataHandler_.score = 0;

		// With no notes the count falls back to feverMax, which avoids dividing by a zero note
		// count and makes the step about 1; otherwise the step is feverMax per note, for example
		// 100 over 250 notes gives 0.4. The judgement callbacks multiply this step by a per-grade
		// bonus factor.
		countAll = noteDataHandler_.GetCount();
		if ( countAll <= 0 )
		{
			countAll = ( int ) stageSceneDataHandler_.feverMax;
		}

		stageSceneDataHandler_.feverUnitValue = stageSceneDataHandler_.feverMax / countAll;

		stageSceneDataHandler_.feverValue = float.Epsilon;

		stageSceneDataHandler_.comboCount = 0;
		stageSceneDataHandler_.maxComboCount = 0;
		stageSceneDataHandler_.excellentCount = 0;
		stageSceneDataHandler_.greatCount = 0;
		stageSceneDataHandler_.goodCount = 0;
		stageSceneDataHandler_.missCount = 0;

		stageSceneDataHandler_.currentAudioProgressTime = float.Epsilon;
		stageSceneDataHandler_.audioTimeGap = float.Epsilon;

		stageSceneDataHandler_.bProceededStageClear = false;

		// int.MinValue is what this class treats as no ID (the failure value of AddAudio and the
		// unset animator ID), so each judge voice starts with no playing instance recorded.
		stageSceneDataHandler_.soundIDPerfect = int.MinValue;
		stageSceneDataHandler_.soundIDGreat = int.MinValue;
		stageSceneDataHandler_.soundIDGood = int.MinValue;

		// Seeds the stored vibrate setting with the name of eVibrateSetting.low when the key is
		// missing; the loop then matches the stored text against every enum name, and if nothing
		// matches vibrateSetting keeps its earlier value.
		if(!EncryptedPlayerPrefs.HasKey("5420K47H"))
		{
			EncryptedPlayerPrefs.SetString( "5420K47H" , AppReference.eVibrateSetting.low.ToString() );
		}

		string vibrateSetting = EncryptedPlayerPrefs.GetString( "5420K47H" );
		foreach (AppReference.eVibrateSetting setting in System.Enum.GetValues(typeof(AppReference.eVibrateSetting))) {
			if(vibrateSetting.Equals(setting.ToString()) == true)
			{
				stageSceneDataHandler_.vibrateSetting = setting;
			}
		}

		//보이스 놓고
		stageSceneDataHandler_.determineVoice = false;
		// Judge voices are on only when the stored text is exactly "True"; any other stored text
		// leaves them off.
		if(EncryptedPlayerPrefs.GetString("50W7WD5H").Equals("True"))
		{
			stageSceneDataHandler_.determineVoice = true;
		}

		// fever bg effect
		if(EncryptedPlayerPrefs.GetString("30Q6X46X").Equals("True"))
		{
			// The prefab and its position depend on the DJ name; an unknown name takes the default
			// branch, which returns from this method before the paused and bStartCount assignments
			// below.
			switch(stageSceneDataHandler_.selectedDJ)
			{
			case "dj_nadia": 
				// Only the dj_nadia effect is turned -90 degrees about the X axis after it is
				// created.
				GameObject bgNadia = Instantiate(bgEffectDJNadia, new Vector3(0f, 1.89f, 3f), Quaternion.identity) as GameObject;
				bgNadia.transform.Rotate(new Vector3(-90f, 0f, 0f));
				break;
			case "dj_max": 
				Instantiate(bgEffectDJMax, new Vector3(0f, -0.15f, 0f), Quaternion.identity);
				break;
			case "dj_sky": 
				Instantiate(bgEffectDJSky, new Vector3(0f, 9.6f), Quaternion.identity);
				break;
			default:
				return;
			}
		}

		// With bStartCount false, the next FixedUpdate pauses play and starts the opening
		// countdown.
		stageSceneDataHandler_.paused = false;
		stageSceneDataHandler_.bStartCount = false;
	}

	/// <summary>
	/// Registers the music file with the audio player; the returned ID is the handle for every
	/// later play, pause, stop and remove of the music, and int.MinValue means the file could not
	/// be added.
	/// </summary>
	private void InitializeAudioPlayer_( out bool _bNoProblem )
	{
		stageSceneDataHandler_.musicAudioID = audioPlayer_.AddAudio( stageSceneDataHandler_.audioFilePath );
		if ( stageSceneDataHandler_.musicAudioID == int.MinValue )
		{
			_bNoProblem = false;
			Log.OutputError( "StageSceneLogicScript :: InitializeAudioPlayer_ : It is not possible to initialize the audio in its path. " + stageSceneDataHandler_.audioFilePath );
			return;
		}

		_bNoProblem = true;
	}

	private void InitializeNoteDataHandler_( out bool _bNoProblem )
	{
		// Tables for all four note types and the judging start time are set before Initialize
		// loads the note file.
		noteDataHandler_.SetNoteDetermineTable( AppReference.eNoteType.normal,		0.200f, 0.200f, 0.600f, 0.800f, 0.100f, 0.100f );
		noteDataHandler_.SetNoteDetermineTable( AppReference.eNoteType.slide,		0.100f, 0.150f, 0.750f, 0.800f, 0.100f, 0.100f );
		noteDataHandler_.SetNoteDetermineTable( AppReference.eNoteType.holdHead,	0.025f, 0.050f, 0.925f, 0.925f, 0.050f, 0.025f );
		noteDataHandler_.SetNoteDetermineTable( AppReference.eNoteType.hitHead,		0.000f, 0.000f, 1.000f, 1.000f, 0.000f, 0.000f ); // Always Excellent

		noteDataHandler_.SetNoteDetermineStartTime( stageSceneDataHandler_.determinedTiming, 0.6f, 0.4f );
		// Initialize loads the note file and also takes determinedTiming; on failure the method
		// returns before any callback is wired.
		if ( ! noteDataHandler_.Initialize( stageSceneDataHandler_.noteDataFilePath, stageSceneDataHandler_.determinedTiming ) )
		{
			_bNoProblem = false;
			Log.OutputError( "StageSceneLogicScript :: InitializeNoteDataHandler_ : It is not possible to initialize the data in its path. " + stageSceneDataHandler_.noteDataFilePath );
			return;
		}

		// These five callbacks are how the note data handler reports judging back to this class;
		// NoteFixedProcess_ also calls OnEventHoldDetermine and OnEventDetermined directly.
		noteDataHandler_.callbackHoldDetermineStart	= this.OnEventHoldDetermineStart;
		noteDataHandler_.callbackHoldDetermine		= this.OnEventHoldDetermine;
		noteDataHandler_.callbackHitDetermine		= this.OnEventHitDetermine;
		noteDataHandler_.callbackDetermine			= this.OnEventDetermined;
		noteDataHandler_.callbackEndOfNoteData		= this.OnEventEndOfNoteData;

		_bNoProblem = true;
	}

	/// <summary>
	/// Each of the nine slot positions gets OnNoteSlotTouchEvent for all four of its touch
	/// callbacks, so every touch state ends in the same handler, which reads the state from its
	/// parameters.
	/// </summary>
	private void InitializeNoteSlotHandler_( out bool _bNoProblem )
	{
		if ( ! noteSlotHandler_.Initialize() )
		{
			_bNoProblem = false;
			Log.OutputError( "StageSceneLogicScript :: InitializeNoteSlotHandler_ : It is not possible to initialize the data." );
			return;
		}

		noteSlotHandler_.GetNoteSlotTouchEventDelegate( AppReference.eNotePosition.leftup ).Initialization( this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent );
		noteSlotHandler_.GetNoteSlotTouchEventDelegate( AppReference.eNotePosition.up ).Initialization( this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent );
		noteSlotHandler_.GetNoteSlotTouchEventDelegate( AppReference.eNotePosition.rightup ).Initialization( this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent );
		noteSlotHandler_.GetNoteSlotTouchEventDelegate( AppReference.eNotePosition.left ).Initialization( this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent );
		noteSlotHandler_.GetNoteSlotTouchEventDelegate( AppReference.eNotePosition.center ).Initialization( this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent );
		noteSlotHandler_.GetNoteSlotTouchEventDelegate( AppReference.eNotePosition.right ).Initialization( this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent );
		noteSlotHandler_.GetNoteSlotTouchEventDelegate( AppReference.eNotePosition.leftdown ).Initialization( this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent );
		noteSlotHandler_.GetNoteSlotTouchEventDelegate( AppReference.eNotePosition.down ).Initialization( this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent );
		noteSlotHandler_.GetNoteSlotTouchEventDelegate( AppReference.eNotePosition.rightdown ).Initialization( this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent, this.OnNoteSlotTouchEvent );

		_bNoProblem = true;
	}

	private void InitializeParticleEffectHandler_( out bool _bNoProblem )
	{
		if ( ! particleEffectHandler_.Initialize() )
		{
			_bNoProblem = false;
			Log.OutputError( "StageSceneLogicScript :: InitializeParticleEffectHandler_ : It is not possible to initialize the data." );
			return;
		}

		_bNoProblem = true;
	}

	private void InitializeNoteAnimationHandler_( out bool _bNoProblem )
	{
		if ( ! noteAnimatorHandler_.Initialize() )
		{
			_bNoProblem = false;
			Log.OutputError( "StageSceneLogicScript :: InitializeNoteAnimationHandler_ : It is not possible to initialize the data." );
			return;
		}

		_bNoProblem = true;
	}

	private void InitializeFeverTriggerHandler_( out bool _bNoProblem )
	{
		if ( ! feverModeTriggerHandler_.Initialize() )
		{
			_bNoProblem = false;
			Log.OutputError( "StageSceneLogicScript :: InitializeFeverTriggerHandler_ : It is not possible to initialize the data." );
			return;
		}

		// Only the second callback of each of the eight triggers is set, and the other three are
		// null; OnFeverTriggerTouchEvent reads the touched trigger and its two linked neighbours
		// from the parameters.
		feverModeTriggerHandler_.GetTriggerTouchEventDelegate( AppReference.eTriggerPosition.left ).Initialization( null, this.OnFeverTriggerTouchEvent, null, null );
		feverModeTriggerHandler_.GetTriggerTouchEventDelegate( AppReference.eTriggerPosition.leftup ).Initialization( null, this.OnFeverTriggerTouchEvent, null, null );
		feverModeTriggerHandler_.GetTriggerTouchEventDelegate( AppReference.eTriggerPosition.up ).Initialization( null, this.OnFeverTriggerTouchEvent, null, null );
		feverModeTriggerHandler_.GetTriggerTouchEventDelegate( AppReference.eTriggerPosition.rightup ).Initialization( null, this.OnFeverTriggerTouchEvent, null, null );
		feverModeTriggerHandler_.GetTriggerTouchEventDelegate( AppReference.eTriggerPosition.right ).Initialization( null, this.OnFeverTriggerTouchEvent, null, null );
		feverModeTriggerHandler_.GetTriggerTouchEventDelegate( AppReference.eTriggerPosition.rightdown ).Initialization( null, this.OnFeverTriggerTouchEvent, null, null );
		feverModeTriggerHandler_.GetTriggerTouchEventDelegate( AppReference.eTriggerPosition.down ).Initialization( null, this.OnFeverTriggerTouchEvent, null, null );
		feverModeTriggerHandler_.GetTriggerTouchEventDelegate( AppReference.eTriggerPosition.leftdown ).Initialization( null, this.OnFeverTriggerTouchEvent, null, null );

		// Hidden until OnEnableFeverAppearanceEffect shows it again at the end of the note data.
		feverModeTriggerHandler_.gameObject.SetActive( false );

		_bNoProblem = true;
	}

	/// <summary>
	/// Cannot fail; it only hides the fever effect object until the fever appearance.
	/// </summary>
	private void InitializeFeverEffectHandler_( out bool _bNoProblem )
	{
		feverEffectHandler_.gameObject.SetActive( false );

		_bNoProblem = true;
	}

	/// <summary>
	/// Wires the pause, resume and music-list buttons to the handlers below; if the stage UI
	/// component is not found it returns without wiring them. The gauge is drawn with the current
	/// fever value.
	/// </summary>
	protected override void InitializeUIHandler_()
	{
		uiHandler_ = NUIHandlerScript.instance.GetUIComponent< StageUIHandlerScript >();
		if ( null == uiHandler_ )
		{
			return;
		}

		uiHandler_.onPauseButton = this.OnEventPauseStage;
		uiHandler_.onResumeButton = this.OnEventResumeStage;
		uiHandler_.onGoToMusicList = this.OnEventGoToMusicList;

		uiHandler_.SetFeverGauge( stageSceneDataHandler_.feverValue );
	}

	/// <summary>
	/// Runs in three phases driven by bStartCount and bCounting. The first call after
	/// EnableSceneElements pauses music, animators and effects and starts the countdown; while
	/// bCounting is set nothing else runs; after OnEventStartCountEnd clears it, each step
	/// processes touches, then notes, then samples the music time.
	/// </summary>
	private void FixedUpdate()
	{

		if ( ! bNoProblem_ )
		{
			return;
		}

		if ( ! stageSceneDataHandler_.bStartCount )
		{
			audioPlayer_   .PauseAudio( stageSceneDataHandler_.musicAudioID );
			noteAnimatorHandler_ .PauseAll();
			particleEffectHandler_.PauseAllEffect();
			stageSceneDataHandler_.paused = true;

			// If the stage UI is missing the method returns before bStartCount is set, so the
			// countdown is tried again on the next fixed step.
			uiHandler_ = NUIHandlerScript.instance.GetUIComponent< StageUIHandlerScript >();
			if ( null == uiHandler_ )
			{
				return;
			}

			uiHandler_.StartCount( this.OnEventStartCountEffectSound, this.OnEventStartCountEnd, stageSceneDataHandler_.selectedPatternValue );
			stageSceneDataHandler_.bStartCount = true;
			stageSceneDataHandler_.bCounting = true;
		}
		else
		{
			if ( stageSceneDataHandler_.bCounting )
			{
				return;
			}

			// Touches and notes are judged against the music time sampled on the previous step,
			// because the sample is taken last.
			TouchEventFixedProcess_();
			NoteFixedProcess_();
			AudioPlayerFixedProcess_();
		}
	}

	private void LateUpdate()
	{
		if ( ! bNoProblem_ )
		{
			return;
		}

		// Effect bookkeeping runs after every Update of the frame; it is skipped once the stage
		// has been left.
		EffectHandlerLateProcess_();
	}
	
	private void AudioPlayerFixedProcess_()
	{
		// 현재 진행 중인 곡의 시간이 변경됩니다.
		stageSceneDataHandler_.currentAudioProgressTime = audioPlayer_.GetCurrentTime( stageSceneDataHandler_.musicAudioID );
		// Inside FixedUpdate, Unity's Time.deltaTime returns the fixed timestep, so audioTimeGap
		// is the fixed step length, not the frame time.
		stageSceneDataHandler_.audioTimeGap = Time.deltaTime;
	}

	/// <summary>
	/// Skipped after the stage is left and while the slot array is missing or empty;
	/// TouchEventProgress then judges the touches queued by OnNoteSlotTouchEvent against the
	/// current music time.
	/// </summary>
	private void TouchEventFixedProcess_()
	{
		if ( stageSceneDataHandler_.bProceededStageClear )
		{
			return;
		}

		if ( null == noteSlotHandler_.arrayNoteSlotScript )
		{
			return;
		}

		if ( 0 == noteSlotHandler_.arrayNoteSlotScript.Length )
		{
			return;
		}

		noteDataHandler_.TouchEventProgress( stageSceneDataHandler_.currentAudioProgressTime );
	}

	/// <summary>
	/// For every slot: attach a note if the slot has none or its note is already judged, move that
	/// note through its state machine, then write both slot and note back. AppearanceProgress runs
	/// first, so the appearance lookups below see the notes due at this time.
	/// </summary>
	private void NoteFixedProcess_()
	{
		if (stageSceneDataHandler_.bProceededStageClear == true)
		{
			return;
		}

		noteDataHandler_.AppearanceProgress( stageSceneDataHandler_.currentAudioProgressTime, stageSceneDataHandler_.determinedTiming );

		for ( int i = 0 , max = noteSlotHandler_.arrayNoteSlotScript.Length; i < max; ++i )
		{
			StageNoteSlotScript targetNoteSlot = noteSlotHandler_.arrayNoteSlotScript[ i ];
			// attachedNoteDataID may refer to no note, in which case GetNoteData gives null and
			// the slot counts as free.
			int noteID = targetNoteSlot.attachedNoteDataID;
			StageNoteData targetNote = noteDataHandler_.GetNoteData( noteID );

			if ( null == targetNote )
			{
				// A free slot takes the next note appearing at its position; if there is none the
				// slot is skipped for this step.
				StageNoteData newTargetNote = noteDataHandler_.GetAppearanceNoteDataByNoteSlot( targetNoteSlot.slotPositionID );
				if ( null != newTargetNote )
				{
					// An animator still mounted from the previous note is uninstalled before the
					// slot is reset, and a fresh one is installed for the new note's type at the
					// slot's position.
					if ( noteAnimatorHandler_.IsMounted( targetNoteSlot.noteAnimatorID ) )
					{
						noteAnimatorHandler_.Uninstall( targetNoteSlot.noteAnimatorID );
					}

					targetNoteSlot.Reset();
					targetNoteSlot.attachedNoteDataID = newTargetNote.id;
					targetNoteSlot.noteAnimatorID = noteAnimatorHandler_.Install( newTargetNote.typeValue, targetNoteSlot.slotPositionValue );
					noteSlotHandler_.arrayNoteSlotScript[ i ] = targetNoteSlot;

					targetNote = newTargetNote;
				}
				else
				{
					continue;
				}
			}

			// A judged note is replaced as soon as another note is due at the same slot; if none
			// is due, the judged note stays attached and keeps playing out through isDetermined
			// and disappearance.
			if ( AppReference.eNoteDeterminedValue.empty != targetNote.noteDetermind )
			{
				StageNoteData newTargetNote = noteDataHandler_.GetAppearanceNoteDataByNoteSlot( targetNoteSlot.slotPositionID );
				if ( null != newTargetNote )
				{
					if ( noteAnimatorHandler_.IsMounted( targetNoteSlot.noteAnimatorID ) )
					{
						noteAnimatorHandler_.Uninstall( targetNoteSlot.noteAnimatorID );
					}

					targetNoteSlot.Reset();
					targetNoteSlot.attachedNoteDataID = newTargetNote.id;
					targetNoteSlot.noteAnimatorID = noteAnimatorHandler_.Install( newTargetNote.typeValue, targetNoteSlot.slotPositionValue );
					noteSlotHandler_.arrayNoteSlotScript[ i ] = targetNoteSlot;

					targetNote = newTargetNote;
				}
			}




			// 타입에 따른 처리.
			switch ( targetNote.noteState )
			{
			// First step of a visible note: appearance animation and particle, whose ID is kept in
			// appearanceParticleEffectID; hold and hit heads also get their cue sound.
			case AppReference.eNoteState.inAppearanceWaiting:
				PlayNoteAnimation_( ref targetNoteSlot, targetNote );
				PlayParticleEffect_( ref targetNoteSlot, ref targetNoteSlot.appearanceParticleEffectID, targetNote );

				switch ( targetNote.typeValue )
				{
				case AppReference.eNoteType.holdHead:
					audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_touch_hold_01 );
					break;
				case AppReference.eNoteType.hitHead:
					audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_touch_hit_01 );
					break;
				}

				targetNote.noteState = AppReference.eNoteState.shouldAppear;
				break;
			case AppReference.eNoteState.shouldAppear:
				// The sustained phase waits until the appearance particle has finished.
				if ( particleEffectHandler_.IsPlaying( targetNoteSlot.appearanceParticleEffectID ) )
				{
					break;
				}

				PlayNoteAnimation_( ref targetNoteSlot, targetNote );
				PlayParticleEffect_( ref targetNoteSlot, ref targetNoteSlot.sustainedParticleEffectID, targetNote );

				// 타입에 따른 별도의 Note 연출식이 필요한 경우 추가되야 함.
				switch ( targetNote.typeValue )
				{
				case AppReference.eNoteType.holdHead:						// 홀드헤드 일때
					// The hold timer effect gets sustainedTime minus fixedTime as its last
					// argument, for example 3.5 - 2.0 = 1.5; OnEventDetermined stops it when the
					// hold is judged.
					targetNoteSlot.holdTimeParticleEffectID = particleEffectHandler_.Play( AppReference.eParticleEffectKey.fx_hold_time, targetNoteSlot.slotPositionValue, ( targetNote.sustainedTime - targetNote.fixedTime ) );
					break;
				}

				targetNote.noteState = AppReference.eNoteState.sustained;
				break;
			// Hold and hit heads restart their animation and particle whenever one finishes, so
			// both keep looping until the note is judged; hold heads are also scored in ticks here
			// through OnEventHoldDetermine.
			case AppReference.eNoteState.sustained:


				// 타입에 따른 별도의 Note 연출식이 필요한 경우 추가되야 함.
				switch ( targetNote.typeValue )
				{
				case AppReference.eNoteType.holdHead:
					if ( ! noteAnimatorHandler_.IsPlaying( targetNoteSlot.noteAnimatorID, targetNoteSlot.currentNoteAnimationKey ) )
					{
						PlayNoteAnimation_( ref targetNoteSlot, targetNote );
					}

					if ( ! particleEffectHandler_.IsPlaying( targetNoteSlot.sustainedParticleEffectID ) )
					{
						PlayParticleEffect_( ref targetNoteSlot, ref targetNoteSlot.sustainedParticleEffectID, targetNote );
					}

					OnEventHoldDetermine( ref targetNote );
					break;
				case AppReference.eNoteType.hitHead:
					if ( ! noteAnimatorHandler_.IsPlaying( targetNoteSlot.noteAnimatorID, targetNoteSlot.currentNoteAnimationKey ) )
					{
						PlayNoteAnimation_( ref targetNoteSlot, targetNote );
					}

					if ( ! particleEffectHandler_.IsPlaying( targetNoteSlot.sustainedParticleEffectID ) )
					{
						PlayParticleEffect_( ref targetNoteSlot, ref targetNoteSlot.sustainedParticleEffectID, targetNote );
					}
					break;
				}

				// Once the music passes sustainedTime without a judgement the note is closed:
				// normal and slide notes become a miss, a hold head only if it was never touched,
				// and a hit head if it got fewer than three touches; otherwise noteDetermind keeps
				// the value judging gave it.
				if ( ! noteDataHandler_.IsDetermined( targetNote.id ) && targetNote.sustainedTime < stageSceneDataHandler_.currentAudioProgressTime  )
				{
					switch ( targetNote.typeValue )
					{
					case AppReference.eNoteType.normal:
					case AppReference.eNoteType.slide:
						targetNote.noteDetermind = AppReference.eNoteDeterminedValue.miss;
						break;
					case AppReference.eNoteType.holdHead:
						if ( AppReference.eNoteTouchState.empty == targetNote.noteTouchState )
						{
							targetNote.noteDetermind = AppReference.eNoteDeterminedValue.miss;
						}
						break;
					case AppReference.eNoteType.hitHead:
						if ( 3 > targetNote.touchCount ) // 터치 카운트 보다 작으면 미스.
						{
							targetNote.noteDetermind = AppReference.eNoteDeterminedValue.miss;
						}
						break;
					}

					// The state is set to isDetermined before OnEventDetermined runs, because that
					// callback picks the note's end animation from the current state.
					targetNote.noteState = AppReference.eNoteState.isDetermined;
					particleEffectHandler_.Stop( targetNoteSlot.sustainedParticleEffectID );

					OnEventDetermined( ref targetNote );
				}
				break;
			case AppReference.eNoteState.isDetermined:
				// Switches to disappearance only when the end animation started by
				// OnEventDetermined has finished.
				if ( ! noteAnimatorHandler_.IsPlaying( targetNoteSlot.noteAnimatorID, targetNoteSlot.currentNoteAnimationKey ) )
				{
					targetNote.noteState = AppReference.eNoteState.disappearance;
				}
				break;
			// Nothing more happens here; the slot keeps the note until the replacement check above
			// attaches a new one.
			case AppReference.eNoteState.disappearance:
				break;

			default:
				// Any other state is only logged.
				Log.Output( targetNote.noteState );
				break;
			}

			// Both the slot and the note are written back on every path through the switch.
			noteSlotHandler_.arrayNoteSlotScript[ i ] = targetNoteSlot;
			noteDataHandler_.SetNoteData( targetNote.id, targetNote );
		}
	}

	private void EffectHandlerLateProcess_()
	{
		if ( stageSceneDataHandler_.bProceededStageClear )
		{
			return;
		}

		particleEffectHandler_.LateProcess();
	}

	/// <summary>
	/// Picks the animation key for the note's type and state and stores it on the slot, where the
	/// sustained branch later checks it with IsPlaying. It plays only when the slot has an animator
	/// (not int.MinValue) and the key is not empty; the callers here ignore the returned flag.
	/// </summary>
	private bool PlayNoteAnimation_( ref StageNoteSlotScript _targetNoteSlot, StageNoteData _targetNoteData )
	{
		_targetNoteSlot.currentNoteAnimationKey = noteAnimatorHandler_.GetNoteAnimationKey( _targetNoteData.typeValue, _targetNoteData.noteState );
		if ( ( int.MinValue != _targetNoteSlot.noteAnimatorID ) && ( AppReference.eNoteAnimationKey.empty != _targetNoteSlot.currentNoteAnimationKey ) )
		{
			noteAnimatorHandler_.Play( _targetNoteSlot.noteAnimatorID, _targetNoteSlot.currentNoteAnimationKey );
			return true;
		}

		return false;
	}



	/// <summary>
	/// Plays the particle for the note's type, state and direction at the slot and writes the
	/// effect ID into whichever slot field the caller passes; when the key is empty that field is
	/// left unchanged.
	/// </summary>
	private bool PlayParticleEffect_( ref StageNoteSlotScript _targetNoteSlot, ref int _returnEffectID, StageNoteData _targetNoteData )
	{
		AppReference.eParticleEffectKey currentParticleEffectKey = particleEffectHandler_.GetParticleEffectKey( _targetNoteData.typeValue, _targetNoteData.noteState, _targetNoteData.dirctionValue );
		if ( AppReference.eParticleEffectKey.empty != currentParticleEffectKey )
		{
			_returnEffectID = particleEffectHandler_.Play( currentParticleEffectKey, _targetNoteSlot.slotPositionValue );
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns a percentage of _value chosen by the current combo band, truncated by integer
	/// division. Callers increment comboCount first, so the sixth note in a row is the first to
	/// earn a bonus; for example combo 25 with comboBonus21_40 at 10 turns 3333 into 333.
	/// </summary>
	private int GetComboBonus( int _value )
	{
		int comboCount = stageSceneDataHandler_.comboCount;
		int bonusValue = 0;

		if ( 5 >= comboCount )
		{
			bonusValue = 0;
		}
		else if ( 6 <= comboCount && comboCount <= 20 )
		{
			bonusValue = stageSceneDataHandler_.comboBonus6_20;
		}
		else if ( 21 <= comboCount && comboCount <= 40 )
		{
			bonusValue = stageSceneDataHandler_.comboBonus21_40;
		}
		else if ( 41 <= comboCount && comboCount <= 60 )
		{
			bonusValue = stageSceneDataHandler_.comboBonus41_60;
		}
		else if ( 61 <= comboCount && comboCount <= 80 )
		{
			bonusValue = stageSceneDataHandler_.comboBonus61_80;
		}
		else if ( 81 <= comboCount && comboCount <= 100 )
		{
			bonusValue = stageSceneDataHandler_.comboBouns81_100;
		}
		else if ( 101 <= comboCount && comboCount <= 150 )
		{
			bonusValue = stageSceneDataHandler_.comboBouns101_150;
		}
		else if ( 151 <= comboCount && comboCount <= 200 )
		{
			bonusValue = stageSceneDataHandler_.comboBouns151_200;
		}
		else if ( 201 <= comboCount && comboCount <= 300 )
		{
			bonusValue = stageSceneDataHandler_.comboBouns201_300;
		}
		else
		{
			bonusValue = stageSceneDataHandler_.comboBounsOver301;
		}

		return _value * bonusValue / 100;
	}

	/// <summary>
	/// Checks the grade thresholds from E upward and returns the first grade whose threshold is at
	/// least the score; a score above the SS threshold is SSS. The thresholds are parsed from
	/// strings on every call, so a non-numeric string throws.
	/// </summary>
	private AppReference.eResultGrade GetResult()
	{
		int score = stageSceneDataHandler_.score;

		if ( int.Parse( AppReference.GetResultGradeString( AppReference.eResultGrade.E ) ) >= score )
		{
			return AppReference.eResultGrade.E;
		}
		else if ( int.Parse( AppReference.GetResultGradeString( AppReference.eResultGrade.D ) ) >= score )
		{
			return AppReference.eResultGrade.D;
		}
		else if ( int.Parse( AppReference.GetResultGradeString( AppReference.eResultGrade.C ) ) >= score )
		{
			return AppReference.eResultGrade.C;
		}
		else if ( int.Parse( AppReference.GetResultGradeString( AppReference.eResultGrade.B ) ) >= score )
		{
			return AppReference.eResultGrade.B;
		}
		else if ( int.Parse( AppReference.GetResultGradeString( AppReference.eResultGrade.A ) ) >= score )
		{
			return AppReference.eResultGrade.A;
		}
		else if ( int.Parse( AppReference.GetResultGradeString( AppReference.eResultGrade.S ) ) >= score )
		{
			return AppReference.eResultGrade.S;
		}
		else if ( int.Parse( AppReference.GetResultGradeString( AppReference.eResultGrade.SS ) ) >= score )
		{
			return AppReference.eResultGrade.SS;
		}
		else
		{
			return AppReference.eResultGrade.SSS;
		}
	}

	/// <summary>
	/// Android only: while Escape is held, time is slowed to float.Epsilon and a yes/no popup is
	/// shown; OnEventQuitNo restores normal time and OnEventQuitYes quits the application.
	/// </summary>
	public override void QuitLogic()
	{
		if ( RuntimePlatform.Android == Application.platform )
		{
			if ( Input.GetKey( KeyCode.Escape ) )
			{
				Time.timeScale = float.Epsilon;
				uiHandler_.DisplayCommonPopupYesNo( "Are you sure you want to quit the game ?",
				                       this.OnEventQuitYes, this.OnEventQuitNo,
				                       "Notice" );
			}
		}
	}

	public override void DisableSceneElements()
	{
		NUIHandlerScript.instance.DisableUI( stageSceneDataHandler_.type );
	}

	#region EventCallback
	private void OnEventStartCountEffectSound()
	{
		audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_start_count );
	}

	/// <summary>
	/// Starts the music at the end of the opening countdown and clears bCounting, which lets
	/// FixedUpdate begin processing touches and notes.
	/// </summary>
	private void OnEventStartCountEnd()
	{
		audioPlayer_.PlayAudio(stageSceneDataHandler_.musicAudioID, false, AudioPlayerScript.volumeBGM);
		noteAnimatorHandler_.ResumeAll();
		particleEffectHandler_.ResumeAllEffect();
		stageSceneDataHandler_.paused = false;
		stageSceneDataHandler_.bCounting = false;
	}

	/// <summary>
	/// During any fever phase the pause button ends the fever straight away and leads through
	/// OnDisableFever to the stage clear. Otherwise play is paused and time slowed to float.Epsilon
	/// until OnEventResumeStage.
	/// </summary>
	private void OnEventPauseStage()
	{
		if ( bFeverAppearancePlaying_ ||
		     bFeverIdlePlaying_ ||
		     bFeverOutPlaying_ )
		{
			OnDisableFever();
			return;
		}

		audioPlayer_.PauseAudio( stageSceneDataHandler_.musicAudioID );
		audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_touch_blank_01 );
		noteAnimatorHandler_.PauseAll();
		particleEffectHandler_.PauseAllEffect();
		uiHandler_.EnablePauseMenu( true );
		stageSceneDataHandler_.paused = true;

		Time.timeScale = float.Epsilon;
	}

	/// <summary>
	/// Time goes back to normal before the countdown starts; the music and effects resume only in
	/// OnEventResumeCountEnd.
	/// </summary>
	private void OnEventResumeStage()
	{
		Time.timeScale = 1;
		audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_ui_003 );
		uiHandler_.EnablePauseMenu( false );
		uiHandler_.StartCount( this.OnEventStartCountEffectSound, this.OnEventResumeCountEnd, stageSceneDataHandler_.selectedPatternValue );
	}

	/// <summary>
	/// Like the first countdown this clears bCounting, which a pause during the first countdown
	/// leaves set.
	/// </summary>
	private void OnEventResumeCountEnd()
	{
		audioPlayer_.PlayAudio(stageSceneDataHandler_.musicAudioID, false, AudioPlayerScript.volumeBGM);
		noteAnimatorHandler_.ResumeAll();
		particleEffectHandler_.ResumeAllEffect();
		stageSceneDataHandler_.paused = false;
		stageSceneDataHandler_.bCounting = false;
	}

	/// <summary>
	/// Without the no_advertisement item, leaving goes through an ad: the popup after it calls
	/// OnEventADFinished, which leaves the scene; if no ad is ready the popup's
	/// OnEventCommonPopupADFailed only closes it and play stays here. With the item the teardown
	/// runs at once.
	/// </summary>
	private void OnEventGoToMusicList()
	{
		Time.timeScale = 1;
		if(StoreInventory.GetItemBalance("no_advertisement") <= 0)
		{
			if (Advertisement.isReady())
			{
				var options = new ShowOptions();
				options.resultCallback = result => {
					switch (result)
					{
					case ShowResult.Finished:
						// Only a fully watched ad grants the 5 records; skipped and failed ads
						// show the same message.
						StoreInventory.GiveItem("record", 5);
						
						uiHandler_.DisplayCommonPopupOk("Thank you!\r\nYou got 5 records!",
						                                this.OnEventADFinished,
						                                "Notice");
						break;
					case ShowResult.Skipped:
						uiHandler_.DisplayCommonPopupOk("If you want to delete the ad,\r\n please purchase 'NO ADs item' in the store.",
						                                this.OnEventADFinished,
						                                "Notice");
						break;
					case ShowResult.Failed:
						uiHandler_.DisplayCommonPopupOk("If you want to delete the ad,\r\n please purchase 'NO ADs item' in the store.",
						                                this.OnEventADFinished,
						                                "Notice");
						break;
					}
				};
				Advertisement.Show(null, options);
			}
			else
			{
				uiHandler_.DisplayCommonPopupOk("Please connect to wireless network.",
				                                this.OnEventCommonPopupADFailed,
				                                "Notice");
			}
		}
		else
		{
			// Teardown order is stop effects, uninstall animators, stop and remove the music, then
			// load the music list; setting bProceededStageClear stops touch, note and effect
			// processing and blocks a later stage clear.
			audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_touch_blank_01 );
			particleEffectHandler_.StopAllEffect();
			noteAnimatorHandler_  .UninstallAll();
			audioPlayer_.StopAudio( stageSceneDataHandler_.musicAudioID );
			audioPlayer_.RemoveAudio( stageSceneDataHandler_.musicAudioID );
			SceneLoaderScript.instance.StartLoad( AppReference.eSceneType.MusicList, StageSceneLogicScript.instance );
			
			stageSceneDataHandler_.bProceededStageClear = true;
		}
	}

	/// <summary>
	/// Closes the popup and stays in the stage.
	/// </summary>
	private void OnEventCommonPopupADFailed()
	{
		uiHandler_     .HideCommonPopup            ();
		AudioPlayerScript.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
	}

	/// <summary>
	/// Same teardown as leaving without an ad, run once the ad's popup is closed.
	/// </summary>
	private void OnEventADFinished()
	{
		uiHandler_     .HideCommonPopup            ();
		AudioPlayerScript.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
		particleEffectHandler_.StopAllEffect();
		noteAnimatorHandler_  .UninstallAll();
		audioPlayer_          .StopAudio         ( stageSceneDataHandler_.musicAudioID );
		audioPlayer_          .RemoveAudio       ( stageSceneDataHandler_.musicAudioID );
		SceneLoaderScript.instance.StartLoad( AppReference.eSceneType.MusicList, StageSceneLogicScript.instance );
		
		stageSceneDataHandler_.bProceededStageClear = true;
	}

	/// <summary>
	/// A positive delay schedules the fever by method name through Invoke, which counts scaled
	/// time, so renaming OnEnableFeverAppearanceEffect breaks the delayed path.
	/// </summary>
	private void OnEventEndOfNoteData( float _delayTime )
	{
		if ( 0.0f >= _delayTime )
		{
			OnEnableFeverAppearanceEffect();
			return;
		}

		Invoke( "OnEnableFeverAppearanceEffect", _delayTime );
	}

	/// <summary>
	/// Starts the fever: one LateProcess pass for the effects, then the trigger and effect objects
	/// are shown and the appearance animation plays, ending in OnEnableFeverIdleEffect.
	/// </summary>
	private void OnEnableFeverAppearanceEffect()
	{
		bFeverAppearancePlaying_ = true;

		particleEffectHandler_.LateProcess();
		
		feverModeTriggerHandler_.gameObject.SetActive( true );
		feverEffectHandler_     .gameObject.SetActive( true );
		feverEffectHandler_     .PlayFeverAppearance ( this.OnEnableFeverIdleEffect );
	}

	private void OnEnableFeverIdleEffect()
	{
		bFeverAppearancePlaying_ = false;
		bFeverIdlePlaying_ = true;
		// The spin starts with no lap in progress, whatever an earlier fever left.
		OnFeverTriggerTouchStopped();

		// The spin lasts in proportion to the gauge, feverValue times feverTimeValue over
		// feverMax: 50 of 100 with a feverTimeValue of 10 gives 5. When it ends,
		// OnEnableFeverOutEffect runs.
		feverEffectHandler_.EnableFeverTouchEffect( stageSceneDataHandler_.feverValue * stageSceneDataHandler_.feverTimeValue / stageSceneDataHandler_.feverMax , this.OnEnableFeverOutEffect );
	}

	/// <summary>
	/// Ends the spin phase, plays the out animation and its sound, and hands over to
	/// OnDisableFever.
	/// </summary>
	private void OnEnableFeverOutEffect()
	{

		bFeverIdlePlaying_ = false;
		bFeverOutPlaying_ = true;

		feverEffectHandler_.DisableFeverTouchEffect();
		feverEffectHandler_.PlayFeverOut( this.OnDisableFever );
		AudioPlayerScript.instance.PlayAudioOneShot( AppReference.eAudioID.eff_fever_02 );
	}

	/// <summary>
	/// Hides both fever objects and goes on to the stage clear; it is also reached from the pause
	/// button during any fever phase.
	/// </summary>
	private void OnDisableFever()
	{
		bFeverOutPlaying_ = false;

		feverModeTriggerHandler_.gameObject.SetActive( false );
		feverEffectHandler_     .gameObject.SetActive( false );

		OnEventStageClear();
	}

	/// <summary>
	/// Runs once: bProceededStageClear, set at its end and on the exits to the music list, makes
	/// every later call return. It fills the result data with score, grade, coins, best combo and
	/// judgement counts, then tears down and loads the result scene.
	/// </summary>
	private void OnEventStageClear()
	{
		if ( stageSceneDataHandler_.bProceededStageClear )
		{
			return;
		}

		ResultSceneDataHandler resultSceneDataHandler = ResultSceneDataHandler.instance;
		resultSceneDataHandler.totalScore = stageSceneDataHandler_.score;
		// The score stored under this key is only ever raised.
		if ( EncryptedPlayerPrefs.GetInt( "736IV4NE" ) < stageSceneDataHandler_.score )
		{
			EncryptedPlayerPrefs.SetInt( "736IV4NE", stageSceneDataHandler_.score );
		}
		resultSceneDataHandler.grade = GetResult();

		
		// SOOMLA 2015.08.26
		int coin = 0;
		// Coins come from DJ, difficulty and grade; grades E to B give 0 in every row, and an
		// unknown DJ or difficulty leaves 0. For example dj_max on normal with grade S gives 144.
		switch(stageSceneDataHandler_.selectedDJ)
		{
		case "dj_nadia" :
			switch(stageSceneDataHandler_.musicDiffculty)
			{
			case AppReference.eMusicDiffculty.easy :
				switch(resultSceneDataHandler.grade)
				{
				case AppReference.eResultGrade.E:
					coin = 0;
					break;
				case AppReference.eResultGrade.D:
					coin = 0;
					break;
				case AppReference.eResultGrade.C:
					coin = 0;
					break;
				case AppReference.eResultGrade.B:
					coin = 0;
					break;
				case AppReference.eResultGrade.A:
					coin = 4;
					break;
				case AppReference.eResultGrade.S:
					coin = 8;
					break;
				case AppReference.eResultGrade.SS:
					coin = 11;
					break;
				case AppReference.eResultGrade.SSS:
					coin = 16;
					break;
				}
				break;
			case AppReference.eMusicDiffculty.normal :
				switch(resultSceneDataHandler.grade)
				{
				case AppReference.eResultGrade.E:
					coin = 0;
					break;
				case AppReference.eResultGrade.D:
					coin = 0;
					break;
				case AppReference.eResultGrade.C:
					coin = 0;
					break;
				case AppReference.eResultGrade.B:
					coin = 0;
					break;
				case AppReference.eResultGrade.A:
					coin = 27;
					break;
				case AppReference.eResultGrade.S:
					coin = 36;
					break;
				case AppReference.eResultGrade.SS:
					coin = 54;
					break;
				case AppReference.eResultGrade.SSS:
					coin = 99;
					break;
				}
				break;
			case AppReference.eMusicDiffculty.hard :
				switch(resultSceneDataHandler.grade)
				{
				case AppReference.eResultGrade.E:
					coin = 0;
					break;
				case AppReference.eResultGrade.D:
					coin = 0;
					break;
				case AppReference.eResultGrade.C:
					coin = 0;
					break;
				case AppReference.eResultGrade.B:
					coin = 0;
					break;
				case AppReference.eResultGrade.A:
					coin = 40;
					break;
				case AppReference.eResultGrade.S:
					coin = 60;
					break;
				case AppReference.eResultGrade.SS:
					coin = 100;
					break;
				case AppReference.eResultGrade.SSS:
					coin = 150;
					break;
				}
				break;
			}
			break;
		case "dj_max" :
			switch(stageSceneDataHandler_.musicDiffculty)
			{
			case AppReference.eMusicDiffculty.easy :
				switch(resultSceneDataHandler.grade)
				{
				case AppReference.eResultGrade.E:
					coin = 0;
					break;
				case AppReference.eResultGrade.D:
					coin = 0;
					break;
				case AppReference.eResultGrade.C:
					coin = 0;
					break;
				case AppReference.eResultGrade.B:
					coin = 0;
					break;
				case AppReference.eResultGrade.A:
					coin = 48;
					break;
				case AppReference.eResultGrade.S:
					coin = 75;
					break;
				case AppReference.eResultGrade.SS:
					coin = 88;
					break;
				case AppReference.eResultGrade.SSS:
					coin = 128;
					break;
				}
				break;
			case AppReference.eMusicDiffculty.normal :
				switch(resultSceneDataHandler.grade)
				{
				case AppReference.eResultGrade.E:
					coin = 0;
					break;
				case AppReference.eResultGrade.D:
					coin = 0;
					break;
				case AppReference.eResultGrade.C:
					coin = 0;
					break;
				case AppReference.eResultGrade.B:
					coin = 0;
					break;
				case AppReference.eResultGrade.A:
					coin = 90;
					break;
				case AppReference.eResultGrade.S:
					coin = 144;
					break;
				case AppReference.eResultGrade.SS:
					coin = 180;
					break;
				case AppReference.eResultGrade.SSS:
					coin = 216;
					break;
				}
				break;
			case AppReference.eMusicDiffculty.hard :
				switch(resultSceneDataHandler.grade)
				{
				case AppReference.eResultGrade.E:
					coin = 0;
					break;
				case AppReference.eResultGrade.D:
					coin = 0;
					break;
				case AppReference.eResultGrade.C:
					coin = 0;
					break;
				case AppReference.eResultGrade.B:
					coin = 0;
					break;
				case AppReference.eResultGrade.A:
					coin = 160;
					break;
				case AppReference.eResultGrade.S:
					coin = 200;
					break;
				case AppReference.eResultGrade.SS:
					coin = 240;
					break;
				case AppReference.eResultGrade.SSS:
					coin = 290;
					break;
				}
				break;
			}
			break;
		case "dj_sky" :
			switch(stageSceneDataHandler_.musicDiffculty)
			{
			case AppReference.eMusicDiffculty.easy :
				switch(resultSceneDataHandler.grade)
				{
				case AppReference.eResultGrade.E:
					coin = 0;
					break;
				case AppReference.eResultGrade.D:
					coin = 0;
					break;
				case AppReference.eResultGrade.C:
					coin = 0;
					break;
				case AppReference.eResultGrade.B:
					coin = 0;
					break;
				case AppReference.eResultGrade.A:
					coin = 144;
					break;
				case AppReference.eResultGrade.S:
					coin = 192;
					break;
				case AppReference.eResultGrade.SS:
					coin = 240;
					break;
				case AppReference.eResultGrade.SSS:
					coin = 320;
					break;
				}
				break;
			case AppReference.eMusicDiffculty.normal :
				switch(resultSceneDataHandler.grade)
				{
				case AppReference.eResultGrade.E:
					coin = 0;
					break;
				case AppReference.eResultGrade.D:
					coin = 0;
					break;
				case AppReference.eResultGrade.C:
					coin = 0;
					break;
				case AppReference.eResultGrade.B:
					coin = 0;
					break;
				case AppReference.eResultGrade.A:
					coin = 180;
					break;
				case AppReference.eResultGrade.S:
					coin = 270;
					break;
				case AppReference.eResultGrade.SS:
					coin = 342;
					break;
				case AppReference.eResultGrade.SSS:
					coin = 396;
					break;
				}
				break;
			case AppReference.eMusicDiffculty.hard :
				switch(resultSceneDataHandler.grade)
				{
				case AppReference.eResultGrade.E:
					coin = 0;
					break;
				case AppReference.eResultGrade.D:
					coin = 0;
					break;
				case AppReference.eResultGrade.C:
					coin = 0;
					break;
				case AppReference.eResultGrade.B:
					coin = 0;
					break;
				case AppReference.eResultGrade.A:
					coin = 260;
					break;
				case AppReference.eResultGrade.S:
					coin = 300;
					break;
				case AppReference.eResultGrade.SS:
					coin = 380;
					break;
				case AppReference.eResultGrade.SSS:
					coin = 520;
					break;
				}
				break;
			}
			break;
		default:
			coin = 0;
			break;
		}


		
		// The balance is read before the reward is given, so currentCoin is the amount held before
		// this stage.
		resultSceneDataHandler.currentCoin = StoreInventory.GetItemBalance("coin");
		// Coins are given for amounts 0 to 520, every amount the table above gives.
		if(0 <= coin && coin <= 520)
			StoreInventory.GiveItem("coin", coin);
		resultSceneDataHandler.resultCoin = coin;




		// maxComboCount is otherwise only updated on a miss, so a streak that lasts to the end is
		// counted here.
		if ( stageSceneDataHandler_.maxComboCount < stageSceneDataHandler_.comboCount )
		{
			stageSceneDataHandler_.maxComboCount = stageSceneDataHandler_.comboCount;
		}

		resultSceneDataHandler.combo     = stageSceneDataHandler_.maxComboCount;
		resultSceneDataHandler.excellent = stageSceneDataHandler_.excellentCount;
		resultSceneDataHandler.great     = stageSceneDataHandler_.greatCount;
		resultSceneDataHandler.good      = stageSceneDataHandler_.goodCount;
		resultSceneDataHandler.miss      = stageSceneDataHandler_.missCount;

		// Same teardown as the music-list exits, then the result scene is loaded.
		particleEffectHandler_.StopAllEffect();
		noteAnimatorHandler_  .UninstallAll();
		audioPlayer_          .StopAudio         ( stageSceneDataHandler_.musicAudioID );
		audioPlayer_          .RemoveAudio       ( stageSceneDataHandler_.musicAudioID );
		SceneLoaderScript.instance.StartLoad( AppReference.eSceneType.Result, StageSceneLogicScript.instance );

		stageSceneDataHandler_.bProceededStageClear = true;
	}

	/// <summary>
	/// Ignored while paused or with fewer than two parameters; the touch is queued only if the slot
	/// at that position has a note, and TouchEventProgress judges it on the next fixed step.
	/// </summary>
	private void OnNoteSlotTouchEvent(params object[] _params)
	{
		if ( stageSceneDataHandler_.paused )
		{
			return;
		}

		if ( null == _params )
		{
			return;
		}

		if ( 2 > _params.Length )
		{
			return;
		}

		// params[0] and params[1] must be a boxed position and touch state, or the casts throw.
		AppReference.eNotePosition ePos = (AppReference.eNotePosition) _params[0];
		AppReference.eNoteTouchState eNoteTouchState = (AppReference.eNoteTouchState) _params[1];

		StageNoteSlotScript targetNoteSlot = noteSlotHandler_.GetNoteSlotByNotePosition( ePos );
		if ( null == targetNoteSlot )
		{
			return;
		}

		StageNoteData targetNoteData = noteDataHandler_.GetNoteData( targetNoteSlot.attachedNoteDataID );
		if ( null == targetNoteData )
		{
			return;
		}
		// The touch is queued against the note's ID, not against the slot.
		noteDataHandler_.EnqueueTouchEvent( targetNoteSlot.attachedNoteDataID, eNoteTouchState );

		
	}
	
	/// <summary>
	/// Counts circular swipes over the eight fever triggers, only in the idle phase and not paused,
	/// with at least four parameters: [0] the touched trigger, [2] and [3] its previous and next
	/// neighbours; [1] is not read. A touch on the last trigger's next neighbour sets the spin to
	/// Right, one on its previous neighbour sets Left, and any other touch only records links and
	/// returns.
	/// </summary>
	private void OnFeverTriggerTouchEvent( params object[] _params )
	{
		if ( stageSceneDataHandler_.paused )
		{
			return;
		}
		
		if ( bFeverAppearancePlaying_ )
		{
			return;
		}
		
		if ( bFeverOutPlaying_ )
		{
			return;
		}
		
		if ( ! bFeverIdlePlaying_ )
		{
			return;
		}
		
		if ( null == _params )
		{
			return;
		}
		
		if ( 4 > _params.Length )
		{
			return;
		}

		AppReference.eTriggerPosition currentTriggerID = ( AppReference.eTriggerPosition ) _params[0];
		AppReference.eTriggerPosition currentTriggerPreviousLinkedTriggerID = ( AppReference.eTriggerPosition ) _params[2];
		AppReference.eTriggerPosition currentTriggerNextLinkedTriggerID = ( AppReference.eTriggerPosition ) _params[3];

		if ( stageSceneDataHandler_.previousEventNextLinkedTriggerID.Equals( currentTriggerID ) )
		{
			// The scratch sound starts only when its last instance has finished, and the new ID is
			// stored for that check; the Left branch below shares the same ID.
			feverEffectHandler_.SetFeverTouchEffectRotate( true );
			stageSceneDataHandler_.currentTriggerSpinState = AppReference.eTriggerTouchSpinState.Right;

			//// 스크래치 사운드.
			if(!audioPlayer_.IsPlaying(stageSceneDataHandler_.feverScretchingSoundID))
				audioPlayer_.PlayAudio( AppReference.eAudioID.eg_scratching, false, AudioPlayerScript.volumeEffectSound, out stageSceneDataHandler_.feverScretchingSoundID );
		}
		else if ( stageSceneDataHandler_.previousEventPreviousLinkedTriggerID.Equals( currentTriggerID ) )
		{
			feverEffectHandler_.SetFeverTouchEffectRotate( false );
			stageSceneDataHandler_.currentTriggerSpinState = AppReference.eTriggerTouchSpinState.Left;
			
			//// 스크래치 사운드.
			if(!audioPlayer_.IsPlaying(stageSceneDataHandler_.feverScretchingSoundID))
				audioPlayer_.PlayAudio( AppReference.eAudioID.eg_scratching, false, AudioPlayerScript.volumeEffectSound, out stageSceneDataHandler_.feverScretchingSoundID );
		}
		else
		{
			if ( AppReference.eTriggerTouchSpinState.Stopped.Equals( stageSceneDataHandler_.firstEventTriggerID ) )
			{
				stageSceneDataHandler_.firstEventTriggerID = currentTriggerID;
				stageSceneDataHandler_.firstEventPreviousTriggerID = currentTriggerPreviousLinkedTriggerID;
				stageSceneDataHandler_.firstEventNextTriggerID = currentTriggerNextLinkedTriggerID;
				stageSceneDataHandler_.previousTriggerSpinState = AppReference.eTriggerTouchSpinState.Stopped;
			}

			stageSceneDataHandler_.previousEventPreviousLinkedTriggerID = currentTriggerPreviousLinkedTriggerID;
			stageSceneDataHandler_.previousEventNextLinkedTriggerID = currentTriggerNextLinkedTriggerID;
			
			return;
		}

		// The links of this trigger are the next step's reference, as after any other touch, so
		// every step round the ring is one trigger on.
		stageSceneDataHandler_.previousEventPreviousLinkedTriggerID = currentTriggerPreviousLinkedTriggerID;
		stageSceneDataHandler_.previousEventNextLinkedTriggerID = currentTriggerNextLinkedTriggerID;

		// A lap is tracked from the first trigger touched in the current direction, and is
		// complete when the finger is back on it. Changing direction restarts it from the current
		// trigger.
		if ( AppReference.eTriggerTouchSpinState.Stopped.Equals( stageSceneDataHandler_.firstEventTriggerID ) )
		{
			stageSceneDataHandler_.firstEventTriggerID = currentTriggerID;
			stageSceneDataHandler_.firstEventPreviousTriggerID = currentTriggerPreviousLinkedTriggerID;
			stageSceneDataHandler_.firstEventNextTriggerID = currentTriggerNextLinkedTriggerID;
			stageSceneDataHandler_.previousTriggerSpinState = AppReference.eTriggerTouchSpinState.Stopped;
		}
		else if ( stageSceneDataHandler_.previousTriggerSpinState != stageSceneDataHandler_.currentTriggerSpinState )
		{
			// The direction has changed or has just been set, so the lap starts over at this
			// trigger.
			stageSceneDataHandler_.firstEventTriggerID = currentTriggerID;
			stageSceneDataHandler_.firstEventPreviousTriggerID = currentTriggerPreviousLinkedTriggerID;
			stageSceneDataHandler_.firstEventNextTriggerID = currentTriggerNextLinkedTriggerID;
			stageSceneDataHandler_.previousTriggerSpinState = stageSceneDataHandler_.currentTriggerSpinState;
		}
		else if ( stageSceneDataHandler_.firstEventTriggerID != AppReference.eTriggerPosition.empty )
		{
			// A lap in either direction is complete when the finger reaches its start trigger
			// again and adds 5000. The direction is first set by the second adjacent touch, which
			// becomes the start; with eight triggers the eighth touch after it lands on it again,
			// and since the start stays put each further eight touches add another 5000.
			if ( stageSceneDataHandler_.currentTriggerSpinState == AppReference.eTriggerTouchSpinState.Left &&
			     stageSceneDataHandler_.firstEventTriggerID == currentTriggerID )
			{
				stageSceneDataHandler_.score += 5000;
				feverEffectHandler_.PlayFeverEntireEffect();
				// If a bonus animation is already playing the score is shown now, as well as at
				// the end of the new animation.
				if(uiHandler_.IsPlayingFeverBonusAni()) {
					uiHandler_.SetScore(stageSceneDataHandler_.score);
				}
				uiHandler_.PlayFeverBounsAni(this.OnFeverBonusAnimationEnd);

				// 스코어 사운드.
				this.audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_score );
			}

			if ( stageSceneDataHandler_.currentTriggerSpinState == AppReference.eTriggerTouchSpinState.Right &&
			     stageSceneDataHandler_.firstEventTriggerID == currentTriggerID )
			{
				stageSceneDataHandler_.score += 5000;
				feverEffectHandler_.PlayFeverEntireEffect();
				if(uiHandler_.IsPlayingFeverBonusAni()) {
					uiHandler_.SetScore(stageSceneDataHandler_.score);
				}
				uiHandler_.PlayFeverBounsAni(this.OnFeverBonusAnimationEnd);

				// 스코어 사운드.
				this.audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_score );
			}			
		}
	}
	
	/// <summary>
	/// Plays the combo sound and shows the score, so a lap bonus reaches the display when its
	/// animation finishes.
	/// </summary>
	private void OnFeverBonusAnimationEnd()
	{
		audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_combo );
		uiHandler_.SetScore( stageSceneDataHandler_.score );
	}

	// fever bonus
	private void OnFeverTriggerTouchStopped()
	{
		// Clears the lap start and both spin states; the neighbour links from the last touch are
		// left as they are, so the first touch of the next spin can still match them.
		stageSceneDataHandler_.firstEventTriggerID = AppReference.eTriggerPosition.empty;
		stageSceneDataHandler_.currentTriggerSpinState = AppReference.eTriggerTouchSpinState.Stopped;
		stageSceneDataHandler_.previousTriggerSpinState = AppReference.eTriggerTouchSpinState.Stopped;
	}

	/// <summary>
	/// Shows the judgement text for a hold head at the slot's text position; the effect ID goes to
	/// one shared field on the scene data handler, and nothing is scored here.
	/// </summary>
	private void OnEventHoldDetermineStart( ref StageNoteData _targetNoteData )
	{
		if ( null == _targetNoteData )
		{
			return;
		}

		if ( AppReference.eNoteType.holdHead != _targetNoteData.typeValue )
		{
			return;
		}

		StageNoteSlotScript targetNoteSlot = noteSlotHandler_.GetNoteSlotByNoteDataID( _targetNoteData.id );
		if ( null == targetNoteSlot )
		{
			return;
		}

		AppReference.eParticleEffectKey particleEffectKey = particleEffectHandler_.GetDeterminedTextEffectKey( _targetNoteData.noteDetermind );
		if ( AppReference.eParticleEffectKey.empty != particleEffectKey )
		{
			stageSceneDataHandler_.determinedTextEffectID = particleEffectHandler_.Play( particleEffectKey, targetNoteSlot.textPositionValue );
		}
	}

	/// <summary>
	/// Scores one tick of a held hold head. A tick counts as an excellent in excellentCount, combo
	/// and score, and so on the result screen, but adds the great fever bonus. nextDetermineTime
	/// moves 0.25 of music time ahead after each tick, so one second of holding past it yields
	/// about four ticks.
	/// </summary>
	private void OnEventHoldDetermine( ref StageNoteData _targetNoteData )
	{
		// Only a note whose touch state is touchBegan scores a tick.
		if ( AppReference.eNoteTouchState.touchBegan != _targetNoteData.noteTouchState )
		{
			return;
		}

		// Ticks wait until the music reaches nextDetermineTime, which the end of this method
		// pushes forward.
		if ( stageSceneDataHandler_.currentAudioProgressTime < _targetNoteData.nextDetermineTime )
		{
			return;
		}

		StageNoteSlotScript targetNoteSlot = noteSlotHandler_.GetNoteSlotByNoteDataID( _targetNoteData.id );
		if ( null == targetNoteSlot )
		{
			return;
		}
		targetNoteSlot.outParticleEffectID = particleEffectHandler_.Play( AppReference.eParticleEffectKey.fx_tap_excellent, targetNoteSlot.slotPositionValue );
		
		stageSceneDataHandler_.excellentCount++;
		stageSceneDataHandler_.comboCount++;
		
		// 콤보 사운드.
		if ( 0 == stageSceneDataHandler_.comboCount % stageSceneDataHandler_.comboEffectSoundCountValue && 0 != stageSceneDataHandler_.comboCount )
		{
			// eg_combo plays twice at every multiple of comboEffectSoundCountValue, for example at
			// combo 50, 100 and 150 when it is 50.
			audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_combo );
			audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_combo );
		}
		
		stageSceneDataHandler_.score += stageSceneDataHandler_.scoreExcellent + GetComboBonus( stageSceneDataHandler_.scoreExcellent );
		// Held and hit ticks add the great fever bonus, capped at feverMax as on the judged paths.
		stageSceneDataHandler_.feverValue += stageSceneDataHandler_.feverUnitValue * stageSceneDataHandler_.feverBonusGreat;
		if ( stageSceneDataHandler_.feverMax < stageSceneDataHandler_.feverValue )
		{
			stageSceneDataHandler_.feverValue = stageSceneDataHandler_.feverMax;
		}

		// vibration
		if ( AppReference.eVibrateSetting.high.Equals( stageSceneDataHandler_.vibrateSetting ) )
		{
			// Hold and hit ticks vibrate only on the high setting.
			Handheld.Vibrate();
		}

		// sound effect
		PlayDeterminedSoundEffect( _targetNoteData.typeValue );

		// voice
		if(stageSceneDataHandler_.determineVoice && !audioPlayer_.IsPlaying(stageSceneDataHandler_.soundIDPerfect))
			audioPlayer_.PlayAudio( AppReference.eAudioID.eg_judge_perfect, false, AudioPlayerScript.volumeEffectSound, out stageSceneDataHandler_.soundIDPerfect );

		// gui update
		uiHandler_.SetScore( stageSceneDataHandler_.score );
		uiHandler_.SetCombo( stageSceneDataHandler_.comboCount );
		uiHandler_.SetFeverGauge( stageSceneDataHandler_.feverValue );

		// delay voice
		_targetNoteData.nextDetermineTime = stageSceneDataHandler_.currentAudioProgressTime + 0.25f;
	}

	/// <summary>
	/// Scores one counted hit of a hit head like a hold tick, with its own text, tap and beat-time
	/// effects and the hit sound; the miss for fewer than three hits is decided in
	/// NoteFixedProcess_.
	/// </summary>
	private void OnEventHitDetermine( ref StageNoteData _targetNoteData )
	{
		if ( null == _targetNoteData )
		{
			return;
		}

		if ( AppReference.eNoteType.hitHead != _targetNoteData.typeValue )
		{
			return;
		}

		StageNoteSlotScript targetNoteSlot = noteSlotHandler_.GetNoteSlotByNoteDataID( _targetNoteData.id );
		if ( null == targetNoteSlot )
		{
			return;
		}
		
		AppReference.eParticleEffectKey particleEffectKey = particleEffectHandler_.GetDeterminedTextEffectKey( _targetNoteData.noteDetermind );
		if ( AppReference.eParticleEffectKey.empty != particleEffectKey )
		{
			stageSceneDataHandler_.determinedTextEffectID = particleEffectHandler_.Play( particleEffectKey, targetNoteSlot.textPositionValue );
		}


		targetNoteSlot.outParticleEffectID = particleEffectHandler_.Play( AppReference.eParticleEffectKey.fx_tap_excellent, targetNoteSlot.slotPositionValue );
		
		// 이펙트 중 BEAT TIME의 이펙트
		particleEffectHandler_.Play( AppReference.eParticleEffectKey.fx_beat_time, targetNoteSlot.slotPositionValue );
		
		stageSceneDataHandler_.excellentCount++;
		stageSceneDataHandler_.comboCount++;

		//콤보 사운드.
		if ( 0 == stageSceneDataHandler_.comboCount % stageSceneDataHandler_.comboEffectSoundCountValue && 0 != stageSceneDataHandler_.comboCount )
		{
			audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_combo );
			audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_combo );
		}
		
		stageSceneDataHandler_.score += stageSceneDataHandler_.scoreExcellent + GetComboBonus( stageSceneDataHandler_.scoreExcellent );
		stageSceneDataHandler_.feverValue += stageSceneDataHandler_.feverUnitValue * stageSceneDataHandler_.feverBonusGreat;
		if ( stageSceneDataHandler_.feverMax < stageSceneDataHandler_.feverValue )
		{
			stageSceneDataHandler_.feverValue = stageSceneDataHandler_.feverMax;
		}

		// vibration
		if ( AppReference.eVibrateSetting.high.Equals( stageSceneDataHandler_.vibrateSetting ) )
		{
			Handheld.Vibrate();
		}

		// sound effect
		PlayDeterminedSoundEffect( _targetNoteData.typeValue );

		// voice
		if(stageSceneDataHandler_.determineVoice && !audioPlayer_.IsPlaying(stageSceneDataHandler_.soundIDPerfect))
			audioPlayer_.PlayAudio( AppReference.eAudioID.eg_judge_perfect, false, AudioPlayerScript.volumeEffectSound, out stageSceneDataHandler_.soundIDPerfect );

		audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_touch_hit_01 );

		// gui update
		uiHandler_.SetScore( stageSceneDataHandler_.score );
		uiHandler_.SetCombo( stageSceneDataHandler_.comboCount );
		uiHandler_.SetFeverGauge( stageSceneDataHandler_.feverValue );
	}

	/// <summary>
	/// Applies a note's final judgement: stops the hold timer for hold heads, plays the grade's
	/// note and text effects, restarts the note's animation for its current state, updates
	/// counters, score and fever, then refreshes the UI. If no slot holds the note any more the
	/// effects are skipped but the counters are still updated; a value with no case below leaves
	/// counters, score and fever unchanged.
	/// </summary>
	private void OnEventDetermined( ref StageNoteData _targetNoteData )
	{
		StageNoteSlotScript targetNoteSlot = noteSlotHandler_.GetNoteSlotByNoteDataID( _targetNoteData.id );
		if ( null != targetNoteSlot )
		{
			if ( AppReference.eNoteType.holdHead == _targetNoteData.typeValue )
			{
				particleEffectHandler_.Stop( targetNoteSlot.holdTimeParticleEffectID );
			}

			AppReference.eParticleEffectKey particleEffectKey = particleEffectHandler_.GetDeterminedNoteEffectKey( _targetNoteData.noteDetermind );
			if ( AppReference.eParticleEffectKey.empty != particleEffectKey )
			{
				targetNoteSlot.outParticleEffectID = particleEffectHandler_.Play( particleEffectKey, targetNoteSlot.slotPositionValue );
			}

			particleEffectKey = particleEffectHandler_.GetDeterminedTextEffectKey( _targetNoteData.noteDetermind );
			if ( AppReference.eParticleEffectKey.empty != particleEffectKey )
			{
				targetNoteSlot.determindTextEffectID = particleEffectHandler_.Play( particleEffectKey, targetNoteSlot.textPositionValue );
			}

			noteAnimatorHandler_.Stop( targetNoteSlot.noteAnimatorID );
			noteAnimatorHandler_.Play( targetNoteSlot.noteAnimatorID, noteAnimatorHandler_.GetNoteAnimationKey( _targetNoteData.typeValue, _targetNoteData.noteState ) );
		}

		switch ( _targetNoteData.noteDetermind )
		{
		// Excellent is the only grade that also vibrates on the low setting; great and good
		// vibrate only on high.
		case AppReference.eNoteDeterminedValue.excellent:
			stageSceneDataHandler_.excellentCount++;
			stageSceneDataHandler_.comboCount++;

			// 콤보 사운드.
			if ( 0 == stageSceneDataHandler_.comboCount % stageSceneDataHandler_.comboEffectSoundCountValue && 0 != stageSceneDataHandler_.comboCount )
			{
				audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_combo );
				audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_combo );
			}
			
			stageSceneDataHandler_.score += stageSceneDataHandler_.scoreExcellent + GetComboBonus( stageSceneDataHandler_.scoreExcellent );
			stageSceneDataHandler_.feverValue += stageSceneDataHandler_.feverUnitValue * stageSceneDataHandler_.feverBonusExcellent;
			if ( stageSceneDataHandler_.feverMax < stageSceneDataHandler_.feverValue )
			{
				stageSceneDataHandler_.feverValue = stageSceneDataHandler_.feverMax;
			}

			// vibration
			if ( ! AppReference.eVibrateSetting.off.Equals( stageSceneDataHandler_.vibrateSetting ) )
			{
				Handheld.Vibrate();
			}

			// sound effect
			PlayDeterminedSoundEffect(_targetNoteData.typeValue);
			
			// voice
			if(stageSceneDataHandler_.determineVoice && !audioPlayer_.IsPlaying(stageSceneDataHandler_.soundIDPerfect))
				audioPlayer_.PlayAudio( AppReference.eAudioID.eg_judge_perfect, false, AudioPlayerScript.volumeEffectSound, out stageSceneDataHandler_.soundIDPerfect );
			break;

		case AppReference.eNoteDeterminedValue.great:
			stageSceneDataHandler_.greatCount++;
			stageSceneDataHandler_.comboCount++;
			
			// 콤보 사운드.
			if ( 0 == stageSceneDataHandler_.comboCount % stageSceneDataHandler_.comboEffectSoundCountValue && 0 != stageSceneDataHandler_.comboCount )
			{
				audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_combo );
				audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_combo );
			}
			
			stageSceneDataHandler_.score += stageSceneDataHandler_.scoreGreat + GetComboBonus( stageSceneDataHandler_.scoreGreat );
			stageSceneDataHandler_.feverValue += stageSceneDataHandler_.feverUnitValue * stageSceneDataHandler_.feverBonusGreat;
			if ( stageSceneDataHandler_.feverMax < stageSceneDataHandler_.feverValue )
			{
				stageSceneDataHandler_.feverValue = stageSceneDataHandler_.feverMax;
			}

			// vibration
			if ( AppReference.eVibrateSetting.high.Equals( stageSceneDataHandler_.vibrateSetting ) )
			{
				Handheld.Vibrate();
			}

			// sound effect
			PlayDeterminedSoundEffect(_targetNoteData.typeValue);

			// voice
			if(stageSceneDataHandler_.determineVoice && !audioPlayer_.IsPlaying(stageSceneDataHandler_.soundIDGreat))
				audioPlayer_.PlayAudio( AppReference.eAudioID.eg_judge_great, false, AudioPlayerScript.volumeEffectSound, out stageSceneDataHandler_.soundIDGreat );
			break;

		case AppReference.eNoteDeterminedValue.good:
			stageSceneDataHandler_.goodCount++;
			stageSceneDataHandler_.comboCount++;
			
			// 콤보 사운드.
			if ( 0 == stageSceneDataHandler_.comboCount % stageSceneDataHandler_.comboEffectSoundCountValue && 0 != stageSceneDataHandler_.comboCount )
			{
				audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_combo );
				audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_combo );
			}
			
			stageSceneDataHandler_.score += stageSceneDataHandler_.scoreGood + GetComboBonus( stageSceneDataHandler_.scoreGood );
			stageSceneDataHandler_.feverValue += stageSceneDataHandler_.feverUnitValue * stageSceneDataHandler_.feverBonusGood;
			if ( stageSceneDataHandler_.feverMax < stageSceneDataHandler_.feverValue )
			{
				stageSceneDataHandler_.feverValue = stageSceneDataHandler_.feverMax;
			}

			// vibration
			if ( AppReference.eVibrateSetting.high.Equals( stageSceneDataHandler_.vibrateSetting ) )
			{
				Handheld.Vibrate();
			}

			// sound effect
			PlayDeterminedSoundEffect(_targetNoteData.typeValue);
			
			// voice
			if(stageSceneDataHandler_.determineVoice && !audioPlayer_.IsPlaying(stageSceneDataHandler_.soundIDGood) )
				audioPlayer_.PlayAudio( AppReference.eAudioID.eg_judge_good, false, AudioPlayerScript.volumeEffectSound, out stageSceneDataHandler_.soundIDGood );
			break;

		// A miss banks the streak into maxComboCount before resetting it, plays the not-good sound
		// if the streak had reached comboEffectSoundCountValue, and clamps the gauge at zero
		// instead of at feverMax; scoreMiss is set to 0 in EnableSceneElements.
		case AppReference.eNoteDeterminedValue.miss:
			stageSceneDataHandler_.missCount++;
			if ( stageSceneDataHandler_.maxComboCount < stageSceneDataHandler_.comboCount )
			{
				stageSceneDataHandler_.maxComboCount = stageSceneDataHandler_.comboCount;
			}

			if ( stageSceneDataHandler_.comboEffectSoundCountValue <= stageSceneDataHandler_.comboCount )
			{
				audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_notgood );
			}

			stageSceneDataHandler_.comboCount = 0;

			stageSceneDataHandler_.score += stageSceneDataHandler_.scoreMiss;
			stageSceneDataHandler_.feverValue += stageSceneDataHandler_.feverUnitValue * stageSceneDataHandler_.feverBonusMiss;
			if ( 0.0f > stageSceneDataHandler_.feverValue )
			{
				stageSceneDataHandler_.feverValue = 0.0f;
			}
			break;
		}

		uiHandler_.SetScore( stageSceneDataHandler_.score );
		uiHandler_.SetCombo( stageSceneDataHandler_.comboCount );
		uiHandler_.SetFeverGauge( stageSceneDataHandler_.feverValue );
	}

	/// <summary>
	/// Only normal and slide notes have a judging sound here; the other types play nothing.
	/// </summary>
	private void PlayDeterminedSoundEffect(AppReference.eNoteType _type)
	{
		switch(_type)
		{
		case AppReference.eNoteType.normal:
			audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_touch_normal_01 );
			break;
		case AppReference.eNoteType.slide:
			audioPlayer_.PlayAudioOneShot( AppReference.eAudioID.eg_touch_slide_01 );
			break;
		}
	}

	/// <summary>
	/// Closes the popup and quits the application.
	/// </summary>
	private void OnEventQuitYes()
	{
		uiHandler_.HideCommonPopup();
		Application.Quit();
	}
	
	/// <summary>
	/// Closes the popup and restores the normal time scale that QuitLogic slowed.
	/// </summary>
	private void OnEventQuitNo()
	{
		uiHandler_.HideCommonPopup();
		Time.timeScale = 1;
	}
	#endregion
	#endregion
}
