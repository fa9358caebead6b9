/*
 * Shows one building entry in the shop and drives its purchase. Init or SetBuilding fills the
 * entry from a building master record: price, currency, category, icons, lock state and whether
 * the buy collider is enabled. OpenConfirmationWindow registers the entry as
 * shopWindow.currentShopItem. SetPriceAndBuy writes the price into the static
 * BuyDiamondButton.itemList and checks currency, then hands placement to CreateFurniture or
 * ExtensionManager while the shop window is moved off screen. BuySuccess or BuyCancel later
 * restores the window. SetBuilding must run first, because every later step reads the fields it
 * sets.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.IO;
using static ORMAccess;
using static ORMAccessMst;
public class ShopItem : MonoBehaviour
{

#region variabes

    /// <summary>
    /// ショップウインドウ
    /// </summary>
    public ShopWindow shopWindow;
    /// <summary>
    /// ダイアモンド購入ボタン
    /// </summary>
    public BuyDiamondButton buyDiamondButton;
    /// <summary>
    /// 購入ボタンのサイズ
    /// </summary>
    private Vector2 defaultSize = new Vector2(0, 0);
    /// <summary>
    /// 売り切れオブジェ
    /// </summary>
    public GameObject soldOutObject;
    /// <summary>
    /// カテゴリーアイコンのサイズ
    /// </summary>
    private int catIconSize = 80;
    /// <summary>
    /// 通貨の種類
    /// </summary>
    private int currencyType = 0;
    /// <summary>
    /// 購入ボタンのコライダー
    /// </summary>
    [SerializeField]
    private BoxCollider buttonCollider;
    /// <summary>
    /// NEWリリースオブジェ
    /// </summary>
    [SerializeField]
    private GameObject newReleaseObject;
    /// <summary>
    /// おくファンクションあるフラグ
    /// </summary>
    [SerializeField]
    private GameObject putOnFunction;
    /// <summary>
    /// おとファンクションあるフラグ
    /// </summary>
    [SerializeField]
    private GameObject soundFunction;
    /// <summary>
    /// 獲得板人数
    /// </summary>
    [SerializeField]
    private UISprite createItemSprite;
    /// <summary>
    /// 獲得人数
    /// </summary>
    [SerializeField]
    private UILabel createNumLabel;
    /// <summary>
    /// お金のアイコン
    /// </summary>
    [SerializeField]
    private UISprite payIcon;
    /// <summary>
    /// 値段
    /// </summary>
    private int price;
    /// <summary>
    /// コインか、という意味で使われてるっぽい
    /// </summary>
    private bool coin = true;
    /// <summary>
    /// 家具かデコレーションか内装かグッズか
    /// </summary>
    public ORMAccessMst.BuildingCategory buildingCategory { get; private set; }
    /// <summary>
    /// ロックオブジェ
    /// </summary>
    [SerializeField]
    private GameObject lockObject;
    /// <summary>
    /// 解放レベル
    /// </summary>
    [SerializeField]
    private UILabel unlockLevelLabel;
    /// <summary>
    /// レシピフラグ
    /// </summary>
    public bool recipeFlag = false;
    /// <summary>
    /// アイテム画像
    /// </summary>
    [SerializeField]
    private UISprite recipeItemSprite;
    /// <summary>
    /// Goldの値段
    /// </summary>
    [SerializeField]
    private UILabel recipeMoneyLabel;
    /// <summary>
    /// 素材の最大数４つ
    /// </summary>
    [SerializeField]
    private List<UISprite> recipeMaterialSpriteList = new List<UISprite>();
    /// <summary>
    /// 素材の個数
    /// </summary>
    [SerializeField]
    private List<UILabel> recipeMaterialNumList = new List<UILabel>();
    /// <summary>
    /// アイテム名
    /// </summary>
    [SerializeField]
    private UILabel recipeNameLabel;
    /// <summary>
    /// 必要時間
    /// </summary>
    [SerializeField]
    private UILabel recipeTimeLabel;
    /// <summary>
    /// アイテム
    /// </summary>
    [SerializeField]
    private CreateFurniture createFurniture;
    /// <summary>
    /// エクステンションマネージャー
    /// </summary>
    [SerializeField]
    private ExtensionManager extensionManager;

    /// <summary>
    /// Reset to false by each SetBuilding call. When BuySuccess reads it as true, the confirmation,
    /// message and new-item windows are left open.
    /// </summary>
    public bool continueFlag = false;

    #endregion

    #region properties

    /// <summary>建物マスタ</summary>
    public Mst_Building building { get; private set; }

    // 建物ID
    public int cityItemId { get; private set; }
    /// <summary>
    /// Building type from the master record, passed with buildingCategory to
    /// CreateFurniture.CheckLimit.
    /// </summary>
    public int type { get; private set; }
    #endregion

    /// <summary>
    /// 初期化する
    /// </summary>
    /// <param name="mstShopItem"></param>
    /// <param name="newRelease"></param>
    public void Init(Mst_Shop_Item mstShopItem, bool newRelease)
    {
        // Without the buy button nothing is set up, so the entry keeps whatever state it had
        // before.
        if (buyDiamondButton == null) return;

        if (newReleaseObject != null)
        {
            newReleaseObject.SetActive(newRelease);
        }

        // A shop record that is not a Mst_Building becomes null through the as cast, and
        // SetBuilding then hides this entry.
        SetBuilding(mstShopItem as Mst_Building);
    }

    private void Update()
    {
    }

    /// <summary>
    /// 建物情報をセットします
    /// </summary>
    /// <param name="building"></param>
    public void SetBuilding(Mst_Building building = null)
    {
        // Recipe entries skip building setup entirely, so a recipe item keeps its previous
        // visuals.
        if (recipeFlag) return;
        if (SaveData.instance == null) return;

        this.building = building;
        // A null record deactivates the whole entry, leaving the other fields as they were.
        if (building == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        // The two currency fields are derived separately. currencyType is 0 only when money_type
        // is 1 and goes to CheckCurrency. coin is true only when money_type is 0 and chooses the
        // icon and the itemList currency. For example, money_type 2 gives currencyType 1 and coin
        // false.
        currencyType = building.money_type == 1 ? 0 : 1;
        cityItemId = building.id;
        price = building.money;
        type = building.type;
        coin = building.money_type == 0;

        // 念のため毎回アクティブにして有効に
        buttonCollider.enabled = true;
        // Only category 1 (maker) can disable the collider here, through SetMakerBuyButton. A
        // category outside 0 to 4 matches no case, so itemType and buildingCategory keep the
        // values from the previous building.
        switch (building.category)
        {
            case 0:
                buyDiamondButton.itemType = BuyDiamondButton.ItemType.Building;
                buildingCategory = BuildingCategory.building;
                SetBuyButton();
                break;
            case 1:
                buyDiamondButton.itemType = BuyDiamondButton.ItemType.Maker;
                buildingCategory = BuildingCategory.maker;
                SetMakerBuyButton();
                break;
            case 2:
                buyDiamondButton.itemType = BuyDiamondButton.ItemType.Decoration1;
                buildingCategory = BuildingCategory.decoration;
                SetBuyButton();
                break;
            case 3:
                buyDiamondButton.itemType = BuyDiamondButton.ItemType.Interior;
                buildingCategory = BuildingCategory.interior;
                SetBuyButton();
                break;
            case 4:
                buyDiamondButton.itemType = BuyDiamondButton.ItemType.Goods;
                buildingCategory = BuildingCategory.goods;
                SetBuyButton();
                break;
        }
        // Sprite names are built from the building id, so id 12 looks up "building_12" in the
        // atlas chosen for that building.
        recipeItemSprite.spriteName = "building_" + cityItemId;
        recipeItemSprite.atlas = MainManager.instance.atlasList.GetBuildingAtlas(building);
        // 金銀のアイコン
        payIcon.spriteName = GetCreateItemSpriteName(coin);
        // 銀・金の値段
        recipeMoneyLabel.text = "" + price;
        SetItemName();
        //獲得人数
        createItemSprite.spriteName = "coin";
        // The label always shows a coin icon and "+create_num", whatever currency the building
        // costs.
        createNumLabel.text = "+" + building.create_num;
        //解放レベル
        SaveData.Level level = SaveData.instance.GetLevel();
        // The label is the localized text for key "298" followed by the release level number.
        unlockLevelLabel.text = LocalizationCustom.Get("298", LocalizationCustom.LocalizeType.Normal) + building.release_lv.ToString();
        //レベルによってボタンの選択できるかどうかの見た目を変える
        lockObject.SetActive(building.release_lv > level.currentLevel.id);
        //レベルによってボタンの選択出来不出来の判定を変える
        buttonCollider.enabled = !lockObject.activeSelf && buttonCollider.enabled;
        //おくファンクションを使うかどうか（オブジェクトを置ける設置タイプかどうか）
        putOnFunction.SetActive(building.bottom == 1);
        //サウンドファンクションを使うかどうか
        soundFunction.SetActive(building.sound_id > 0 || !string.IsNullOrEmpty(building.sound_name));

        // Clearing the flag here means each newly set building starts with BuySuccess closing the
        // windows.
        continueFlag = false;
    }

    /// <summary>
    /// 値段の種類に合わせて、金銭の画像名を返す
    /// </summary>
    private string GetCreateItemSpriteName(bool coin)
    {
        // true gives "coin" and false gives "diamond", so money_type 1 and money_type 2 both show
        // the diamond icon.
        return coin ? "coin" : "diamond";
    }

    /// <summary>建物タイプが銀金銅以外か判定する。</summary>
    public bool CheckBuildingMoneyType2()
    {
        // Returns false whenever the entry is a recipe, no save data exists or no building is set.
        // Only a set building with money_type 2 returns true.
        if (recipeFlag) return false;
        if (SaveData.instance == null) return false;
        if (building == null) return false;

        return (building.money_type == 2);
    }

    /// <summary>購入ボタンを表示し、売り切れ表示を消す</summary>
    private void SetBuyButton()
    {
        // Both references are checked for null, so an entry without a sold-out object still works.
        if (buyDiamondButton != null)
        {
            buyDiamondButton.gameObject.SetActive(true);
        }

        if (soldOutObject != null)
        {
            soldOutObject.SetActive(false);
        }
    }

    /// <summary>募集棚ボタンのタイプによって、他で使われてるかどうか判定して処理する</summary>
    private void SetMakerBuyButton()
    {
        // The out count is the number of this maker id found through GetIdentityNoWithUseFlagSell.
        // Any nonzero count disables buying. For example, a count of 1 turns the collider off and
        // shows sold out.
        if (!recipeFlag && buttonCollider != null)
        {
            int count = 0;
            MainManager.instance.GetIdentityNoWithUseFlagSell(CategoryType.Maker, cityItemId, out count);
            buttonCollider.enabled = (count == 0);
        }

        if (soldOutObject != null)
        {
            // Sold out is shown exactly when a collider exists and is disabled. The buy button
            // itself is not activated on this path.
            soldOutObject.SetActive(buttonCollider != null && !buttonCollider.enabled);
        }
    }

    // アイテムの名前を設置
    public void SetItemName()
    {
        // Both checks allow this public method to be called before SetBuilding without throwing.
        if (recipeNameLabel != null && building != null)
        {
            recipeNameLabel.text = building.GetName(LocalizationCustom.LocalizeType.Normal);
        }
    }

    /// <summary>
    /// 値段と購入ボタンを設置する。
    /// </summary>
    public void SetPriceAndBuy(bool openCoinShop, bool buyContinue = false, Vector3 prevPos = default(Vector3), bool limitWindowOpen = true, bool limitTrueShopWindowClose = false)
    {
        // itemList is static and indexed by item type, so every entry of the same category writes
        // to the same slot. The currency, price and id must therefore be written right before
        // CheckCurrency reads them.
        int itemtype = (int)buyDiamondButton.itemType;

        // お金の種類を代入する
        BuyDiamondButton.itemList[itemtype].currency = (coin ? BuyDiamondButton.CurrencyType.COIN : BuyDiamondButton.CurrencyType.DIAMOND);
        // 値段を代入する
        BuyDiamondButton.itemList[itemtype].itemPrice = price;
        // アイテムIDを代入する
        BuyDiamondButton.itemList[itemtype].addNum = cityItemId;
        // お金が足りているか、足りているならお金を減らし、お金を足りているということで返す
        if (!buyDiamondButton.buyDiamondWindow.CheckCurrency(openCoinShop, (BuyDiamondButton.CurrencyType)currencyType, price)) return;

        // レシピ購入の場合
        if (recipeFlag)
        {
            // For a recipe, a successful currency check only opens the buy window, rebuilds the
            // shop list and closes the confirmation.
            buyDiamondButton.OpenBuyWindow();
            shopWindow.CreateShopitemList();
            shopWindow.confirmationWindow.openFlag = false;
        }
        // レシピ購入でない場合
        else
        {
            // アイテムが設置できるかどうか
            if (buildingCategory != BuildingCategory.interior)
            {
                // 上限を超えていない時
                if (!CreateFurniture.CheckLimit(buildingCategory, type))
                {
                    // 家具を取得していきます
                    if (createFurniture != null)
                    {
                        // CheckLimit returning false means the category is still below its limit,
                        // so a new furniture object can be placed.
                        CityTutorial.SetData(CityTutorial.Place.PutKitchen, false);
                        // Maps the category by adding 2 to the BuildingCategory value.
                        // ORMAccess.CategoryType must keep that fixed offset from BuildingCategory
                        // for the lookup to hit the right category.
                        ORMAccess.CategoryType CategoryType = (ORMAccess.CategoryType)(buildingCategory + 2);
                        int identityNo = 0;
                        MainManager.instance.GetIdentityNoWithUseFlagSell(CategoryType, cityItemId, out identityNo);

                        // Passes this entry to Create, and the shop window is then moved off
                        // screen while the item is being placed.
                        createFurniture.Create(buildingCategory, cityItemId, identityNo, this, null, buyContinue, prevPos);
                        SetShopWindow(false);
                    }
                }
                // 上限に達している場合
                else
                {
                    // At the limit nothing is created. The buy window opens, the list is rebuilt,
                    // the confirmation closes and the furniture order still gains one step of
                    // progress.
                    buyDiamondButton.OpenBuyWindow();
                    shopWindow.CreateShopitemList();
                    shopWindow.confirmationWindow.openFlag = false;
                    OrderManager.OrderAddProgress(OrderManager.OrderType.Funiture, 0, 1);
                }
            }
            // インテリアの場合
            else
            {
                // The filter stays visible only when building.type is 1. Any other interior type
                // hides it while ExtensionManager places the interior.
                SetShopWindow(false, building.type != 1);
                int identityNo = 0;
                MainManager.instance.GetIdentityNoWithUseFlagSell(CategoryType.Interior, cityItemId, out identityNo);
                extensionManager.SetInterior(building, identityNo, this);
            }
        }
    }

    /// <summary>
    /// アイテム購入したら、
    /// </summary>
    public void BuySuccess()
    {
        // Brings the shop window back on screen before the buy window opens over it.
        SetShopWindow(true);

        buyDiamondButton.OpenBuyWindow();

        if (createFurniture != null)
        {
            // Marks the furniture that is being placed as in use. currentFurniture is dereferenced
            // without a check here.
            createFurniture.currentFurniture.SetUseItem(true);
        }
        if (!continueFlag)
        {
            // Closing with TweenType.None makes these windows close at once instead of animating.
            shopWindow.confirmationWindow.closeTweenType = MessageWindow.TweenType.None;
            shopWindow.confirmationWindow.openFlag = false;
            shopWindow.messageWindow.openFlag = false;
            shopWindow.newItemWindow.closeTweenType = MessageWindow.TweenType.None;
            shopWindow.newItemWindow.openTweenType = MessageWindow.TweenType.None;
            shopWindow.CloseNewItemWindow();
        }
        // The collection list is refreshed only for the building and decoration categories.
        if (buildingCategory == BuildingCategory.building || buildingCategory == BuildingCategory.decoration)
        {
            CollectionListWindow.SetFurnitureStatic();
            CollectionListWindow.UpdateFlagStatic();
        }
        // The furniture count, order progress and shop mission progress all advance by one per
        // successful purchase, whether or not continueFlag is set.
        CreateFurniture.AddFurnitureNum(buildingCategory, 1, createFurniture != null ? createFurniture.currentFurniture : null);
        OrderManager.OrderAddProgress(OrderManager.OrderType.Funiture, 0, 1);
        CityMissionManager.AddMissionProgress(CityMissionManager.MissionType.Shop);
    }

    /// <summary>
    /// キャンセルを押したら
    /// </summary>
    public void BuyCancel()
    {
        // Closes the confirmation without animation, then restores and rebuilds the list so the
        // entry states match the current data.
        shopWindow.confirmationWindow.closeTweenType = MessageWindow.TweenType.None;
        shopWindow.confirmationWindow.openFlag = false;
        SetShopWindow(true);
        shopWindow.CreateShopitemList();
    }

    //ショップウインドウの設定。boolを渡して、親クラスのショップウインドウのアクティブを渡せる
    private void SetShopWindow(bool acrive, bool interior = false)
    {
        if (acrive)
        {
            // Hiding works by moving the window rather than deactivating it. Showing returns it to
            // the local origin and always re-enables the filter.
            shopWindow.transform.localPosition = Vector3.zero;
            shopWindow.messageWindow.enabled = true;
            shopWindow.confirmationWindow.enabled = true;
            shopWindow.newItemWindow.enabled = true;
            shopWindow.messageWindow.fillter.SetActive(true);
        }
        else
        {
            // Shifts the window 2000 units left and disables the three message window components,
            // so they stay out of sight while the item is placed. The filter is hidden only on the
            // interior path.
            shopWindow.transform.localPosition = Vector3.left * 2000;
            shopWindow.messageWindow.enabled = false;
            shopWindow.confirmationWindow.enabled = false;
            shopWindow.newItemWindow.enabled = false;
            if (interior)
            {
                shopWindow.messageWindow.fillter.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 確認ウインドウを開く
    /// </summary>
    public void OpenConfirmationWindow()
    {
        if (this.shopWindow == null) return;

        // Registering the entry lets the shop window route the later confirm or cancel to this
        // item.
        shopWindow.currentShopItem = this;
        string itemName = this.recipeNameLabel.text;
        // The last argument tells the confirmation window whether this category and type has
        // already reached its limit.
        shopWindow.OpenConfirmationWindow(recipeItemSprite, itemName, recipeFlag, CreateFurniture.CheckLimit(buildingCategory, type));
    }
}
