/*
 * Fills one cell of the collection list, for either a collection item or a furniture colour, and
 * forwards taps to CollectionListWindow. Both Initialize overloads read the owned count, then lock
 * the cell and disable its collider when the count is 0. They turn the count into a star rank
 * through the window's rank table and compare that rank with the saved reward rank to set the
 * complete and reward flags. Each returns whether anything is owned, and Click or ClickFurniture
 * passes the cell to the window's detail view.
 */
using UnityEngine;

public class CollectionListItem : MonoBehaviour {

    [SerializeField]
    private CollectionListWindow collectionListWindow = null;

    [SerializeField]
    private UISprite icon = null;
    [SerializeField]
    private GameObject[] starObjects = null;
    [SerializeField]
    private BoxCollider collider = null;        // アイテム持ってない時は押せないような処理
    [SerializeField]
    private GameObject lockObject = null;

    // 全て取れた時に表示するオブジェクト
    [SerializeField]
    private GameObject completeObject = null;

    // フラグオブジェクト
    [SerializeField]
    private GameObject flagObject = null;




    // 現在の数
    public int currentNum { get; private set; }

    // Mst_Item
    public Mst_Item mstItem { get; private set; }

    // 現在の星の数
    public int rank { get; private set; }

    // 報酬があるかどうか
    public bool isReward { get; private set; }

    // CollectionRank
    public CollectionListWindow.CollectionRank collectionRank { get; private set; }

    public bool Initialize(Mst_Item mstItem)
    {
        // A null item returns false and leaves the cell's previous display untouched.
        if (mstItem == null) { return false; }
        this.mstItem = mstItem;

        icon.atlas = MainManager.instance.atlasList.GetItemAtlas(mstItem);
        icon.spriteName = "item_" + mstItem.id;

        // 現在の数を取得する
        currentNum = SaveData.instance.GetItemCityNum(ORMAccessMst.MstItemCategory.collection, CollectionListWindow.ConvertToCollectionId(mstItem.id));


        // Owning at least one unlocks the cell and enables its collider; a count of 0 keeps it
        // locked and untappable.
        bool ret = (currentNum != 0);

        // ロックするかどうか
        lockObject.SetActive(!ret);

        // Collider設定
        collider.enabled = ret;


        // CollectionRankを調べる
        collectionRank = CollectionListWindow.GetCollectionRank(CollectionListWindow.ConvertToCollectionId(mstItem.id));

        // 今の数からランクを取得
        rank = CollectionListWindow.GetRank(collectionRank, currentNum);

        // 星の色を塗る
        for (int i = 0, iMax = starObjects.Length; i < iMax; i++)
        {
            // Rank n lights the first n stars; for example, rank 2 with three stars shows two.
            starObjects[i].SetActive(i < rank);
        }


        // 全て取れたかどうか
        int rankFlag = SaveData.instance.GetItemCityNum(ORMAccessMst.MstItemCategory.collectionRank, CollectionListWindow.ConvertToCollectionId(mstItem.id));
        // The saved collectionRank value is the highest reward rank already taken; MaxRank or
        // above is shown as complete.
        completeObject.SetActive(rankFlag >= CollectionListWindow.MaxRank);


        // 報酬があるかどうか
        isReward = (rank > rankFlag);
        // A reward is waiting when the star rank exceeds the rank already taken, such as rank 3
        // against a saved 1.
        flagObject.SetActive(isReward);

        return ret;
    }







    // 建物の色
    public int buildingColor { get; private set; }

    /// <summary>
    /// 家具をセットする
    /// </summary>
    public bool Initialize(int buildingColor)
    {
        // Only the sprite name changes here, so the icon keeps its current atlas, and this
        // overload does not set mstItem.
        icon.spriteName = "Furniture_Icon_" + buildingColor;
        this.buildingColor = buildingColor;

        // A furniture colour maps to a collection id by adding 40, so colour 2 reads collection id
        // 42 for both the count and the reward rank.
        int collectionId = 40 + buildingColor;

        // 現在の数を取得する
        currentNum = SaveData.instance.GetItemCityNum(ORMAccessMst.MstItemCategory.collection, collectionId);


        bool ret = (currentNum != 0);

        // ロックするかどうか
        lockObject.SetActive(!ret);

        // Collider設定
        collider.enabled = ret;


        // CollectionRankを調べる
        collectionRank = CollectionListWindow.GetCollectionRank(collectionId);

        // 今の数からランクを取得
        rank = CollectionListWindow.GetRank(collectionRank, currentNum);

        // 星の色を塗る
        for (int i = 0, iMax = starObjects.Length; i < iMax; i++)
        {
            starObjects[i].SetActive(i < rank);
        }


        // 全て取れたかどうか
        int rankFlag = SaveData.instance.GetItemCityNum(ORMAccessMst.MstItemCategory.collectionRank, collectionId);
        completeObject.SetActive(rankFlag >= CollectionListWindow.MaxRank);


        // 報酬があるかどうか
        isReward = (rank > rankFlag);
        flagObject.SetActive(isReward);

        return ret;
    }







    /// <summary>
    /// クリックされたらDetail開く
    /// </summary>
	public void Click()
    {
        // Passes the cell itself, so the window gets its rank, count and reward state together.
        collectionListWindow.OpenDetail(this);
    }


    /// <summary>
    /// 家具クリック
    /// </summary>
	public void ClickFurniture()
    {
        collectionListWindow.OpenFurnitureDetail(this);
    }
}
