/*
 * Drives one meteor enemy: it spirals in toward the planet, and on hitting a castle it is
 * deflected and flies back out, either straight or on an outward spiral. Start registers the
 * meteor with the spawn manager under the current GameDirector enemy count. Update picks one
 * motion per frame in this order: frozen, deflected, pulled, stunned. The collision and trigger
 * handlers set the flags Update reads (deflected, isProjectile, isPulled) and settle scoring,
 * planet damage and destruction. Stun and IsVisible use coroutines that clear their effect after a
 * delay.
 */
using UnityEngine;
using System.Collections;

public class Meteorit : MonoBehaviour {

	Vector3 originPoint = new Vector3(0f, 0f, 0f);
	float radius = 20f;
	float radiusSpeed = 2f;
	float distanceToSelfDestruct = 20f;
	
	PlayerScript playerScript;
	BloodParticleSystemCastle particlesScript;
	SpawnManager spawnScript;
	BloodParticleSystemExplosion explosionScriptBig;
	
	Transform myTransform;
	GameObject gameManager;
	public Transform ufoExplosionObject;
	public Texture2D redMeteor;
	GameObject planet;
	float speed;
	public GameObject crack;
	public bool deflected = false;
	Vector3 spawnPoint;
	float degree;
	float radian;
	
	float speeding;
	float radiusSpeeding;
	
	float initialSpeed;
	
	bool isProjectile = false;
	
	int castleScoreValue = 10;
	
	public Transform freeze;
	public bool freezeOn = false;
	
	public AudioClip meteorHitSound;
	
	public GameObject visual;
	bool changedVisual = false;
	
	float xLimit = 12f;
	float yLimit = 9f;
	
	float startTime;
	float endTime;
	float totalTime;
	
	int directorEnemyIndex;
	
	public bool isRampageEnemy;
	
	/// <summary>
	/// Fixed starting angles, in degrees, used in the tutorial one after another in place of the
	/// random angle.
	/// </summary>
	private int[] tutorialAngles = new int[] {120, 50, 180, 210, 210}; 
	
	bool canKill;
	public GameObject projectileCollider;
	
