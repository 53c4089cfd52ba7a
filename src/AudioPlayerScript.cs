/*
 * Plays sound clips from a serialized table of IDs and clips by keeping one silent original
 * GameObject per ID and cloning it for each playback. Start reads the stored BGM and effect
 * volumes and builds the originals. The Play methods clone an original through AddClone_ and
 * register the clone under its GameObject instance ID, which is the handle callers pass to the
 * query, pause, volume and remove methods. RemoveAudio and RemoveAllAudio only queue a handle, and
 * LateUpdate stops and destroys the queued clones. One-shot clones count down in
 * AudioElementScript.Update and queue themselves through removeTimingListener.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AudioDataTable
{
	[SerializeField]
	public AppReference.eAudioID	audioID		= 0;
	
	[SerializeField]
	public AudioClip				audioClip	= null;
}

/// <summary>
/// Per-GameObject record of the sound ID, handle and countdown state, read and written by
/// AudioPlayerScript.
/// </summary>
public class AudioElementScript : MonoBehaviour
{
	public AppReference.eAudioID	audioID;
	
	public int						audioInstanceID;
	
	public bool						bLoop	= false;
	
	public float					lifeTime;
	
	/// <summary>
	/// Clip length in seconds, copied into lifeTime each time the element is played.
	/// </summary>
	public float					cashedAudioLength;
	
	/// <summary>
	/// Set only by PlayAudioOneShot, and while it is null the countdown in Update does not run.
	/// </summary>
	public AppReference.Delegate_void_int	removeTimingListener	= null;

/*-- Code --*/

	private void Update() {
		// Looping elements and those without a listener are left alone, so they live until
		// RemoveAudio or RemoveAllAudio queues them.
		if( bLoop ) {
			return;
		}
		if( null == removeTimingListener ) {
			return;
		}
		// Example: a 1.5 s clip at 60 frames per second reaches zero after about 90 frames.
		lifeTime	-= Time.deltaTime;
		if( lifeTime <= 0 ) {
			removeTimingListener( audioInstanceID );
			// Clearing the listener makes later frames return early, so the same ID is not queued
			// again before LateUpdate destroys the object.
			removeTimingListener	= null;
		}
	}
	
	/// <summary>
	/// Sets the handle that AudioPlayerScript uses as this element's key in its clone dictionary.
	/// </summary>
	public void Initialize( AppReference.eAudioID _audioID, int _audioInstanceID ) {
		audioInstanceID	= _audioInstanceID;
		audioID			= _audioID;
	}
}

public class AudioPlayerScript : SingletonMonoBehaviour<AudioPlayerScript>
{
	/// <summary>
	/// A repeated audioID makes InstantiateAudioSource_ throw on the second dictionary Add, and
	/// GetAudioClip_ always returns the clip of the first matching entry.
	/// </summary>
	[SerializeField]
	public AudioDataTable[] arrayAudioElement	= null;
	
	private Transform			thisTransform	= null;
	
	// 初期配置されているサウンドを管理するDictionary
	private Dictionary
	<
		AppReference.eAudioID	,
		AudioElementScript
	>		dicOriginalAudioElement_	= null;
	
	// PlayOneShot用のアプリ起動中に増殖するサウンドを管理するDictionary
	private Dictionary
	<
		int						,	// AudioInstanceID
		AudioElementScript
	>		dicCloneAudioElement_		= null;

	/// <summary>
	/// Handles waiting for LateUpdate to stop and destroy them. A handle queued twice does no harm,
	/// because after its first removal TryGetValue fails and it is skipped.
	/// </summary>
	private List<int>	listResignReservedCloneObject_	= null;
	
	/*-- Variable --*/
	
	public const float	maxVolume	= 1.0f;
	public const float	minVolume	= 0.0f;
	
	/// <summary>
	/// Volume used by the PlayAudio overloads that take no volume. All three static volumes are
	/// clamped by their setters into minVolume..maxVolume, so 1.3 becomes 1.0 and -0.2 becomes 0.0.
	/// </summary>
	private static float	volumeDefault_	= maxVolume;
	public static float volumeDefault {
		get {
			return volumeDefault_;
		}
		set {
			if( maxVolume < value ) {
				value	= maxVolume;
			}
			if( minVolume > value ) {
				value	= minVolume;
			}
			volumeDefault_	= value;
		}
	}
	
