/*
 * Tracks which collection entries the player has earned in SaveData.collectionNumList and turns
 * earned counts into hamster rewards. The SetNum methods check master entries from
 * mst_collectionList, write 1 for an entry they mark, optionally show its message sprite, and save
 * once after a batch. GetItemCheck and GetItemCheckAll compare the earned count with the
 * thresholds in itemGetInfoList and swap the hamster button in for the help button when a reward
 * is due. OpenHamsterGetWindow then grants that reward and shows it, and GetHamsterCloseButton
 * reloads the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// コレクション管理
/// </summary>
public class CollectionManager : MonoBehaviour
{
	/// <summary>
	/// 条件
	/// </summary>
	public enum Condition
	{
		/// <summary>
		/// Master entries store conditions as ints, so -1 means none, 0 is Strok, 1 is Eat and 2 is
		/// Gacha.
		/// </summary>
		None = -1,		// なし
		Strok,			// 攻撃回数
		Eat,			// 餌食べた回数
		Gacha,			// gacha　回数
		Max
	}

	/// <summary>
	/// 与えるアイテムの種類
	/// </summary>
	private enum GiveItemType
	{
		None = -1,
		Cheese,
		Coint,
		Hamster,
		Max
	}

	public static int Collection_Type_Num = 44;

	private const string OldCollectionListKey = "OldCollectionListKey";

	public MessageWindow messageWindow;
	public UILabel collectionGetLabel = null;
	public UISprite messageSprite;		// tbm_collection_set.jsonのarray: image を元に変更する

	public MessageWindow itemGetWindow;
	public UISprite itemGetSprite;

	public GameObject hamsterButton;

	public GameObject helpButton;

	/// <summary>
	/// 与えるアイテムID
	/// </summary>
	public int giveItemId = -1;
	/// <summary>
	/// 全てのメッセージのパネル
	/// </summary>
	private MessageWindow[] messageWindowList = null;

	private bool waitMessWindow;
	private bool waitItemGetWindow;

	public string oldCollectionListString
	{
		get
		{
			// If nothing is stored under the key yet, the current SaveData collectionNum string is
			// returned.
			return PlayerPrefs.GetString(OldCollectionListKey, SaveData.instance.data.collectionNum);
		}
		set
		{
			PlayerPrefs.SetString(OldCollectionListKey, value);
		}
	}

    // Use this for initialization
    void Start ()
	{
		// The hamster button starts hidden and the help button starts shown; GetItemCheck swaps
		// them when a reward becomes available.
		if (hamsterButton != null)
		{
			hamsterButton.SetActive(false);
		}

		if (helpButton != null)
		{
			helpButton.SetActive(true);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	/// <summary>
	/// コレクション数を取得する
	/// </summary>
	/// <param name="type"></param>
	/// <param name="condition"></param>
	/// <returns></returns>
	private bool GetCollectionNum(int type, Condition condition)
	{
		if (SaveData.instance == null || SaveData.instance.collectionNumList == null)
		{
			return false;
		}

		// An entry counts as held only when its stored value is above zero, so both 0 and -1 read
		// as not held.
		if (SaveData.instance.collectionNumList.Count > 0 &&  SaveData.instance.collectionNumList[type] > 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 条件成立
	/// </summary>
	/// <param name="type"></param>
	public bool SetNumType(int type, bool window)
	{
		// すでにある場合は処理をしない。
		if (SaveData.instance.mst_collectionList[type] == null ||
			SaveData.instance.collectionNumList[type] != 0 ||
			SaveData.instance.mst_collectionList[type].condition == -1 ||
			SaveData.instance.mst_collectionList[type].condition_value == -1)
		{
			// An entry is skipped if it already has a nonzero value or its master row is missing
			// or has no condition, so each entry is marked at most once.
			return false;
		}

		bool setData = false;

		// typeから条件を取得する
		switch((Condition)SaveData.instance.mst_collectionList[type].condition)
		{
			case Condition.Strok:
				break;
			case Condition.Eat:
				break;
			case Condition.Gacha:
				break;
			default:
				break;
		}

		// 条件満たしていたらコレクションリストをプラス
		if (setData)
		{
			// Marking writes 1, which HaveCollectionNum counts as one held entry.
			SaveData.instance.collectionNumList[type] = 1;
			
			if (window)
			{
				SetMessageWindow(type);
			}
		}

		return setData;
	}

	/// <summary>
	/// 条件を成立させる
	/// </summary>
	private void SetNumConditionAll()
	{
		bool save = false;
		for (int i = 0, max = SaveData.instance.mst_collectionList.Count; i < max; ++i)
		{
			if (SaveData.instance.mst_collectionList[i] == null || 
				SaveData.instance.mst_collectionList[i].condition_value == -1)
			{
				continue;
			}

			// Passing false means no message window is shown during this bulk pass.
			if (SetNumType(i, false))
			{
				save = true;
			}
		}

		// Saving only when something changed keeps it to one write for the whole loop.
		if (save)
		{
			// 上書き保存
			SaveData.instance.Save();
		}
	}

	/// <summary>
	/// 条件を成立させる
	/// </summary>
	public void SetNumConditionTypeAll(Condition cond)
	{
		bool save = false;
		for (int i = 0, max = SaveData.instance.mst_collectionList.Count; i < max; ++i)
		{
			if (SaveData.instance.mst_collectionList[i] == null ||
				SaveData.instance.mst_collectionList[i].condition != (int)cond ||
				SaveData.instance.mst_collectionList[i].condition_value == -1)
			{
				continue;
			}

			if (SetNumType(i, true))
			{
				save = true;
			}
		}

		if (save)
		{
			// 上書き保存
			SaveData.instance.Save();
		}

	}

	/// <summary>
	/// 文字を更新
	/// </summary>
	public void SetMessageWindow(int type)
	{
		// Nothing happens if the window is missing or already open.
		if (messageWindow == null || messageWindow.openFlag)
		{
			return;
		}

		// type + 1
		messageSprite.spriteName = CollectionItem.ImageName + 
				((type / 4) + 1) + "_" +
				((type % 4) + 1);

		waitMessWindow = true;
	}

	public void SetItemGetWindow(int id)
	{
		// Here id is an index into itemGetInfoList, not an item id; the item id comes from that
		// row.
		BuyDiamondWindow.SetSpriteName(itemGetSprite, BuyDiamondWindow.Category.Cat, itemGetInfoList[id].id, false);
		itemGetWindow.openFlag = true;
		waitItemGetWindow = true;
		// The title shows the row's threshold, for example 10, followed by localized text 643.
		itemGetWindow.titleLabel.text = itemGetInfoList[id].collectionNum + LocalizationCustom.Get("643", LocalizationCustom.LocalizeType.Normal);
	}

	/// <summary>
	/// 与えるアイテムを取得できるかチェック
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public bool GetItemCheck(int id)
	{
		// With 12 held entries, rows 0 and 1 qualify (thresholds 5 and 10), but row 2 does not
		// (threshold 20).
		if (HaveCollectionNum() >= itemGetInfoList[id].collectionNum)
		{
			switch(itemGetInfoList[id].getItem)
			{
				case GiveItemType.Cheese:　	// チーズ
				case GiveItemType.Coint:		// コイン
					return false;
				case GiveItemType.Hamster:	// 毛皮	
					//あったら返す
					foreach (var item in SaveData.instance.tbl_user_catList)
					{
						if (item == null)
						{
							continue;
						}
						// A hamster the player already owns is not offered again.
						if (item.item_id == itemGetInfoList[id].id)
						{
							return false;
						}
					}

					hamsterButton.SetActive(true);
					helpButton.SetActive(false);

					// Only the first qualifying row is kept, so a later check cannot replace a
					// pending reward.
					if(giveItemId == -1)
					{
						giveItemId = id;
					}

					return true;
				case GiveItemType.None:
					return false;
				default:
					break;
			}
		}

		return false;
	}

	/// <summary>
	/// 与えるアイテムを取得できるかチェック
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public void GetItemCheckAll()
	{
		for(int i = 0, max = itemGetInfoList.Count; i < max; ++i)
		{
			// The loop stops at the first reward that can be given; the buttons are reset only
			// when no row qualifies.
			if(GetItemCheck(i))
			{
				return;
			}
		}

		hamsterButton.SetActive(false);
		helpButton.SetActive(true);
	}

	/// <summary>
	/// 所持コレクション数取得
	/// </summary>
	/// <returns></returns>
	private int HaveCollectionNum()
	{
		int num = 0;
		for(int i = 0, max = SaveData.instance.collectionNumList.Count; i < max; ++i)
		{
			if(SaveData.instance.collectionNumList[i] == -1)
			{
				continue;
			}

			if(SaveData.instance.collectionNumList[i] > 0)
			{
				++num;
			}
		}

		return num;
	}

	/// <summary>
	/// ハムスター獲得ウィンドウのクローズボタンが押された
	/// </summary>
	public void GetHamsterCloseButton()
	{
		SceneManager2.instance.Load(SceneManager.GetActiveScene().name);
	}

	public void OpenHamsterGetWindow()
	{
		// ネズミ獲得情報
		if(giveItemId != -1)
		{
			// The item is granted before the window opens, and giveItemId is cleared so the same
			// reward is not granted twice.
			BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Cat, itemGetInfoList[giveItemId].id, 1, 0, false);
			SetItemGetWindow(giveItemId);
			giveItemId = -1;
		}
	}

	private struct ItemGetInfo
	{
		public GiveItemType getItem;
		public int id;
		public int collectionNum;		// 条件：コレクションいくつ
		public string spriteName;
	}

	/// <summary>
	/// Rows are in rising threshold order, so GetItemCheckAll offers the lowest unowned reward
	/// first.
	/// </summary>
	private List<ItemGetInfo> itemGetInfoList = new List<ItemGetInfo>()
	{
		new ItemGetInfo{getItem = GiveItemType.Hamster, id = 25, collectionNum = 5, spriteName = "hamster_25_1"},
		new ItemGetInfo{getItem = GiveItemType.Hamster, id = 26, collectionNum = 10, spriteName = "hamster_26_1"},
		new ItemGetInfo{getItem = GiveItemType.Hamster, id = 27, collectionNum = 20, spriteName = "hamster_27_1"},
		new ItemGetInfo{getItem = GiveItemType.Hamster, id = 51, collectionNum = 30, spriteName = "hamster_51_1"},
		new ItemGetInfo{getItem = GiveItemType.Hamster, id = 52, collectionNum = 40, spriteName = "hamster_52_1"},
	};
}
