// Stand-in for the Unity engine (MonoBehaviour and the yield instructions): scripts, delayed and
// repeated calls by method name, and coroutines, all run by the engine loop in Engine.cs.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool started_ = false;
		[NonSerialized] internal Action update_;
		[NonSerialized] internal Action fixedUpdate_;
		[NonSerialized] internal Action lateUpdate_;

		public void Invoke( string _methodName, float _time )
		{
			Engine.AddInvoke( this, _methodName, _time, -1.0f );
		}

		public void InvokeRepeating( string _methodName, float _time, float _repeatRate )
		{
			Engine.AddInvoke( this, _methodName, _time, _repeatRate );
		}

		public Coroutine StartCoroutine( IEnumerator _routine )
		{
			return Engine.StartRoutine( this, _routine, null );
		}

		public Coroutine StartCoroutine( string _methodName )
		{
			return StartCoroutine( _methodName, null );
		}

		public Coroutine StartCoroutine( string _methodName, object _value )
		{
			MethodInfo method = Engine.FindMessageMethod( GetType(), _methodName );
			if( null == method )
			{
				Debug.LogError( "Coroutine '" + _methodName + "' couldn't be started!" );
				return null;
			}
			object[] arguments = new object[ method.GetParameters().Length ];
			if( 1 == arguments.Length ) arguments[0] = _value;
			IEnumerator routine = Engine.Call( this, method, arguments ) as IEnumerator;
			return null == routine ? null : Engine.StartRoutine( this, routine, _methodName );
		}

		public void StopCoroutine( string _methodName )
		{
			Engine.StopRoutines( this, _methodName );
		}
	}

	public class YieldInstruction {}

	public sealed class Coroutine : YieldInstruction
	{
		internal bool done_ = false;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds_;

		public WaitForSeconds( float _seconds )
		{
			seconds_ = _seconds;
		}
	}

	public sealed class WaitForFixedUpdate : YieldInstruction {}

	public class AsyncOperation : YieldInstruction
	{
		internal bool isDone_ = false;

		public bool isDone { get { return isDone_; } }
	}
}
