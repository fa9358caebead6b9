using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 着せ替えウィンドウ: one tab per dress type; the tab's items from 1 to DressUp.TypeItemMax, each
/// with the cat wearing it. Items owned since the tab was last looked at are marked new.
/// </summary>
public class DressUpWindow : MonoBehaviour
{
    public MessageWindow messageWindow;
    /// <summary>The cat in the room that wears the outfit.</summary>
    public HamsterAnimation hamsterAnimation;
    /// <summary>Buys room for one more worn item.</summary>
    public BuyDiamondButton dressCapacityPlusButton;
    public DressUp.Type baseCategory = DressUp.Type.head;
    public List<DressUpItem> dressUpItemList = new List<DressUpItem>();

    [SerializeField]
    private CageManager cageManager;
    [SerializeField]
    private DressUpItem dressUpItemBase;
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private UILabel capacityLabel;
    /// <summary>One per dress type, in DressUp.Type order.</summary>
    [SerializeField]
    private List<UISprite> tabSpriteList = new List<UISprite>();

    private const string OldDressUpKey = "DressUpWindow.OldDressUp_";

    public void Open()
    {
        // The server's product info sets what one more worn item costs.
        BuyDiamondButton.UpdatePrice(BuyDiamondButton.ItemType.DressCapacity, DiamondShop.DressCapacityPrice, DiamondShop.DressCapacityPriceTypeDiamond);
        CreateShopitemList();
        UpdateStatus();
        messageWindow.openFlag = true;
    }

    private void Close()
    {
        SetOldDressUpString(baseCategory);
        messageWindow.openFlag = false;
    }

    /// <summary>
    /// Tab buttons send the type number.
    /// </summary>
    private void ClickTab(string index)
    {
        int type;
        if (!int.TryParse(index, out type) || type < 0 || type >= (int)DressUp.Type.Max)
        {
            return;
        }
        // Leaving a tab counts its items as seen.
        SetOldDressUpString(baseCategory);
        baseCategory = (DressUp.Type)type;
        CreateShopitemList();
    }

    /// <summary>
    /// Builds the items of the open tab. Their own Update shows owned, worn and count.
    /// </summary>
    public void CreateShopitemList()
    {
        if (dressUpItemBase == null)
        {
            return;
        }
        int max = DressUp.TypeItemMax[(int)baseCategory];
        List<int> oldList = GetOldDressUpList(baseCategory);

        dressUpItemBase.gameObject.SetActive(true);
        for (int i = 0; i < max; i++)
        {
            if (dressUpItemList.Count <= i)
            {
                DressUpItem item = Instantiate(dressUpItemBase);
                item.transform.SetParent(dressUpItemBase.transform.parent, false);
                dressUpItemList.Add(item);
            }
            int itemNo = i + 1;
            DressUpItem dressUpItem = dressUpItemList[i];
            dressUpItem.cageManager = cageManager;
            dressUpItem.dressUpWindow = this;
            dressUpItem.category = baseCategory;
            dressUpItem.itemNo = itemNo;
            if (dressUpItem.itemSprite != null)
            {
                dressUpItem.itemSprite.spriteName = "dress_" + baseCategory.ToString() + "_" + itemNo;
            }
            if (dressUpItem.newSprite != null)
            {
                dressUpItem.newSprite.SetActive(SaveData.instance.GetDress(baseCategory, itemNo) != 0 && !oldList.Contains(itemNo));
            }
            dressUpItem.gameObject.SetActive(true);
        }
        for (int i = max, l = dressUpItemList.Count; i < l; i++)
        {
            dressUpItemList[i].gameObject.SetActive(false);
        }
        dressUpItemBase.gameObject.SetActive(false);
        if (grid != null)
        {
            grid.Reposition();
        }

        for (int i = 0, l = tabSpriteList.Count; i < l; i++)
        {
            if (tabSpriteList[i] != null)
            {
                tabSpriteList[i].color = i == (int)baseCategory ? Color.white : Color.gray;
            }
        }
    }

    /// <summary>
    /// Bought room for one more worn item (dressCapacityPlusButton's success).
    /// </summary>
    private void AddCapacity()
    {
        SaveData.instance.data.dressCapacity++;
        SaveData.instance.Save();
        UpdateStatus();
    }

    /// <summary>
    /// Worn items out of the room the player has for them.
    /// </summary>
    public void UpdateStatus()
    {
        if (capacityLabel != null)
        {
            capacityLabel.text = SaveData.instance.GetDressUseNum() + "/" + SaveData.instance.data.dressCapacity;
        }
    }

    /// <summary>
    /// Remembers the items of a type owned now, so none of them counts as new any more.
    /// </summary>
    public void SetOldDressUpString(DressUp.Type category)
    {
        List<string> owned = new List<string>();
        for (int itemNo = 1, max = DressUp.TypeItemMax[(int)category]; itemNo <= max; itemNo++)
        {
            if (SaveData.instance.GetDress(category, itemNo) != 0)
            {
                owned.Add(itemNo.ToString());
            }
        }
        PlayerPrefs.SetString(OldDressUpKey + category.ToString(), string.Join(",", owned.ToArray()));
    }

    private static List<int> GetOldDressUpList(DressUp.Type category)
    {
        List<int> list = new List<int>();
        string[] items = PlayerPrefs.GetString(OldDressUpKey + category.ToString(), string.Empty).Split(',');
        for (int i = 0; i < items.Length; i++)
        {
            int itemNo;
            if (int.TryParse(items[i], out itemNo))
            {
                list.Add(itemNo);
            }
        }
        return list;
    }
}