	/// <summary>
	/// Loaded from encrypted preferences in Start, passing through this clamping setter.
	/// </summary>
	private static float	volumeBGM_	= maxVolume;
	public static float volumeBGM {
		get {
			return volumeBGM_;
		}
		set {
			if( maxVolume < value ) {
				value	= maxVolume;
			}
			if( minVolume > value ) {
				value	= minVolume;
			}
			volumeBGM_	= value;
		}
	}
	
	/// <summary>
	/// Default volume for PlayAudioOneShot, also loaded in Start.
	/// </summary>
	private static float	volumeEffectSound_	= maxVolume;
	public static float volumeEffectSound {
		get {
			return volumeEffectSound_;
		}
		set {
			if( maxVolume < value ) {
				value	= maxVolume;
			}
			if( minVolume > value ) {
				value	= minVolume;
			}
			volumeEffectSound_	= value;
		}
	}
	
	/// <summary>
	/// Maps the three judged values to their sound IDs, and every other value yields OutsideSource.
	/// </summary>
	public AppReference.eAudioID GetDeterminedAudioKey( AppReference.eNoteDeterminedValue _determinedValue ) {
		switch( _determinedValue ) {
		case AppReference.eNoteDeterminedValue.excellent:
			return AppReference.eAudioID.eg_judge_perfect;
		case AppReference.eNoteDeterminedValue.great:
			return AppReference.eAudioID.eg_judge_great;
		case AppReference.eNoteDeterminedValue.good:
			return AppReference.eAudioID.eg_judge_good;
		}
		return AppReference.eAudioID.OutsideSource;
	}

	
	private void Start() {
		// Keeps the player and its child audio objects across scene loads.
		DontDestroyOnLoad( this );
		
		dicOriginalAudioElement_	= new Dictionary< AppReference.eAudioID, AudioElementScript >();
		dicCloneAudioElement_		= new Dictionary< int, AudioElementScript >();
		
		listResignReservedCloneObject_	= new List< int >();
		
		thisTransform				= transform;
		
		// A missing key is first written as maxVolume, so a first run starts at full volume and
		// later runs read the saved value through the clamping setter.
		if( !EncryptedPlayerPrefs.HasKey( "JCX84T82" ) ) {
			EncryptedPlayerPrefs.SetFloat( "JCX84T82", maxVolume );
		}
		volumeBGM	 			= EncryptedPlayerPrefs.GetFloat( "JCX84T82" );
		
		if( !EncryptedPlayerPrefs.HasKey( "Q2QB327C" ) ) {
			EncryptedPlayerPrefs.SetFloat( "Q2QB327C", maxVolume );
		}
		volumeEffectSound	 	= EncryptedPlayerPrefs.GetFloat( "Q2QB327C" );
		
		// Must run after the dictionaries and thisTransform are set, because
		// InstantiateAudioSource_ uses both.
		LoadSource_();
	}
	
	private void LateUpdate() {
		if( 0 >= listResignReservedCloneObject_.Count ) {
			return;
		}
		// Removal is deferred to here so that RemoveAllAudio can queue keys while enumerating
		// dicCloneAudioElement_. Removing from the dictionary inside that foreach would throw.
		for( int i = 0, iLength = listResignReservedCloneObject_.Count; i < iLength; ++ i ) {
			AudioElementScript removeTargetAudioElement	= null;
			if( dicCloneAudioElement_.TryGetValue( listResignReservedCloneObject_[i], out removeTargetAudioElement ) ) {
				dicCloneAudioElement_.Remove( listResignReservedCloneObject_[i] );
				if( removeTargetAudioElement.audio.isPlaying ) {
					removeTargetAudioElement.audio.Stop();
				}
				Object.Destroy( removeTargetAudioElement.gameObject );
			}
		}
		listResignReservedCloneObject_.Clear();
	}
	
