using UnityEngine;
using System.Collections;

/// <summary>
/// Saucer that flies toward the planet, stops within attack distance, fires at set intervals, and
/// can be shot, lasered, stunned or blown up.
/// </summary>
public class Ufo : MonoBehaviour 
{
	private float attackDistance = 6f;
	private float attackInterval = 1.5f;
	private int damageValue = 5;
	
	private int uvAnimationTileX = 8;
	private int uvAnimationTileY = 4;
	private float framesPerSecond = 30;
	private GatlingGun gatlingScript;
	private tk2dAnimatedSprite mySprite;
	private SpawnManager spawnScript;
	public GameObject alienObj;
	public GameObject visibilityPlane;
	public float health = 50f;
	private float maxHealth = 50f;
	private GameObject gameManager;
	private GameObject planet;
	private float xLimit = 12f, yLimit = 9f;
	private float speed;
	public GameObject laser;
	public GameObject laserImpactVisual;
	private tk2dAnimatedSprite laserImpactAnim;
	private bool canAttack;
	private bool colliderOff = true;
	private float lastAttackTime;
	private int damage;
	private float laserTimer;
	public Transform freeze;
	private int visualIndex = 1;
	public bool freezeOn;
	public float time;
   	public bool playAnim;
   	public int index;
   	public Transform explosion;
   	private Transform myTransform;
   	public AudioClip explosionSound;
   	public AudioClip attackSound;
   	public bool inVision;
   	private BloodParticleSystemExplosion explosionScript;
   	private bool changedToTwo, changedToThree;
   	private int directorEnemyIndex;
   	private float startTime;
   	private float endTime;
   	public bool isRampageEnemy;
   	private bool isInstaKill;
   	private bool laserOn;
   	private bool isLasered;
	public bool isVisibleOn;
	private bool stunned;
	public GameObject freezeVisual;
	public GameObject freezeVisual2;
	private bool playerHasLaser;
	private bool exploded;

