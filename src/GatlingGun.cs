/*
 * Runs a turret weapon that, while switched on, either fires bullets alternately from two muzzles
 * or, from gun level 4, shows a laser beam with timed overcharge bursts. GatlingVision triggers
 * raise and lower enemiesInVision, and each frame Update reads that count to pick between firing
 * and idling. Init must run before the gun is switched on, because its first call caches the audio
 * manager and sprite animators, and every call resets the count, spin and timers from
 * DataManager.gatlingLvl. In bullet mode, Shoot advances on fixed 1/30-second ticks, ramps a spin
 * speed up or down, and sweeps shootIndex between 0 and 1, firing a shot at each end.
 */
using UnityEngine;
using System.Collections;

public class GatlingGun : MonoBehaviour
{
	AudioManager audioManager;
	PlayerScript playerScript;
	[HideInInspector]
	public float bulletSoundTreshold = 0.1f;
	public GameObject projectile;
	public Transform bulletSpawn1;
	public Transform bulletSpawn2;
	public Transform directionHelper;
	
	public GameObject gunShot1;
	public GameObject gunShot2;
	
	private float baseShootSpeed = 100.0f;
	private float shootSpeed = 80.0f;
	/// <summary>
	/// Sweep position between the two muzzles, kept in 0..1; it starts midway.
	/// </summary>
	private float shootIndex = 0.5f;
	/// <summary>
	/// Sweep direction: +1 moves toward the first muzzle and -1 toward the second.
	/// </summary>
	private float shootPingSign = 1.0f;
	
	public GameObject visual;
	tk2dAnimatedSprite visualAnim;
	
	bool gunShotOn = false;
	bool visualAnimating = false;
	
	/// <summary>
	/// Can go negative if exits outnumber entries; ShootLaser and Shoot reset it to 0 before using
	/// it.
	/// </summary>
	public int enemiesInVision = 0;
	private float actualSpeed = 0.0f;
	private float accelerateSpeedUp = 12.0f;
	private float accelerateSpeedDown = 7.0f;
	private float maxSpeed = 10.0f;
	
	[HideInInspector]
	public float gatlingGunSpeed = 0.0f;
	public bool on = false;
	
	
	private bool firstTimeInitialized = false;
	
	private float bulletSoundTimer = 0.0f;
	private float frameTimer = 0.0f;
	private float frameLength = 0.0f;
	
	bool laserOn = false;

	public GameObject visualParentNormal;
	public GameObject visualParentUpgrade;
	public GameObject visionNormal;
	public GameObject visionUpgrade;
	
	public GameObject laserVisual;
	public GameObject laserVisual2;
	public GameObject laserVisual3;
	
	public GameObject overchargeVisual;
	
	bool beamOn = false;
	tk2dAnimatedSprite laserAnim;
	tk2dAnimatedSprite laserAnim2;
	tk2dAnimatedSprite laserAnim3;
	
	float overchargeTimer = 15.0f;
	private float overchargeTimer1 = 22.0f;
	public bool overChargeOn = false;
	private float overchargeTime;
	private float overchargeLength = 1.0f;
	private float overchargeLength1 = 3.0f;
	private float overchargeLength2 = 5.0f;
	private float overchargeTimer2 = 16.0f;
	
	public GameObject[] visualTiers;
	
	public GameObject instaKillVisual;
	
	public void Init()
	{
		laserOn = DataManager.gatlingLvl >= 4 ? true : false;
		if(DataManager.gatlingLvl == 5)
		{
			overchargeLength = overchargeLength2;
			overchargeTimer = overchargeTimer2;
		}
		else
		{
			overchargeLength = overchargeLength1;
			overchargeTimer = overchargeTimer1;
		}
		// Example at level 5: Range(8, 24) + 5 gives a first overcharge after 13 to 29 seconds; at
		// lower levels, Range(11, 33) + 3 gives 14 to 36 seconds.
		overchargeTime = Random.Range(overchargeTimer/2.0f, overchargeTimer+overchargeTimer/2.0f) + overchargeLength;
		if(!firstTimeInitialized)
		{
			playerScript = GameObject.FindGameObjectWithTag("PlanetHandle").GetComponent<PlayerScript>();
			audioManager = GameObject.FindGameObjectWithTag("AudioManager").GetComponent<AudioManager>();
			visualAnim = visual.GetComponent<tk2dAnimatedSprite>();
			
			laserAnim = laserVisual.GetComponent<tk2dAnimatedSprite>();
			laserAnim2 = laserVisual2.GetComponent<tk2dAnimatedSprite>();
			laserAnim3 = laserVisual3.GetComponent<tk2dAnimatedSprite>();
			
			firstTimeInitialized = true;
		}
		
		enemiesInVision = 0;
		actualSpeed = 0;
		
		frameLength = 1.0f/30.0f;
		frameTimer = 0.0f;
		
		int gunTier = DataManager.gatlingLvl;
		if(gunTier > 0) 
		{
			foreach(GameObject temp in visualTiers)
			{
				temp.SetActive(false);
			}
			// visualTiers must hold at least gatlingLvl entries, and this tier object stays the
			// only one active.
			visualTiers[gunTier-1].SetActive(true);		
			
			if(gunTier <= 3)
			{
				visual.SetActive(true);
				visionNormal.SetActive(true);

				
				visualParentUpgrade.SetActive(false);
				visionUpgrade.SetActive(false);
			}
			else
			{
				visual.SetActive(false);
				visionNormal.SetActive(false);
				
				
				
				visualParentUpgrade.SetActive(true);
				visionUpgrade.SetActive(true);
			}
	
		}
		
	}
	
