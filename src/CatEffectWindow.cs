/*
 * Lets the player buy cat effects from a server catalog and put owned effects on or take them off
 * their cats, all through one window. OpenInRoom and OpenInParadise both start in shop mode and go
 * through GetCatEffectJson, then FinishGetCatEffectJson: a version check first, then the selected
 * cat, the cat list when in the room, then Initialize. Initialize rebuilds the owned-effect counts
 * from the local item table and redraws the selected cat, its effect, the currency labels, and
 * either the shop list or the box list. The cached catalog (catEffectJson), the selected cat
 * (currentTblCat), the mode flag (isShop) and the in-flight flag (isConnecting) are shared by
 * every handler. Equipping and removing rewrite link fields on local item rows, and buying calls
 * the server and then deducts the local balance.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using ObveZa.MonoBehaviour.WWW.Json;

public class CatEffectWindow : MonoBehaviour
{
	/// <summary>
	/// Joined with an effect id, this gives both sprite names and prefab names; for example, id 12
	/// gives "Cat_Effect_12".
	/// </summary>
	public const string SpriteName = "Cat_Effect_";

	/// <summary>
	/// Holds one entry per distinct owned effect id, sorted by id ascending; SetPossessionList
	/// rebuilds it on every Initialize.
	/// </summary>
	private List<PossessionEffect> possessionEffectList = new List<PossessionEffect>();

	/// <summary>
	/// POST field names: the device id goes with every request, and the shop entry id goes only
	/// with a purchase.
	/// </summary>
	private const string PostDeviceId = "deviceId";
	private const string PostMstShopId = "mstShopId";

	/// <summary>
	/// Cached after the first successful fetch and reused after that; while it is null, the shop
	/// list shows the empty message and the friend coin label shows dashes.
	/// </summary>
	private CatEffectJson catEffectJson;
	/// <summary>
	/// Initialize opens this window each time it finishes.
	/// </summary>
	[SerializeField]
	private MessageWindow dressUpWindow;

	/// <summary>
	/// コインラベル
	/// </summary>
	[SerializeField]
	private UILabel coinLabel;
	/// <summary>
	/// ダイヤモンドラベル
	/// </summary>
	[SerializeField]
	private UILabel diamondLabel;
	/// <summary>
	/// フレンドコインラベル
	/// </summary>
	[SerializeField]
	private UILabel friendCoinLabel;

	/// <summary>
	/// 選択中猫スプライト
	/// </summary>
	[SerializeField]
	private UISprite selectAnimalSprite;
	/// <summary>
	/// ベビー化スプライト
	/// </summary>
	[SerializeField]
	private UISprite selectBabySprite;
	/// <summary>
	/// 選択中エフェクトスプライト
	/// </summary>
	[SerializeField]
	private UISprite selectEffectSprite;

	/// <summary>
	/// エフェクトラベル
	/// </summary>
	[SerializeField]
	private UILabel effectListLabel;

	/// <summary>
	/// アニマルボタン
	/// </summary>
	[SerializeField]
	private GameObject animalDispObject;
	/// <summary>
	/// エフェクトオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject effectListObject;
	/// <summary>
	/// 猫リストオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject animalListObject;
	/// <summary>
	/// BOXボタンカバー
	/// </summary>
	[SerializeField]
	private GameObject boxButtonCover;
	/// <summary>
	/// SHOPボタンカバー
	/// </summary>
	[SerializeField]
	private GameObject shopButtonCover;

	/// <summary>
	/// 猫エフェクトアイテムベース
	/// </summary>
	[SerializeField]
	private CatEffectAnimalItem catEffectAnimalItemBase;
	/// <summary>
	/// 猫リストグリッド
	/// </summary>
	[SerializeField]
	private UIGrid animalGrid;
	/// <summary>
	/// エフェクトアイテムベース
	/// </summary>
	[SerializeField]
	private CatEffectItem catEffectItemBase;
	/// <summary>
	/// エフェクトパネル
	/// </summary>
	[SerializeField]
	private UIPanel effectPanel;
	/// <summary>
	/// エフェクトグリッド
	/// </summary>
	[SerializeField]
	private UIGrid effectGrid;

	/// <summary>
	/// 装備アクション
	/// </summary>
	public Action<int, int, int> equipAction;

	/// <summary>
	/// アイテムリスト
	/// </summary>
	private List<CatEffectAnimalItem> catEffectAnimalItemList = new List<CatEffectAnimalItem>();
	/// <summary>
	/// アイテムリスト
	/// </summary>
	private List<CatEffectItem> catEffectItemList = new List<CatEffectItem>();

	/// <summary>
	/// デフォルトパネルポジション
	/// </summary>
	private Vector3 defaultPanelPos = Vector3.zero;
	/// <summary>
	/// デフォルトパネルオフセット
	/// </summary>
	private Vector2 defaultPanelOffset = Vector3.zero;

	/// <summary>
	/// 選択中の猫
	/// </summary>
	private Tbl_User_Item currentTblCat = null;
	/// <summary>
	/// 選択中のエフェクトID
	/// </summary>
	private int currentEffectId = 0;
	/// <summary>
	/// ショップフラグ
	/// </summary>
	private bool isShop = false;
	/// <summary>
	/// パラダイス
	/// </summary>
	private bool isParadise = false;

	/// <summary>
	/// NOTICEオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject[] noticeObjects;

	/// <summary>
	/// 通信管理
	/// </summary>
	private bool isConnecting = false;

	/// <summary>
	/// パーチェスウインドウ
	/// </summary>
	[SerializeField]
	private MessageWindow purchaseWindow;
	/// <summary>
	/// 購入失敗ウインドウ
	/// </summary>
	[SerializeField]
	private MessageWindow buyFailureWindow;
	/// <summary>
	/// ダイヤショップウインドウ
	/// </summary>
	[SerializeField]
	private BuyDiamondWindow buyDiamondWindow;

	/// <summary>
	/// エフェクトスプライト
	/// </summary>
	[SerializeField]
	private UISprite effectSprite;
	/// <summary>
	/// エフェクト所持数ラベル
	/// </summary>
	[SerializeField]
	private UILabel possessionLabel;
	/// <summary>
	/// お金の種類スプライト
	/// </summary>
	[SerializeField]
	private UISprite moneyTypeSprite;
	/// <summary>
	/// お金の種類ラベル
	/// </summary>
	[SerializeField]
	private UILabel moneyLabel;
	/// <summary>
	/// 現在の猫エフェクト
	/// </summary>
	private CatEffect currentCatEffect = null;

	/// <summary>
	/// エラーウインドウ
	/// </summary>
	[SerializeField]
	private MessageWindow errorWindow;
	/// <summary>
	/// エラーラベル
	/// </summary>
	[SerializeField]
	private UILabel errorLabel;

	/// <summary>
	/// ヘルプマネージャ
	/// </summary>
	[SerializeField]
	private HelpManager helpManager;
	/// <summary>
	/// ヘルプステータス
	/// </summary>
	[SerializeField]
	private List<HelpManager.HelpStatus> helpStatus = new List<HelpManager.HelpStatus>();

	/// <summary>
	/// Shape of the GetCatEffect response, read with GetJson.
	/// </summary>
	public class CatEffectJson
	{
		/// <summary>
		/// Shop entries; CreateEffectShopList sorts this list in place.
		/// </summary>
		public List<CatEffect> catEffectList;
		/// <summary>
		/// Shown in the friend coin label; a purchase response overwrites it.
		/// </summary>
		public int friendPoint;

		/// <summary>
		/// ClickEffectItem refuses a purchase once the owned count reaches this value.
		/// </summary>
		public int buyMax;

		/// <summary>
		/// Passed to AssetBundleLoadManager.CheckUpdateVersion; a true result stops the window from
		/// opening its lists.
		/// </summary>
		public List<AssetBundleLoadManager.VersionDto> versionList;

		/// <summary>
		/// Returns the first entry whose id matches; returns null for a null or empty list or when
		/// nothing matches.
		/// </summary>
		public CatEffect GetCatEffect(int id)
		{
			if (catEffectList == null || catEffectList.Count == 0)
			{
				return null;
			}
			for (int i = 0; i < catEffectList.Count; i++)
			{
				if (catEffectList[i].id == id)
				{
					return catEffectList[i];
				}
			}
			return null;
		}
	}
	/// <summary>
	/// One shop entry: id is sent in the purchase request, mstId picks the master effect for the
	/// shop row, moneyType 0, 1 or 2 picks the currency path, and needVer is compared with 78 to
	/// decide whether the entry is listed.
	/// </summary>
	public class CatEffect
	{
		public int id;
		public int mstId;
		public int moneyType;
		public int money;
		public int needVer;
	}
	/// <summary>
	/// num is how many owned rows carry this effect id; use is how many of those have state01 &gt;
	/// 0, meaning they are linked to a cat.
	/// </summary>
	public class PossessionEffect
	{
		public int effectId;
		public int num;
		public int use;
	}

	/// <summary>
	/// For example, id 5 gives "Animation/Cat_Effect_5".
	/// </summary>
	public static string GetPrefabPath(int id)
	{
		return "Animation/" + SpriteName + id.ToString();
	}

	/// <summary>
	/// Records the effect panel's starting position and clip offset for ResetScroll, then fetches
	/// the catalog only to set the notice badge; the failure callback does nothing.
	/// </summary>
	private void Start()
	{
		defaultPanelPos = effectPanel.transform.localPosition;
		defaultPanelOffset = effectPanel.clipOffset;
		JsonOperation jo = ObveZa.MonoBehaviour.WWW.Json.URL.GetCatEffect.Create<JsonOperation>(SuccessStartGetCatEffectJson, (JsonOperation r) => { }
			, null, PostDeviceId, Global.deviceId);
		jo.Start();
	}

	private void SuccessStartGetCatEffectJson(JsonOperation jo)
	{
		// A null response leaves the cache and the labels as they are.
		CatEffectJson response = jo.GetJson<CatEffectJson>();
		if (response == null)
		{
			return;
		}
		catEffectJson = response;
		friendCoinLabel.text = response.friendPoint.ToString();
		// Only the badge is refreshed here; no list is built until the window is opened.
		SetNoticeObject();
	}

	/// <summary>
	/// Finds the highest id among entries with needVer ≤ 78 and compares it with the saved
	/// newestEffectShopFlag. For example, saved 10 with listed ids 8 and 12 (and id 15 at needVer
	/// 80) gives newest 12 &gt; 10, so the badge turns on. A saved value ≤ 0 stores the newest id
	/// and keeps the badge off. It needs catEffectJson and its list to be non-null.
	/// </summary>
	private void SetNoticeObject()
	{
		int newestFlag = 0;
		for (int i = 0, max = catEffectJson.catEffectList.Count; i < max; i++)
		{
			if (catEffectJson.catEffectList[i].needVer <= 78)
			{
				if (newestFlag < catEffectJson.catEffectList[i].id)
				{
					newestFlag = catEffectJson.catEffectList[i].id;
				}
			}
		}
		bool notice = false;
		if (SaveData.instance.data.newestEffectShopFlag < newestFlag)
		{
			notice = true;
		}
		if (SaveData.instance.data.newestEffectShopFlag <= 0)
		{
			SaveData.instance.data.newestEffectShopFlag = newestFlag;
			notice = false;
		}
		// Null slots in the array are skipped.
		for (int i = 0, max = noticeObjects.Length; i < max; i++)
		{
			if (noticeObjects[i] != null)
			{
				noticeObjects[i].SetActive(notice);
			}
		}
		// Also sets the shared notice state for this type, besides the local objects.
		UINotice.SetNotice(UINoticeType.CatEffect, notice);
	}
	/// <summary>
	/// Paradise layout: the cat list is hidden and never built, so the favorite cat from
	/// InitializeSelectCat is the only cat the window can act on.
	/// </summary>
	public void OpenInParadise()
	{
		isParadise = true;
		animalDispObject.transform.SetLocalPositionY(74);
		effectListObject.transform.SetLocalPositionY(-225);
		animalListObject.SetActive(false);
		isShop = true;
		GetCatEffectJson();
	}

	/// <summary>
	/// Room layout: the cat list is shown and rebuilt in FinishGetCatEffectJson.
	/// </summary>
	public void OpenInRoom()
	{
		isParadise = false;
		animalDispObject.transform.SetLocalPositionY(109);
		effectListObject.transform.SetLocalPositionY(-271);
		animalListObject.SetActive(true);
		isShop = true;
		GetCatEffectJson();
	}

	/// <summary>
	/// With a cached catalog there is no request. Otherwise the failure callback still calls
	/// FinishGetCatEffectJson, so the window opens with whatever cache it has; with no cache, the
	/// shop shows the empty message.
	/// </summary>
	private void GetCatEffectJson()
	{
		if (catEffectJson != null)
		{
			friendCoinLabel.text = catEffectJson.friendPoint.ToString();
			FinishGetCatEffectJson();
			return;
		}
		JsonOperation jo = ObveZa.MonoBehaviour.WWW.Json.URL.GetCatEffect.Create<JsonOperation>(SuccessGetCatEffectJson, (JsonOperation r) => { FinishGetCatEffectJson(); }
			, null, PostDeviceId, Global.deviceId);
		jo.Start();
	}
	private void SuccessGetCatEffectJson(JsonOperation jo)
	{
		CatEffectJson response = jo.GetJson<CatEffectJson>();
		if (response == null)
		{
			return;
		}
		catEffectJson = response;
		friendCoinLabel.text = response.friendPoint.ToString();
		FinishGetCatEffectJson();
	}

	/// <summary>
	/// When the catalog reports newer asset versions, the update window opens and nothing is
	/// initialized. The cat has to be chosen first, because the cat list selection and Initialize
	/// both read currentTblCat.
	/// </summary>
	private void FinishGetCatEffectJson()
	{
		if (catEffectJson != null && AssetBundleLoadManager.CheckUpdateVersion(catEffectJson.versionList))
		{
			UpdateWindow.Open();
			return;
		}
		InitializeSelectCat();
		if (!isParadise)
		{
			CreateAnimalList();
			SetSelectAnimal();
		}
		Initialize();
	}

	/// <summary>
	/// A favorite id ≤ 0 falls back to 1, and the identity number is passed on unchanged.
	/// Initialize reads fields of the row this returns.
	/// </summary>
	private void InitializeSelectCat()
	{
		int id = SaveData.instance.data.favoriteAnimalId;
		if (id <= 0)
		{
			id = 1;
		}
		int identityNo = SaveData.instance.data.favoriteAnimalIdentityNo;
		currentTblCat = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, id, identityNo);
	}

	/// <summary>
	/// Groups the local effect rows by item_id. For example, rows (3, state01 0), (3, state01 7)
	/// and (5, state01 0) give {3: num 2, use 1} and {5: num 1, use 0}. Rows with no master effect
	/// are skipped.
	/// </summary>
	private void SetPossessionList()
	{
		List<Tbl_User_Item> list = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.CatEffect);
		possessionEffectList.Clear();
		for (int i = 0, max = list.Count; i < max; i++)
		{
			Mst_Cat_Effect effect = SaveData.instance.GetMstCatEffect(list[i].item_id);
			if (effect == null)
			{
				continue;
			}
			bool isRegist = false;
			for (int j = 0, max2 = possessionEffectList.Count; j < max2; j++)
			{
				if (list[i].item_id == possessionEffectList[j].effectId)
				{
					isRegist = true;
					possessionEffectList[j].num++;
					if (list[i].state01 > 0)
					{
						possessionEffectList[j].use++;
					}
					break;
				}
			}
			if (isRegist)
			{
				continue;
			}
			PossessionEffect pe = new PossessionEffect();
			pe.effectId = list[i].item_id;
			pe.num = 1;
			if (list[i].state01 > 0)
			{
				pe.use = 1;
			}
			possessionEffectList.Add(pe);
		}
		possessionEffectList.Sort(delegate (PossessionEffect a, PossessionEffect b)
		{
			if (a.effectId < b.effectId)
			{
				return -1;
			}
			if (a.effectId > b.effectId)
			{
				return 1;
			}
			return 0;
		});
	}

	/// <summary>
	/// Linear lookup; returns null when the player owns none of this effect.
	/// </summary>
	private PossessionEffect GetPossessionEffect(int effectId)
	{
		for (int i = 0, max = possessionEffectList.Count; i < max; i++)
		{
			if (possessionEffectList[i].effectId == effectId)
			{
				return possessionEffectList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Sorts cats by item_id, then by state03, so that cats of the same kind stay together in a
	/// fixed order. List items are pooled: a new clone is made only when there are more cats than
	/// pooled items, extra items are hidden, and the template is hidden again so that only clones
	/// appear in the grid.
	/// </summary>
	private void CreateAnimalList()
	{
		List<Tbl_User_Item> list = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat);
		list.Sort(delegate (Tbl_User_Item a, Tbl_User_Item b) {
			if (a.item_id < b.item_id)
			{
				return -1;
			}
			if (a.item_id > b.item_id)
			{
				return 1;
			}
			if (a.state03 < b.state03)
			{
				return -1;
			}
			if (a.state03 > b.state03)
			{
				return 1;
			}
			return 0;
		});

		List<Tbl_User_Item> effectList = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.CatEffect);

		catEffectAnimalItemBase.gameObject.SetActive(true);
		for (int i = 0, max = list.Count; i < max; i++)
		{
			if (catEffectAnimalItemList.Count <= i)
			{
				CatEffectAnimalItem item = Instantiate(catEffectAnimalItemBase);
				item.transform.SetParent(catEffectAnimalItemBase.transform.parent, false);
				catEffectAnimalItemList.Add(item);
			}
			catEffectAnimalItemList[i].Initialize(list[i], effectList);
			catEffectAnimalItemList[i].gameObject.SetActive(true);
		}
		for (int i = list.Count, max = catEffectAnimalItemList.Count; i < max; i++)
		{
			catEffectAnimalItemList[i].gameObject.SetActive(false);
		}
		catEffectAnimalItemBase.gameObject.SetActive(false);
		// Reposition lays out the grid after children have been shown or hidden.
		animalGrid.Reposition();
	}

	/// <summary>
	/// Each list item compares itself with currentTblCat to draw its own selection state.
	/// </summary>
	private void SetSelectAnimal()
	{
		for (int i = 0, max = catEffectAnimalItemList.Count; i < max; i++)
		{
			catEffectAnimalItemList[i].SetSelect(currentTblCat);
		}
	}

	/// <summary>
	/// Callers pass false after clicks and purchases, so the effect list keeps its scroll position.
	/// </summary>
	private void Initialize(bool resetScroll = true)
	{
		SetPossessionList();

		CatManager.SetImageNGUI(selectAnimalSprite, currentTblCat.item_id);
		var scaleRate = 1f;
		// state05 > 0 shows the baby icon. A value of 1 uses one icon at full scale, and any other
		// positive value uses the other icon and shrinks the cat sprite; for example, state05 2
		// gives scale 0.7.
		if (selectBabySprite != null)
		{
			selectBabySprite.gameObject.SetActive(currentTblCat.state05 > 0);
			if (selectBabySprite.gameObject.activeSelf)
			{
				if (currentTblCat.state05 == 1)
				{
					selectBabySprite.spriteName = "BabyRoom_Icon2";
				}
				else
				{
					selectBabySprite.spriteName = "BabyRoom_Icon";
					scaleRate = 0.7f;
				}
			}
		}
		selectAnimalSprite.transform.SetLocalScale(scaleRate);


		List<Tbl_User_Item> list = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.CatEffect);
		Mst_Cat_Effect equipEffect = null;
		// The equipped effect is the first effect row whose state01 equals the cat's item_id and
		// whose state02 equals the cat's state03; with no match, the effect sprite name is
		// cleared.
		for (int i = 0, max = list.Count; i < max; i++)
		{
			if (list[i].state01 == currentTblCat.item_id && list[i].state02 == currentTblCat.state03)
			{
				equipEffect = SaveData.instance.GetMstCatEffect(list[i].item_id);
				break;
			}
		}
		if (equipEffect != null)
		{
			selectEffectSprite.atlas = MainManager.instance.atlasList.GetCatEffectAtlas(equipEffect);
			selectEffectSprite.spriteName = SpriteName + equipEffect.id.ToString();
		}
		else
		{
			selectEffectSprite.spriteName = string.Empty;
		}
		// The two covers are always in opposite states, following isShop.
		boxButtonCover.SetActive(isShop);
		shopButtonCover.SetActive(!isShop);

		coinLabel.text = SaveData.instance.data.coinNum.ToString();
		diamondLabel.text = SaveData.instance.data.diamondPoint.ToString();
		if (catEffectJson == null)
		{
			friendCoinLabel.text = "--------";
		}
		else
		{
			friendCoinLabel.text = catEffectJson.friendPoint.ToString();
		}

		// Scroll is reset before the list is rebuilt, so the rebuilt list starts from the default
		// position.
		if (resetScroll)
		{
			ResetScroll();
		}
		CreateEffectList();

		dressUpWindow.openFlag = true;
	}

	private void CreateEffectList()
	{
		if (isShop)
		{
			CreateEffectShopList();
		}
		else
		{
			CreateEffectBoxList();
		}
	}

	/// <summary>
	/// Restores both the panel's position and its clip offset, because scrolling an NGUI panel
	/// changes both.
	/// </summary>
	private void ResetScroll()
	{
		effectPanel.transform.localPosition = defaultPanelPos;
		effectPanel.clipOffset = defaultPanelOffset;
	}

	/// <summary>
	/// With nothing owned, the message is shown and every pooled item is hidden. Otherwise pooled
	/// item i shows owned effect i, highlighted when the cat's state07 equals that effect id.
	/// </summary>
	private void CreateEffectBoxList()
	{
		if (possessionEffectList.Count == 0)
		{
			catEffectItemBase.gameObject.SetActive(false);
			effectListLabel.gameObject.SetActive(true);
			effectListLabel.text = LocalizationCustom.Get("996");
			for (int i = 0, max = catEffectItemList.Count; i < max; i++)
			{
				catEffectItemList[i].gameObject.SetActive(false);
			}
			return;
		}
		catEffectItemBase.gameObject.SetActive(true);
		for (int i = 0, max = possessionEffectList.Count; i < max; i++)
		{
			Mst_Cat_Effect mstCatEffect = SaveData.instance.GetMstCatEffect(possessionEffectList[i].effectId);
			if (mstCatEffect == null)
			{
				continue;
			}
			if (catEffectItemList.Count <= i)
			{
				CatEffectItem item = Instantiate(catEffectItemBase);
				item.transform.SetParent(catEffectItemBase.transform.parent, false);
				catEffectItemList.Add(item);
			}
			catEffectItemList[i].InitializeBox(mstCatEffect, possessionEffectList[i], (currentTblCat.state07 == possessionEffectList[i].effectId));
			catEffectItemList[i].gameObject.SetActive(true);
		}
		// Hides pooled items beyond the owned count, for example after the number of owned effects
		// has dropped.
		for (int i = possessionEffectList.Count, max = catEffectItemList.Count; i < max; i++)
		{
			catEffectItemList[i].gameObject.SetActive(false);
		}
		catEffectItemBase.gameObject.SetActive(false);
		effectGrid.Reposition();
		effectListLabel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Opening the shop list saves the newest listed id as seen, so the following SetNoticeObject
	/// finds the saved value equal to the newest and turns the badge off.
	/// </summary>
	private void CreateEffectShopList()
	{
		if (catEffectJson == null || catEffectJson.catEffectList == null || catEffectJson.catEffectList.Count == 0)
		{
			catEffectItemBase.gameObject.SetActive(false);
			effectListLabel.gameObject.SetActive(true);
			effectListLabel.text = LocalizationCustom.Get("313");
			for (int i = 0, max = catEffectItemList.Count; i < max; i++)
			{
				catEffectItemList[i].gameObject.SetActive(false);
			}
			return;
		}


		int newestFlag = 0;
		for (int i = 0, max = catEffectJson.catEffectList.Count; i < max; i++)
		{
			if (catEffectJson.catEffectList[i].needVer <= 78)
			{
				if (newestFlag < catEffectJson.catEffectList[i].id)
				{
					newestFlag = catEffectJson.catEffectList[i].id;
				}
			}
		}
		SaveData.instance.data.newestEffectShopFlag = newestFlag;
		SetNoticeObject();

		// Sorts the cached list in place: needVer descending, then id ascending. For example, (78,
		// id 3), (70, id 1) and (78, id 2) become (78, 2), (78, 3), (70, 1).
		var effectList = catEffectJson.catEffectList;
		effectList.Sort(delegate (CatEffect a, CatEffect b)
		{
			if (a.needVer > b.needVer)
			{
				return -1;
			}
			if (a.needVer < b.needVer)
			{
				return 1;
			}
			if (a.id > b.id)
			{
				return 1;
			}
			if (a.id < b.id)
			{
				return -1;
			}
			return 0;
		});

		// Counts shown rows apart from i, because entries skipped for needVer > 78 or a missing
		// master effect must leave no gap in the pool.
		int finishListCount = 0;
		catEffectItemBase.gameObject.SetActive(true);
		for (int i = 0, max = effectList.Count; i < max; i++)
		{
			if(effectList[i].needVer > 78)
			{
				continue;
			}
			Mst_Cat_Effect mstCatEffect = SaveData.instance.GetMstCatEffect(effectList[i].mstId);
			if (mstCatEffect == null)
			{
				continue;
			}
			if (catEffectItemList.Count <= finishListCount)
			{
				CatEffectItem item = Instantiate(catEffectItemBase);
				item.transform.SetParent(catEffectItemBase.transform.parent, false);
				catEffectItemList.Add(item);
			}
			catEffectItemList[finishListCount].InitializeShop(effectList[i], GetPossessionEffect(effectList[i].id), mstCatEffect);
			catEffectItemList[finishListCount].gameObject.SetActive(true);
			finishListCount++;
		}
		for (int i = finishListCount, max = catEffectItemList.Count; i < max; i++)
		{
			catEffectItemList[i].gameObject.SetActive(false);
		}
		catEffectItemBase.gameObject.SetActive(false);

		effectGrid.Reposition();
		// If every entry was filtered out, the same empty message is shown as for an empty
		// catalog.
		if (finishListCount == 0)
		{
			catEffectItemBase.gameObject.SetActive(false);
			effectListLabel.gameObject.SetActive(true);
			effectListLabel.text = LocalizationCustom.Get("313");
		}
		else
		{
			effectListLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Switching cats keeps the list's scroll position.
	/// </summary>
	public void ClickAnimalItem(Tbl_User_Item tblCat)
	{
		currentTblCat = tblCat;
		SetSelectAnimal();
		Initialize(false);
	}
	/// <summary>
	/// In shop mode, a purchase is refused once the owned count reaches buyMax; in box mode the
	/// click switches the effect on or off for the selected cat.
	/// </summary>
	public void ClickEffectItem(int effectId, int possessionNum, int useNum)
	{
		currentEffectId = effectId;
		if (isShop)
		{
			if (possessionNum >= catEffectJson.buyMax)
			{
				OpenError(LocalizationCustom.Get("803"));
			}
			else
			{
				CheckPurchase(currentEffectId, possessionNum, useNum);
			}
		}
		else
		{
			CheckEquip(effectId, possessionNum, useNum);
		}
	}

	/// <summary>
	/// Clicking the effect the cat already wears removes it; clicking any other effect equips it.
	/// Equipping needs an unlinked copy: possessionNum ≤ useNum means every copy is in use, for
	/// example 2 owned and 2 used gives the error, while 2 owned and 1 used goes ahead.
	/// </summary>
	private void CheckEquip(int effectId, int possessionNum, int useNum)
	{
		bool setFlag = false;
		if (currentTblCat.state07 != effectId)
		{
			setFlag = true;
		}
		if (setFlag)
		{
			if (possessionNum <= useNum)
			{
				OpenError(LocalizationCustom.Get("997"));
				return;
			}
			// The cat's current effect is removed first, so at most one effect row stays linked to
			// the cat.
			RemoveEffect(currentTblCat);
			List<Tbl_User_Item> list = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.CatEffect, effectId);
			if (list == null || list.Count == 0)
			{
				return;
			}
			Tbl_User_Item addTbl = null;
			// Takes the first copy of this effect with state01 0, meaning one not linked to any
			// cat.
			for (int i = 0, max = list.Count; i < max; i++)
			{
				if (list[i].state01 == 0)
				{
					addTbl = list[i];
					break;
				}
			}
			if (addTbl == null)
			{
				return;
			}
			// Links the row to the cat through state01 and state02, then stores the effect item_id
			// and the row's state03 in the cat's state07 and state08; both rows are saved.
			addTbl.use_flag = 0;
			addTbl.state01 = currentTblCat.item_id;
			addTbl.state02 = currentTblCat.state03;
			SaveData.instance.oRMAccess.UpdateUserItem(addTbl);

			currentTblCat.state07 = addTbl.item_id;
			currentTblCat.state08 = addTbl.state03;
			SaveData.instance.oRMAccess.UpdateUserItem(currentTblCat);
		}
		else
		{
			RemoveEffect(currentTblCat);
			// Reset to 0 so that equipAction reports the removal.
			effectId = 0;
		}
		if (equipAction != null)
		{
			equipAction(currentTblCat.item_id, currentTblCat.state03, effectId);
		}
		// In the room, the cat list is rebuilt so its items read the changed effect rows.
		if (!isParadise)
		{
			CreateAnimalList();
		}
		PostManager.SetUserIcon();
		Initialize(false);
	}

	/// <summary>
	/// Unlinks every effect row pointing at this cat, setting use_flag to -1 and the link fields to
	/// 0, then clears the cat's state07 and state08 and saves the cat even when no row matched. An
	/// empty effect table returns before the cat is touched.
	/// </summary>
	private void RemoveEffect(Tbl_User_Item cat)
	{
		List<Tbl_User_Item> list = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.CatEffect);
		if (list == null || list.Count == 0)
		{
			return;
		}
		for (int i = 0, max = list.Count; i < max; i++)
		{
			if (list[i].state01 == cat.item_id && list[i].state02 == cat.state03)
			{
				list[i].use_flag = -1;
				list[i].state01 = 0;
				list[i].state02 = 0;
				SaveData.instance.oRMAccess.UpdateUserItem(list[i]);
			}
		}

		cat.state07 = 0;
		cat.state08 = 0;
		SaveData.instance.oRMAccess.UpdateUserItem(cat);
	}

	/// <summary>
	/// Does nothing when already in box mode; otherwise rebuilds the list with the scroll reset.
	/// </summary>
	public void ClickBox()
	{
		if (isShop == false)
		{
			return;
		}
		isShop = false;
		Initialize();
	}
	/// <summary>
	/// Uses the cache when there is one. Otherwise isConnecting blocks a second request while one
	/// is in flight. On failure the shop still opens and shows the empty message; on a null
	/// response only the flag is cleared.
	/// </summary>
	public void ClickShop()
	{
		if (isShop)
		{
			return;
		}
		if (catEffectJson != null)
		{
			OpenShop();
		}
		else
		{
			if (isConnecting == false)
			{
				isConnecting = true;
				JsonOperation jo = ObveZa.MonoBehaviour.WWW.Json.URL.GetCatEffect.Create<JsonOperation>((JsonOperation r) =>
				{
					isConnecting = false;
					CatEffectJson response = r.GetJson<CatEffectJson>();
					if (response == null)
					{
						return;
					}
					catEffectJson = response;
					friendCoinLabel.text = response.friendPoint.ToString();
					OpenShop();
				}, (JsonOperation r) =>
				{
					isConnecting = false;
					OpenShop();
				}, null, PostDeviceId, Global.deviceId);
				jo.Start();
			}
		}
	}
	private void OpenShop()
	{
		isShop = true;
		Initialize();
	}

	/// <summary>
	/// Fills the purchase confirmation. moneyType 0, 1 and 2 each pick a currency sprite, and any
	/// other value leaves the previous sprite. The possession label reads used/owned, for example
	/// "1/3".
	/// </summary>
	public void CheckPurchase(int effectId, int possessionNum, int useNum)
	{
		currentCatEffect = catEffectJson.GetCatEffect(effectId);
		if (currentCatEffect == null)
		{
			return;
		}
		switch (currentCatEffect.moneyType)
		{
			case 0:
				moneyTypeSprite.spriteName = "coin";
				break;
			case 1:
				moneyTypeSprite.spriteName = "diamond";
				break;
			case 2:
				moneyTypeSprite.spriteName = "coin_omedeto";
				break;
		}
		moneyLabel.text = currentCatEffect.money.ToString();
		effectSprite.atlas = MainManager.instance.atlasList.GetCatEffectAtlas(SaveData.instance.GetMstCatEffect(effectId));
		effectSprite.spriteName = SpriteName + effectId.ToString();
		possessionLabel.text = useNum.ToString() + "/" + possessionNum.ToString();
		purchaseWindow.openFlag = true;
	}

	/// <summary>
	/// For moneyType 0 and 1, the balance is checked through buyDiamondWindow, with the currency
	/// number swapped: moneyType 1 is sent as 0, and moneyType 0 as 1. moneyType 2 skips this
	/// check. isConnecting blocks a second request, and failure only clears the flag.
	/// </summary>
	public void ClickPurchase()
	{
		if (currentCatEffect.moneyType != 2)
		{
			int type = (currentCatEffect.moneyType == 1) ? 0 : 1;
			if (!buyDiamondWindow.CheckCurrency(true, (BuyDiamondButton.CurrencyType)type, currentCatEffect.money))
			{
				return;
			}
		}
		if (isConnecting == true || currentCatEffect == null)
		{
			return;
		}
		isConnecting = true;
		JsonOperation jo = ObveZa.MonoBehaviour.WWW.Json.URL.BuyCatEffect.Create<JsonOperation>(SuccessBuyCatEffect, (JsonOperation r) =>
			  {
				  isConnecting = false;
			  }, null, PostDeviceId, Global.deviceId, PostMstShopId, currentCatEffect.id.ToString());
		jo.Start();
	}

	/// <summary>
	/// The response's friendPoint is copied into the cache before the result is checked.
	/// receiveReward 2 opens the failure window and changes nothing local.
	/// </summary>
	private void SuccessBuyCatEffect(JsonOperation jo)
	{
		isConnecting = false;
		FriendManager.FriendInfoJson response = jo.GetJson<FriendManager.FriendInfoJson>();
		if (response == null)
		{
			return;
		}
		catEffectJson.friendPoint = response.friendPoint;
		if (response.receiveReward == 2)
		{
			buyFailureWindow.openFlag = true;
			return;
		}
		// For coin and diamond, the price is taken from the local balance and the before and after
		// values are recorded. For example, coinNum 500 with price 120 gives before 500 and after
		// 380, with the diamond count sent as the other currency. moneyType 2 is not deducted
		// here.
		if (currentCatEffect.moneyType != 2)
		{
			int before = 0;
			int after = 0;
			int other = 0;
			if (currentCatEffect.moneyType == 0)
			{
				before = SaveData.instance.data.coinNum;
				SaveData.instance.data.coinNum -= currentCatEffect.money;
				after = SaveData.instance.data.coinNum;
				other = SaveData.instance.data.diamondPoint;
			}
			else if (currentCatEffect.moneyType == 1)
			{
				before = SaveData.instance.data.diamondPoint;
				SaveData.instance.data.diamondPoint -= currentCatEffect.money;
				after = SaveData.instance.data.diamondPoint;
				other = SaveData.instance.data.coinNum;
			}
			// 購入履歴
			BuyDiamondWindow.SendUserItemsData(57, currentCatEffect.id, currentCatEffect.moneyType, currentCatEffect.money, other, 0, currentCatEffect.money, before, after);
		}
		// Adds the bought item through BuyDiamondWindow, closes the confirmation, and rebuilds the
		// list without a scroll reset so the owned counts and labels update in place.
		BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.CatEffect, currentCatEffect.id);
		purchaseWindow.openFlag = false;
		Initialize(false);
	}

	/// <summary>
	/// Shared by the buy-limit check and the equip check to show a localized message.
	/// </summary>
	public void OpenError(string text)
	{
		errorLabel.text = text;
		errorWindow.openFlag = true;
	}

	/// <summary>
	/// Hands this window's help pages to the shared help manager before opening it.
	/// </summary>
	public void ClickHelp()
	{
		helpManager.helpStatusList = helpStatus;
		helpManager.OpenHelp();
	}
}
