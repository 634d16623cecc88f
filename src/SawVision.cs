using UnityEngine;

public class SawVision : MonoBehaviour 
{

	private Saw sawScript;

	// Use this for initialization
	void Start () 
	{
		// Needs a parent object that carries the Saw component.
		sawScript = transform.parent.gameObject.GetComponent<Saw>();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	// Get enemies in vision
	void OnTriggerEnter(Collider other) 
	{
		// Only objects tagged SawEnemy are counted, which keeps the enter and exit counts matched
		// on the parent Saw.
		if(other.transform.tag == "SawEnemy")
		{
			other.GetComponent<SawEnemy>().inVision = true;
			sawScript.enemiesInVision++;
		}
	}

	// Get enemies out of vision
	void OnTriggerExit(Collider other)
	{
		if(other.transform.tag == "SawEnemy")
		{
			other.GetComponent<SawEnemy>().inVision = false;
			sawScript.enemiesInVision--;
		}
	}
}
