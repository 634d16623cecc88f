using UnityEngine;

/// <summary>
/// Sits on each saw visual. Set cuts the visual loose so it flies straight out along its up
/// direction at 15 units/s, and removes it once it is 20 units from where it was let go.
/// </summary>
public class SawMove : MonoBehaviour {
	
	// The weapon's visual parent; Saw sets it on the visual that stays on the weapon.
	public Transform parent;
	
	private float speed = 15;
	private float distance = 20;
	
	private Vector3 direction;
	private Vector3 startPos;
	private bool isFree;
	
	public void Set(){
		
		transform.parent = null;
		direction = transform.up;
		startPos = transform.position;
		isFree = true;
		
	}
	
	private void Update () {
		
		if(!isFree) return;
		
		transform.position += direction * speed * Time.deltaTime;
		
		if(Vector3.Distance(transform.position, startPos) > distance){
			Destroy(gameObject);
		}
		
	}
	
}
