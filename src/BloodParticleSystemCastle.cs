/*
 * Throws a single burst of castle blood. Start builds a pool of 15 inactive particles once and
 * records impactPoint's local position. SpawnBlood activates all of them as type 1 at jittered
 * points around that position, and each call reuses the whole pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class BloodParticleSystemCastle : MonoBehaviour {

	public GameObject bloodParticle;
	private List<GameObject> particlesPool = new List<GameObject>();
	public Transform impactPoint;
	private int particleIndex;
	private float spawnParticleTimer;
	private float spawnParticleInterval = 0.03f;
	private float impactPointXRot;
	public float offset;
	private PlayerScript playerScript;
	private float spinDirection = 1;
	private Vector3 originalImpactPos = Vector3.zero;
	private bool firstTimeInitialized;

	void Start()
	{
		if(!firstTimeInitialized)
		{
			playerScript = GameObject.FindGameObjectWithTag("PlanetHandle").GetComponent<PlayerScript>();
			spawnParticleTimer = spawnParticleInterval + offset;
			
			for(int i = 0; i < 15; i++)
			{
				GameObject particle = GameObject.Instantiate(bloodParticle, Vector3.zero, bloodParticle.transform.rotation) as GameObject;
				particle.SetActive(false);
				particlesPool.Add(particle);
			}

			firstTimeInitialized = true;
		}

		// Recorded so that each jitter in SpawnBlood starts from the rest position instead of
		// adding up across calls.
		originalImpactPos = impactPoint.localPosition;
	}

	// Update is called once per frame
	void Update () {

	}

	public void SpawnBlood()
	{
		// If SpawnBlood runs before Start, the pool is still empty and nothing spawns.
		for(int i = 0; i < particlesPool.Count; i++)
		{
			particlesPool[i].SetActive(true);
			particlesPool[i].SendMessage("Init", 1); //castle
			// Each particle gets a ±60 degree tilt and a ±0.4 local x offset; its world z is
			// rolled between −2.9 and −1.5 instead of taken from impactPoint.
			impactPoint.localEulerAngles = new Vector3(impactPointXRot + Random.Range(-60f,60f), -90f, 90f);
			impactPoint.localPosition = new Vector3(originalImpactPos.x + Random.Range(-0.4f,0.4f), originalImpactPos.y, originalImpactPos.z);
			particlesPool[i].transform.position = new Vector3(impactPoint.position.x, impactPoint.position.y, Random.Range(-1.5f,-2.9f));
			particlesPool[i].transform.rotation = impactPoint.rotation;
		}
	}
}
