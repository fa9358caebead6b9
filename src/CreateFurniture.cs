/*
 * Rebuilds the room's furniture from saved data: Init clears the shared static counts and lists,
 * then for each of four categories clones that category's hidden template once for every item
 * placed in the room and counts it. The counts are static, so CheckLimit and SetLimitLabel answer
 * from whatever Init and later AddFurnitureNum calls have left. AddFurnitureNum keeps the category
 * totals, the per-type maker counts and the maker and building lists in step. The second Create
 * overload makes a piece the player is holding and places it at the screen centre, or just below
 * the previous piece when buying several in a row.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the room's furniture from the user's items by cloning one hidden template per category,
/// and keeps the counts the placement limits are checked against.
/// </summary>
public class CreateFurniture : MonoBehaviour {

    // カメラ
    [SerializeField]
    private Camera camera = null;

    /// <summary>
    /// Each clone takes its parent, scale and rotation from these templates.
    /// </summary>
    [SerializeField]
    private FurnitureManager buildingBase = null;                           // 施設ベース
    [SerializeField]
    private FurnitureManager makerBase = null;                              // メーカーベース
    [SerializeField]
    private FurnitureManager decorationBase = null;                         // 装飾ベース
    [SerializeField]
    private FurnitureManager goodsBase = null;                              // グッズベース

    // 現在選択されている家具
    public FurnitureManager currentFurniture;

    // 部屋にあるメーカー・施設 (RecipeWindow, SelectVegetables, CareSelectWindow look through them)
    public static List<FurnitureManager> makerList = new List<FurnitureManager>();
    /// <summary>
    /// Only the maker and building categories are kept in lists; the others are only counted.
    /// </summary>
    public static List<FurnitureManager> buildingList = new List<FurnitureManager>();

    // メーカーの種類ごとの数: index type - 1 (0 kitchen, 1 planter, 2 advanced)
    public static int[] MakerNum = new int[(int)BuyDiamondWindow.MakerType.Advanced];

    // カテゴリーごとの部屋にある数
    private static int[] furnitureNum = new int[(int)ORMAccessMst.BuildingCategory.max];

    // 床1枚あたりの上限 (interiors have none)
    private static readonly int[] LimitPerFloor = { 10, 3, 20, 0, 15 };
    // メーカーは種類ごとに
    private const int MakerTypeLimitPerFloor = 2;



    /// <summary>
    /// 初期化: every piece placed in the room (use_flag Cage1) is built. Interiors are drawn by
    /// ExtensionManager.
    /// </summary>
    public void Init()
    {
        // Cleared first so that calling Init again does not count the same pieces twice.
        makerList.Clear();
        buildingList.Clear();
        for (int i = 0; i < MakerNum.Length; i++) { MakerNum[i] = 0; }
        for (int i = 0; i < furnitureNum.Length; i++) { furnitureNum[i] = 0; }

        CreateFurnitureFromCategory(ORMAccessMst.BuildingCategory.building);
        CreateFurnitureFromCategory(ORMAccessMst.BuildingCategory.maker);
        CreateFurnitureFromCategory(ORMAccessMst.BuildingCategory.decoration);
        CreateFurnitureFromCategory(ORMAccessMst.BuildingCategory.goods);

        // 家具ベース非表示
        ActiveFalse(buildingBase);
        // The templates are hidden only after every clone has been made from them.
        ActiveFalse(makerBase);
        ActiveFalse(decorationBase);
        ActiveFalse(goodsBase);
    }

    /// <summary>
    /// CopyItemを非表示
    /// </summary>
    private void ActiveFalse(FurnitureManager furnitureManager)
    {
        if (furnitureManager == null
            || furnitureManager.gameObject == null) { return; }

        furnitureManager.gameObject.SetActive(false);
    }

    /// <summary>
    /// カテゴリー別生成
    /// </summary>
    private void CreateFurnitureFromCategory(ORMAccessMst.BuildingCategory buildingCategory)
    {
        List<Tbl_User_Item> dataItemList = SaveData.instance.oRMAccess.GetDataItemList(ToCategoryType(buildingCategory));
        for (int i = 0, max = dataItemList.Count; i < max; i++)
        {
            // Items that are null or not placed in the room (use_flag other than Cage1) are left
            // out.
            if (dataItemList[i] == null || dataItemList[i].use_flag != (int)ORMAccess.UseFlagType.Cage1) { continue; }

            FurnitureManager furnitureManager = Create(buildingCategory, dataItemList[i].item_id, dataItemList[i].state03);
            if (furnitureManager != null)
            {
                // Counted only when Create succeeds, so a piece with no master data never uses up
                // a slot.
                AddFurnitureNum(buildingCategory, 1, furnitureManager);
            }
        }
    }

    /// <summary>
    /// カテゴリごとにベースのGameObjectを取り出す
    /// </summary>
    private FurnitureManager GetFurnitureManagerBase(ORMAccessMst.BuildingCategory buildingCategory)
    {
        switch (buildingCategory)
        {
            case ORMAccessMst.BuildingCategory.building:            return buildingBase;
            case ORMAccessMst.BuildingCategory.maker:               return makerBase;
            case ORMAccessMst.BuildingCategory.decoration:          return decorationBase;
            case ORMAccessMst.BuildingCategory.goods:               return goodsBase;
        }
        // Any category without a template, interiors among them, yields null and makes Create
        // return null.
        return null;
    }

    private static ORMAccess.CategoryType ToCategoryType(ORMAccessMst.BuildingCategory buildingCategory)
    {
        // ORMAccess.CategoryType is two above BuildingCategory (building 0 → Building 2)
        return (ORMAccess.CategoryType)((int)buildingCategory + 2);
    }

    /// <summary>
    /// 部屋に置いてある家具の生成
    /// </summary>
    public FurnitureManager Create(ORMAccessMst.BuildingCategory buildingCategory, int itemNo, int identityNo)
    {
        FurnitureManager copyObject = GetFurnitureManagerBase(buildingCategory);
        if (copyObject == null) { return null; }

        FurnitureManager furnitureManager = Instantiate(copyObject);
        // itemNo 5 with identityNo 12 in the building category gives the name "building5_12".
        furnitureManager.transform.name = buildingCategory.ToString() + itemNo + "_" + identityNo;
        furnitureManager.transform.parent = copyObject.transform.parent;
        furnitureManager.transform.localScale = copyObject.transform.localScale;
        furnitureManager.transform.localEulerAngles = copyObject.transform.localEulerAngles;
        furnitureManager.itemType = ToCategoryType(buildingCategory);
        furnitureManager.posUpdateFlag = true;
        furnitureManager.SetSprite(buildingCategory, itemNo);
        furnitureManager.gameObject.SetActive(true);

        // Set before the position is read from the database and before the tiles are checked.
        furnitureManager.identityNo = identityNo;

        furnitureManager.SetUseItem(false);
        furnitureManager.UpdatePositionFromDatabase();
        // A piece with no master data is destroyed, and the caller gets null.
        if (furnitureManager.mstBuilding == null)
        {
            Destroy(furnitureManager.gameObject);
            return null;
        }
        furnitureManager.InitMeter();

        // SpriteRendererの角度初期化
        furnitureManager.InitSpriteRenderer();

        // マップ上のアイテムの占有タイル情報生成
        furnitureManager.stationaryMove.TileCheck(true);

        // After Init this holds the last piece created, which is from the goods category when any
        // exists.
        currentFurniture = furnitureManager;
        return furnitureManager;
    }

    /// <summary>
    /// ショップで買った家具・箱から出した家具を持った状態で生成する. The piece is placed by
    /// StationaryMove.FinishWork, which then tells the shop item or the box item.
    /// </summary>
    public FurnitureManager Create(ORMAccessMst.BuildingCategory buildingCategory, int itemNo, int identityNo, ShopItem shopItem, BoxItem boxItem, bool buyContinue = false, Vector3 prevPos = default(Vector3))
    {
        FurnitureManager furnitureManager = Create(buildingCategory, itemNo, identityNo);
        if (furnitureManager == null) { return null; }

        // Replaces the position read from the database, so the tiles are checked again below once
        // the piece has moved.
        SetPosition(furnitureManager, prevPos, buyContinue);

        StationaryMove stationaryMove = furnitureManager.stationaryMove;
        stationaryMove.shopItem = shopItem;
        stationaryMove.boxItem = boxItem;
        stationaryMove.TileCheck(true);
        stationaryMove.SetStationary();
        return furnitureManager;
    }

    private void SetPosition(FurnitureManager copy, Vector3 prevPos, bool buyContinue)
    {
        if (buyContinue)
        {
            // With size1 of 2, the new piece lands 80 units below prevPos.
            copy.transform.localPosition = prevPos + (40f * Vector3.down * copy.size1);
            return;
        }

        // Without a camera, the piece keeps the position it got from the database.
        if (camera == null) { return; }
        Vector3 spawnPos = camera.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
        spawnPos.z = 0;
        copy.transform.position = spawnPos;
    }

    /// <summary>
    /// 上限に達しているか. A maker is counted by its type, the other categories as a whole;
    /// each extension floor raises the limit.
    /// </summary>
    public static bool CheckLimit(ORMAccessMst.BuildingCategory buildingCategory, int type)
    {
        int category = (int)buildingCategory;
        // Out-of-range categories, and any category whose per-floor limit is 0, are never at their
        // limit.
        if (category < 0 || category >= furnitureNum.Length || LimitPerFloor[category] <= 0)
        {
            return false;
        }
        // With 2 floors, buildings stop at 10 × 2 = 20.
        if (furnitureNum[category] >= GetLimit(buildingCategory))
        {
            return true;
        }
        // A maker type is capped at 2 per floor, for example 4 with two floors, even when the
        // maker total is still under its own limit; types outside 1 to MakerNum.Length are checked
        // only against the total.
        if (buildingCategory == ORMAccessMst.BuildingCategory.maker && type >= 1 && type <= MakerNum.Length)
        {
            return MakerNum[type - 1] >= MakerTypeLimitPerFloor * GetFloorCount();
        }
        return false;
    }

    private static int GetLimit(ORMAccessMst.BuildingCategory buildingCategory)
    {
        return LimitPerFloor[(int)buildingCategory] * GetFloorCount();
    }

    private static int GetFloorCount()
    {
        // Zero floors, or no SaveData, counts as one floor, so there is always some room.
        int floorCount = SaveData.instance != null ? SaveData.instance.GetExtensionFloorCount() : 0;
        return floorCount > 0 ? floorCount : 1;
    }

    /// <summary>
    /// 部屋の家具の数を増減する (add 1 when a piece is placed, -1 when it goes into the box).
    /// </summary>
    public static void AddFurnitureNum(ORMAccessMst.BuildingCategory buildingCategory, int add, FurnitureManager furnitureManager)
    {
        int category = (int)buildingCategory;
        if (category < 0 || category >= furnitureNum.Length) { return; }

        // Clamped at 0, so removing more pieces than were counted leaves the count at 0.
        furnitureNum[category] = System.Math.Max(furnitureNum[category] + add, 0);

        List<FurnitureManager> list = null;
        if (buildingCategory == ORMAccessMst.BuildingCategory.maker)
        {
            list = makerList;
            // A maker with no master data counts toward the total but toward no type.
            int type = furnitureManager != null && furnitureManager.mstBuilding != null ? furnitureManager.mstBuilding.type : 0;
            if (type >= 1 && type <= MakerNum.Length)
            {
                MakerNum[type - 1] = System.Math.Max(MakerNum[type - 1] + add, 0);
            }
        }
        else if (buildingCategory == ORMAccessMst.BuildingCategory.building)
        {
            list = buildingList;
        }

        // Decorations and goods stop here, since they have no list.
        if (list == null || furnitureManager == null) { return; }
        if (add > 0)
        {
            // Checked first so adding the same piece twice does not put it in the list twice.
            if (!list.Contains(furnitureManager)) { list.Add(furnitureManager); }
        }
        else
        {
            // Any add of 0 or less removes the piece from its list.
            list.Remove(furnitureManager);
        }
    }

    /// <summary>
    /// 所持数／所持上限: label i shows BuildingCategory i as "count/limit" (empty for interiors).
    /// </summary>
    public static void SetLimitLabel(UILabel[] labels)
    {
        if (labels == null) { return; }
        // Only runs as far as the shorter of the two arrays; with 4 buildings on 2 floors, label 0
        // reads "4/20".
        for (int i = 0, max = labels.Length; i < max && i < furnitureNum.Length; i++)
        {
            if (labels[i] == null) { continue; }
            labels[i].text = LimitPerFloor[i] > 0 ? furnitureNum[i] + "/" + GetLimit((ORMAccessMst.BuildingCategory)i) : string.Empty;
        }
    }
}
