/*
 * Inspector list of weather effect prefabs; MParticle uses the entry at the enum value minus one.
 */
using UnityEngine;

public class TParticle : MonoBehaviour {

	[System.Serializable]
	public class TParticleData
	{
		public GameObject mParticle;
	}
	
	public TParticleData[] ParticleAy;
}
