/*
 * Shows one friend-point shop entry built from a FriendShopDto and drives its purchase. Init
 * copies the dto into the icon, labels and button state, and returns whether the entry was filled
 * in. OpenConfirmation builds a message for the item's category and passes this item to
 * FriendManager. BuySuccess grants the item through the given BuyDiamondButton, saves, and sends a
 * record of the purchase. Init must run with a non-null dto before BuySuccess, which reads
 * friendShopDto without a null check.
 */
using UnityEngine;

public class FriendShopItem   : MonoBehaviour
{
	private FriendManager friendManager;

	private FriendManager.FriendShopDto friendShopDto;
	public BuyDiamondWindow.Category category{get;private set;}

	[SerializeField]
	private UISprite itemIcon;
	[SerializeField]
	private UILabel  itemName;

	[SerializeField]
	private UILabel  valueLabel;
	[SerializeField]
	private UILabel  volumeLabel;

	[SerializeField]
	private GameObject dailyLimitObject;
	[SerializeField]
	private UILabel  dailyLimitLabel;

	[SerializeField]
	private GameObject buttonObject;
	[SerializeField]
	private BoxCollider buttonCollider;

	private int itemId;
	private int itemNum;

	public bool Init(FriendManager friendManager, FriendManager.FriendShopDto friendShopDto)
	{
		this.friendManager  = friendManager;
		this.friendShopDto  = friendShopDto;

		if(friendShopDto != null)
		{
			// Entries whose needVer is above 78 are rejected before any field or label is set.
			if(friendShopDto.needVer > 78)
				return false;

			category = (BuyDiamondWindow.Category)friendShopDto.category;
			itemId 	 = friendShopDto.itemId;
			itemNum  = friendShopDto.volume;

			valueLabel.text = friendShopDto.buyPrice.ToString();
			// A volume of 3 shows "x3"; zero or negative volume leaves the label empty.
			volumeLabel.text = itemNum > 0 ? "x"+itemNum : string.Empty;

			BuyDiamondWindow.SetSpriteName(itemIcon,category,itemId,false);

			itemName.text   = BuyDiamondWindow.GetItemNameCity(category,itemId);

			dailyLimitLabel.text = friendShopDto.dayLimit + "/" + friendShopDto.dayLimitMax;

			// Shows e.g. "2/5"; once dayLimit reaches 0, the count is hidden and the limit marker
			// is shown instead.
			dailyLimitLabel.gameObject.SetActive(friendShopDto.dayLimit > 0);
			dailyLimitObject.SetActive(friendShopDto.dayLimit == 0);

			// Reads the state set just above, so the button stops taking input exactly when the
			// limit marker is visible.
			buttonCollider.enabled  = !dailyLimitObject.activeSelf;

			return true;
		}

		return false;
	}

	void OpenConfirmation()
	{
		// Does nothing unless Init stored a manager.
		if(friendManager == null)
			return;

		string message = string.Empty;

		if(category == BuyDiamondWindow.Category.Recipe)
		{
			message = LocalizationCustom.Get("700", LocalizationCustom.LocalizeType.Normal)+itemName.text+LocalizationCustom.Get("701", LocalizationCustom.LocalizeType.Normal);
		}
		else
		{
			message = LocalizationCustom.Get("699", LocalizationCustom.LocalizeType.Normal)+itemName.text+LocalizationCustom.Get("732", LocalizationCustom.LocalizeType.Normal);
		}

		friendManager.OpenConfirmation(this,itemIcon,message,volumeLabel.text);
	}

	public int GetMstShopId()
	{
		if(friendShopDto != null)
			return friendShopDto.id;
		
		// -1 when Init got no dto.
		return -1;
	}

	public void BuySuccess(BuyDiamondButton buyDiamondButton,int friendPoint)
	{
		// Food and FeatherToy use itemId; other categories use itemNum when it is positive. For
		// example, a Food item with itemId 12 and itemNum 3 is added as id 12 with volume 3, while
		// a Goods item with itemNum 3 is added as id 3 with volume 1.
		int itemQueryId =itemNum > 0 ? itemNum : itemId;
		int volume      = 1;

		if(category == BuyDiamondWindow.Category.Food)
		{
			itemQueryId = itemId;
			if(itemNum > 0)
				volume  = itemNum;
		}
		else if(category == BuyDiamondWindow.Category.Building
			|| category == BuyDiamondWindow.Category.Interior
			|| category == BuyDiamondWindow.Category.Maker
		    || category == BuyDiamondWindow.Category.Decoration
		    || category == BuyDiamondWindow.Category.Goods)
		{
			OrderManager.OrderAddProgress(OrderManager.OrderType.Funiture, 0, 1, false, -1, -1, 0);
		}
		else if(category == BuyDiamondWindow.Category.FeatherToy)
		{
			itemQueryId =itemId;
		}

		buyDiamondButton.AddItem(category,itemQueryId,true,true,volume);
		SaveData.instance.Save();

		// Sends friendPoint plus buyPrice as a separate value, e.g. 40 + 10 = 50.
		BuyDiamondWindow.SendUserItemsData(94,0,0,(int)category,itemId,itemNum,friendShopDto.buyPrice,(friendPoint + friendShopDto.buyPrice),friendPoint);
	}
}
