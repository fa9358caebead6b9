/*
 * Builds one showroom floor for display and collects a flat key/value list describing what was
 * placed, to be posted elsewhere. Initialize drives everything: it records the floor id and
 * offset, spawns furniture clones per category through CreateFurniture, applies floor, fence,
 * painting and wall sprites through ResetSprite and the interior loop, then scatters randomly
 * placed cat sprites. Each step appends its "id_x_y_state" entries to the returned list only when
 * something was placed. Destroy removes the furniture and cat objects that Initialize added to
 * buildingList and catSpriteList.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;
using System;

public class AlbumFloor : MonoBehaviour
{
	/// <summary>
	/// Keys for the returned parameter list; each key is added right before its value.
	/// </summary>
	private const string PostDeviceId = "deviceId";
	private const string PostFloorId = "floorId";
	private const string PostBuilding = "building";
	private const string PostDecoration = "decoration";
	private const string PostInterior = "interior";
	private const string PostMaker = "maker";
	private const string PostGoods = "goods";

	[SerializeField]
	private SpriteRenderer floorSpriteRenderer = null;
	[SerializeField]
	private SpriteRenderer[] fenceSpriteRenderers = null;
	[SerializeField]
	private GameObject wallParent = null;
	/// <summary>
	/// Resource path prefix; the building id is appended, and the same prefix serves floor, fence,
	/// wall and painting sprites.
	/// </summary>
	private const string interiorPath = "Sprite/Interior/building_";
	[SerializeField]
	private ShowroomFurnitureManager buildingBase = null;
	private List<ShowroomFurnitureManager> buildingList = new List<ShowroomFurnitureManager>();
	private int floorId = 0;
	private ShowroomFloor.FloorPosition floorPosition;

	[SerializeField]
	private SpriteRenderer catSpriteBase = null;
	/// <summary>
	/// Candidate action indices; each cat gets one picked at random.
	/// </summary>
	private readonly int[] useCatActionSprite = { 1, 2, 3, 4, 5, 6, 7, 10, 11, 12, 23, 24 };
	private List<SpriteRenderer> catSpriteList = new List<SpriteRenderer>();
	[SerializeField]
	Transform[] catAreaPositions = null;
	/// <summary>
	/// Cat candidates are drawn from x in [-205, 205] and y in [-160, 160] in local space.
	/// </summary>
	private const float diffX = 205f;
	private const float diffY = 160f;
	/// <summary>
	/// Two cats closer than or equal to this distance count as too close.
	/// </summary>
	private const float minSpan = 100f;
	/// <summary>
	/// After this many too-close candidates, GetRandomCatPosition accepts the next too-close point
	/// rather than retrying.
	/// </summary>
	private const int maxOver = 20;

	[SerializeField]
	private SpriteRenderer[] paintingSpriteRenderers = null;
	[SerializeField]
	private SpriteRenderer[] frameSpriteRenderers = null;


	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor, so the fence renderers
	/// get filled in automatically.
	/// </summary>
	private void Reset()
	{
		SetFenceSpriteRenderers();
	}

	[ContextMenu("SetFenceSpriteRenderers")]
	private void SetFenceSpriteRenderers()
	{
		// Looks up the "Fences" transform through FindDeep; if it exists, every SpriteRenderer
		// under it, inactive ones included, becomes a fence renderer.
		var transform = this.transform.FindDeep("Fences", true);
		if (transform == null) return;
		fenceSpriteRenderers = transform.GetComponentsInChildren<SpriteRenderer>(true);
	}

	/// <summary>
	/// Returns alternating key and value strings: deviceId, floorId, then building, maker,
	/// decoration, goods and interior pairs, each only when it has entries.
	/// </summary>
	public List<string> Initialize(int floorId)
	{
		this.floorId = floorId;
		floorPosition = ShowroomFloor.GetFloorPosition(floorId);
		List<string> ret = new List<string>();
		ret.Add(PostDeviceId);
		ret.Add(Global.deviceId);
		ret.Add(PostFloorId);
		ret.Add(floorId.ToString());

		// 建物
		CreateFurniture(ORMAccess.CategoryType.Building, ref ret, PostBuilding);
		// かけ
		CreateFurniture(ORMAccess.CategoryType.Maker, ref ret, PostMaker);
		// デコレーション
		CreateFurniture(ORMAccess.CategoryType.Decoration, ref ret, PostDecoration);
        // グッズ
        CreateFurniture(ORMAccess.CategoryType.Goods, ref ret, PostGoods);

        // インテリア
        string interiorString = ResetSprite();
		// Wall entries (type 1) are appended to the string ResetSprite returned; each match sets
		// every renderer under wallParent, so the last match decides the wall sprite.
		List<Tbl_User_Item> itemList = SaveData.instance.oRMAccess.GetInteriorDataList(0);
		if (itemList != null && itemList.Count > 0)
		{
			SpriteRenderer[] sprites = wallParent.GetComponentsInChildren<SpriteRenderer>(true);
			for (int i = 0, len = itemList.Count; i < len; i++)
			{
				Mst_Building mst = SaveData.instance.GetMstBuilding(ORMAccessMst.BuildingCategory.interior, itemList[i].item_id);
				if (mst != null && mst.type == 1)
				{
					Sprite sprite = Resources.Load<Sprite>(interiorPath + mst.id.ToString());
					for (int j = 0, slen = sprites.Length; j < slen; j++)
					{
						sprites[j].sprite = sprite;
					}
					interiorString += interiorString.ConPost(",");
					interiorString += itemList[i].item_id.ToString() + "_" + itemList[i].state01.ToString() + "_" + itemList[i].state02.ToString() + "_" + itemList[i].state08.ToString();
				}
			}
		}
		if (!string.IsNullOrEmpty(interiorString))
		{
			ret.Add(PostInterior);
			ret.Add(interiorString);
		}

		// 猫
		List<Vector3> posList = new List<Vector3>();
		List<Tbl_User_Item> catList = CageManager.GetCageCats(0);
		for (int i = 0, len = catList.Count; i < len; i++)
		{
			// Cats are cloned beside catSpriteBase under the same parent, and each position is
			// recorded in posList so later cats keep their distance.
			SpriteRenderer catSprite = (SpriteRenderer)Instantiate(catSpriteBase);
			catSprite.transform.SetParent(catSpriteBase.transform.parent, false);
			catSprite.transform.SetLocalPosition(GetRandomCatPosition(posList));
			float catScale = 1f;
			// Random.Range(0, 2) on ints yields 0 or 1, so the factor is -1 or 1 and flips the cat
			// horizontally. With state05 == 2 the scale becomes 0.7, then x ends as 0.7 or -0.7.
			if (catList[i].state05 == 2) catScale = 0.7f;
			catSprite.transform.SetLocalScale(catScale);
			catScale *= UnityEngine.Random.Range(0, 2) * 2 - 1;
			catSprite.transform.SetLocalScaleX(catScale);
			catSprite.gameObject.SetActive(true);

			CatManager.SpriteLoader spriteLoader = new CatManager.SpriteLoader(URL.AssetBundle, 6, catSprite);
			spriteLoader.Load(catList[i].item_id, useCatActionSprite[UnityEngine.Random.Range(0, useCatActionSprite.Length)]);
			catSpriteList.Add(catSprite);
		}
		// Y座標降順に並び替え
		catSpriteList.Sort((a, b) =>
		{
			// Sorted by descending Y so higher, farther cats come first.
			if (a.transform.localPosition.y > b.transform.localPosition.y) return -1;
			if (a.transform.localPosition.y < b.transform.localPosition.y) return 1;
			return 0;
		});
		// 表示順を付け直し
		for (int i = 0, len = catSpriteList.Count; i < len; i++)
		{
			// Starting at 100, later entries draw on top. For example, cats at y 50 and y -20 get
			// orders 100 and 101, so the lower cat covers the upper one.
			catSpriteList[i].sortingOrder = i + 100;
		}

		return ret;
	}

	// ランダムにポジションを返す
	private Vector3 GetRandomCatPosition(List<Vector3> posList)
	{
		Vector3 ret = Vector3.zero;
		int i = 0;
		// Only candidates inside the four-corner area reach the distance check; candidates outside
		// it are redrawn without counting.
		while (true)
		{
			ret.x = UnityEngine.Random.Range(-diffX, diffX);
			ret.y = UnityEngine.Random.Range(-diffY, diffY);
			// 範囲内かどうかチェック
			if (ExtensionManager.HittestPointPolygon(catAreaPositions[0].localPosition, catAreaPositions[1].localPosition, catAreaPositions[2].localPosition, catAreaPositions[3].localPosition, ret))
			{
				bool already = false;
				// 他の猫と近すぎないかチェック
				for (int j = 0, len = posList.Count; j < len; j++)
				{
					if (Vector3.Distance(ret, posList[j]) <= minSpan)
					{
						already = true;
						i++;	// 範囲内でも数に含める
						break;
					}
				}
				// A candidate is accepted once it is clear of every earlier cat, or once i reaches
				// 21 (above maxOver), in which case a too-close point is kept.
				if (!already || i > maxOver) break;
			}
		}
		posList.Add(ret);
		return ret;
	}

	/// <summary>
	/// ネットのデータ照合用に収集しながら家具を作成
	/// </summary>
	private void CreateFurniture(ORMAccess.CategoryType categoryType, ref List<string> @params, string postName)
	{
		// Item lists come from local save data, and this method also fills buildingList.
		List<Tbl_User_Item> dataList = SaveData.instance.oRMAccess.GetDataItemList(categoryType);
		string postValue = string.Empty;
		for (int i = 0, len = dataList.Count; i < len; i++)
		{
			// Skips null entries, entries whose use_flag is not 0, and entries placed on another
			// floor (state10).
			if (dataList[i] == null || dataList[i].use_flag != 0 || dataList[i].state10 != floorId) continue;

			ShowroomFurnitureManager furniture = (ShowroomFurnitureManager)Instantiate(buildingBase);
			furniture.transform.SetParent(this.transform, false);
			int x = dataList[i].state01, y = dataList[i].state02;
			// Stored coordinates are floor-absolute, so the floor origin is subtracted. For
			// example, state01 12 with floorPos.x 10 gives local x 2. The posted value still uses
			// the raw 12.
			x -= (int)floorPosition.floorPos.x;
			y -= (int)floorPosition.floorPos.y;
			furniture.SetInfo(dataList[i].item_id, x, y, dataList[i].state08, buildingBase.gameObject);
			// SetInfo leaves mstBuilding null when no master data matches; such clones are
			// destroyed and left out of the post value.
			if (furniture.mstBuilding == null)
			{
				DestroyObject(furniture.gameObject);
				furniture = null;
			}
			else
			{
				furniture.gameObject.SetActive(true);
				buildingList.Add(furniture);
				postValue += postValue.ConPost(",");
				postValue += dataList[i].item_id.ToString() + "_" + dataList[i].state01.ToString() + "_" + dataList[i].state02.ToString() + "_" + dataList[i].state08.ToString();
			}
		}
		// The template stays hidden; clones were activated one by one above.
		buildingBase.gameObject.SetActive(false);
		if (!string.IsNullOrEmpty(postValue))
		{
			@params.Add(postName);
			@params.Add(postValue);
		}
	}

	private string ResetSprite()
	{
		// データ取得
		bool visitMode = PostManager.VisitMode && PostManager.FriendCityData != null;
		List<Tbl_User_Item> dataItemList = null;
		if (visitMode)
		{
			dataItemList = PostManager.FriendCityData.GetUserItemList(ORMAccess.CategoryType.Interior);
			for (int i = dataItemList.Count - 1; i >= 0; i--)
			{
				if (dataItemList[i].state01 != floorId || dataItemList[i].use_flag != 0) dataItemList.RemoveAt(i);
			}
		}
		else dataItemList = SaveData.instance.oRMAccess.GetInteriorDataList(floorId);
		// ネットのデータ照合用に収集しながらインテリア設定
		string postBuild = string.Empty;
		bool isFence = false;
		bool isFloor = false;
		// One flag per painting slot; state02 chooses the slot, and only indices 0 to 2 are
		// accepted.
		bool[] isPaintingArr = new bool[3];
		for (int i = 0, len = dataItemList.Count; i < len; i++)
		{
			Mst_Building mstBuilding = SaveData.instance.GetMstBuilding(ORMAccessMst.BuildingCategory.interior, dataItemList[i].item_id);
			if (mstBuilding == null) continue;// マスタ見つからなかったから、無視
			switch (mstBuilding.type)
			{
				// Only the first floor entry and the first fence entry are applied and posted; any
				// later ones are ignored.
				case 2:
					//	床
					if (!isFloor)
					{
						SetFloorSprite(mstBuilding.id);
						postBuild += postBuild.ConPost(",");
						postBuild += dataItemList[i].item_id.ToString() + "_" + dataItemList[i].state01.ToString() + "_" + dataItemList[i].state02.ToString() + "_" + dataItemList[i].state08.ToString();
						isFloor = true;
					}
					break;
				case 3:
					//	柵
					if (!isFence)
					{
						SetFenceSprite(mstBuilding.id);
						postBuild += postBuild.ConPost(",");
						postBuild += dataItemList[i].item_id.ToString() + "_" + dataItemList[i].state01.ToString() + "_" + dataItemList[i].state02.ToString() + "_" + dataItemList[i].state08.ToString();
						isFence = true;
					}
					break;
				case 4:
					//	絵
					if (dataItemList[i].state02 < isPaintingArr.Length && !isPaintingArr[dataItemList[i].state02])
					{
						SetPaintingSprite(mstBuilding, dataItemList[i].state02);
						postBuild += postBuild.ConPost(",");
						postBuild += dataItemList[i].item_id.ToString() + "_" + dataItemList[i].state01.ToString() + "_" + dataItemList[i].state02.ToString() + "_" + dataItemList[i].state08.ToString();
						isPaintingArr[dataItemList[i].state02] = true;
					}
					break;
			}
		}
		// 壁柵を設定していない場合は非アクティブ
		if (!isFence && fenceSpriteRenderers != null)
		{
			// Without a fence entry, every fence renderer's sprite is cleared.
			for (int i = 0, len = fenceSpriteRenderers.Length; i < len; i++)
			{
				fenceSpriteRenderers[i].sprite = null;
			}
		}
		// Painting slots that got no painting have both the painting and its frame hidden.
		for (int i = 0, len = isPaintingArr.Length; i < len; i++)
		{
			if (!isPaintingArr[i])
			{
				paintingSpriteRenderers[i].gameObject.SetActive(false);
				frameSpriteRenderers[i].gameObject.SetActive(false);
			}
		}
		
		return postBuild;
	}

	public void SetFloorSprite(int buildingId)
	{
		Sprite sFloor = Resources.Load<Sprite>(interiorPath + buildingId.ToString());
		// When no sprite exists for the id, a fixed fallback resource is loaded instead.
		if (sFloor == null) sFloor = Resources.Load<Sprite>("Sprite/Interior/building_234");    // 壁のみで床の表示なし
		if (floorSpriteRenderer != null) floorSpriteRenderer.sprite = sFloor;
	}

	public void SetFenceSprite(int buildingId)
	{
		if (fenceSpriteRenderers != null)
		{
			Sprite sFence = Resources.Load<Sprite>(interiorPath + buildingId.ToString());
			for (int i = 0, len = fenceSpriteRenderers.Length; i < len; i++)
			{
				fenceSpriteRenderers[i].sprite = sFence;
			}
		}
	}

	public void SetPaintingSprite(Mst_Building mstBuilding, int index)
	{
		// A null master record yields -1 for both the id and the color, and those values still
		// form the resource paths.
		int buildingId = -1;
		int colorIndex = -1;
		if (mstBuilding != null) { buildingId = mstBuilding.id; colorIndex = mstBuilding.color; }
		Sprite sp = Resources.Load<Sprite>(interiorPath + buildingId.ToString());
		paintingSpriteRenderers[index].sprite = sp;
		paintingSpriteRenderers[index].gameObject.SetActive(true);
		// The frame sprite is chosen by the master color, separately from the painting image.
		Sprite spFrame = Resources.Load<Sprite>("Sprite/Interior/painting_" + colorIndex.ToString());
		frameSpriteRenderers[index].sprite = spFrame;
		frameSpriteRenderers[index].gameObject.SetActive(true);
	}

	public void Destroy()
	{
		// Walks backward so that RemoveAt does not skip entries; entries that compare null are
		// skipped and stay in the list.
		for(int i = buildingList.Count - 1; i >= 0; i--)
		{
			if(buildingList[i] != null) 
			{
				DestroyObject(buildingList[i].gameObject);
				buildingList[i] = null;
				buildingList.RemoveAt(i);
			}
		}

		// Cat sprites are cleaned up the same way as furniture.
		for (int i = catSpriteList.Count - 1; i >= 0; i--)
		{
			if (catSpriteList[i] != null)
			{
				DestroyObject(catSpriteList[i].gameObject);
				catSpriteList[i] = null;
				catSpriteList.RemoveAt(i);
			}
		}
	}
}
