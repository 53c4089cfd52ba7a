using UnityEngine;

/// <summary>
/// What SceneLoaderScript needs of a scene's logic to leave that scene.
/// </summary>
public interface InterfaceSceneLogic
{
	void DisableSceneElements();

	GameObject GetGameObject();
}

/// <summary>
/// Base of every scene's logic script. It starts its scene (elements first, then the UI handler)
/// and polls QuitLogic every frame. The object outlives the level load that leaves its scene, so
/// SceneLoaderScript can still disable it; SceneLoaderScript then destroys it.
/// </summary>
public abstract class AbstractSceneLogicScript<T> : MonoBehaviour where T : MonoBehaviour
{
	/// <summary>
	/// The live logic object of the scene, set again each time the scene is entered.
	/// </summary>
	public static T instance;

	public abstract void EnableSceneElements();

	public abstract void DisableSceneElements();

	/// <summary>
	/// Runs after EnableSceneElements, which reads the data headers this step relies on.
	/// </summary>
	protected virtual void InitializeUIHandler_()
	{
	}

	/// <summary>
	/// Called every frame; scenes that answer the back key override it.
	/// </summary>
	public virtual void QuitLogic()
	{
	}

	public GameObject GetGameObject()
	{
		return gameObject;
	}

	void Awake()
	{
		instance = this as T;
		DontDestroyOnLoad( gameObject );
	}

	protected virtual void Start()
	{
		EnableSceneElements();
		InitializeUIHandler_();
	}

	void Update()
	{
		QuitLogic();
	}
}
