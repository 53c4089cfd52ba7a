/*
 * Restarts a fever bonus animation and reports when it ends: Play stores the end delegate and
 * restarts the clip, and OnAnimationEnd calls the delegate Play stored last.
 */
using UnityEngine;

public class StageFeverBounsScript : MonoBehaviour
{
	public Animation feverBounsAnimation;
	public AppReference.Delegate_void_void callbackAnimationEnd;
	
	public void Play(AppReference.Delegate_void_void _endCallback)
	{
		if(null == feverBounsAnimation){
			return;
		}
		//	コールバック設定
		this.callbackAnimationEnd = _endCallback;
		if(true == feverBounsAnimation.isPlaying){
			feverBounsAnimation.Stop();
		}
		feverBounsAnimation.Play();
	}
	public void OnAnimationEnd()
	{
		if(null != callbackAnimationEnd){
			callbackAnimationEnd();
		}
	}
}
