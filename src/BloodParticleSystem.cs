/*
 * Sprays saw blood continuously. Start builds a pool of 40 inactive particles once. Every 0.03 s,
 * Spawning activates the next particle, inits it as type 2 and places it at the left or right
 * impact point with a random tilt. The side follows the Saw's enemyDirection, and the pool is used
 * as a ring, so the oldest particle is reused even if still visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class BloodParticleSystem : MonoBehaviour 
{

	public GameObject bloodParticle;
	[HideInInspector]
	public List<GameObject> particlesPool = new List<GameObject>();
	public Transform impactPointRight;
	public Transform impactPointLeft;
	private int particleIndex;
	private float spawnParticleTimer;
	private float spawnParticleInterval = 0.03f;
	private float impactPointXRotRight = -75f;
	private float impactPointXRotLeft = 67;
	/// <summary>
	/// Extra delay before the first spawn, added to the interval in Start.
	/// </summary>
	public float offset;
	private PlayerScript playerScript;
	private float spinDirection = 1;
	private Saw sawScript;
	private bool firstTimeInitialized;

	void Start()
	{
		// Builds the pool only once, even if Start is invoked again.
		if(!firstTimeInitialized)
		{
			playerScript = GameObject.FindGameObjectWithTag("PlanetHandle").GetComponent<PlayerScript>();
			sawScript = GameObject.FindGameObjectWithTag("Saw").GetComponent<Saw>();
			spawnParticleTimer = spawnParticleInterval + offset;
			
			for(int i = 0; i < 40; i++)
			{
				GameObject particle = GameObject.Instantiate(bloodParticle, Vector3.zero, bloodParticle.transform.rotation) as GameObject;
				particle.SetActive(false);
				particlesPool.Add(particle);
			}

			firstTimeInitialized = true;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		Spawning();	
	}

	private void Spawning()
	{	
		spinDirection = playerScript.spinningDirection;
		Transform impactPoint = impactPointRight;
		float impactPointXRot = impactPointXRotRight;
		if(sawScript.enemyDirection > 0)
		{
			impactPoint = impactPointLeft;
			impactPointXRot = impactPointXRotLeft;
		}

		spawnParticleTimer -= Time.deltaTime;
		if(spawnParticleTimer <= 0)
		{
			spawnParticleTimer = spawnParticleInterval;

			// Activated before SendMessage, because Unity does not deliver messages to inactive
			// objects.
			particlesPool[particleIndex].SetActive(true);
			particlesPool[particleIndex].SendMessage("Init", 2); //saw
			// Tilt is the side's base angle ±30 degrees, for example −105 to −45 on the right
			// side; position and rotation are copied after the tilt is set.
			impactPoint.localEulerAngles = new Vector3(impactPointXRot + Random.Range(-30f,30f), -90f, 90f);
			particlesPool[particleIndex].transform.position = impactPoint.position;
			particlesPool[particleIndex].transform.rotation = impactPoint.rotation;
			particleIndex++;
			// At one spawn per 0.03 s, the 40-slot ring cycles about every 1.2 s.
			if(particleIndex >= particlesPool.Count)
			{
				particleIndex = 0;
			}
		}
	}
}
