// Stand-in for the Unity engine (UnityEngine.Object): the base of every engine object, with
// Unity's "destroyed equals null" rule, lookups over live objects, Destroy and Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int nextInstanceID_ = 0;

		[NonSerialized] private int instanceID_;
		[NonSerialized] private string name_ = string.Empty;
		[NonSerialized] internal bool destroyed_ = false;

		public Object()
		{
			instanceID_ = --nextInstanceID_;
		}

		public virtual string name
		{
			get { return name_; }
			set { name_ = value; }
		}

		public int GetInstanceID()
		{
			return instanceID_;
		}

		private static bool IsNull_( Object _value )
		{
			return ReferenceEquals( _value, null ) || _value.destroyed_;
		}

		public static bool operator ==( Object _x, Object _y )
		{
			bool xNull = IsNull_( _x );
			bool yNull = IsNull_( _y );
			if( xNull || yNull ) return xNull == yNull;
			return ReferenceEquals( _x, _y );
		}

		public static bool operator !=( Object _x, Object _y )
		{
			return !( _x == _y );
		}

		public static implicit operator bool( Object _exists )
		{
			return !IsNull_( _exists );
		}

		public override bool Equals( object _other )
		{
			Object other = _other as Object;
			if( null == _other ) return IsNull_( this );
			if( ReferenceEquals( other, null ) ) return false;
			return this == other;
		}

		public override int GetHashCode()
		{
			return instanceID_;
		}

		/// <summary>
		/// The object goes at the end of the frame, as in Unity: OnDisable and OnDestroy run then.
		/// </summary>
		public static void Destroy( Object _obj )
		{
			if( IsNull_( _obj ) ) return;
			Engine.ScheduleDestroy( _obj );
		}

		/// <summary>
		/// Keeps the root object of the target through level loads.
		/// </summary>
		public static void DontDestroyOnLoad( Object _target )
		{
			GameObject target = _target as GameObject;
			if( _target is Component ) target = ( (Component)_target ).gameObject;
			if( null == target ) return;
			target.transform.root.gameObject.keptOnLoad_ = true;
		}

		public static Object Instantiate( Object _original )
		{
			return Engine.Clone( _original, null, Quaternion.identity );
		}

		public static Object Instantiate( Object _original, Vector3 _position, Quaternion _rotation )
		{
			return Engine.Clone( _original, _position, _rotation );
		}

		public static Object FindObjectOfType( Type _type )
		{
			Object[] found = FindObjectsOfType( _type );
			return 0 < found.Length ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectOfType( typeof( T ) ) as T;
		}

		/// <summary>
		/// Only objects active in the hierarchy are found, as in Unity.
		/// </summary>
		public static Object[] FindObjectsOfType( Type _type )
		{
			List<Object> found = new List<Object>();
			foreach( GameObject go in Engine.objects_ )
			{
				if( go.destroyed_ || !go.activeInHierarchy ) continue;
				if( _type.IsInstanceOfType( go ) ) found.Add( go );
				foreach( Component component in go.components_ )
				{
					if( !component.destroyed_ && _type.IsInstanceOfType( component ) ) found.Add( component );
				}
			}
			return found.ToArray();
		}
	}

	[AttributeUsage( AttributeTargets.Field )]
	public sealed class SerializeField : Attribute {}

	[AttributeUsage( AttributeTargets.Field )]
	public sealed class HideInInspector : Attribute {}
}