	// Use this for initialization
	void Start () 
	{
		
		gatlingScript = GameObject.FindGameObjectWithTag("GatlingGun").GetComponent<GatlingGun>();
		explosionScript = GameObject.FindGameObjectWithTag("Explosions").GetComponent<BloodParticleSystemExplosion>();
		spawnScript = GameObject.FindGameObjectWithTag("SpawnManager").GetComponent<SpawnManager>();
		
		// make an entry into the spawning script so it keeps track of what to take away in score and how long to report damage
		directorEnemyIndex = GameDirector.enemyCount;
		spawnScript.damagTimes.Add(directorEnemyIndex, GameDirector.GetUfoTimer());
		spawnScript.spawnedEnemies.Add(directorEnemyIndex, gameObject.GetComponent<RampageEnemy>());

		// turn off collider until we reach the first limit, when the object is within our vision
		collider.enabled = false;
		mySprite = alienObj.GetComponent<tk2dAnimatedSprite>();
		myTransform = transform;
		// cache the game manager
		gameManager = GameObject.FindGameObjectWithTag("GameManager");
		// turn off the laser
		laser.active = false;
		// set the rotational target so we may later lookat it
		planet = GameObject.Find("Planet");
		// aim us at it
		transform.LookAt(planet.transform.position);
		// flip, depending on our location, so we face the right way

		if(transform.localEulerAngles.y > 180f)
		{
				transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 270f, 90f);
		}
		else
		{
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 90f, -90f);
		}
		// grab our stats determine by the director at spawn
		health = GameDirector.ufoHealth;
		maxHealth = health;
		speed = GameDirector.ufoSpeed;
		attackInterval = GameDirector.ufoAttackInterval;
		attackDistance = GameDirector.ufoAttackDistance;
		damageValue = GameDirector.ufoAttackDamage;
		
		mySprite.Play("Anim1");
		
		// Handle instakill upgrade
		bool meetsLevelRequirementForInstaKill = DataManager.gatlingLvl>=3?true:false;
		isInstaKill = false;
		laserOn = DataManager.gatlingLvl>=4?true:false;
		if(meetsLevelRequirementForInstaKill)
		{
			float randInsta = Random.Range(0f,1f);
			// Roughly a 20% chance, and only at gatling level 3 or higher.
			if(randInsta>.80f)
				isInstaKill = true;
		}
		
		laserTimer = Time.time;
		freezeVisual.SetActive(false);
		freezeVisual2.SetActive(false);
		laserImpactAnim = laserImpactVisual.GetComponent<tk2dAnimatedSprite>();
		laserImpactVisual.SetActive(false);
		if(DataManager.gatlingLvl>3)
			playerHasLaser = true;
		else
			playerHasLaser = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		CheckHealthVisualIndex();
		if(!stunned)
		{
			if(!canAttack)
			{
				myTransform.Translate(Vector3.forward * Time.deltaTime * speed);
			}
			else
			{
				if(health<maxHealth/2)
				{
					mySprite.Play("Idle2");
				}
				else
				{
					mySprite.Play("Idle1");
				}
			}
		
		
			Attack();
			
		}
		CheckLaser();
	}

	private void CheckLaser()
	{
		if(laserOn && isLasered)
		{
			// Drains 100 health per second while inside the beam. Insta-kill or overcharge brings
			// health to zero at once.
			health -= 100*Time.deltaTime;
			if(isInstaKill || gatlingScript.overChargeOn)
				health = 0;
			if(health<=0)
				Explode();
		}
	}
	
	private void CheckHealthVisualIndex()
	{
		if(stunned
			)
			return;
		if(health<maxHealth/2 && !changedToTwo)
		{
			changedToTwo = true;
			if(!canAttack)
			{
				// Keeps the frame position when switching to the damaged clip. For example, 0.5 s
				// at 30 fps over a 32-frame clip gives frame 15.
				int frame = (int)(mySprite.ClipTimeSeconds * mySprite.ClipFps) % mySprite.CurrentClip.frames.Length;
				mySprite.PlayFromFrame("Anim2", frame);
			}
			else
				mySprite.Play("Idle2");
		}
	}
	
	private void Attack()
	{
		if(!canAttack)
		{
			if(Vector3.Distance(transform.position, planet.transform.position)<attackDistance)
			{
				speed = 0f;
				canAttack = true;
				laser.active = true;
				laserTimer = Time.time;
			}
			
		}
		else
		{
			// laserTimer starts at Time.time when the saucer reaches range and then grows by
			// deltaTime each frame it is not stunned; lastAttackTime is read off the same clock.
			// lastAttackTime starts at 0, so the first check passes at once.
			laserTimer += Time.deltaTime;
			if(laserTimer>lastAttackTime+attackInterval)
			{
				lastAttackTime = laserTimer;
				damage = damageValue;
				gameManager.SendMessage("TakeDamage", damage);
				GameDirector.ufoDamage += damage;
			}
		}
	}
	
	// Called when this ENEMY is killed
	public void Explode()
	{
		// Two hits in one frame both reach here before the object is destroyed; count it once.
		if(exploded) return;
		exploded = true;
		// create an explosion!
		explosionScript.SpawnBlood(transform.position, 3);
		GameDirector.PlaySound(Sounds.SoundClips.ufoExplode);
		// add score to total
		GameDirector.AddScore(GameDirector.ufoScore);
		if(isInstaKill) gatlingScript.EnableInstaKillVisual(transform);
		// do NOT count as man; part of rampage wave!!
	if(!isRampageEnemy) GameDirector.kills++;
		if(GameDirector.isTutorial)
		{
			GameDirector.tutorialKills++;
			GameObject.FindGameObjectWithTag("TutorialManager").GetComponent<TutorialManager>().SetFill(false, true);
		}
		

		gatlingScript.enemiesInVision--;
		spawnScript.RemoveEntry(directorEnemyIndex);
		// destory ourselves
		Destroy(gameObject);
	}
	
	
	/// <summary>
	/// Clears the saucer at the end of a wave with no score, sound or kill count, but still keeps
	/// the vision count and spawn entries in step.
	/// </summary>
	public void ExplodeEndWave()
	{
		// create an explosion!
		explosionScript.SpawnBlood(transform.position, 3);
		
		gatlingScript.enemiesInVision--;
		spawnScript.RemoveEntry(directorEnemyIndex);
		// destory ourselves
		Destroy(gameObject);
	}
	
	public void IsVisible() 
	{
		StartCoroutine("EnableCollider");
	}
	
	/// <summary>
	/// The colliders turn on only 0.2 s after becoming visible, so the saucer cannot be hit before
	/// then.
	/// </summary>
	IEnumerator EnableCollider()
	{
		yield return new WaitForSeconds(.2f);
		 gameObject.collider.enabled = true;
		alienObj.collider.enabled = true;
		isVisibleOn = true;
	}
	
	public void GetBulletDamage(float dmg)
	{
		// An insta-kill saucer dies to any bullet hit.
		if(isInstaKill) dmg = 1000f;
		health -= dmg;
		if(health<=0)
		{
			Explode();
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(laserOn && other.transform.tag == "LaserBeam")
		{
			if(!isLasered)
			{
				laserImpactVisual.SetActive(true);
				laserImpactAnim.Play("LaserImpact");
			}
			isLasered = true;
		}

	
	}
	
	void OnTriggerExit(Collider other)
	{
		if(laserOn && other.transform.tag == "LaserBeam")
		{
			isLasered = false;
			laserImpactAnim.Stop();
			laserImpactVisual.SetActive(false);
		}
	}
	
	public void Stun()
	{
		stunned = true;
		if(changedToTwo)
		{
			mySprite.Play("Idle2");
			freezeVisual2.SetActive(true);
		}
		else
		{
			mySprite.Play("Idle1");
			freezeVisual.SetActive(true);
		}
		
		laser.SetActive(false);
		
		// At health level 5 the longer stun length is used.
		float time = DataManager.healthLvl==5?GameDirector.stunLength2:GameDirector.stunLength1;
		
		StartCoroutine("ResumeStun", time);
	}
	
	IEnumerator ResumeStun(float time)
	{
		yield return new WaitForSeconds(time);
		stunned = false;
		if(changedToTwo)
		{
			mySprite.Play("Anim2");
		}
		else
		{
			mySprite.Play("Anim1");
		}
		freezeVisual.SetActive(false);
		freezeVisual2.SetActive(false);
		// The laser comes back only if the saucer had already reached attack range.
		if(canAttack)
		{
			laser.SetActive(true);
		}
	}
	
	public void MarkIsRampage(bool isRampEnemy)
	{
		isRampageEnemy = isRampEnemy;
	}
}
