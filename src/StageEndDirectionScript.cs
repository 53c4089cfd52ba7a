using UnityEngine;

/// <summary>
/// Empty placeholder for the end-of-stage effect.
/// </summary>
public class StageEndDirectionScript : MonoBehaviour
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
