using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ねこ選択ウィンドウ: every cat kind of the master, one icon per owned cat and a locked icon for a
/// kind not owned yet. A tap on an icon puts the cat into the room or takes it out. In coupling
/// mode two cats are picked and mixed into a new kitten (mst_mix), paid with diamonds after the
/// first, free one.
/// </summary>
public class CatSelectWindow : MonoBehaviour
{
	/// <summary> 次のシーンで開く（名前入力から戻った時） </summary>
	public static bool CatSelectOpenFlag = false;

	/// <summary> ケージ管理者 </summary>
	public CageManager cageManager;
	/// <summary> 該当ウィンドウ </summary>
	public MessageWindow catSelectWindow;
	/// <summary> ヘッダー（レベル） </summary>
	public CityHeader header;
	/// <summary> 猫アイコンのベース </summary>
	public CatIcon catIconBase;
	/// <summary> 猫アイコンの並び </summary>
	public UIGrid grid;
	/// <summary> 購入ボタン </summary>
	public GameObject catBuyButtonObject;
	/// <summary> 選択ボタン </summary>
	public GameObject selectButtonObject;
	/// <summary> 選択ボタンラベル </summary>
	public UILabel selectButtonLabel;
	/// <summary> 購入価格ラベル </summary>
	public UILabel valueLabel;
	/// <summary> 説明ラベル（部屋の猫の数） </summary>
	public UILabel desLabel;
	/// <summary> 交配中か </summary>
	public bool couplingFlag = false;
	/// <summary> 交配する2匹 </summary>
	public CatIcon[] couplingCatList = new CatIcon[2];
	/// <summary> 交配のハートの鼓動（CatIconのハートの大きさに足す） </summary>
	public Vector3 heartScale = Vector3.zero;
	/// <summary> 交配ボタン類 </summary>
	public GameObject couplingObject;
	/// <summary> 交配の価格ラベル </summary>
	public UILabel couplingPriceLabel;
	/// <summary> 支払い </summary>
	public BuyDiamondWindow buyDiamondWindow;

	/// <summary> 交配の価格（ダイヤ） </summary>
	private const int CouplingPrice = 5;
	/// <summary> ハートの鼓動の速さと大きさ </summary>
	private const float HeartSpeed = 6f;
	private const float HeartSize = 0.1f;
	private const string NewFlagKey = "CatSelectWindow.NewFlag";

	private List<CatIcon> catIconList = new List<CatIcon>();
	private float heartTime = 0f;

	private void Start()
	{
		if (CatSelectOpenFlag)
		{
			CatSelectOpenFlag = false;
			Open();
		}
	}

	private void Update()
	{
		if (!couplingFlag)
		{
			heartScale = Vector3.zero;
			return;
		}
		heartTime += Time.deltaTime;
		float size = Mathf.Abs(Mathf.Sin(heartTime * HeartSpeed)) * HeartSize;
		heartScale = new Vector3(size, size, 0f);
	}

	public void Open()
	{
		SetCoupling(false);
		CreateCatIcon();
		SetDesLabel();
		catSelectWindow.openFlag = true;
	}

	private void Close()
	{
		SetCoupling(false);
		catSelectWindow.openFlag = false;
	}

	/// <summary>
	/// Cats in the room out of how many it holds.
	/// </summary>
	public void SetDesLabel()
	{
		if (desLabel != null)
		{
			desLabel.text = CageManager.catNum + "/" + SaveData.instance.GetCatCapacity();
		}
	}

