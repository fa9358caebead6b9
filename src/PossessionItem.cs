using UnityEngine;

public class PossessionItem : MonoBehaviour
{
	private void Awake()
	{
	}

	private void Start()
	{
		// The item type's enum value is the index into BuyDiamondButton.itemList, used for the
		// sprite and the object name; the count label is refreshed every frame.
		int num = (int)this.itemType;
		this.itemSprite.spriteName = BuyDiamondButton.itemList[num].itemSpriteName;
		this.possessionLabel.text = "x" + BuyDiamondButton.GetItemPossession(this.itemType);
		base.gameObject.name = BuyDiamondButton.itemList[num].itemSpriteName;
	}

	private void Update()
	{
		this.possessionLabel.text = "x" + BuyDiamondButton.GetItemPossession(this.itemType);
	}

	public BuyDiamondButton.ItemType itemType;

	public UISprite itemSprite;

	public UILabel possessionLabel;
}
