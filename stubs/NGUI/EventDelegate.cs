// Stand-in for NGUI's EventDelegate: a method on a target script, called by name with parameter
// values that may be read from a field of another object at the time of the call. It is
// serialized like NGUI's, so a cloned widget calls the clone of its target.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	private const BindingFlags flags_ = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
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
				FieldInfo fieldInfo = obj.GetType().GetField( this.field, flags_ );
				if( null != fieldInfo ) return fieldInfo.GetValue( obj );
				PropertyInfo property = obj.GetType().GetProperty( this.field, flags_ );
				return null == property ? null : property.GetValue( obj );
			}
		}
	}

	[SerializeField] private MonoBehaviour target_;
	[SerializeField] private string methodName_;
	public Parameter[] parameters = new Parameter[0];

	public EventDelegate() {}

	/// <summary>
	/// parameters gets one entry per parameter of the named method.
	/// </summary>
	public EventDelegate( MonoBehaviour _target, string _methodName )
	{
		target_ = _target;
		methodName_ = _methodName;
		MethodInfo method = Method_();
		parameters = new Parameter[ null == method ? 0 : method.GetParameters().Length ];
	}

	public string methodName { get { return methodName_; } }

	private MethodInfo Method_()
	{
		return null == target_ ? null : target_.GetType().GetMethod( methodName_, flags_ );
	}

	public bool Execute()
	{
		MethodInfo method = Method_();
		if( null == method ) return false;
		object[] arguments = new object[ parameters.Length ];
		for( int i = 0; i < parameters.Length; ++i )
		{
			arguments[i] = null == parameters[i] ? null : parameters[i].value;
		}
		method.Invoke( target_, arguments );
		return true;
	}

	public static void Execute( List<EventDelegate> _list )
	{
		if( null == _list ) return;
		foreach( EventDelegate each in _list.ToArray() ) each.Execute();
	}
}
