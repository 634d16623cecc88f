using UnityEngine;

public class Liquid2D : MonoBehaviour {

	private float liveTime = 2.5f;
	private float speed = 0.25f;
		
	private float t;
		
	private Color originalColor;
	
	// Use this for initialization
	void Start () {
		originalColor = renderer.material.color;
	}
	
	// Update is called once per frame
	void Update () {
		// At speed 0.25, t reaches 1 after 4 seconds; liveTime is not used for this.
		t += speed * Time.deltaTime;
		// Alpha falls linearly from 1 to 0 while t rises to 1, then the object is destroyed.
		originalColor.a = 1.0f - t;
		transform.renderer.material.color = originalColor;
		
		if (t >= 1)
		{ 
			Destroy(gameObject);
		}
	}
}
