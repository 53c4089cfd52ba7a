using UnityEngine;

/// <summary>
/// Base of the UI handler of each scene's UI set; NUIHandlerScript shows and hides the set it sits
/// on and hands the handler to the scene logic.
/// </summary>
public class NUIObjectSetHandlerScript : MonoBehaviour {}
