/*
 * Positions one furniture item: SetInfo reads its building record by item number, turns the
 * record's size and the r flag into a local offset, loads the prefab through a callback that
 * parents it and sets sprite sorting, then sizes the collider.
 */
using UnityEngine;

public class ShowroomFurnitureManager : MonoBehaviour {
	[SerializeField]  GameObject	buildingObject;
	[SerializeField]  EditPolygonColliderCity editPolygonColliderCity;

	public Mst_Building		mstBuilding;
	
	const string prefabName = "Animation/Building_";
	[SerializeField]  Material			defaultSpriteMaterial;

	AssetResourcesLoader<GameObject> furnitureLoader;

	public void SetInfo (int itemNo, int x, int y, int r, GameObject baseObject) {
		mstBuilding = SaveData.instance.GetMstBuilding(itemNo);
		if(mstBuilding == null) {
			return;
		}
		float vw = mstBuilding.size1;
		float vh = mstBuilding.size2;

		// Worked example: size1 2 and size2 1 give (0.25, 0.25), so x gains 19.75 and y gains 10.
		Vector2 anchoredPos = new Vector2((vw - vh) * 0.25f, (vw + vh - 2) * 0.25f);
		if(r == 1) {
			anchoredPos.x = -anchoredPos.x;
			transform.SetLocalScaleX(-1);
		}
		Vector3 pos;
		pos.x = anchoredPos.x * 79 + x;
		pos.y = anchoredPos.y * 40 + y;

		// Integer division truncates, so y 35 gives z -30.
		int i = y / 10;
		pos.z = -i * 10;

		if(buildingObject != null) {
			GameObject.DestroyObject(buildingObject);
			buildingObject = null;
		}

		if(furnitureLoader == null) {
			furnitureLoader = new AssetResourcesLoader<GameObject>(ObveZa.MonoBehaviour.WWW.Json.URL.AssetBundle, "Animation/");
		}
		furnitureLoader.Load("Building_" + itemNo, prefab => {
			if(prefab == null) {
				return;
			}

			buildingObject = Instantiate(prefab);
			buildingObject.transform.SetParent(transform, false);
			buildingObject.transform.SetLocalPosition(0, 0, 0);
			buildingObject.transform.SetLocalScale(1);

			// The position is applied only once the prefab loads; a null prefab leaves the
			// transform untouched.
			transform.SetLocalPosition(pos);

			FurnitureAnimation anim = buildingObject.GetComponent<FurnitureAnimation>();

			var list = anim.spriteRendererList;
			if(list != null) {
				pos = baseObject.transform.parent.InverseTransformPoint(transform.position);
				i = Mathf.RoundToInt(-pos.y) / 10;
				// A bottom value of 1 lowers the order by 500 so these sprites draw behind others.
				if(mstBuilding.bottom == 1) {
					i -= 500;
				}
				for(int j = 0, i2 = list.Count; j < i2; j++) {
					if(list[j] == null) {
						continue;
					}
					list[j].sortingOrder = i;
					list[j].material = defaultSpriteMaterial;
				}
			}
		}, 1);

		// An entry value of 1 gives the collider zero size.
		if(mstBuilding.entry == 1) {
			vw = 0;
			vh = 0;
		}
		editPolygonColliderCity.Set(new Vector2(vw, vh));
	}
}
