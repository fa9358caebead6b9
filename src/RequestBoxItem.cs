/*
 * Fills one row of a request picker with a master item's name, city stock count and icon. When the
 * item is not a material, it also shows up to four recipe ingredients and the count of each that
 * is needed. Init stores the PostManager and the item, and Click later hands that same item back
 * through SetRequestItem, so Init must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class RequestBoxItem : MonoBehaviour {
	private PostManager postManager;
	[SerializeField]
	private UILabel itemName;
	[SerializeField]
	private UILabel itemNum;
	[SerializeField]
	private UISprite itemIcon;

	private Mst_Item mstItem;

	[SerializeField]
	private List<UISprite> recipeMaterialSpriteList = new List<UISprite>();
	[SerializeField]
	private List<UILabel> recipeMaterialNumList = new List<UILabel>();

	public void Init(PostManager postManager, Mst_Item mstItem, bool material){
		this.postManager = postManager;
		this.mstItem = mstItem;

		// A null item still stores the manager and the null item, so Click then passes null to
		// SetRequestItem, and the labels and icon keep whatever they showed before.
		if (mstItem == null) {
			return;
		}

		itemName.text = mstItem.GetName();
		// A material shows a bare count such as "5", while any other item gets an "x" prefix, such
		// as "x5".
		itemNum.text = (material ? string.Empty : "x") + SaveData.instance.GetItemCityNum((ORMAccessMst.MstItemCategory)mstItem.category, mstItem.id);
		itemIcon.atlas = MainManager.instance.atlasList.GetItemAtlas(mstItem);
		itemIcon.spriteName = "item_" + mstItem.id;

		//素材用素材設定
		if (!material) {
			List<Mst_Item> mstItems = new List<Mst_Item>();
			// The recipe that produces this item gives four ingredient ids and four counts, with
			// slot order kept the same in both lists built below.
			Mst_Recipe mstRecipe = SaveData.instance.GetRecipeFromItemId(mstItem.id);
			mstItems.Add(SaveData.instance.GetMstItem(mstRecipe.need_item_id_1));
			mstItems.Add(SaveData.instance.GetMstItem(mstRecipe.need_item_id_2));
			mstItems.Add(SaveData.instance.GetMstItem(mstRecipe.need_item_id_3));
			mstItems.Add(SaveData.instance.GetMstItem(mstRecipe.need_item_id_4));

			// Sprite slots beyond the four ingredients, or null in the inspector, are skipped. A
			// null ingredient hides its sprite.
			for (int i = 0, max = recipeMaterialSpriteList.Count; i < max; i++) {
				if (recipeMaterialSpriteList[i] == null || mstItems.Count <= i) {
					continue;
				}

				if (mstItems[i] != null) {
					recipeMaterialSpriteList[i].atlas = MainManager.instance.atlasList.GetItemAtlas(mstItems[i]);
					recipeMaterialSpriteList[i].spriteName = "item_" + mstItems[i].id;
					recipeMaterialSpriteList[i].gameObject.SetActive(true);
				} else {
					recipeMaterialSpriteList[i].gameObject.SetActive(false);
				}
			}

			List<int> useMaterialKeyList = new List<int>();
			useMaterialKeyList.Add(mstRecipe.need_item_num_1);
			useMaterialKeyList.Add(mstRecipe.need_item_num_2);
			useMaterialKeyList.Add(mstRecipe.need_item_num_3);
			useMaterialKeyList.Add(mstRecipe.need_item_num_4);

			// Counts are written by index even when the matching ingredient is null, so only that
			// ingredient's sprite is hidden and its label still gets text.
			for (int i = 0, max = recipeMaterialNumList.Count; i < max; i++) {
				if (recipeMaterialNumList[i] == null || useMaterialKeyList.Count <= i || mstItems.Count <= i) {
					continue;
				}

				recipeMaterialNumList[i].text = "x" + useMaterialKeyList[i];
			}
		}
	}

	public void Click(){
		postManager.SetRequestItem(mstItem);
	}
}
