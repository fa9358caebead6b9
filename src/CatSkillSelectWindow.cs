/*
 * Picks one cat from cage 0 to back the cat-skill button and updates that button every frame.
 * Start runs the selection only when enough stages are cleared and use is set. It either publishes
 * the cat in the static UseCat or hides the button and its icon parent. The chosen cat is kept in
 * PlayerPrefs as an item_id/state03 pair so the same cat is preferred next time. Update dims the
 * button and shows an hh:mm:ss countdown while the skill cools down, and Open builds a vertical
 * list of eligible cat icons once by cloning catIconBase.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatSkillSelectWindow : MonoBehaviour
{
	/// <summary> 猫スキルボタンを使用するかどうか </summary>
	private bool use = false;
	/// <summary> 使用する猫 </summary>
	public static Tbl_User_Item UseCat = null;
	/// <summary> 猫用各アイコンのベース </summary>
	public CatIcon catIconBase = null;
	/// <summary> 猫選択ウインドウ </summary>
	public MessageWindow catSelectWindow = null;
	/// <summary> 猫アイコンの親 </summary>
	public GameObject catSkillObject;
	/// <summary> 猫スキルボタン </summary>
	public CatManager catSkillButton;
	/// <summary> アイコン作成済みか </summary>
	private bool create;
	/// <summary> クールタイム中か </summary>
	public bool coolTime;
	/// <summary> 残り時間ラベル </summary>
	public UILabel restTimeLabel;

	// Use this for initialization
	/// <summary> 開始 </summary>
	private void Start()
	{
		// UseCat is static and outlives this window, so it is reset first; Update does nothing
		// while it stays null.
		UseCat = null;
		
		//ゲームを開始していなければ使用しない
		int stageClearNum = SaveData.instance.data.stageStars.Count;
		Tbl_User_Item cat = null;

		//ステージクリア数が規定値以上で、使用する場合のみ
		if(stageClearNum >= 10 && use)
		{
			cat = CheckLoveMax();
		}
		
		//使用できる猫がいなければ閉じておく
		if (cat == null)
		{
			// With no usable cat, both objects are hidden and UseCat stays null, which makes
			// Update return at once.
			catSkillButton.gameObject.SetActive(false);
			catSkillObject.gameObject.SetActive(false);
		}
		else
		{
			UseCat = cat;
			//btn_catのアイコンを変更する
			catSkillButton.SetCat(cat, true);
		}
	}

	/// <summary> ボタンの処理 </summary>
	private void Open()
	{
		// Icons are built before the window is flagged open; later calls reuse the same icons
		// because CreateCatIcon returns early once create is set.
		CreateCatIcon();
		//猫選択ウィンドウを開く
		catSelectWindow.openFlag = true;
	}

	public int SaveSkillCatNo
	{
		// Returns -1 when nothing is stored; CheckLoveMax treats -1 in either key as no remembered
		// cat.
		get { return PlayerPrefs.GetInt(SaveSkillCatNoKey, -1); }
		set { PlayerPrefs.SetInt(SaveSkillCatNoKey, value); }
	}

	public int SaveSkillCatIdentity
	{
		get { return PlayerPrefs.GetInt(SaveSkillCatIdentityKey, -1); }
		set { PlayerPrefs.SetInt(SaveSkillCatIdentityKey, value); }
	}
	private const string SaveSkillCatNoKey = "SaveSkillCatNoKey";
	private const string SaveSkillCatIdentityKey = "SaveSkillCatIdentityKey";

	/// <summary> 更新 </summary>
	private void Update()
	{
		if(catSkillButton == null || UseCat == null)return;

		catSelectWindow.text = LocalizationCustom.Get("319", LocalizationCustom.LocalizeType.Normal);
		
		//クールタイム中ならcoloer　Whiteが半透明
		float restTime = 0f;
		if(UseCat != null)
		{
			// restTime is in seconds; e.g. 3725.4 truncates to 3725 and is shown below as 01:02:05
			// (3725/60/60, 3725/60%60, 3725%60); the label stays empty when restTime is 0 or less.
			restTime = SaveData.instance.GetSkillCoolTime(UseCat.item_id, UseCat.state03);
			coolTime = restTime > 0f;
		}
		else
		{
			coolTime = false;
		}
		// Alpha drops to 0.5 while the cooldown runs or when state07 is zero or less; otherwise
		// the sprite is fully opaque.
		catSkillButton.catSprite.color = new Color(1, 1, 1, coolTime || UseCat.state07 <= 0 ? 0.5f : 1);
		
		//残り時間を計算する。
		string restTimeStr = ((int)restTime / 60/60%60).ToString("00")
			+ ":" + ((int)restTime / 60%60).ToString("00")
				+ ":" + ((int)restTime%60).ToString("00");
		
		//残り時間を表示する
		restTimeLabel.text = coolTime ? restTimeStr : string.Empty;
	}

	/// <summary>
	/// Cage index read by both CheckLoveMax and CreateCatIcon when they ask CageManager.GetCageCats
	/// for cats.
	/// </summary>
	private int cageNo = 0;

    /// <summary>
    /// Chooses the cat in three steps. First it looks for the remembered item_id/state03 pair, then
    /// the first cat with state07 above 0, then the first non-null cat. It returns null when none
    /// remain, and only the last two steps write the pair to PlayerPrefs.
    /// </summary>
    private Tbl_User_Item CheckLoveMax()
    {
        List<Tbl_User_Item> list = CageManager.GetCageCats(cageNo);
        List<Tbl_User_Item> lovaMaxs = new List<Tbl_User_Item>();
        Mst_Cat mstCat = null;
        // With loveMaxOnly, the filter drops null cats, cats whose use_flag is -5, and cats below
        // maximum love as judged against the master need_stroke and need_eat; otherwise the cage
        // list itself is used.
        if (loveMaxOnly)
        {
            for (int i = 0, i_max = list.Count; i < i_max; i++)
            {
                if (list[i] == null)
                {
                    continue;
                }
                if (list[i] != null && list[i].use_flag == -5)
                {
                    continue;
                }
                mstCat = SaveData.instance.GetMstCat(list[i].item_id);
                if (CatManager.CheckLoveMax(list[i].state01, list[i].state02, list[i].item_id, list[i].state03, mstCat.need_stroke, mstCat.need_eat))
                {
                    lovaMaxs.Add(list[i]);
                }
            }
        }
        else
        {
            lovaMaxs = list;
        }

		//前回と同じ猫でラブラブ度が最大ならとりあえずそいつを使う
		if(SaveSkillCatNo != -1 && SaveSkillCatIdentity != -1)
		{
			for(int i = 0, i_max = lovaMaxs.Count; i < i_max; ++i)
			{
				if(lovaMaxs[i] == null)
				{
					continue;
				}
				if(lovaMaxs[i].item_id == SaveSkillCatNo && lovaMaxs[i].state03 == SaveSkillCatIdentity)
				{
					return lovaMaxs[i];
				}
			}
		}

		//スキル使用中の猫がいればそいつを使う
		for(int i = 0, i_max = lovaMaxs.Count; i < i_max; ++i)
		{
			if(lovaMaxs[i] == null)
			{
				continue;
			}
			if(lovaMaxs[i].state07 > 0)
			{
				SaveSkillCatNo = lovaMaxs[i].item_id;
				SaveSkillCatIdentity = lovaMaxs[i].state03;
				return lovaMaxs[i];
			}
		}

        //リストのうち、先頭を返す
        for (int i = 0, i_max = lovaMaxs.Count; i < i_max; i++)
        {
            if (lovaMaxs[i] == null)
            {
                continue;
            }
			SaveSkillCatNo = lovaMaxs[i].item_id;
			SaveSkillCatIdentity = lovaMaxs[i].state03;
            return lovaMaxs[i];
        }

        //処理が通り抜けた場合は使用できる猫が存在しない
        return null;
    }

	/// <summary>
	/// Icons in creation order; its Count also sets the next icon's vertical offset.
	/// </summary>
	public List<CatIcon> catIconList = new List<CatIcon>();
	private const int Row = 1;
	private const float DistanceX = 0f;
	private const float DistanceY = 140f;
	private Vector3 pos;
	/// <summary> ラブラブ度が最大の猫のみにするか </summary>
	private bool loveMaxOnly = true;
	private Vector3 scl;

	/// <summary>
	/// Runs once per component because of create. Cat numbers 1 to CatManager.CatMax are scanned in
	/// order, and every cage cat with that item_id gets an icon. Icons are therefore grouped by cat
	/// number and keep cage-list order within one number.
	/// </summary>
	public void CreateCatIcon()
	{
		if(create)return;
		
		create = true;
		
		catIconList.Clear();
		
		CatIcon copy = null;
		
		float iconStartX = 0f;
		float iconStartY = catIconBase.transform.localPosition.y;
		// The template is shown only while clones are made and hidden after the loop, so only the
		// clones stay visible.
		catIconBase.gameObject.SetActive(true);
		
		List<Tbl_User_Item> cageCats = CageManager.GetCageCats(cageNo);
		Tbl_User_Item item = null;
		bool matchFlag = false;
		for(int i = 0, i_max = CatManager.CatMax; i < i_max; ++i)
        {
            matchFlag = false;
			item = null;
			for(int j = 0, j_max = cageCats.Count; j < j_max; ++j)
			{
				if(cageCats[j] == null)
				{
					continue;
				}
				if(cageCats[j].item_id == i+1)
				{
					item = cageCats[j];
					matchFlag = true;
					CheckAddCatIconList(copy, item, i+1, true, iconStartX, iconStartY);
				}
			}
		}
		catIconBase.gameObject.SetActive(false);
	}

	/// <summary>
	/// 条件を満たす猫ならアイコンを作成し、リストに登録する
	/// </summary>
	private void CheckAddCatIconList(CatIcon copy, Tbl_User_Item tbl_cat, int catNo, bool openFlag, float iconStartX, float iconStartY)
	{
		//条件フラグ
		bool conditionFlag = true;
		int stageNo = -1;
		Mst_Cat mstCat = null;

		// Cats with use_flag -5 never get an icon.
		if(tbl_cat != null && tbl_cat.use_flag == -5)
		{
			return;
		}

		// Finds the master row whose id equals catNo; if none matches, conditionFlag stays true
		// and mstCat stays null. CreateCatIcon passes openFlag true, so the stage_no -1 test does
		// not reject cats there.
		for(int i = 0, i_max = SaveData.instance.mst_catList.Count; i < i_max; ++i)
		{
			if(SaveData.instance.mst_catList[i].id == catNo)
			{
				//もしこの猫が非表示条件だったなら
				if(SaveData.instance.mst_catList[i].stage_no == -1 && !openFlag)
				{
					conditionFlag = false;
				}
				else
				{
					conditionFlag = true;
				}
				stageNo = SaveData.instance.mst_catList[i].stage_no;
				mstCat = SaveData.instance.mst_catList[i];
				break;
			}
		}

		if(!conditionFlag)
		{
			return;
		}

		if(loveMaxOnly && !CatManager.CheckLoveMax(tbl_cat.state01, tbl_cat.state02, tbl_cat.item_id, tbl_cat.state03, mstCat.need_stroke, mstCat.need_eat))
		{
			return;
		}

		copy = Instantiate(catIconBase);
		copy.transform.name = "CatIcon" + catNo;
		copy.transform.parent = catIconBase.transform.parent;
		copy.transform.localScale = catIconBase.transform.localScale;
		copy.transform.localEulerAngles = catIconBase.transform.localEulerAngles;
		pos = catIconBase.transform.localPosition;
		// Each icon sits DistanceY below the previous one; with three icons already listed, the
		// next lands at iconStartY - 420.
		pos.y = iconStartY - DistanceY * catIconList.Count;
		copy.transform.localPosition = pos;
		copy.catManager.catNo = catNo;
		copy.catManager.iconFlag = true;
		copy.nameLabel.text = string.Empty;

		//「プレイヤーの所持猫」にあれば
		if(openFlag)
		{
			copy.catManager.identityNo = tbl_cat.state03;
			copy.transform.name += "_" + copy.catManager.identityNo;
			// state04 is read as a percentage scale, so 50 gives 0.5; values of 0 or less leave
			// the scale unchanged.
			if(tbl_cat.state04 > 0)copy.catManager.scale = tbl_cat.state04 / 100f;
			
			copy.useFlag = tbl_cat.use_flag;

			copy.nameLabel.text = tbl_cat.name;

			//赤ちゃん表示
			if(tbl_cat.state04 != 0 && tbl_cat.state04 < 100)
			{
				// Any nonzero state04 below 100, such as 50, marks a baby.
				copy.babySprite.gameObject.SetActive(true);
			}

			//ラブラブ度が上限なら
			if(CatManager.CheckLoveMax(tbl_cat.state01, tbl_cat.state02, tbl_cat.item_id, tbl_cat.state03, mstCat.need_stroke, mstCat.need_eat))
			{
				copy.loveSprite.gameObject.SetActive(true);
				copy.loveMaxLabel.gameObject.SetActive(true);
			}
			else
			{
				copy.loveMaxLabel.gameObject.SetActive(false);
			}

			copy.loveMeterSprite.fillAmount = CatManager.CheckLoveFillAmount(tbl_cat.state01, tbl_cat.state02, tbl_cat.item_id, tbl_cat.state03, mstCat.need_stroke, mstCat.need_eat);
			copy.item = tbl_cat;
			copy.mstCat = mstCat;
        }

		copy.gameObject.SetActive(true);

		//リストに登録
		catIconList.Add(copy);
	}
}