	/// <summary>
	/// Builds one original per table entry. Entries whose clip is null are logged, their object is
	/// destroyed, and they get no dictionary entry.
	/// </summary>
	private void LoadSource_() {
		if( null == arrayAudioElement ) {
			return;
		}
		for( int i = 0, iLength = arrayAudioElement.Length; i < iLength; ++ i ) {
			InstantiateAudioSource_( arrayAudioElement[i].audioID );
		}
	}
	
	private AudioClip GetAudioClip_( AppReference.eAudioID _audioID ) {
		if( null == arrayAudioElement ) {
			return null;
		}
		for( int i = 0, iLength = arrayAudioElement.Length; i < iLength; ++ i ) {
			if( arrayAudioElement[i].audioID.Equals( _audioID ) ) {
				return arrayAudioElement[i].audioClip;
			}
		}
		return null;
	}
	
	private void InstantiateAudioSource_( AppReference.eAudioID _audioID ) {
		// The original is never played itself. It is only the template that AddClone_ copies, and
		// playOnAwake is off so it stays silent.
		GameObject	source	= new GameObject();
		source.name			= "Source_" +_audioID.ToString();
		source.transform.parent		= thisTransform;
		source.transform.position	= Vector3.zero;
		source.AddComponent( typeof(AudioSource) );

		source.audio.clip			= GetAudioClip_( _audioID );
		if( null == source.audio.clip ) {
			Log.OutputError( "AudioPlayerScript :: Load Failed : " +_audioID );
			Object.Destroy( source );
			return;
		}
		source.audio.playOnAwake	= false;
		source.audio.volume			= 1.0f;

		AudioElementScript element	= source.AddComponent<AudioElementScript>();
		// The original's handle is stored, but originals are looked up only by audioID through
		// GetSource_.
		element.audioInstanceID		= source.GetInstanceID();
		element.audioID				= _audioID;
		element.cashedAudioLength	= source.audio.clip.length;

		dicOriginalAudioElement_.Add( _audioID, element );
	}
	
	private AudioElementScript GetSource_( AppReference.eAudioID _audioID ) {
		AudioElementScript val	= null;
		dicOriginalAudioElement_.TryGetValue( _audioID, out val );
		return val;
	}
	
	/// <summary>
	/// Returns null when no original exists for the ID, for example when its clip failed to load,
	/// and each Play overload then gives up.
	/// </summary>
	private AudioElementScript AddClone_( AppReference.eAudioID _audioID ) {
		AudioElementScript	source	= GetSource_( _audioID );
		if( null == source ) {
			return null;
		}
		if( source ) {
			GameObject	clone		= Instantiate( source.gameObject ) as GameObject;
			clone.transform.parent	= thisTransform;
			
			AudioElementScript cloneElement	= clone.GetComponent<AudioElementScript>();
			// Initialize gives the clone its own instance ID as handle and dictionary key, so
			// every clone of the same sound is addressed separately.
			cloneElement.Initialize( _audioID, clone.GetInstanceID() );
			dicCloneAudioElement_.Add( cloneElement.audioInstanceID, cloneElement );
			return cloneElement;
		}
		return null;
	}
	
	/*-- Code --*/
	
	// 外部Audio(AudioPlayerScriptで静的に管理できていないAudio)を再生するための関数１
	// ファイルパスがわかっている時は必ずこちらの関数を使う
	public int AddAudio( string _path ) {
		// Loads a clip by Resources path into a stopped element registered like a clone under
		// OutsideSource. The returned handle is played with PlayAudio(int), and because no expiry
		// listener is attached, the element stays until it is removed. When the path yields no
		// AudioClip, the object is destroyed and EXCEPTION_VALUE is returned.
		GameObject	source		= new GameObject();
		source.AddComponent<AudioSource>();
		source.audio.clip	= Resources.Load( _path ) as AudioClip;
		if( null == source.audio.clip ) {
			Log.OutputWarning( "AudioPlayerScript :: AddAudio : Can not found " +_path );
			Object.Destroy( source );
			return AppReference.EXCEPTION_VALUE;
		}
		source.transform.parent		= thisTransform;
		source.transform.position	= Vector3.zero;
		source.audio.playOnAwake	= false;
		source.audio.volume			= 1.0f;

		AudioElementScript	element			= source.AddComponent<AudioElementScript>();
		element.Initialize( AppReference.eAudioID.OutsideSource, source.GetInstanceID() );
		element.cashedAudioLength	= source.audio.clip.length;
		dicCloneAudioElement_.Add( element.audioInstanceID, element );
		
		return element.audioInstanceID;
	}
	
