/*
 * Drives a heater weapon whose on/off look and loop sound follow enemyInVision, applied whenever
 * CheckHeaterOn is called. Init sizes the vision box and heat visual, selects the tier visuals and
 * sprite from DataManager.heaterLvl, and then applies the current state. From level 4, Update
 * counts down to an overcharge that lasts 4 seconds with a blinking visual. When the overcharge
 * ends, gettingCharged is cleared on every HeaterEnemy in allComets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Heater : MonoBehaviour
{
	AudioManager audioManager;
	
	public int enemyInVision = 0;
	public GameObject heaterVisual;
	tk2dSprite mySprite;
	public GameObject heatVisionVisual;
	public GameObject heatVisionUpgradeVisual;
	
	public GameObject vision;
	
	private float visionWidth1 = 1.4f;
	private float visionWidth2 = 2.2f;
	
	private float visualWidth1 = 0.3f;
	private float visualWidth2 = 0.45f;
	
	public bool overchargeOn = false;	
	bool debugOvercharge = false;
	private bool canOvercharge = false;
	
	public List<GameObject> allComets = new List<GameObject>();
	
	float overchargeTimer;
	private float overchargeTimer1 = 25.0f;
	private float overchargeTimer2 = 15.0f;
	
	private float overchargeTime;
	public bool gotMainCharged = false;
	 
	public GameObject[] visualTiers;
	/// <summary>
	/// Indexed by heaterLvl - 1 with "on" or "off" appended, so level 2 gives "heater2_on"; sprites
	/// are swapped only at levels 1 to 3.
	/// </summary>
	private string[] spriteNames = new string[]{"heater1_","heater2_","heater3_","heater4_","heater4_"};
	public GameObject overchargeVisual;
	public GameObject[] heaterVisuals;
	
	public GameObject onVisual;
	public GameObject overchargeVis;
	
	private bool visualOn = false;
	
	public void Init()
	{
		heatVisionVisual.SetActive(false);
		// heaterLvl must be at least 1, and heaterVisuals must have an entry for it.
		mySprite = heaterVisuals[(DataManager.heaterLvl-1)].gameObject.GetComponent<tk2dSprite>();
		audioManager = GameObject.FindGameObjectWithTag("AudioManager").GetComponent<AudioManager>();
		enemyInVision = 0;
		
		CheckHeaterOn();
		
		if(DataManager.heaterLvl >= 3)
		{
			// From level 3 the vision box widens from 1.4 to 2.2, and the visual scale from 0.3 to
			// 0.45.
			vision.GetComponent<BoxCollider>().size = new Vector3(visionWidth2, 13.5f, 5.0f);			
			heatVisionVisual.transform.localScale = new Vector3(visualWidth2, heatVisionVisual.transform.localScale.y, heatVisionVisual.transform.localScale.z);
			
		}
		else
		{
			vision.GetComponent<BoxCollider>().size = new Vector3(visionWidth1, 13.5f, 5.0f);	
			heatVisionVisual.transform.localScale = new Vector3(visualWidth1, heatVisionVisual.transform.localScale.y, heatVisionVisual.transform.localScale.z);
		}
		
		
		// Stops any blinking left running from an earlier overcharge before re-initialising.
		CancelInvoke("OverchargeFlicker");

	   
		
		canOvercharge = DataManager.heaterLvl >= 4 ? true : false;   
		// Level 4 waits up to 25 s, and level 5 or higher up to 15 s; for example, level 4 draws
		// each delay from 12.5 to 25 s.
		overchargeTimer = DataManager.heaterLvl == 4 ? overchargeTimer1 : overchargeTimer2;
		if(canOvercharge || debugOvercharge)
		{
			overchargeTime = Random.Range(overchargeTimer/2.0f, overchargeTimer);
			if(debugOvercharge) overchargeTime = 0.0f;
		}
		
		overchargeVisual.SetActive(false);
		
		onVisual.SetActive(false);
		overchargeVis.SetActive(false);
		int heaterTier = DataManager.heaterLvl;
		if(heaterTier > 0) 
		{
			foreach(GameObject temp in visualTiers)
			{
				temp.SetActive(false);
			}
			visualTiers[heaterTier-1].SetActive(true);		
		}
	}
	
	void Update()
	{
		if(canOvercharge)
		{
			CheckOvercharge();
		}
	}
	
	void CheckOvercharge()
	{
		// The countdown pauses outside a game, during boss fights, and during rampages unless
		// rampageEnemy is 3.
		if(!GameDirector.inGame || (GameDirector.isRampage && GameDirector.rampageEnemy != 3) || GameDirector.isBoss) return;
		
		overchargeTime -= Time.deltaTime;
		if(overchargeTime < 0)
		{
			overchargeTime = Random.Range(overchargeTimer/2.0f, overchargeTimer);
			
			overchargeOn = true;
			overchargeVisual.SetActive(true);
			
			// Toggles overchargeVis every 0.25 s, about 16 flips over the 4-second burst, until
			// TurnOffOvercharge cancels it.
			InvokeRepeating("OverchargeFlicker", 0.0f, 0.25f);
			
			if(!debugOvercharge)
			{
				StartCoroutine("TurnOffOvercharge");
			}
		}
	}
	
	void OverchargeFlicker()
	{
		visualOn = !visualOn;
		overchargeVis.SetActive(visualOn);
	}
	
	IEnumerator TurnOffOvercharge()
	{
		yield return new WaitForSeconds(4.0f);
		overchargeOn = false;
		overchargeVisual.SetActive(false);
		CancelInvoke("OverchargeFlicker");
		overchargeVis.SetActive(false);
		
		foreach(GameObject temp in allComets)
		{
			// Entries in the list can be destroyed objects, so they are skipped.
			if(temp != null)
			{
				temp.GetComponent<HeaterEnemy>().gettingCharged = false;
			}
		}
	}
	
	public void CheckHeaterOn()
	{
		if(enemyInVision > 0)
		{
			if(DataManager.heaterLvl > 3)
			{
				// During an overcharge, onVisual is left as it is.
				if(!overchargeOn) onVisual.SetActive(true);
			}
			else
			{
				mySprite.spriteId = mySprite.GetSpriteIdByName(spriteNames[(DataManager.heaterLvl-1)]+"on");
			}
		
			// Level 4 and above use the upgrade heat visual in place of the normal one.
			if(canOvercharge)
			{
				heatVisionUpgradeVisual.SetActive(true);
			}
			else
			{
				heatVisionVisual.SetActive(true);
			}
			audioManager.PlayHeaterLoop(true);
		}
		else
		{
			if(DataManager.heaterLvl >3)
			{
				if(!overchargeOn) onVisual.SetActive(false);
			}
			else
			{
				mySprite.spriteId = mySprite.GetSpriteIdByName(spriteNames[(DataManager.heaterLvl-1)]+"off");
			}
			if(canOvercharge)
			{
				heatVisionUpgradeVisual.SetActive(false);
			}
			else
			{
				heatVisionVisual.SetActive(false);
			}
			audioManager.PlayHeaterLoop(false);
		}
	}
}
