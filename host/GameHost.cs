using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's part of what Unity does for the game: it starts the player on the Logo level, runs
/// frames, and delivers what NGUI and the device would (button events, touches, the back key).
/// The console program and the tests both play the game through this class.
/// </summary>
public static class GameHost
{
	private static GameObject pressed_;

	public static bool quit { get { return Engine.quitRequested; } }

	/// <summary>
	/// A new launch of the program with that save file: nothing of an earlier launch is left.
	/// </summary>
	public static void Launch( string _savePath )
	{
		PlayerPrefs.path = _savePath;
		ResetStatics();
		Engine.Reset();
		pressed_ = null;
		Levels.Register();
		Application.LoadLevel( AppReference.GetSceneString( AppReference.eSceneType.Logo ) );
	}

	/// <summary>
	/// Static state that a new process starts without: the game's singletons, and the store and
	/// ads stand-ins.
	/// </summary>
	public static void ResetStatics()
	{
		const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		Assembly game = typeof( AppReference ).Assembly;
		List<Type> types = new List<Type>();
		foreach( Type type in game.GetTypes() )
		{
			for( Type t = type.BaseType; null != t; t = t.BaseType )
			{
				if( t.IsGenericType && !t.ContainsGenericParameters && t.Assembly == game ) types.Add( t );
			}
		}
		types.Add( typeof( EventMessenger ) );
		foreach( Type type in typeof( EncryptedPlayerPrefs ).Assembly.GetTypes() )
		{
			if( null != type.Namespace && ( type.Namespace.StartsWith( "Soomla" ) || type.Namespace.StartsWith( "UnityEngine.Advertisements" ) ) ) types.Add( type );
		}
		foreach( Type type in types )
		{
			foreach( FieldInfo field in type.GetFields( flags ) )
			{
				if( !field.IsInitOnly && !field.IsLiteral ) field.SetValue( null, null );
			}
		}
	}

	public static void Wait( float _seconds )
	{
		Engine.Run( _seconds );
	}

	/// <summary>
	/// The active object at a path of names from a root, such as "UI/Intro/Start". A name shared
	/// by several children takes an index: "Grid/DJListItem(Clone)[1]".
	/// </summary>
	public static GameObject Find( string _path )
	{
		Transform current = null;
		foreach( string segment in _path.Split( '/' ) )
		{
			string name = segment;
			int index = 0;
			int bracket = segment.LastIndexOf( '[' );
			if( 0 < bracket && segment.EndsWith( "]" ) && int.TryParse( segment.Substring( bracket + 1, segment.Length - bracket - 2 ), out index ) )
			{
				name = segment.Substring( 0, bracket );
			}
			List<Transform> matches = new List<Transform>();
			foreach( Transform candidate in Children_( current ) )
			{
				if( candidate.gameObject.name == name && candidate.gameObject.activeInHierarchy ) matches.Add( candidate );
			}
			if( index >= matches.Count ) return null;
			current = matches[ index ];
		}
		return null == current ? null : current.gameObject;
	}

	private static List<Transform> Children_( Transform _parent )
	{
		List<Transform> children = new List<Transform>();
		if( null != _parent )
		{
			for( int i = 0; i < _parent.childCount; ++i ) children.Add( _parent.GetChild( i ) );
			return children;
		}
		foreach( UnityEngine.Object found in UnityEngine.Object.FindObjectsOfType( typeof( Transform ) ) )
		{
			Transform transform = (Transform)found;
			if( null == transform.parent ) children.Add( transform );
		}
		return children;
	}

	/// <summary>
	/// What an NGUI button press or event delivers: SendMessage to the object, then one frame.
	/// </summary>
	public static string Send( string _path, string _method, string _argument )
	{
		GameObject target = Find( _path );
		if( null == target ) return "no active object at " + _path;
		target.SendMessage( _method, _argument, SendMessageOptions.RequireReceiver );
		Engine.Step();
		return null;
	}

