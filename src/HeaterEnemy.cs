/*
 * Moves a comet enemy toward the planet and melts it while it sits inside a "HeatVision" trigger,
 * keeping the Heater's enemyInVision count and shared overcharge flags in step. Start reads
 * health, damage rate and speed from GameDirector and DataManager and registers the comet with
 * SpawnManager under directorEnemyIndex. Each frame Update applies damage, spreads overcharge,
 * moves forward unless stunned and syncs the glow. As health drops, the alien sprites are swapped
 * for blood sprites one at a time. The comet ends through DestroyGO at zero health,
 * ExplodeEndWave, or a planet collision that leaves a crack and damages the GameManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeaterEnemy : MonoBehaviour 
{

	private float maxHealth = 70;
	private float health = 70;
	private float dmgPerSec = 36;
	private float speed = 0.6f;
	
	private bool isMelting;
	public GameObject cometVisual;
	private Heater heaterScript;
	private GameManager gmScript;
	private SpawnManager spawnScript;
	private BloodParticleSystemExplosionComet explosionScript;
	private BloodParticleSystemExplosion explosionScriptBig;
	
	private GameObject planet;
	public GameObject crack;
	
	private int directorEnemyIndex;
	private float startTime;
	private float endTime;
	
	public tk2dAnimatedSprite[] aliens;
	public tk2dAnimatedSprite[] bloods;
	/// <summary>
	/// Sprite ids for the five alien slots: green while outside heat vision, red while melting.
	/// ChangeColor indexes these by the position in aliens, so aliens must have at most five
	/// entries.
	/// </summary>
	private int[] aliensGreen = new int[]{8,6,5,9,1};
	private int[] aliensRed = new int[]{2,10,4,7,3};
	
	private Sounds.SoundClips[] icePopSounds = new Sounds.SoundClips[]{ Sounds.SoundClips.icePop1, Sounds.SoundClips.icePop2, Sounds.SoundClips.icePop3, Sounds.SoundClips.icePop4, Sounds.SoundClips.icePop5 };
	
	private int aliensAlive;
	
	public bool isRampageEnemy;
	
	private float alienIndexStep;
	
	public bool isVisibleOn;
	
	private HeaterEnemy[] allCometScripts;
	public bool gettingCharged;
	public bool mainCharged;
	public GameObject thisComet;
	
	// Use this for initialization
	void Start () {
		// Starts at 4, the last alien index; aliens are popped from the highest index down.
		aliensAlive = aliensGreen.Length-1;
		// 70 / 5 = 14 health per alien. This uses maxHealth, not the health value loaded below.
		alienIndexStep = maxHealth/aliensGreen.Length;
		
		planet = GameObject.Find("PlanetHandle");
		gmScript = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		// Stays off until EnableCollider turns it on, one second after IsVisible.
		collider.enabled = false;
		heaterScript = GameObject.FindGameObjectWithTag("Heater").GetComponent<Heater>();
		spawnScript = GameObject.FindGameObjectWithTag("SpawnManager").GetComponent<SpawnManager>();
		explosionScript = GameObject.FindGameObjectWithTag("ExplosionsComet").GetComponent<BloodParticleSystemExplosionComet>();
		explosionScriptBig = GameObject.FindGameObjectWithTag("Explosions").GetComponent<BloodParticleSystemExplosion>();
		
		directorEnemyIndex = GameDirector.enemyCount;
		
		spawnScript.damagTimes.Add(directorEnemyIndex, GameDirector.GetCometTimer());
		spawnScript.spawnedEnemies.Add(directorEnemyIndex, gameObject.GetComponent<RampageEnemy>());
		
		// Overwrites the default of 70, while maxHealth stays 70. The first-damage branch in
		// GetDamage fires only while health equals maxHealth.
		health = GameDirector.cometHealth;
		dmgPerSec = DataManager.cometDmgPerSec[DataManager.heaterLvl];
		speed = GameDirector.cometSpeed;
		
		transform.LookAt(Vector3.zero);
		// Keeps the pitch from LookAt but snaps yaw to 90 or 270, depending on the side, and sets
		// a matching roll.
		if (transform.localEulerAngles.y > 180)
		{
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 270, 90);
		}
		else
		{
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 90, -90);
		}
		
		startTime = Time.time;
		
		specialGlow.SetActive(false);
		specialOverlay.SetActive(false);
		freezeVisual.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		GetDamage();
		CheckOvercharge();

		if (!stunned)
		{
			transform.Translate(Vector3.forward * Time.deltaTime * speed);
		}
		
		// setGlow caches the glow state, so SetActive is only called when gettingCharged changes.
		if (gettingCharged)
		{
			if (!setGlow)
			{
				specialGlow.SetActive(true);
				setGlow = true;
			}
		}
		else
		{
			if (setGlow)
			{
				specialGlow.SetActive(false);
				setGlow = false;
			}
		}
	}
	
	private bool stunned;
	private bool setGlow;
	
	public GameObject freezeVisual;
	
	public GameObject specialOverlay;
	public GameObject specialGlow;
	
	void CheckOvercharge()
	{
		// Only the main-charged comet, while melting with overcharge on, marks every live comet as
		// gettingCharged. Those comets then take damage in GetDamage once isVisibleOn, even
		// outside the heat vision.
		if (isMelting && heaterScript.overchargeOn && mainCharged)
		{
			foreach (GameObject go in heaterScript.allComets)
			{
				if (go != null)
				{
					go.GetComponent<HeaterEnemy>().gettingCharged = true;
				}
			}
		}
	}
	
	void GetDamage()
	{
		if (GameDirector.fastSpinning)
		{
			return;
		}
		
		if (isMelting || (gettingCharged && isVisibleOn))
		{
			// On the first damaged frame, the alien at index 4 pops at once and plays
			// icePopSounds[5 - 5] = icePopSounds[0]. aliensAlive becomes 3.
			if (health == maxHealth)
			{
				aliens[aliensAlive].gameObject.SetActive(false);
				bloods[aliensAlive].gameObject.SetActive(true);
				bloods[aliensAlive].color = new Color(1,1,1,1);
				explosionScript.SpawnBlood(aliens[aliensAlive].transform.position);
				GameDirector.PlaySound(icePopSounds[icePopSounds.Length-(aliensAlive+1)], false);
				aliensAlive--;
			}
			
			health -= dmgPerSec * Time.deltaTime;
			
			if (health > 0 && health < maxHealth)
			{
				// Example with aliensAlive at 3: health 56 to 69.9 gives 4, which equals
				// aliensAlive + 1, so nothing happens. At 55.9 it gives 3, so alien 3 pops with
				// sound 1. At most one alien pops per frame.
				int newIndex = Mathf.FloorToInt(health/alienIndexStep);
				if (newIndex != aliensAlive+1)
				{
					GameDirector.PlaySound(icePopSounds[icePopSounds.Length-(aliensAlive+1)], false);
					aliens[aliensAlive].gameObject.SetActive(false);
					bloods[aliensAlive].gameObject.SetActive(true);
					bloods[aliensAlive].color = new Color(1,1,1,1);
					explosionScript.SpawnBlood(aliens[aliensAlive].transform.position);
					aliensAlive--;
				}
			}
			
			if (health <= 0)
			{
				DestroyGO();
			}
		}
	}
	
	
	public void DestroyGO()
	{
		// Rampage comets add score but do not count toward kills.
		GameDirector.AddScore(GameDirector.cometScore);
	
		if (!isRampageEnemy) GameDirector.kills++;
	
		if (GameDirector.isTutorial)
		{
			GameDirector.tutorialKills++;
			GameObject.FindGameObjectWithTag("TutorialManager").GetComponent<TutorialManager>().SetFill(false, true);
		}
		
		GameDirector.PlaySound(Sounds.SoundClips.iceExplode, false);
		// Decrements before CheckHeaterOn, so the heater state already reflects this comet's
		// removal.
		if (isMelting)
		{
			heaterScript.enemyInVision--;
		}
		
		if (heaterScript)
		{
			heaterScript.CheckHeaterOn();
		}
		spawnScript.RemoveEntry(directorEnemyIndex);
		explosionScriptBig.SpawnBlood(transform.position, 5);
		GameDirector.PlaySound(Sounds.SoundClips.icePlanetImpact, false);
		
		heaterScript.allComets.Remove(gameObject);
		
		// Releases the main-charge slot, so another comet entering heat vision can claim it.
		if (mainCharged)
		{
			heaterScript.gotMainCharged = false;
		}
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Does the same heater and spawn cleanup as DestroyGO, but with no score, kills or sounds, and
	/// without removing from allComets. Destroyed entries left in that list compare equal to null,
	/// and the loops there skip them.
	/// </summary>
	public void ExplodeEndWave()
	{
		if (isMelting)
		{
			heaterScript.enemyInVision--;
		}
		
		heaterScript.CheckHeaterOn();
		spawnScript.RemoveEntry(directorEnemyIndex);
		explosionScriptBig.SpawnBlood(transform.position, 5);
		if (mainCharged)
		{
			heaterScript.gotMainCharged = false;
		}
		Destroy(gameObject);
	}
	
	public void IsVisible()
	{
		StartCoroutine("EnableCollider");
	}
	
	/// <summary>
	/// For one second after IsVisible, the collider stays off and charge damage does not apply.
	/// </summary>
	IEnumerator EnableCollider()
	{
		yield return new WaitForSeconds(1.0f);
		isVisibleOn = true;
		gameObject.collider.enabled = true;
	}
	
	void ChangeColor(bool on)
	{
		if (on)
		{
			for (int i = 0; i < aliens.Length; i++)
			{
				aliens[i].spriteId = aliensRed[i];
			}
		}
		else
		{
			for (int i = 0; i < aliens.Length; i++)
			{
				aliens[i].spriteId = aliensGreen[i];
			}
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.transform.tag == "HeatVision")
		{
			isMelting = true;
			ChangeColor(true);
			heaterScript.enemyInVision++;
			heaterScript.CheckHeaterOn();
			
			// While overcharge is on, the first comet to enter heat vision becomes the main
			// charged one.
			if (heaterScript.overchargeOn && !heaterScript.gotMainCharged)
			{
				mainCharged = true;
				heaterScript.gotMainCharged = true;
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (other.transform.tag == "HeatVision")
		{
			isMelting = false;
			ChangeColor(false);
			heaterScript.enemyInVision--;
			heaterScript.CheckHeaterOn();
			
			// Leaving heat vision clears gettingCharged on every comet, not just this one.
			foreach (GameObject go in heaterScript.allComets)
			{
				if (go != null)
				{
					go.GetComponent<HeaterEnemy>().gettingCharged = false;
				}
			}
			
			// The main slot is released only if overcharge is still on.
			if (heaterScript.overchargeOn && mainCharged)
			{
				mainCharged = false;
				heaterScript.gotMainCharged = false;
			}
		}
	}
	
	void OnCollisionEnter(Collision other)
	{
		if (other.transform.tag == "Planet")
		{
			endTime = Time.time;
			
			Vector3 colPoint = Vector3.zero;
			// Only the last contact point is kept. Its z is then flattened to 0.
			for (int i = 0; i < other.contacts.Length; i++)
			{
				colPoint = other.contacts[i].point;
			}
			
			colPoint =  new Vector3(colPoint.x, colPoint.y, 0);
			GameObject crackGO = (GameObject)Instantiate(crack, colPoint, crack.transform.rotation);
			crackGO.transform.LookAt(planet.transform.position, Vector3.left);
			// Parenting the crack to the planet makes it follow the planet's movement.
			crackGO.transform.parent = planet.transform;
			
			
			GameDirector.PlaySound(Sounds.SoundClips.icePlanetImpact, false);
	
			// Planet impacts use RemoveEntrySpawned, while destruction by heat uses RemoveEntry.
			spawnScript.RemoveEntrySpawned(directorEnemyIndex);
			if (isMelting)
			{
				heaterScript.enemyInVision--;
			}
			
			if (GameDirector.isTutorial)
			{
			GameDirector.tutorialFailKills++;
				GameObject.FindGameObjectWithTag("TutorialManager").GetComponent<TutorialManager>().SetFill(false, false);
			}
			
			heaterScript.CheckHeaterOn();
			// Each impact adds 10 to heaterDamage and deals 10 damage through the GameManager.
			GameDirector.heaterDamage += 10;
			gmScript.TakeDamage(10);
			heaterScript.allComets.Remove(gameObject);
			if (mainCharged)
			{
				heaterScript.gotMainCharged = false;
			}
			Destroy(gameObject);
		}
	}
	
	public void MarkIsRampage(bool isRampEnemy)
	{
		isRampageEnemy = isRampEnemy;
		
		// Looks up the heater here rather than relying on Start, so this works whether or not
		// Start has run.
		heaterScript = GameObject.FindGameObjectWithTag("Heater").GetComponent<Heater>();
		heaterScript.allComets.Add(gameObject);
	}
	
	public void Stun()
	{
		stunned = true;
		// The stun lasts stunLength2 at healthLvl 5 and stunLength1 otherwise. Overlapping stuns
		// each start a ResumeStun, and the first one to finish unfreezes the comet.
		float stunTime = DataManager.healthLvl == 5 ? GameDirector.stunLength2 : GameDirector.stunLength1;
		freezeVisual.SetActive(true);
		StartCoroutine("ResumeStun", stunTime);
	}
	
	IEnumerator ResumeStun(float time)
	{
		yield return new WaitForSeconds(time);
		freezeVisual.SetActive(false);
		stunned = false;
	}
}
