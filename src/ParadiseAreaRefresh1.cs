/*
 * Lays sleeping cats on rings of evenly spaced slots, using the same ring-and-slot mapping as the
 * first hot spring but with wider outer rings and a fixed lift of 20 units. Initialize sets a
 * random starting angle for each ring once, and StartAnimation places each cat a single time.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParadiseAreaRefresh1 : ParadiseAreaBase
{
	// 温泉1と共通

	// レベル別のリフレッシュルームの情報
	private static readonly List<RefreshPlace> RefreshPlaceList = new List<RefreshPlace>
	{

		new RefreshPlace(1, new int[]{4},new float[]{100f}),
		new RefreshPlace(2, new int[]{3,6},new float[]{50f,100f}),
		new RefreshPlace(3, new int[]{3,5,8},new float[]{50f,100f,100f}),
	};

	// データ
	RefreshPlace RefreshPlacePlace;
	float[] startAngles;

	override public int buildingId{get{ return 7;}}

	override protected void Initialize(){
		// レベルに応じたデータのセット
		RefreshPlacePlace = RefreshPlaceList[buildingStatus.level - 1];
		startAngles = new float[RefreshPlacePlace.nums.Length];
		// ネコが寝る位置の決定
		for(int i = 0,max = startAngles.Length;i < max;++i)
		{
			// Each ring's start lies within one slot's width, e.g. 0 to 72 degrees for 5 slots.
			startAngles[i] = Random.Range(0f,360f / RefreshPlacePlace.nums[i]);
		}
	}

	override protected void StartAnimation(ParadiseCatManager cat){
		// ソートオーダーのリセット
		cat.useAreaSortingOrder = true;
		// 親はこのオブジェクト
		cat.transform.SetParent(transform, false);
		Vector3 targetPos = Vector3.zero;
		int index = cat.areaIndex;
		// 正確な区画を計算
		int p = 0;
		// At level 3, areaIndex 9 minus 3 minus 5 leaves slot 1 of ring 2, which sits 50 + 100 +
		// 100 = 250 out.
		for(int i = 0, max = RefreshPlacePlace.nums.Length;i < max;++i)
		{
			if(RefreshPlacePlace.nums[i] > index){
				p = i;
				break;
			}else{
				index -= RefreshPlacePlace.nums[i];
			}
		}
		// 中心から距離を割り出す
		float length = 0f;
		for(int i = 0, max = p;i <= max;++i){
			length += RefreshPlacePlace.spans[i];
		}
		// 角度を割り出す
		float angle = startAngles[p] + (360f / RefreshPlacePlace.nums[p]) * index;
		targetPos.x = Mathf.Cos(angle * Mathf.PI / 180f) * length;
		targetPos.y = Mathf.Sin(angle * Mathf.PI / 180f) * length / 2f + 20f;//ちょっとずれているので調整
		// The 20-unit lift is included here, so z follows the height at which the cat is drawn.
		targetPos.z = - 200f + targetPos.y;
		// ネコの位置を決める
		cat.transform.SetLocalPosition(targetPos);
		cat.ChangeMotion(CatManager.MotionType.RefreshSleep);
		cat.areaSortingOrder = Mathf.RoundToInt(-transform.localPosition.y) / 10;
	}

	override protected void FinishAnimation(ParadiseCatManager cat){
		//なにもない
	}

	//リフレッシュルームのデータ
	private class RefreshPlace
	{
		public int level;//レベル
		public int[] nums;//それぞれのエリアの分割数
		public float[] spans;//それぞれのエリアの半径

		public RefreshPlace(int level,int[] nums,float[] spans){
			this.level = level;
			this.nums = nums;
			this.spans = spans;
		}
	}
}
