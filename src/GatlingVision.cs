/*
 * Counts UfoCollision and Tentacles colliders entering and leaving this trigger into the parent
 * GatlingGun's enemiesInVision; above gatling level 3, tentacles also get LaserOn or LaserOff with
 * this transform.
 */
using UnityEngine;

public class GatlingVision : MonoBehaviour
{
	GatlingGun gatlingScript;

	void Start ()
	{
		// The direct parent must carry the GatlingGun component.
		gatlingScript = transform.parent.gameObject.GetComponent<GatlingGun>();
	}
	
	void Update ()
	{
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.transform.tag == "UfoCollision" || other.transform.tag == "Tentacles")
		{
			gatlingScript.enemiesInVision++;
			if(other.transform.tag == "Tentacles" && DataManager.gatlingLvl > 3)
			{
				other.SendMessageUpwards("LaserOn", transform);
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.transform.tag == "UfoCollision" || other.transform.tag == "Tentacles")
		{
			gatlingScript.enemiesInVision--;
			if(other.transform.tag == "Tentacles" && DataManager.gatlingLvl > 3)
			{
				other.SendMessageUpwards("LaserOff", transform);
			}
		}
	}
	
}
