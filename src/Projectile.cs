/*
 * Moves a bullet every frame and removes it once it is farther from the world origin than its
 * range: 40 in a boss fight, 20 otherwise. The first Ufo trigger it touches gets damage looked up
 * by gatling level, and a Tentacles trigger gets a message carrying the bullet's transform. Either
 * hit destroys the bullet.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {
	
	private Transform myTransform;
	
	public Vector3 direction;
	public Vector3 upDirection;
	private Vector3 inheritSpeed;
	private bool canInstaKill;
	
	private float dmg = 10;
	
	private float projectileDistanceNormal = 20;
	private float projectileDistanceBoss = 40;
	private float projectileDistance = 20; // razdalja v kateri se unici projectile
	
	private Vector3 lastPos = Vector3.zero;
	
	private void Start () {
		
		myTransform = transform;
		lastPos = transform.position;
		
		dmg = DataManager.projectileDmg[DataManager.gatlingLvl];
		projectileDistance = projectileDistanceNormal;
		if(GameDirector.isBoss) projectileDistance = projectileDistanceBoss;
		
	}
	
	private void Update () {
		
		float mod = 1;
		if(GameDirector.isBoss) mod = 1.4f;
		// Translate uses the bullet's local axes, so direction is read relative to its rotation.
		// At 60 fps this moves about 0.5 units per frame, or 0.7 in a boss fight.
		Vector3 translate = direction.normalized * Time.deltaTime*30 * mod;
		myTransform.Translate(translate);
		
		CheckDistance();
		
	}
	
	private void CheckDistance(){
		
		if(Vector3.Distance(myTransform.position, Vector3.zero) > projectileDistance){
			Destroy(gameObject);
		}
		
	}
	
	private void OnTriggerEnter(Collider other){
		
		if(other.tag == "Ufo"){
			
			other.GetComponent<Ufo>().GetBulletDamage(dmg);
			Destroy(gameObject);
		}
		
		if(other.tag == "Tentacles"){
			
			other.SendMessageUpwards("GetBulletDamage", transform);
			Destroy(gameObject);
		}
	}
	
	
}
