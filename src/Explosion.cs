/*
 * Shows two randomly chosen explosion sprites, waits half a second of real time, then fades both
 * out at 2 alpha per second and destroys the object.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
	public tk2dBaseSprite bigExp;
	public tk2dBaseSprite smallExp1;
	public float myAlpha = 1;
	private bool gotMax;
	private float myTime;

	void Start ()
	{
		myAlpha = 1;
		// The int overload excludes its max, so names run explosion_00 to explosion_05.
		int _random = Random.Range (0, 6);
		bigExp.spriteId = bigExp.GetSpriteIdByName ("explosion_0" + _random);
		_random = Random.Range (0, 6);
		smallExp1.spriteId = bigExp.GetSpriteIdByName ("explosion_0" + _random);
		myTime = Time.realtimeSinceStartup;
	}

	void Update ()
	{
		// The delay uses real time, unaffected by timeScale, while the fade uses deltaTime, which
		// is scaled.
		if (Time.realtimeSinceStartup >= myTime + 0.5f) {
			myAlpha -= Time.deltaTime * 2;
			SetAlpha (myAlpha);
			if (myAlpha <= 0) {
				Destroy (gameObject);
			}
		}
	}

	void SetAlpha (float alpha)
	{
		bigExp.color = new Color (1, 1, 1, alpha);
		smallExp1.color = new Color (1, 1, 1, alpha);
	}
}
