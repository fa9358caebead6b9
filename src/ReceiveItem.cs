/*
 * Shows one incoming item request from another user and passes the player's actions on it to
 * PostManager. Init must run first. It stores the manager and the request data, fills in the icons
 * and the name, and caches how many of the requested item the player owns. Check passes that count
 * on, and ReceiveSuccess lowers the stock by one before saving.
 */
using UnityEngine;

/// <summary>
/// 受領アイテム
/// </summary>
public class ReceiveItem : MonoBehaviour
{
	private PostManager postManager;

	[SerializeField]
	private UISprite animalIcon;
	[SerializeField]
	private UISprite itemIcon;
	[SerializeField]
	private UISprite coinIcon;
	[SerializeField]
	private UISprite diamondIcon;
	[SerializeField]
	private UILabel userName;
	private int itemNum;

	private PostManager.ReceiveData receiveData;
	private Mst_Item mstItem;

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Init(PostManager postManager, PostManager.ReceiveData receiveData)
	{
		this.postManager = postManager;
		this.receiveData = receiveData;

		// 猫画像
		if (receiveData.iconId > 0)
		{
			// An iconId of zero or below leaves the cat icon as placed.
			CatManager.SetImageNGUI(animalIcon, receiveData.iconId);
		}

		// アイテム画像
		mstItem = SaveData.instance.GetMstItem(receiveData.mstId);
		itemIcon.atlas = MainManager.instance.atlasList.GetItemAtlas(mstItem);
		itemIcon.spriteName = "item_" + receiveData.mstId.ToString();

		// アイテムの個数取得
		SetItemNum();

		// コイン画像
		bool flag = (receiveData.diamond > 0);
		if (!flag)
		{
			// Without diamonds, the coin icon moves to the centre as the only currency shown.
			coinIcon.transform.localPosition = Vector3.zero;
		}
		diamondIcon.gameObject.SetActive(flag);

		// ユーザー名ラベル
		userName.text = receiveData.GetUserName();
	}

	/// <summary>
	/// 個数取得
	/// </summary>
	public void SetItemNum()
	{
		// Can be called again to refresh the cached count after stock changes; it does nothing
		// before Init.
		if (receiveData == null)
		{
			return;
		}

		// アイテムの個数取得
		itemNum = SaveData.instance.GetItemCityNum( receiveData.category, receiveData.mstId );
	}

	/// <summary>
	/// 受領チェック
	/// </summary>
	public void Check()
	{
		postManager.CheckReceiveRequest(this, userName.text, mstItem, itemNum);
	}

	/// <summary>
	/// 訪問する
	/// </summary>
	public void Visit()
	{
		if (receiveData == null)
		{
			return;
		}

		PostManager.VisitFromUserId(receiveData.userId, 0);
	}

	/// <summary>
	/// リクエストID取得
	/// </summary>
	public int GetRequestId()
	{
		return receiveData.requestId;
	}

	/// <summary>
	/// 受領成功
	/// </summary>
	public void ReceiveSuccess()
	{
		SaveData.instance.data.supportNum++;
		SaveData.instance.data.dailySupportNum++;

		// アイテムの個数を減らす
		SaveData.instance.AddItemCity( receiveData.category, receiveData.mstId, -1, true);

		// Saves the raised support counters and the item taken from stock in one write.
		SaveData.instance.Save();
	}
}
