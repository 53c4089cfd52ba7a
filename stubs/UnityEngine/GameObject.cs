// Stand-in for the Unity engine (UnityEngine.GameObject): a named object with a transform, an
// active flag, a layer and components, and SendMessage to the scripts on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components_ = new List<Component>();
		[NonSerialized] internal bool keptOnLoad_ = false;
		[NonSerialized] private bool activeSelf_ = true;
		[NonSerialized] private Transform transform_;

		public int layer;

		public GameObject() : this( "New Game Object" ) {}

		public GameObject( string _name )
		{
			name = _name;
			transform_ = new Transform();
			transform_.gameObject_ = this;
			components_.Add( transform_ );
			Engine.objects_.Add( this );
		}

		public Transform transform { get { return transform_; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelf_; } }

		public bool activeInHierarchy
		{
			get
			{
				for( Transform t = transform_; null != (object)t; t = t.parent_ )
				{
					if( !t.gameObject_.activeSelf_ ) return false;
				}
				return true;
			}
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public void SetActive( bool _value )
		{
			if( activeSelf_ == _value ) return;
			bool wasActive = activeInHierarchy;
			activeSelf_ = _value;
			bool isActive = activeInHierarchy;
			if( wasActive == isActive ) return;
			Engine.ActivationChanged( this, isActive );
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent( typeof( T ) );
		}

		public Component AddComponent( Type _componentType )
		{
			Component component = (Component)Activator.CreateInstance( _componentType, true );
			component.gameObject_ = this;
			components_.Add( component );
			Engine.ComponentAdded( component );
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			return GetComponent( typeof( T ) ) as T;
		}

		public Component GetComponent( Type _type )
		{
			foreach( Component component in components_ )
			{
				if( !component.destroyed_ && _type.IsInstanceOfType( component ) ) return component;
			}
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			List<T> found = new List<T>();
			foreach( Component component in components_ )
			{
				T match = component as T;
				if( !component.destroyed_ && null != match ) found.Add( match );
			}
			return found.ToArray();
		}

		/// <summary>
		/// Components of this object and its children that are active, this object first.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> found = new List<T>();
			CollectInChildren_( transform_, found );
			return found.ToArray();
		}

		private static void CollectInChildren_<T>( Transform _transform, List<T> _found ) where T : class
		{
			if( !_transform.gameObject.activeInHierarchy ) return;
			_found.AddRange( _transform.gameObject.GetComponents<T>() );
			for( int i = 0; i < _transform.childCount; ++i )
			{
				CollectInChildren_( _transform.GetChild( i ), _found );
			}
		}

		/// <summary>
		/// Calls the named method, public or not, on every script of this object. A method with one
		/// parameter gets the value (a text value is converted to the parameter's type), one with
		/// none is called without it.
		/// </summary>
		public void SendMessage( string _methodName, object _value, SendMessageOptions _options )
		{
			bool received = false;
			foreach( Component component in components_.ToArray() )
			{
				if( component.destroyed_ || !( component is MonoBehaviour ) ) continue;
				MethodInfo method = Engine.FindMessageMethod( component.GetType(), _methodName );
				if( null == method ) continue;
				received = true;
				ParameterInfo[] parameters = method.GetParameters();
				object[] arguments = new object[ parameters.Length ];
				if( 1 == parameters.Length ) arguments[0] = ConvertArgument_( _value, parameters[0].ParameterType );
				Engine.Call( component, method, arguments );
			}
			if( !received && SendMessageOptions.RequireReceiver == _options )
			{
				Debug.LogError( "SendMessage " + _methodName + " has no receiver! (" + name + ")" );
			}
		}

		/// <summary>
		/// Unity passes the value to the receiving method unchanged, while this stub parses a text
		/// value into the parameter's type: an enum by member name, any other type through Convert
		/// with the invariant culture.
		/// </summary>
		private static object ConvertArgument_( object _value, Type _type )
		{
			string text = _value as string;
			if( null == text || typeof( string ) == _type || typeof( object ) == _type ) return _value;
			if( _type.IsEnum ) return Enum.Parse( _type, text );
			return Convert.ChangeType( text, _type, CultureInfo.InvariantCulture );
		}
	}
}
