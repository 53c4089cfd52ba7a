using UnityEngine;

/// <summary>
/// Holds the UI set of every scene and lives through all level loads. A scene shows its set on
/// entry and hides it on leaving; during a scene change the Loading set overlaps the two.
/// </summary>
public class NUIHandlerScript : SingletonMonoBehaviour<NUIHandlerScript>
{
	[System.Serializable]
	public class UIObjectSet
	{
		public AppReference.eSceneType sceneType = AppReference.eSceneType.Empty;
		public NUIObjectSetHandlerScript handler;
	}

	public UIObjectSet[] arrayUIObjectSet;

	private void Start()
	{
		DontDestroyOnLoad( this );
	}

	/// <summary>
	/// Returns null when no set is registered for the scene.
	/// </summary>
	private UIObjectSet GetUIObjectSet_( AppReference.eSceneType _sceneType )
	{
		if( null == arrayUIObjectSet ) return null;

		for( int i = 0, iMax = arrayUIObjectSet.Length; i < iMax; ++i )
		{
			if( null != arrayUIObjectSet[i] && _sceneType == arrayUIObjectSet[i].sceneType && null != arrayUIObjectSet[i].handler )
			{
				return arrayUIObjectSet[i];
			}
		}
		return null;
	}

	public void EnableUI( AppReference.eSceneType _sceneType )
	{
		UIObjectSet set = GetUIObjectSet_( _sceneType );
		if( null == set ) return;
		set.handler.gameObject.SetActive( true );
	}

	public void DisableUI( AppReference.eSceneType _sceneType )
	{
		UIObjectSet set = GetUIObjectSet_( _sceneType );
		if( null == set ) return;
		set.handler.gameObject.SetActive( false );
	}

	/// <summary>
	/// The UI handler of that type, or null when no set has one.
	/// </summary>
	public T GetUIComponent<T>() where T : NUIObjectSetHandlerScript
	{
		if( null == arrayUIObjectSet ) return null;

		for( int i = 0, iMax = arrayUIObjectSet.Length; i < iMax; ++i )
		{
			if( null == arrayUIObjectSet[i] ) continue;
			T handler = arrayUIObjectSet[i].handler as T;
			if( null != handler ) return handler;
		}
		return null;
	}
}
