/*
 * A shop tab button: on start it names its GameObject after its category and shows newSprite when
 * BuyDiamondWindow reports the category as new. Clicking copies its flags to the shop window; a
 * category change also rebuilds the item list, resets the panel, clears the new state and plays a
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabItem : MonoBehaviour
{
    public ShopWindow shopWindow;
    public BuyDiamondWindow.Category category;
    public bool recipeFlag;
    public bool buildingFlag;

    public UISprite tabSprite;
    public UILabel tabLabel;

    public UISprite newSprite;
    public UILabel itemNameLabel;

    public bool newFlag;

    public CageManager cageManager;

    private void Awake()
    {

    }

    // Use this for initialization
    void Start ()
    {
        name = category.ToString();
        newFlag = BuyDiamondWindow.GetTabIsNew(category);
        if (newSprite != null)
            newSprite.gameObject.SetActive(newFlag);
    }
	
	// Update is called once per frame
	void Update ()
    {
        
    }

    public void OnClick()
    {
        // Flags are copied on every click, even when the category is unchanged.
        shopWindow.recipeFlag = recipeFlag;
        shopWindow.buildingFlag = buildingFlag;

        if(shopWindow.baseCategory != category)
        {
            shopWindow.baseCategory = category;

            shopWindow.selectTab = -1;
            shopWindow.CreateShopitemList();
            shopWindow.PanelReset();
            // The new state clears only on a click that switches to this category.
            if (newFlag)
            {
                newFlag = false;
                if (newSprite != null)
                    newSprite.gameObject.SetActive(newFlag);
                BuyDiamondWindow.UpdateTabKeyValue(category);
            }

            SoundManager.PlaySE("ChangeShopCategory");
        }

        if (shopWindow.nonTab)
        {
            if (shopWindow.messageWindow != null)
            {
                shopWindow.messageWindow.openFlag = true;
            }
        }

        // Unity's implicit bool check skips this when no cage manager is assigned or it was
        // destroyed.
        if (cageManager)
        {
            cageManager.ClickShopBowlTab(category);
        }
    }
}
