/*
 * Each LateUpdate, places this object at the main camera's screen position of target plus offset,
 * with z zero; subclasses may override SetPosition.
 */
using UnityEngine;

public class WorldToScreenObject : MonoBehaviour {
	public Transform target;
	public Vector3 offset = Vector3.zero;

	protected Vector3 screenPoint;

	protected virtual void LateUpdate () {
		if (target == null)
			return;
		screenPoint = Camera.main.WorldToScreenPoint (target.position);
		SetPosition ();
	}

	protected virtual void SetPosition () {
		gameObject.transform.position = new Vector3(screenPoint.x, screenPoint.y, 0) + offset;
	}
}
