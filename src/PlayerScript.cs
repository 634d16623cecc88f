/*
 * Turns the planet from vertical touch movement, smooths the turn and publishes how fast it spins.
 * GameDirector.planetSpeed and fastSpinning are read elsewhere; Meteorit skips castle deflection
 * while fastSpinning is set. Init must run before Update can rotate, because it caches the
 * transform and the screen size. AsingSlots places castle or laser prefabs on the slot transforms
 * from a fixed type table.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerScript : MonoBehaviour {

	GameManager gmScript;
	
	float speed = 30;
	
	public GameObject jumpingCastle1;
	public GameObject jumpingCastle2;
	public GameObject laser1;
	public GameObject laser2;
	
	public Transform pullCenter;
	
	public GameObject[] slots = new GameObject[0];
	
	Touch touch;
	
	float delta;
	float lerpDelta;
	float smoothingSpeed = 0.3f;
	
	float screenWidth;
	float screenHeight;
	
	float deltaMultiplier = 300;
	Vector2 newDelta = Vector2.zero;
	Vector2 oldDelta = Vector2.zero;
	
	public bool gamePaused = false;
	public bool gameOver = false;
	
	Transform myTransform;
	
	bool timeOn;
	
	float touchTime;

	Vector2 startTouchPos = Vector2.zero;
	Vector2 endTouchPos = Vector2.zero;
	
	float xCenter;
	float yCenter;
	
	public float sawIndex = 1f;
	public float spinningDirection = 1f;
	
	public float actualPlanetSpeed;

	public bool isHolding;
	bool wasHolding;
	
	Saw sawScript;
	
	float lerpSawIndex;
	
	float oldDirection;
	
	public bool holdingOn = false;
	bool gotDirection;
	
	bool isSwipe;
	bool isPrecision;
	
	Vector2 startPosDirection = Vector2.zero;
	Vector2 endPosDirection = Vector2.zero;
	
	float fastSpinTimer;
	float slowedDownTimer;
	
	List<float> testDeltas = new List<float>();
	List<float> deltas = new List<float>();
	
	bool firstTimeInitialized;
	
	public float totalDelta;
	float finalRotation;
	Vector2 oldTouchPos;
	
	bool hasTouch;
	
	float ipadSensitivityMultiplier = 1f;
	
	/// <summary>
	/// The first call caches the components and screen size. Every call resets the paused and over
	/// flags and the total drag.
	/// </summary>
	public void Init () {
		if(!firstTimeInitialized) {
			sawScript = GameObject.FindGameObjectWithTag("Saw").GetComponent<Saw>();
			gmScript = GameObject.Find("GameManager").GetComponent<GameManager>();
			myTransform = transform;
			
			xCenter = Screen.width/2f;
			yCenter = Screen.height/2f;
			
			screenWidth = Screen.width;
			screenHeight = Screen.height;
			
			Debug.Log("Width " + screenWidth);
			Debug.Log("Height " + screenHeight);
			
			ipadSensitivityMultiplier = 2.5f;
			
			firstTimeInitialized = true;
		}
		
		gameOver = false;
		gamePaused = false;
		totalDelta = 0f;
	}
	
	void Update () {
		if(!gamePaused && !gameOver) {
			int touchCount = Input.touchCount;
			
			if(touchCount > 0) {
				touch = Input.GetTouch(0);
				
				Vector2 pos = touch.position;
				float normalizedY = pos.y/screenHeight;
				float oldNormalizedY = oldTouchPos.y/screenHeight;
				
				// Vertical movement since the last frame, as a fraction of screen height, later
				// scaled by 700. Example: a drag over a tenth of the height in one frame gives 70.
				delta = (normalizedY-oldNormalizedY);
				
				// The first frame of a touch gives zero, so the distance from the old touch
				// position is not read as a swipe.
				if(!hasTouch) {
					hasTouch = true;
					delta = 0;
				}
				
				delta *= 700f;
				
				totalDelta += Mathf.Abs(delta);
				
				oldTouchPos = pos;
			}else {
				delta = 0;
				hasTouch = false;
			}
			
			// Each frame moves 30% of the way to the new delta, so the spin eases in and out
			// instead of jumping.
			lerpDelta = Mathf.Lerp(lerpDelta, delta, smoothingSpeed);
			
			if(myTransform != null)
				myTransform.Rotate(Vector3.forward * Time.deltaTime * lerpDelta * speed);

			// The number of degrees turned this frame. At 60 fps it goes above 30 once lerpDelta
			// goes above 60, since 1/60 × 60 × 30 = 30.
			actualPlanetSpeed = Mathf.Abs((Vector3.forward * Time.deltaTime * lerpDelta * speed).z);

			GameDirector.planetSpeed = actualPlanetSpeed;
			
			// Hysteresis: fastSpinning is set after more than 0.3 seconds above 30 and cleared
			// after at least 0.2 seconds at or below it.
			if(actualPlanetSpeed > 30) {
				slowedDownTimer = 0;
				fastSpinTimer += Time.deltaTime;
			
				if(fastSpinTimer > 0.3f) {
					GameDirector.fastSpinning = true;
				}
			}else {
				if(GameDirector.fastSpinning) {
					slowedDownTimer += Time.deltaTime;
					if(slowedDownTimer >= 0.2f) {
						GameDirector.fastSpinning = false;
						fastSpinTimer = 0;
					}
				}else {
					fastSpinTimer = 0;
				}
			}
		}
	}
	
	public void HoldPlanet () {
		holdingOn = true;
	}
	
	public void ReleasePlanet () {
		holdingOn = false;
	}
	
	/// <summary>
	/// Slot type codes: 0 is empty, 1 and 3 are the two lasers, and 2 and 4 are the two castles.
	/// The fixed table puts the first castle in the third slot, and slots needs at least four
	/// entries.
	/// </summary>
	void AsingSlots () {
		int slot1 = 0;
		int slot2 = 0;
		int slot3 = 2;
		int slot4 = 0;
		
		int[] slotTypes = new int[] {slot1, slot2, slot3, slot4};

		for(int i = 0; i < slotTypes.Length; i++) {
			switch(slotTypes[i]) {
			case 0:
				break;
			case 1:
				GameObject laser1GO = (GameObject) Instantiate(laser1, new Vector3(0, 0, 0), Quaternion.identity);
				laser1GO.transform.position = slots[i].transform.position;
				laser1GO.transform.rotation = slots[i].transform.rotation;
				laser1GO.transform.parent = slots[i].transform;
				
				break;
			case 2:
				GameObject castleGO = (GameObject) Instantiate(jumpingCastle1, new Vector3(0, 0, 0), Quaternion.identity);
				castleGO.transform.position = slots[i].transform.position;
				castleGO.transform.rotation = slots[i].transform.rotation;
				castleGO.transform.parent = slots[i].transform;
				break;
			case 3:
				GameObject laser2GO = (GameObject) Instantiate(laser2, new Vector3(0, 0, 0), Quaternion.identity);
				laser2GO.transform.position = slots[i].transform.position;
				laser2GO.transform.rotation = slots[i].transform.rotation;
				laser2GO.transform.parent = slots[i].transform;
				break;
			case 4:
				GameObject castleGO2 = (GameObject) Instantiate(jumpingCastle2, new Vector3(0, 0, 0), Quaternion.identity);
				castleGO2.transform.position = slots[i].transform.position;
				castleGO2.transform.rotation = slots[i].transform.rotation;
				castleGO2.transform.parent = slots[i].transform;
				break;
			}
		}
	}
}
