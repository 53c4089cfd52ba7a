using UnityEngine;
using System;

/*!
 * @brief
 * Effect prefab data table
 */
[Serializable]
public class StageParticleEffectDataTable {
	/*!
	 * Variable
	 */
	public AppReference.eParticleEffectKey	effectID;
	/// <summary>
	/// One prefab per effect key, and a pool is built for each entry at startup.
	/// </summary>
	public GameObject						effectPrefab;
}
