using UnityEngine;

/// <summary>
/// Keeps an NGUI object over a world object: the target's screen point, seen by the world camera,
/// is put back into the UI camera's space.
/// </summary>
public class WorldToScreenNGUIObject : WorldToScreenObject
{
	public Camera worldCamera;
	public Camera uiCamera;

	protected override void LateUpdate ()
	{
		if (target == null)
			return;
		Camera cam = worldCamera != null ? worldCamera : Camera.main;
		if (cam == null)
			return;
		screenPoint = cam.WorldToScreenPoint (target.position);
		SetPosition ();
	}

	/// <summary>
	/// Without a UI camera this falls back to the raw screen point of WorldToScreenObject. The z of
	/// the object is kept, so it stays in its panel's depth.
	/// </summary>
	protected override void SetPosition ()
	{
		if (uiCamera == null) {
			base.SetPosition ();
			return;
		}
		Vector3 pos = uiCamera.ScreenToWorldPoint (new Vector3 (screenPoint.x, screenPoint.y, 0f));
		pos.z = gameObject.transform.position.z;
		gameObject.transform.position = pos;
		gameObject.transform.localPosition += offset;
	}
}
