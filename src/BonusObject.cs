/*
 * Moves a bonus object's parent in a straight line across the planet area and destroys it after it
 * has flown out. Start picks a random target point on a circle of radius 7 around the origin at
 * depth -0.6. It aims the parent there, then snaps the parent's Y and Z angles to one of two fixed
 * orientations. Update moves the parent forward at 5 units per second. Once within 1 unit of the
 * target, it is destroyed when farther than 20 units from PlanetHandle's position captured in
 * Start.
 */
using UnityEngine;

public class BonusObject : MonoBehaviour
{
	private float radius = 20;
	private float radiusSpeed = 2;
	private float distanceToSelfDestruct = 20;
	private float directionRadius = 7;
	private Transform parent;
	public Transform tempBox;

	private Transform myTransform;
	private GameObject planet;
	private float speed;
	private Vector3 originPoint = new Vector3(0,0,0);
	private Vector3 spawnPoint;
	private float degree;
	private float radian;
	private float speeding;
	private float radiusSpeeding;
	private float initialSpeed;
	private Vector3 directionPosition;
	private Vector3 originPosition;
	private bool passedCenter;
	private Vector3 planetPos;

	void Start ()
	{
		myTransform = transform;
		originPosition = myTransform.position;
		parent = myTransform.parent;
		degree = Random.Range (0f, 360f);
		planet = GameObject.Find ("PlanetHandle");
		planetPos = planet.transform.position;


		speed = 10;
		initialSpeed = speed;
		speeding = speed / 2;
		radiusSpeed = speed / 10;
		radiusSpeeding = radiusSpeed / 2;
		GetDirectionPosition ();

		// LookAt sets the facing, but only its X angle is kept; Y above 180 picks the 270/90 pose,
		// otherwise 90/-90.
		parent.transform.LookAt(directionPosition);
		if (parent.transform.localEulerAngles.y > 180)
		{
			parent.transform.localEulerAngles = new Vector3(parent.transform.localEulerAngles.x, 270,90);
		}
		else
		{
			parent.transform.localEulerAngles = new Vector3(parent.transform.localEulerAngles.x, 90, -90);
		}
	}
	
	void Update ()
	{
		// Translate uses the parent's local forward, so the travel direction comes entirely from
		// the rotation set in Start.
		parent.transform.Translate (Vector3.forward * Time.deltaTime * 5);



		if (!passedCenter) {
			if (Vector3.Distance(transform.position, directionPosition) < 1)
			{
				passedCenter = true;
			}
		}
		else
		{
			if (Vector3.Distance(transform.position, planetPos) > distanceToSelfDestruct)
			{

				Destroy (parent.gameObject);
			}
		}
	}

	private void GetDirectionPosition ()
	{
		// Mathf.Cos and Sin read this as radians; any value still lands on the circle of radius
		// directionRadius.
		float _radian = Random.Range (0f, 360f);
		spawnPoint.x = originPoint.x + directionRadius * Mathf.Cos(_radian);
		spawnPoint.y = originPoint.y + directionRadius * Mathf.Sin(_radian);

		directionPosition = new Vector3(spawnPoint.x, spawnPoint.y, -0.6f);
	}

	/// <summary>
	/// Steps distance units from _start toward _end in the XY plane and drops z; e.g. from (0,0)
	/// toward (3,4) with distance 10 gives (6,8).
	/// </summary>
	Vector3 Move (Vector3 _start, Vector3 _end, float distance)
	{
		Vector3 _direction = new Vector3(_end.x - _start.x, _end.y - _start.y);
		float _magnitude = Mathf.Sqrt(_direction.x * _direction.x + _direction.y * _direction.y);
		Vector3 _normalized = new Vector3(_direction.x / _magnitude, _direction.y / _magnitude);
		Vector3 _final = new Vector3(_start.x + _normalized.x * distance, _start.y + _normalized.y * distance);
		print (_final);
		return _final;
	}
}
