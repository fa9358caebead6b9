/*
 * Shows the painting hung at one wall slot of one floor, identified by floorId and floorIndex.
 * Initialize decides whether the floor is released. For a released floor, ResetSprite takes the
 * slot's interior items from the visited friend's data or the player's own save and passes the
 * matching master entry to SetPaintingSprite. That method loads the painting asynchronously and
 * then its frame. Clicks are ignored in visit mode; otherwise they hand the slot to the extension
 * manager for placement or open the box window for this item type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;
using static ORMAccess;

public class WallPaintingManager : MonoBehaviour {

	[SerializeField]
	private ExtensionManager extensionManager;

	public int floorId;
	public int floorIndex;

	[SerializeField]
	private SpriteRenderer paintingRenderer;

	[SerializeField]
	private SpriteRenderer frameRenderer;

	[SerializeField]
	private GameObject baseObject;

	[SerializeField]
	private TweenPosition arrowObject;

	private const string interiorPath = "Sprite/Interior/";
	private const string paintingName = "building_";
	private const string framePath = "Sprite/Interior/painting_";

	private AssetResourcesLoader<Sprite> paintingLoader;

	public bool isRelease { get; private set; }

	void Start() {
	
		baseObject.SetActive(false);
	}

	public void Initialize(List<int> releaseId) {

		isRelease = releaseId.Contains(floorId);

		if(isRelease == true) {

			ResetSprite();

		} else {

			paintingRenderer.sprite = null;
			frameRenderer.sprite = null;
		}
	}

	public void SetArrowObject(bool active) {

		baseObject.SetActive(active);
		arrowObject.gameObject.SetActive(active);

		if(active == true) {

			arrowObject.ResetToBeginning();
			arrowObject.PlayForward();
		}
	}

	public void Click() {

		if(PostManager.VisitMode) {

			return;
		}

		if(ExtensionManager.SelectInterior == true) {

			extensionManager.SelectWallPainting(this);

		} else if(paintingRenderer.sprite != null) {

			CageWindowManager.OpenBoxWindow(BuyDiamondWindow.Category.Interior, (int)BoxWindow.WType.MagicMirror);
		}
	}

	public void ResetSprite() {

		var visitMode = PostManager.VisitMode && PostManager.FriendCityData != null;

		List<Tbl_User_Item> itemList = null;

		if(visitMode) {

			itemList = PostManager.FriendCityData.GetUserItemList(CategoryType.Interior);

		} else {

			itemList = SaveData.instance.oRMAccess.GetInteriorDataList(floorId);
		}

		// Walks backwards so RemoveAt does not skip the entry after each removal; it keeps only
		// items on this floor and slot whose use_flag is 0.
		for(int i = itemList.Count - 1; i >= 0; i--) {

			if(itemList[i].state01 != floorId || itemList[i].state02 != floorIndex || itemList[i].use_flag != 0) {

				itemList.RemoveAt(i);
			}
		}

		var paintingActive = false;

		for(int i = 0; i < itemList.Count; i++) {
			
			var mstBuilding = SaveData.instance.GetMstBuilding(ORMAccessMst.BuildingCategory.interior, itemList[i].item_id);
			
			if(mstBuilding == null) {
				
				continue;
			}
			
			var type = mstBuilding.type;
			
			switch(type) {
				
			// Only items of this type set the painting; if none match, both sprites are cleared
			// below.
			case (int)BoxWindow.WType.MagicMirror:

				SetPaintingSprite(mstBuilding);

				paintingActive = true;
				
				break;
			}
		}

		if(paintingActive == false) {

			paintingRenderer.sprite = null;
			frameRenderer.sprite = null;
		}
	}

	public void SetPaintingSprite(Mst_Building mstBuilding) {

		var id = -1;
		var frameId = -1;

		if(mstBuilding != null) {
			
			id = mstBuilding.id;
			frameId = mstBuilding.color;
		}

		// A null entry counts as no painting and clears both sprites.
		if(id == -1) {
			
			paintingRenderer.sprite = null;
			frameRenderer.sprite = null;
			
			return;
		}
		
		
		// The loader is created on first use and reused after that.
		if(paintingLoader == null) {
			
			paintingLoader = new AssetResourcesLoader<Sprite>(URL.AssetBundle, interiorPath);
		}
		
		paintingLoader.Load(paintingName + id.ToString(), r => {
			
			// Checked because the renderer may be destroyed before the load finishes.
			if(paintingRenderer != null) {
				
				paintingRenderer.sprite = r;
			}
			
			if(frameRenderer == null) {

				return;
			}
			
			if(r != null) {
				
				// The frame is chosen by the entry's color, so color 2 loads
				// "Sprite/Interior/painting_2"; no frame is shown when the painting did not load.
				frameRenderer.sprite = Resources.Load<Sprite>(framePath + frameId.ToString());
			} else {

				frameRenderer.sprite = null;
			}
		}, 1);
	}
}
