/*
 * Forwards OnEventOut to callbackOut when one is assigned, and otherwise does nothing.
 */
using UnityEngine;

public class DJListUserInfoScript : MonoBehaviour
{
	public AppReference.Delegate_void_void callbackOut = null;
	
	public void OnEventOut()
	{
		if (null != callbackOut)
			callbackOut();
	}
}
