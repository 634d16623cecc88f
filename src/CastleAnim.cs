/*
 * Drives the castle sprite and its timed pull effect from DataManager.castleLvl. Init shows either
 * the plain or the special castle object, sizes the BoxCollider from castleSizes and plays the
 * idle clip; only levels 4 and up can pull. During play, Update counts pullTime down, skipping
 * boss fights and rampages with a nonzero enemy. At zero it enables the pull collider and special
 * animation, and a coroutine disables them after pullLength. PlayAnim plays a bounce clip and
 * returns to idle through the completion delegate.
 */
using UnityEngine;
using System.Collections;

public class CastleAnim : MonoBehaviour
{
	public GameObject castleObj;
	public GameObject castleObjSpecial;
	public GameObject castleSpecialAnim;
	private tk2dAnimatedSprite mySprite;
	public AudioClip boing;
	public GameObject pullCollider;
	private bool canPull;
	private float pullTime;
	private float pullTimer = 16;
	private float pullLength = 1f;
	private float pullLength1 = 4;
	private float pullLength2 = 8;
	public bool pullOn;

	private bool debugPull;
	private string animName;
	private string idleName;


	public void Init ()
	{
		castleSpecialAnim.SetActive (false);
		pullCollider.SetActive (false);
		canPull = DataManager.castleLvl >= 4 ? true : false;
		// Level 4 pulls for 4 seconds and higher levels for 8.
		pullLength = DataManager.castleLvl == 4 ? pullLength1 : pullLength2;
		if (canPull || debugPull)
			pullTime = Random.Range (pullTimer / 2, pullTimer + pullTimer / 2) + pullLength;

		if (debugPull)
			SetPullOn (true);

		BoxCollider _collider = gameObject.GetComponent<BoxCollider> ();
		// castleSizes has six entries, so castleLvl must stay within 0..5.
		_collider.size = new Vector3 (DataManager.castleSizes [DataManager.castleLvl], _collider.size.y, _collider.size.z);
		if (DataManager.castleLvl > 3) {
			castleObjSpecial.SetActive (true);
			castleObj.SetActive (false);
			mySprite = castleObjSpecial.GetComponent<tk2dAnimatedSprite> ();
			mySprite.Play ("Tier4_Idle");
		} else {
			castleObjSpecial.SetActive (false);
			castleObj.SetActive (true);
			mySprite = castleObj.GetComponent<tk2dAnimatedSprite> ();
			switch (DataManager.castleLvl) {
			//0 and 1 are the same
			case 0:
				animName = "AnimNormal";
				idleName = "IdleNormal";
				break;
			case 1:
				animName = "AnimNormal";
				idleName = "IdleNormal";
				break;
			case 2:
				animName = "Anim_Tier2";
				idleName = "Idle_Tier2";
				break;
			case 3:
				animName = "Anim_Tier3";
				idleName = "Idle_Tier3";
				break;
			}
			mySprite.Play (idleName);
		}
	}

	void Update ()
	{
		if(canPull)
			CheckPull ();
	}

	void CheckPull ()
	{
		if (!GameDirector.inGame)
			return;
		// && binds tighter than ||, so this skips during a boss, or during a rampage whose
		// rampageEnemy is nonzero.
		if (GameDirector.isRampage && GameDirector.rampageEnemy != 0 || GameDirector.isBoss)
			return;

		if (debugPull) {
			canPull = true;
			return;
		}
		pullTime -= Time.deltaTime;
		if (pullTime < 0) {
			// The next countdown starts now and is at least 8 plus pullLength, so this pull ends
			// before the next begins.
			pullTime = Random.Range (pullTimer / 2, pullTimer + pullTimer / 2) + pullLength;
			pullOn = true;
			SetPullOn (true);
			StartCoroutine("TurnOffPull", pullLength);
		}
	}

	private IEnumerator TurnOffPull (float time)
	{
		yield return new WaitForSeconds (time);
		SetPullOn (false);
		pullOn = false;
		// SetPullOn(false) just played Tier4_Special, so the idle clip must be played after it to
		// replace it.
		mySprite.Play ("Tier4_Idle");
		castleSpecialAnim.SetActive (false);
	}

	private void SetPullOn (bool on)
	{
		castleSpecialAnim.SetActive (on);
		pullCollider.SetActive (on);
		mySprite.Play ("Tier4_Special");
	}
	
	public void PlayAnim ()
	{
		if (DataManager.castleLvl > 3) {
			mySprite.Play ("Tier4_Bounce");
			// CastleIdle runs when the bounce clip completes and puts the matching idle clip back.
			mySprite.animationCompleteDelegate = CastleIdle;
		} else {
			mySprite.Play (animName);
			mySprite.animationCompleteDelegate = CastleIdle; 
		}

		GameDirector.PlaySound (Sounds.SoundClips.bounceCastle, false);
	}

	void CastleIdle (tk2dAnimatedSprite sprite, int clipId)
	{
		if (DataManager.castleLvl > 3) {
			mySprite.Play ("Tier4_Idle");
		} else {
			mySprite.Play (idleName);
		}
	}
}
