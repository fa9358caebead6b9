/*
 * Drives one placed piece of furniture or building in the city view: its sprites and animated
 * prefab, its progress meter and flag, its saved position and mirroring, and what a tap on it
 * does. Setup goes through SetUseItem, which fetches the Tbl_User_Item row and the
 * SaveData.BuildingItem timer record and, unless adding, calls SetMstBuilding for master data.
 * InitMeter and InitSpriteRenderer come after, and InitSpriteRenderer reads mstBuilding without a
 * null check. Each frame Update redraws meter, food, crop, planter and bait visuals from
 * buildingItem's createNo, restTime and maxTime. Taps branch on itemType and use_flag to collect
 * output, open a window or start a new timer, then persist through SaveBuildingItem or ORMAccess.
 * The static touchEventDownFurniture picks the single instance whose meter may show.
 */
using UnityEngine;
using System;
using ObveZa.MonoBehaviour.WWW.Json;


//備え付けアイテム.
public class FurnitureManager : MonoBehaviour ,IKitchen ,IPlanter ,IShorterFurniture
{
    //========================================
    /// 変数:public
    //========================================
    public StationaryMove stationaryMove;
    /// <summary>
    /// Category passed to every ORMAccess and SaveData lookup; together with itemNo and identityNo
    /// it identifies this item's stored rows.
    /// </summary>
    public ORMAccess.CategoryType itemType = ORMAccess.CategoryType.Max;
    /// <summary>
    /// Master id of the item; SetSprite overwrites it, and it also builds the sprite name
    /// "building_" + itemNo and the prefab name "Building_" + itemNo.
    /// </summary>
    public int itemNo = 1;
    /// <summary>
    /// Component on the loaded animated prefab; InitSpriteRenderer destroys the old one and assigns
    /// the new one inside its load callback, so it is null until a load has finished.
    /// </summary>
    public FurnitureAnimation furnitureAnimation;
    /// <summary>
    /// UpdateFlagCollider and Update recompute its enabled state every frame, so setting it from
    /// outside lasts at most one frame.
    /// </summary>
    public BoxCollider boxCollider;
    /// <summary>
    /// Collider on the completion flag; it is enabled only while the flag sprite is active and no
    /// floor or interior selection mode is on.
    /// </summary>
    public BoxCollider flagBoxCollider;
    public bool initFlag = true;
    /// <summary>
    /// Offset of the footprint in tiles, set by SetMstBuilding; its x is negated whenever the item
    /// is mirrored, and UpdatePositionDatabase scales it by 79 and 40 before saving.
    /// </summary>
    public Vector2 sizeOffset = Vector2.zero;

    public UIPanel panel;
    public UISprite itemSprite;

    public bool always = false;

    /// <summary>
    /// UpdatePositionDatabase returns at once unless this is set, so positions are written only for
    /// items that opted in.
    /// </summary>
    public bool posUpdateFlag = false;
    /// <summary>
    /// Tells apart several copies of the same itemType and itemNo in the database and in SaveData.
    /// </summary>
    public int identityNo = 0;
    /// <summary>
    /// Database row of this item: state01 and state02 hold the position, state08 == 1 means
    /// mirrored, state10 is the floor id (0 = none), and use_flag is the placement state that
    /// FurnitureTap branches on.
    /// </summary>
    public Tbl_User_Item userItem;

    /// <summary>
    /// The furniture last pressed. UpdateMeter hides the meter of every other instance, so at most
    /// one non-baby-room meter is visible; it is cleared after eventTime seconds of display outside
    /// the tutorial.
    /// </summary>
    public static FurnitureManager touchEventDownFurniture = null;

    /// <summary>
    /// Read-only view of userItem; SetUseItem is what fills it.
    /// </summary>
    public Tbl_User_Item UserItem
    {
        get { return userItem; }
    }

    /// <summary>
    /// Unity layer indices that SetMstBuilding puts on the StationaryMove rigidbody's GameObject,
    /// picked from the master's bottom and entry columns.
    /// </summary>
    public enum Layer
    {
        Building        = 11,
        BuildingAnimal  = 12,
        Animal          = 13,
        BuildingPileUp  = 16,
    }

    /// <summary>
    /// Footprint sizes from mstBuilding.size1 and size2; the interior category without a master row
    /// uses 2 by 2, and anything else keeps its current values.
    /// </summary>
    public float size1 = 1f;
    public float size2 = 1f;

    public bool colliderSizeAuto = false;

    /// <summary>
    /// Prefixes for Resources and bundle paths; BuildingSpritePath also serves food and crop
    /// sprites, and FlagSpritePath is the folder of the flag sprite loader.
    /// </summary>
    const string BuildingSpritePath = "Sprite/Building/";
    const string AnimationSpritePath = "Sprite/Animation/";
    const string FlagSpritePath = "Sprite/Flag/";

    //========================================
    /// 変数:private
    //========================================
    private CatManager careCat;

    /// <summary>
    /// Material given to every sprite renderer of the loaded building and planter prefabs.
    /// </summary>
    [SerializeField]
    private Material defaultSpriteMaterial;

    /// <summary>
    /// Copied once in Start from PostManager.VisitMode; while true it hides the meter and flag and
    /// makes FurnitureTap and TapCrop do nothing after the tap animation and sound.
    /// </summary>
    private bool visitMode = false;
    /// <summary>
    /// With rotValue, read only by UpdateRotate and written only by SetRotate.
    /// </summary>
    [SerializeField]
    private bool rotFlag = false;
    [SerializeField]
    private float rotValue = 0;

    /// <summary>
    /// Parent that mirroring flips and that loaded prefabs attach to; where it is null, the prefabs
    /// attach to this transform and mirroring does nothing.
    /// </summary>
    public GameObject animationParent;
    /// <summary>
    /// Static sprite shown until an animated prefab replaces it; InitSpriteRenderer hides it once
    /// furnitureAnimation exists.
    /// </summary>
    public SpriteRenderer spriteRenderer;
    /// <summary>
    /// Renderer whose sprite FurnitureTap switches to the "Sprite/Animation/" version of the
    /// building sprite when a placement is completed.
    /// </summary>
    [SerializeField]
    private SpriteRenderer treeAnimationRenderer;
    /// <summary>
    /// Flag above the item. UpdateMeter, UpdateFood, UpdateCrop, UpdateBabyroomMeter and
    /// UpdateFlagCollider all set its visibility each frame, in the order Update calls them.
    /// </summary>
    public SpriteRenderer flagSpriteRenderer;
    /// <summary>
    /// Dish sprite for Maker items, shown by UpdateFood only when a dish has finished.
    /// </summary>
    public SpriteRenderer foodSpriteRenderer;

    /// <summary>
    /// Category set by SetSprite; it picks the master row in SetMstBuilding, the flag name in
    /// SetFlagSprite and the cool-time display in UpdateMeter.
    /// </summary>
    public ORMAccessMst.BuildingCategory buildingCategory = ORMAccessMst.BuildingCategory.none;

    /// <summary>
    /// While true, SetSprite and SetFlagSprite leave the current sprites in place.
    /// </summary>
    public bool notChangeSprite = false;
    public bool parentActive = false;


    /// <summary>
    /// Set when a placement is completed in FurnitureTap; while true UpdateMeter hides the meter,
    /// until AnimationEnd clears it.
    /// </summary>
    private bool completedAnime = false;

    /// <summary>
    /// Timer record of the current job: createNo is what is being made or which cat is cared for (0
    /// = idle), restTime the seconds left, maxTime the full length, and catIdentityNo an extra
    /// identifier. This class reads restTime and only sets it when a job starts, ends or is
    /// shortened.
    /// </summary>
    public SaveData.BuildingItem buildingItem = null;

    public SaveData.BuildingItem BuildingItem
    {
        get { return buildingItem; }
    }
    /// <summary>
    /// Container that InitMeter reparents meterObject into.
    /// </summary>
    [SerializeField]
    private GameObject sendMeterObject;
    [SerializeField]
    private GameObject shorteningButton;
    /// <summary>
    /// Progress meter; its position is rebuilt every frame from defaultMeterPos plus this item's
    /// local position.
    /// </summary>
    public GameObject meterObject = null;
    /// <summary>
    /// Shown beside the meter for the building category while no job runs, that is during
    /// cool-down.
    /// </summary>
    [SerializeField]
    private GameObject coolTimeObject;
    /// <summary>
    /// Finger hint shown only at the SkipCare and SkipPlant tutorial steps while the meter is up.
    /// </summary>
    [SerializeField]
    private GameObject tutorialFinger;
    /// <summary>
    /// Filled to the share of maxTime already passed.
    /// </summary>
    [SerializeField]
    private UISprite meterFrontSprite;
    /// <summary>
    /// Shows restTime as hours, minutes and seconds.
    /// </summary>
    [SerializeField]
    private UILabel timeLabel;

    /// <summary>
    /// Icon of what is being produced, named "type_" plus an item sprite name.
    /// </summary>
    [SerializeField]
    private UISprite meterIconSprite;

    /// <summary>
    /// Master row found by SetMstBuilding; many paths read it without a null check, so
    /// SetMstBuilding must have run before taps or InitSpriteRenderer.
    /// </summary>
    [HideInInspector]
    public Mst_Building mstBuilding;

    public Mst_Building MstBuilding
    {
        get { return mstBuilding; }
    }

