/*
 * Sends IsVisible to target whenever this renderer becomes visible.
 */
using UnityEngine;

public class VisibilityCheck : MonoBehaviour {
	public GameObject target;
	private void OnBecameVisible()
	{
		target.SendMessage("IsVisible");
	}
}
