using UnityEngine;

/// <summary>
/// Laser fired by the satellite. It flies to its target, makes it explode on arrival and
/// removes itself; if the target is gone first, the laser just removes itself.
/// </summary>
public class SateliteLaser : MonoBehaviour {
	
	private GameObject target;
	
	public float speed = 20;
	private float hitDistance = 0.2f;
	
	public void Target(GameObject target){
		
		this.target = target;
		
	}
	
	private void Update () {
		
		if(target == null){
			Destroy(gameObject);
			return;
		}
		
		// A step that would reach the target counts as a hit, so a fast laser cannot jump past it.
		float step = speed * Time.deltaTime;
		Vector3 toTarget = target.transform.position - transform.position;
		if(Vector3.Distance(transform.position, target.transform.position) <= step + hitDistance){
			target.SendMessage("Explode");
			Destroy(gameObject);
			return;
		}
		transform.position += toTarget.normalized * step;
		
	}
	
}