    /// <summary>
    /// Meter offset captured in InitMeter before reparenting; UpdateMeter adds the item position to
    /// it.
    /// </summary>
    private Vector3 defaultMeterPos;

    /// <summary>
    /// Set only by InitMeter; until then UpdateMeter does nothing for non-baby-room items.
    /// </summary>
    private bool meter = false;

    /// <summary>
    /// Seconds the meter has been visible since the last touch; reset to 0 whenever this is not the
    /// touched furniture.
    /// </summary>
    private float eventCount = 0;
    /// <summary>
    /// After this many seconds of meter display the touch is dropped and the meter hides on the
    /// next frame.
    /// </summary>
    private const float eventTime = 5f;

    /// <summary>
    /// Marks a baby-room item; the meter and bait then follow SaveData.instance.data.babyCareType
    /// and babyRestTime instead of buildingItem.
    /// </summary>
    public bool babyRoom = false;

    /// <summary>
    /// Marks a field plot; UpdateCrop and TouchEventMove return at once unless it is set.
    /// </summary>
    [SerializeField]
    private bool crop = false;
    /// <summary>
    /// Sprite of an empty plot, used when createNo is 0 and as the interior fallback in
    /// GetSpriteName.
    /// </summary>
    private const string CropSpriteName = "field_1";

    /// <summary>
    /// Shown while the crop's flag is shown, that is when a planted crop is ready.
    /// </summary>
    [SerializeField]
    private GameObject cropEffectObject;
    private bool nowHarvest;

    /// <summary>
    /// Instance of the "Planter_" prefab created by CreatePlantObject and destroyed when the crop
    /// is harvested in TapCrop.
    /// </summary>
    private GameObject planterObject;
    /// <summary>
    /// Animator of the planter; UpdatePlanter holds its "run" state at points that match the growth
    /// progress.
    /// </summary>
    private Animator planterAnimator;
    /// <summary>
    /// Every renderer under the planter, inactive ones included; their sorting order follows the
    /// furniture each frame.
    /// </summary>
    private SpriteRenderer[] planterSpriteRenderers;
    /// <summary>
    /// Child renderer named "food" found in the loaded prefab of category 0, type 3 masters;
    /// UpdateBait returns at once while it is null.
    /// </summary>
    private SpriteRenderer baitSpriteRenderer;

    /// <summary>
    /// Camera this item is drawn with; GetWorldPosFromTargetCamera maps from it into targetCamera.
    /// </summary>
    [SerializeField]
    private Camera myCamera;
    [SerializeField]
    private Camera targetCamera;


    /// <summary>
    /// Created on first use by CreatePlantObject and reused afterwards.
    /// </summary>
    private AssetResourcesLoader<GameObject> plantLoader;
    /// <summary>
    /// Animator of the loaded building prefab; it stays null until the load callback runs, which is
    /// why every Play call checks it.
    /// </summary>
    private Animator buildingAnimator;


    /// <summary>
    /// Local position with z, unlike the Vector2 that UpdatePositionDatabase builds from it.
    /// </summary>
    public Vector3 LocalPos
    {
        get { return transform.localPosition; }
    }

    /// <summary>
    /// visitMode is read only here, so a change of PostManager.VisitMode later on does not reach
    /// this instance.
    /// </summary>
    void Start() {
        visitMode = PostManager.VisitMode;
    }

    protected void Init()
    {
    }

    /// <summary>
    /// Restores mirroring and position from userItem and, when no floor is stored yet, works out
    /// and saves one. Does nothing while userItem is null.
    /// </summary>
    public void UpdatePositionFromDatabase() {
        if (userItem != null) {
            // Negates the current scales rather than setting them, so the result depends on the
            // orientation beforehand: an unmirrored object becomes mirrored, and calling this
            // twice flips it back.
            if (userItem.state08 == 1) {
                Vector3 newScale = Vector3.zero;

                sizeOffset.x = -sizeOffset.x;


                if (animationParent != null) {
                    newScale = animationParent.transform.localScale;
                    newScale.x = -newScale.x;
                    animationParent.transform.localScale = newScale;
                }

                if (stationaryMove != null && stationaryMove.editPolygonColliderCity != null) {
                    newScale = stationaryMove.editPolygonColliderCity.transform.localScale;
                    newScale.x = -newScale.x;
                    stationaryMove.editPolygonColliderCity.transform.localScale = newScale;
                }
            }

            // Keeps the current z so the depth order set elsewhere is not lost.
            transform.localPosition = new Vector3(userItem.state01, userItem.state02, transform.localPosition.z);

            // The floor is computed only outside visit mode and only when state10 is still 0.
            if (!PostManager.VisitMode && userItem.state10 == 0) {
                int floorId = 0;

                if (ExtensionManager.Instance != null && ExtensionManager.Instance.floorManagers != null) {
                    FloorManager[] fManagers = ExtensionManager.Instance.floorManagers;
                    // Half-height 240 and half-width 474: each floor is tested as a rhombus with
                    // corners left, top, right and bottom of its local position.
                    Vector3 h = new Vector3(0f, 240f * 1f, 0f);
                    Vector3 w = new Vector3(474f, 0f, 0f);

                    for (int i = 0, im = fManagers.Length; i < im; i++) {
                        Vector3 pos = fManagers[i].transform.localPosition;

                        // The first floor whose rhombus holds the item wins; if none does, floorId
                        // stays 0 and 0 is written.
                        if (ExtensionManager.HittestPointPolygon(pos - w, pos + h, pos + w, pos - h, transform.localPosition)) {
                            floorId = fManagers[i].floorId;
                            break;
                        }
                    }

                    // The database is written first and the in-memory row second, so both hold the
                    // same floor id.
                    SaveData.instance.oRMAccess.UpdateDataState10(itemType, itemNo, identityNo, floorId);
                    userItem.state10 = floorId;
                }
            }
        }
    }

    /// <summary>
    /// The visual updates run before the collider gating; UpdateFlagCollider must come after
    /// UpdateMeter and UpdateCrop, which set the flag's visibility it copies.
    /// </summary>
    void Update() {
        UpdateMeter();
        UpdateFood();
        UpdateCrop();
        UpdatePlanter();
        UpdateBait();

        UpdateFlagCollider();

        if (flagBoxCollider != null) {
            // ANDed with the value UpdateFlagCollider just set, so the flag can be tapped only
            // while it is visible and no interior or floor selection is active.
            flagBoxCollider.enabled = flagBoxCollider.enabled && !ExtensionManager.SelectInterior && !ExtensionManager.IsRemoveFloorInterior && !AlbumManager.IsSelectingFloor;
        }

        if (boxCollider != null) {
            // The main collider is also turned off in PostManager.VoteMode, unlike the flag
            // collider.
            boxCollider.enabled = !ExtensionManager.SelectInterior && !ExtensionManager.IsRemoveFloorInterior && !AlbumManager.IsSelectingFloor && !PostManager.VoteMode;
        }
    }


    private void UpdateFlagCollider() {
        // In visit mode the flag is forced hidden every frame, whatever the other updates did
        // before.
        if (visitMode && flagSpriteRenderer != null) {
            flagSpriteRenderer.gameObject.SetActive(false);
        }

        if (flagBoxCollider != null && flagSpriteRenderer != null) {
            flagBoxCollider.enabled = flagSpriteRenderer.gameObject.activeSelf;
        }
    }

    public void ChangeSprite(int itemNo)
    {
    }

    //相対座標→絶対座標に変換
   public void UpdatePositionDatabase() {
        // Saves the position, use flag and floor id, but only when posUpdateFlag is set and
        // VisitManager.VisitMode is off.
        if (!posUpdateFlag || VisitManager.VisitMode) {
            return;
        }

        // The stored point is the transform position moved by sizeOffset in units of 79 by 40; for
        // size 3 by 1 the offset (0.5, 0.5) gives x − 39.5 and y − 20.
        Vector2 pos = transform.localPosition;
        pos.x -= 79f * sizeOffset.x;
        pos.y -= 40f * sizeOffset.y;

        int floorId = 0;

        if (ExtensionManager.Instance != null && ExtensionManager.Instance.floorManagers != null) {
            FloorManager[] fManagers = ExtensionManager.Instance.floorManagers;
            Vector3 h = new Vector3(0f, 240f * 1f, 0f);
            Vector3 w = new Vector3(474f, 0f, 0f);

            // The floor test uses the unshifted transform position with the same 474 by 240
            // rhombus as UpdatePositionFromDatabase.
            for (int i = 0, im = fManagers.Length; i < im; i++) {
                Vector3 floorPos = fManagers[i].transform.localPosition;

                if (ExtensionManager.HittestPointPolygon(floorPos - w, floorPos + h, floorPos + w, floorPos - h, transform.localPosition)) {
                    floorId = fManagers[i].floorId;
                    break;
                }
            }
        }

        // Only state10 is updated in memory here; the state05 use flag and the position go to the
        // database through UpdatePosition.
        userItem.state10 = floorId;

        SaveData.instance.oRMAccess.UpdatePosition(itemType, itemNo, identityNo, pos, ORMAccess.State05Type.Use, floorId);
    }

