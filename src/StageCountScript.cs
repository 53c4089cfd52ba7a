/*
 * Plays a countdown animation and passes its count-sound and end events on to delegates set by
 * outside code; each relay does nothing while its delegate is unset.
 */
using UnityEngine;

public class StageCountScript : MonoBehaviour
{
	public Animation countAnimation;
	
	public AppReference.Delegate_void_void callbackCountEffectSound;	//	カウントの効果音
	public AppReference.Delegate_void_void callbackCountEnd;			//	カウント終了
	
	public void Play()
	{
		if(null == countAnimation){
			return;
		}
		countAnimation.Play();
	}
	public void OnCountEnd()
	{
		if(null != callbackCountEnd){
			callbackCountEnd();
		}
	}
	public void PlayCountEffectSound()
	{
		if(null!=callbackCountEffectSound){
			callbackCountEffectSound();
		}
	}
	
}
