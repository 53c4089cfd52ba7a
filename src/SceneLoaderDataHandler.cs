/*
 * Shares the scene type to load next through a singleton, starting as Empty.
 */
using UnityEngine;

public class SceneLoaderDataHandler : Singleton<SceneLoaderDataHandler> {
	public AppReference.eSceneType	nextSceneType	= AppReference.eSceneType.Empty;
}
