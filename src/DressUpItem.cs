/*
 * Each frame this component reads the saved count of one dress item and shows whether it is owned,
 * worn, and how many are held, with a hamster preview. Clicking it switches the item between worn
 * and owned in SaveData. Putting an item on is blocked by the dress capacity. After any change the
 * window's list, preview and status are rebuilt, and the tutorial is told which item was used.
 */
using UnityEngine;

public class DressUpItem : MonoBehaviour
{
    public CageManager cageManager;
    public DressUpWindow dressUpWindow;
    public HamsterAnimation hamsterAnimation;

    public DressUp.Type category;
    public int itemNo;

    public UISprite itemSprite;
    public UILabel itemNumLabel;
    public UISprite checkSprite;

    public bool useFlag;
    public bool haveFlag;

    public int unlockLevel;

    public GameObject newSprite;

    private void Update()
    {
        if( SaveData.instance == null )
        { 
            return;
        }
        int itemHaveNum = SaveData.instance.GetDress(category, itemNo);
        // The sign of the saved count encodes use: -2 gives useFlag and haveFlag true, 3 gives
        // haveFlag only, and 0 gives neither.
        useFlag = itemHaveNum <= -1;
        haveFlag = itemHaveNum >= 1 || useFlag;

        itemSprite.gameObject.SetActive(!haveFlag);
        hamsterAnimation.gameObject.SetActive(haveFlag);
        checkSprite.gameObject.SetActive(useFlag);

        DressUp.Type type = DressUp.Type.Max;
        // The first three DressUp.Type values are walked, so the preview shows this item only in
        // the window's base category and 0 in the others.
        for ( int i = 0; i < 3; i++)
        {
            type = (DressUp.Type)i;
            hamsterAnimation.ChangeDressItemNo(type, type == dressUpWindow.baseCategory ? itemNo : 0);
        }

        if (itemNumLabel != null)
        {
            if (itemHaveNum == 0)
            {
                itemNumLabel.text = string.Empty;
            }
            else
            {
                // The sign is stripped, so a worn item with -2 shows "x2".
                itemNumLabel.text = "x" + (itemHaveNum < 0 ? -itemHaveNum : itemHaveNum);
            }
        }
    }

    private bool NotRemoveItem()
    {
        bool isNotRemove = false;

        return isNotRemove;
    }

    private void Click()
    {
        if(!haveFlag)
        {
            return;
        }

        // NotRemoveItem returns false as shown, so this guard does not stop a worn item from being
        // taken off.
        if (NotRemoveItem() && useFlag)
        {
            return;
        }

        if (useFlag)
        {
            SaveData.instance.SetDress(category, itemNo, SaveData.UseFlag.Have);
        }
        else
        {
            // With capacity 2 and 2 items worn, a new item opens the buy window. If CheckDressUse
            // reports this category already in use, the item is put on anyway.
            if (SaveData.instance.data.dressCapacity <= SaveData.instance.GetDressUseNum() && SaveData.instance.CheckDressUse(category) == false )
            {
                dressUpWindow.dressCapacityPlusButton.OpenBuyWindow();
                return;
            }

            SaveData.instance.SetDress(category, itemNo, SaveData.UseFlag.Use);
            if (newSprite != null && newSprite.activeInHierarchy)
            {
                newSprite.SetActive( false );
                // Putting an item on clears its new marker once.
                dressUpWindow.SetOldDressUpString(category);
            }
        }

        dressUpWindow.CreateShopitemList();
        dressUpWindow.hamsterAnimation.SetDress();
        dressUpWindow.UpdateStatus();
        cageManager.EndDressTutorial(itemNo);
    }
}
