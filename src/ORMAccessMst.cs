/*
 * Keeps one lasting instance. On Awake it writes the bundled master database over its on-disk copy
 * when the DBVer number stored in PlayerPrefs is below 71, and it then answers read queries on the
 * master tables through the SimpleSQL manager. Whole-table getters return a new empty list when
 * nothing matches, while most single-row getters return null. The enums hold the numeric codes
 * that master data and callers compare against. ORMAccessSrv also reads and writes the same DBVer
 * key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using SimpleSQL;

public class ORMAccessMst : MonoBehaviour
{
    /// <summary>
    /// This is compared with the stored DBVer, so raising it makes the next Awake copy the bundled
    /// database again.
    /// </summary>
    private const int DBver = 71;
    private const string FileUnit = ".bytes";

    public enum ConditionType
    {
        Stage = 1,
    }

    public enum MstItemCategory
    {
        plant = 1,      //植物
        food,           //食事
        recipe,         //レシピ
        collection,     //図鑑
        collectionRank,     //図鑑（指定数）
        featherToy,     //カーテン
        cityMission,	// シティミッション
        None,
        /// <summary>
        /// Implicitly 9, one past None (8).
        /// </summary>
        medicine,       // 薬 (no master row of this version has it)
    }

    /// <summary>
    /// database is the bundled copy written out in Awake, and dbManager runs every query. Most
    /// getters return empty results while dbManager is unassigned.
    /// </summary>
    public TextAsset database;
    public SimpleSQLManager dbManager;

    public enum ItemType
    {
        Diamond = 1,
        Coin = 2,
    }

    public enum SpecialStageNo
    {
        EventOnly = -1,
        Purchase = -2,
        Mix = -3,
        StageStart = -4,
        StageContinue = -5,
        Badge = -6,
        Love = -7,
        Diamond = -8,
        Invite = -9,
        Gacha = -10,
        Collection = -11,
    }

    public enum SkillType
    {
        Random = 1,
        Choose = 2,
        Score = 3,
    }

    //スキルブロック
    public enum SkillBlock
    {
        //一つだけ
        One = 1,
        //十文字
        Plus = 2,
        //縦3本
        LineY = 3,
        //横3本
        LineX = 4,
        //爆発
        Bomb = 5,
    }

    /// <summary>
    /// 建築物のカテゴリー管理
    /// </summary>
    public enum BuildingCategory
    {
        none = -1,
        building,	// 建物
        maker,		// メーカー
        decoration, // 装飾
        interior,	// インテリア
        goods,		// グッズ
        /// <summary>
        /// max is 5, one past goods. Bed and Mistery follow as 6 and 7, so ConvertBuildingCategory
        /// maps neither of them.
        /// </summary>
        max,
        // Categories of other versions; no master row has them.
        Bed,		// ベッド
        Mistery,	// ミステリー
    };

    /// <summary>
    /// BoxWindow のタブ. All and NoType are its own tabs and Floor is the interior type 2 (床) of the
    /// master data; the others match no type of this version's data.
    /// </summary>
    public enum BuildingType
    {
        All = -1,		// 全て
        NoType = 0,		// 使用中
        Floor = 2,		// 床
        other = 100,	// その他
        /// <summary>
        /// Takes 101 by following other.
        /// </summary>
        DogTrunk,		// 猫じゃらし (the feather toys)
        // The item box's tabs. BoxWindow.Create takes 8 off an item tab above 8, so both stay at 8 or under.
        proccessing = 7,	// 加工品
        medicine,		// 薬
    };

    /// <summary>
    /// Tbl_Stage の Game_Mode of each stage set (100 is the created stages).
    /// </summary>
    public enum StageCategory
    {
        Normal = 1,
        Event1 = 2,
        Difficult1 = 3,
    };

    /// <summary>
    /// 建物 (category 0) の type that holds bait: 3, the food bowl (in the nursery, care type 3 is that bowl).
    /// </summary>
    public enum BuildingGoodsCreateCategory
    {
        bait = 3,		// えさ
    };

    /// <summary>
    /// 建築物の生成時カテゴリー管理
    /// </summary>
    public enum BuildingCreateCategory
    {
        coin = 0,		// コイン
		item = 1,		// アイテム
        none = 2,
		vegetables = 3, // 野菜

		none2 = 4,		// 未使用
		none3 = 5,		// 未使用
		none4 = 6,		// 未使用
		none5 = 7,		// 未使用
    };

    /// <summary>
    /// Static, so it is shared by every instance and stays set for the life of the app once the
    /// first instance wakes.
    /// </summary>
    static bool objCreated = false;
    /// <summary>
    /// //一回だけ作成する
    /// </summary>
    void Awake()
    {
        if (!objCreated)
        {
            // Only the first instance survives scene loads and any later one is destroyed. Destroy
            // takes effect at the end of the frame, so the rest of Awake still runs on the later
            // instance.
            DontDestroyOnLoad(this.gameObject);
            objCreated = true;
        }
        else
        {
            Destroy(gameObject);
        }

        // The stored number is raised before the copy, so the copy runs at most once for each
        // value of DBver.
        if (PlayerPrefs.GetInt("DBVer", 1) < DBver)
        {
            PlayerPrefs.SetInt("DBVer", DBver);

            // Every "files" in the persistent data path becomes "DB", and the database file is
            // looked for there as the database name plus .bytes.
            string readPath = Application.persistentDataPath.Replace("files", "DB");

            string dbPath = readPath + "/" + database.name + FileUnit;
            FileCopy(dbPath, database.bytes);
        }
    }

	// 通常時///////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// ネコ情報　id指定
	/// </summary>
	public Mst_Cat GetMstCat(int catid)
	{
		// The id is bound to the ? placeholder rather than spliced into the text. When nothing
		// matches, the result is a new default Mst_Cat rather than null, unlike the other
		// single-row getters here.
		string query = " SELECT * FROM mst_cat where id = ?";

		List<Mst_Cat> mst = dbManager.Query<Mst_Cat>(query, catid);
		if (1 <= mst.Count)
		{
			return mst[0];
		}
		return new Mst_Cat();
	}

	/// <summary>
	/// ネコ情報　全取得
	/// </summary>
	public List<Mst_Cat> GetMstCatAll()
	{
		// This and most other whole-table getters return a new empty list both for an unassigned
		// manager and for an empty result, so callers can loop without a null check.
		if (dbManager == null)
		{
			return new List<Mst_Cat>();
		}
		string query = " SELECT * FROM mst_cat";

		List<Mst_Cat> mst = dbManager.Query<Mst_Cat>(query);
		if (1 <= mst.Count)
		{
			return mst;
		}
		return new List<Mst_Cat>();
	}

	// 解放条件付きで取得//////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// ステージの条件付きのネコ情報
	/// </summary>
	public List<Mst_Cat> GetMstCatStageCondition()
	{
		// The 0 is appended as text, giving "stage_no >= 0". Rows with a negative stage_no, the
		// range SpecialStageNo's values fall in, are left out.
		string query = " SELECT * FROM mst_cat WHERE stage_no >= " + 0;

		List<Mst_Cat> mst = dbManager.Query<Mst_Cat>(query);
		if (1 <= mst.Count)
		{
			return mst;
		}
		return new List<Mst_Cat>();
	}

	/// <summary>
	/// ステージの条件付きのネコ情報// 指定ステージ// 一個だけ取得
	/// </summary>
	public Mst_Cat GetMstCatStageCondition(int stageNo)
	{
		// Returns the first matching cat or null, whereas the list overload below returns an empty
		// list. No order is given, so when several cats share a stage the database decides which
		// one comes first.
		string query = " SELECT * FROM mst_cat WHERE stage_no = ?";

		List<Mst_Cat> mst = dbManager.Query<Mst_Cat>(query, stageNo);
		if (0 < mst.Count)
		{
			return mst[0];
		}
		return null;
	}

	/// <summary>
	/// ステージの条件付きのネコ情報// 指定ステージ// 配列全部取得
	/// </summary>
	public List<Mst_Cat> GetMstCatStageConditionAll(int stageNo)
	{
		string query = " SELECT * FROM mst_cat WHERE stage_no = ?";

		List<Mst_Cat> mst = dbManager.Query<Mst_Cat>(query, stageNo);
		if (1 <= mst.Count)
		{
			return mst;
		}
		return new List<Mst_Cat>();
	}
	
	// レベル///////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// スーパーレベル情報
	/// </summary>
	public Mst_Level GetMstLevel(int level)
	{
		string query = " SELECT * FROM mst_level where id = ?";

		List<Mst_Level> mst = dbManager.Query<Mst_Level>(query, level);
		if (1 <= mst.Count)
		{
			return mst[0];
		}
		return null;
	}

	public List<Mst_Level> GetMstLevelAll()
	{
		if (dbManager == null)
		{
			return new List<Mst_Level>();
		}
		// Rows come sorted by id ascending, so list order follows the ids rather than the storage
		// order.
		string query = " SELECT * FROM mst_level order by id asc";

		List<Mst_Level> mst = dbManager.Query<Mst_Level>(query);
		if (1 <= mst.Count)
		{
			return mst;
		}
		return new List<Mst_Level>();
	}

	// スキル///////////////////////////////////////////////////////////////////////////////////

	public List<Mst_Skill> GetMstSkillAll()
	{
		if (dbManager == null)
		{
			return new List<Mst_Skill>();
		}
		string query = " SELECT * FROM mst_skill order by id asc";

		List<Mst_Skill> mst = dbManager.Query<Mst_Skill>(query);
		if (1 <= mst.Count)
		{
			return mst;
		}
		return new List<Mst_Skill>();
	}

	public Mst_Skill GetMstSkill(int id)
	{
		string query = " SELECT * FROM mst_skill where id = ?";

		List<Mst_Skill> mst = dbManager.Query<Mst_Skill>(query, id);
		if (1 <= mst.Count)
		{
			return mst[0];
		}
		return null;
	}

	// mix///////////////////////////////////////////////////////////////////////////////////

	public List<Mst_Mix> GetMstMixAll()
	{
		if (dbManager == null)
		{
			return new List<Mst_Mix>();
		}
		string query = " SELECT * FROM mst_mix order by id asc";

		List<Mst_Mix> mst = dbManager.Query<Mst_Mix>(query);
		if (1 <= mst.Count)
		{
			return mst;
		}
		return new List<Mst_Mix>();
	}

	public Mst_Mix GetMstMix(int id)
	{
		string query = " SELECT * FROM mst_mix where id = ?";

		List<Mst_Mix> mst = dbManager.Query<Mst_Mix>(query, id);
		if (1 <= mst.Count)
		{
			return mst[0];
		}
		return null;
	}

	// ステージクリアのご褒美mst///////////////////////////////////////////////////////////////////////////////////

	public List<Mst_Stage_Coin> GetMstStageCoinAll()
	{
		if (dbManager == null)
		{
			return new List<Mst_Stage_Coin>();
		}
		string query = " SELECT * FROM mst_stage_coin order by id asc";

		List<Mst_Stage_Coin> mst = dbManager.Query<Mst_Stage_Coin>(query);
		if (1 <= mst.Count)
		{
			return mst;
		}
		return new List<Mst_Stage_Coin>();
	}

	// お稽古///////////////////////////////////////////////////////////////////////////////////

	public Mst_Training GetMstTraining(int id)
	{
		string query = " SELECT * FROM mst_training where id = ?";

		List<Mst_Training> mst = dbManager.Query<Mst_Training>(query, id);
		if (1 <= mst.Count)
		{
			return mst[0];
		}
		return null;
	}

	public List<Mst_Training> GetMstTrainingAll()
	{
		if (dbManager == null)
		{
			return new List<Mst_Training>();
		}
		string query = " SELECT * FROM mst_training order by id asc";

		List<Mst_Training> mst = dbManager.Query<Mst_Training>(query);
		if (1 <= mst.Count)
		{
			return mst;
		}
		return new List<Mst_Training>();
	}

	// 図鑑の報酬 ///////////////////////////////////////////////////////////////////////////////////

	public Mst_Collection GetMstCollection(int id)
	{
		string query = " SELECT * FROM mst_collection where id = ?";

		List<Mst_Collection> mst = dbManager.Query<Mst_Collection>(query, id);
		if (1 <= mst.Count)
		{
			return mst[0];
		}
		return null;
	}

	public List<Mst_Collection> GetMstCollectionAll()
	{
		if (dbManager == null)
		{
			return new List<Mst_Collection>();
		}
		string query = " SELECT * FROM mst_collection order by id asc";

		List<Mst_Collection> mst = dbManager.Query<Mst_Collection>(query);
		if (1 <= mst.Count)
		{
			return mst;
		}
		return new List<Mst_Collection>();
	}

	/// <summary>
	/// Writes only when the file already exists: FileMode.Create truncates it and the bundled bytes
	/// are written from the start, while a missing file stays missing. An exception is logged with
	/// a failure message and not rethrown, so Awake carries on.
	/// </summary>
	public void FileCopy(string path, byte[] bytes)
	{

		try
		{
			if (File.Exists(path))
			{
				var fs = new FileStream(path, FileMode.Create, FileAccess.Write);
				fs.Write(bytes, 0, bytes.Length);
				fs.Close();
			}
		}
		catch (Exception e)
		{
			Debug.Log(e);
			Debug.Log("データベース読み込み失敗");
		}
	}

    //対戦データ
    public Mst_Race_Rival GetRaceMst_Rival(int id)
    {
        if(dbManager == null)
        {
            return null;
        }
        string query = " SELECT * FROM mst_race_rival where id = ? ";

        List<Mst_Race_Rival> mst = dbManager.Query<Mst_Race_Rival>(query, id);

        if (1 <= mst.Count)
        {
            return mst[0];
        }
        return null;
    }

    //対戦データ
    public List<Mst_Race_Rival> GetRaceMst_RivalList(int difficult)
    {
        if(dbManager == null)
        {
            return null;
        }
        // RANDOM() shuffles the rivals of that difficulty and LIMIT 3 keeps three of them, so each
        // call can return a different set.
        string query = " SELECT * FROM mst_race_rival where difficult = ? ORDER BY RANDOM() LIMIT 3";

        List<Mst_Race_Rival> mst = dbManager.Query<Mst_Race_Rival>(query, difficult);
        // The count is at most 3, so this passes only when exactly three rivals exist. Two or
        // fewer give null, as does an unassigned manager.
        if (3 <= mst.Count)
        {
            return mst;
        }
        return null;
    }


    //装備データ
    public Mst_Accessory GetRaceMst_Paramater(int type, int id, int level)
    {
        if (dbManager == null)
        {
            return null;
        }
        // Type, id and level must all match. The first matching row is returned, or null if there
        // is none.
        string query = " SELECT * FROM mst_accessory where type = ? and id = ? and level = ?";

        List<Mst_Accessory> mst = dbManager.Query<Mst_Accessory>(query, type, id, level);
        if (1 <= mst.Count)
        {
            return mst[0];
        }
        return null;
    }

    //中で回して一気に取得する
    public Mst_Accessory GetRaceMst_ParamaterAll(int head_id, int head_level, int face_id, int face_level, int body_id, int body_level)
    {
        if (dbManager == null)
        {
            return null;
        }

        Mst_Accessory acce = new Mst_Accessory();

        // Levels above 10 are cut to 10 before lookup, so head level 12 reads the level 10 row.
        // Levels of 10 or below, including 0 and negative ones, pass through unchanged.
        if(head_level > 10)
        {
            head_level = 10;
        }
        if(face_level > 10)
        {
            face_level = 10;
        }
        if (body_level > 10)
        {
            body_level = 10;
        }

        // The head uses type 15, the face 17 and the body 16. A part with no matching row adds
        // nothing.
        Mst_Accessory temp = GetRaceMst_Paramater(15, head_id, head_level);

        if (temp != null)
        {
            // The four stats of each found row are added to the fresh accumulator, so head speed 3
            // plus body speed 2 gives speed 5. Other fields of the result keep their defaults.
            acce.speed += temp.speed;
            acce.stamina += temp.stamina;
            acce.guts += temp.guts;
            acce.gluttonous += temp.gluttonous;
        }

        temp = GetRaceMst_Paramater(17, face_id, face_level);

        if (temp != null)
        {
            acce.speed += temp.speed;
            acce.stamina += temp.stamina;
            acce.guts += temp.guts;
            acce.gluttonous += temp.gluttonous;
        }

        temp = GetRaceMst_Paramater(16, body_id, body_level);

        if (temp != null)
        {
            acce.speed += temp.speed;
            acce.stamina += temp.stamina;
            acce.guts += temp.guts;
            acce.gluttonous += temp.gluttonous;
        }

        return acce;
    }

    //レシピ取得
    public List<Mst_Recipe> GetMstRecipeAll()
    {
        if (dbManager == null)
        {
            return new List<Mst_Recipe>();
        }

        string query = " SELECT * FROM mst_recipe order by id asc";

        List<Mst_Recipe> mst = dbManager.Query<Mst_Recipe>(query);
        if (1 <= mst.Count)
        {
            return mst;
        }
        return new List<Mst_Recipe>();
    }

    //ステージ用アイテムB
    public List<Mst_Stage_Item> GetMstStageItemAll()
    {
        if (dbManager == null)
        {
            return new List<Mst_Stage_Item>();
        }

        string query = " SELECT * FROM mst_stage_item order by id asc";

        List<Mst_Stage_Item> mst = dbManager.Query<Mst_Stage_Item>(query);
        if (1 <= mst.Count)
        {
            return mst;
        }
        return new List<Mst_Stage_Item>();
    }

    /// <summary>
    /// 建築物生成時カテゴリを変換
    /// </summary>
    public static BuildingCategory ConvertBuildingCategory(int category)
    {
        // Only 0 to 4 map to a category. Anything else, including max (5), Bed (6) and Mistery
        // (7), gives none.
        switch (category)
        {
            case (int)BuildingCategory.building:
                return BuildingCategory.building;

            case (int)BuildingCategory.maker:
                return BuildingCategory.maker;

            case (int)BuildingCategory.decoration:
                return BuildingCategory.decoration;

            case (int)BuildingCategory.interior:
                return BuildingCategory.interior;

            case (int)BuildingCategory.goods:
                return BuildingCategory.goods;
        }

        return BuildingCategory.none;
    }

    /// <summary>
    /// 建築物取得
    /// </summary>
    public List<Mst_Building> GetMstBuildingAll()
    {
        if (dbManager == null)
        {
            return new List<Mst_Building>();
        }

        string query = " SELECT * FROM mst_building order by id asc";

        List<Mst_Building> mst = dbManager.Query<Mst_Building>(query);
        if (1 <= mst.Count)
        {
            return mst;
        }
        return new List<Mst_Building>();
    }

    /// <summary>
    /// ユーザーレベル取得
    /// </summary>
    public List<Mst_User_Level> GetMstUserLevelAll()
    {
        if (dbManager == null)
        {
            return new List<Mst_User_Level>();
        }

        string query = " SELECT * FROM mst_user_level order by id asc";

        List<Mst_User_Level> mst = dbManager.Query<Mst_User_Level>(query);
        if (1 <= mst.Count)
        {
            return mst;
        }
        return new List<Mst_User_Level>();
    }

    public List<Mst_Item> GetMstItemAll()
    {
        if (dbManager == null)
        {
            return new List<Mst_Item>();
        }

        string query = " SELECT * FROM mst_item order by id asc";

        // SimpleSQL builds each Mst_Item through its empty constructor and fills properties from
        // the matching columns.
        List<Mst_Item> mst = dbManager.Query<Mst_Item>(query);
        if (1 <= mst.Count)
        {
            return mst;
        }
        return new List<Mst_Item>();
    }

	public List<Mst_Feather_Toy> GetMstFeatherToyAll()
	{
		if (dbManager == null)
		{
			return new List<Mst_Feather_Toy>();
		}

		// Sorted by id like the other whole-table reads, and an empty table gives an empty list.
		string query = " SELECT * FROM mst_feather_toy order by id asc";

		List<Mst_Feather_Toy> mst = dbManager.Query<Mst_Feather_Toy>(query);
		if (1 <= mst.Count)
		{
			return mst;
		}
		return new List<Mst_Feather_Toy>();
	}
}
