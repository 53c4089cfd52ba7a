/*
 * Supplies the Intro scene type that IntroSceneLogicScript passes to the UI handler.
 */
using UnityEngine;

public class IntroSceneDataHandler : Singleton<IntroSceneDataHandler> 
{
	// Scene Data
	public readonly AppReference.eSceneType type = AppReference.eSceneType.Intro;
}
