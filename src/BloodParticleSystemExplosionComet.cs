/*
 * Keeps a pool of ten blood particle objects, created once in Start, and on SpawnBlood fires all
 * of them from one position. For each particle it moves the impact point there, gives it a random
 * spin about X, then copies its position and rotation onto the particle. The particle's depth is
 * randomized between -4 and -5. Before Start the pool is empty, so SpawnBlood does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class BloodParticleSystemExplosionComet : MonoBehaviour
{
	public GameObject bloodParticle;
	public Transform impactPoint;
	private int particleIndex;
	private float spawnParticleInterval = 0.03f;
	private float spawnParticleTimer;

	private List<GameObject> particlesPool = new List<GameObject>();
	private float impactPointXRot = 90;

	public float offset;

	private PlayerScript playerScript;

	private float spinDirection = 1;

	private bool firstTimeInitialized;

	private Vector3 originalImpactPos = Vector3.zero;
	void Start ()
	{
		if (!firstTimeInitialized) {
			playerScript = GameObject.FindGameObjectWithTag ("PlanetHandle").GetComponent<PlayerScript> ();
			spawnParticleTimer = spawnParticleInterval + offset;

			// The pool size is fixed here; SpawnBlood always activates every pooled particle, so
			// this count sets how many appear per burst.
			for (int i = 0; i < 10; i++) {
				GameObject _particle = (GameObject)Instantiate (bloodParticle, Vector3.zero, bloodParticle.transform.rotation);
				_particle.SetActive (false);
				particlesPool.Add (_particle);
			}

			firstTimeInitialized = true;
		}

		originalImpactPos = impactPoint.localPosition;
	}
	
	public void SpawnBlood (Vector3 pos)
	{
		for (int i = 0; i < particlesPool.Count; i++) {
			impactPoint.position = pos;
			particlesPool [i].SetActive (true);
			particlesPool [i].SendMessage ("Init", 4);
			// X becomes 90 plus a random value in -360..360, so each particle gets a different
			// direction.
			impactPoint.localEulerAngles = new Vector3 (impactPointXRot + Random.Range (-360f, 360f), -90, 90);
			impactPoint.transform.position = new Vector3(pos.x, pos.y,pos.z);
			particlesPool [i].transform.position = new Vector3 (impactPoint.position.x, 
				impactPoint.position.y,
				Random.Range (-4f, -5f));
			particlesPool [i].transform.rotation = impactPoint.rotation;
		}
	}
}
