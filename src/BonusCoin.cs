/*
 * Hides its own game object when DisableCoin is called; Start and Update do nothing.
 */
using UnityEngine;

public class BonusCoin : MonoBehaviour
{

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

	public void DisableCoin ()
	{
		gameObject.SetActive (false);
	}
}
