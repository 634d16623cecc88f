using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour
{
	// References to scripts
	private MasterManager masterScript;
	private PlayerScript playerScript;
	private UIManager uiScript;
	private GameManager gameScript;
	private GatlingGun gatlingScript;
	private Heater heaterScript;
	private Saw sawScript;
	
	// UI Components
	public GameObject textBubble;
	public UILabel textBubbleLabel;
	public GameObject textBubbleStrip;
	
	public GameObject hand;
	public GameObject planet;
	public GameObject okButton;
	public GameObject regions;
	
	//bossTut
	public GameObject arrow;
	private int tutorialIndexBoss = 1;
	// Tutorial logic variables
	private int tutorialIndex;
	private bool playerSucces;
	// Touchinput variables
	private Touch touch;
	private bool playerTouch, touchEnabled;

	//checkmarks
	public GameObject checkmarks;
	public GameObject[] fills;
	
	// Planet rotation logic
	private bool animateHand;
	private float handDirection = 1; //For hand movement, +1 or -1 in y
	private float planetDirection = 1; //For planet rotation, +1 or -1 in z
	private bool handChangingDirection;
	private bool planetChangingDirection;
	
	private bool checkPlayerSpinning;
	private float lastPlanetRotZ;
	private bool didRot1, didRot2;
	private float lastPlanetRotz;

	private bool startedSuccesCoroutine;
	
	// Weapons logic
	private bool killedEnemySucces; //To make sure coroutine only happens once
	private bool spinPlanetFill0, spinPlanetFill1, spinPlanetFill2;
	
	private bool animateHandWeapon;
	private float planetWeaponTargetRot;
	private float handWeaponSensitivity = 0.4f; //This is for the full 360 planet rotation
	private bool playerTestingWeapon;
	
	// Text bubble content
	private string[] bubbleTexts = 
	{
	  	 "Hussle up Rookie! It's blasting time!", // bullet falls down
		 "Sitrep, we're about to have 100000 tonnes of alien hardware raining down on our little pink asses! It's on you to blast those sons of ugly martian mothers out of the atmosphere! So ears on me and don't mess this up!", // hand appears
		 "Firstly, slide your thumb up and down to rotate the planet.",
		 "Not bad...",
		 "We've used all of Earth's remaining resources to build ourselves some serious firepower so we can smoke those space-suckers and win the war! HOORAH!",
		 
		 "Obliterate the ships with the Gatling Gun!",
		 
		 "Look at all that terrestrial goo! HAHAHA!",
		 "Intel has shown that they've been piggybacking meteors... but we're not fooled that easily! Bounce them away with the Bounce-a-lot!",
		 "Back to space they go! HAHAHA!",
		 "Slice the biters with the Gut Spiller and watch those martian guts fly!",
		 
		 "Slicin' and dicin'!",
		 "Finally, fry those ice comet critters into dust with the Sizzlemax 500!",
		 "Listen to that pop...music to my ears...",
		 "Here they come! now give 'em a big fat slice of Earthy justice! And rookie...remember, if you fail, we'll all be alien chow before dinner time, so show them what you got!",
		 
		 "Let's try that again.", //failed
		 
		 "What is that thing! Wait...who cares!? Shoot the tentacles when they get close!", // boss
		 "What are you waiting for Rookie!? Blast it!" // instruction
	};
	
	//For the boss
	public GameObject[] tentacles;
	private bool animateBoss;

	//heater tutorials
	private bool alsoHeaterTutorial;

	public void Init () {
		// Make sure your scene contains a Master Controller
		masterScript = GameObject.FindGameObjectWithTag("MasterManager").GetComponent<MasterManager>();
		playerScript = GameObject.FindGameObjectWithTag("PlanetHandle").GetComponent<PlayerScript>();
		uiScript = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
		gameScript = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		gatlingScript = GameObject.FindGameObjectWithTag("GatlingGun").GetComponent<GatlingGun>();
		heaterScript = GameObject.FindGameObjectWithTag("Heater").GetComponent<Heater>();
		sawScript = GameObject.FindGameObjectWithTag("Saw").GetComponent<Saw>();
		
		//Reset ui
		hand.SetActive(false);
		hand.transform.localPosition = new Vector3(16f, -180f, 0f);
		
		// Reset logic variables
		tutorialIndex = 0;
		tutorialIndexBoss = 1;
		playerTouch = false;
		touchEnabled = false;
		
		animateHand = false;
		handChangingDirection = false;
		handDirection = 1;
		planetDirection = 1;
		planetChangingDirection = false;
		
		checkPlayerSpinning = false;
		lastPlanetRotZ = 0f;
		didRot1 = false;
		didRot2 = false;  
		startedSuccesCoroutine = false;
		
		animateHandWeapon = false;
		killedEnemySucces = false;
		planetWeaponTargetRot = 0f;

		//boss
		animateBoss = false;

		//checkmarks
		spinPlanetFill0 = false;
		spinPlanetFill1 = false;
		spinPlanetFill2 = false;

		//win/lose
		playerSucces = false;

        //boss
        arrow.SetActive(false);

		// Hide all UI components
		textBubble.SetActive(false);
		textBubbleLabel.gameObject.SetActive(false);
		okButton.SetActive(false);
		regions.SetActive(false);
        checkmarks.SetActive(false);
		hand.SetActive(false);

		//Check if game designer wants to skip main tutorial and show only heater/saw tutorial
		if(DataManager.GetData(DataManager.DataType.sawTutorial) == 1)
		{
			// Starting at 11 skips everything before the saw lesson. The flag is stored as 2 so
			// this shortened run only happens once.
			tutorialIndex = 11;
			DataManager.SaveData(DataManager.DataType.sawTutorial, 2);
		}
		if(DataManager.GetData(DataManager.DataType.heaterTutorial) == 1)
		{
			//If saw tutorial also has to be played
			if(tutorialIndex == 11)
			{
				alsoHeaterTutorial = true;
			}
			else
			{
				// Starting at 14 goes straight to the heater lesson when only the heater flag is
				// set.
				tutorialIndex = 14;
			}
			DataManager.SaveData(DataManager.DataType.heaterTutorial, 2);
		}
		
		// Give profesor time and start bubble animation
		StartCoroutine(StartTutorialProfesor(0.2f));
	}
	
	// This routine makes sure the speech bubble appears after the bullet
	IEnumerator StartTutorialProfesor (float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		textBubble.SetActive(true);
		textBubbleLabel.gameObject.SetActive(false);
		
        // ShowText brings the label back after 0.9 s, but StartTutorialShowAll turns it on at 0.7
        // s, so the label appears at 0.7 s.
        StartCoroutine("ShowText");

		textBubbleLabel.gameObject.SetActive(false);
		textBubbleStrip.gameObject.SetActive(false);

		StartCoroutine(StartTutorialShowAll( 0.7f ));
	}

	IEnumerator StartTutorialShowAll(float waitTime){
		yield return new WaitForSeconds(waitTime);
		textBubbleLabel.gameObject.SetActive(true);
		textBubbleStrip.gameObject.SetActive(true);

		// Set text right when it's shown
		textBubbleLabel.text = bubbleTexts[0];
		
		StartCoroutine(EnableTouchCoroutine(textWaitTime));
	}

	public void BossTutorial(){
		// Hide all UI components
		arrow.SetActive(false);
		textBubble.SetActive(false);
		textBubbleLabel.gameObject.SetActive(false);
		okButton.SetActive(false);
		regions.SetActive(false);
		checkmarks.SetActive(false);
		hand.SetActive(false);
		// The 3 s delay holds the first boss bubble back after the UI has been hidden.
		StartCoroutine(StartBossTutorial(3f));
	}

	IEnumerator StartBossTutorial(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		textBubble.SetActive(true);
		textBubbleLabel.gameObject.SetActive(true);
		textBubbleStrip.gameObject.SetActive(true);
		textBubbleLabel.text = bubbleTexts[15];
		
		// Give the player a chance to touch the screen at any index
		StartCoroutine(EnableTouchCoroutine(2f));
	}

	void Update (){
		if(touchEnabled)
	    {
	        // Only the last touch in the loop is kept, so its phase alone decides whether input
	        // fires. touchEnabled is cleared before PlayerInput so one tap advances one step,
	        // until EnableTouchCoroutine turns it back on.
	        int touchCount = Input.touchCount;       
	        if(touchCount > 0)			
			{
	           for(int i = 0; i < touchCount; i++)
	           {
	                touch = Input.GetTouch(i); 
	           }          

	           if(touch.phase == TouchPhase.Began)
	           {    
					touchEnabled = false;
					PlayerInput();
	           }
	        }
		}

		// Rotate planet and move hand
		if(animateHand)
		{
			Vector3 move = Vector3.up * Time.deltaTime * 0.5f * handDirection;
			
			// Translate hand
			hand.transform.Translate(move);
			// Move only in y
			hand.transform.localPosition = new Vector3(0f, hand.transform.localPosition.y, 0f);
			
			// Change to negative first
			if((hand.transform.localPosition.y > 0f || hand.transform.localPosition.y < -390f))
			{
				if(!handChangingDirection)
				{
					// Reverse direction
					handDirection *= -1;  
					planetDirection *= -1;  
				}
				
				handChangingDirection = true;
			}
			else
			{
				handChangingDirection = false;
			}
			
			
			// Rotate planet
			planet.transform.Rotate(Vector3.forward * Time.deltaTime * 80f * planetDirection);
		}
		
		// Hand weapon animation
		if(animateHandWeapon)
		{
			// localEulerAngles.z is always read in 0 to 360, so the demo rotates up to the target
			// and then stops. A target of 0 would never start it.
			if(planet.transform.localEulerAngles.z < planetWeaponTargetRot)
			{     
				// Rotate planet
				planet.transform.Rotate(Vector3.forward * Time.deltaTime * 80f * 1f);
				
				// Translate hand
				hand.transform.Translate(Vector3.up * Time.deltaTime * handWeaponSensitivity * 1f);
			}
		}
		
		
		// totalDelta thresholds of 400, 800 and 1200 fill the three checkmarks in order. At 1200
		// the step also advances once through SuccessControlCoroutine.
		if(checkPlayerSpinning)
		{
			// Check checkmarks
			if(playerScript.totalDelta > 400f && !spinPlanetFill0)
			{
				fills[0].SetActive(true);
				fills[0].GetComponent<UISprite>().color = Color.green;
				spinPlanetFill0 = true;
			}
			if(playerScript.totalDelta > 800f && !spinPlanetFill1)
			{
				fills[1].SetActive(true);
				fills[1].GetComponent<UISprite>().color = Color.green;
				spinPlanetFill1 = true;
			}
			if(playerScript.totalDelta > 1200f)
			{	
				if(!spinPlanetFill2)
				{
					fills[2].SetActive(true);
					fills[2].GetComponent<UISprite>().color = Color.green;
					spinPlanetFill2 = true;
				}
				
				// Do acttion only once
				if(!startedSuccesCoroutine)
				{
					StartCoroutine(SuccessControlCoroutine());
					startedSuccesCoroutine = true;
				}
			}
		}
		
		// Check if player killed enemy
		if(playerTestingWeapon)
		{
			CheckLivingEnemies();
		}

		// Boss Animation order
		if(animateBoss){
			// tutorialIndexBoss is raised to 3 and 4 by SwitchBoss after 2 s and 4 s. Each stage
			// turns the planet at 240 degrees per second toward 320, then back down to 130, then
			// up to 215.
			if(tutorialIndexBoss == 2){
				if(planet.transform.localEulerAngles.z < 320f)
				{     
					// Rotate planet
					planet.transform.Rotate(Vector3.forward * Time.deltaTime * 240f * 1f);
				}
			}
			else if(tutorialIndexBoss == 3){
				if(planet.transform.localEulerAngles.z > 130f)
				{     
					// Rotate planet
					planet.transform.Rotate(Vector3.forward * Time.deltaTime * 240f * (-1f));
				}
			}
			else if(tutorialIndexBoss == 4){
				if(planet.transform.localEulerAngles.z < 215f)
				{     
					// Rotate planet
					planet.transform.Rotate(Vector3.forward * Time.deltaTime * 240f * 1f);
				}
			}
		}
	}
	
	private float textWaitTime = 0.5f;
	
	//The game
	// All
	private IEnumerator ShowText()
	{
		yield return new WaitForSeconds(0.9f);
		textBubbleLabel.gameObject.SetActive(true);
	}
	
	private void PlayerInput (){
		okButton.SetActive(false);

		/* if player hasn't seen Boss levels tutorial yet and game also has the tutorials turned on, will have transition to boss levels */ 
		if(GameDirector.isBossTutorial == true && GameDirector.isTutorial == false)
		{
			PlayerInputBoss();
		}
		else{
			if(tutorialIndex == 0)// start text part
			{
				textBubbleLabel.text = bubbleTexts[1];
				StartCoroutine(EnableTouchCoroutine(textWaitTime));
			}
			else if(tutorialIndex == 1)// rotate planet text part
			{
				textBubbleLabel.text = bubbleTexts[2];
				regions.SetActive(true);
				hand.SetActive(true);
				animateHand = true;
				StartCoroutine(EnableTouchCoroutine(2f));
			}
			else if(tutorialIndex == 2)// rotate planet demonstration
			{
				// Hide hand
				hand.SetActive(false);
				animateHand = false;
				
				textBubble.SetActive(false);
				checkmarks.SetActive(true);
				// The first argument as true hides every fill. The success flag is not read in
				// that case.
				SetFill(true, true);
				
				regions.SetActive(true);
				
				// Enable rotation and start checking
				uiScript.EnabledControl(true);
				playerScript.Init();
				checkPlayerSpinning = true;

				// Make sure menu doesn't start spinning
				planet.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
				
				lastPlanetRotZ = planet.transform.localEulerAngles.z;
			}
			else if(tutorialIndex == 3)// good job text
			{
				checkmarks.SetActive(false);
				regions.SetActive(false);
				checkPlayerSpinning = false;
				
				textBubble.SetActive(true);
				textBubbleLabel.gameObject.SetActive(false);
				StartCoroutine("ShowText");
				
				// Disable touch
				uiScript.EnabledControl(false);
				
				textBubbleLabel.text = bubbleTexts[3];
				StartCoroutine(EnableTouchCoroutine(1f));
			}
			else if(tutorialIndex == 4)// major text
			{
				textBubbleLabel.text = bubbleTexts[4];
				StartCoroutine(EnableTouchCoroutine(textWaitTime));
			}
			else if(tutorialIndex == 5)// gatlin text
			{
				masterScript.SwitchWeapons(true); //Weapons fire fast and player gets meteor advice
				gameScript.SpawnEnemyTutorial(1, 90f);
				// Show hand
				hand.transform.localPosition = new Vector3(16f, -180f, 0f);
				regions.SetActive(true);
				
				// Animate hand working the gatling
				planet.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				planetWeaponTargetRot = 90f;
				handWeaponSensitivity = 0.4f;
				hand.SetActive(true);
				
				// Set bubble text
				textBubble.SetActive(true);
				textBubbleLabel.gameObject.SetActive(false);
				StartCoroutine("ShowText");
				textBubbleLabel.text = bubbleTexts[5];
				StartCoroutine(EnableTouchCoroutine(4f));
				StartCoroutine(StartWeaponAnimCoroutine(1.5f));
			}
			else if(tutorialIndex == 6)// gatlin test
			{
				//Used to check win/lose
				GameDirector.tutorialKills = 0;
				GameDirector.tutorialFailKills = 0;
				
				checkmarks.SetActive(true);
				SetFill(true, true);

				killedEnemySucces = false;
				
				// Reset weapon logic
				animateHandWeapon = false;
				
				// Enable player controls to test weapon and spawn first enemy
				uiScript.EnabledControl(true);
				gameScript.SpawnEnemyTutorial(1, 180f);
				
				// Start spawning other two
				StartCoroutine(SpawnNextEnemy(2f, 1, 90f));
				StartCoroutine(SpawnNextEnemy(4f, 1, 270f));
				
				planet.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				hand.SetActive(false);
				regions.SetActive(false);
				
				textBubble.SetActive(false);
				
				// Start checking alive enemies
				StartCoroutine("StartCheckingEnemiesCoroutine");
			}
			else if(tutorialIndex == 7)// good text
			{
				checkmarks.SetActive(false);
				
				playerTestingWeapon = false;

				uiScript.EnabledControl(false);
				
				// Switch true metors back on
				masterScript.SwitchWeapons(false);
				planet.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				
				textBubble.SetActive(true);
				
				textBubbleLabel.gameObject.SetActive(false);
				StartCoroutine("ShowText");
				textBubbleLabel.text = bubbleTexts[6];
				StartCoroutine(EnableTouchCoroutine(1f));
			}
			else if(tutorialIndex == 8)// bounce text
			{
				masterScript.SwitchWeapons(true);
				gameScript.SpawnEnemyTutorial(0, 0f);
				
				hand.transform.localPosition = new Vector3(16f, -180f, 0f);
				regions.SetActive(true);
				
				// Animate hand working the gatling
				planet.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				planetWeaponTargetRot = 270f;
				handWeaponSensitivity = 0.2f;
				hand.SetActive(true);

				textBubble.SetActive(true);
				textBubbleLabel.text = bubbleTexts[7];
				StartCoroutine(EnableTouchCoroutine(7f));
				StartCoroutine(StartWeaponAnimCoroutine(2.5f));
			}
			else if(tutorialIndex == 9)// bounce test
			{
				//Used to check win/lose
				GameDirector.tutorialKills = 0;
				GameDirector.tutorialFailKills = 0;
				
				checkmarks.SetActive(true);
				SetFill(true, true);
				
				playerTestingWeapon = true;
				killedEnemySucces = false;
				
				// Reset weapon logic
				animateHandWeapon = false;
				
				// Enable player controls to test weapon and spawn first enemy
				uiScript.EnabledControl(true);
				gameScript.SpawnEnemyTutorial(0, 180f);
				
				// Start spawning other two
				StartCoroutine(SpawnNextEnemy(3f, 0, 90f));
				StartCoroutine(SpawnNextEnemy(6f, 0, 270f));
				
				planet.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				hand.SetActive(false);
				regions.SetActive(false);
				
				textBubble.SetActive(false);
				
				// Start checking alive enemies
				StartCoroutine("StartCheckingEnemiesCoroutine");
			}
			else if(tutorialIndex == 10)// bounce succes text
			{
				checkmarks.SetActive(false);
				
				playerTestingWeapon = false;
				
				uiScript.EnabledControl(false);
				
				// Switch true metors back on
				masterScript.SwitchWeapons(false);
				planet.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				
				textBubble.SetActive(true);
				
				textBubbleLabel.gameObject.SetActive(false);
				StartCoroutine("ShowText");
				// On failure the index steps back by 2 and then forward by 1 at the end of
				// PlayerInput, so the next touch replays the instruction step (8) before the test
				// step again.
				int index = playerSucces ? 8 : 14;
				textBubbleLabel.text = bubbleTexts[index];
				if(!playerSucces)
				{
					// Replay bounce tutorial
					tutorialIndex -=2;
				}
				StartCoroutine(EnableTouchCoroutine(1f));
			}
			else if(tutorialIndex == 11)// saw text
			{
				masterScript.SwitchWeapons(true);
				gameScript.SpawnEnemyTutorial(2, 0f);
				
				hand.transform.localPosition = new Vector3(16f, -180f, 0f);
				regions.SetActive(true);
				
				// Animate hand working the gatling
				planet.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				planetWeaponTargetRot = 90f;
				handWeaponSensitivity = 0.2f;
				hand.SetActive(true);
				
				textBubble.SetActive(true);
				textBubbleLabel.text = bubbleTexts[9];
				StartCoroutine(EnableTouchCoroutine(4f));
				StartCoroutine(StartWeaponAnimCoroutine(0.5f));
			}
			else if(tutorialIndex == 12)// saw test
			{
				masterScript.SwitchWeapons(true);
				
				checkmarks.SetActive(true);
				SetFill(true, true);
				
				//Used to check win/lose
				GameDirector.tutorialKills = 0;
				GameDirector.tutorialFailKills = 0;
				
				playerTestingWeapon = true;
				killedEnemySucces = false;
				
				// Reset weapon logic
				animateHandWeapon = false;
				
				// Enable player controls to test weapon and spawn first enemy
				uiScript.EnabledControl(true);
				gameScript.SpawnEnemyTutorial(2, 0f);
				
				// Start spawning other two
				StartCoroutine(SpawnNextEnemy(3f, 2, 70f));
				StartCoroutine(SpawnNextEnemy(6f, 2, 140f));
				
				planet.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				hand.SetActive(false);
				regions.SetActive(false);
				
				textBubble.SetActive(false);
				
				// Start checking alive enemies
				StartCoroutine("StartCheckingEnemiesCoroutine");
			}
			else if(tutorialIndex == 13)// saw succes text
			{
				checkmarks.SetActive(false);
				
				playerTestingWeapon = false;
				
				uiScript.EnabledControl(false);
				
				// Switch true metors back on
				masterScript.SwitchWeapons(false);
				planet.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				
				textBubble.SetActive(true);
				
				textBubbleLabel.gameObject.SetActive(false);
				StartCoroutine("ShowText");
				
				// On failure the same minus-two rewind leads back to the saw instruction at step
				// 11.
				int index = playerSucces ? 10 : 14; 
				textBubbleLabel.text = bubbleTexts[index];
				if(!playerSucces)
				{
					tutorialIndex -=2;
				}
				StartCoroutine(EnableTouchCoroutine(1f));
			}
			else if(tutorialIndex == 14)// heater text
			{
				masterScript.SwitchWeapons(true); //Weapons fire fast and player gets meteor advice
				
				gameScript.SpawnEnemyTutorial(3, 180f);
				
				hand.transform.localPosition = new Vector3(16f, -180f, 0f);
				regions.SetActive(true);
				
				// Animate hand working the gatling
				planet.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				planetWeaponTargetRot = 90f;
				handWeaponSensitivity = 0.4f;
				hand.SetActive(true);
				
				textBubble.SetActive(true);
				textBubbleLabel.text = bubbleTexts[11];
				StartCoroutine(EnableTouchCoroutine(6f));
				StartCoroutine(StartWeaponAnimCoroutine(0.5f));
			}
			else if(tutorialIndex == 15)// heater test
			{
				masterScript.SwitchWeapons(true);
				
				checkmarks.SetActive(true);
				SetFill(true, true);

				//Used to check win/lose
				GameDirector.tutorialKills = 0;
				GameDirector.tutorialFailKills = 0;
				
				playerTestingWeapon = true;
				killedEnemySucces = false;
				
				// Reset weapon logic
				animateHandWeapon = false;
				
				// Enable player controls to test weapon and spawn first enemy
				uiScript.EnabledControl(true);
				gameScript.SpawnEnemyTutorial(3, 180f);
				
				// Start spawning other two
				StartCoroutine(SpawnNextEnemy(3f, 3, 40f));
				StartCoroutine(SpawnNextEnemy(6f, 3, 220f));
				
				planet.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				hand.SetActive(false);
				regions.SetActive(false);
				
				textBubble.SetActive(false);
				
				// Start checking alive enemies
				StartCoroutine("StartCheckingEnemiesCoroutine");
			}
			else if(tutorialIndex == 16)// heater succes text
			{
				checkmarks.SetActive(false);
				
				playerTestingWeapon = false;
				
				uiScript.EnabledControl(false);
				
				// Switch true metors back on
				masterScript.SwitchWeapons(false);
				planet.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				
				textBubble.SetActive(true);
				
				textBubbleLabel.gameObject.SetActive(false);
				StartCoroutine("ShowText");
				
				// On failure the rewind leads back to the heater instruction at step 14.
				int index = playerSucces ? 12 : 14;
				textBubbleLabel.text = bubbleTexts[index];
				if(!playerSucces)
				{
					tutorialIndex -=2;
				}
				StartCoroutine(EnableTouchCoroutine(1f));
			}
			else if(tutorialIndex == 17)// good job
			{
				textBubbleLabel.text = bubbleTexts[13];
				StartCoroutine(EnableTouchCoroutine(textWaitTime));
			}
			else if(tutorialIndex == 18) // transition from tutorial to game
			{
				textBubble.SetActive(false);
				// Both the PlayerPrefs key and masterScript.playedTutorial are set so the tutorial
				// counts as played before PlayGame hands over.
				PlayerPrefs.SetInt("PlayedTutorial", 1);
				masterScript.playedTutorial = true;
				
				// Get rid of replay if thats the source
				GameDirector.replayTutorial = false;
				PlayerPrefs.SetInt("ReplayTutorial", 0);
				
				// Play game
				masterScript.PlayGame();
			}

			
			// Special rule for success branching
			if(tutorialIndex == 10)
			{
				// A passed bounce test jumps straight to the closing text at 17, so the saw and
				// heater steps are only reached through the data flags set in Init.
				tutorialIndex = 17;
			}
			else if(tutorialIndex == 13)
			{
				// If player also has to play heater tutorial
				if(alsoHeaterTutorial)
				{
					// Moving from 13 to 14 plays the heater lesson after the saw lesson, which
					// only happens when both flags were set.
					tutorialIndex++;
				}
				else
				{
					// Jump to good job text
					tutorialIndex = 17;		
				}
			}
			else
			{
				tutorialIndex++;
			}
		}
	}
		
		
	//to replay or switch from tut to boss lvl and back
	private void PlayerInputBoss()
	{
		GameDirector.bossTutorialIndex ++;
		tutorialIndexBoss++;
		// The player tap only moves tutorialIndexBoss from 1 to 2. The two SwitchBoss coroutines
		// take it to 4, and the tap after ShowBossUI takes it to 5, which ends the boss tutorial.
		if(tutorialIndexBoss == 2)
		{
			// uiScript is looked up again here, since this path can run without a new Init call.
			uiScript = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
			uiScript.EnabledControl(false);
			planet.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
			animateBoss = true;
			StartCoroutine(SwitchBoss(2f));
			StartCoroutine(SwitchBoss(4f));
			StartCoroutine(ShowBossUI(6f));
		}
		if(tutorialIndexBoss == 5){
			arrow.SetActive(false);
			textBubble.SetActive(false);
			textBubbleLabel.gameObject.SetActive(false);
			okButton.SetActive(false);
			regions.SetActive(false);
			checkmarks.SetActive(false);
			hand.SetActive(false);
			uiScript.SetUI(UIManager.UIType.Game);
			GameDirector.isBossTutorial = false;
			// Put tentacles away by utilizing the end position animation
			foreach(GameObject tentacle in tentacles){
				tentacle.GetComponent<Tentacle>().TutorialCall2();
			}
		}
	}

	IEnumerator SwitchBoss(float time){
		yield return new WaitForSeconds(time);
		tutorialIndexBoss++;
	}

	IEnumerator ShowBossUI(float time){
		yield return new WaitForSeconds(time);
		textBubble.SetActive(true);
		textBubbleLabel.gameObject.SetActive(true);
		textBubbleStrip.gameObject.SetActive(true);
		textBubbleLabel.text = bubbleTexts[16];
		
		// Give the player a chance to touch the screen at any index
		StartCoroutine(EnableTouchCoroutine(2f));
	}

	private IEnumerator EnableTouchCoroutine(float time)
	{
		yield return new WaitForSeconds(time);
		touchEnabled = true;
		okButton.SetActive(true);
	}

	/// <summary>
	/// The 0.75 s gap leaves the last checkmark in view before the step moves on.
	/// </summary>
	private IEnumerator SuccessControlCoroutine()
	{
		yield return new WaitForSeconds(0.75f);
		PlayerInput();
	}
	
	// Gatling gun
	private IEnumerator StartWeaponAnimCoroutine(float time)
	{
		yield return new WaitForSeconds(time);
		animateHandWeapon = true;
	}
	
	private IEnumerator StartCheckingEnemiesCoroutine()
	{
		yield return new WaitForSeconds(0.3f);
		playerTestingWeapon = true;
	}
	
	private IEnumerator PlayerKilledEnemy()
	{
		// Wait for succes/failure animation
		yield return new WaitForSeconds(1f);
		PlayerInput();
	}
	
	private IEnumerator SpawnNextEnemy(float time, int enemyIndex, float angle)
	{
		yield return new WaitForSeconds(time);
		gameScript.SpawnEnemyTutorial(enemyIndex, angle);
	}
	
	// Gets called from update
	private void CheckLivingEnemies()
	{
		if(GameDirector.tutorialKills >= 3)
		{
			// If player succeeded
			if(!killedEnemySucces)
			{
				playerSucces = true;
				StartCoroutine("PlayerKilledEnemy");
				killedEnemySucces = true;
				// Both counters are cleared at once so the failure branch below cannot also match
				// on a later frame of the same wave.
				GameDirector.tutorialKills = 0;
				GameDirector.tutorialFailKills = 0;
			}
		}
		else if(GameDirector.tutorialKills < 3 && (GameDirector.tutorialKills + GameDirector.tutorialFailKills) == 3)
		{
			// !! Player failed !!
			playerSucces = false;
			StartCoroutine("PlayerKilledEnemy");		
			killedEnemySucces = true;
			// Clearing killedEnemySucces is left to the next test step, so once failure has fired
			// it does not fire again.
			GameDirector.tutorialKills = 0;
			GameDirector.tutorialFailKills = 0;
			GameDirector.tutorialMeteorIndex = 0;
		}
	}

	public void SetFill(bool turnOff, bool success)
	{
		if(turnOff)
		{
			foreach(GameObject fill in fills)
			{
				fill.SetActive(false);
			}
		}
		else
		{
			// The fill index is the number of enemies settled so far minus one, e.g. 1 kill + 1
			// fail marks fills[1]. This assumes at least one kill or fail kill has been counted
			// and no more than fills.Length, or the index falls out of range.
			int index = GameDirector.tutorialFailKills + GameDirector.tutorialKills - 1;
			fills[index].SetActive(true);
			if(success)
			{
				fills[index].GetComponent<UISprite>().color = Color.green;
			}
			else
			{
				fills[index].GetComponent<UISprite>().color = Color.red;
			}
		}
	}
}
