/*
 * Supplies the Logo scene type that LogoSceneLogicScript passes to the UI handler.
 */
using UnityEngine;

public class LogoSceneDataHandler : Singleton<LogoSceneDataHandler> 
{
	// Scene Data
	public readonly AppReference.eSceneType type = AppReference.eSceneType.Logo;
}
