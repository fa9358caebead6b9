/*
 * Seats bathing cats on rings of evenly spaced slots around the center, with the slot count and
 * spacing of each ring set by level. Initialize picks a random starting angle for each ring.
 * StartAnimation then maps a cat's areaIndex to a ring and a slot and places it once, so nothing
 * changes per frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParadiseAreaHotSpring1 : ParadiseAreaBase
{
	// レベル別の温泉の人数情報
	private static readonly List<HotSpringPlace1> HotSpringPlaceList = new List<HotSpringPlace1>
	{
		new HotSpringPlace1(1, new int[]{4},new float[]{100f}, Vector3.zero),// 1つの輪に4匹
		new HotSpringPlace1(2, new int[]{3,6}, new float[]{50f,75f}, new Vector3(-17f,30f)),// 内側の輪に3匹、外側の輪に6匹
		new HotSpringPlace1(3, new int[]{3,5,8}, new float[]{50f,75f,75f}, Vector3.zero),
	};

	// データ
	HotSpringPlace1 hotSpringPlace;
	float[] startAngles;//それぞれの分割エリアでの開始角度

	override public int buildingId{get{return 1;}}

	override protected void Initialize(){
		// データをセット
		hotSpringPlace = HotSpringPlaceList[buildingStatus.level - 1];
		// Each start angle lies within one slot's width, e.g. 0 to 120 degrees for 3 slots, which
		// turns the whole ring without changing its spacing.
		startAngles = new float[hotSpringPlace.nums.Length];
		// 角度の初期位置の決定
		for(int i = 0,max = startAngles.Length;i < max;++i)
		{
			// 360度をhotSpringPlace.nums[i]分割した1区画の内側のランダムな位置
			startAngles[i] = Random.Range(0f,360f / hotSpringPlace.nums[i]);
		}
	}

	override protected void StartAnimation(ParadiseCatManager cat){
		// ソートオーダーをリセット
		cat.useAreaSortingOrder = true;
		// 親はこのオブジェクト
		cat.transform.SetParent(transform, false);
		Vector3 targetPos = Vector3.zero;
		int index = cat.areaIndex;
		// どの分割エリアにいるか
		int p = 0;
		// Subtracts each ring's slot count until the remainder fits; at level 3, areaIndex 5
		// becomes slot 2 of ring 1.
		for(int i = 0, max = hotSpringPlace.nums.Length;i < max;++i)
		{
			if(hotSpringPlace.nums[i] > index){
				p = i;
				break;
			}else{
				index -= hotSpringPlace.nums[i];
			}
		}
		// 中心からの距離
		float length = 0f;
		// Rings stack outward, so at level 3 ring 1 sits 50 + 75 = 125 from the center.
		for(int i = 0, max = p;i <= max;++i){
			length += hotSpringPlace.spans[i];
		}
		// 角度
		float angle = startAngles[p] + (360f / hotSpringPlace.nums[p]) * index;
		// Halving y flattens the ring into an ellipse, and z is then set to -200 + y before the
		// offset is added, so lower cats get a more negative z.
		targetPos.x = Mathf.Cos(angle * Mathf.PI / 180f) * length;
		targetPos.y = Mathf.Sin(angle * Mathf.PI / 180f) * length / 2f;
		// Z軸に適用させる
		targetPos.z = - 200f + targetPos.y;
		// offset足して
		targetPos += hotSpringPlace.offset;
		// 初期位置
		cat.transform.SetLocalPosition(targetPos);
		cat.ChangeMotion(CatManager.MotionType.HotSpring);
		cat.areaSortingOrder = Mathf.RoundToInt(-transform.localPosition.y) / 10;
	}

	override protected void FinishAnimation(ParadiseCatManager cat){
		//なにもない
	}

	//温泉のデータ
	private class HotSpringPlace1
	{
		public int level;//レベル
		public int[] nums;//それぞれのエリアの分割数
		public float[] spans;//それぞれのエリアの半径
		public Vector3 offset;//位置修正用

		public HotSpringPlace1(int level,int[] nums,float[] spans,Vector3 offset){
			this.level = level;
			this.nums = nums;
			this.spans = spans;
			this.offset = offset;
		}
	}
}
