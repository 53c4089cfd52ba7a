// Stand-in for the Unity engine (Component, Behaviour, Transform): parts attached to a
// GameObject, the enabled flag, and a transform hierarchy with positions that add up from the
// parents (rotation and scale do not move children here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject gameObject_;
		[NonSerialized] internal bool awoken_ = false;

		public GameObject gameObject { get { return gameObject_; } }

		public Transform transform { get { return gameObject_.transform; } }

		public override string name
		{
			get { return gameObject_.name; }
			set { gameObject_.name = value; }
		}

		public AudioSource audio { get { return gameObject_.GetComponent<AudioSource>(); } }

		public T GetComponent<T>() where T : class
		{
			return gameObject_.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : class
		{
			return gameObject_.GetComponentsInChildren<T>();
		}

		/// <summary>
		/// The engine's per-frame work for a built-in component (sound, animation, particles).
		/// </summary>
		internal virtual void Tick( float _deltaTime, float _unscaledDeltaTime ) {}

		/// <summary>
		/// Called when the component starts or stops running (Awake/OnEnable, OnDisable).
		/// </summary>
		internal virtual void OnRunningChanged( bool _running ) {}
	}

	public class Behaviour : Component
	{
		[SerializeField] private bool enabled_ = true;
		[NonSerialized] internal bool running_ = false;

		public bool enabled
		{
			get { return enabled_; }
			set
			{
				if( enabled_ == value ) return;
				enabled_ = value;
				Engine.EnabledChanged( this );
			}
		}
	}

	public class Transform : Component
	{
		[NonSerialized] internal Transform parent_;
		[NonSerialized] internal List<Transform> children_ = new List<Transform>();
		[SerializeField] private Vector3 localPosition_ = Vector3.zero;
		[SerializeField] private Quaternion localRotation_ = Quaternion.identity;
		[SerializeField] private Vector3 localScale_ = Vector3.one;

		/// <summary>
		/// Setting the parent keeps the world position, as in Unity.
		/// </summary>
		public Transform parent
		{
			get { return parent_; }
			set
			{
				Vector3 world = position;
				if( null != (object)parent_ ) parent_.children_.Remove( this );
				parent_ = value;
				if( null != (object)parent_ ) parent_.children_.Add( this );
				position = world;
			}
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while( null != (object)t.parent_ ) t = t.parent_;
				return t;
			}
		}

		public int childCount { get { return children_.Count; } }

		public Transform GetChild( int _index )
		{
			return children_[ _index ];
		}

		public Vector3 localPosition
		{
			get { return localPosition_; }
			set { localPosition_ = value; }
		}

		public Vector3 position
		{
			get { return null == (object)parent_ ? localPosition_ : parent_.position + localPosition_; }
			set { localPosition_ = null == (object)parent_ ? value : value - parent_.position; }
		}

		public Quaternion localRotation
		{
			get { return localRotation_; }
			set { localRotation_ = value; }
		}

		public Quaternion rotation
		{
			get { return null == (object)parent_ ? localRotation_ : parent_.rotation * localRotation_; }
			set { localRotation_ = null == (object)parent_ ? value : Quaternion.Euler( value.eulerAngles - parent_.rotation.eulerAngles ); }
		}

		public Vector3 localScale
		{
			get { return localScale_; }
			set { localScale_ = value; }
		}

		public void Rotate( Vector3 _eulerAngles )
		{
			localRotation_ = localRotation_ * Quaternion.Euler( _eulerAngles.x, _eulerAngles.y, _eulerAngles.z );
		}
	}
}
