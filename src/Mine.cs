/*
 * A blinking mine that explodes when a meteor or UFO collider hits it, or when it has lived 25
 * seconds. On a hit it adds powerup score and a kill, and messages the target to run
 * ExplodeEndWave.
 */
using UnityEngine;

public class Mine : MonoBehaviour {
	public Texture2D normal;
	public Texture2D lightOn;
	
	public Transform explosion;
	
	bool normalOn = true;
	
	float timer = 0.5f;
	
	float startTime;
	float live = 25;
	
	public AudioClip mineExplosionSound;

	void Start () {
		// The texture toggles every 0.5 seconds, starting at once.
		InvokeRepeating("SwitchTexture", 0, timer);
		// Real time is used, so the 25-second lifetime keeps counting even when the game's time
		// scale changes.
		startTime = Time.realtimeSinceStartup;
	}
	
	void SwitchTexture () {
		normalOn = !normalOn;
		if(normalOn) {
			renderer.material.mainTexture = lightOn;
		}else {
			renderer.material.mainTexture = normal;
		}
	}
	
	void Update () {
		if(Time.realtimeSinceStartup > startTime + live) {
			Instantiate(explosion, this.transform.position, explosion.transform.rotation);
			Destroy(this.gameObject);
		}
	}
	
	void OnCollisionEnter (Collision other) {
		if(other.transform.tag == "Meteorit") {
			Instantiate(explosion, this.transform.position, explosion.transform.rotation);
			GameDirector.AddPowerupScore(10);
			GameDirector.kills ++;
			other.gameObject.SendMessage("ExplodeEndWave");
			Destroy(this.gameObject);
		}
		
		if(other.transform.tag == "UfoCollision") {
			Instantiate(explosion, this.transform.position, explosion.transform.rotation);
			GameDirector.AddPowerupScore(10);
			GameDirector.kills ++;
			// The UFO's collider sits on a child, so the parent is told to remove the whole
			// UFO.
			other.transform.parent.gameObject.SendMessage("ExplodeEndWave");
			Destroy(this.gameObject);
		}
	}
}
