/*
 * Fades a crack visual's material alpha from 1 to 0 over four seconds, then destroys the object.
 * Start first snaps its Y and Z angles to one of two fixed poses.
 */
using UnityEngine;

public class Crack : MonoBehaviour
{
	public GameObject crackVisual;
	private float liveTime = 2.5f;
	private float speed = 0.25f;
	private float t;
	private Color originalColor;

	void Start ()
	{
		originalColor = crackVisual.transform.renderer.material.color;
		if (transform.localEulerAngles.y > 180)
		{
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 270,90);
		}
		else
		{
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 90, -90);
		}
	}

	void Update ()
	{
		t += speed * Time.deltaTime;
		// Alpha is 1 minus t; after 2 seconds t is 0.5, giving alpha 0.5.
		originalColor.a = 1 - t;
		crackVisual.transform.renderer.material.color = originalColor;
		if (t >= 1)
		{
			Destroy (gameObject);
		}
	}
}