    /// <summary>
    /// Each call adds rotValue degrees about z while rotFlag is set.
    /// </summary>
    void UpdateRotate()
    {
        if (!rotFlag) return;
        this.gameObject.transform.localEulerAngles += Vector3.forward * rotValue;
    }
    public void SetRotate(bool rotFlag ,float rotValue)
    {
        this.rotFlag = rotFlag;
        this.rotValue = rotValue;
    }
    /// <summary>
    /// itemNo is stored even when there is no spriteRenderer; the category and sprite are only
    /// updated when one exists.
    /// </summary>
    public void SetSprite(ORMAccessMst.BuildingCategory buildingCategory,int itemNo)
    {
        this.itemNo = itemNo;

        if (spriteRenderer == null) return;
        this.buildingCategory = buildingCategory;

        if (!notChangeSprite) {
            // Loads synchronously from Resources, e.g. itemNo 5 gives
            // "Sprite/Building/building_5"; the category does not change the name.
            spriteRenderer.sprite = (Sprite)Resources.Load(GetBuildingSpriteName(buildingCategory, itemNo, true), typeof(Sprite));
        }
    }


    //--------------------------------------------------
    //--------------------------------------------------
    //--------------------------------------------------
    // utility


    public string GetSpriteName(bool spriteRenderer) {
        // With a master row, the name comes from its category and id; without one, only the
        // interior category gets a name, the empty-field sprite, and every other case gives an
        // empty string.
        if (mstBuilding != null) {
            return GetBuildingSpriteName(mstBuilding, spriteRenderer);
        }

        if (buildingCategory == ORMAccessMst.BuildingCategory.interior) {
            // true gives the path "Sprite/Building/field_1"; false gives the icon name
            // "shop_icon_field_1".
            return (spriteRenderer ? BuildingSpritePath : "shop_icon_") + CropSpriteName;
        }

        return string.Empty;
    }

    public static string GetBuildingSpriteName(Mst_Building mstBuilding, bool spriteRenderer) {
        if (mstBuilding == null) {
            return string.Empty;
        }

        return GetBuildingSpriteName((ORMAccessMst.BuildingCategory)mstBuilding.category, mstBuilding.id, spriteRenderer);
    }

    /// <summary>
    /// The name depends only on itemNo: 12 gives "Sprite/Building/building_12",
    /// "Sprite/Animation/building_12" with animation, and plain "building_12" when spriteRenderer
    /// is false.
    /// </summary>
    public static string GetBuildingSpriteName(ORMAccessMst.BuildingCategory buildingCategory, int itemNo, bool spriteRenderer, bool animation = false) {
        string spriteName = "building_" + itemNo;

        return (spriteRenderer ? (animation ? AnimationSpritePath : BuildingSpritePath) : string.Empty) + spriteName;
    }

    public static string GetItemSpriteName(Mst_Item mstItem, bool spriteRenderer) {
        if (mstItem == null) {
            return string.Empty;
        }

        return GetItemSpriteName((ORMAccessMst.MstItemCategory)mstItem.category, mstItem.item_id, spriteRenderer);
    }

    /// <summary>
    /// The enum name plus the id, e.g. food and 3 give "food_3", with "Sprite/Building/" in front
    /// when spriteRenderer is true.
    /// </summary>
    public static string GetItemSpriteName(ORMAccessMst.MstItemCategory mstItemCategory, int itemNo, bool spriteRenderer) {
        string spriteName = mstItemCategory.ToString() + "_" + itemNo;

        return (spriteRenderer ? BuildingSpritePath : string.Empty) + spriteName;
    }

    /// <summary>
    /// Chooses the flag name and loads it through spriteLoader. With building true the name is
    /// "flag_completion"; otherwise it starts as "flag_" plus the category read as a
    /// BuildingCreateCategory.
    /// </summary>
    private void SetFlagSprite(bool building) {
        if (flagSpriteRenderer == null || notChangeSprite) {
            return;
        }

        string spriteName = string.Empty;
        if (building) {
            spriteName = "flag_completion";
        } else {
            ORMAccessMst.BuildingCreateCategory buildingCreateCategory = (ORMAccessMst.BuildingCreateCategory)buildingCategory;

            spriteName = "flag_" + buildingCreateCategory.ToString();

            // For any create category other than 0 and none, the name is switched to the produced
            // item: createNo for Maker items, itemNo for the rest.
            if ((int)buildingCreateCategory != 0 && buildingCreateCategory != ORMAccessMst.BuildingCreateCategory.none) {
                if (itemType == ORMAccess.CategoryType.Maker) {
                    spriteName = "flag_item_" + buildingItem.createNo;
                } else {
                    spriteName = "flag_item_" + itemNo;
                }
            }
        }

        // UpdateMeter calls this every frame, so the load runs only when the name differs. Nothing
        // happens until InitSpriteRenderer has created spriteLoader or while it is still loading.
        if (flagSpriteRenderer.sprite == null || flagSpriteRenderer.sprite.name != spriteName) {
            if (spriteLoader != null && !spriteLoader.IsLoading) {
                spriteLoader.Load(spriteName, (r) => {
                    flagSpriteRenderer.sprite = r;
                }, 1);
            }
        }
    }

    //--------------------------------------------------

    public void InitMeter() {
        // Needs both meter objects; without them meter stays false and UpdateMeter returns early.
        if (sendMeterObject == null || meterObject == null) {
            return;
        }

        // The parent offset is folded in before the move, so UpdateMeter can place the meter under
        // sendMeterObject at this offset plus the item position.
        defaultMeterPos = meterObject.transform.localPosition + meterObject.transform.parent.localPosition;
        if (meterObject.transform.parent != sendMeterObject) {
            meterObject.transform.SetParent(sendMeterObject.transform);
        }
        meter = true;
        // Draws the meter at once instead of waiting for the next Update.
        UpdateMeter();
    }

    /// <summary>
    /// Given rows are used as they are; otherwise userItem and buildingItem are looked up by
    /// itemType, itemNo and identityNo. With addBuildingItem true a new timer record is first built
    /// from userItem's item_id and state columns, and SetMstBuilding is not called.
    /// </summary>
    public void SetUseItem(bool addBuildingItem, Tbl_User_Item friendUserItem = null, SaveData.BuildingItem friendBuildingItem = null) {
        if (friendUserItem == null) {
            userItem = SaveData.instance.oRMAccess.GetDataItemOne(itemType, itemNo, identityNo);
        } else {
            userItem = friendUserItem;
        }

        if (userItem != null && addBuildingItem) {
            SaveData.instance.AddBuildingItem(itemType, userItem.item_id, userItem.state03, userItem.state07, userItem.state09, userItem.state06);
        }

        if (friendBuildingItem == null) {
            buildingItem = SaveData.instance.GetBuildingItem(itemType, itemNo, identityNo);

        } else {
            buildingItem = friendBuildingItem;
        }

        if (!addBuildingItem) {
            SetMstBuilding();
        }
    }

    /// <summary>
    /// Pulls the master row for buildingCategory and itemNo, then sets the physics layer,
    /// footprint, tile grid and sizeOffset from it.
    /// </summary>
    public void SetMstBuilding() {
        mstBuilding = SaveData.instance.GetMstBuilding(buildingCategory, itemNo);

        if (mstBuilding != null && stationaryMove != null) {
            if (stationaryMove.rigidbody != null) {
                // bottom == 1 puts the rigidbody on BuildingPileUp (16), otherwise entry == 0
                // gives Building (11) and any other entry BuildingAnimal (12).
                if (mstBuilding.bottom == 1) {
                    stationaryMove.rigidbody.gameObject.layer = (int)FurnitureManager.Layer.BuildingPileUp;

                } else if (mstBuilding.entry == 0) {
                    stationaryMove.rigidbody.gameObject.layer = (int)FurnitureManager.Layer.Building;

                } else {
                    stationaryMove.rigidbody.gameObject.layer = (int)FurnitureManager.Layer.BuildingAnimal;
                }
            }


            stationaryMove.bottom = mstBuilding.bottom != 0;

            this.size1 = mstBuilding.size1;
            this.size2 = mstBuilding.size2;

            if (stationaryMove.boxCollider != null) {
                stationaryMove.boxCollider.enabled = true;
            }

        } else if (buildingCategory == ORMAccessMst.BuildingCategory.interior) {
            this.size1 = 2;
            this.size2 = 2;
        }


        // The edit collider and the tiles get the same size1 by size2 footprint, so both match the
        // sizeOffset below.
        if (stationaryMove != null) {
            if (stationaryMove.editPolygonColliderCity != null) {
                stationaryMove.editPolygonColliderCity.Set(new Vector3(size1, size2));
            }
            stationaryMove.InitTile(size1, size2);
        }

        // For 2 by 2 this gives (0, 0.5), for 3 by 1 (0.5, 0.5) and for 1 by 1 (0, 0). It is
        // computed from scratch, so an earlier mirror's negated x is set back to the unmirrored
        // sign.
        sizeOffset = new Vector2((size1 - size2) * 0.25f, (size1 + size2 - 2f) * 0.25f);
    }

