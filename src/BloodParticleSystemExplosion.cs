/*
 * Throws a burst of 35 pooled particles at a given world point. Start builds the pool once, and
 * SpawnBlood activates every particle with the caller's type, aims each in a random direction and
 * sets world z between −5 and −4. The type is passed straight through the Init message, so it
 * decides speed, sprite and fading.
 */
using UnityEngine;
using System.Collections.Generic;

public class BloodParticleSystemExplosion : MonoBehaviour {

	public GameObject bloodParticle;
	private List<GameObject> particlesPool = new List<GameObject>();
	public Transform impactPoint;
	private int particleIndex;
	private float spawnParticleTimer;
	private float spawnParticleInterval = 0.03f;
	private float impactPointXRot = 90f;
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
			
			for(int i = 0; i < 35; i++)
			{
				GameObject particle = GameObject.Instantiate(bloodParticle, Vector3.zero, bloodParticle.transform.rotation) as GameObject;
				particle.SetActive(false);
				particlesPool.Add(particle);
			}

			firstTimeInitialized = true;
		}

		originalImpactPos = impactPoint.localPosition;
	}

	// Update is called once per frame
	void Update () {

	}

	public void SpawnBlood(Vector3 pos, int type)
	{
		for(int i = 0; i < particlesPool.Count; i++)
		{
			impactPoint.position = pos;
			particlesPool[i].SetActive(true);
			particlesPool[i].SendMessage("Init", type);
			// 90 ± 360 degrees covers every angle on x, so particles spray in all directions in
			// that plane.
			impactPoint.localEulerAngles = new Vector3(impactPointXRot + Random.Range(-360f,360f), -90f, 90f);
			impactPoint.position = new Vector3(pos.x, pos.y, pos.z);
			// Each call reuses all 35 particles, so an earlier burst still in flight is restarted.
			particlesPool[i].transform.position =   new Vector3(impactPoint.position.x, impactPoint.position.y, Random.Range(-4f,-5f));
			particlesPool[i].transform.rotation = impactPoint.rotation;
		}
	}
}
