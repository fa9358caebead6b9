using UnityEngine;

/// <summary>
/// 家具の当たり範囲. The footprint of a piece on the room's diamond tiles (79 by 40 each): Set
/// makes the four corners for size1 by size2 tiles, and a BoxCollider on the same object is sized
/// to cover them. A flipped piece mirrors this object's scale, and with it the corners.
/// </summary>
public class EditPolygonColliderCity : MonoBehaviour
{
	// タイルの半分
	private const float HalfTileX = StationaryMove.TileScaleX * 0.5f;
	private const float HalfTileY = StationaryMove.TileScaleY * 0.5f;

	// 四隅 (left, top, right, bottom) in this object's space
	public Vector2[] points = new Vector2[4];

	/// <summary>
	/// size.x tiles along one side and size.y along the other; 0 by 0 is a piece with no footprint.
	/// </summary>
	public void Set(Vector2 size)
	{
		// One side runs right-up, the other left-up; the corners are measured from the centre.
		Vector2 sideA = new Vector2(HalfTileX, HalfTileY) * size.x;
		Vector2 sideB = new Vector2(-HalfTileX, HalfTileY) * size.y;
		Vector2 center = (sideA + sideB) * 0.5f;
		points[0] = sideB - center;
		points[1] = sideA + sideB - center;
		points[2] = sideA - center;
		points[3] = -center;

		BoxCollider boxCollider = GetComponent<BoxCollider>();
		if (boxCollider != null)
		{
			float width = Mathf.Abs(points[2].x - points[0].x);
			float height = Mathf.Abs(points[1].y - points[3].y);
			boxCollider.size = new Vector3(width, height, boxCollider.size.z);
		}
	}
}