    private void UpdateMeter() {
        // Baby-room items skip the timer meter entirely and only drive their flag.
        if (babyRoom) {
            UpdateBabyroomMeter();
            return;
        }

        if (!meter) {
            return;
        }

        // Follows the item, since the meter now lives under sendMeterObject and not under this
        // object.
        meterObject.transform.localPosition = defaultMeterPos + gameObject.transform.localPosition;

        if (buildingItem != null) {
            float restTime = buildingItem.restTime;

            // maxTime is filled in on first need for Building items: create_time while a job runs,
            // cool_time when createNo is 0.
            if (restTime > 0 && buildingItem.maxTime <= 0 && itemType == ORMAccess.CategoryType.Building && mstBuilding != null) {
                if (buildingItem.createNo > 0) {
                    buildingItem.maxTime = mstBuilding.create_time;

                } else {
                    buildingItem.maxTime = mstBuilding.cool_time;
                }
            }
            if (buildingItem.maxTime > 0) {
                // maxTime 600 with restTime 150 fills 0.75.
                meterFrontSprite.fillAmount = 1 - (restTime / buildingItem.maxTime);
                // restTime 3725 shows "01:02:05"; hours are taken modulo 60, so 61 hours shows
                // "01".
                timeLabel.text = ((int)(restTime / 3600) % 60).ToString("00") + ":" + ((int)(restTime / 60) % 60).ToString("00") + ":" + ((int)restTime % 60).ToString("00");
            }
            // Outside the tutorial the meter shows while time remains. In the tutorial a building
            // category item that is only cooling down gets no meter.
            if (!CityTutorial.Tutorial) {
                meterObject.SetActive(restTime > 0);
                if (coolTimeObject != null) {
                    coolTimeObject.SetActive((int)buildingCategory == (int)ORMAccessMst.BuildingCategory.building && buildingItem != null && buildingItem.createNo == 0);
                }
            } else {
                if ((int)buildingCategory == (int)ORMAccessMst.BuildingCategory.building && buildingItem != null && buildingItem.createNo == 0) {
                    meterObject.SetActive(false);
                } else {
                    meterObject.SetActive(restTime > 0);
                    if (coolTimeObject != null) {
                        coolTimeObject.SetActive((int)buildingCategory == (int)ORMAccessMst.BuildingCategory.building && buildingItem != null && buildingItem.createNo == 0);
                    }
                }
            }

            if (stationaryMove != null && furnitureAnimation != null) {
                // true once time has run out on an item whose use_flag is past Disposition.
                furnitureAnimation.SetMaxTimeObject((restTime <= 0) && userItem != null && (userItem.use_flag != (int)ORMAccess.UseFlagType.Disposition));
            }

            if (flagSpriteRenderer != null) {
                // The flag appears when the timer is done and a job is set; with use_flag
                // Disposition it shows "flag_completion", else the produced item's flag.
                flagSpriteRenderer.gameObject.SetActive(restTime <= 0 && buildingItem.createNo > 0);

                if (flagSpriteRenderer.gameObject.activeInHierarchy) {
                        SetFlagSprite(userItem != null && userItem.use_flag == (int)ORMAccess.UseFlagType.Disposition);
                }
            }

            //作成中の処理を戻す
            if (buildingItem.restTime <= 0 && buildingItem.createNo == 0) {
                // Food and Cooltime animators are sent back to "stop"; the state check keeps the
                // clip from restarting every frame.
                if (mstBuilding.anim_type == (int)Mst_Building.AnimType.Food || mstBuilding.anim_type == (int)Mst_Building.AnimType.Cooltime) {
                    if (buildingAnimator != null) {
                        string animStateName = "stop";
                        if (!buildingAnimator.GetCurrentAnimatorStateInfo(0).IsName(animStateName)) {
                            buildingAnimator.Play(animStateName);
                        }
                    }
                }
            }
        }

        // These hides come after the shows above, so in the same frame they win: no row, use_flag
        // None or visit mode means no meter and no flag.
        if (userItem == null || userItem.use_flag == (int)ORMAccess.UseFlagType.None || visitMode) {
            meterObject.SetActive(false);
            if (flagSpriteRenderer != null) {
                flagSpriteRenderer.gameObject.SetActive(false);
            }
        }
        if (completedAnime) {
            meterObject.SetActive(false);
        }

        // Only the touched furniture keeps its meter; the others also reset their display timer.
        if (touchEventDownFurniture != this) {
            meterObject.SetActive(false);
            eventCount = 0;
        }

        if (meterIconSprite != null) {

            if (meterObject.activeSelf) {
                ORMAccessMst.MstItemCategory category = ORMAccessMst.MstItemCategory.None;

                if (buildingItem != null) {
                    category = SaveData.instance.GetMstItemCategory(buildingItem.categoryType);
                }

                meterIconSprite.gameObject.SetActive(category != ORMAccessMst.MstItemCategory.None);

                if (meterIconSprite.gameObject.activeSelf) {
                    // Plant jobs show itemNo; other categories show createNo, and food maps
                    // createNo through its master to item_id, e.g. "type_food_3".
                    int itemId = buildingItem.itemNo;

                    switch (category) {
                        case ORMAccessMst.MstItemCategory.plant:
                            break;

                        default:
                                itemId = buildingItem.createNo;

                                if (category == ORMAccessMst.MstItemCategory.food) {
                                    Mst_Item mstItem = SaveData.instance.GetMstItem(buildingItem.createNo);
                                    if (mstItem != null) {
                                        itemId = mstItem.item_id;
                                    }
                                }
                            break;
                    }

                    meterIconSprite.spriteName = "type_" + GetItemSpriteName(category, itemId, false);
                }

                // Counted only while the meter is visible. After eventTime (5 s) outside the
                // tutorial the touch is cleared, and the check above hides the meter on the next
                // frame.
                eventCount += Time.deltaTime;
                if (eventCount >= eventTime && !CityTutorial.Tutorial) {
                    touchEventDownFurniture = null;
                }

            } else {
                meterIconSprite.gameObject.SetActive(false);
            }
        }

        if (tutorialFinger != null) {
            // The hint appears only while the meter shows during the tutorial steps SkipCare or
            // SkipPlant.
            if (meterObject.activeSelf && CityTutorial.Tutorial && (SaveData.instance.data.tutorial == (int)CityTutorial.Place.SkipCare || SaveData.instance.data.tutorial == (int)CityTutorial.Place.SkipPlant)) {
                tutorialFinger.SetActive(true);
            } else {
                tutorialFinger.SetActive(false);
            }
        }
    }

    private void UpdateBabyroomMeter() {
        // The flag shows only when a baby care is running, its type equals this item's item_id,
        // and babyRestTime has reached 0. userItem must not be null here.
        if (BabyroomManager.CurrentBabyCare == null || SaveData.instance.data.babyCareType != userItem.item_id) {
            if (flagSpriteRenderer != null) {
                flagSpriteRenderer.gameObject.SetActive(false);
            }
            return;
        }

        if (flagSpriteRenderer != null) {
            flagSpriteRenderer.gameObject.SetActive(SaveData.instance.data.babyRestTime <= 0);
        }
    }

    /// <summary>
    /// Lets UpdateMeter show the meter again after a completed placement.
    /// </summary>
    public void AnimationEnd()
    {
        completedAnime = false;
    }

    /// <summary>
    /// Returns true when the tutorial blocks interaction with this item. Outside the tutorial it
    /// returns false. In the tutorial it blocks items with no master row, decoration and goods,
    /// buildings other than type 1 at the FinishCare step, and makers of type 2 or 1 outside their
    /// steps (CollectPansy or TapPlanter, and TapKitchen).
    /// </summary>
    private bool CheckTutorial() {
        if (CityTutorial.Tutorial) {
            if (mstBuilding == null) {
                return true;
            }

            switch (((ORMAccessMst.BuildingCategory)mstBuilding.category)) {
                case ORMAccessMst.BuildingCategory.decoration:
                case ORMAccessMst.BuildingCategory.goods:
                    return true;

                case ORMAccessMst.BuildingCategory.building:
                    if (mstBuilding.type != 1 || SaveData.instance.data.tutorial != (int)CityTutorial.Place.FinishCare) {
                        return true;
                    }
                    break;

                case ORMAccessMst.BuildingCategory.maker:
                    if (mstBuilding.type == 2) {
                        if (SaveData.instance.data.tutorial != (int)CityTutorial.Place.CollectPansy &&
                            SaveData.instance.data.tutorial != (int)CityTutorial.Place.TapPlanter) {
                            return true;
                        }
                    } else if (mstBuilding.type == 1) {
                        if (SaveData.instance.data.tutorial != (int)CityTutorial.Place.TapKitchen) {
                            return true;
                        }
                    }
                    break;
            }
        }
        return false;
    }

