using UnityEngine;

/// <summary>
/// Empty placeholder for stage background animation.
/// </summary>
public class StageBackgroundAnimator : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
