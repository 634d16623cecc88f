/*
 * Reuses the particle pool of a BloodParticleSystem on another object and, on each SpawnBlood,
 * activates the next particle at the given transform, cycling round-robin. Init must run before
 * SpawnBlood.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossBloodParticleSystem : MonoBehaviour
{
	public GameObject bloodParticleScriptGO;
	private BloodParticleSystem bloodScript;
	private List<GameObject> particlesPool = new List<GameObject>();
	
	private int particleIndex;
	
	public void Init ()
	{
		bloodScript = bloodParticleScriptGO.GetComponent<BloodParticleSystem> ();
		// The assigned List is the same object the other component holds, so both draw from the
		// same particles.
		particlesPool = bloodScript.particlesPool;
	}
	
	public void SpawnBlood (Transform impactPoint)
	{

		particlesPool [particleIndex].SetActive (true);
		particlesPool [particleIndex].SendMessage("Init", 2);
		particlesPool [particleIndex].transform.position = impactPoint.position;
		particlesPool [particleIndex].transform.forward = impactPoint.forward * 1;
		// Keeps the facing from impactPoint.forward but adds a random -120..120 to X and forces Z
		// to 90.
		particlesPool [particleIndex].transform.localEulerAngles = new Vector3(particlesPool [particleIndex].transform.localEulerAngles.x + 
		                                                                       Random.Range(-120f, 120f), particlesPool [particleIndex].transform.localEulerAngles.y, 90);

		particleIndex ++;
		// With ten particles, index 9 wraps back to 0.
		if (particleIndex >= particlesPool.Count ) {
			particleIndex = 0;
		}
	}
}
