/*
 * A persistent Unity component that wraps a SimpleSQL database and gives the rest of the game
 * typed read and write calls over four tables: Tbl_Stage, Tbl_Data_Int and Tbl_Data_Str,
 * Tbl_Score, and Tbl_User_Item. Most methods build a parameterised SQL string, pass values through
 * dbManager.Query or Execute, and map rows onto the Tbl_* classes. Most of them return an empty
 * object, an empty list, null or -1, or do nothing, when dbManager is unassigned. Owned items in
 * Tbl_User_Item are keyed by category_id, item_id and usually state03 as an identity number. The
 * state01 to state10 columns carry different meanings per caller, such as position, floor, timers
 * or counts. The enums below supply the integers stored in category_id, use_flag and state05.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleSQL;

public class ORMAccess : MonoBehaviour
{
    /// <summary>
    /// Assigned in the Unity inspector; every query in this class goes through it.
    /// </summary>
    public SimpleSQLManager dbManager;
    /// <summary>
    /// Static, so it is shared by all instances and survives scene loads; Awake uses it to keep a
    /// single live instance.
    /// </summary>
    private static bool objCreated = false;
    
    /// <summary>
    /// Values are written to and matched against Tbl_User_Item.category_id, so the numbers matter
    /// more than the names.
    /// </summary>
    public enum CategoryType {
        Cat = 1,
        Building = 2,
        /// <summary>
        /// Members after Building count up by one from 2, so Maker is 3, Interior 5, Head 13, Face
        /// 15 and Max 21.
        /// </summary>
        Maker,
        Decoration,
        Interior,
        Goods,
        Shop,
        Order,
        Sale,
        RequestItem,
        Slide,
        Swing,
        Head,
        Clothes,
        Face,
        Fruit,
        Vegetables,
        RecipeFood,
        BabyroomBuilding,
        CatEffect,
        /// <summary>
        /// Max marks "no category"; ConvertToCategoryType returns it when nothing matches.
        /// </summary>
        Max,
    }

    /// <summary>
    /// Values line up with state0N columns: IdentityNo 3 is the state03 column used as the identity
    /// key, SkillTime 6 is what UpdateSkillRestTime writes, and SkillUnlock 7 is what UnlockSkill
    /// sets.
    /// </summary>
    public enum StateType {
        Stroke = 1,     // 懐き度
        Eat,            // 食料
        IdentityNo,     // 個体NO
        Scale,
        CoupleTime,
        SkillTime,
        SkillUnlock,
        FeelingTime,
    }

    /// <summary>
    /// Stored in use_flag; implicit members count up from the one before, so Sell is -5, Coupling
    /// -3, Waiting -2, Get -1 and Cage1 0.
    /// </summary>
    public enum UseFlagType
    {
        Building = -6,
        Sell,
        CouplingEnd = -4,
        Coupling,
        Waiting,
        Get,
        Cage1,
        // Not written by this version: a piece still being built, and a row with no use.
        Disposition = -7,
        None = -8,
    }

    /// <summary>
    /// Stored in state05 by the UpdateDataItem and UpdatePosition overloads that take it: 0, 1 or
    /// 2.
    /// </summary>
    public enum State05Type
    {
        NotUse = 0,
        Use,
        LastUse
    }

    /// <summary>
    /// Keeps one instance across scenes; the first to wake is kept by DontDestroyOnLoad, and any
    /// later copy destroys its whole GameObject, including other components on it.
    /// </summary>
    private void Awake() {
        if (!objCreated) {
            DontDestroyOnLoad (this.gameObject);
            objCreated = true;
        } else {
            Destroy (this.gameObject);
        }
    }

    /// <summary>
    /// Looks up one stage by mode and id; a missing row, or no dbManager, gives a fresh Tbl_Stage
    /// rather than null, so callers cannot test for null to detect absence.
    /// </summary>
    public Tbl_Stage GetStage(int gamemode, int stageid) {
        if (this.dbManager == null)
            return new Tbl_Stage();

        string query = " SELECT * FROM Tbl_Stage where Game_Mode = ? and Stage_id = ?";
        List<Tbl_Stage> items = this.dbManager.Query<Tbl_Stage>(query, gamemode, stageid);
        
        // Only the first matching row is used if several share the same mode and id.
        if (items.Count >= 1) {
            return items[0];
        }
        return new Tbl_Stage();
    }

    /// <summary>
    /// Never returns null: no manager and no rows both give a new empty list.
    /// </summary>
    public List<Tbl_Stage> GetStageList(int gamemode)
    {
        if (this.dbManager == null)
            return new List<Tbl_Stage>();

        string query = " SELECT * FROM Tbl_Stage where Game_Mode = ?";
        List<Tbl_Stage> items = this.dbManager.Query<Tbl_Stage>(query, gamemode);
        
        if (items.Count >= 1) {
            return items;
        }
        return new List<Tbl_Stage>();
    }
    
    /// <summary>
    /// Sorting by Stage_Id descending with limit 1 yields the highest stage id saved for the mode,
    /// e.g. ids 1, 2 and 5 return stage 5.
    /// </summary>
    public Tbl_Stage GetNewestStage(int gamemode) {
		if (this.dbManager == null)
			return new Tbl_Stage();

		string query = " SELECT * FROM Tbl_Stage where Game_Mode = ? order by Stage_Id desc limit 1";
		List<Tbl_Stage> items = this.dbManager.Query<Tbl_Stage>(query, gamemode);

		if (items.Count >= 1) {
			return items[0];
		}
		return new Tbl_Stage();
   	}

    /// <summary>
    /// Upsert: a select decides between update and insert, so one row per mode and stage is kept as
    /// long as all writes go through here.
    /// </summary>
    public void UpdateStage(int gamemode, int stage, int stagestatus) {
        if (this.dbManager == null)
            return;

        string query = " SELECT * FROM Tbl_Stage where Game_Mode = ? and Stage_Id = ? ";
        List<Tbl_Stage> results = this.dbManager.Query<Tbl_Stage> (query, gamemode, stage);
        if (results.Count > 0) 
        {
            query = " Update Tbl_Stage set Stage_Data = ?  Where   Game_Mode = ? and Stage_Id = ?";
            this.dbManager.Execute (query, stagestatus, gamemode, stage);
        } else 
        {
            // Positional insert; relies on the table's column order being Game_Mode, Stage_Id,
            // Stage_Data, which is why the argument order differs from the update above.
            query = " INSERT INTO Tbl_Stage VALUES(?, ?, ?);";
            this.dbManager.Execute (query, gamemode, stage, stagestatus);
        }
    }

    /// <summary>
    /// Clears stages of every game mode, including the mode 100 rows used by UpdateStageCreate;
    /// DeleteStageType removes a single mode.
    /// </summary>
    public void DeleteStage() {
        if (this.dbManager == null)
            return;

        string query = " delete from Tbl_Stage";
        this.dbManager.Execute (query);
    }
    
    public void DeleteStageType(int gamemode) {
		if (this.dbManager == null)
			return;

		string query = " delete from Tbl_Stage where Game_Mode = ?";
		this.dbManager.Execute (query, gamemode);
	}

    /// <summary>
    /// Returns all integer settings in Id order, or an empty list.
    /// </summary>
    public List<Tbl_Data_Int> GetDataInt() {
        if (this.dbManager == null)
            return new List<Tbl_Data_Int>();

        string query = " SELECT * FROM Tbl_Data_Int order by Id asc";
        List<Tbl_Data_Int> items = this.dbManager.Query<Tbl_Data_Int>(query);
        if (items.Count >= 1) {
            return items;
        }
        return new List<Tbl_Data_Int>();
    }

    /// <summary>
    /// Missing ids give a fresh Tbl_Data_Int, not null.
    /// </summary>
    public Tbl_Data_Int GetDataInt(int id) {
        if (this.dbManager == null)
            return new Tbl_Data_Int();

        string query = " SELECT * FROM Tbl_Data_Int Where ID = ?";
        List<Tbl_Data_Int> items = this.dbManager.Query<Tbl_Data_Int> (query, id);
        if (items.Count >= 1) {
            return items[0];
        }
        return new Tbl_Data_Int();
    }
    
    /// <summary>
    /// Only changes an existing row; if the id was never inserted with InsertDataInt2, nothing is
    /// written.
    /// </summary>
    public void UpdateDataInt2(int id, int data) {
        if (this.dbManager == null)
            return;

        string query = " Update Tbl_Data_Int set Data = ?  Where Id = ?;";
        this.dbManager.Execute(query, data, id);
    }
    /// <summary>
    /// Adds a row without checking for an existing id; callers decide between this and
    /// UpdateDataInt2.
    /// </summary>
    public void InsertDataInt2(int id, int data) {
        if (this.dbManager == null)
            return;

        string query = " INSERT INTO Tbl_Data_Int VALUES(?, ?);";
        this.dbManager.Execute(query, id, data);
    }

    public List<Tbl_Data_Str> GetDataStr() {
        if (this.dbManager == null)
            return new List<Tbl_Data_Str>();

        string query = " SELECT * FROM Tbl_Data_Str order by Id asc";
        List<Tbl_Data_Str> items = this.dbManager.Query<Tbl_Data_Str>(query);
        if (items.Count >= 1) {
            return items;
        }
        return new List<Tbl_Data_Str>();
    }

    /// <summary>
    /// Same fallback as the integer lookup: a fresh Tbl_Data_Str when no row matches.
    /// </summary>
    public Tbl_Data_Str GetDataStr(int id) {
        if (this.dbManager == null)
            return new Tbl_Data_Str();

        string query = " SELECT * FROM Tbl_Data_Str Where ID = ?";
        List<Tbl_Data_Str> items = this.dbManager.Query<Tbl_Data_Str> (query, id);
        if (items.Count >= 1) {
            return items[0];
        }
        return new Tbl_Data_Str();
    }

    /// <summary>
    /// Like UpdateDataInt2, has no effect unless InsertDataStr2 created the id first.
    /// </summary>
    public void UpdateDataStr2(int id, string data) {
        if (this.dbManager == null)
            return;

        string query = " Update Tbl_Data_Str set Data = ?  Where Id = ?";
        this.dbManager.Execute(query, data, id);
    }
    public void InsertDataStr2(int id, string data) {
        if (this.dbManager == null)
            return;

        string query = " INSERT INTO Tbl_Data_Str VALUES(?, ?);";
        this.dbManager.Execute(query, id, data);
    }
    
    /// <summary>
    /// Rows come back highest score first, so the first element is the top entry.
    /// </summary>
    public List<Tbl_Score> GetDataScore() {
        if (this.dbManager == null)
            return new List<Tbl_Score>();

        string query = " SELECT * FROM Tbl_Score order by Score desc ";
        List<Tbl_Score> items = this.dbManager.Query<Tbl_Score>(query);
        if (items.Count >= 1) {
            return items;
        }
        return new List<Tbl_Score>();
    }
    /// <summary>
    /// Each call adds a new row rather than changing one; the row holds the score, the saved user
    /// name, Global.country and the local time.
    /// </summary>
    public void UpdateDataScore(int score) {
        if (this.dbManager == null)
            return;

        string query = " INSERT INTO Tbl_Score VALUES(?, ?, ?, ?);";
        // The yyyy-MM-dd HH:mm:ss text sorts as a string in time order.
        this.dbManager.Execute(query, score, SaveData.instance.data.userName, Global.country, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
    }
    
    /// <summary>
    /// Only five shop categories are mapped; any other value returns CategoryType.Max, which
    /// callers should treat as no match.
    /// </summary>
    public CategoryType ConvertToCategoryType(BuyDiamondWindow.Category category)
    {
        switch (category) {
        case BuyDiamondWindow.Category.Building:
            return CategoryType.Building;
        case BuyDiamondWindow.Category.Maker:
            return CategoryType.Maker;
        case BuyDiamondWindow.Category.Decoration:
            return CategoryType.Decoration;
        case BuyDiamondWindow.Category.Interior:
            return CategoryType.Interior;
        case BuyDiamondWindow.Category.Goods:
            return CategoryType.Goods;
        }
        return CategoryType.Max;
    }

    /// <summary>
    /// Writes one owned item with an empty name; identityNo goes into state03, the column the item
    /// lookups use as the identity key.
    /// </summary>
    public int InsertDataItem(CategoryType categoryType, int itemNo, int state01, int state02, int identityNo, int state04, int state05, int state06, int state07, int state08, int state09, int state10, UseFlagType useFlagType) {
        if (this.dbManager == null)
            return -1;

        // Positional column order is category_id, item_id, use_flag, name, then state01 to
        // state10; the '' literal fills name.
        string query = " INSERT INTO Tbl_User_Item VALUES(?, ?, ?, '', ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
        this.dbManager.Execute(query, (int)categoryType, itemNo, (int)useFlagType, state01, state02, identityNo, state04, state05, state06, state07, state08, state09, state10);
        // Returns the item number passed in, or -1 without a manager; no duplicate check is made,
        // so the same key can be inserted twice.
        return itemNo;
    }

    /// <summary>
    /// Changes only use_flag on the row identified by category, item number and identity.
    /// </summary>
    public void UpdateDataItem(CategoryType categoryType, int catNo, int identityNo, UseFlagType useFlagType) {
        if (this.dbManager == null)
            return;
			
        string query = " Update Tbl_User_Item set use_flag = ? WHERE item_id = ? and category_id = ? and state03 = ?";
        this.dbManager.Execute(query, (int)useFlagType, catNo, (int)categoryType, identityNo);
    }
	
	    // なかったら作成
    public void UpdateOrInsertDataItem(CategoryType categoryType, int catNo, int identityNo, UseFlagType useFlagType) {
        if (this.dbManager == null)
            return;

        Tbl_User_Item item = GetDataItemOne(categoryType, catNo, identityNo);
        if (item == null) {
            this.InsertDataItem(categoryType, catNo, 0, 0, identityNo, 0, 0, 0, 0, 0, 0, 0, useFlagType);
        } else {
            string query = " Update Tbl_User_Item set use_flag = ? WHERE item_id = ? and category_id = ? and state03 = ?";
            this.dbManager.Execute(query, (int)useFlagType, catNo, (int)categoryType, identityNo);
        }
    }

    /// <summary>
    /// Sets use_flag and state05 together, with state05 taken from State05Type (0, 1 or 2).
    /// </summary>
    public void UpdateDataItem(CategoryType categoryType, int catNo, int identityNo, UseFlagType useFlagType, State05Type state05Type) {
        if (this.dbManager == null)
            return;

        string query = " Update Tbl_User_Item set use_flag = ?, state05 = ? WHERE item_id = ? and category_id = ? and state03 = ?";
        this.dbManager.Execute(query, (int)useFlagType, (int)state05Type, catNo, (int)categoryType, identityNo);
    }

    /// <summary>
    /// Writes x to state01, y to state02 and f to state05.
    /// </summary>
    public void UpdateDataItem(CategoryType categoryType, int catNo, int identityNo, UseFlagType useFlagType, int x, int y, int f) {
        if (this.dbManager == null)
            return;

        string query = " Update Tbl_User_Item set use_flag = ?, state01 = ?, state02 = ?, state05 = ? WHERE item_id = ? and category_id = ? and state03 = ?";
        this.dbManager.Execute(query, (int)useFlagType, x, y, f, catNo, (int)categoryType, identityNo);
    }

    /// <summary>
    /// One INSERT per list element, copying every field including name and state03 in table column
    /// order; an empty list writes nothing.
    /// </summary>
    public void InsertNewOrder(List<Tbl_User_Item> tblOrderList) {
        if (this.dbManager == null)
            return;

        for (int i = 0, count = tblOrderList.Count; i < count; ++i) {
            string query = " INSERT INTO Tbl_User_Item VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
            this.dbManager.Execute(query, 
                tblOrderList[i].category_id, tblOrderList[i].item_id, tblOrderList[i].use_flag,
                tblOrderList[i].name, 
                tblOrderList[i].state01, tblOrderList[i].state02, tblOrderList[i].state03, tblOrderList[i].state04, tblOrderList[i].state05,
                tblOrderList[i].state06, tblOrderList[i].state07, tblOrderList[i].state08, tblOrderList[i].state09, tblOrderList[i].state10);
        }
    }

    /// <summary>
    /// Keyed by item_id and category_id only, so every row of that item in the category is changed;
    /// state03 to state05 and name are left as they are.
    /// </summary>
    public void UpdateDataItemOrder(Tbl_User_Item item) {
        if (item == null)
            return;

        string query = " Update Tbl_User_Item set use_flag = ?, state01 = ?, state02 = ?, state06 = ?, state07 = ?, state08 = ?, state09 = ?, state10 = ? WHERE item_id = ? and category_id = ?";
        this.dbManager.Execute(query, 
            item.use_flag, 
            item.state01, item.state02,
            item.state06, item.state07, item.state08, item.state09, item.state10,
            item.item_id, item.category_id);
    }

    /// <summary>
    /// Uses state01 as part of the key, so state01 itself is not updated; other order fields are
    /// overwritten from the item.
    /// </summary>
    public void UpdateOrderData(Tbl_User_Item item) {
        if (item == null)
            return;

        string query = " Update Tbl_User_Item set use_flag = ?, state02 = ?, state06 = ?, state07 = ?, state08 = ?, state09 = ?, state10 = ? WHERE item_id = ? and category_id = ? and state01 = ?";
        this.dbManager.Execute(query, 
            item.use_flag, 
            item.state02,
            item.state06, item.state07, item.state08, item.state09, item.state10,
            item.item_id, item.category_id, item.state01);
    }

    /// <summary>
    /// Overwrites state10 of one identified row.
    /// </summary>
    public void UpdateDataState10(CategoryType categoryType, int itemNo, int identityNo, int value) {
        if (this.dbManager == null)
            return;

        string query = " Update Tbl_User_Item set state10 = ? WHERE item_id = ? and category_id = ? and state03 = ?";
        this.dbManager.Execute(query, value, itemNo, (int)categoryType, identityNo);
    }

    /// <summary>
    /// Takes use_flag as a raw int and matches every identity of the item in that category.
    /// </summary>
    public void UpdateDataUseFlag(CategoryType categoryType, int itemNo, int value) {
        if (this.dbManager == null)
            return;

        string query = " Update Tbl_User_Item set use_flag = ? WHERE item_id = ? and category_id = ?";
        this.dbManager.Execute(query, value, itemNo, (int)categoryType);
    }

    /// <summary>
    /// Parameter order differs from column order: maxTime goes to state06, restTime to state07 and
    /// r to state08.
    /// </summary>
    public void UpdateDataItem(CategoryType categoryType, int catNo, int identityNo, UseFlagType useFlagType, int x, int y, int r, int maxTime, int restTime, int state09, int state10) {
		if (this.dbManager == null)
			return;

		string query = " Update Tbl_User_Item set use_flag = ?, state01 = ?, state02 = ?, state06 = ?, state07 = ?, state08 = ?, state09 = ?, state10 = ? WHERE item_id = ? and category_id = ? and state03 = ?";
		this.dbManager.Execute(query, (int)useFlagType, x, y, maxTime, restTime, r, state09, state10, catNo, (int)categoryType, identityNo);
    }
    
    /// <summary>
    /// Stores itemNum in state01 for every row of the item in that category, whatever its state03.
    /// </summary>
    public void UpdateDataItem(CategoryType categoryType, int catNo, UseFlagType useFlagType, int itemNum) {
		if (this.dbManager == null)
			return;

		string query = " Update Tbl_User_Item set use_flag = ?, state01 = ? WHERE item_id = ? and category_id = ?";
		this.dbManager.Execute(query, (int)useFlagType, itemNum, catNo, (int)categoryType);
    }
	
	/// <summary>
	/// Writes every state column except state03, which selects the row along with item_id and
	/// category_id; name is not touched.
	/// </summary>
	public void UpdateUserItem(Tbl_User_Item item) {
        if (item == null)
            return;

        string query = " Update Tbl_User_Item set use_flag = ?, state01 = ?, state02 = ?, state04 = ?, state05 = ?, state06 = ?, state07 = ?, state08 = ?, state09 = ?, state10 = ? WHERE item_id = ? and category_id = ? and state03 = ?";
        this.dbManager.Execute(query, 
			item.use_flag, 
			item.state01, item.state02,
			item.state04, item.state05,
			item.state06, item.state07, item.state08, item.state09, item.state10,
			item.item_id, item.category_id, item.state03);
	}
	
	/// <summary>
	/// Adds value to a state column and returns the new total; for example stateNo 1, value 5 and a
	/// stored state01 of 10 gives 15.
	/// </summary>
	public int AddDataState(CategoryType categoryType, int itemNo, int identityNo, int stateNo, int value) {
		if (this.dbManager == null)
			return -1;

		// stateNo is spliced into the column name, so it must be a single digit from 1 to 9 to
		// name a state0N column.
		string query = " Update Tbl_User_Item set state0" + stateNo + " = state0" + stateNo + " + ? WHERE item_id = ? and category_id = ? and state03 = ?";
		this.dbManager.Execute(query, value, itemNo, (int)categoryType, identityNo);

		// 値を取得
		query = "select state0" + stateNo + " as id from Tbl_User_Item where item_id = ? and category_id = ? and state03 = ?";
        bool result_found = false;
		Tbl_Utility data = this.dbManager.QueryFirstRecord<Tbl_Utility>(out result_found, query, itemNo, (int)categoryType, identityNo);
		if (result_found)
			return data.id;
		// -1 when the row is absent after the update.
		return -1;
	}
	
	/// <summary>
	/// Sets state03 on every row that shares the item number and category, so those rows all end up
	/// with the same identity number.
	/// </summary>
	public void UpdateIdentityNo(CategoryType categoryType, int itemNo, int identityNo) {
		if (this.dbManager == null)
			return;

		string query = " Update Tbl_User_Item set state03 = ? WHERE item_id = ? and category_id = ?";
		this.dbManager.Execute(query, identityNo , itemNo, (int)categoryType);
	}

	/// <summary>
	/// Generic single-column setter; stateNo has the same single-digit rule as AddDataState.
	/// </summary>
	public void UpdateDataState(CategoryType categoryType, int itemNo, int identityNo, int stateNo, int value) {
		if (this.dbManager == null)
			return;

		string query = " Update Tbl_User_Item set state0" + stateNo + " = ? WHERE item_id = ? and category_id = ? and state03 = ?";
		this.dbManager.Execute(query, value, itemNo, (int)categoryType, identityNo);
    }

    /// <summary>
    /// Adds state04 to the match, narrowing the update to rows whose state04 also equals the given
    /// value.
    /// </summary>
    public void UpdateDataState(CategoryType categoryType, int itemNo, int identityNo, int state04, int stateNo, int value) {
		if (this.dbManager == null)
			return;

        string query = " Update Tbl_User_Item set state0" + stateNo + " = ? WHERE item_id = ? and category_id = ? and state03 = ? and state04 = ?";
		this.dbManager.Execute(query, value, itemNo, (int)categoryType, identityNo, state04);
	}	
	
    public void UpdateName(CategoryType categoryType, int itemNo, int identityNo, string name) {
        if (this.dbManager == null)
            return;

        string query = " Update Tbl_User_Item set name = ? WHERE item_id = ? and category_id = ? and state03 = ?";
        this.dbManager.Execute(query, name, itemNo, (int)categoryType, identityNo);
    }

	/// <summary>
	/// The Vector2 components are cast to int, which truncates toward zero: (3.7, -2.5) is stored
	/// as 3 and -2. The floor id goes to state10.
	/// </summary>
	public void UpdatePosition(CategoryType categoryType, int itemNo, int identityNo, Vector2 pos, State05Type state05Type, int floorId) {
		if (this.dbManager == null)
			return;

        string query = " Update Tbl_User_Item set state01 = ?, state02 = ?, state05 = ?, state10 = ? WHERE item_id = ? and category_id = ? and state03 = ?";
		this.dbManager.Execute(query, (int) pos.x, (int) pos.y, (int)state05Type, floorId, itemNo, (int)categoryType, identityNo);
	}
    
    /// <summary>
    /// Position in state01 and state02, remaining time in state07.
    /// </summary>
    public void UpdatePositionAndRestTime(CategoryType categoryType, int itemNo, int identityNo, Vector2 pos, int restTime) {
        if (this.dbManager == null)
            return;

        string query = " Update Tbl_User_Item set state01 = ?, state02 = ?, state07 = ? WHERE item_id = ? and category_id = ? and state03 = ?";
        this.dbManager.Execute(query, (int) pos.x, (int) pos.y, restTime, itemNo, (int)categoryType, identityNo);
    }

    /// <summary>
    /// Stores the full duration in state06 and the time left in state07.
    /// </summary>
    public void UpdateCityRestTime(CategoryType categoryType, int itemNo, int identityNo,int maxTime, int restTime) {
        if (this.dbManager == null)
            return;

        string query = " Update Tbl_User_Item set state06 = ?, state07 = ? WHERE item_id = ? and category_id = ? and state03 = ?";
        this.dbManager.Execute(query, maxTime, restTime, itemNo, (int)categoryType, identityNo);
    }

    /// <summary>
    /// As UpdateCityRestTime, plus the food number in state09.
    /// </summary>
    public void UpdateCityRestTimeAndFoodNo(CategoryType categoryType, int itemNo, int identityNo,int maxTime, int restTime, int createFoodNo) {
        if (this.dbManager == null)
            return;

        string query = " Update Tbl_User_Item set state06 = ?, state07 = ?, state09 = ?  WHERE item_id = ? and category_id = ? and state03 = ?";
        this.dbManager.Execute(query, maxTime, restTime, createFoodNo, itemNo, (int)categoryType, identityNo);
    }

    /// <summary>
    /// The flag is stored as 1 for true and 0 for false in state08.
    /// </summary>
    public void UpdateCityReverce(CategoryType categoryType, int itemNo, int identityNo,bool reverce) {
        if (this.dbManager == null)
            return;

        string query = " Update Tbl_User_Item set state08 = ? WHERE item_id = ? and category_id = ? and state03 = ?";
        this.dbManager.Execute(query, reverce?1:0, itemNo, (int)categoryType, identityNo);
    }

    /// <summary>
    /// Here state05 holds a remaining time, not a State05Type value, since the same column means
    /// different things per caller.
    /// </summary>
    public void UpdateRestTime(CategoryType categoryType, int itemNo, int identityNo,int restTime, UseFlagType useFlagType) {
        if (this.dbManager == null)
            return;
        string query = " Update Tbl_User_Item set state05 = ?, use_flag = ? WHERE item_id = ? and category_id = ? and state03 = ?";
        this.dbManager.Execute(query, restTime, (int)useFlagType, itemNo, (int)categoryType, identityNo);
    }

    /// <summary>
    /// Stores the skill timer in state06, the column matching StateType.SkillTime.
    /// </summary>
    public void UpdateSkillRestTime(CategoryType categoryType, int itemNo, int identityNo,int restTime) {
        if (this.dbManager == null)
            return;
        string query = " Update Tbl_User_Item set state06 = ? WHERE item_id = ? and category_id = ? and state03 = ?";
        this.dbManager.Execute(query, restTime, itemNo, (int)categoryType, identityNo);
    }

    /// <summary>
    /// Sets state07 to 1 for one identified row; nothing here sets it back to 0.
    /// </summary>
    public void UnlockSkill(CategoryType categoryType, int itemNo, int identityNo) {
        if (this.dbManager == null)
            return;
        string query = " Update Tbl_User_Item set state07 = 1 WHERE item_id = ? and category_id = ? and state03 = ?";
        this.dbManager.Execute(query, itemNo, (int)categoryType, identityNo);
    }

    /// <summary>
    /// All rows of a category in item number order; empty list if none.
    /// </summary>
    public List<Tbl_User_Item> GetDataItemList(CategoryType categoryID) {
        if (this.dbManager == null)
            return new List<Tbl_User_Item>();

        string query = " SELECT * FROM Tbl_User_Item WHERE category_id = ? order by item_id asc ";
        List<Tbl_User_Item> items = this.dbManager.Query<Tbl_User_Item>(query, (int)categoryID);
        if (items.Count >= 1) {
            return items;
        }
        return new List<Tbl_User_Item>();
    }

    /// <summary>
    /// Filters by use state as well; the category_id sort key is constant here, so rows end up
    /// ordered by item_id.
    /// </summary>
    public List<Tbl_User_Item> GetDataItemList(CategoryType categoryID, UseFlagType useFlagType) {
        if (this.dbManager == null)
            return new List<Tbl_User_Item>();

        string query = " SELECT * FROM Tbl_User_Item WHERE use_flag = ? and category_id = ? order by category_id asc, item_id asc ";
        List<Tbl_User_Item> items = this.dbManager.Query<Tbl_User_Item>(query, (int)useFlagType, (int)categoryID);
        if (items.Count >= 1) {
            return items;
        }
        return new List<Tbl_User_Item>();
    }

    /// <summary>
    /// Narrows further to one item number; several identities of that item can come back.
    /// </summary>
    public List<Tbl_User_Item> GetDataItemList(CategoryType categoryID, UseFlagType useFlagType, int itemId) {
        if (this.dbManager == null)
            return new List<Tbl_User_Item>();

        string query = " SELECT * FROM Tbl_User_Item WHERE use_flag = ? and category_id = ? and item_id = ? order by category_id asc, item_id asc ";
        List<Tbl_User_Item> items = this.dbManager.Query<Tbl_User_Item>(query, (int)useFlagType, (int)categoryID, itemId);
        if (items.Count >= 1) {
            return items;
        }
        return new List<Tbl_User_Item>();
    }

    /// <summary>
    /// Lowest item number in the filtered list, or -1 when nothing matches.
    /// </summary>
    public int GetDataItemOneId(CategoryType categoryID, UseFlagType useFlagType) {
        List<Tbl_User_Item> items = GetDataItemList(categoryID, useFlagType);
        if (items.Count >= 1) {
            return items[0].item_id;
        }
        return -1;
    }
    /// <summary>
    /// UnityEngine.Random.Range with int bounds excludes the upper bound, so the index runs from 0
    /// to Count - 1.
    /// </summary>
    public int GetDataItemRandomOneId(CategoryType categoryID, UseFlagType useFlagType) {
        List<Tbl_User_Item> items = GetDataItemList(categoryID, useFlagType);
        if (items.Count >= 1) {
            return items[UnityEngine.Random.Range(0, items.Count)].item_id;
        }
        return -1;
    }
    /// <summary>
    /// Unlike the list methods, returns null when nothing matches.
    /// </summary>
    public Tbl_User_Item GetDataItemOne(CategoryType categoryID, UseFlagType useFlagType) {
        List<Tbl_User_Item> items = GetDataItemList(categoryID, useFlagType);
        if (items.Count >= 1) {
            return items[0];
        }
        return null;
    }

    /// <summary>
    /// Exact lookup by category, item number and identity; null on no match is what
    /// UpdateOrInsertDataItem checks for.
    /// </summary>
    public Tbl_User_Item GetDataItemOne(CategoryType categoryType, int itemNo, int identityNo) {
        if (this.dbManager == null)
            return null;

        string query = " SELECT * FROM Tbl_User_Item WHERE category_id = ? and item_id = ? and state03 = ? order by category_id asc, item_id asc ";
        List<Tbl_User_Item> items = this.dbManager.Query<Tbl_User_Item>(query, (int)categoryType, itemNo, identityNo);
        if (items.Count >= 1) {
            return items[0];
        }
        return null;
    }
    
    /// <summary>
    /// Ignores identity and returns the first row found for the item, or null.
    /// </summary>
    public Tbl_User_Item GetDataItemOne(CategoryType categoryType, int catNo) {
        if (this.dbManager == null)
            return null;

        string query = " SELECT * FROM Tbl_User_Item WHERE category_id = ? and item_id = ? order by category_id asc, item_id asc ";
        List<Tbl_User_Item> items = this.dbManager.Query<Tbl_User_Item>(query, (int)categoryType, catNo);
        if (items.Count >= 1) {
            return items[0];
        }
        return null;
    }

    /// <summary>
    /// Returns null without a manager but an empty list when no rows match, so callers need both
    /// checks.
    /// </summary>
    public List<Tbl_User_Item> GetDataItemList(CategoryType categoryType, int catNo)
    {
        if (this.dbManager == null)
            return null;

        string query = " SELECT * FROM Tbl_User_Item WHERE category_id = ? and item_id = ? order by category_id asc, item_id asc ";
        List<Tbl_User_Item> items = this.dbManager.Query<Tbl_User_Item>(query, (int)categoryType, catNo);
        if (items.Count >= 1)
        {
            return items;
        }

        return new List<Tbl_User_Item>();
    }

    /// <summary>
    /// Null without a manager, otherwise a list that may be empty.
    /// </summary>
    public List<Tbl_User_Item> GetEquipAccesoryList()
    {
        if (this.dbManager == null)
            return null;

        // The literals are enum values: category 13 to 15 (Head, Clothes, Face), and -1 is
        // UseFlagType.Get. Renumbering either enum changes which rows match.
        string query = " SELECT * FROM Tbl_User_Item WHERE category_id >= 13 and category_id <= 15 and use_flag = -1 order by category_id asc";
        List<Tbl_User_Item> items = this.dbManager.Query<Tbl_User_Item>(query);
        if (items.Count >= 1)
        {
            return items;
        }

        return new List<Tbl_User_Item>();
    }

    /// <summary>
    /// Removes every owned item row in every category.
    /// </summary>
    public void DeleteUserItem() {
        if (this.dbManager == null)
            return;

        string query = " delete from Tbl_User_Item";
        this.dbManager.Execute (query);
    }
    
    /// <summary>
    /// Game mode 100 is hard-wired for these rows; returns true only when a new row was inserted,
    /// false when an existing one was updated or the manager is missing.
    /// </summary>
    public bool UpdateStageCreate(int stage, int stagestatus) {
        if (this.dbManager == null)
            return false;

        string query = " SELECT * FROM Tbl_Stage where Game_Mode = 100 and Stage_Id = ? ";
        List<Tbl_Stage> results = this.dbManager.Query<Tbl_Stage> (query, stage);
        if (results.Count > 0) 
        {
            query = " Update Tbl_Stage set Stage_Data = ?  Where   Game_Mode = 100 and Stage_Id = ?";
            this.dbManager.Execute (query, stagestatus, stage);
            return false;
        } else 
        {
            query = " INSERT INTO Tbl_Stage VALUES(100, ?, ?);";
            this.dbManager.Execute (query, stage, stagestatus);
        }
        return true;
    }

    /// <summary>
    /// Null when no mode 100 row exists for the stage.
    /// </summary>
    public Tbl_Stage LoadStageCreate(int stage) {
        if (this.dbManager == null)
            return null;

        string query = " SELECT * FROM Tbl_Stage where Game_Mode = 100 and Stage_Id = ? ";
        List<Tbl_Stage> results = this.dbManager.Query<Tbl_Stage> (query, stage);
        if (results.Count > 0) 
        {
            return results[0];
        } else 
        {
            return null;
        }
    }

    /// <summary>
    /// The interior category and a use_flag of 0 are built into the SQL text; floorId is matched
    /// against state01, the column UpdateInteriorData writes the floor into. The result is returned
    /// as the query gives it.
    /// </summary>
    public List<Tbl_User_Item> GetInteriorDataList(int floorId) {
        if (this.dbManager == null) {
            return null;
        }
        string query = " SELECT * FROM Tbl_User_Item WHERE category_id = "+(int)CategoryType.Interior+" and state01 = ? and use_flag = "+0+" order by category_id asc, item_id asc ";
        List<Tbl_User_Item> items = this.dbManager.Query<Tbl_User_Item>(query, floorId);
        return items;
    }

    /// <summary>
    /// Matches only interior rows whose state01 is 0, that is floor 0.
    /// </summary>
    public void UpdateWallData(int itemId, UseFlagType useFlagType) {
         if (this.dbManager == null)
            return ;

        string query = " Update Tbl_User_Item SET use_flag = ? WHERE category_id = "+(int)CategoryType.Interior+" and item_id = ? and state01 = 0;";
        this.dbManager.Execute (query, (int)useFlagType, itemId);
    }

    /// <summary>
    /// floorId goes to state01 and floorIndex, 0 by default, to state02.
    /// </summary>
    public void UpdateInteriorData(int itemId, int identityId, int floorId, UseFlagType useFlagType, int floorIndex = 0) {
        if (this.dbManager == null)
            return ;

        string query = " Update Tbl_User_Item SET use_flag = ? , state01 = ? , state02 = ? WHERE category_id = "+(int)CategoryType.Interior+" and item_id = ? and state03 = ?;";
        this.dbManager.Execute (query, (int)useFlagType, floorId, floorIndex, itemId, identityId);
    }

    /// <summary>
    /// Reads Tbl_Score rows mapped onto Tbl_Event, so event records and score records share one
    /// table.
    /// </summary>
    public List<Tbl_Event> GetEventData() {
        if (this.dbManager == null)
            return new List<Tbl_Event>();

        string query = " SELECT * FROM Tbl_Score ";
        List<Tbl_Event> items = this.dbManager.Query<Tbl_Event>(query);
        if (items.Count >= 1) {
            return items;
        }
        return new List<Tbl_Event>();
    }
    
    /// <summary>
    /// The event id is matched against the Score column. A missing manager gives a fresh Tbl_Event,
    /// but a missing row gives null.
    /// </summary>
    public Tbl_Event GetEventData(int eventId) {
        if (this.dbManager == null)
            return new Tbl_Event();

        string query = " SELECT * FROM Tbl_Score  WHERE Score = ? LIMIT 1; ";
        List<Tbl_Event> items = this.dbManager.Query<Tbl_Event>(query, eventId);

        if (items.Count >= 1) {
            return items[0];
        }
        return null;
    }

    /// <summary>
    /// Null name or country code are replaced with empty strings before writing; the row is chosen
    /// by Score.
    /// </summary>
    public void UpdateEventData(Tbl_Event tblEvent) {
        if (this.dbManager == null)
            return;
       
        if (tblEvent.Name == null) {
            tblEvent.Name = string.Empty;
        }
        if (tblEvent.CountryCode == null) {
            tblEvent.CountryCode = string.Empty;
        }
        string query = " Update Tbl_Score  SET Name = ?  , CountryCode = ?  WHERE Score = ? ;";

        this.dbManager.Execute(query, tblEvent.Name, tblEvent.CountryCode, tblEvent.Score);
    }
    /// <summary>
    /// Only Score is set; Name and CountryCode take the table's column defaults.
    /// </summary>
    public void InsertEventData(int eventId) {
        if (this.dbManager == null)
            return;

        string query = " INSERT INTO Tbl_Score(Score) VALUES(?);";
        this.dbManager.Execute(query, eventId);
    }
     /// <summary>
     /// Writes eventId into Score, count into Name and getInfo into CountryCode.
     /// </summary>
     public void InsertEventData(Tbl_Event tblEvent) {
        if (this.dbManager == null)
            return;

        string query = " INSERT INTO Tbl_Score(Score, Name, CountryCode) VALUES(?,?,?);";
        this.dbManager.Execute(query, tblEvent.eventId, tblEvent.count, tblEvent.getInfo);
    }
    /// <summary>
    /// Empties the whole of Tbl_Score, which also removes every row the event methods read and
    /// write.
    /// </summary>
    public void DeleteScore() {
        if (this.dbManager == null)
            return;

        string query = " delete from Tbl_Score";
        this.dbManager.Execute (query);
    }
}