	public CatIcon GetCatIcon(int catNo, int identityNo)
	{
		if (catIconList.Count == 0)
		{
			CreateCatIcon();
		}
		for (int i = 0, l = catIconList.Count; i < l; i++)
		{
			if (catIconList[i] != null && catIconList[i].catManager.catNo == catNo && catIconList[i].catManager.identityNo == identityNo)
			{
				return catIconList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Icons in cat number order: each owned cat, then a locked icon for a kind not owned (a kind
	/// with stage_no -1 shows only once owned).
	/// </summary>
	private void CreateCatIcon()
	{
		for (int i = 0, l = catIconList.Count; i < l; i++)
		{
			if (catIconList[i] != null)
			{
				Destroy(catIconList[i].gameObject);
			}
		}
		catIconList.Clear();

		catIconBase.gameObject.SetActive(true);
		List<Tbl_User_Item> userCats = SaveData.instance.tbl_user_catList;
		for (int catNo = 1, max = CatManager.CatMax; catNo <= max; catNo++)
		{
			Mst_Cat mstCat = SaveData.instance.GetMstCat(catNo);
			if (mstCat == null)
			{
				continue;
			}
			bool owned = false;
			for (int j = 0, l = userCats.Count; j < l; j++)
			{
				if (userCats[j] != null && userCats[j].item_id == catNo)
				{
					owned = true;
					AddCatIcon(mstCat, userCats[j]);
				}
			}
			if (!owned && mstCat.stage_no != (int)ORMAccessMst.SpecialStageNo.EventOnly)
			{
				AddCatIcon(mstCat, null);
			}
		}
		catIconBase.gameObject.SetActive(false);
		if (grid != null)
		{
			grid.Reposition();
		}
	}

	private void AddCatIcon(Mst_Cat mstCat, Tbl_User_Item userCat)
	{
		CatIcon copy = Instantiate(catIconBase);
		copy.transform.SetParent(catIconBase.transform.parent, false);
		copy.name = "CatIcon" + mstCat.id + (userCat != null ? "_" + userCat.state03 : string.Empty);
		copy.cageManager = cageManager;
		copy.catManager.scale = userCat != null && userCat.state05 == 2 ? 0.7f : 1f;
		copy.catManager.iconFlag = true;
		copy.catManager.ChangeAtlas(mstCat.id, userCat != null ? userCat.state03 : -1);
		copy.mstCat = mstCat;
		copy.item = userCat;
		copy.heartSprite.gameObject.SetActive(false);
		copy.lockSprite.gameObject.SetActive(userCat == null);
		CatManager.SetImageNGUI(copy.iconSprite, mstCat.id);

		if (userCat != null)
		{
			copy.useFlag = userCat.use_flag;
			copy.nameLabel.text = userCat.name;
			copy.checkSprite.gameObject.SetActive(userCat.use_flag >= (int)ORMAccess.UseFlagType.Cage1);
			copy.babySprite.gameObject.SetActive(userCat.state05 > 0);
			bool loveMax = CatManager.CheckLoveMax(userCat.state01, userCat.state02, userCat.item_id, userCat.state03, mstCat.need_stroke, mstCat.need_eat);
			copy.loveSprite.gameObject.SetActive(loveMax);
			copy.loveMaxLabel.gameObject.SetActive(loveMax);
			copy.loveMeterSprite.fillAmount = CatManager.CheckLoveFillAmount(userCat.state01, userCat.state02, userCat.item_id, userCat.state03, mstCat.need_stroke, mstCat.need_eat);
			// The first copy of a kind is new until its icon is first tapped.
			copy.newSprite.gameObject.SetActive(userCat.state03 == 0 && !GetNewFlag(mstCat.id - 1));
		}
		else
		{
			copy.useFlag = (int)ORMAccess.UseFlagType.Get;
			copy.nameLabel.text = string.Empty;
			copy.checkSprite.gameObject.SetActive(false);
			copy.babySprite.gameObject.SetActive(false);
			copy.loveSprite.gameObject.SetActive(false);
			copy.loveMaxLabel.gameObject.SetActive(false);
			copy.loveMeterSprite.fillAmount = 0f;
			copy.newSprite.gameObject.SetActive(false);
		}
		copy.gameObject.SetActive(true);
		catIconList.Add(copy);
	}

	/// <summary>
	/// Marks the cat kind at index (cat number - 1) as seen; the marks are one character each.
	/// </summary>
	public void SetNewFlag(int index)
	{
		if (index < 0)
		{
			return;
		}
		char[] flags = PlayerPrefs.GetString(NewFlagKey, string.Empty).PadRight(index + 1, '0').ToCharArray();
		flags[index] = '1';
		PlayerPrefs.SetString(NewFlagKey, new string(flags));
	}

	private static bool GetNewFlag(int index)
	{
		string flags = PlayerPrefs.GetString(NewFlagKey, string.Empty);
		return index >= 0 && index < flags.Length && flags[index] == '1';
	}

	#region 交配

	private void ClickCoupling()
	{
		SetCoupling(!couplingFlag);
	}

	private void SetCoupling(bool flag)
	{
		couplingFlag = flag;
		for (int i = 0; i < couplingCatList.Length; i++)
		{
			if (couplingCatList[i] != null)
			{
				couplingCatList[i].heartSprite.gameObject.SetActive(false);
			}
			couplingCatList[i] = null;
		}
		if (couplingObject != null)
		{
			couplingObject.SetActive(flag);
		}
		if (couplingPriceLabel != null)
		{
			couplingPriceLabel.text = SaveData.instance != null && SaveData.instance.data.couplingFree == 0 ? "FREE" : CouplingPrice.ToString();
		}
	}

	/// <summary> 交配する2匹が揃っているか </summary>
	public bool CheckCoupling()
	{
		return couplingCatList[0] != null && couplingCatList[1] != null;
	}

	public void AddCouplingCatArray(CatIcon catIcon)
	{
		for (int i = 0; i < couplingCatList.Length; i++)
		{
			if (couplingCatList[i] == null)
			{
				couplingCatList[i] = catIcon;
				return;
			}
		}
	}

	public void RemoveCouplingCatArray(CatIcon catIcon)
	{
		for (int i = 0; i < couplingCatList.Length; i++)
		{
			if (couplingCatList[i] == catIcon)
			{
				couplingCatList[i] = null;
			}
		}
	}

	/// <summary>
	/// Mixes the two chosen cats: the first mix is free, later ones cost CouplingPrice diamonds.
	/// </summary>
	private void ClickMix()
	{
		if (!CheckCoupling())
		{
			return;
		}
		bool free = SaveData.instance.data.couplingFree == 0;
		if (!free && (buyDiamondWindow == null || !buyDiamondWindow.CheckCurrency(true, BuyDiamondButton.CurrencyType.Diamond, CouplingPrice)))
		{
			return;
		}
		Mst_Cat born = Mix(couplingCatList[0].mstCat, couplingCatList[1].mstCat);
		if (born == null)
		{
			return;
		}

		if (!free)
		{
			SaveData.instance.data.diamondPoint -= CouplingPrice;
		}
		SaveData.instance.data.couplingFree = 1;
		int identityNo = GetNextIdentityNo(born.id);
		SaveData.instance.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Cat, born.id, 0, 0, identityNo, 0, 0, 0, 0, 0, 0, 0, ORMAccess.UseFlagType.Get);
		SaveData.instance.SendGetCatData(born.id, identityNo, 0, ORMAccess.CategoryType.Cat);
		SaveData.instance.LoadUserCat();
		SaveData.instance.Save();

		SetCoupling(false);
		CreateCatIcon();
		SetDesLabel();
		cageManager.DispCatOpenDescription(born.GetName(LocalizationCustom.LocalizeType.Normal), false);
	}

	/// <summary>
	/// Draws the kitten from the parents' mix row (the first parent's pattern): born_idN with
	/// probabilityN percent.
	/// </summary>
	private static Mst_Cat Mix(Mst_Cat parent1, Mst_Cat parent2)
	{
		if (parent1 == null || parent2 == null)
		{
			return null;
		}
		Mst_Mix mix = SaveData.instance.oRMAccessMst.GetMstMix(parent1.pattern_id);
		if (mix == null)
		{
			mix = SaveData.instance.oRMAccessMst.GetMstMix(parent2.pattern_id);
		}
		if (mix == null)
		{
			return parent1;
		}
		int[] probability = { mix.probability1, mix.probability2, mix.probability3, mix.probability4, mix.probability5 };
		int[] bornId = { mix.born_id1, mix.born_id2, mix.born_id3, mix.born_id4, mix.born_id5 };
		int total = 0;
		for (int i = 0; i < probability.Length; i++)
		{
			if (bornId[i] > 0)
			{
				total += probability[i];
			}
		}
		if (total <= 0)
		{
			return parent1;
		}
		int r = Random.Range(0, total);
		for (int i = 0; i < probability.Length; i++)
		{
			if (bornId[i] <= 0)
			{
				continue;
			}
			if (r < probability[i])
			{
				Mst_Cat cat = SaveData.instance.GetMstCat(bornId[i]);
				return cat != null ? cat : parent1;
			}
			r -= probability[i];
		}
		return parent1;
	}

	private static int GetNextIdentityNo(int catNo)
	{
		int identityNo = -1;
		List<Tbl_User_Item> list = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat);
		for (int i = 0, l = list.Count; i < l; i++)
		{
			if (list[i].item_id == catNo && list[i].state03 > identityNo)
			{
				identityNo = list[i].state03;
			}
		}
		return identityNo + 1;
	}

	#endregion
}
