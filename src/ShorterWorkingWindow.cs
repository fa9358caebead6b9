/*
 * Lets the player spend diamonds to shorten a furniture item's remaining time, through a single
 * window instance registered in Awake. OpenWindow stores the target and shows the message window.
 * Update then polls the current cost each frame and displays it. It closes the windows once the
 * cost drops to zero (if it was positive when opened) or the item's rest time runs out. ClickOk
 * checks the diamond balance, deducts the cost, sends a history record, applies the shortening and
 * saves.
 */
using UnityEngine;
using System;

public class ShorterWorkingWindow : MonoBehaviour
{
    [SerializeField]
    MessageWindow messageWindow;
    [SerializeField]
    MessageWindow confirmsionWindow;
    [SerializeField]
    BuyDiamondWindow buyDiamondWindow;
    [SerializeField]
    UILabel payNum;
    IShorterFurniture shorterFurniture;
    int payValue;
    Action action;
    bool autoClose;
    private void Awake()
    {
        instance = this;
    }

    static ShorterWorkingWindow instance = null;

    static public void OpenWindow(IShorterFurniture shorterFurniture)
    {
        // Calls made before any window has run Awake are ignored.
        if (instance != null)
            instance._OpenWindow(shorterFurniture);
    }
    public void _OpenWindow(IShorterFurniture shorterFurniture)
    {
        this.shorterFurniture = shorterFurniture;
        // Auto-closing on a zero cost applies only if the item cost something when opened;
        // otherwise only rest time reaching zero closes it.
        autoClose = shorterFurniture.GetShorteningValue() > 0;
        messageWindow.openFlag = true;
    }

    private void Update()
    {
        if (shorterFurniture == null)
            return;
        payValue = shorterFurniture.GetShorteningValue();
        // Since && binds tighter than ||, rest time reaching zero closes the window whatever
        // autoClose is.
        if (payValue <= 0 && autoClose || shorterFurniture.BuildingItem.restTime <= 0)
            AllClose();
        else
            payNum.text = payValue.ToString();
    }

    public void ClickOk()
    {
        if (shorterFurniture != null)
        if(buyDiamondWindow.CheckCurrency(true, BuyDiamondButton.CurrencyType.Diamond, payValue))
        {
            if (payValue > 0)
            {
                SaveData.instance.data.diamondPoint -= payValue;
                // Defaults to RestTime and becomes Construction while the user item is being
                // created. A building item with createNo 0 is checked last, so it ends as CoolTime
                // even when the item is being created.
                Place place = Place.RestTime;
                int itemNo = 0;
                int maxTime = 0;
                int restTime = 0;
                if (shorterFurniture.UserItem != null && shorterFurniture.UserItem.use_flag == WorkshopController.PROCESS_STATE.CREATING)
                    place = Place.Construction;
                if (shorterFurniture.BuildingItem != null)
                {
                    // A positive createNo is reported in preference to itemNo.
                    itemNo = shorterFurniture.BuildingItem.createNo > 0 ? shorterFurniture.BuildingItem.createNo : shorterFurniture.BuildingItem.itemNo;
                    maxTime = (int)shorterFurniture.BuildingItem.maxTime;
                    restTime = (int)shorterFurniture.BuildingItem.restTime;
                    if (shorterFurniture.BuildingItem.createNo == 0)
                        place = Place.CoolTime;
                }
                SendHistory(place, shorterFurniture.MstBuilding.category, itemNo, payValue, maxTime, restTime);
            }
            // Shortening is still applied when the cost is zero, just without a deduction or
            // history record.
            shorterFurniture.SuccessShortening();
            SaveData.instance.Save();
            AllClose();
            SoundManager.PlaySE("UseDiamond");
        }
    }

    public void AllClose()
    {
        messageWindow.openFlag = false;
        confirmsionWindow.openFlag = false;
        // Clearing the target stops Update from polling.
        shorterFurniture = null;
    }

    public void CloseWindow()
    {
        if(messageWindow != null)
            messageWindow.openFlag = false;
    }

    public bool CheckOpen()
    {
        if (messageWindow == null)
            return false;
        return messageWindow.openFlag;
    }

    public enum Place
    {
        Construction,
        RestTime,
        Recipe,
        Order,
        CoolTime,
    }

    public static void SendHistory(Place place, int buildingCategory, int itemNo, int diamondNum, int maxTime, int restTime, int itemIdBuy = -1)
    {
        // A negative itemIdBuy is sent as 0, and the balance sent is the one after ClickOk's
        // deduction.
        BuyDiamondWindow.SendUserItemsData(88, itemIdBuy >= 0 ? itemIdBuy : 0, (int)place, buildingCategory, restTime, maxTime, itemNo, diamondNum, SaveData.instance.data.diamondPoint);
    }
}
