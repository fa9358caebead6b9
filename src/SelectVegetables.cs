/*
 * Shows a row of plant buttons for one planter, listing only the plants whose type matches the
 * planter building's color, and animates the panel in and out. Open chooses the planter, which is
 * either passed in, found by item id, or the first finished planter in the list. It then moves the
 * field camera there and lays out the buttons. A button click calls SelectPlant, which fills in
 * and opens the confirm window, and StartPlant plants the chosen item and closes the panel. Update
 * runs the fade and ends the static crop or harvest mode when the first touch is released.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectVegetables : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it stays null until this component has started.
    /// </summary>
    public static SelectVegetables Instance = null;

    /// <summary>
    /// Reused pool of buttons: Open clones selectVegetablesButtonBase when it needs more and hides
    /// the surplus, so the list only grows.
    /// </summary>
    public List<SelectVegetablesButton> selectVegetablesButtonList = new List<SelectVegetablesButton>();
    [SerializeField]
    private UIPanel panel;
    [SerializeField]
    private MessageWindow messageWindow;
    [SerializeField]
    private UISprite background;
    [SerializeField]
    private BoxCollider cancelCollider;
    [SerializeField]
    private GameObject defaultFalseObject;
    [SerializeField]
    private GameObject hideObject;

    private readonly Vector3 DiffPos = new Vector3(0, -200, 0);

    private Vector2 defaultSize;

    [SerializeField]
    private SelectVegetablesButton selectVegetablesButtonBase;

    private const float DistanceX = 70;
    private const float DistanceY = 30;

    private Vector3 defaultPos;


    private const float UnderLimit = 0.4f;
    private const float DiffTime = 0.35f;
    private float diffTimer;

    [SerializeField]
    private bool open = false;
    private Vector3 pos;

    private Touch touch;
    public static bool HarvestMode;
    public static bool CropMode;
    public static Mst_Item CropData;


    private IPlanter selectPlanter;

    [SerializeField]
    private UISprite createPlantSprite;
    [SerializeField]
    private UILabel createPlantNameLabel;
    [SerializeField]
    private MessageWindow confirmWindow;
    private Mst_Item selectPlant;

    [SerializeField]
    private Camera fieldCamera;

    // Use this for initialization
    void Start()
    {
        // Set before the panel check, so Instance is assigned even when no panel is linked.
        Instance = this;
        if (panel == null)
            return;
        // Background size for a single button; Open resets to it and then widens it for each extra
        // button.
        this.defaultSize = this.background.localSize;
        defaultPos = this.panel.transform.localPosition;
        if (defaultFalseObject != null)
            defaultFalseObject.SetActive(false);
    }



    /// <summary>
    /// Points the field camera at a maker whose building id is itemId and records it as
    /// FurnitureManager.touchEventDownFurniture. A match with createNo 0 is taken at once;
    /// otherwise the last match in the list is used, and with no match nothing changes.
    /// </summary>
    public void MoveCamera(int itemId)
    {
        List<FurnitureManager> makers = CreateFurniture.makerList;
        FurnitureManager furnitureManager = null;
        for (int i = 0, count = makers.Count; i < count; ++i)
        {
            if (makers[i].mstBuilding.id == itemId)
            {
                furnitureManager = makers[i];
                if (makers[i].buildingItem.createNo == 0)
                {
                    fieldCamera.transform.SetLocalPosition(furnitureManager.transform.localPosition);
                    FurnitureManager.touchEventDownFurniture = furnitureManager;
                    return;
                }
            }         
        }
    
        if (furnitureManager != null)
        {
            fieldCamera.transform.SetLocalPosition(furnitureManager.transform.localPosition);
            FurnitureManager.touchEventDownFurniture = furnitureManager;
        }
    }

    /// <summary>
    /// 植木鉢に植えるアイテム一覧
    /// </summary>
    public void Open(int itemId)
    {
        List<FurnitureManager> makers = CreateFurniture.makerList;
        for (int i = 0, count = makers.Count; i < count; ++i)
        {
            // Only a maker with createNo 0 is opened; if none matches, the panel is left as it
            // was.
            if (makers[i].mstBuilding.id == itemId && makers[i].buildingItem.createNo == 0)
            {
                this.Open(makers[i]);
                return;
            }
        }
    }
    /// <summary>
    /// 植木鉢に植えるアイテム一覧
    /// </summary>
    public void Open(IPlanter planter = null)
    {
        // A planter passed in is always used; the search below runs only when none was given.
        this.selectPlanter = planter;
        //もし植え木鉢が選択中じゃなければ(野菜を育てるアイテム)が選択中じゃなければ
        if (this.selectPlanter == null)
        {
            //プランターがあればそこで操作しているとする
            List<FurnitureManager> makers = CreateFurniture.makerList;
            for (int i = 0, count = makers.Count; i < count; ++i)
            {
                // Takes the first planter-category maker that has a buildingItem with createNo 0;
                // if there is none, the method returns before anything is shown.
                if (makers[i].mstBuilding.type == (int)Global.MakerBuildingCategory.Planter 
                    && makers[i].buildingItem != null
                    && makers[i].buildingItem.createNo == 0)
                {
                    this.selectPlanter = makers[i];
                    break;
                }
            }
            if (this.selectPlanter == null)
            {
                return;
            }
        }

        if (this.selectPlanter != null && fieldCamera != null)
        {
            this.fieldCamera.transform.SetLocalPosition(this.selectPlanter.LocalPos);
        }
        //調べる
        open = true;
        gameObject.SetActive(true);
        if (defaultFalseObject != null)
            defaultFalseObject.SetActive(true);

        // Plants are matched by comparing their type field against this color.
        int selectColor = this.selectPlanter.MstBuilding.color;

        List<Mst_Item> mstItemList = SaveData.instance.GetMstItemList(ORMAccessMst.MstItemCategory.plant);

        List<Mst_Item> mstItemListColor = new List<Mst_Item>();

        for (int i = 0, count = mstItemList.Count; i < count; ++i)
        {
            if (mstItemList[i].type == selectColor)
            {//選択してる色とあっていれば操作
                mstItemListColor.Add(mstItemList[i]);
            }
        }

        // Nothing to plant for this color: the panel is already flagged open, and the buttons of
        // an earlier color are hidden.
        if (mstItemListColor.Count == 0)
        {
            for (int i = 0, count = selectVegetablesButtonList.Count; i < count; ++i)
                selectVegetablesButtonList[i].gameObject.SetActive(false);
            return;
        }

        SelectVegetablesButton obj = null;

        // Reset to the single-button size before the loop widens it.
        background.SetDimensions((int)defaultSize.x, (int)defaultSize.y);

        // The template is visible only while the buttons are being laid out and is hidden again at
        // the end.
        selectVegetablesButtonBase.gameObject.SetActive(true);


        for (int i = 0, count = mstItemListColor.Count; i < count; ++i)
        {
            if (selectVegetablesButtonList.Count <= i)
            {//登録してる以上の場合
                // Each clone copies the template's parent, scale and rotation and gets a back
                // reference, so its click reaches this panel.
                obj = Instantiate<SelectVegetablesButton>(selectVegetablesButtonBase);
                obj.transform.parent = selectVegetablesButtonBase.transform.parent;
                obj.transform.localScale = selectVegetablesButtonBase.transform.localScale;
                obj.transform.localEulerAngles = selectVegetablesButtonBase.transform.localEulerAngles;
                obj.selectVegetables = this;
                this.selectVegetablesButtonList.Add(obj);
              
            }
            pos = selectVegetablesButtonList[i].transform.localPosition;
            pos.y = 0;
            if (count == 1)
            {
                pos.x = 0;
            }
            else
            {
                // Buttons are spaced DistanceX apart and centred on 0, because 35 is half of
                // DistanceX; with 3 plants the x positions are -70, 0 and 70.
                pos.x = -(35 * (count - 1)) + DistanceX * i;
            }
            selectVegetablesButtonList[i].transform.localPosition = pos;
            selectVegetablesButtonList[i].gameObject.SetActive(true);

            selectVegetablesButtonList[i].Init(mstItemListColor[i]);


            if (i >= 1)
            {
                // Each button after the first adds DistanceX to the width, so 3 buttons make the
                // background 140 wider than its default.
                background.SetDimensions(this.background.width + (int)DistanceX, (int)this.defaultSize.y);
            }

        }
        // Pooled buttons beyond the current plant count are hidden.
        for (int i = mstItemListColor.Count, count = selectVegetablesButtonList.Count; i < count; ++i)
        {

            selectVegetablesButtonList[i].gameObject.SetActive(false);
        }

        selectVegetablesButtonBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only clears the flag; Update then fades the panel out over DiffTime.
    /// </summary>
    public void Cancel()
    {
        open = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (panel == null)
            return;

        bool open = this.open;

        //開閉タイマー
        diffTimer += open ? Time.deltaTime : -Time.deltaTime;
        // Clamping lets a close that starts partway through opening reverse smoothly from the
        // current point.
        if (diffTimer < 0)
            diffTimer = 0;
        else if (diffTimer > DiffTime)
            diffTimer = DiffTime;

        //分母
        float denominator = diffTimer / DiffTime;

        //位置、透明度
        panel.transform.localPosition = defaultPos + (DiffPos * (1 - denominator));
        // With DiffTime 0.35, after 0.175 s of opening the ratio is 0.5, so the panel sits 100
        // units below defaultPos at half alpha.
        panel.alpha = denominator;

        // The message window stays usable during crop or harvest mode even while the panel is
        // closed or moving.
        if (messageWindow != null)
            messageWindow.enabled = denominator >= 1 ||CropMode || HarvestMode;

        // The cancel collider works only once the panel is fully open.
        if (cancelCollider != null)
            cancelCollider.enabled = denominator >= 1;

        // hideObject is active whenever the panel is at least partly shown.
        if (hideObject != null)
            hideObject.SetActive(denominator > 0);

        UpdateCropMode();

    }

    /// <summary>
    /// 選択ボタンを出している時のタッチ処理
    /// </summary>
    void UpdateCropMode()
    {
        // Only the first touch is read; mouse input is not checked.
        if (!CropMode && !HarvestMode)
            return;

        pos = Vector3.zero;
        bool down = false;

        //入力があれば
        if (Input.touchCount > 0)
        {
            this.touch = Input.GetTouch(0);
            pos = this.touch.position;
            // Releasing or cancelling that touch ends both modes and clears CropData, wherever the
            // touch was.
            if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
            {//放した
                down = true;
            }
        }

        if (down)
        {

            CropMode = false;
            HarvestMode = false;

            CropData = null;
        }    
    }
    /// <summary>
    /// Toggles the collider's whole GameObject, while Update only toggles the collider component.
    /// </summary>
    public void SetCancelColliderTutorial(bool active)
    {
        if (cancelCollider == null)
            return;
        cancelCollider.gameObject.SetActive(active);     
    }

    public void SelectPlant(Mst_Item selectPlant)
    {
        this.selectPlant = selectPlant;
        // Sprite names are "item_" plus the item id, the same pattern SelectVegetablesButton uses.
        this.createPlantSprite.atlas = MainManager.instance.atlasList.GetItemAtlas(selectPlant);
        this.createPlantSprite.spriteName = "item_" + selectPlant.id;

        // The label is the plant's name followed by the localized text under key 684.
        createPlantNameLabel.text = (selectPlant.GetName(LocalizationCustom.LocalizeType.Normal) + LocalizationCustom.Get("684", LocalizationCustom.LocalizeType.Normal));

        // The tutorial step is recorded and advanced before the confirm window opens.
        CityTutorial.SetData(CityTutorial.Place.StartPlant, false);
        EventTutorialManager.NextPhaseStatic();

        confirmWindow.openFlag = true;
    }

    /// <summary>
    /// Depends on SelectPlant having set selectPlant and on Open having set selectPlanter.
    /// </summary>
    public void StartPlant()
    {
        SoundManager.PlaySE("TreeConstruction");

        CityTutorial.SetData(CityTutorial.Place.SkipPlant, false);
        EventTutorialManager.NextPhaseStatic();
        this.selectPlanter.StartPlant(selectPlant);
        confirmWindow.openFlag = false;
        // Clearing open makes Update fade the panel out.
        open = false;
    }
}
