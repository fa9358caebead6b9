using UnityEngine;

/// <summary>
/// One slot of the collection book: the picture of its collection, greyed out until one is owned,
/// the number owned and a new mark.
/// </summary>
public class CollectionItem : MonoBehaviour
{
	/// <summary>Sprite name prefix; a slot's sprite is ImageName + row + "_" + column, from 1.</summary>
	public const string ImageName = "collection_";

	public UISprite sprite;
	[SerializeField]
	private UILabel numLabel;
	[SerializeField]
	private GameObject newObject;

	private static readonly Color NotOwnedColor = new Color(0f, 0f, 0f, 0.5f);

	private int type;

	/// <summary>
	/// Slot number, row * 4 + column: slot 5 shows collection_2_2.
	/// </summary>
	public void SetType(int type)
	{
		this.type = type;
		if (sprite != null)
		{
			sprite.spriteName = ImageName + ((type / CollectionWindow.Num) + 1) + "_" + ((type % CollectionWindow.Num) + 1);
		}
	}

	/// <summary>
	/// num owned; openFlag marks a collection got since the book was last seen.
	/// </summary>
	public void Init(int num, bool openFlag)
	{
		if (sprite != null)
		{
			sprite.color = num > 0 ? Color.white : NotOwnedColor;
		}
		if (numLabel != null)
		{
			numLabel.text = num > 0 ? "x" + num : string.Empty;
		}
		if (newObject != null)
		{
			newObject.SetActive(openFlag);
		}
	}
}
