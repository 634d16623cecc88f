/*
 * Stretches or shrinks the object's starting local scale by how far the screen's width-to-height
 * ratio is from 1.333, once in Start.
 */
using UnityEngine;
using System.Collections;

public class ScaleBackground : MonoBehaviour 
{
	Vector3 scale;
	
	float aspect = 1.333f;
	public bool animateScale;
	bool startedAnimating;
	
	Vector3 defaultScale = Vector3.zero;
	Vector3 adjustedScale = Vector3.zero;
	
	// Use this for initialization
	void Start () 
	{
		scale = transform.localScale;
		
		float deviceAspect = (float)Screen.width / Screen.height;
		// Example: a 16:9 screen gives 1.778, so the scale is multiplied by 1.445; a square screen
		// gives 1.0 and a factor of 0.667.
		if (deviceAspect >= aspect)
		{
			float diff = deviceAspect - aspect;
			Vector3 newScale = scale * (1f + diff);
			transform.localScale = newScale;
		}
		else 
		{
			float diff = aspect - deviceAspect;
			Vector3 newScale = scale * (1f - diff);
			transform.localScale = newScale;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	IEnumerator StopScaling()
	{
		yield return new WaitForSeconds(0.5f);
		animateScale = false;
	}	
}