    // 家具がタップされた時の処理
    public void FurnitureTap()
    {
        // The tap animation and the sound run before any guard, so they also play in visit mode or
        // when the tutorial blocks the tap.
        if (buildingAnimator != null) {
            if (mstBuilding.anim_type == (int)Mst_Building.AnimType.Tap) {
                buildingAnimator.Play("tap");
            }
        }

        PlaySound();

        if (visitMode) {
            return;
        }

        if (userItem == null) {
            return;
        }

        // The guards run in order: visit mode, no row, tutorial, an item being moved or the
        // feather toy in use, then decoration, which only gets the sound.
        if (CheckTutorial()) {
            return;
        }

        if (StationaryMove.NowStationaryMove != null || (FeatherToyManager.IsUse)) {
            return;
        }

        if (itemType == ORMAccess.CategoryType.Decoration) {
            return;
        }

        //調理
        if (itemType == ORMAccess.CategoryType.Maker) {
            // Type 1 makers: a finished dish (createNo > 0, restTime <= 0) is collected; a dish
            // still cooking does nothing; with no dish the recipe window opens, but only if the
            // cage manager has no window open.
            if (mstBuilding.type == 1) {
                if (buildingItem != null && buildingItem.createNo > 0) {
                    if (buildingItem.restTime <= 0) {
                        Mst_Item mstItem = SaveData.instance.GetMstItem(buildingItem.createNo);

                        if (mstItem != null) {
                            if (buildingItem.catIdentityNo <= 0) {
                                //レシピシステム対応前のレシピは識別子が0のまま進んでくる仕様になっているので、その場合は1にセットしておく
                                buildingItem.catIdentityNo = 1;
                            }

                            CollectionListWindow.AddCollect(mstItem.id, buildingItem.catIdentityNo);
                            // The dish goes into the food inventory, the collection, order, event
                            // and kitchen-mission progress, with a box effect starting at this
                            // item's place in targetCamera's view.
                            SaveData.instance.AddItemCity(ORMAccessMst.MstItemCategory.food, mstItem.id, buildingItem.catIdentityNo, true);
                            SaveData.instance.AddHarvestCount();

                            HarvestEffect.Instance.SetHarvestEffect(1, iTween.EaseType.linear, iTween.EaseType.easeOutBack, HarvestEffect.EffectType.Box, GetWorldPosFromTargetCamera(), Vector3.one, "item_" + mstItem.id.ToString(), buildingItem.catIdentityNo, true, null, 0, 0.5f, string.Empty, MainManager.instance.atlasList.GetItemAtlas(mstItem));
                            OrderManager.OrderAddProgress(OrderManager.OrderType.Cooking, mstItem.id, buildingItem.catIdentityNo);
                            EventManager.AddProgress(this, mstItem.id, buildingItem.catIdentityNo);

                            SoundManager.PlaySE("FoodHarvest");
                            CityMissionManager.AddMissionProgress(CityMissionManager.MissionType.Kitchen, 1);
                            if (buildingAnimator != null) {
                                if (mstBuilding.anim_type == (int)Mst_Building.AnimType.Loop || mstBuilding.anim_type == (int)Mst_Building.AnimType.Food) {
                                    buildingAnimator.Play("stop");
                                }
                            }

                            // Clearing the job and saving makes the next tap open the recipe
                            // window.
                            buildingItem.createNo = 0;
                            buildingItem.catIdentityNo = 0;
                            buildingItem.SaveBuildingItem();
                        }
                    }
                } else if (CageWindowManager.Instance != null && CageWindowManager.Instance.recipeWindow != null && stationaryMove != null && stationaryMove.cageManager != null && !stationaryMove.cageManager.CheckWindowOpen()) {
                    CageWindowManager.Instance.recipeWindow._Create(this);
                    CityTutorial.SetData(CityTutorial.Place.CookingHelp, false);
                    SoundManager.PlaySE("TouchSound");
                }
            } else {
                // Other maker types act as planters through TapCrop, which may open the vegetable
                // selection.
                TapCrop(true);
            }
        }
        //グッズ
        else if (itemType == ORMAccess.CategoryType.Goods) {
            SoundManager.PlaySE("TouchSound");

        }
        //ショップ
        else if (itemType == ORMAccess.CategoryType.Shop) {
            if (CageWindowManager.Instance != null && CageWindowManager.Instance.shopWindow) {
                CageWindowManager.Instance.OpenShopWindow();
                SoundManager.PlaySE("TouchSound");
            }
        }
        //ベビールーム
        else if (babyRoom && SaveData.instance.data.babyCareType == userItem.item_id && SaveData.instance.data.babyRestTime <= 0) {
            if (careCat != null) {
                careCat.FinishCare(this, false);
            }
            if (buildingAnimator != null) {
                if (mstBuilding.anim_type == (int)Mst_Building.AnimType.Cooltime || mstBuilding.anim_type == (int)Mst_Building.AnimType.Food) {
                    buildingAnimator.Play("stop");
                }
            }

            BabyroomManager.Instance.FinishCare();
        }
        else if (buildingItem != null && buildingItem.restTime <= 0) {
            // A finished Disposition item is completed: use_flag becomes Cage1 in the database and
            // in memory, and the create timer starts from the master row.
            if (userItem.use_flag == (int)ORMAccess.UseFlagType.Disposition) {
                    SaveData.instance.oRMAccess.UpdateDataItem(itemType, itemNo, identityNo, ORMAccess.UseFlagType.Cage1);
                    userItem.use_flag = (int)ORMAccess.UseFlagType.Cage1;
                    if (mstBuilding != null) {
                        buildingItem.maxTime = mstBuilding.create_time;
                        buildingItem.restTime = mstBuilding.create_time;
                    }
                // Hides the meter until AnimationEnd.
                completedAnime = true;



                if (treeAnimationRenderer != null) {
                    treeAnimationRenderer.sprite = (Sprite)Resources.Load(GetBuildingSpriteName(buildingCategory, itemNo, true, true), typeof(Sprite));
                }

                if (buildingCategory == ORMAccessMst.BuildingCategory.building) {
                    SoundManager.PlaySE("BuildingFinish");

                } else if (buildingCategory == ORMAccessMst.BuildingCategory.maker) {
                    SoundManager.PlaySE("TreeFinish");
                }

            } else if (userItem.use_flag == (int)ORMAccess.UseFlagType.Cage1) {
                // An idle Cage1 item opens the care selection window; one with a job hands out the
                // master's output.
                if (buildingItem.createNo <= 0) {
                    SoundManager.PlaySE("TouchSound");

                    if (CareSelectWindow.Instance != null) {
                        CareSelectWindow.Instance.Open(this);
                    }
                } else {
                    if (mstBuilding != null) {
                        // The create timer is restarted first; the coin branch then replaces it
                        // with the cool-time timer, while item output keeps createNo, so the same
                        // job runs again.
                        buildingItem.maxTime = mstBuilding.create_time;
                        buildingItem.restTime = mstBuilding.create_time;

                        if (mstBuilding.create_item_id == 1000) {
                            //コイン
                            SaveData.instance.data.coinNum += mstBuilding.create_num;
                            SaveData.instance.AddHarvestCount();
                            SaveData.instance.Save();
                            // The effect shows create_num / 10 coins, e.g. 250 gives 25; the
                            // header coin call runs only when SetHarvestEffect returns true.
                            if (HarvestEffect.Instance.SetHarvestEffect(mstBuilding.create_num / 10, iTween.EaseType.linear, iTween.EaseType.easeOutBack, HarvestEffect.EffectType.Coin, GetWorldPosFromTargetCamera(), Vector3.zero, "coin", mstBuilding.create_num, true, null, mstBuilding.create_num, 0.5f)) {
                                CityHeader.AddMinusCoin(mstBuilding.create_num);
                            }

                            OrderManager.OrderAddProgress(OrderManager.OrderType.Care, mstBuilding.type, 1, false, buildingItem.createNo, -1, buildingItem.catIdentityNo);

                            CityTutorial.SetData(CityTutorial.Place.GetCoin, false);

                            SoundManager.PlaySE("BuildingHarvest");
                            // After a coin harvest the building cools down with createNo 0, the
                            // cat's care ends and Cooltime or Food animators play "cool".
                            buildingItem.maxTime = mstBuilding.cool_time;
                            buildingItem.restTime = mstBuilding.cool_time;

                            buildingItem.createNo = 0;

                            CityMissionManager.AddMissionProgress(CityMissionManager.MissionType.FinishOrder, 1);

                            if (careCat != null) {
                                careCat.FinishCare(this, false);
                            }

                            if (buildingAnimator != null) {
                                if (mstBuilding.anim_type == (int)Mst_Building.AnimType.Cooltime || mstBuilding.anim_type == (int)Mst_Building.AnimType.Food) {
                                    buildingAnimator.Play("cool");
                                }
                            }

                        } else {
                            //ごはんや植物
                            Mst_Item mstItem = SaveData.instance.GetMstItem(mstBuilding.create_item_id);
                            if (mstItem != null) {
                                SaveData.instance.AddItemCity((ORMAccessMst.MstItemCategory)mstItem.category, mstItem.item_id, mstBuilding.create_num, true);
                                SaveData.instance.AddHarvestCount();
                                HarvestEffect.Instance.SetHarvestEffect(1, iTween.EaseType.linear, iTween.EaseType.easeOutBack, HarvestEffect.EffectType.Box, GetWorldPosFromTargetCamera(), Vector3.zero, GetItemSpriteName((ORMAccessMst.MstItemCategory)mstItem.category, mstItem.item_id, false), mstBuilding.create_num, true);
                                SoundManager.PlaySE("TreeHarvest");
                            }
                        }
                    }
                }
            }

            // Saves once for every path through the finished-timer branch.
            buildingItem.SaveBuildingItem();
        }
    }


    //==============================
    // 短縮
    //==============================
   public void Shortening() {
        // Only opens the window; SuccessShortening does the actual change.
        if (CageWindowManager.Instance != null && CageWindowManager.Instance.shorterWorkingWindow != null) {
            CageWindowManager.Instance.shorterWorkingWindow._OpenWindow(this);
        }
    }