	public void SetWeaponVisuals(bool visualsOn)
	{
		// Turning visuals on always shows the normal parent, and adds the upgrade parent above
		// level 3; both branches hide the overcharge visual.
		if(visualsOn)
		{
			if(DataManager.gatlingLvl > 3)
			{
				visualParentNormal.SetActive(visualsOn);	
				visualParentUpgrade.SetActive(visualsOn);	
			}
			else
			{
				visualParentNormal.SetActive(visualsOn);	
			}
			overchargeVisual.SetActive(false);
		}
		else
		{
			visualParentUpgrade.SetActive(visualsOn);	
			visualParentNormal.SetActive(visualsOn);	
			
			overchargeVisual.SetActive(false);
			laserVisual.SetActive(false);
		}
	}
	
	void Update() 
	{
		if(on)
		{
			if(laserOn)
			{
				CheckOvercharge();
				ShootLaser();
			}
			else
			{
				Shoot();
				bulletSoundTimer += Time.deltaTime;
			}
		}
	}
	
	public void ShootLaser()
	{	
		// While overcharged, SetOvercharge owns the laser visuals, so normal beam handling is
		// skipped.
		if(overChargeOn) return;
		
		if(enemiesInVision < 0) enemiesInVision = 0;
		if(enemiesInVision > 0)
		{
			laserVisual.SetActive(true);
			if(!beamOn)
			{
				laserAnim.Play("LaserNormal");
				laserAnim2.Play("LaserNormal");
				laserAnim3.Play("LaserNormal");
				// The loop sound starts only on the frame the beam switches on, not on every
				// frame.
				audioManager.PlayGunLoop(true);
			}
			beamOn = true;		
		}
		else
		{
			laserVisual.SetActive(false);
			beamOn = false;
			audioManager.PlayGunLoop(false);
		}
	}
	
	void CheckOvercharge()
	{
		// The countdown pauses outside a game and during a rampage, except when rampageEnemy is 1.
		if(!GameDirector.inGame || (GameDirector.isRampage && GameDirector.rampageEnemy != 1)) return;
		
		overchargeTime -= Time.deltaTime;
		if(overchargeTime < 0)
		{
			overchargeTime = Random.Range(overchargeTimer/2.0f, overchargeTimer+overchargeTimer/2.0f) + overchargeLength;
			overChargeOn = true;
			SetOvercharge(true);
			// Started by name so that it can take the burst length as its argument.
			StartCoroutine("TurnOffOvercharge", overchargeLength);
		}		
	}
	
	IEnumerator TurnOffOvercharge(float time)
	{
		yield return new WaitForSeconds(time);
		SetOvercharge(false);
		overChargeOn = false;
		// The next ShootLaser sees the beam as off, so it plays the normal animation again.
		beamOn = false;
	}
	
	void SetOvercharge(bool on)
	{
		// Only laserVisual is toggled here, while the overcharge clip plays on all three
		// animators.
		laserVisual.SetActive(on);
		laserAnim.Play("LaserOvercharge");
		laserAnim2.Play("LaserOvercharge");
		laserAnim3.Play("LaserOvercharge");
	}
	
