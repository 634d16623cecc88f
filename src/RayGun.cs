/*
 * Fires a hold-to-kill ray. Each frame a 9-unit raycast runs along the object's local up axis
 * against layers 10 and 11, and the time it stays on a target builds up in rayTime. A Ufo dies
 * once that time passes deathTime (0.8 seconds, or 0.2 with laserV2). A Meteorit dies the same
 * way, but only while freeze is on, and a Bonus1 dies after 0.2 seconds. Each of these kills
 * spawns an explosion and adds score.
 */
using UnityEngine;

public class RayGun : MonoBehaviour {

	public bool laserV2 = false;

	public Transform ufoExplosionObject;
	
	public static int layerMask1 = 1<<10;
	public static int layerMask2 = 1<<11;
	/// <summary>
	/// This mask is built from the two static masks when the instance is created, giving 1024 |
	/// 2048 = 3072. Changing the statics later does not update a gun that already exists.
	/// </summary>
	private int finalMask = layerMask1 | layerMask2;
	
	public AudioClip explosionSound;
	
	public GameObject raygunObj;
	private tk2dAnimatedSprite raygunSprite;
	public GameObject laserObj;
	private tk2dAnimatedSprite laserSprite;
	
	private float rayTime;
	private float deathTime = 0.8f;
	private float deathTimeV2 = 0.2f;
	private float deathTimeBonus = 0.2f;
	
	private int uvAnimationTileX = 8; //Here you can place the number of columns of your sheet.
	private int uvAnimationTileY = 5; //Here you can place the number of rows of your sheet.
	private float framesPerSecond = 30f; //Here you can adjust the speed of the animation
	
	public int index = 23; // index of current animation frame
	private int uvAnimationTileXLaser = 18; //Here you can place the number of columns of your sheet.
	private int uvAnimationTileYLaser = 2; //Here you can place the number of rows of your sheet.
	public float time;
	public bool playAnim;
	
	public GameObject laserPlane;
	public int laserIndex;
	public float laserTime;
	
	public bool sameUfo = false;
	private bool freezeOn = false;
	
	public bool gameOver;
	
	private int bonus1Score = 5;
	private int ufoScoreValue = 10;
	
	private void Start () {
		
		raygunSprite = raygunObj.GetComponent<tk2dAnimatedSprite>();
		laserSprite = laserObj.GetComponent<tk2dAnimatedSprite>();
		
		raygunSprite.Play("Idle");
		laserSprite.Play("Idle");

		if(laserV2) deathTime = deathTimeV2;

	}
	
	private void Update () {
		
		Raying();
		
	}
	
	private void Raying(){
		
		Vector3 fwd = transform.TransformDirection(Vector3.up);
		RaycastHit hit;

		if (Physics.Raycast(transform.position, fwd, out hit, 9f, finalMask))
		{
			if(hit.transform.tag == "Ufo"){
				
				// rayTime is not reset after a kill, only on a frame where the ray hits nothing. A
				// target found right behind a destroyed one can therefore die on the next frame.
				rayTime += Time.deltaTime;
				if(rayTime > deathTime && !GameDirector.gameOver){
					print("explode");
					Destroy(hit.transform.gameObject);
					Instantiate(ufoExplosionObject, hit.transform.position, ufoExplosionObject.transform.rotation);
					GameDirector.AddScore(ufoScoreValue);
					GameDirector.kills++;
					GameManager.comboChain ++;
				}
				
				// sameUfo keeps the Anim clip from restarting on every frame the ray stays on a
				// target.
				if(!sameUfo){	
					raygunSprite.Play("Anim");
					laserSprite.Play("Anim");
				}
				sameUfo = true;
				
			}
			
			if(freezeOn && hit.transform.tag == "Meteorit"){
				
				rayTime += Time.deltaTime;
				if(rayTime > deathTime && !GameDirector.gameOver){
					Destroy(hit.transform.gameObject);
					Instantiate(ufoExplosionObject, hit.transform.position, ufoExplosionObject.transform.rotation);
					GameDirector.AddScore(GameDirector.meteorScore);
					GameDirector.kills++;
					GameManager.comboChain ++;
				}
				
				if(!sameUfo){	
					raygunSprite.Play("Anim");
					laserSprite.Play("Anim");
				}
				sameUfo = true;
				
			}
			
			if(hit.transform.tag == "Bonus1"){
				
				rayTime += Time.deltaTime;
				if(rayTime > deathTimeBonus && !GameDirector.gameOver){
					// The hit collider is a child, so its parent is destroyed. This path adds to
					// score directly instead of through AddScore and counts no kill.
					Destroy(hit.transform.parent.gameObject);
					Instantiate(ufoExplosionObject, hit.transform.position, ufoExplosionObject.transform.rotation);
					GameDirector.score += bonus1Score;
				}

				sameUfo = true;
				
			}
			
		}else{
			
			// A hit with any other tag leaves rayTime and the sprites as they are; only a full
			// miss resets them.
			rayTime = 0;
			sameUfo = false;
			raygunSprite.Play("Idle");
			laserSprite.Play("Idle");
		}
		
		Debug.DrawRay(transform.position, fwd * 10f, Color.green);
	}
	
	public void ActivateFreeze(){
		freezeOn = true;
	}
	
	public void DeactivateFreeze(){
		freezeOn = false;
	}
	
	private void SpriteAnim(){
		
		
		
	}
	

}