	/// <summary>
	/// Still true for a handle queued by RemoveAudio, until the next LateUpdate destroys it.
	/// </summary>
	public bool IsExisting( int _targetAudioInstanceID ) {
		AudioElementScript targetElement	= null;
		if( dicCloneAudioElement_.TryGetValue( _targetAudioInstanceID, out targetElement ) ) {
			return true;
		}
		return false;
	}
	
	public bool IsPlaying( int _targetAudioInstanceID ) {
		AudioElementScript targetElement	= null;
		if( dicCloneAudioElement_.TryGetValue( _targetAudioInstanceID, out targetElement ) ) {
			return targetElement.audio.isPlaying;
		}
		return false;
	}
	
	public float GetCurrentTime( int _targetAudioInstanceID ) {
		AudioElementScript targetElement	= null;
		if( dicCloneAudioElement_.TryGetValue( _targetAudioInstanceID, out targetElement ) ) {
			return targetElement.audio.time;
		}
		return 0f;
	}
	
	public float GetTimeLength( int _targetAudioInstanceID ) {
		AudioElementScript targetElement	= null;
		if( dicCloneAudioElement_.TryGetValue( _targetAudioInstanceID, out targetElement ) ) {
			return targetElement.audio.clip.length;
		}
		return 0f;
	}
	
	/// <summary>
	/// True when the clip is no longer than _timeLength: a 2.0 s clip gives true for 2.0 and false
	/// for 1.9. An unknown handle gives false.
	/// </summary>
	public bool LongerThanAudioTimeLength( int _targetAudioInstanceID, float _timeLength ) {
		AudioElementScript targetElement	= null;
		if( dicCloneAudioElement_.TryGetValue( _targetAudioInstanceID, out targetElement ) ) {
			return targetElement.audio.clip.length <= _timeLength;
		}
		return false;
	}
	
	public void PauseAudio( int _targetAudioInstanceID ) {
		AudioElementScript targetElement	= null;
		if( dicCloneAudioElement_.TryGetValue( _targetAudioInstanceID, out targetElement ) ) {
			targetElement.audio.Pause();
		}
	}
	
	public void ResumeAudio( int _targetAudioInstanceID ) {
		AudioElementScript targetElement	= null;
		if( dicCloneAudioElement_.TryGetValue( _targetAudioInstanceID, out targetElement ) ) {
			targetElement.audio.Play();
		}
	}
	
	public void StopAudio( int _targetAudioInstanceID ) {
		AudioElementScript targetElement	= null;
		if( dicCloneAudioElement_.TryGetValue( _targetAudioInstanceID, out targetElement ) ) {
			targetElement.audio.Stop();
		}
	}
	
	/// <summary>
	/// Clamps like the volume properties, and unknown handles are ignored.
	/// </summary>
	public void SetAudioVolume( int _targetAudioInstanceID, float _volume ) {
		AudioElementScript targetElement	= null;
		if( dicCloneAudioElement_.TryGetValue( _targetAudioInstanceID, out targetElement ) ) {
			if( maxVolume < _volume ) {
				_volume	= maxVolume;
			}
			if( minVolume > _volume ) {
				_volume	= minVolume;
			}
			targetElement.audio.volume	= _volume;
		}
	}
	
	/// <summary>
	/// Only queues the handle, so the sound keeps playing until LateUpdate. Handles not in the
	/// clone dictionary are ignored, so originals cannot be removed this way.
	/// </summary>
	public void RemoveAudio( int _targetAudioInstanceID ) {
		AudioElementScript targetElement	= null;
		if( dicCloneAudioElement_.TryGetValue( _targetAudioInstanceID, out targetElement ) ) {
			listResignReservedCloneObject_.Add( _targetAudioInstanceID );
		}
	}
	
