/*
 * Each enable emits one particle burst and deactivates the object after maxEnergy seconds.
 */
using UnityEngine;

public class EmitAndDeactivateIn : MonoBehaviour {
	
	void OnEnable()
	{
		ParticleEmitter emitter = particleEmitter;
		emitter.Emit();
		Invoke("Deactivate",emitter.maxEnergy);
	}
	
	void OnDisable()
	{
		// Stops the pending Deactivate, so an early disable cannot switch the object off after a
		// later re-enable.
		CancelInvoke();
	}
	
	void Deactivate()
	{
		gameObject.active = false;
	}
}
