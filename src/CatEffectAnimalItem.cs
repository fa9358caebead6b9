using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One cat in the cat effect window's list: its icon, its nursery mark and the effect it wears. A
/// tap makes it the cat the window works on.
/// </summary>
public class CatEffectAnimalItem : MonoBehaviour
{
	[SerializeField]
	private CatEffectWindow catEffectWindow;

	[SerializeField]
	private UISprite animalSprite;

	[SerializeField]
	private UISprite babySprite;

	[SerializeField]
	private UISprite effectSprite;

	[SerializeField]
	private GameObject selectObject;

	private Tbl_User_Item tblCat;

	public void Initialize(Tbl_User_Item tblCat, List<Tbl_User_Item> effectList)
	{
		this.tblCat = tblCat;
		CatManager.SetImageNGUI(animalSprite, tblCat.item_id);

		// Same marks as the window's selected cat: state05 1 is a big nursery cat, 2 a small one.
		float scaleRate = 1f;
		if (babySprite != null)
		{
			babySprite.gameObject.SetActive(tblCat.state05 > 0);
			if (tblCat.state05 == 1)
			{
				babySprite.spriteName = "BabyRoom_Icon2";
			}
			else if (tblCat.state05 > 0)
			{
				babySprite.spriteName = "BabyRoom_Icon";
				scaleRate = 0.7f;
			}
		}
		animalSprite.transform.SetLocalScale(scaleRate);

		// An effect row belongs to a cat through state01 (cat) and state02 (identity).
		Mst_Cat_Effect equipEffect = null;
		for (int i = 0, max = effectList.Count; i < max; i++)
		{
			if (effectList[i].state01 == tblCat.item_id && effectList[i].state02 == tblCat.state03)
			{
				equipEffect = SaveData.instance.GetMstCatEffect(effectList[i].item_id);
				break;
			}
		}
		if (effectSprite != null)
		{
			effectSprite.gameObject.SetActive(equipEffect != null);
			if (equipEffect != null)
			{
				effectSprite.atlas = MainManager.instance.atlasList.GetCatEffectAtlas(equipEffect);
				effectSprite.spriteName = "Cat_Effect_" + equipEffect.id;
			}
		}
	}

	public void SetSelect(Tbl_User_Item currentTblCat)
	{
		bool select = currentTblCat != null && tblCat != null &&
			currentTblCat.item_id == tblCat.item_id && currentTblCat.state03 == tblCat.state03;
		if (selectObject != null)
		{
			selectObject.SetActive(select);
		}
	}

	public void Click()
	{
		if (tblCat != null)
		{
			catEffectWindow.ClickAnimalItem(tblCat);
		}
	}
}
