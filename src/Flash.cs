/*
 * Makes a UISprite flicker. After random waits in real time it picks one of five spark sprites and
 * gives it a random alpha, scale, z rotation and position. Start records the base position, and
 * the position jitter is applied around it.
 */
using UnityEngine;

public class Flash : MonoBehaviour 
{
	private UISprite mySprite;
	private float lastInterval;
	private Vector3 myScale;
	private float myRot;
	private Vector3 myPos;
	private Transform myTransform;

	// Use this for initialization
	void Start () 
	{
		myTransform = transform;
		mySprite = gameObject.GetComponent<UISprite>();
		lastInterval = 0;
		myScale = myTransform.localScale;
		myRot = myTransform.localEulerAngles.z;
		myPos = myTransform.localPosition;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// A new wait of 0.02 to 0.1 seconds is drawn every frame, so the gap between flashes
		// varies. Because realtimeSinceStartup ignores Time.timeScale, flashing continues while
		// the game is paused.
		float _randInterval = Random.Range(0.02f, 0.1f);
		if(Time.realtimeSinceStartup > lastInterval + _randInterval)
		{
			SpawnFlash();
			lastInterval = Time.realtimeSinceStartup;
		}
	}

	private void SpawnFlash()
	{
		// The integer overload of Random.Range excludes its upper bound, so the suffix runs from 1
		// to 5.
		mySprite.spriteName = "gui_fastforward_spark_0" + Random.Range(1,6);
		mySprite.MakePixelPerfect();
		myScale = myTransform.localScale;
		myRot = myTransform.localEulerAngles.z;

		float _alphaRand = Random.Range(0.0f, 1.0f);

		// Draws below 0.3 become fully transparent, so roughly three flashes in ten are hidden.
		if(_alphaRand < 0.3f)
		{
			_alphaRand = 0;
		}

		mySprite.color = new Color(1.0f, 1.0f, 1.0f, _alphaRand);
		float _randScale = Random.Range(0.5f, 1.1f);
		myTransform.localScale = new Vector3(myScale.x * _randScale,
		                                     myScale.y * _randScale,
		                                     myScale.z * _randScale);

		// The integer overload gives whole-degree offsets from -20 to 19.
		float _randRot = Random.Range(-20, 20);
		myTransform.localEulerAngles = new Vector3(myTransform.localEulerAngles.x,
		                                           myTransform.localEulerAngles.y,
		                                           myRot + _randRot);
		float _randDist = 20.0f;
		// The offset is up to 20 units on x and y from the position stored in Start, and z is
		// always set to 0.
		myTransform.localPosition = new Vector3(myPos.x + Random.Range(-_randDist, _randDist),
		                                        myPos.y + Random.Range(-_randDist, _randDist),
												0.0f);
	}
}
