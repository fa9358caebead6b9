/*
 * Opens a window for choosing a cat to send to a care building, and starts that care. Open(type)
 * finds a free building of the given type and passes it to Open(FurnitureManager). That method
 * stores the building in the furnitureManager field, which blocks further opens until CloseFinish
 * clears it. SetInfo then fills a reused list of buttons, one per cat, and flags the cats already
 * in care at that building type. SelectCat stores the tapped cat and shows the confirmation
 * window, and StartCare hands that cat to the stored building.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class CareSelectWindow : MonoBehaviour
{
    [SerializeField]
    private GameObject activeFalseObject;

    [SerializeField]
    private MessageWindow animalSelectWindow;

    [SerializeField]
    private MessageWindow confirmationWindow;

    [SerializeField]
    private CareSelectButton careSelectButtonBase;

    [SerializeField]
    private UIGrid scrollGrid;

    [SerializeField]
    private UISprite buildingSprite;

    private FurnitureManager furnitureManager;

    public UIScrollView uIScrollView;

    [SerializeField]
    private Camera fieldCamera;

    /// <summary>
    /// Assigned in Start, so it stays null until this component has started.
    /// </summary>
    public static CareSelectWindow Instance = null;

    /// <summary>
    /// Buttons are cloned on demand and kept for later openings, so this list only grows; unused
    /// entries are hidden instead of destroyed.
    /// </summary>
    private List<CareSelectButton> careSelectButtonList = new List<CareSelectButton>();

    /// <summary>
    /// Written by SelectCat and read by StartCare, so a cat must be selected before care is
    /// started.
    /// </summary>
    private Tbl_User_Item selectCat;

    void Start()
    {
        Instance = this;

        activeFalseObject.SetActive(false);
        careSelectButtonBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// The first building of a matching type is kept unless a later match has createNo 0, which
    /// replaces it. For example, matches with createNo 2, 0, 0 select the third. If nothing
    /// matches, neither the camera nor the touched building changes.
    /// </summary>
    public void MoveCamera (int type) 
    {
        FurnitureManager furnitureManager = null;

        List<FurnitureManager> buildingList = CreateFurniture.buildingList;
		for (int i = 0, max = buildingList.Count; i < max; i++) 
        {
            if (buildingList[i].mstBuilding.type == type)
            {
                if (buildingList[i].buildingItem.createNo == 0 || furnitureManager == null)
                {
                    furnitureManager = buildingList[i];
                }
            }
        }

        if (furnitureManager != null)
        {
            if (fieldCamera != null)
            {
                fieldCamera.transform.SetLocalPosition (furnitureManager.transform.localPosition);
            }

            FurnitureManager.touchEventDownFurniture = furnitureManager;
        }
    }

    /// <summary>
    /// Only a building with createNo 0 and no rest time left qualifies, and the first one found is
    /// opened. If none qualifies, the call does nothing.
    /// </summary>
    public void Open (int type)
    {
        List<FurnitureManager> buildingList = CreateFurniture.buildingList;
		for (int i = 0, max = buildingList.Count; i < max; i++) 
        {
            if (buildingList[i].mstBuilding.type == type)
            {
                if (buildingList[i].buildingItem.createNo == 0 &&
                    buildingList[i].buildingItem.restTime <= 0f)
                {
                    Open (buildingList[i]);

                    return;
                }
            }
        }
    }

    public void Open (FurnitureManager furnitureManager)
    {
        // A building is already shown, and CloseFinish must run before another one can be opened.
        if (this.furnitureManager != null)
        {
            return;
        }

        if (activeFalseObject != null)
        {
            activeFalseObject.SetActive (true);
        }

        this.furnitureManager = furnitureManager;

        SetInfo ();
    }

    public void CloseFinish()
    {
        // Clearing the building lets the next Open call go through.
        furnitureManager = null;

        if (activeFalseObject != null)
        {
            activeFalseObject.SetActive (false);
        }
    }

    private void SetInfo()
    {
        animalSelectWindow.openFlag = true;

        buildingSprite.spriteName = furnitureManager.GetSpriteName (false);
        buildingSprite.atlas = MainManager.instance.atlasList.GetBuildingAtlas (furnitureManager.mstBuilding);

        if (furnitureManager != null && fieldCamera != null) 
        {
            fieldCamera.transform.SetLocalPosition (furnitureManager.transform.localPosition);
        }

        // 新着順のキャットデータを取得.
        List<Tbl_User_Item> catList = CageManager.GetCageCats (0);

        // お世話の順番のキャットデータを取得.
        List<Tbl_User_Item> runOrderList = SaveData.instance.GetRunOrderList ();

        for (int i = 0, max = catList.Count; i < max; i++) 
        {
            // A new button is cloned only when the pool has fewer buttons than there are cats. It
            // is parented beside the template with local scale 1.
            if (careSelectButtonList.Count <= i)
            {
                CareSelectButton careSelectButton = Instantiate (careSelectButtonBase);
                careSelectButton.transform.SetParent (careSelectButtonBase.transform.parent, false);
                careSelectButton.transform.SetLocalScale (1f);

                careSelectButtonList.Add (careSelectButton);
            }

            bool careing = false;

            // Only run-order entries of the Home kind for this building's type are checked. A cat
            // counts as in care when both its item id and its identity number match an entry whose
            // state05 exceeds state06.
            for (int ii = 0, iiMax = runOrderList.Count; ii < iiMax; ii++)
            {
                if (runOrderList[ii].state03 != (int)SaveData.BuildingArrayType.Home ||
                    runOrderList[ii].state04 != furnitureManager.mstBuilding.type)
                {
                    continue;
                }

                if (runOrderList[ii].state02 == catList[i].item_id &&
                    OrderManager.GetOrderIdentityNo(runOrderList[ii].state02, runOrderList[ii].state08) == catList[i].state03)
                {
                    if (runOrderList[ii].state05 > runOrderList[ii].state06)
                    {
                        careing = true;

                        break;
                    }
                }
            }                


            careSelectButtonList[i].SetInfo (catList[i], careing);
            careSelectButtonList[i].gameObject.SetActive (true);
        }

        // Leftover pooled buttons are hidden. For example, with 5 buttons and 3 cats, buttons 3
        // and 4 are turned off.
        for (int i = catList.Count, max = careSelectButtonList.Count; i < max; i++) 
        {
            careSelectButtonList[i].gameObject.SetActive (false);
        }

        // Lays the grid out again after buttons have been shown or hidden.
        scrollGrid.Reposition ();
    }

    public void SelectCat (Tbl_User_Item catData)
    {
        CityTutorial.SetData (CityTutorial.Place.StartCare, false);

        selectCat = catData;

        confirmationWindow.openFlag = true;
    }

    public void StartCare ()
    {
        animalSelectWindow.openFlag = false;
        confirmationWindow.openFlag = false;

        CityTutorial.SetData (CityTutorial.Place.SkipCare, false);

        // Relies on the building stored by Open and the cat stored by SelectCat.
        furnitureManager.StartCare (selectCat.item_id, selectCat.state03);
    }
}
