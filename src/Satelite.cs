/*
 * Orbits by spinning its parent about z at 35 degrees per second, clockwise. Every half second it
 * fires one laser at each Ufo or Meteorit within 7 units in the XY plane. Twenty seconds of real
 * time after being enabled, it deactivates its parent's hierarchy and clears
 * GameManager.sateliteOn.
 */
using UnityEngine;

public class Satelite : MonoBehaviour {
	
	private Transform myTransform;

	private GameObject[] ufos;
	private GameObject[] meteors;
	
	public GameObject laserObj;
	public Transform laserSpawn;

	private float speed = 35;
	private float checkInterval = 0.5f;
	private float distanceToShoot = 7;
	private float live = 20; 
	
	private float startTime;
	
	private bool alive;
	
	private void OnEnable () {
		
		// realtimeSinceStartup ignores Time.timeScale, so the 20-second lifetime keeps running
		// even while the game is slowed or paused.
		startTime = Time.realtimeSinceStartup;
		alive = true;
		
	}
	
	private void Start () {
		
		myTransform = transform;
		
		// Scheduled once in Start; re-enabling only resets the timer and alive flag, and the
		// Invoke goes on while the object is deactivated.
		InvokeRepeating("CheckEnemies", 0f, checkInterval);
		
	}
	
	private void CheckEnemies(){
		
		if(alive){
			ufos = GameObject.FindGameObjectsWithTag("Ufo");
			meteors = GameObject.FindGameObjectsWithTag("Meteorit");
			
			Vector2 myPos = new Vector2(myTransform.position.x,myTransform.position.y);
			
			foreach(GameObject go in ufos){
				
				float dist = Vector2.Distance(myPos, new Vector2(go.transform.position.x, go.transform.position.y));
				// A target that stays in range gets a new laser on every check, so one every 0.5
				// seconds.
				if(dist < distanceToShoot) ShootLaser(go);

			}
			
			foreach(GameObject go in meteors){
				
				float dist = Vector2.Distance(myPos, new Vector2(go.transform.position.x, go.transform.position.y));
				if(dist < distanceToShoot) ShootLaser(go);
				
			}
		}
	}	
	
	
	private void Update () {
		
		myTransform.parent.Rotate(0, 0, Time.deltaTime * -speed);
		
		if(Time.realtimeSinceStartup > startTime + live){
			
			myTransform.parent.gameObject.SetActiveRecursively(false);
			alive = false;
			GameManager.sateliteOn = false;
			
		}
		
	}
	
	private void ShootLaser(GameObject target){
		
		GameObject go = (GameObject) Instantiate(laserObj, laserSpawn.position, laserObj.transform.rotation);
		go.SendMessage("Target", target);
		
	}
	
}
