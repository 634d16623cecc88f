/*
 * Flickers a UI sprite by swapping it to a random frame at random intervals of real time.
 */
using UnityEngine;

public class Antena : MonoBehaviour {

	UISprite mySprite;

	float lastInterval = 0;

	// Use this for initialization
	void Start () 
	{	
		mySprite = this.transform.gameObject.GetComponent<UISprite> ();
		lastInterval = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		float timeInterval = Random.Range (0.05f, 0.15f);

		if (Time.realtimeSinceStartup > lastInterval + timeInterval)
		{
			SpawnFlash ();

			lastInterval = Time.realtimeSinceStartup;
		}

	}


	void SpawnFlash()
	{

			// Integer Random.Range excludes its upper bound, so this picks frame 1, 2 or 3.
			mySprite.spriteName = "gui_fastforward_arialLightning_0" + Random.Range (1, 4);
			mySprite.MakePixelPerfect ();


	}

}
