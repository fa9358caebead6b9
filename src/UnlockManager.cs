using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tells the player what was just unlocked (an achievement's reward): the item's picture and
/// count in a window. Unlocks that come while the window is open wait their turn.
/// </summary>
public class UnlockManager : MonoBehaviour
{
    [SerializeField]
    private MessageWindow unlockWindow;
    [SerializeField]
    private UISprite itemSprite;
    [SerializeField]
    private UILabel itemNumLabel;
    [SerializeField]
    private UILabel messageLabel;

    private class UnlockItem
    {
        public BuyDiamondWindow.Category category;
        public int itemId;
        public int itemNum;
    }

    private Queue<UnlockItem> unlockQueue = new Queue<UnlockItem>();

    public void UnlockAchieve(BuyDiamondWindow.Category category, int itemId, int itemNum)
    {
        unlockQueue.Enqueue(new UnlockItem { category = category, itemId = itemId, itemNum = itemNum });
        if (!unlockWindow.openFlag)
        {
            OpenNext();
        }
    }

    private void Update()
    {
        if (unlockQueue.Count > 0 && !unlockWindow.openFlag)
        {
            OpenNext();
        }
    }

    private void OpenNext()
    {
        if (unlockQueue.Count <= 0)
        {
            return;
        }
        UnlockItem item = unlockQueue.Dequeue();
        BuyDiamondWindow.SetSpriteName(itemSprite, item.category, item.itemId, false);
        itemNumLabel.text = "x" + item.itemNum;
        if (messageLabel != null)
        {
            messageLabel.text = LocalizationCustom.Get("630");
        }
        unlockWindow.openFlag = true;
    }
}
