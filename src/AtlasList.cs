using UnityEngine;
using System.Collections.Generic;

public class AtlasList : MonoBehaviour {

	private const int AtlasInCatNum = 8;

	public UIAtlas shopAtlas;
	public UISprite normalSprite;
	public UIAtlas itemAtlas;
	public UIAtlas backgroundAtlas;

	public UIAtlas animetionAtlas;
	public UIAtlas collectionAtlas;
	public UIAtlas shop2Atlas;
	public UIAtlas shop3Atlas;
	public UIAtlas paradiseAtlas;
	public List<UIAtlas> catAtlasList = new List<UIAtlas>();

	private const int buildingCount = 300;

	//サーバー追加分のアトラス（Mst_Item.atlas、Mst_Cat_Effect.atlas の 1 から）
	public List<UIAtlas> itemAtlasList = new List<UIAtlas>();
	public List<UIAtlas> catEffectAtlasList = new List<UIAtlas>();

	public AtlasList()
	{

	}

	public UIAtlas GetAtlas(int catNo) {

		if(catAtlasList == null || catAtlasList.Count <= 0)
			return null;
		
		// Cat 10 always takes the last atlas, outside the eight-per-atlas grouping.
		if (catNo == 10) {
			return catAtlasList [catAtlasList.Count - 1];
		} else {
			catNo -= 1;
			// Cats 1-8 give index 0 and 9-16 give 1. Truncating division also sends catNo 0 to
			// index 0.
			catNo = catNo / AtlasInCatNum;

			// Out-of-range numbers fall back to the first atlas instead of null.
			if(catNo < 0 || catNo >= catAtlasList.Count)
				return catAtlasList [0];
			else
				return catAtlasList[catNo];
		}
	}

	/// <summary>
	/// Mst_Building.atlas 1 to 3 picks Shop, Shop_2 or Shop_3; 0 goes by the id ranges below.
	/// </summary>
	public UIAtlas GetBuildingAtlas(Mst_Building building) {
		if (building == null)
			return null;

		switch (building.atlas) {
		case 1:
			return shopAtlas;
		case 2:
			return shop2Atlas;
		case 3:
			return shop3Atlas;
		}
		return GetBuildingAtlas(building.id);
	}

	/// <summary>
	/// Mst_Item.atlas 0 (or no item) is the bundled item atlas; n is the n-th added atlas, and
	/// one that is missing falls back to the bundled atlas.
	/// </summary>
	public UIAtlas GetItemAtlas(Mst_Item item) {
		if (item == null || item.atlas <= 0 || itemAtlasList == null || item.atlas > itemAtlasList.Count || itemAtlasList[item.atlas - 1] == null)
			return itemAtlas;

		return itemAtlasList[item.atlas - 1];
	}

	/// <summary>
	/// Mst_Cat_Effect.atlas picks from catEffectAtlasList counting from 1; 0 and out-of-range
	/// values take the first atlas, and an empty list gives null.
	/// </summary>
	public UIAtlas GetCatEffectAtlas(Mst_Cat_Effect effect) {
		if (catEffectAtlasList == null || catEffectAtlasList.Count <= 0)
			return null;

		int index = effect == null ? 0 : effect.atlas - 1;
		if (index < 0 || index >= catEffectAtlasList.Count)
			index = 0;

		return catEffectAtlasList[index];
	}

	public UIAtlas GetBuildingAtlas(int itemId) {

		// Ranges: 0-300 Shop, 301-726 Shop_2, above 726 Shop_3, negatives null.
		// GetBuildingAtlasName uses the same ranges.
		if (itemId >= 0 && itemId <= buildingCount)
			return shopAtlas;
		else if (itemId > buildingCount && itemId <= 726)
			return shop2Atlas;
		else if(itemId > 726)
			return shop3Atlas;
		else
			return null;
	}

	public string GetBuildingAtlasName(int itemId) {
		if (itemId >= 0 && itemId <= buildingCount)
			return "Shop";
		else if (itemId > buildingCount && itemId <= 726)
			return "Shop_2";
		else if(itemId > 726)
			return "Shop_3";
		else
			return null;
	}

}
