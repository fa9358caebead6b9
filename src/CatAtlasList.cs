using UnityEngine;
using System.Collections.Generic;

public class CatAtlasList : MonoBehaviour {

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

	public CatAtlasList()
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
