using UnityEngine;

/// <summary>
/// One item on CircleRotation's ellipse: the panel is moved and sorted, the scale object sized
/// and the sprites faded by how far to the front the item is.
/// </summary>
public class CircleRotationItem : MonoBehaviour {

	public UIPanel panel;
	public UISprite sprite;
	public GameObject scaleObject;
	/// <summary>Shown only while the item is at the front.</summary>
	public UIWidget frontDisp;
	/// <summary>Place in CircleRotation's list, set by CircleRotation.</summary>
	public int index;
}