	/// <summary>
	/// One finger down at a screen point: the touch for the game's own ray casts, and OnPress(true)
	/// to the collider under it, as NGUI's camera would send.
	/// </summary>
	public static string Touch( float _x, float _y )
	{
		Input.SetTouch( new Vector2( _x, _y ) );
		pressed_ = Hit_( _x, _y );
		if( null != pressed_ ) pressed_.SendMessage( "OnPress", true, SendMessageOptions.DontRequireReceiver );
		Engine.Step();
		return null == pressed_ ? "nothing under the finger" : "pressed " + pressed_.name;
	}

	public static void Move( float _x, float _y )
	{
		Input.SetTouch( new Vector2( _x, _y ) );
		Engine.Step();
	}

	/// <summary>
	/// The finger leaves the screen: OnPress(false) to the object it pressed.
	/// </summary>
	public static void Release()
	{
		if( null != pressed_ ) pressed_.SendMessage( "OnPress", false, SendMessageOptions.DontRequireReceiver );
		pressed_ = null;
		Input.SetTouch( null );
		Engine.Step();
	}

	/// <summary>
	/// The Android back key, held for one frame.
	/// </summary>
	public static void KeyEscape()
	{
		Input.SetKey( KeyCode.Escape, true );
		Engine.Step();
		Input.SetKey( KeyCode.Escape, false );
	}

	private static Camera Camera_()
	{
		UnityEngine.Object[] cameras = UnityEngine.Object.FindObjectsOfType( typeof( Camera ) );
		return 0 < cameras.Length ? (Camera)cameras[0] : null;
	}

	private static GameObject Hit_( float _x, float _y )
	{
		Camera camera = Camera_();
		RaycastHit hit;
		if( null == camera || !Physics.Raycast( camera.ScreenPointToRay( new Vector3( _x, _y, 0.0f ) ), out hit ) ) return null;
		return hit.collider.gameObject;
	}

	private static string Path_( Transform _transform )
	{
		string name = _transform.gameObject.name;
		int same = 0;
		int index = 0;
		foreach( Transform sibling in Children_( _transform.parent ) )
		{
			if( sibling.gameObject.name != name || !sibling.gameObject.activeInHierarchy ) continue;
			if( sibling == _transform ) index = same;
			++same;
		}
		if( 1 < same ) name += "[" + index + "]";
		return null == _transform.parent ? name : Path_( _transform.parent ) + "/" + name;
	}

	/// <summary>
	/// The current level and what shows: active UI objects with their texts, sprites, sliders and
	/// numbers, the level's animations, notes and effects, the points to touch, and the sounds.
	/// </summary>
	public static string Screen()
	{
		StringBuilder text = new StringBuilder();
		text.Append( "level: " ).Append( Application.loadedLevelName );
		if( 1.0f != Time.timeScale ) text.Append( "  (time scale " ).Append( Time.timeScale.ToString( "G3", CultureInfo.InvariantCulture ) ).Append( ")" );
		text.Append( '\n' );
		List<string> scene = new List<string>();
		foreach( Transform root in Children_( null ) )
		{
			Describe_( root, text, scene );
		}
		foreach( string line in Collapse_( scene ) ) text.Append( "  " ).Append( line ).Append( '\n' );
		Camera camera = Camera_();
		if( null != camera )
		{
			text.Append( "touch points:" );
			foreach( Component point in Touchable_() )
			{
				Vector3 screen = camera.WorldToScreenPoint( point.transform.position );
				text.Append( ' ' ).Append( point.gameObject.name ).Append( " (" ).Append( Math.Round( screen.x ) ).Append( ',' ).Append( Math.Round( screen.y ) ).Append( ')' );
			}
			text.Append( '\n' );
		}
		text.Append( "sounds:" );
		foreach( UnityEngine.Object found in UnityEngine.Object.FindObjectsOfType( typeof( AudioSource ) ) )
		{
			AudioSource source = (AudioSource)found;
			if( !source.isPlaying ) continue;
			text.Append( ' ' ).Append( source.clip.name );
			text.Append( string.Format( CultureInfo.InvariantCulture, " ({0:F2}s{1}, volume {2:F2})", source.time, source.loop ? " loop" : string.Empty, source.volume ) );
		}
		return text.Append( '\n' ).ToString();
	}

