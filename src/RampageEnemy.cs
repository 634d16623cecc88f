/*
 * Holds one public flag that MarkIsRampage copies from its argument; Start and Update do nothing.
 */
using UnityEngine;

public class RampageEnemy : MonoBehaviour {
	
	public bool isRampageEnemy;
	
	void Start () {
	
	}
	
	void Update () {

	}
	
	public void MarkIsRampage(bool isRampEnemy){
		
		isRampageEnemy = isRampEnemy;
		
	}
}
