/*
 * Fills one stage-list entry that shows what a stage unlocks, either a food item when recipe is
 * true or a bonus, and provides static sprite-name and description lookups for those two kinds.
 * Set recipe, recipeNo, stageNo and userStageNo before calling Init, because it reads them once.
 */
using UnityEngine;

/// <summary>
/// ステージ一覧表示、開放で出てくる食材またはおまけ
/// </summary>
public class StageUnlockItem : MonoBehaviour {
    [SerializeField]
    private UISprite itemSprite;
    [SerializeField]
    private UILabel itemNameLabel;
    [SerializeField]
    private UILabel stageNoLabel;
    [SerializeField]
    private UISprite checkSprite;
    
    public bool recipe;
    public int recipeNo;
    public int stageNo;
    public int userStageNo;

    public void Init(){
        this.itemSprite.gameObject.SetActive(this.stageNo != 0);
        this.stageNoLabel.gameObject.SetActive(this.stageNo != 0);
        // A stageNo of 0 hides the icon, the stage label and the check. The check shows only below
        // userStageNo: with userStageNo 5, stage 4 is checked and stage 5 is not.
        this.checkSprite.gameObject.SetActive(this.stageNo != 0 && this.stageNo < this.userStageNo);
        this.itemSprite.spriteName = GetStageItemSpriteName(this.recipe);
        this.stageNoLabel.text = "Stage" + this.stageNo;
        
        // The name label is optional. When it is present, the name comes from the food master by
        // recipeNo, and only recipe entries show it.
        if(this.itemNameLabel != null){
            this.itemNameLabel.gameObject.SetActive(this.stageNo != 0 && this.recipe);
            this.itemNameLabel.text = this.recipe ? SaveData.instance.GetMstItemName(ORMAccessMst.MstItemCategory.food, recipeNo) : string.Empty;
        }
    }

    /// <summary>
    /// 食材アイテムのスプライト名を返す
    /// </summary>
    /// <returns>The stage item sprite name.</returns>
    /// <param name="recipe">If set to <c>true</c> recipe.</param>
    public static string GetStageItemSpriteName(bool recipe){
        return recipe ? "pict_3" : "pict_5";
    }

    /// <summary>
    /// 紹介ダイアログで出す説明を返す
    /// </summary>
    /// <returns>The stage item des.</returns>
    /// <param name="recipe">If set to <c>true</c> recipe.</param>
    public static string GetStageItemDes(bool recipe){
        return recipe ? LocalizationCustom.Get("724", LocalizationCustom.LocalizeType.Normal) : LocalizationCustom.Get("728", LocalizationCustom.LocalizeType.Normal);
    }
}