	/// <summary>
	/// Queues every clone, including looping ones and those added by AddAudio.
	/// </summary>
	public void RemoveAllAudio() {
		foreach( KeyValuePair < int, AudioElementScript > cloneElement in dicCloneAudioElement_ ) {
			listResignReservedCloneObject_.Add( cloneElement.Key );
		}
	}
	
	// 再生のみ。2D用サウンド向け。
	public void PlayAudioOneShot( AppReference.eAudioID _audioID ) {
		// Uses the stored effect volume.
		PlayAudioOneShot( _audioID, volumeEffectSound_ );
	}

	// 再生のみ。2D用サウンド向け。
	public void PlayAudioOneShot( AppReference.eAudioID _audioID, float _volume ) {
		// Returns silently when the ID has no original.
		AudioElementScript targetElement	= AddClone_( _audioID );
		
		if( targetElement == null ) {
			return;
		}
		targetElement.audio.loop	= false;
		
		if( maxVolume < _volume ) {
			_volume	= maxVolume;
		}
		if( minVolume > _volume ) {
			_volume	= minVolume;
		}
		
		targetElement.audio.volume	= _volume;
		targetElement.audio.playOnAwake	= true;
		targetElement.audio.Play();
		// With the listener set and looping off, Update on the clone counts lifeTime down from the
		// clip length and then queues the clone through RemoveAudio. One-shot clones therefore
		// clean themselves up.
		targetElement.removeTimingListener	= RemoveAudio;
		targetElement.lifeTime				= targetElement.cashedAudioLength;
		targetElement.bLoop					= false;
	}
	
	/// <summary>
	/// The clone gets no expiry listener, so the caller owns the returned handle and must remove
	/// it. For an ID without an original, the handle is EXCEPTION_VALUE.
	/// </summary>
	public void PlayAudio( AppReference.eAudioID _audioID, out int _audioInstanceID ) {
		PlayAudio( _audioID, false, volumeDefault, out _audioInstanceID );
	}
	
	public void PlayAudio( AppReference.eAudioID _audioID, bool _bLoop, float _volume, out int _audioInstanceID ) {
		AudioElementScript targetElement			= AddClone_( _audioID );
		if( targetElement == null ) {
			_audioInstanceID	= AppReference.EXCEPTION_VALUE;
			return;
		}
		targetElement.audio.loop	= _bLoop;

		if( maxVolume < _volume ) {
			_volume	= maxVolume;
		}
		if( minVolume > _volume ) {
			_volume	= minVolume;
		}
		
		targetElement.audio.volume	= _volume;
		targetElement.audio.playOnAwake	= true;
		targetElement.audio.Play();
		targetElement.lifeTime			= targetElement.cashedAudioLength;
		targetElement.bLoop				= _bLoop;
		
		_audioInstanceID				= targetElement.audioInstanceID;
	}
	
	/// <summary>
	/// Replays an existing clone or outside source by handle, and does nothing for an unknown
	/// handle.
	/// </summary>
	public void PlayAudio( int _targetAudioInstanceID ) {
		PlayAudio( _targetAudioInstanceID, false, volumeDefault_ );
	}
	
	public void PlayAudio( int _targetAudioInstanceID, bool _bLoop, float _volume ) {
		AudioElementScript targetElement	= null;
		if( dicCloneAudioElement_.TryGetValue( _targetAudioInstanceID, out targetElement ) ) {
			targetElement.audio.loop		= _bLoop;
			
			if( maxVolume < _volume ) {
				_volume	= maxVolume;
			}
			if( minVolume > _volume ) {
				_volume	= minVolume;
			}
			
			targetElement.audio.volume		= _volume;
			targetElement.audio.Play();
			// Resetting lifeTime gives a one-shot clone that is still counting down its full clip
			// length again. Elements without a listener never count down.
			targetElement.lifeTime			= targetElement.cashedAudioLength;
			targetElement.bLoop				= _bLoop;
		}
	}
}
