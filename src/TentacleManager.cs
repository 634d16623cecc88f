using UnityEngine;

/// <summary>
/// Unity calls Start and Update on this MonoBehaviour; both are still empty.
/// </summary>
public class TentacleManager : MonoBehaviour {
	Tentacle tentacle1, tentacle2, tentacle3, tentacle4;
	
	float speed;
	float speedMin = 1f;
	float minTreshold = 1f;
	float speedMax = 6f;
	
	float desiredAvgSpeed = 3f;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	

}
