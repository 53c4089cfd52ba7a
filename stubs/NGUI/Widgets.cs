// Stand-in for NGUI, the third-party Unity UI toolkit: the widgets the game sets (labels,
// sprites, panels, grids, sliders). They hold their state so the host can show it; nothing is
// drawn. Missing art is a blank placeholder: every named sprite exists in every atlas, blank.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}

public class UISprite : MonoBehaviour
{
	public string spriteName = string.Empty;
	public Color color = Color.white;
	public UIAtlas atlas;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	/// <summary>
	/// Sizes the sprite to its image, which for a blank placeholder is its natural scale.
	/// </summary>
	public void MakePixelPerfect()
	{
		transform.localScale = Vector3.one;
	}
}

public class UISpriteData
{
}

public class UIAtlas : MonoBehaviour
{
	/// <summary>
	/// Any named sprite exists, as a blank placeholder; an empty name has none.
	/// </summary>
	public UISpriteData GetSprite( string _name )
	{
		if( string.IsNullOrEmpty( _name ) ) return null;
		return new UISpriteData();
	}
}

public class UIPanel : MonoBehaviour
{
	/// <summary>
	/// The clipped area: center x, center y, width and height.
	/// </summary>
	private Vector4 baseClipRegion_ = new Vector4( 0.0f, 0.0f, 960.0f, 640.0f );

	public Vector4 finalClipRegion { get { return baseClipRegion_; } }
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Vertical;
	public float cellWidth = 200.0f;
	public float cellHeight = 200.0f;

	/// <summary>
	/// Lays the children out in order, one cell apart.
	/// </summary>
	public void Reposition()
	{
		for( int i = 0; i < transform.childCount; ++i )
		{
			Transform child = transform.GetChild( i );
			child.localPosition = Arrangement.Horizontal == arrangement ? new Vector3( i * cellWidth, 0.0f, 0.0f ) : new Vector3( 0.0f, -i * cellHeight, 0.0f );
		}
	}
}

/// <summary>
/// Centers a scroll view on its nearest child; the stand-in has nothing to scroll.
/// </summary>
public class UICenterOnChild : MonoBehaviour {}

public class UISlider : MonoBehaviour
{
	private float value_ = 1.0f;

	public float value
	{
		get { return value_; }
		set { value_ = Mathf.Clamp01( value ); }
	}
}

public class UIButton : MonoBehaviour
{
	public string normalSprite = string.Empty;
	public string pressedSprite = string.Empty;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>
	/// What NGUI sends to the widget under the finger when it is clicked.
	/// </summary>
	protected virtual void OnClick()
	{
		EventDelegate.Execute( onClick );
	}
}

public static class NGUITools
{
	/// <summary>
	/// Takes the object out of its parent at once, then destroys it.
	/// </summary>
	public static void Destroy( Object _obj )
	{
		GameObject go = _obj as GameObject;
		if( null != go ) go.transform.parent = null;
		Object.Destroy( _obj );
	}
}
