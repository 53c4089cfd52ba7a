// Stand-in for NGUI's EventDelegate: a method on a target script, called by name with parameter
// values that may be read from a field of another object at the time of the call.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public class Parameter
	{
		public Object obj;
		public string field;

		public Parameter() {}

		/// <summary>
		/// The current value of the named field (or property) of obj.
		/// </summary>
		public object value
		{
			get
			{
				if( null == obj || string.IsNullOrEmpty( this.field ) ) return obj;
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				FieldInfo fieldInfo = obj.GetType().GetField( this.field, flags );
				if( null != fieldInfo ) return fieldInfo.GetValue( obj );
				PropertyInfo property = obj.GetType().GetProperty( this.field, flags );
				return null == property ? null : property.GetValue( obj );
			}
		}
	}

	private MonoBehaviour target_;
	private MethodInfo method_;
	public Parameter[] parameters;

	/// <summary>
	/// parameters gets one entry per parameter of the named method.
	/// </summary>
	public EventDelegate( MonoBehaviour _target, string _methodName )
	{
		target_ = _target;
		method_ = _target.GetType().GetMethod( _methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
		parameters = new Parameter[ null == method_ ? 0 : method_.GetParameters().Length ];
	}

	public bool Execute()
	{
		if( null == target_ || null == method_ ) return false;
		object[] arguments = new object[ parameters.Length ];
		for( int i = 0; i < parameters.Length; ++i )
		{
			arguments[i] = null == parameters[i] ? null : parameters[i].value;
		}
		method_.Invoke( target_, arguments );
		return true;
	}

	public static void Execute( List<EventDelegate> _list )
	{
		if( null == _list ) return;
		foreach( EventDelegate each in _list.ToArray() ) each.Execute();
	}
}