    /// <summary>
    /// Building items with a job cost ceil(restTime / 120), everything else ceil(restTime / 600):
    /// 250 seconds costs 3 with a job and 1 without. No record costs 0, and negative results are
    /// raised to 0.
    /// </summary>
    public int GetShorteningValue() {
        int shorteningValue = 0;

        if (buildingItem == null) {
            return shorteningValue;
        }

        if (itemType == ORMAccess.CategoryType.Building) {
            if (buildingItem != null && buildingItem.createNo > 0) {
                shorteningValue = Mathf.CeilToInt(buildingItem.restTime / 120f);

            } else {
                shorteningValue = Mathf.CeilToInt(buildingItem.restTime / 600f);
            }

        } else {
            shorteningValue = Mathf.CeilToInt(buildingItem.restTime / 600f);
        }

        if (shorteningValue < 0) {
            shorteningValue = 0;
        }

        return shorteningValue;
    }

    /// <summary>
    /// Setting restTime to 0 lets the next frame and the next tap treat the job as finished.
    /// </summary>
    public void SuccessShortening() {
        if (buildingItem != null) {
            buildingItem.restTime = 0;
            buildingItem.SaveBuildingItem();
            SoundManager.PlaySE("BuildingComplete");
        }
    }
    //==============================


    public void UpdateUseFlag(ORMAccess.UseFlagType useFlagType)
    {
        // Writes only to the database; userItem.use_flag in memory keeps its value.
        SaveData.instance.oRMAccess.UpdateDataItem(itemType, itemNo, identityNo, useFlagType);
    }

    /// <summary>
    /// Flips only when the current x scale differs from sclX; since a flip negates, this reaches
    /// sclX only when sclX is ± the current value.
    /// </summary>
    public void UpdateReverce(float sclX) {
        if (animationParent == null) return;

        if (animationParent.transform.localScale.x != sclX) {
            UpdateReverce();
        }
    }

    /// <summary>
    /// Toggles mirroring of the visuals, sizeOffset and the edit collider, then saves whether the
    /// item is mirrored.
    /// </summary>
    public void UpdateReverce() {
        if (animationParent == null) return;

        Vector3 newScale = animationParent.transform.localScale;

        newScale.x = -newScale.x;

        animationParent.transform.localScale = newScale;

        sizeOffset.x = -sizeOffset.x;

        if (stationaryMove != null && stationaryMove.editPolygonColliderCity != null) {
            newScale = stationaryMove.editPolygonColliderCity.transform.localScale;
            newScale.x = -newScale.x;
            stationaryMove.editPolygonColliderCity.transform.localScale = newScale;
        }

        // The flag is read from the scale negated last: the edit collider's when it exists, else
        // animationParent's.
        SaveData.instance.oRMAccess.UpdateCityReverce(itemType, itemNo, identityNo, newScale.x < 0);
    }

    /// <summary>
    /// Saves the current mirroring without changing it.
    /// </summary>
    public void SaveReverce() {
        if (animationParent == null) return;

        Vector3 newScale = animationParent.transform.localScale;

        SaveData.instance.oRMAccess.UpdateCityReverce(itemType, itemNo, identityNo, newScale.x < 0);
    }

    public void UpdateOrInsertDataItem(ORMAccess.UseFlagType useFlagType)
    {
        // Like UpdateUseFlag, this touches only the database.
        SaveData.instance.oRMAccess.UpdateOrInsertDataItem(itemType, itemNo, identityNo,useFlagType);
    }

    private void UpdateFood() {
        // Only Maker items with a food renderer have a dish display.
        if (foodSpriteRenderer == null || itemType != ORMAccess.CategoryType.Maker) {
            return;
        }

        // The dish shows only when it has finished: record present, restTime at 0 and createNo
        // set.
        foodSpriteRenderer.gameObject.SetActive(buildingItem != null && buildingItem.restTime <= 0 && buildingItem.createNo > 0);

        if (buildingItem != null) {
            if (buildingItem.createNo > 0) {
                Mst_Item mstItem = SaveData.instance.GetMstItem(buildingItem.createNo);
                if (mstItem != null) {
                    string spriteName = "food_" + mstItem.item_id;
                    // A missing sprite (none yet, or a failed load) is loaded again.
                    if (foodSpriteRenderer.sprite == null || foodSpriteRenderer.sprite.name != spriteName) {
                        foodSpriteRenderer.sprite = (Sprite)Resources.Load(BuildingSpritePath + spriteName, typeof(Sprite));
                    }
                }
            } else {
                // An idle maker hides its flag, after UpdateMeter has run this frame.
                if (flagSpriteRenderer != null) {
                    flagSpriteRenderer.gameObject.SetActive(false);
                }
            }

            if (furnitureAnimation != null) {
                // true when no dish is set or the dish has finished.
                furnitureAnimation.SetNoneTimeObject(buildingItem.createNo <= 0.0f || buildingItem.restTime <= 0.0f);
            }
        }
    }

    /// <summary>
    /// Shows field plots at the growth stage that matches the timer, and raises the harvest flag
    /// when the crop is ripe.
    /// </summary>
    private void UpdateCrop() {
        if (!crop) {
            return;
        }

        if (buildingItem == null) {
            return;
        }

        float restTimeValie = 0.0f;

        // restTime over maxTime; with maxTime 0 the value stays 0 and the crop counts as ripe.
        if (buildingItem.maxTime > 0) {
            restTimeValie = buildingItem.restTime / buildingItem.maxTime;
        }

        if (spriteRenderer != null) {
            string spriteName = string.Empty;
            if (buildingItem.createNo > 0) {
                int stepId = 1;

                // Stage 1 above half the time left, 2 at half or less, 3 when ripe: createNo 7
                // with 200 of 600 s left (0.33) gives "crop_7_2".
                if (restTimeValie <= 0) {
                    stepId = 3;

                } else if (restTimeValie <= 0.5f) {
                    stepId = 2;
                }
                spriteName += "crop_" + buildingItem.createNo + "_" + stepId;
            } else {
                spriteName += CropSpriteName;
            }

            if (spriteRenderer.sprite == null || spriteRenderer.sprite.name != spriteName) {
                spriteRenderer.sprite = (Sprite)Resources.Load(BuildingSpritePath + spriteName, typeof(Sprite));
            }
        }

        if (flagSpriteRenderer != null) {
            // The flag needs a planted crop as well as a finished timer, so an empty plot with
            // ratio 0 shows none.
            flagSpriteRenderer.gameObject.SetActive(restTimeValie <= 0 && buildingItem.createNo > 0);

            if (flagSpriteRenderer.gameObject.activeSelf) {
                string spriteName = "flag_vegetables_" + buildingItem.createNo;
                if (flagSpriteRenderer.sprite == null || flagSpriteRenderer.sprite.name != spriteName) {
                    // Crop flags come from Resources, unlike SetFlagSprite, which goes through the
                    // bundle loader.
                    flagSpriteRenderer.sprite = (Sprite)Resources.Load(FlagSpritePath + spriteName, typeof(Sprite));
                }
            }
            if (cropEffectObject != null) {
                cropEffectObject.SetActive(flagSpriteRenderer.gameObject.activeSelf);
            }
        }
    }

    /// <summary>
    /// Returns true only when a ripe crop was harvested; a growing crop, a visit, a move in
    /// progress or a missing record give false. An empty plot opens the vegetable selection only
    /// when selectVegetablesOpen is set.
    /// </summary>
    private bool TapCrop(bool selectVegetablesOpen) {
        if (visitMode) {
            return false;
        }

        if (StationaryMove.NowStationaryMove != null) {
            return false;
        }

        if (buildingItem == null) {
            return false;
        }
        if (buildingItem.createNo > 0) {
            if (buildingItem.restTime <= 0) {
                Mst_Item mstItem = SaveData.instance.GetMstItem(buildingItem.createNo);

                if (mstItem != null) {
                    CollectionListWindow.AddCollect(mstItem.id, 1);


                    // The category's inventory list is loaded before AddItemCity adds the master's
                    // create_num of the item.
                    SaveData.instance.LoadItemCityList((ORMAccessMst.MstItemCategory)mstItem.category);
                    SaveData.instance.AddItemCity((ORMAccessMst.MstItemCategory)mstItem.category, mstItem.id, mstBuilding.create_num, true);
                    SaveData.instance.AddHarvestCount();
                    HarvestEffect.Instance.SetHarvestEffect(1, iTween.EaseType.linear, iTween.EaseType.easeOutBack, HarvestEffect.EffectType.Box, GetWorldPosFromTargetCamera(), Vector3.zero, "item_" + mstItem.id.ToString(), mstBuilding.create_num * buildingItem.catIdentityNo, true, null, 0, 0.5f,string.Empty,MainManager.instance.atlasList.GetItemAtlas(mstItem));

                    // All four job fields are cleared, so the plot shows the empty sprite and is
                    // free for new planting.
                    buildingItem.createNo = 0;
                    buildingItem.maxTime = 0;
                    buildingItem.restTime = 0;
                    buildingItem.catIdentityNo = 0;

                    buildingItem.SaveBuildingItem();
                    OrderManager.OrderAddProgress(OrderManager.OrderType.Plant, mstItem.id, 1);

                    CityTutorial.SetData(CityTutorial.Place.ShopKitchen, false);

                    CityMissionManager.AddMissionProgress(CityMissionManager.MissionType.Planter, 1);

                    SoundManager.PlaySE("CropHarvest");

                    // The grown planter object is removed with the crop.
                    if (planterObject != null) {
                        UnityEngine.Object.DestroyObject(planterObject);
                        planterObject = null;
                    }

                    return true;
                }
            }
        } else {
            if (selectVegetablesOpen && SelectVegetables.Instance != null) {
                SelectVegetables.Instance.Open(this);

                CityTutorial.SetData(CityTutorial.Place.SelectPansy, false);
                SoundManager.PlaySE("TouchSound");
            }
        }
        return false;
    }

