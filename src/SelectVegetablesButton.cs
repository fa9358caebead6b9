/*
 * Shows one plant choice in the vegetable panel. Init sets the plant's icon and grow time, Update
 * refreshes the owned count every frame, and a click enters crop mode and passes the plant to
 * SelectVegetables for confirmation.
 */
using UnityEngine;

public class SelectVegetablesButton : MonoBehaviour
{
    [HideInInspector]
    public SelectVegetables selectVegetables;
    [SerializeField]
    private UISprite icon;
    [SerializeField]
    private UILabel time;

    [SerializeField]
    private UILabel haveNum;

    private Mst_Item plantItem;


    public void Init(Mst_Item plantItem)
    {
        // Stored before the icon check, so the count and the click still work when no icon is set.
        this.plantItem = plantItem;
        if (icon == null)
            return;

        this.icon.atlas = MainManager.instance.atlasList.GetItemAtlas(plantItem);
        this.icon.spriteName = "item_" + plantItem.id;

        // Integer division by 60, so a time of 90 shows as 1.
        this.time.text = (plantItem.time / 60) + (LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal) ? "分" :"m");
    }

    void Update()
    {

        if (plantItem != null)
            haveNum.text = ("x" + SaveData.instance.GetItemCityNum(ORMAccessMst.MstItemCategory.plant, this.plantItem.id));

    }

    public void OnClick()
    {
        SelectVegetables.CropMode = true;
        SelectVegetables.CropData = plantItem;
        
        selectVegetables.SelectPlant(plantItem);

  
    }

}