	public void Shoot ()
	{	
		frameTimer += Time.deltaTime;
		if(frameTimer > frameLength)
		{
			float tickTime = frameTimer;
			frameTimer = 0.0f;
			// Work runs at most once per 1/30-second tick, using the whole elapsed tickTime.
			if(enemiesInVision < 0) enemiesInVision = 0;
			if(enemiesInVision > 0) 
			{
				// Spin uses the whole time since the last tick, so spin-up is 12 per second
				// whatever the frame rate.
				actualSpeed += accelerateSpeedUp * tickTime;
				// Spin-up takes under a second: 12 per second reaches the cap of 10 in about 0.83
				// s, while spin-down at 7 per second takes about 1.4 s.
				actualSpeed = Mathf.Clamp(actualSpeed, 0.0f, maxSpeed);
			}
			else
			{
				float bossMul = 1.0f;
				if(GameDirector.isBoss)
				{
					bossMul = 1.0f;
				}
				
				
				actualSpeed -= accelerateSpeedDown * tickTime * bossMul;
				if(actualSpeed < 0.0f) actualSpeed = 0.0f;
			}
			
			// Maps spin onto a fire rate of 0 to 100; for example, half spin (5) gives 50.
			shootSpeed = baseShootSpeed * (actualSpeed/maxSpeed);

			
			gatlingGunSpeed = shootSpeed;
			
			// gatlingGunSpeed is still published, but above a speed of 4 the animation and firing
			// are skipped while fastSpinning is set.
			if(shootSpeed > 4.0f && GameDirector.fastSpinning) return;
			
			if(Mathf.Abs(shootSpeed) > 0.5f)
			{
				// Animation speed grows with fire rate; for example, 50 gives 20 + 600 = 620 fps.
				visualAnim.ClipFps = 20.0f + Mathf.Abs(shootSpeed)*12.0f;
				if(visualAnimating == false)
				{
					visualAnim.Play("Anim");
					visualAnimating = true;
				}
				
			}
			else
			{
				visualAnim.Stop();
				visualAnimating = false;
			}
			
			
			// Example: at speed 10 with a 1/30-second tick, the index moves about 0.33 per tick,
			// so starting from 0.5 it passes 1 on the second tick and fires; at speed 100 it
			// crosses a bound on every tick, alternating muzzles.
			shootIndex += shootSpeed*	tickTime * shootPingSign;
		
			if(shootIndex > 1.0f)
			{
				shootPingSign *= -1.0f;
				// Clamping to the bound lets the next sweep cover the full 0..1 range.
				shootIndex = 1.0f;
				SpawnBullet(bulletSpawn1);
				gunShot1.SetActive(true);
				// Restarting the coroutine keeps the flash on for 0.02 s after the latest shot
				// rather than the first.
				StopCoroutine("turnOffGunShot1");
				StartCoroutine("turnOffGunShot1");
				PlaySoundBullet();
			}
			else if(shootIndex < 0.0f)
			{
			
				shootPingSign *= -1.0f;
				shootIndex = 0.0f;
				SpawnBullet(bulletSpawn2);
				gunShot2.SetActive(true);
				StopCoroutine("turnOffGunShot2");
				StartCoroutine("turnOffGunShot2");
				PlaySoundBullet();
			}
		}
	}
	
	IEnumerator turnOffGunShot1 ()
	{
		yield return new WaitForSeconds (0.02f);
		gunShot1.SetActive(false);
	}
	
	IEnumerator turnOffGunShot2 ()
	{
		yield return new WaitForSeconds (0.02f);
		gunShot2.SetActive(false);
	}
	
	void PlaySoundBullet ()
	{
		// bulletSoundTimer grows in Update only in bullet mode, so with a threshold of 0.1 the
		// shot sound plays at most about ten times a second.
		if(bulletSoundTimer > bulletSoundTreshold)
		{
			audioManager.PlayGunBullet();
			bulletSoundTimer = 0.0f;
		}
	}
	
	void SpawnBullet (Transform spawner)
	{
		GameObject newBullet = (GameObject)Instantiate(projectile, spawner.transform.position, Quaternion.LookRotation(transform.position));
		Projectile script = newBullet.GetComponent<Projectile>();
		// The projectile flies along the gun's forward axis, with the gun's up vector as its up.
		script.direction = transform.forward;
		script.upDirection = transform.up;
	}
	
	public void TurnOn(bool switchOn)
	{
		on = switchOn;
		
		// Stopping here makes the next Shoot that passes the speed check restart the clip through
		// Play.
		visualAnim.Stop();
		visualAnimating = false;
	}
	
	public void EnableInstaKillVisual(Transform trans)
	{
		// Places the visual one unit along the target's up axis, matching its rotation.
		instaKillVisual.transform.position = trans.position + trans.up;
		instaKillVisual.transform.rotation = trans.rotation;
		instaKillVisual.SetActive(true);
	}
}