    public void TouchEventDown() {
        // Touch messages and tutorial blocks leave the current touched furniture unchanged.
        if (StationaryMove.TouchMessage) {
            return;
        }

        if (CheckTutorial()) {
            return;
        }

        // Makes this the only instance whose meter UpdateMeter may show, and restarts its display
        // timer.
        touchEventDownFurniture = this;
    }

    /// <summary>
    /// Drags over plots: in crop mode an empty plot is planted with the selected vegetable, in
    /// harvest mode a ripe one is harvested without opening any window.
    /// </summary>
    public void TouchEventMove() {
        if (!crop) {
            return;
        }

        if (SelectVegetables.CropMode) {
            if (buildingItem == null || buildingItem.createNo > 0) {
                return;
            }

            // The plant master is looked up with CropData.id + 1.
            Mst_Item mstItem = SaveData.instance.GetMstItem(ORMAccessMst.MstItemCategory.plant, SelectVegetables.CropData.id + 1);

            buildingItem.createNo = mstItem.id;
            buildingItem.maxTime = mstItem.time;
            buildingItem.restTime = mstItem.time;
            buildingItem.SaveBuildingItem();

            SoundManager.PlaySE("CropPlanting");

        }
        else if (SelectVegetables.HarvestMode) {
            TapCrop(false);
        }
    }

    /// <summary>
    /// Runs only for type 2 makers with a job and a loaded planter animator.
    /// </summary>
    private void UpdatePlanter() {
        if (mstBuilding == null || mstBuilding.category != (int)ORMAccessMst.BuildingCategory.maker || mstBuilding.type != 2 ||
            buildingItem == null || buildingItem.createNo == 0 || planterAnimator == null) {
            return;
        }

        var animatorStateInfo = planterAnimator.GetCurrentAnimatorStateInfo(0);
        // maxTime is filled from the plant master when it is still 0.
        if (buildingItem.maxTime == 0) {
            Mst_Item mstPlant = SaveData.instance.GetMstItem(buildingItem.createNo);
            if (mstPlant != null) {
                buildingItem.maxTime = mstPlant.time;
            }
        }
        // Growth share clamped to 1: with 200 of 600 s left it is 0.67.
        float curValue = 1.0f - buildingItem.restTime / buildingItem.maxTime;
        if (curValue > 1.0f) {
            curValue = 1.0f;
        }

        float normalizedTime = animatorStateInfo.normalizedTime;
        bool isPlay = false;

        // Once playback passes the start of the current growth stage it is restarted at that
        // point, so the clip holds near 0, 0.33, 0.66 or 0.99; at 0.5 growth a clip at 0.4 goes
        // back to 0.33, one at 0.2 keeps playing. Below 0.33 it is held at 0.
        if (curValue >= 1.0f && normalizedTime >= 0.99f) {
            normalizedTime = 0.99f;
            isPlay = true;
        } else if (curValue >= 0.66f && curValue < 1.0f && normalizedTime >= 0.66f) {
            normalizedTime = 0.66f;
            isPlay = true;
        } else if (curValue >= 0.33f && curValue < 0.66f && normalizedTime >= 0.33f) {
            normalizedTime = 0.33f;
            isPlay = true;
        } else if (curValue < 0.33f && normalizedTime >= 0.0f) {
            normalizedTime = 0.0f;
            isPlay = true;
        }

        if (isPlay) {
            planterAnimator.Play("run", -1, normalizedTime);
        }

        // Keeps the planter drawn at the same depth as the furniture while it moves.
        for (int i = 0, im = planterSpriteRenderers.Length; i < im; i++) {
            planterSpriteRenderers[i].sortingOrder = stationaryMove.furnitureSortingOrder;
        }
    }

    /// <summary>
    /// Shows the bait dish in three fill stages for bait-type buildings; any other master clears
    /// the sprite.
    /// </summary>
    private void UpdateBait() {
        if (baitSpriteRenderer == null) {
            return;
        }

        if (mstBuilding == null || mstBuilding.category != (int)ORMAccessMst.BuildingCategory.building || mstBuilding.type != (int)ORMAccessMst.BuildingGoodsCreateCategory.bait) {
            baitSpriteRenderer.sprite = null;
            return;
        }

        // A baby room whose care type is bait follows the baby timer instead.
        if (babyRoom && SaveData.instance.data.babyCareType == (int)ORMAccessMst.BuildingGoodsCreateCategory.bait) {
            UpdateBabyroomBait();
            return;
        }

        if (buildingItem == null || buildingItem.createNo == 0) {
            baitSpriteRenderer.sprite = null;
            return;
        }

        string spriteName = "food_";
        // Stage by time passed: max 300 with 60 left gives 0.8 and "food_3"; at least 0.33 gives
        // "food_2", below gives "food_1".
        float curValue = 1.0f - buildingItem.restTime / buildingItem.maxTime;
        if (curValue >= 0.66f) {
            spriteName += "3";
        } else if (curValue >= 0.33f) {
            spriteName += "2";
        } else {
            spriteName += "1";
        }

        if (baitSpriteRenderer.sprite == null || baitSpriteRenderer.sprite.name != spriteName) {
            // The renderer is also made active, since it may have been hidden before.
            baitSpriteRenderer.sprite = Resources.Load<Sprite>("Sprite/Interior/" + spriteName);
            baitSpriteRenderer.gameObject.SetActive(true);
        }
    }

    private void UpdateBabyroomBait() {
        string spriteName = "food_";
        // Uses a fixed 60 s span: babyRestTime 30 gives 0.5 and "food_2".
        float curValue = 1.0f - SaveData.instance.data.babyRestTime / 60f;
        if (curValue >= 0.66f) {
            spriteName += "3";
        } else if (curValue >= 0.33f) {
            spriteName += "2";
        } else {
            spriteName += "1";
        }

        if (baitSpriteRenderer.sprite == null || baitSpriteRenderer.sprite.name != spriteName) {
            baitSpriteRenderer.sprite = Resources.Load<Sprite>("Sprite/Interior/" + spriteName);
            baitSpriteRenderer.gameObject.SetActive(true);
        }
    }

    public string GetSpriteRendererPrefabName()
    {
        return GetSpriteRendererPrefabName(buildingCategory, itemNo);
    }

    /// <summary>
    /// Every category gives the same path, e.g. "Animation/Building_12".
    /// </summary>
    public static string GetSpriteRendererPrefabName(ORMAccessMst.BuildingCategory buildingCategory, int itemNo)
    {
        switch (buildingCategory)
        {
            case ORMAccessMst.BuildingCategory.building:
                return "Animation/Building_" + itemNo;
            case ORMAccessMst.BuildingCategory.goods:
                return "Animation/Building_" + itemNo;
        }

        return "Animation/Building_" + itemNo;
    }

    public Vector3 GetWorldPosFromTargetCamera() {
        // The Vector2 drops the depth, so the point returned lies at distance 0 from targetCamera
        // at the same viewport spot; harvest effects start from it.
        Vector2 viewportPosition = myCamera.WorldToViewportPoint(transform.position);

        return targetCamera.ViewportToWorldPoint(viewportPosition);
    }

    public void EatCityFood()
    {
        // The use flag is written before the object is destroyed.
        UpdateUseFlag(ORMAccess.UseFlagType.Sell);
        UnityEngine.Object.Destroy(this.gameObject);
    }

    /// <summary>
    /// Starts a care job with the cat's id as createNo, then links the cat; mstBuilding and
    /// buildingItem must both be set.
    /// </summary>
    public void StartCare(int catId, int catIdentityNo)
    {
        
        buildingItem.maxTime = mstBuilding.create_time;
        buildingItem.restTime = mstBuilding.create_time;
        buildingItem.createNo = catId;
        buildingItem.catIdentityNo = catIdentityNo;
        buildingItem.SaveBuildingItem();

        SetCare();
    }

    private void SetCare() {
        // If the cage holds no matching cat, the job is dropped and saved as idle instead of
        // leaving a timer with no cat.
        careCat = stationaryMove.cageManager.GetCatManager(buildingItem.createNo, buildingItem.catIdentityNo);

        if (careCat != null) {
            careCat.StartCare(this);
            if (buildingAnimator != null) {
                if (mstBuilding.anim_type == (int)Mst_Building.AnimType.Loop || mstBuilding.anim_type == (int)Mst_Building.AnimType.Food) {
                    buildingAnimator.Play("run");
                }
            }
        } else {
            buildingItem.maxTime = 0.0f;
            buildingItem.restTime = 0.0f;
            buildingItem.createNo = 0;
            buildingItem.SaveBuildingItem();
        }
    }

