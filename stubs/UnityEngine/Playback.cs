// Stand-in for the Unity engine's timed playback: AudioSource (sound time runs with real time and
// stops at the clip's end unless it loops), Animation (clips with events sent by SendMessage),
// Animator (plays the clip named like the state) and ParticleSystem (plays for its duration, and
// from the start when it comes alive if playOnAwake is set). Nothing is heard or drawn; only the
// state and the timing are kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip clip_;
		[SerializeField] private float volume_ = 1.0f;
		[SerializeField] private bool loop_ = false;
		[SerializeField] private bool playOnAwake_ = true;
		private bool playing_ = false;
		private bool paused_ = false;
		private float time_ = 0.0f;

		public AudioClip clip { get { return clip_; } set { clip_ = value; } }
		public float volume { get { return volume_; } set { volume_ = Math.Max( 0.0f, Math.Min( 1.0f, value ) ); } }
		public bool loop { get { return loop_; } set { loop_ = value; } }
		public bool playOnAwake { get { return playOnAwake_; } set { playOnAwake_ = value; } }
		public bool isPlaying { get { return playing_; } }
		public float time { get { return time_; } }

		/// <summary>
		/// Starts from the beginning, or goes on from where Pause left it.
		/// </summary>
		public void Play()
		{
			if( null == clip_ ) return;
			if( !paused_ ) time_ = 0.0f;
			paused_ = false;
			playing_ = true;
		}

		public void Pause()
		{
			if( !playing_ ) return;
			playing_ = false;
			paused_ = true;
		}

		public void Stop()
		{
			playing_ = false;
			paused_ = false;
			time_ = 0.0f;
		}

		internal override void OnRunningChanged( bool _running )
		{
			if( _running && playOnAwake_ && !playing_ ) Play();
			if( !_running ) Stop();
		}

		internal override void Tick( float _deltaTime, float _unscaledDeltaTime )
		{
			if( !playing_ || !enabled || null == clip_ ) return;
			time_ += _unscaledDeltaTime;
			if( time_ < clip_.length ) return;
			if( loop_ && 0.0f < clip_.length ) time_ %= clip_.length;
			else Stop();
		}
	}

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length = 1.0f;
		internal List<AnimationEvent> events_ = new List<AnimationEvent>();

		public void AddEvent( AnimationEvent _event )
		{
			events_.Add( _event );
		}
	}

	public struct AnimationInfo
	{
		public AnimationClip clip;
	}

	public sealed class AnimationState
	{
		public float speed = 1.0f;
		internal float time_ = 0.0f;
		internal AnimationClip clip_;
		internal bool playing_ = false;
	}

	public class Animation : Behaviour
	{
		[SerializeField] private AnimationClip clip_;
		[SerializeField] private List<AnimationClip> clips_ = new List<AnimationClip>();
		private Dictionary<string, AnimationState> states_;

		/// <summary>
		/// The default clip, played by Play().
		/// </summary>
		public AnimationClip clip { get { return clip_; } set { clip_ = value; } }

		public void AddClip( AnimationClip _clip, string _newName )
		{
			_clip.name = _newName;
			clips_.Add( _clip );
			if( null == clip_ ) clip_ = _clip;
			states_ = null;
		}

		private Dictionary<string, AnimationState> states
		{
			get
			{
				if( null != states_ ) return states_;
				states_ = new Dictionary<string, AnimationState>();
				foreach( AnimationClip each in clips_ )
				{
					AnimationState state = new AnimationState();
					state.clip_ = each;
					states_[ each.name ] = state;
				}
				return states_;
			}
		}

		public AnimationState this[ string _name ]
		{
			get
			{
				AnimationState state;
				return states.TryGetValue( _name, out state ) ? state : null;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach( AnimationState state in states.Values ) if( state.playing_ ) return true;
				return false;
			}
		}

		public bool Play()
		{
			return null != clip_ && Play( clip_.name );
		}

		/// <summary>
		/// Stops the other clips; a clip that is already playing goes on without rewinding.
		/// </summary>
		public bool Play( string _animation )
		{
			AnimationState target = this[ _animation ];
			if( null == target ) return false;
			foreach( AnimationState state in states.Values )
			{
				if( state != target ) { state.playing_ = false; state.time_ = 0.0f; }
			}
			target.playing_ = true;
			return true;
		}

		public void Stop()
		{
			foreach( AnimationState state in states.Values ) { state.playing_ = false; state.time_ = 0.0f; }
		}

		internal override void Tick( float _deltaTime, float _unscaledDeltaTime )
		{
			if( !enabled ) return;
			foreach( AnimationState state in new List<AnimationState>( states.Values ) )
			{
				if( !state.playing_ ) continue;
				float from = state.time_;
				float to = from + _deltaTime * state.speed;
				bool ended = to >= state.clip_.length;
				state.time_ = ended ? state.clip_.length : to;
				if( to == from ) continue;
				foreach( AnimationEvent each in state.clip_.events_.ToArray() )
				{
					if( each.time >= from && ( each.time < to || ( ended && each.time <= state.clip_.length ) ) )
					{
						gameObject.SendMessage( each.functionName, null, SendMessageOptions.RequireReceiver );
					}
				}
				if( ended && state.playing_ && state.time_ >= state.clip_.length )
				{
					state.playing_ = false;
					state.time_ = 0.0f;
				}
			}
		}
	}

	public class Animator : Behaviour
	{
		/// <summary>
		/// The clips of the controller; a state plays the clip of the same name.
		/// </summary>
		public AnimationClip[] animationClips = new AnimationClip[0];
		public float speed = 1.0f;
		private AnimationClip current_;
		private float time_;

		public static int StringToHash( string _name )
		{
			unchecked
			{
				int hash = (int)2166136261;
				foreach( char c in _name ) hash = ( hash ^ c ) * 16777619;
				return hash;
			}
		}

		public void Play( int _stateNameHash )
		{
			current_ = null;
			time_ = 0.0f;
			foreach( AnimationClip each in animationClips )
			{
				if( StringToHash( each.name ) == _stateNameHash ) { current_ = each; break; }
			}
		}

		/// <summary>
		/// The clip playing on the layer, or nothing once it has ended.
		/// </summary>
		public AnimationInfo[] GetCurrentAnimationClipState( int _layerIndex )
		{
			if( null == current_ ) return new AnimationInfo[0];
			AnimationInfo info = new AnimationInfo();
			info.clip = current_;
			return new AnimationInfo[] { info };
		}

		internal override void Tick( float _deltaTime, float _unscaledDeltaTime )
		{
			if( !enabled || null == current_ ) return;
			time_ += _deltaTime * speed;
			if( time_ >= current_.length ) current_ = null;
		}
	}

	public class ParticleSystem : Component
	{
		private enum eState { stopped, playing, paused }

		[SerializeField] private float duration_ = 1.0f;
		[SerializeField] private float playbackSpeed_ = 1.0f;
		public bool loop = false;
		public bool playOnAwake = false;
		private eState state_ = eState.stopped;
		private float time_ = 0.0f;

		public float duration { get { return duration_; } set { duration_ = value; } }
		public float playbackSpeed { get { return playbackSpeed_; } set { playbackSpeed_ = value; } }
		public bool isPlaying { get { return eState.playing == state_; } }

		/// <summary>
		/// Particles stay alive while the system plays or is paused.
		/// </summary>
		public bool IsAlive()
		{
			foreach( ParticleSystem system in GetComponentsInChildren<ParticleSystem>() )
			{
				if( eState.stopped != system.state_ ) return true;
			}
			return eState.stopped != state_;
		}

		public void Play()
		{
			foreach( ParticleSystem system in Family_() )
			{
				if( eState.paused != system.state_ ) system.time_ = 0.0f;
				system.state_ = eState.playing;
			}
		}

		public void Pause()
		{
			foreach( ParticleSystem system in Family_() )
			{
				if( eState.playing == system.state_ ) system.state_ = eState.paused;
			}
		}

		public void Stop()
		{
			// Stopped systems count as dead at once, so IsAlive turns false right away; in Unity
			// the particles already emitted live out their lifetime first.
			foreach( ParticleSystem system in Family_() ) system.state_ = eState.stopped;
		}

		public void Clear()
		{
			foreach( ParticleSystem system in Family_() ) system.time_ = 0.0f;
		}

		private IEnumerable<ParticleSystem> Family_()
		{
			yield return this;
			foreach( ParticleSystem system in GetComponentsInChildren<ParticleSystem>() )
			{
				if( system != this ) yield return system;
			}
		}

		internal override void OnRunningChanged( bool _running )
		{
			if( _running && playOnAwake ) Play();
		}

		internal override void Tick( float _deltaTime, float _unscaledDeltaTime )
		{
			if( eState.playing != state_ ) return;
			time_ += _deltaTime * playbackSpeed_;
			if( time_ < duration_ ) return;
			if( loop && 0.0f < duration_ ) time_ %= duration_;
			else state_ = eState.stopped;
		}
	}
}
