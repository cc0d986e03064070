/*
 * Caches the ParticleEmitters at Awake, then Emit activates the object and fires each one.
 */
using UnityEngine;

public class ParticalController : MonoBehaviour {

public ParticleEmitter[] mEmitterAy;

	public ParticalController() {}

	void Awake () {
		// Emit depends on this array being filled first.
		mEmitterAy = GetComponentsInChildren<ParticleEmitter>();
	}


	public void Emit () {
		gameObject.SetActive(true);


		for(int i=0, l=mEmitterAy.Length;i<l;i++) {
			mEmitterAy[i].Emit();
		}
	}
}