    public void SetBabyCare() {
        // Takes the baby from BabyroomManager; nothing is written to buildingItem.
        careCat = BabyroomManager.Instance.babyManager;

        if (careCat != null) {
            careCat.StartCare(this);
            if (buildingAnimator != null) {
                if (mstBuilding.anim_type == (int)Mst_Building.AnimType.Loop || mstBuilding.anim_type == (int)Mst_Building.AnimType.Food) {
                    buildingAnimator.Play("run");
                }
            }
        }
    }

    /// <summary>
    /// Saves the plant timer before starting the animation and loading the planter prefab.
    /// </summary>
    public void StartPlant(Mst_Item plant) {
        buildingItem.maxTime = plant.time;
        buildingItem.restTime = plant.time;
        buildingItem.createNo = plant.id;
        buildingItem.SaveBuildingItem();

        if (buildingAnimator != null) {
            if (mstBuilding.anim_type == (int)Mst_Building.AnimType.Loop || mstBuilding.anim_type == (int)Mst_Building.AnimType.Food) {
                buildingAnimator.Play("run");
            }
        }
        CreatePlantObject(plant.id);
    }

    private void CreatePlantObject(int itemId) {
        if (plantLoader == null) {
            plantLoader = new AssetResourcesLoader<GameObject>(URL.AssetBundle, "Animation/");
        }

        // A request made while an earlier one is loading is dropped, not queued.
        if (plantLoader.IsLoading) {
            return;
        }

        plantLoader.Load("Planter_" + itemId.ToString(), (r) => {
            if (r == null) {
                return;
            }

            planterObject = UnityEngine.Object.Instantiate(r);
            planterObject.SetActive(true);
            // The planter sits under the mirrored parent when there is one, and its z of −0.1
            // draws it in front of the building.
            planterObject.transform.SetParent(animationParent != null ? animationParent.transform : transform, false);

            planterObject.transform.SetLocalPositionZ(-0.1f);

            planterAnimator = planterObject.GetComponentInChildren<Animator>();
            // Inactive children are included so that every renderer gets the material and the
            // sorting order.
            planterSpriteRenderers = planterObject.GetComponentsInChildren<SpriteRenderer>(true);

            for (int i = 0, im = planterSpriteRenderers.Length; i < im; i++) {
                planterSpriteRenderers[i].material = defaultSpriteMaterial;
            }
        }, 1);
    }

    public void StartCooking()
    {
        // Loop and Food animations play "run" while cooking.
        if (buildingAnimator != null) {
            if (mstBuilding.anim_type == (int)Mst_Building.AnimType.Loop || mstBuilding.anim_type == (int)Mst_Building.AnimType.Food) {
                buildingAnimator.Play("run");
            }
        }
    }

    private AssetResourcesLoader<GameObject> furnitureLoader;
    /// <summary>
    /// Created in InitSpriteRenderer; until then SetFlagSprite loads nothing.
    /// </summary>
    private AssetResourcesLoader<Sprite> spriteLoader;

    public void InitSpriteRenderer()
    {
        // The old animated object is removed first, so calling this again does not leave two
        // copies.
        if (furnitureAnimation != null)
        {
            UnityEngine.Object.Destroy(furnitureAnimation.gameObject);
            furnitureAnimation = null;
        }

        string spriteRendererPrefab = this.GetSpriteRendererPrefabName();

        // Loading is asynchronous. The statements after Load run before the callback in the usual
        // case, so the check below on furnitureAnimation sees the state from before this load; the
        // callback hides the static sprite once the animation is in.
        furnitureLoader = new AssetResourcesLoader<GameObject>(URL.AssetBundle, "Animation/");
        furnitureLoader.Load("Building_" + itemNo.ToString(), (r) => {
            if (r == null) {
                return;
            }

            GameObject buildingObject = UnityEngine.Object.Instantiate(r);
            buildingObject.SetActive(true);

            buildingAnimator = buildingObject.GetComponentInChildren<Animator>();

            if (buildingAnimator != null && buildingItem != null) {
                // Sets the animation to match the saved job: Loop plays "run" while a job runs;
                // Cooltime and Food play "cool" when idle.
                if (buildingItem.createNo > 0 && mstBuilding.anim_type == (int)Mst_Building.AnimType.Loop) {
                    buildingAnimator.Play("run");
                } else if (buildingItem.createNo == 0) {
                    if (mstBuilding.anim_type == (int)Mst_Building.AnimType.Cooltime || mstBuilding.anim_type == (int)Mst_Building.AnimType.Food) {
                        buildingAnimator.Play("cool");
                    }
                }
            }

            furnitureAnimation = buildingObject.GetComponent<FurnitureAnimation>();
            if (furnitureAnimation != null) {
                // Parenting under the mirrored parent and resetting the local transform makes the
                // prefab follow the item's flip and position.
                furnitureAnimation.transform.parent = animationParent != null ? animationParent.transform : transform;
                furnitureAnimation.transform.localScale = Vector3.one;
                furnitureAnimation.transform.localEulerAngles = Vector3.zero;
                furnitureAnimation.transform.localPosition = Vector3.zero;

                if (spriteRenderer != null) {
                    spriteRenderer.gameObject.SetActive(false);
                }

                // SpriteRendererList
                stationaryMove.SetSpriterendererList(furnitureAnimation.spriteRendererList);
                stationaryMove.TileCheck(bHitPosMove: false);

                for (int i = 0, im = furnitureAnimation.spriteRendererList.Count; i < im; i++) {
                    if (furnitureAnimation.spriteRendererList[i] == null) {
                        continue;
                    }

                    furnitureAnimation.spriteRendererList[i].material = defaultSpriteMaterial;

                    // The first child called "food" of a category 0, type 3 master becomes the
                    // bait renderer that UpdateBait draws.
                    if (mstBuilding.category == 0 && mstBuilding.type == 3 && baitSpriteRenderer == null && furnitureAnimation.spriteRendererList[i].gameObject.name == "food") {
                        baitSpriteRenderer = furnitureAnimation.spriteRendererList[i];
                    }
                }
            }
        }, 1);

        spriteLoader = new AssetResourcesLoader<Sprite>(URL.AssetBundle, FlagSpritePath);

        if (spriteRenderer != null) {
            spriteRenderer.gameObject.SetActive(furnitureAnimation == null);
        }

        // Restores in-progress jobs after loading: category 1 type 2 rebuilds the planter,
        // category 1 type 1 restarts cooking.
        if (mstBuilding.category == 1 && mstBuilding.type == 2 && buildingItem != null && buildingItem.createNo > 0) {
            CreatePlantObject(buildingItem.createNo);
        }

        if (mstBuilding.category == 1 && mstBuilding.type == 1 && buildingItem != null && buildingItem.createNo > 0) {
            StartCooking();
        }

        // A Building with a job relinks its cat; otherwise a baby room with a matching care type
        // relinks the baby, which reads userItem without a null check.
        if (itemType == ORMAccess.CategoryType.Building && buildingItem != null && buildingItem.createNo > 0) {
            SetCare();

        } else if (babyRoom && SaveData.instance.data.babyCareType == userItem.item_id) {
            SetBabyCare();
        }
    }

    private void PlaySound() {
        // A master sound_name takes priority; sound_id 1 to 16 map to fixed effects, and any other
        // id is silent.
        if (mstBuilding == null) {
            return;
        }

        if (!string.IsNullOrEmpty(mstBuilding.sound_name)) {
            SoundManager.PlaySE(mstBuilding.sound_name, true);
            return;
        }

        switch (mstBuilding.sound_id) {
            case 1://ド
                SoundManager.PlaySE("Do", true);
                break;

            case 2://レ
                SoundManager.PlaySE("Re", true);
                break;

            case 3://ミ
                SoundManager.PlaySE("Mi", true);
                break;

            case 4://ファ
                SoundManager.PlaySE("Fa", true);
                break;

            case 5://ソ
                SoundManager.PlaySE("Sol", true);
                break;

            case 6://ラ
                SoundManager.PlaySE("La", true);
                break;

            case 7://シ
                SoundManager.PlaySE("Si", true);
                break;

            case 8://高いド
                SoundManager.PlaySE("Do_High", true);
                break;


            case 9://とっけん
                // Ids 9 and 10 both play "Piano".
                SoundManager.PlaySE("Piano", true);
                break;

            case 10://もっと
                SoundManager.PlaySE("Piano", true);
                break;

            case 11://ｵﾙｺﾞｰﾙ
                SoundManager.PlaySE("MusicBox", true);
                break;

            case 12://ｻﾝﾀ
                SoundManager.PlaySE("Santa", true);
                break;

            case 13://ｼﾞｮｰﾝ
                SoundManager.PlaySE("Clock", true);
                break;

            case 14://ﾄｯｸ
                SoundManager.PlaySE("BigStuffedToy", true);
                break;

            case 15://ｻﾝﾀマン
                SoundManager.PlaySE("SantaCatDoll", true);
                break;

            case 16://ﾈｺﾒﾝ
                SoundManager.PlaySE("OrangeCatDoll", true);
                break;
        }
    }

    public void ForceBoxWork() {
        // Care is ended with true and the job is cleared only while a cat is linked; BoxWork is
        // called in every case where stationaryMove exists.
        if (careCat != null) {
            careCat.FinishCare(this, true);
            buildingItem.createNo = 0;
            buildingItem.maxTime = 0.0f;
            buildingItem.restTime = 0.0f;
            buildingItem.SaveBuildingItem();
        }

        if (stationaryMove != null) {
            stationaryMove.BoxWork();
        }
    }
}
