/*
 * Places bathing cats on a grid spanned by the top, left and right corners of the level's pool,
 * filling rows of grid slots in areaIndex order. It then shifts each cat by a random amount of up
 * to gap in x and y; gap defaults to 15 unless serialized data sets it. Each cat is placed once.
 */
using UnityEngine;

public class ParadiseAreaHotSpring2 : ParadiseAreaBase
{
	// 場所の情報
	[SerializeField]
	HotSpringPlace2[] hotSpringPlaces;

	//レベル毎の温泉の情報
	[System.Serializable]
	private class HotSpringPlace2
	{
		public int grid;//グリット数
		public Vector3 top;//一番上の位置
		public Vector3 left;//一番左端の位置
		public Vector3 right;//一番右端の位置
		public float gap = 15f;//ランダムの揺れ幅
	}

	//現在のデータ
	HotSpringPlace2 hotSpringPlace;


	override public int buildingId{get{return 6;}}

	override protected void Initialize(){
		// レベルに応じた温泉のデータをセットする
		hotSpringPlace = hotSpringPlaces[buildingStatus.level - 1];
	}

	override protected void StartAnimation(ParadiseCatManager cat){
		// ソーティングレイヤーのリセット
		cat.useAreaSortingOrder = true;
		// 親はこのオブジェクト
		cat.transform.SetParent(transform, false);
		// ネコのインデックスからグリッド上の位置を求める
		int ix = cat.areaIndex % hotSpringPlace.grid;
		int iy = (cat.areaIndex / hotSpringPlace.grid);
		// endGrid is the last slot index, so column 2 of 3 gives t = 1 and lands on the right
		// corner; subtracting top from the row point turns it into an offset, so both steps are
		// measured from top.
		int endGrid = hotSpringPlace.grid - 1;
		// 上と右の頂点の間から横を決める
		Vector3 xVec = Vector3.Lerp(hotSpringPlace.top,hotSpringPlace.right,(float)ix / (float)endGrid);
		// 上と左の頂点の間から縦を決める
		Vector3 yVec = Vector3.Lerp(hotSpringPlace.top,hotSpringPlace.left,(float)iy / (float)endGrid);
		// 縦と横　上を足して位置決定
		cat.transform.SetLocalPosition(xVec + (yVec - hotSpringPlace.top));
		// GAP分を上乗せ
		cat.transform.AddLocalPosition(new Vector3(Random.Range(-hotSpringPlace.gap,hotSpringPlace.gap),Random.Range(-hotSpringPlace.gap,hotSpringPlace.gap)));
		cat.ChangeMotion(CatManager.MotionType.HotSpring);
		// Uses the area's own y, so every cat here shares one order.
		cat.areaSortingOrder = Mathf.RoundToInt(-transform.localPosition.y) / 10;
	}

	override protected void FinishAnimation(ParadiseCatManager cat){
		//なにもない
	}
}
