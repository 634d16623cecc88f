/*
 * Runs the player's saw. Init must be called first: it caches references and applies the level's
 * damage, visuals and charged-shot timer. Update then does nothing while on is false. Enemies
 * touching the trigger take up to three slots in enemiesArray and receive sawDamage per second
 * while the saw spins. A positive enemiesInVision, kept by other scripts, keeps the spin going,
 * and the spin stops baseSawTime seconds after that count reaches zero. From level 4, a random
 * timer charges the saw and then shoots the visible blade off, replacing it with a new one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Saw : MonoBehaviour {

	private AudioManager audioManager;
	private PlayerScript playerScript;
	private SawMove sawMoveScript;
	
	private float smoothingSpeed;
	private float speed = 0.25f;
	private float deltaMultiplier;
	private float finalDelta;
	private float lerpDelta;
	private float delta;
	
	private float maxSpeed = 400;
	
	private Transform myTransform;
	
	private float sawSpeed;
	
	private float sawDamage = 25;
	private GameObject currentEnemy;
	public bool enemyContact;
	
	private float spinDirection;
	public GameObject sawVisual; 
	private tk2dAnimatedSprite sawAnimVisual;
	public bool sawIsOn;
	private float slowDownIndexOn = 0.2f;
	private float slowDownIndexContactOn = 0.4f;
	private float slowDownIndexContactOff = 0.1f;
	private float slowDownIndexOff = 0f;
	
	public List<GameObject> currentEnemies = new List<GameObject>();
	
	public Dictionary<int, GameObject> enemiesDictionary = new Dictionary<int, GameObject>();
	
	public GameObject bloodParticleSystem;
	
	private float baseSawTime = 0.7f;
	private float addedSawTime;
	private float sawActiveTime = 3.7f;
	private float sawTimer;
	
	private bool startedSawAnim;
	
	public int enemiesInVision;
	public float enemyDirection;
	
	/// <summary>
	/// Has three fixed slots. An entering SawEnemy takes the first free one and records its index
	/// in listIndex. With all three taken, a fourth enemy gets no slot but still sets enemyContact.
	/// </summary>
	public GameObject[] enemiesArray = new GameObject[3];
	
	public bool on;
	
	private bool disabled;
	
	private float projectileTimer1 = 20;
	private float projectileTimer2 = 10;
	
	public GameObject bonusCoin;
	
	private bool debugProjectile = false;
	private bool canProjectile;
	
	private float projectileTimer;
	private float projectileTime;
	
	public GameObject sawVisualPrefab;
	public Transform visualParent;
	public GameObject chargeVisual;
	public GameObject[] visualTiers;
	
	public GameObject sawNormal;
	public GameObject sawUpgrade;
	public GameObject sawUpgradeBase;
	public GameObject sawGlow;
	
	public GameObject glowRings;
	
	private bool isCharged;
	
	public void Init(){

		sawMoveScript = sawVisual.GetComponent<SawMove>();
		
		bool saw = DataManager.GetData(DataManager.DataType.sawLvl) > 0 ? true : false;
		isCharged = false;
		
		if(!saw){
		
			
		}
		
		sawTimer = baseSawTime;
		
		myTransform = transform;
		playerScript = GameObject.FindGameObjectWithTag("PlanetHandle").GetComponent<PlayerScript>();
		audioManager = GameObject.FindGameObjectWithTag("AudioManager").GetComponent<AudioManager>();
		
		bloodParticleSystem.SetActive(false);
		
		// Damage per second, looked up by saw level; CheckDamage scales it by frame time.
		sawDamage = DataManager.sawDmg[DataManager.sawLvl];
		
		canProjectile = DataManager.sawLvl >= 4 ? true : false;
		// Level 4 waits 20 seconds and higher levels wait 10. Each wait is drawn from half that
		// value to the full value, for example 10 to 20 seconds at level 4.
		projectileTimer = DataManager.sawLvl == 4 ? projectileTimer1 : projectileTimer2;
		if(canProjectile || debugProjectile){
			projectileTime = Random.Range(projectileTimer / 2, projectileTimer);
		}
		
		chargeVisual.SetActive(false);
		
		// The sprite reference and tier visuals are set only for levels above 0.
		int level = DataManager.sawLvl;
		if(level > 0){
		
			foreach(GameObject go in visualTiers){
				go.SetActive(false);
			}
			if(level > 3){
				visualTiers[3].SetActive(true);
				
				sawNormal.SetActive(false);
				sawUpgrade.SetActive(true);
				sawUpgradeBase.SetActive(true);

				sawAnimVisual = sawUpgrade.GetComponent<tk2dAnimatedSprite>();
				sawAnimVisual.spriteId = sawAnimVisual.GetSpriteIdByName("t4_saw");
				
				sawGlow.SetActive(false);
			}else{
				visualTiers[DataManager.sawLvl-1].SetActive(true);
				
				sawNormal.SetActive(true);
				sawUpgrade.SetActive(false);

				sawUpgradeBase.SetActive(false);
				
				sawAnimVisual = sawNormal.GetComponent<tk2dAnimatedSprite>();
				sawAnimVisual.spriteId = sawAnimVisual.GetSpriteIdByName("saw");
				
				sawGlow.SetActive(false);
			}
		}
	}
	
	private void Update () {
		
		if(!on) return;
		
		CheckDamage();
		
		BloodParticlesSwitch();
		
		// Each frame an enemy is in vision, the timer is refilled to 0.7 seconds. The countdown
		// below only moves once no enemy is left in vision.
		if(enemiesInVision > 0){
			
			sawTimer = baseSawTime;
			sawIsOn = true;
			
		}else{
			
		}
		
		if(sawIsOn){
			// This makes the animation and the loop sound start once per spin instead of every
			// frame.
			if(!startedSawAnim){
				if(canProjectile){
					if(isCharged){
						sawAnimVisual.Play("SawAnimSpecial");
					}else{
						sawAnimVisual.Play("SawAnimTier4");
					}
					sawGlow.SetActive(true);
				}else{
					sawAnimVisual.Play("SawAnimTest");
				}
				startedSawAnim = true;
				audioManager.PlaySawLoop(true);
			}
			sawTimer -= Time.deltaTime;
			// On time-out, the sprite returns to a still frame that matches the charged state, and
			// the loop sound gives way to the end sound.
			if(sawTimer <= 0){
				sawIsOn = false;
				startedSawAnim = false;
				sawAnimVisual.Stop();
				if(canProjectile){
					if(isCharged){
						sawAnimVisual.spriteId = sawAnimVisual.GetSpriteIdByName("t4_saw_glowing_01");
					}else{
						sawAnimVisual.spriteId = sawAnimVisual.GetSpriteIdByName("t4_saw");
					}
					sawGlow.SetActive(false);
					
				}else{
					sawAnimVisual.spriteId = sawAnimVisual.GetSpriteIdByName("saw");
				}
				addedSawTime = 0;
				sawTimer = baseSawTime;
				audioManager.PlaySawLoop(false);
				audioManager.PlaySound(Sounds.SoundClips.sawEnd);
			}
		}

		if(canProjectile){
			CheckProjectile();
		}
	}

	public void SpinSaw(float direction){
	
	}
	
	private void CheckProjectile(){
		
		// The charge timer holds its value outside play, during boss fights, and during a rampage
		// unless rampageEnemy equals 2.
		if(!GameDirector.inGame || (GameDirector.isRampage && GameDirector.rampageEnemy != 2) || GameDirector.isBoss) return;
		
		projectileTime -= Time.deltaTime;
		if(projectileTime < 0){
			
			isCharged = true;
			sawAnimVisual.spriteId = sawAnimVisual.GetSpriteIdByName("t4_saw_glowing_01");
			projectileTime = Random.Range(projectileTimer / 2, projectileTimer);
			StartCoroutine("ShootSawCoroutine");
		}
		
	}
	
	private IEnumerator ShootSawCoroutine(){
		
		yield return  new WaitForSeconds(1f);
		ShootSaw();
		
	}
	
	private IEnumerator AnimateSaw(){
		
		yield return new WaitForSeconds(baseSawTime);
		addedSawTime = 0;
		sawAnimVisual.Stop();
		sawIsOn = false;
		
	}
	
	private void CheckDamage(){
		
		if(enemyContact && sawIsOn){
			
			// Every occupied slot takes the full amount. At 60 fps with sawDamage 25, that is
			// about 0.42 per enemy per frame.
			float thisDamage = sawDamage * Time.deltaTime;
			
			if(enemiesArray[0] != null || enemiesArray[1] != null || enemiesArray[2] != null){
				
				foreach(GameObject go in enemiesArray){
					
					if(go != null){
						go.SendMessage("DoDamage",thisDamage);
					}
					
				}
				
				playerScript.sawIndex = slowDownIndexContactOn;
				
			}else{
				
				// This runs when the slots emptied without OnTriggerExit clearing contact, such as
				// after enemies died in the saw, so contact ends here.
				playerScript.sawIndex = 1;
				enemyContact = false;
			}
			
		}else if(enemyContact){
			if(enemiesArray[0] != null || enemiesArray[1] != null || enemiesArray[2] != null){
				
				playerScript.sawIndex = slowDownIndexOff;
				
			}else{
				
				playerScript.sawIndex = 1;
				
				enemyContact = false;
			}
		}
	}
	
	private void BloodParticlesSwitch(){
		
		if(enemyContact && sawIsOn){
			
			bloodParticleSystem.SetActive(true);
			
		}else{
			if(bloodParticleSystem.activeSelf){
				// While the particles stay active, each frame starts another delayed switch-off,
				// and the first one to finish turns them off.
				StartCoroutine("TurnOffBlood", 0.35f);
			}
		}
		
	}
	
	private IEnumerator TurnOffBlood(float time){
		
		yield return new WaitForSeconds(time);
		bloodParticleSystem.SetActive(false);
		
	}
	
	private void DoDamage(){
		
		sawAnimVisual.Play("SawAnimTest");
		addedSawTime += baseSawTime;

	}
	
	private void OnTriggerEnter(Collider other){
		
		if(other.tag == "SawEnemy"){
			// Rotates the enemy's world position into this saw's local axes and keeps the y
			// component.
			enemyDirection = transform.InverseTransformDirection(other.gameObject.transform.position).y;
			enemyContact = true;
			currentEnemy = other.gameObject;
			
			for(int i = 0; i < enemiesArray.Length; i++){
				if(enemiesArray[i] == null){
					enemiesArray[i] = other.gameObject;
					other.GetComponent<SawEnemy>().listIndex = i;	
					other.GetComponent<SawEnemy>().inList = true;
					break;
				}
			}

			if(sawIsOn){
				
				playerScript.sawIndex = slowDownIndexContactOff;
			}else{
				
				playerScript.sawIndex = slowDownIndexOff;
			}
			
			
		}
		
		
	}
	
	private void OnTriggerExit(Collider other){
		
		if(other.tag == "SawEnemy"){
			
			if(other.GetComponent<SawEnemy>().inList){
				// Frees the slot the enemy recorded on entry; an enemy that never got a slot skips
				// this.
				enemiesArray[other.GetComponent<SawEnemy>().listIndex] = null;
				other.GetComponent<SawEnemy>().inList = false;
			}
			
			
			if(enemiesArray[0] == null && enemiesArray[1] == null && enemiesArray[2] == null){
				enemyContact = false;
				playerScript.sawIndex = 1;
			}
			
		}
	}
	
	public void TurnOn(bool switchOn){
		
		// Switching on and switching off both reset the spin state and silence the loop.
		on = switchOn;
		addedSawTime = 0;
		sawAnimVisual.Stop();
		sawIsOn = false;
		startedSawAnim = false;
		audioManager.PlaySawLoop(false);
	}
	
	public void TurnOffSound(){
		audioManager.PlaySawLoop(false);
	}
	
	public void EnableCoin(Transform trans){
		
		// The coin appears one unit along the given transform's up axis, with that transform's
		// rotation.
		bonusCoin.transform.position = trans.position + trans.up;
		bonusCoin.transform.rotation = trans.rotation;
		bonusCoin.SetActive(true);
		
	}
	
	private void ShootSaw(){
		
		GameObject go = (GameObject)Instantiate(sawVisualPrefab, visualParent.transform.localPosition, sawVisualPrefab.transform.rotation);
		
		sawVisual.transform.parent = null;
		
		go.transform.parent = visualParent.transform;
		
		sawVisual = go;
		sawAnimVisual = sawVisual.GetComponent<tk2dAnimatedSprite>();
		
		// Set runs on the old blade's SawMove before the reference moves to the new blade.
		// Swapping these two lines would call Set on the new blade instead.
		sawMoveScript.Set();
		sawMoveScript = sawVisual.GetComponent<SawMove>();
		sawMoveScript.parent = visualParent;
		
		// The new blade starts idle and uncharged, so the next spin uses the plain tier 4
		// animation.
		sawIsOn = false;
		sawTimer = 0;
		startedSawAnim = false;
		isCharged = false;
		audioManager.PlaySawLoop(false);
		
	}
	
	
}
