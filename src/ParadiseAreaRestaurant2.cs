/*
 * Works like the first restaurant with the layout mirrored: each cat sits at (35, 15) from its
 * food's parent and is not reversed. Its food is shown when it arrives and hidden when it leaves.
 */
using UnityEngine;

public class ParadiseAreaRestaurant2 : ParadiseAreaBase
{
	// 食事場所２の基本は食事場所１と同じ。差は主に位置と反転
	// 食事場所データ
	[SerializeField]
	private RestaurantObjects[] restaurantObjects;
	// 食事場所データ
	private RestaurantObjects currentRestaurantObjects;
	// ネコが食事を取る場所
	private Vector3 eatPos = new Vector3(35f,15f);

	// 食事場所情報
	[System.Serializable]
	private class RestaurantObjects
	{
		public int id;
		public GameObject[] foodObjecs;// 食事している時に表示させる食事のオブジェクトがある配列
	}

	override public int buildingId{get{return 8;}}

	// 各区にあるすべての食事を消して現在の施設のサイズ別食事場所を保持
	override protected void Initialize(){
		for(int i = 0,max = restaurantObjects.Length;i < max;++i)
		{
			for(int j = 0, maxJ = restaurantObjects[i].foodObjecs.Length;j < maxJ;++j)
			{
				restaurantObjects[i].foodObjecs[j].SetActive(false);
			}
		}
		// Every level's food starts hidden, and later only the current level's objects are shown,
		// one for each seated cat.
		currentRestaurantObjects = restaurantObjects[buildingStatus.level - 1];
	}

	/// <summary>
	/// The food's parent becomes the cat's parent, so eatPos is measured from that spot.
	/// </summary>
	override protected void StartAnimation(ParadiseCatManager cat){
		// ソートオーダーの初期化
		cat.useAreaSortingOrder = true;
		// ネコの置き場所をこのネコが食べている施設の食事オブジェクトにして
		cat.transform.SetParent(currentRestaurantObjects.foodObjecs[cat.areaIndex].transform.parent, false);
		// 食事の表示
		currentRestaurantObjects.foodObjecs[cat.areaIndex].SetActive(true);
		// ネコの位置を配置して
		cat.transform.SetLocalPosition(eatPos);
		cat.ChangeMotion(CatManager.MotionType.HotSpring);
		// Rounds the area's own y and divides it by 10, so all cats here share one order.
		cat.areaSortingOrder = Mathf.RoundToInt(-transform.localPosition.y) / 10;
		// 食事のアニメーション
		cat.ChangeMotion(CatManager.MotionType.RestaurantEat);
		// ここでは反転しない
		cat.SetReverce(false);
	}

	/// <summary>
	/// Hides only this cat's food, chosen by its areaIndex.
	/// </summary>
	override protected void FinishAnimation(ParadiseCatManager cat){
		// 食事目的のネコが去るとご飯が消える
		currentRestaurantObjects.foodObjecs[cat.areaIndex].SetActive(false);
	}
}
