using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 着せ替えパーツ: one slot of a cat's outfit (head, face or clothes). Its children are the items
/// of the slot; the child whose name ends in the item number is shown, item 0 shows none.
/// </summary>
public class DressUp : MonoBehaviour
{
    public enum Type
    {
        head,
        face,
        clothes,
        Max,
    }

    /// <summary>
    /// Highest item number of each type; items run from 1 to this, 0 is none.
    /// </summary>
    public static int[] TypeItemMax = new int[] { 10, 10, 10 };

    public Type type;

    [SerializeField]
    private List<GameObject> itemList = new List<GameObject>();
    [SerializeField]
    private List<int> itemNoList = new List<int>();

    private int itemNo = -1;

    /// <summary>
    /// The item worn; setting it shows that item's child and hides the rest.
    /// </summary>
    public int ItemNo
    {
        get { return itemNo; }
        set
        {
            if (itemNo == value)
            {
                return;
            }
            itemNo = value;
            ChangeItem();
        }
    }

    /// <summary>
    /// Collects the item children. A child named "head_3" (or "3") is item 3; a child without a
    /// number takes its place among the children, counted from 1.
    /// </summary>
    public void Set()
    {
        itemList.Clear();
        itemNoList.Clear();
        for (int i = 0, max = transform.childCount; i < max; ++i)
        {
            GameObject child = transform.GetChild(i).gameObject;
            string name = child.name;
            int no;
            if (!int.TryParse(name.Substring(name.LastIndexOf('_') + 1), out no))
            {
                no = i + 1;
            }
            itemList.Add(child);
            itemNoList.Add(no);
        }
        itemNo = -1;
        ItemNo = 0;
    }

    private void ChangeItem()
    {
        for (int i = 0, max = itemList.Count; i < max; ++i)
        {
            if (itemList[i] == null)
            {
                continue;
            }
            itemList[i].SetActive(i < itemNoList.Count && itemNoList[i] == itemNo);
        }
    }
}