	private static IEnumerable<Component> Touchable_()
	{
		foreach( UnityEngine.Object found in UnityEngine.Object.FindObjectsOfType( typeof( BoxCollider ) ) )
		{
			yield return (Component)found;
		}
	}

	private static void Describe_( Transform _transform, StringBuilder _text, List<string> _scene )
	{
		GameObject go = _transform.gameObject;
		List<string> parts = new List<string>();
		UILabel label = go.GetComponent<UILabel>();
		if( null != label && !string.IsNullOrEmpty( label.text ) ) parts.Add( "\"" + label.text.Replace( "\r\n", " " ).Replace( "\n", " " ) + "\"" );
		UISprite sprite = go.GetComponent<UISprite>();
		if( null != sprite && !string.IsNullOrEmpty( sprite.spriteName ) ) parts.Add( "sprite=" + sprite.spriteName );
		if( null != sprite && 1.0f != sprite.alpha ) parts.Add( "alpha=" + sprite.alpha.ToString( "F2", CultureInfo.InvariantCulture ) );
		UISlider slider = go.GetComponent<UISlider>();
		if( null != slider ) parts.Add( "slider=" + slider.value.ToString( "F2", CultureInfo.InvariantCulture ) );
		NUINumberScript number = go.GetComponent<NUINumberScript>();
		if( null != number ) parts.Add( "number=" + number.number );
		UIButton button = go.GetComponent<UIButton>();
		if( null != button && 0 < button.onClick.Count ) parts.Add( "[button -> " + button.onClick[0].methodName + "]" );
		if( 0 < parts.Count ) _text.Append( "  " ).Append( Path_( _transform ) ).Append( "  " ).Append( string.Join( " ", parts ) ).Append( '\n' );

		Animation animation = go.GetComponent<Animation>();
		if( null != animation && animation.isPlaying ) _scene.Add( "animation " + go.name + " playing" );
		Animator animator = go.GetComponent<Animator>();
		if( null != animator && 0 < animator.GetCurrentAnimationClipState( 0 ).Length )
		{
			_scene.Add( "note " + animator.GetCurrentAnimationClipState( 0 )[0].clip.name + " at " + NearestSlot_( go.transform.position ) );
		}
		ParticleSystem particle = go.GetComponent<ParticleSystem>();
		if( null != particle && particle.isPlaying ) _scene.Add( "effect " + go.name.Replace( "(Clone)", string.Empty ) + " playing" );

		for( int i = 0; i < _transform.childCount; ++i )
		{
			if( _transform.GetChild( i ).gameObject.activeSelf ) Describe_( _transform.GetChild( i ), _text, _scene );
		}
	}

	private static string NearestSlot_( Vector3 _position )
	{
		string nearest = string.Empty;
		float best = float.MaxValue;
		foreach( UnityEngine.Object found in UnityEngine.Object.FindObjectsOfType( typeof( StageNoteSlotScript ) ) )
		{
			StageNoteSlotScript slot = (StageNoteSlotScript)found;
			Vector3 offset = slot.transform.position - _position;
			float distance = offset.x * offset.x + offset.y * offset.y;
			if( distance < best ) { best = distance; nearest = slot.gameObject.name; }
		}
		return nearest;
	}

	private static IEnumerable<string> Collapse_( List<string> _lines )
	{
		Dictionary<string, int> counts = new Dictionary<string, int>();
		foreach( string line in _lines ) counts[ line ] = counts.ContainsKey( line ) ? counts[ line ] + 1 : 1;
		foreach( KeyValuePair<string, int> pair in counts ) yield return 1 == pair.Value ? pair.Key : pair.Key + " x" + pair.Value;
	}
}