	void Start () {
		playerScript = GameObject.FindGameObjectWithTag("PlanetHandle").GetComponent<PlayerScript>();
		particlesScript = GameObject.FindGameObjectWithTag("CastleParticles").GetComponent<BloodParticleSystemCastle>();
		spawnScript = GameObject.FindGameObjectWithTag("SpawnManager").GetComponent<SpawnManager>();
		explosionScriptBig = GameObject.FindGameObjectWithTag("Explosions").GetComponent<BloodParticleSystemExplosion>();
		
		
		// This index is the key for both spawn manager entries, and every later RemoveEntry or
		// RemoveEntrySpawned call passes it back.
		directorEnemyIndex = GameDirector.enemyCount;
		spawnScript.damagTimes.Add (directorEnemyIndex, GameDirector.GetMeteorTimer());
		spawnScript.spawnedEnemies.Add (directorEnemyIndex, this.gameObject.GetComponent<RampageEnemy>());
		
		gameManager = GameObject.FindGameObjectWithTag("GameManager");
		myTransform = transform;
		degree = Random.Range(0f, 360f);
		
		if(GameDirector.isTutorial) {
			// Each tutorial meteor takes the next angle and advances the shared index, so a sixth
			// meteor in one tutorial would read past the five entries.
			degree = tutorialAngles[GameDirector.tutorialMeteorIndex];
			myTransform.localPosition = new Vector3(200f, 0f, myTransform.localPosition.z);
			GameDirector.tutorialMeteorIndex++;
		}
		
		planet = GameObject.Find("PlanetHandle");
		
		this.transform.LookAt(planet.transform.position);
		
		speed = GameDirector.meteorSpeed;
		initialSpeed = speed;
		// The angular speed grows by half its starting value each second. The inward radius speed
		// is a tenth of it and also grows by half. Example: meteorSpeed 20 gives speeding 10,
		// radiusSpeed 2 and radiusSpeeding 1.
		speeding = speed/2f;		
		
		radiusSpeed = speed/10;
		radiusSpeeding = radiusSpeed/2f;
		
		zOffset = Random.Range(-0.5f, 0.5f);
		
		// After LookAt only the sign of the facing matters: the yaw is snapped to 270 or 90 and
		// paired with a matching roll. The same snap runs again after each deflection.
		if(this.transform.localEulerAngles.y > 180) {
			this.transform.localEulerAngles = new Vector3(this.transform.localEulerAngles.x, 270, 90);
		}else {
			this.transform.localEulerAngles = new Vector3(this.transform.localEulerAngles.x, 90, -90);
		}	
		
		DeactivateFreeze();
		
		projectileCollider.SetActive(false);
		
		
		// Only at castle level 3 or higher does a deflected meteor switch on its projectile
		// collider and destroy other enemies in OnTriggerEnter.
		if(DataManager.castleLvl >= 3)
			canKill = true;
		
		pullCenter = playerScript.pullCenter;
		freeze.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Spirals inward: the angle grows and the radius shrinks, and both rates speed up over time.
	/// With a y of minus sine, a growing angle turns clockwise. Example: degree 90 and radius 20
	/// give (0, -20). The sprite is first shown on the first call, so it stays hidden until the
	/// meteor moves.
	/// </summary>
	Vector3 CircularMove () {	
		
		if(!visualOn) {
			visual.SetActive(true);
			visualOn = true;
		}

		degree += speed * Time.deltaTime;
		radius -= radiusSpeed * Time.deltaTime;
	 
		radian = degree / 180 * Mathf.PI;
	 
		float x = originPoint.x + (Mathf.Cos (radian) * radius);
		float y = originPoint.y - (Mathf.Sin (radian) * radius);
		
		speed += speeding * Time.deltaTime;
		radiusSpeed += radiusSpeeding * Time.deltaTime;
		
		
		// The depth is -2.2 shifted by zOffset from Start, which is between -0.5 and 0.5.
		Vector3 finalPoint = new Vector3(x, y, -2.2f + zOffset);

		return finalPoint;		
	}
	
	/// <summary>
	/// Outward spiral for a projectile: the angle turns 1.4 times faster than speed and the radius
	/// grows. Unlike CircularMove, speed itself no longer grows here.
	/// </summary>
	Vector3 CircularMoveBack () {		
		degree += (speed*1.4f) * Time.deltaTime;
		radius += radiusSpeed * Time.deltaTime;
	 
		radian = degree / 180 * Mathf.PI;
	 
		float x = originPoint.x + (Mathf.Cos (radian) * radius);
		float y = originPoint.y - (Mathf.Sin (radian) * radius);
		
		radiusSpeed += radiusSpeeding * Time.deltaTime;
		
		
		Vector3 finalPoint = new Vector3(x, y, -1f);
		
		return finalPoint;		
	}
	
	int castleCounter = 0;
	
	void Update () {
		if(!freezeOn) {
			if(!deflected) {
				// A pulled meteor leaves the spiral and moves straight to pullCenter at 40 units
				// per second. A stunned meteor stays still.
				if(!isPulled) {
					if(!stunned) {
						myTransform.position = CircularMove();
						myTransform.Rotate(Vector3.up * Time.deltaTime * 150);
					}
				}else {
					Vector3 direction = Vector3.Normalize(pullCenter.position - transform.position);
					myTransform.position += direction * Time.deltaTime * 40;
				}			
			}else {
				if(!isProjectile) {
					if(!stunned) {
						// Moves backward along its local forward axis at 1.35 times the starting
						// speed. After the snap in OnCollisionEnter, that axis points toward the
						// planet, so the meteor flies away from it.
						myTransform.Translate(Vector3.forward * Time.deltaTime * -(initialSpeed * 1.35f));
						// Once the meteor is more than 20 units from the planet, it destroys
						// itself.
						if(Vector3.Distance(transform.position, planet.transform.position) > distanceToSelfDestruct) {
							Destroy(gameObject);
						}
					}
				}else {
					// Projectile movement does not check stunned.
					myTransform.position = CircularMoveBack();
					myTransform.Rotate(Vector3.up * Time.deltaTime * 150);
					if(Vector3.Distance(transform.position, planet.transform.position) > distanceToSelfDestruct) {
						Destroy(gameObject);
					}
				}
			}
		}
	}
	
	void OnCollisionEnter (Collision other) {
		if(!deflected) {
			if(!GameDirector.gameOver) {
				if(other.transform.tag == "JumpingCastle") {
					// While the planet spins fast, the castle does not deflect, and the meteor
					// keeps falling.
					if(GameDirector.fastSpinning) {
						return;
					}
					
					deflected = true;					
					particlesScript.SpawnBlood();
					if(canKill) {
						projectileCollider.SetActive(true);					
					}
					transform.parent = null;
					
					// The sprite after deflection depends on castle level: level 4 or higher uses
					// id 1, level 3 uses id 3, and any lower level uses id 2.
					if(DataManager.castleLvl > 3) {
						visual.GetComponent<tk2dSprite>().spriteId = 1;
					}else if(DataManager.castleLvl == 3) {
						visual.GetComponent<tk2dSprite>().spriteId = 3;
					}else {
						visual.GetComponent<tk2dSprite>().spriteId = 2;
					}
					
					CastleAnim anim = other.gameObject.GetComponent<CastleAnim>();
					anim.PlayAnim();
					this.transform.LookAt(planet.transform.position);
		
					if(this.transform.localEulerAngles.y > 180) {
						this.transform.localEulerAngles = new Vector3(this.transform.localEulerAngles.x, 270, 90);
					}else {
						this.transform.localEulerAngles = new Vector3(this.transform.localEulerAngles.x, 90, -90);
					}	
					
					// Speed doubling has no effect on the straight flight back, which uses
					// initialSpeed.
					speed *= 2;
					
					
					GameDirector.AddScore(GameDirector.meteorScore);
					if(!isRampageEnemy) {
						GameDirector.kills++;
					}
					
					if(GameDirector.isTutorial) {
						GameDirector.tutorialKills++;
						GameObject.FindGameObjectWithTag("TutorialManager").GetComponent<TutorialManager>().SetFill(false, true);
					}
					
					GameManager.comboChain++;
					
					spawnScript.RemoveEntry(directorEnemyIndex);
				}
			
				
				// The second castle type also makes the meteor a projectile. Its collider becomes
				// a trigger, so Update follows CircularMoveBack and later hits arrive in
				// OnTriggerEnter.
				if(other.transform.tag == "JumpingCastle2") {
					deflected = true;
					
					transform.parent = null;
					
					CastleAnim anim = other.gameObject.GetComponent<CastleAnim>();
					anim.PlayAnim();
					this.transform.LookAt(planet.transform.position);
		
					if(this.transform.localEulerAngles.y > 180) {
						this.transform.localEulerAngles = new Vector3(this.transform.localEulerAngles.x, 270, 90);
					}else {
						this.transform.localEulerAngles = new Vector3(this.transform.localEulerAngles.x, 90, -90);
					}	
					
					speed *= 2;
					
					GameDirector.AddScore(GameDirector.meteorScore);
					if(!isRampageEnemy) {
						GameDirector.kills++;
					}
					GameManager.comboChain++;
					spawnScript.RemoveEntry(directorEnemyIndex);
					
					isProjectile = true;
					collider.isTrigger = true;
					renderer.material.mainTexture = redMeteor;
				}
			}
				
		
			if(!deflected && other.transform.tag == "Planet") {
				
				
				Vector3 contactPoint = Vector3.zero;
				// Keeps the last contact point. If there are no contacts, the crack is placed at
				// the origin.
				for(int i = 0; i < other.contacts.Length; i++) {
					contactPoint = other.contacts[i].point;
				}
				
				// A meteor that was pulled leaves no crack, plays no sound and does no damage, but
				// it is still unregistered and destroyed.
				if(!isPulled) {
					contactPoint = new Vector3(contactPoint.x, contactPoint.y, 0);
					
				
					GameObject crackGO = (GameObject) Instantiate(crack, contactPoint, crack.transform.rotation);
					crackGO.transform.LookAt(planet.transform.position, Vector3.left);
					crackGO.transform.parent = planet.transform;
					
					GameDirector.PlaySound(Sounds.SoundClips.meteorImpact, false);
				}
				
				
				// Impact uses RemoveEntrySpawned, while deflections and kills use RemoveEntry.
				spawnScript.RemoveEntrySpawned(directorEnemyIndex);
				if(GameDirector.isTutorial) {
					GameDirector.tutorialFailKills++;
					GameObject.FindGameObjectWithTag("TutorialManager").GetComponent<TutorialManager>().SetFill(false, false);
				}
				if(!isPulled) {
					gameManager.SendMessage("TakeDamage", 10);
					GameDirector.meteorDamage += 10;
				}
				Destroy(this.gameObject);
			}
			
		}
		
	}
	
	void OnTriggerEnter (Collider other) {
		// The puller only catches meteors that have not been deflected. Parenting to the player
		// makes the meteor turn with the planet while Update moves it to pullCenter.
		if(other.transform.tag == "Puller" && !deflected) {
			isPulled = true;
			transform.parent = playerScript.transform;
		}
		
		
		if(canKill) {
			if(other.transform.tag == "Ufo") {
				Ufo ufoScript = other.GetComponent<Ufo>();
				// Ufo, meteor and heater targets are only hit once their isVisibleOn is set. Saw
				// enemies are hit at once.
				if(ufoScript.isVisibleOn) {
					GameDirector.ufos++;
					ufoScript.Explode();
					explosionScriptBig.SpawnBlood(this.transform.position, 6);
					Destroy(this.gameObject);
				}
			}
			
			if(other.transform.tag == "Meteorit") {
				Meteorit meteorScript = other.GetComponent<Meteorit>(); 
				
				if(meteorScript.isVisibleOn) {
					GameDirector.meteors++;
					GameDirector.AddScore(GameDirector.meteorScore);
					if(!isRampageEnemy) {
						GameDirector.kills++;
					}
					
					if(GameDirector.isTutorial) {
						GameDirector.tutorialKills++;
					}
					
					// The target meteor is unregistered here. This meteor's Explode then
					// unregisters itself before both are destroyed.
					spawnScript.RemoveEntry(meteorScript.directorEnemyIndex);
					Explode();
					explosionScriptBig.SpawnBlood(this.transform.position, 6);
					Destroy(other.transform.gameObject);
					Destroy(this.gameObject);
				}
			}
			
			if(other.transform.tag == "HeaterEnemy") {
				HeaterEnemy heaterScript = other.GetComponent<HeaterEnemy>();
				if(heaterScript.isVisibleOn) {
					GameDirector.heaters++;
					heaterScript.DestroyGO();
					explosionScriptBig.SpawnBlood(this.transform.position, 6);
					Destroy(this.gameObject);
				}
			}
			
			if(other.transform.tag == "SawEnemy") {
				GameDirector.saws++;
				
				SawEnemy sawScript = other.GetComponent<SawEnemy>();
				sawScript.Dead();
				explosionScriptBig.SpawnBlood(this.transform.position, 6);
				Destroy(this.gameObject);
			}
		}
	}
	
	public void ActivateFreeze () {
		
		Vector3 position = myTransform.position;
		
		// Freezes only inside a box of ±12 on x and ±9 on y. Outside it the meteor is removed.
		// Example: (13, 0) is destroyed, and (11, 8) is frozen.
		if(position.x < xLimit && position.x > -xLimit && position.y > -yLimit && position.y < yLimit) {
			freeze.gameObject.active = true;
			freezeOn = true;
		}else {
			Destroy(this.gameObject);
		}
	}
	
	public void DeactivateFreeze () {
	}
	
	public void Explode () {
		spawnScript.RemoveEntry (directorEnemyIndex);
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Like Explode, but it also spawns castle blood. Mine calls this by message when a meteor hits
	/// it.
	/// </summary>
	public void ExplodeEndWave () {
		particlesScript.SpawnBlood();
		spawnScript.RemoveEntry (directorEnemyIndex);
		Destroy(this.gameObject);
	}

	public void MarkIsRampage(bool isRampEnemy) {
		isRampageEnemy = isRampEnemy;
	}
	
	/// <summary>
	/// Uses cometScore rather than meteorScore, and in the tutorial it also updates the tutorial
	/// fill as a success.
	/// </summary>
	public void DestroyGO () {
		GameDirector.AddScore(GameDirector.cometScore);
		
		if(!isRampageEnemy) {
			GameDirector.kills++;
		}
		if(GameDirector.isTutorial) {
			GameDirector.tutorialKills++;
			GameObject.FindGameObjectWithTag("TutorialManager").GetComponent<TutorialManager>().SetFill(false, true);
		}
			
		spawnScript.RemoveEntry (directorEnemyIndex);
		Destroy(this.gameObject);
	}
	
	public bool isVisibleOn;
	
	/// <summary>
	/// Enemies become hittable by a projectile 0.5 seconds after this call, not at once.
	/// </summary>
	public void IsVisible () {
		StartCoroutine("EnableCollider");
	}
	
	IEnumerator EnableCollider () {
		yield return new WaitForSeconds(0.5f);
		isVisibleOn = true;
	}
	
	private bool isPulled;
	private Transform pullCenter;
	
	private bool stunned;
	
	private float zOffset;
	
	/// <summary>
	/// Stun length is stunLength2 at health level 5 and stunLength1 at any other level. The freeze
	/// visual is shown until ResumeStun hides it and clears stunned.
	/// </summary>
	public void Stun () {
		stunned = true;
		float length = 0;
		if(DataManager.healthLvl == 5) {
			length = GameDirector.stunLength2;
		}else {
			length = GameDirector.stunLength1;
		}
		freeze.gameObject.SetActive(true);
		StartCoroutine("ResumeStun", length);
	}
	
	IEnumerator ResumeStun (float time) {
		yield return new WaitForSeconds(time);
		freeze.gameObject.SetActive(false);
		stunned = false;
	}
	
	private bool visualOn = false;
}
