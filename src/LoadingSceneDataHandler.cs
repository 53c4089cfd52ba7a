/*
 * Supplies the Loading scene type for LoadingSceneLogicScript's UI switching.
 */
using UnityEngine;

public class LoadingSceneDataHandler : Singleton<LoadingSceneDataHandler> 
{
	// Scene Data
	public readonly AppReference.eSceneType type = AppReference.eSceneType.Loading; 
}
