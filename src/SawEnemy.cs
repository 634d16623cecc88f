/*
 * Drives one biting enemy through timed phases, with each coroutine starting the next one. First
 * comes a 0.6-second jump with the collider off, then 0.5 seconds until the mouth opens, 2.5
 * seconds until the bite, and 1 more second until it explodes. The inJump, inMouth, inBite and
 * inExplode flags mark the current phase, so that a stun, which stops all coroutines, can restart
 * that phase's timer. Saw hits lower health through DoDamage. Death or explosion clears this
 * enemy's slot and vision count in Saw before the object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class SawEnemy : MonoBehaviour {
	
	private Saw sawScript;
	private GameManager gmScript;
	private BloodParticleSystemExplosion explosionScript;
	private SpawnManager spawnScript;
	private int directorEnemyIndex;
	
	public GameObject visual;
	public GameObject visualMouth;
	public GameObject visualGlow;
	private tk2dAnimatedSprite visualTK;
	private tk2dAnimatedSprite mouthAnim;
	private tk2dAnimatedSprite glowAnim;
	
	private float health = 20;
	private float blinkLength = 0.7f;
	private float waitForReveal = 1f;
	
	private float waitForBite;
	private float waitExplode;
	
	private float timeJump = 0.6f;
	private float timeMouthOpen = 0.5f;
	
	private float timeBite = 2.5f;
	private float timeExplode = 1;
	
	private Animator anim;
	
	/// <summary>
	/// Stays 99 until Saw assigns a slot, and is read only while inList is true.
	/// </summary>
	public int listIndex = 99;
	
	public bool inVision;
	public bool inList;
	
	private bool glowIsOn;
	
	private float startTime;
	private float endTime;
	
	public bool isRampageEnemy;
	
	public GameObject freeze1;
	public GameObject freeze2;
	
	private bool chanceForGold;
	
	private Animation legacyAnim;
	
	private bool stunned;
	
	private bool inJump;
	private bool inMouth;
	private bool inBite;
	private bool inExplode;
	
	private void Start () {
		
		legacyAnim = visual.GetComponent<Animation>();
		
		anim = visual.GetComponent<Animator>();
		visual.SetActive(true);
		
		gmScript = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		sawScript = GameObject.FindGameObjectWithTag("Saw").GetComponent<Saw>();
		explosionScript = GameObject.FindGameObjectWithTag("Explosions").GetComponent<BloodParticleSystemExplosion>();
		spawnScript = GameObject.FindGameObjectWithTag("SpawnManager").GetComponent<SpawnManager>();
		
		// Both entries are keyed by GameDirector.enemyCount at Start. Dictionary.Add throws if the
		// key is already present, so each enemy needs a distinct count.
		directorEnemyIndex = GameDirector.enemyCount;
		spawnScript.damagTimes.Add(directorEnemyIndex, GameDirector.GetSawTimer());
		spawnScript.spawnedEnemies.Add(directorEnemyIndex, this.gameObject.GetComponent<RampageEnemy>());
		
		transform.LookAt(new Vector3(0, 0, 0.6f));
		
		// The aim at (0, 0, 0.6) is reduced to one of two fixed poses by yaw: 250 degrees gives
		// (x, 270, 90), and 45 degrees gives (x, 90, -90).
		if(transform.localEulerAngles.y > 180){
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 270f, 90f);
		}else{
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 90f, -90f);
		}
 
		waitForBite = GameDirector.waitForBite;
		waitExplode = GameDirector.waitExplode;
		
		health = GameDirector.sawHealth;
		
		visualMouth.SetActive(false);
		visualGlow.SetActive(false);
		visualTK = visual.GetComponent<tk2dAnimatedSprite>();
		mouthAnim = visualMouth.GetComponent<tk2dAnimatedSprite>();
		glowAnim = visualGlow.GetComponent<tk2dAnimatedSprite>();
		
		// The collider stays off during the jump, so the saw trigger cannot register this enemy
		// until TurnOffJump turns it back on.
		collider.enabled = false;
		
		freeze1.SetActive(false);
		freeze2.SetActive(false);
		
		print("Biter Jump On");
		
		visualTK.Play("Default");
		StartCoroutine("TurnOffJump");		
		inJump = true;
		
		print("Biter Jump On 2");
		print("Visual Active" + visual.activeSelf);
		
		chanceForGold = DataManager.sawLvl >= 3 ? true : false;
		
	}
	
	private IEnumerator TurnOffJump(){
		
		yield return new WaitForSeconds(timeJump);
		
		print ("Jump Off");
		print ("is Playing " + anim.GetCurrentAnimatorStateInfo(0).IsName("EnemySaw_Jump"));
		legacyAnim.Play("EndIdle");
		collider.enabled = true;
		
		StartCoroutine("WaitMouthOpen");
		inMouth = true;
		inJump = false;
	}
	
	private IEnumerator WaitMouthOpen(){
		
		yield return new WaitForSeconds(timeMouthOpen);
		
		visualMouth.SetActive(true);
		visual.SetActive(false);
		mouthAnim.Play("MouthOpen");
		
		StartCoroutine("BiteCoroutine");
		inBite = true;
		inMouth = false;
		inJump = false;
	}
	
	private IEnumerator BiteCoroutine(){
		
		yield return new WaitForSeconds(timeBite);
		
		mouthAnim.Play("Bite");
		visualGlow.SetActive(true);
		GameDirector.PlaySound(Sounds.SoundClips.sawEnemyBite);
		
		glowIsOn = true;
		
		// Alternates the glow alpha between 0.5 and 1 every 0.045 seconds. Invoke is not a
		// coroutine, so a stun does not halt it.
		InvokeRepeating("Glowing", 0, 0.045f);
		
		// Reparenting to PlanetHandle makes the enemy move with that object for its final second.
		transform.parent = GameObject.FindGameObjectWithTag("PlanetHandle").transform;
		
		StartCoroutine("WaitForExplode");
		inExplode = true;
		inBite = false;
		inMouth = false;
		inJump = false;
	}
	
	private IEnumerator WaitForExplode(){
		
		yield return new WaitForSeconds(timeExplode);
		
		// damage to planet and explosion
		gmScript.TakeDamage(10);
		GameDirector.sawDamage += 10;
		Explode();
	}
	
	private IEnumerator StartGlow(){
		
		// Raises alpha by 2 per second, about half a second from transparent to opaque.
		while(glowAnim.color.a < 1){
			
			float alpha = glowAnim.color.a;
			alpha += 2 * Time.deltaTime;
			
			glowAnim.color = new Color(1f, 1f, 1f, alpha);
			
			yield return null;
		}
		
	}
	
	private void Glowing(){
		
		if(glowAnim.color.a == 0.5f) 
		{ 
			glowAnim.color = new Color(1f, 1f, 1f, 1f);}
		else
		{ 
			glowAnim.color = new Color(1f, 1f, 1f, 0.5f);
		}
		
	}
	
	public void DoDamage(float damage){
		
		// Dead already ran for a hit earlier in this frame.
		if(health <= 0) return;
		// For example, with health 20 and sawDamage 25 per second, about 0.8 seconds of spinning
		// contact kills it.
		health -= damage;
		
		if(health <= 0){
			Dead();
		}
		
	}
	
	public void Dead(){
		
		GameDirector.AddScore(GameDirector.sawScore);
		if(!isRampageEnemy) GameDirector.kills ++;
		
		if(GameDirector.isTutorial){
			GameDirector.tutorialKills ++;
			GameObject.FindGameObjectWithTag("TutorialManager").GetComponent<TutorialManager>().SetFill(false, true);
		}
		
		GameDirector.PlaySound(Sounds.SoundClips.sawEnemyExplode);
		
		// Clearing the Saw slot and the vision count keeps Saw from damaging or counting an enemy
		// that is about to be destroyed.
		if(inList){
			sawScript.enemiesArray[listIndex] = null;
		}
		
		if(inVision){
			sawScript.enemiesInVision --;
		}
		
		if(chanceForGold){
			float chance = Random.Range(0.0f, 1.0f);
			// Range returns a value from 0 to 1, so about one kill in ten pays 50 extra and shows
			// the coin, but never in a rampage.
			if(chance > 0.9f && !gmScript.isRampage){
				GameDirector.AddScore(50);
				GotBonusScore();
			}
		}
		
		if(directorEnemyIndex != 0)	spawnScript.RemoveEntry(directorEnemyIndex);
		if(explosionScript != null) explosionScript.SpawnBlood(visualGlow.transform.position, 3);
		Destroy(gameObject);
		
	}
	
	private void GotBonusScore(){
		
		sawScript.EnableCoin(visual.transform);
		
	}
	
	/// <summary>
	/// Unlike Dead, this gives no score, counts a tutorial failure, and removes the SpawnManager
	/// entry through RemoveEntrySpawned.
	/// </summary>
	private void Explode(){
		
		if(inVision){
			sawScript.enemiesInVision --;
		}
		
		if(inList){
			sawScript.enemiesArray[listIndex] = null;
		}
		
		GameDirector.PlaySound(Sounds.SoundClips.sawEnemyExplode);
		
		if(GameDirector.isTutorial){
			GameDirector.tutorialFailKills ++;
			GameObject.FindGameObjectWithTag("TutorialManager").GetComponent<TutorialManager>().SetFill(false, false);

		} 
		
		spawnScript.RemoveEntrySpawned(directorEnemyIndex);
		
		explosionScript.SpawnBlood(visualGlow.transform.position, 3);
		
		Destroy(gameObject);
		
	}
	
	/// <summary>
	/// Clears the same Saw state and SpawnManager entry as Dead, without score, kill count or
	/// GameManager damage.
	/// </summary>
	public void ExplodeEndWave(){
		
		if(inVision){
			sawScript.enemiesInVision --;
		}
		
		if(inList) sawScript.enemiesArray[listIndex] = null;
		
		spawnScript.RemoveEntry(directorEnemyIndex);
		explosionScript.SpawnBlood(visualGlow.transform.position, 3);
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Returns a point on a circle of radius myRadius around the origin, at z -0.6.
	/// </summary>
	private Vector3 GetSpawnPosition(float myRadius){
		
		float angle = UnityEngine.Random.Range(0f, 360f);
		
		float x = 0 + myRadius * Mathf.Cos(angle);
		float y = 0 + myRadius * Mathf.Sin(angle);
		Vector3 pos = new Vector3(x, y, -0.6f);

		return pos;
	}
	
	public void MarkIsRampage(bool isRampEnemy){
		
		isRampageEnemy = isRampEnemy;
		
	}
	
	public void Stun(){
		
		stunned = true;
		float time;
		
		if(DataManager.healthLvl == 5){
			time = GameDirector.stunLength2;
		}else{
			time = GameDirector.stunLength1;
		}
		
		// This also stops a running ResumeStun, so a second stun restarts the full stun time.
		StopAllCoroutines();
		
		if(inExplode){
			freeze2.SetActive(true);
		}else{
			freeze1.SetActive(true);
		}
		
		StartCoroutine("ResumeStun", time);
	}
	
	private IEnumerator ResumeStun(float time){
		
		yield return new WaitForSeconds(time);
		stunned = false;
		freeze1.SetActive(false);
		freeze2.SetActive(false);
		
		// Each phase restarts with its full wait. For example, an enemy stunned 1 second into the
		// 2.5-second bite wait still waits 2.5 seconds afterwards.
		if(inJump){
			StartCoroutine("TurnOffJump");
		}
		
		if(inMouth){
			StartCoroutine("WaitMouthOpen");
		}
		
		if(inBite){
			StartCoroutine("BiteCoroutine");
		}
		
		if(inExplode){
			StartCoroutine("WaitForExplode");
		}
	}
	
}
