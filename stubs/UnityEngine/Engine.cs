// Stand-in for the Unity engine's player loop. Not part of Unity's API: it is what the host
// program drives. It keeps the live objects, runs frames of simulated time (FixedUpdate every
// 0.02 s of scaled time, then Update, invokes, coroutines, LateUpdate), destroys objects at the
// end of the frame, loads levels through the scene builders the host registers, and clones
// objects for Instantiate. Script methods are found by name, public or not, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Length of one frame of real time. FixedUpdate runs every 0.02 s of scaled time.
		/// </summary>
		public const float frameTime = 0.02f;
		public const float fixedDeltaTime = 0.02f;

		private sealed class InvokeEntry
		{
			public MonoBehaviour target;
			public string methodName;
			public double fireTime;
			public double repeatRate;
		}

		private sealed class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public object wait;
			public int waitFrame;
			public double waitUntil;
			public Coroutine handle = new Coroutine();
		}

		internal static List<GameObject> objects_ = new List<GameObject>();
		private static List<Object> pendingDestroy_ = new List<Object>();
		private static List<InvokeEntry> invokes_ = new List<InvokeEntry>();
		private static List<Routine> routines_ = new List<Routine>();
		private static Dictionary<string, Action> levels_ = new Dictionary<string, Action>();
		private static Dictionary<string, MethodInfo> methods_ = new Dictionary<string, MethodInfo>();
		private static int suspendDepth_ = 0;
		private static List<Component> suspendedStarts_ = new List<Component>();
		private static string pendingLevel_;
		private static AsyncOperation pendingLevelOperation_;

		internal static double time_ = 0.0;
		internal static double fixedTime_ = 0.0;
		internal static double fixedAccumulator_ = 0.0;
		internal static float deltaTime_ = 0.0f;
		internal static float timeScale_ = 1.0f;
		internal static bool inFixedStep_ = false;
		internal static int frameCount_ = 0;

		/// <summary>
		/// Set by Application.Quit; the host ends its run.
		/// </summary>
		public static bool quitRequested { get; private set; }

		/// <summary>
		/// Exceptions thrown by scripts, logged and counted as Unity logs them.
		/// </summary>
		public static int exceptionCount { get; private set; }

		public static string loadedLevelName { get; private set; }

		/// <summary>
		/// Forgets every object and all engine state, as a new launch of the player.
		/// </summary>
		public static void Reset()
		{
			objects_ = new List<GameObject>();
			pendingDestroy_.Clear();
			invokes_.Clear();
			routines_.Clear();
			levels_.Clear();
			suspendDepth_ = 0;
			suspendedStarts_.Clear();
			pendingLevel_ = null;
			pendingLevelOperation_ = null;
			time_ = fixedTime_ = fixedAccumulator_ = 0.0;
			deltaTime_ = 0.0f;
			timeScale_ = 1.0f;
			frameCount_ = 0;
			quitRequested = false;
			exceptionCount = 0;
			Handheld.vibrationCount = 0;
			loadedLevelName = string.Empty;
			Input.Clear();
			Resources.Clear();
			PlayerPrefs.Reload();
		}

		/// <summary>
		/// A scene builder: creates the objects of the level named like that.
		/// </summary>
		public static void RegisterLevel( string _name, Action _builder )
		{
			levels_[ _name ] = _builder;
		}

		/// <summary>
		/// Runs frames until that much real time has passed or the application quits.
		/// </summary>
		public static void Run( float _seconds )
		{
			int frames = (int)Math.Round( _seconds / frameTime );
			for( int i = 0; i < frames && !quitRequested; ++i ) Step();
		}

		/// <summary>
		/// One frame.
		/// </summary>
		public static void Step()
		{
			double scaledDelta = (double)frameTime * timeScale_;
			RunStarts_();
			time_ += scaledDelta;
			fixedAccumulator_ += scaledDelta;
			while( fixedAccumulator_ >= fixedDeltaTime - 1e-9 )
			{
				fixedAccumulator_ -= fixedDeltaTime;
				fixedTime_ += fixedDeltaTime;
				inFixedStep_ = true;
				deltaTime_ = fixedDeltaTime;
				ForEachScript_( 1 );
				ResumeRoutines_( true );
				inFixedStep_ = false;
				RunStarts_();
			}
			deltaTime_ = (float)scaledDelta;
			foreach( GameObject go in objects_.ToArray() )
			{
				if( go.destroyed_ || !go.activeInHierarchy ) continue;
				foreach( Component component in go.components_.ToArray() )
				{
					if( !component.destroyed_ ) component.Tick( deltaTime_, frameTime );
				}
			}
			RunStarts_();
			ForEachScript_( 0 );
			RunInvokes_();
			ResumeRoutines_( false );
			ForEachScript_( 2 );
			EndOfFrame_();
			// Changed saved values are written to the file at the end of every frame here; Unity
			// writes PlayerPrefs to disk only when Save is called or the application quits.
			PlayerPrefs.Save();
			++frameCount_;
		}

		private static void ForEachScript_( int _phase )
		{
			foreach( GameObject go in objects_.ToArray() )
			{
				if( go.destroyed_ || !go.activeInHierarchy ) continue;
				foreach( Component component in go.components_.ToArray() )
				{
					MonoBehaviour script = component as MonoBehaviour;
					if( null == (object)script || script.destroyed_ || !script.running_ || !script.started_ ) continue;
					Action action = 0 == _phase ? script.update_ : 1 == _phase ? script.fixedUpdate_ : script.lateUpdate_;
					if( null == action ) continue;
					try { action(); }
					catch( Exception e ) { LogException_( e ); }
				}
			}
		}

		private static void RunStarts_()
		{
			foreach( GameObject go in objects_.ToArray() )
			{
				if( go.destroyed_ || !go.activeInHierarchy ) continue;
				foreach( Component component in go.components_.ToArray() )
				{
					MonoBehaviour script = component as MonoBehaviour;
					if( null == (object)script || script.destroyed_ || !script.running_ || script.started_ ) continue;
					script.started_ = true;
					IEnumerator routine = CallByName_( script, "Start" ) as IEnumerator;
					if( null != routine ) StartRoutine( script, routine, null );
				}
			}
		}

		private static void EndOfFrame_()
		{
			while( 0 < pendingDestroy_.Count )
			{
				Object[] targets = pendingDestroy_.ToArray();
				pendingDestroy_.Clear();
				foreach( Object target in targets ) DestroyNow( target );
			}
			if( null != pendingLevel_ )
			{
				string level = pendingLevel_;
				AsyncOperation operation = pendingLevelOperation_;
				pendingLevel_ = null;
				LoadLevelNow( level );
				operation.isDone_ = true;
			}
		}

		//------------------------------------------------
		//	Levels.
		//------------------------------------------------

		internal static bool isLoadingLevel { get { return null != pendingLevel_; } }

		internal static AsyncOperation RequestLevel( string _name )
		{
			pendingLevel_ = _name;
			pendingLevelOperation_ = new AsyncOperation();
			return pendingLevelOperation_;
		}

		/// <summary>
		/// Destroys every root object not kept with DontDestroyOnLoad, then builds the level. Its
		/// objects wake once all of them exist, as a loaded scene does.
		/// </summary>
		internal static void LoadLevelNow( string _name )
		{
			foreach( GameObject go in objects_.ToArray() )
			{
				if( !go.destroyed_ && null == (object)go.transform.parent_ && !go.keptOnLoad_ ) DestroyNow( go );
			}
			Action builder;
			if( !levels_.TryGetValue( _name, out builder ) )
			{
				Debug.LogError( "Level '" + _name + "' couldn't be loaded because it has not been added to the build settings." );
				return;
			}
			loadedLevelName = _name;
			Suspend_();
			try { builder(); }
			finally { Resume_(); }
		}

		//------------------------------------------------
		//	Lifecycle.
		//------------------------------------------------

		private static void Suspend_()
		{
			++suspendDepth_;
		}

		private static void Resume_()
		{
			if( 0 < --suspendDepth_ ) return;
			Component[] waiting = suspendedStarts_.ToArray();
			suspendedStarts_.Clear();
			foreach( Component component in waiting )
			{
				if( !component.destroyed_ && component.gameObject_.activeInHierarchy ) StartRunning_( component );
			}
		}

		internal static void ComponentAdded( Component _component )
		{
			if( !_component.gameObject_.activeInHierarchy ) return;
			if( 0 < suspendDepth_ ) suspendedStarts_.Add( _component );
			else StartRunning_( _component );
		}

		internal static void ActivationChanged( GameObject _go, bool _active )
		{
			foreach( Component component in _go.components_.ToArray() )
			{
				if( component.destroyed_ ) continue;
				if( !_active ) StopRunning_( component );
				else if( 0 < suspendDepth_ ) suspendedStarts_.Add( component );
				else StartRunning_( component );
			}
			for( int i = 0; i < _go.transform.childCount; ++i )
			{
				GameObject child = _go.transform.GetChild( i ).gameObject;
				if( child.activeSelf ) ActivationChanged( child, _active );
			}
		}

		internal static void EnabledChanged( Behaviour _behaviour )
		{
			if( !_behaviour.gameObject_.activeInHierarchy ) return;
			if( _behaviour.enabled ) StartRunning_( _behaviour );
			else StopRunning_( _behaviour );
		}

		private static void StartRunning_( Component _component )
		{
			MonoBehaviour script = _component as MonoBehaviour;
			if( !_component.awoken_ )
			{
				_component.awoken_ = true;
				if( null != (object)script )
				{
					script.update_ = Bind_( script, "Update" );
					script.fixedUpdate_ = Bind_( script, "FixedUpdate" );
					script.lateUpdate_ = Bind_( script, "LateUpdate" );
					CallByName_( script, "Awake" );
				}
			}
			Behaviour behaviour = _component as Behaviour;
			if( null != (object)behaviour && ( !behaviour.enabled || behaviour.running_ ) ) return;
			if( _component.destroyed_ || !_component.gameObject_.activeInHierarchy ) return;
			if( null != (object)behaviour ) behaviour.running_ = true;
			if( null != (object)script ) CallByName_( script, "OnEnable" );
			_component.OnRunningChanged( true );
		}

		private static void StopRunning_( Component _component )
		{
			if( !_component.gameObject_.activeSelf || !_component.gameObject_.activeInHierarchy )
			{
				MonoBehaviour owner = _component as MonoBehaviour;
				if( null != (object)owner ) routines_.RemoveAll( r => ReferenceEquals( r.owner, owner ) );
			}
			Behaviour behaviour = _component as Behaviour;
			if( null != (object)behaviour )
			{
				if( !behaviour.running_ ) return;
				behaviour.running_ = false;
			}
			if( _component is MonoBehaviour ) CallByName_( _component, "OnDisable" );
			_component.OnRunningChanged( false );
		}

		internal static void ScheduleDestroy( Object _target )
		{
			if( !pendingDestroy_.Contains( _target ) ) pendingDestroy_.Add( _target );
		}

		/// <summary>
		/// Destroys an object at once: OnDisable, then OnDestroy for what had woken, children too.
		/// </summary>
		internal static void DestroyNow( Object _target )
		{
			if( _target.destroyed_ ) return;
			GameObject go = _target as GameObject;
			if( null == (object)go )
			{
				Component component = (Component)_target;
				// Destroying a Transform is quietly ignored in this stub; Unity refuses it too but
				// logs an error saying to destroy the GameObject instead.
				if( component is Transform ) return;
				StopRunning_( component );
				if( component.awoken_ && component is MonoBehaviour ) CallByName_( component, "OnDestroy" );
				ForgetScript_( component );
				component.destroyed_ = true;
				component.gameObject_.components_.Remove( component );
				return;
			}
			for( int i = go.transform.childCount - 1; 0 <= i; --i )
			{
				DestroyNow( go.transform.GetChild( i ).gameObject );
			}
			Component[] components = go.components_.ToArray();
			foreach( Component component in components ) StopRunning_( component );
			foreach( Component component in components )
			{
				if( component.awoken_ && component is MonoBehaviour ) CallByName_( component, "OnDestroy" );
			}
			foreach( Component component in components )
			{
				ForgetScript_( component );
				component.destroyed_ = true;
			}
			if( null != (object)go.transform.parent_ ) go.transform.parent = null;
			go.destroyed_ = true;
			objects_.Remove( go );
		}

		private static void ForgetScript_( Component _component )
		{
			routines_.RemoveAll( r => ReferenceEquals( r.owner, _component ) );
			invokes_.RemoveAll( e => ReferenceEquals( e.target, _component ) );
		}

		/// <summary>
		/// Application.Quit: every running script gets OnApplicationQuit, then the run ends.
		/// </summary>
		internal static void Quit()
		{
			foreach( GameObject go in objects_.ToArray() )
			{
				foreach( Component component in go.components_.ToArray() )
				{
					MonoBehaviour script = component as MonoBehaviour;
					if( null != (object)script && script.running_ ) CallByName_( script, "OnApplicationQuit" );
				}
			}
			// Objects are not destroyed on quit here, so scripts get no OnDisable or OnDestroy;
			// Unity sends both after OnApplicationQuit as the player shuts down.
			PlayerPrefs.Save();
			quitRequested = true;
		}

		//------------------------------------------------
		//	Methods found by name.
		//------------------------------------------------

		/// <summary>
		/// The nearest declaration of a method with that name and at most one parameter, public or
		/// not, from the script's own class up to MonoBehaviour.
		/// </summary>
		internal static MethodInfo FindMessageMethod( Type _type, string _name )
		{
			string key = _type.FullName + "::" + _name;
			MethodInfo found;
			if( methods_.TryGetValue( key, out found ) ) return found;
			for( Type t = _type; null != t && typeof( MonoBehaviour ) != t; t = t.BaseType )
			{
				foreach( MethodInfo method in t.GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
				{
					if( method.Name == _name && 1 >= method.GetParameters().Length ) { found = method; break; }
				}
				if( null != found ) break;
			}
			methods_[ key ] = found;
			return found;
		}

		private static Action Bind_( MonoBehaviour _script, string _name )
		{
			MethodInfo method = FindMessageMethod( _script.GetType(), _name );
			if( null == method || 0 != method.GetParameters().Length || typeof( void ) != method.ReturnType ) return null;
			return (Action)method.CreateDelegate( typeof( Action ), _script );
		}

		private static object CallByName_( Component _script, string _name )
		{
			MethodInfo method = FindMessageMethod( _script.GetType(), _name );
			if( null == method || 0 != method.GetParameters().Length ) return null;
			return Call( _script, method, new object[0] );
		}

		/// <summary>
		/// Calls a script method; an exception is logged, as Unity does, and the frame goes on.
		/// </summary>
		internal static object Call( object _target, MethodInfo _method, object[] _arguments )
		{
			try { return _method.Invoke( _target, _arguments ); }
			catch( TargetInvocationException e ) { LogException_( e.InnerException ); }
			catch( Exception e ) { LogException_( e ); }
			return null;
		}

		private static void LogException_( Exception _exception )
		{
			++exceptionCount;
			// Exceptions go to the log as errors here, with type, message and stack trace; Unity
			// logs an uncaught script exception under its own Exception log type.
			Debug.LogError( _exception.GetType().Name + ": " + _exception.Message + Environment.NewLine + _exception.StackTrace );
		}

		//------------------------------------------------
		//	Invoke and coroutines.
		//------------------------------------------------

		internal static void AddInvoke( MonoBehaviour _target, string _methodName, float _time, float _repeatRate )
		{
			InvokeEntry entry = new InvokeEntry();
			entry.target = _target;
			entry.methodName = _methodName;
			entry.fireTime = time_ + _time;
			entry.repeatRate = _repeatRate;
			invokes_.Add( entry );
		}

		private static void RunInvokes_()
		{
			foreach( InvokeEntry entry in invokes_.ToArray() )
			{
				if( entry.target.destroyed_ ) { invokes_.Remove( entry ); continue; }
				if( time_ + 1e-9 < entry.fireTime ) continue;
				if( 0.0 < entry.repeatRate ) entry.fireTime += entry.repeatRate;
				else invokes_.Remove( entry );
				CallByName_( entry.target, entry.methodName );
			}
		}

		internal static Coroutine StartRoutine( MonoBehaviour _owner, IEnumerator _enumerator, string _name )
		{
			if( !_owner.gameObject_.activeInHierarchy )
			{
				Debug.LogError( "Coroutine couldn't be started because the the game object '" + _owner.name + "' is inactive!" );
				return null;
			}
			Routine routine = new Routine();
			routine.owner = _owner;
			routine.name = _name;
			routine.stack.Push( _enumerator );
			routines_.Add( routine );
			Advance_( routine );
			return routine.handle;
		}

		internal static void StopRoutines( MonoBehaviour _owner, string _name )
		{
			routines_.RemoveAll( r => ReferenceEquals( r.owner, _owner ) && r.name == _name );
		}

		private static void Advance_( Routine _routine )
		{
			while( true )
			{
				IEnumerator top = _routine.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch( Exception e ) { LogException_( e ); moved = false; _routine.stack.Clear(); }
				if( !moved )
				{
					if( 0 < _routine.stack.Count ) _routine.stack.Pop();
					if( 0 == _routine.stack.Count )
					{
						_routine.handle.done_ = true;
						routines_.Remove( _routine );
						return;
					}
					continue;
				}
				IEnumerator nested = top.Current as IEnumerator;
				if( null != nested ) { _routine.stack.Push( nested ); continue; }
				_routine.wait = top.Current;
				_routine.waitFrame = frameCount_;
				WaitForSeconds seconds = _routine.wait as WaitForSeconds;
				if( null != seconds ) _routine.waitUntil = time_ + seconds.seconds_;
				return;
			}
		}

		private static void ResumeRoutines_( bool _fixedStep )
		{
			foreach( Routine routine in routines_.ToArray() )
			{
				if( !routines_.Contains( routine ) ) continue;
				object wait = routine.wait;
				bool ready;
				if( _fixedStep ) ready = wait is WaitForFixedUpdate;
				else if( wait is WaitForFixedUpdate ) ready = false;
				else if( wait is WaitForSeconds ) ready = time_ + 1e-9 >= routine.waitUntil;
				else if( wait is AsyncOperation ) ready = ( (AsyncOperation)wait ).isDone;
				else if( wait is Coroutine ) ready = ( (Coroutine)wait ).done_;
				else ready = routine.waitFrame < frameCount_;
				if( ready ) Advance_( routine );
			}
		}

		//------------------------------------------------
		//	Instantiate.
		//------------------------------------------------

		/// <summary>
		/// Clones a GameObject with its children and components, or the GameObject of a component
		/// and returns the clone's matching component. Serialized fields (public or
		/// SerializeField) are copied; references into the cloned hierarchy point at the clones.
		/// </summary>
		internal static Object Clone( Object _original, Vector3? _position, Quaternion _rotation )
		{
			GameObject source = _original as GameObject;
			if( _original is Component ) source = ( (Component)_original ).gameObject_;
			if( null == (object)source || _original.destroyed_ )
			{
				// A missing or destroyed original logs this message and gives null in this stub;
				// Unity's Instantiate throws an ArgumentException with the same message.
				Debug.LogError( "The Object you want to instantiate is null." );
				return null;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>( ReferenceEqualityComparer.Instance );
			GameObject clone;
			Suspend_();
			try
			{
				clone = CloneObjects_( source, null, map );
				clone.name = source.name + "(Clone)";
				foreach( KeyValuePair<Object, Object> pair in map )
				{
					if( pair.Key is Component ) CopyFields_( pair.Key, pair.Value, typeof( Component ), map );
				}
				if( _position.HasValue )
				{
					clone.transform.position = _position.Value;
					clone.transform.localRotation = _rotation;
				}
			}
			finally { Resume_(); }
			return _original is GameObject ? clone : map[ _original ];
		}

		private static GameObject CloneObjects_( GameObject _source, Transform _parent, Dictionary<Object, Object> _map )
		{
			GameObject go = new GameObject( _source.name );
			go.layer = _source.layer;
			if( !_source.activeSelf ) go.SetActive( false );
			if( null != (object)_parent )
			{
				go.transform.parent_ = _parent;
				_parent.children_.Add( go.transform );
			}
			_map[ _source ] = go;
			_map[ _source.transform ] = go.transform;
			foreach( Component component in _source.components_ )
			{
				if( component is Transform || component.destroyed_ ) continue;
				Component copy = (Component)Activator.CreateInstance( component.GetType(), true );
				copy.gameObject_ = go;
				go.components_.Add( copy );
				_map[ component ] = copy;
				ComponentAdded( copy );
			}
			for( int i = 0; i < _source.transform.childCount; ++i )
			{
				CloneObjects_( _source.transform.GetChild( i ).gameObject, go.transform, _map );
			}
			return go;
		}

		private static void CopyFields_( object _source, object _target, Type _stopAt, Dictionary<Object, Object> _map )
		{
			for( Type t = _source.GetType(); null != t && _stopAt != t && typeof( object ) != t; t = t.BaseType )
			{
				foreach( FieldInfo field in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
				{
					if( field.IsNotSerialized || field.IsInitOnly || typeof( Delegate ).IsAssignableFrom( field.FieldType ) ) continue;
					if( !field.IsPublic && null == field.GetCustomAttribute<SerializeField>() ) continue;
					if( !IsSerializable_( field.FieldType ) ) continue;
					field.SetValue( _target, CopyValue_( field.GetValue( _source ), _map ) );
				}
			}
		}

		private static bool IsSerializable_( Type _type )
		{
			if( _type.IsValueType || typeof( string ) == _type || typeof( Object ).IsAssignableFrom( _type ) ) return true;
			if( _type.IsArray ) return IsSerializable_( _type.GetElementType() );
			if( _type.IsGenericType && typeof( List<> ) == _type.GetGenericTypeDefinition() ) return IsSerializable_( _type.GetGenericArguments()[0] );
			return _type.IsClass && _type.IsSerializable && typeof( object ).Assembly != _type.Assembly;
		}

		private static object CopyValue_( object _value, Dictionary<Object, Object> _map )
		{
			if( null == _value || _value is string || _value.GetType().IsValueType ) return _value;
			Object unityObject = _value as Object;
			if( null != (object)unityObject )
			{
				Object mapped;
				return _map.TryGetValue( unityObject, out mapped ) ? mapped : unityObject;
			}
			Array array = _value as Array;
			if( null != array )
			{
				Array copy = Array.CreateInstance( array.GetType().GetElementType(), array.Length );
				for( int i = 0; i < array.Length; ++i ) copy.SetValue( CopyValue_( array.GetValue( i ), _map ), i );
				return copy;
			}
			IList list = _value as IList;
			if( null != list )
			{
				IList copy = (IList)Activator.CreateInstance( _value.GetType() );
				foreach( object item in list ) copy.Add( CopyValue_( item, _map ) );
				return copy;
			}
			object instance = Activator.CreateInstance( _value.GetType(), true );
			CopyFields_( _value, instance, typeof( object ), _map );
			return instance;
		}
	}
}
