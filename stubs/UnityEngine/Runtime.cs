// Stand-in for the Unity engine's runtime services: time, input, screen, the application (level
// loading, URLs, quit), logging and the device. The host sets the input and reads the log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsEditor = 7,
		Android = 11,
	}

	public enum KeyCode
	{
		Escape = 27,
	}

	public static class Time
	{
		public static float deltaTime { get { return Engine.deltaTime_; } }

		/// <summary>
		/// Scaled game time; inside FixedUpdate it is the time of that fixed step.
		/// </summary>
		public static float time { get { return (float)( Engine.inFixedStep_ ? Engine.fixedTime_ : Engine.time_ ); } }

		public static float timeScale
		{
			get { return Engine.timeScale_; }
			set { Engine.timeScale_ = value; }
		}
	}

	public struct Touch
	{
		public Vector2 position;
	}

	/// <summary>
	/// Touches and keys are what the host program sets for the coming frames.
	/// </summary>
	public static class Input
	{
		private static List<Touch> touches_ = new List<Touch>();
		private static HashSet<KeyCode> keys_ = new HashSet<KeyCode>();

		public static int touchCount { get { return touches_.Count; } }

		public static Touch GetTouch( int _index ) { return touches_[ _index ]; }

		public static bool GetKey( KeyCode _key ) { return keys_.Contains( _key ); }

		public static Vector3 mousePosition { get { return 0 < touches_.Count ? (Vector3)touches_[0].position : Vector3.zero; } }

		/// <summary>
		/// One finger at that screen point, or no finger for null.
		/// </summary>
		public static void SetTouch( Vector2? _position )
		{
			touches_.Clear();
			if( !_position.HasValue ) return;
			Touch touch = new Touch();
			touch.position = _position.Value;
			touches_.Add( touch );
		}

		public static void SetKey( KeyCode _key, bool _held )
		{
			if( _held ) keys_.Add( _key );
			else keys_.Remove( _key );
		}

		internal static void Clear()
		{
			touches_.Clear();
			keys_.Clear();
		}
	}

	public static class Screen
	{
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
	}

	public static class Application
	{
		/// <summary>
		/// The game's target device.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static bool isLoadingLevel { get { return Engine.isLoadingLevel; } }

		public static string loadedLevelName { get { return Engine.loadedLevelName; } }

		/// <summary>
		/// The level replaces the current one at the end of this frame.
		/// </summary>
		public static AsyncOperation LoadLevelAsync( string _levelName )
		{
			return Engine.RequestLevel( _levelName );
		}

		public static void LoadLevel( string _levelName )
		{
			Engine.LoadLevelNow( _levelName );
		}

		public static void OpenURL( string _url )
		{
			Console.WriteLine( "[open url] " + _url );
		}

		public static void Quit()
		{
			Engine.Quit();
		}
	}

	public static class Debug
	{
		public static void Log( object _message ) { Console.WriteLine( "[log] " + _message ); }

		public static void LogWarning( object _message ) { Console.WriteLine( "[warning] " + _message ); }

		public static void LogError( object _message ) { Console.WriteLine( "[error] " + _message ); }
	}

	public static class Handheld
	{
		public static int vibrationCount { get; internal set; }

		public static void Vibrate()
		{
			++vibrationCount;
			Console.WriteLine( "[device] vibrates" );
		}
	}
}
