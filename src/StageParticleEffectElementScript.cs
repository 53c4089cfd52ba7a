using UnityEngine;

/*!
 * @brief
 * Effect Element Script
 */
public class StageParticleEffectElementScript : MonoBehaviour {
	/*!
	 * Variable
	 */
	public	int									effectInstanceID;
	
	public	AppReference.eParticleEffectKey		effectID;

	public	bool								bLoop;
	/// <summary>
	/// When bRemove is set, the object destroys itself once Time.time passes DeathTime.
	/// </summary>
	public	bool								bRemove;
	
	/*!
	* death-time, 5 s default
	*/
	public float DeathTime = 5f;

	void Update() {
		if ( bRemove ) {
			if ( DeathTime < Time.time ) {
				Destroy(gameObject);
			}
		}
	}

	/*!
	 * @brief
	 * Delayed destroy
	 */
	public void Disappear(float _time) {
		bRemove = true;
		// DeathTime is an absolute time, so Disappear(2) called at t = 10 removes the object after
		// t = 12.
		DeathTime = Time.time + _time;
	}

	/*!
	 * @brief
	 * Initialize Effect Script
	 */
	public void Initialize( AppReference.eParticleEffectKey _effectID, int _effectInstanceID ) {
		effectID		= _effectID;
		effectInstanceID = _effectInstanceID;
	}

	
}
