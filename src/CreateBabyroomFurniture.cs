/*
 * Builds the baby room's furniture. It first requests the default items in the save data, then
 * clones a base FurnitureManager for each stored BabyroomBuilding item whose use flag is Cage1 or
 * Get. Each clone is placed under the base's parent and given its sprite, identity and stored
 * position; if no master building is found, the clone is destroyed and Create returns null. Init
 * returns the results of Create for BabyroomManager, and currentFurniture ends up as the last
 * clone created.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateBabyroomFurniture : MonoBehaviour {

    // カメラ
    [SerializeField]
    private Camera camera = null;

    /// <summary>
    /// Template that Create clones; Init hides it once cloning is done.
    /// </summary>
    [SerializeField]
    private FurnitureManager buildingBase = null;                           // 施設ベース



    // 現在選択されている家具
    public FurnitureManager currentFurniture;



    /// <summary>
    /// 初期化
    /// </summary>
    public List<FurnitureManager> Init()
    {
        // 家具の追加
        CheckBabyroomFurniture();

        // 生成
        List<FurnitureManager> furnitureManagerList = null;
        // Only items marked Cage1 (placed) or Get get an object; this list is what BabyroomManager
        // searches by item id.
        furnitureManagerList = CreateFurnitureFromCategory(ORMAccess.CategoryType.BabyroomBuilding, ORMAccessMst.BuildingCategory.building);

        // 家具ベース非表示
        ActiveFalse(buildingBase);

        return furnitureManagerList;
    }

    /// <summary>
    /// Babyroomの家具をチェックして無い家具は追加する
    /// </summary>
    private void CheckBabyroomFurniture()
    {
        // Items 1, 2, 3 and 6 are requested with their start positions on every Init; these are
        // the ids that BabyroomManager's ConvertCareType produces.
        SaveData.instance.GetDefaultItem(ORMAccess.CategoryType.BabyroomBuilding, 1, new Vector2(-118, 80), false, false);
        SaveData.instance.GetDefaultItem(ORMAccess.CategoryType.BabyroomBuilding, 2, new Vector2(-79, -20), false, false);
        SaveData.instance.GetDefaultItem(ORMAccess.CategoryType.BabyroomBuilding, 3, new Vector2(-197, 40), false, false);
        SaveData.instance.GetDefaultItem(ORMAccess.CategoryType.BabyroomBuilding, 6, new Vector2(158, 20), false, false);
    }






    /// <summary>
    /// CopyItemを非表示
    /// </summary>
    private void ActiveFalse(FurnitureManager furnitureManager)
    {
        // Returns early for a null or destroyed base, so an unassigned base is simply skipped.
        if (furnitureManager == null
            || furnitureManager.gameObject == null) { return; }

        furnitureManager.gameObject.SetActive(false);
    }






    /// <summary>
    /// カテゴリー別生成
    /// </summary>
    private List<FurnitureManager> CreateFurnitureFromCategory(ORMAccess.CategoryType categoryType, ORMAccessMst.BuildingCategory buildingCategory)
    {
        List<Tbl_User_Item> dataItemList = null;
        dataItemList = SaveData.instance.oRMAccess.GetDataItemList(categoryType);

        List<FurnitureManager> createFurnitureManagerList = new List<FurnitureManager>();
        for (int i = 0, max = dataItemList.Count; i < max; i++)
        {
            if (dataItemList[i] == null) { continue; }
            // Items with other use flags are skipped, and the stored row's state03 becomes the
            // clone's identityNo.
            if (dataItemList[i].use_flag == (int)ORMAccess.UseFlagType.Cage1
                || dataItemList[i].use_flag == (int)ORMAccess.UseFlagType.Get)
            {
                createFurnitureManagerList.Add(Create(buildingCategory, dataItemList[i].item_id, dataItemList[i].state03));
            }
        }
        return createFurnitureManagerList;
    }





    /// <summary>
    /// カテゴリごとにベースのGameObjectを取り出す
    /// </summary>
    private FurnitureManager GetFurnitureManagerBase(ORMAccessMst.BuildingCategory buildingCategory)
    {

        switch (buildingCategory)
        {
            // Only the building category has a base; any other category returns null, so Create
            // makes nothing.
            case ORMAccessMst.BuildingCategory.building:            return buildingBase;
        }

        return null;
    }



    /// <summary>
    /// 最初から持っていた家具アイテムの生成
    /// </summary>
    public FurnitureManager Create(ORMAccessMst.BuildingCategory buildingCategory, int itemNo, int identityNo)
    {
        FurnitureManager copyObject = GetFurnitureManagerBase(buildingCategory);
        if (copyObject == null) { return null; }

        // Clones take the base's parent, scale and rotation, so they sit in the same space as the
        // template.
        FurnitureManager furnitureManager = Instantiate(copyObject);
        furnitureManager.babyRoom = true;
        // The name joins the category, item id and identity; for example, item 6 with identity 0
        // gives building6_0.
        furnitureManager.transform.name = buildingCategory.ToString() + itemNo + "_" + identityNo;
        furnitureManager.transform.parent = copyObject.transform.parent;
        furnitureManager.transform.localScale = copyObject.transform.localScale;
        furnitureManager.transform.localEulerAngles = copyObject.transform.localEulerAngles;
        furnitureManager.SetSprite(buildingCategory, itemNo);
        furnitureManager.gameObject.SetActive(true);

        furnitureManager.identityNo = identityNo;

        SaveData.BuildingItem saveItem = null;
        furnitureManager.SetUseItem(false, null, saveItem);
        furnitureManager.UpdatePositionFromDatabase();
        // Checked after the database position update; a clone with no master building is destroyed
        // and null is returned.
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

        // Left pointing at the last clone made.
        currentFurniture = furnitureManager;
        return furnitureManager;
    }



    private void SetPosition(FurnitureManager copy, Vector3 prevPos, bool buyContinue)
    {
        if (buyContinue)
        {
            // Continued placement goes 40 units times size1 below the previous spot; otherwise the
            // copy lands at the world point of the screen centre with z set to 0.
            copy.transform.localPosition = prevPos + (40f * Vector3.down * copy.size1);
            return;
        }

        Vector3 spawnPos = camera.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
        spawnPos.z = 0;
        copy.transform.position = spawnPos;
    }

}
