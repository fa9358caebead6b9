/*
 * Moves cats up and down climbing routes laid out per level, or parks them at the top of routes
 * marked noMove. StartAnimation parents a cat to this area, picks its route by the cat's areaIndex
 * and adds an AnimationCat to the list. Update then drives every listed cat each frame: it calls
 * ChangeAnim(true) while the cat has no action and runs the chosen action otherwise. Each action
 * counts down unscaled time and calls ChangeAnim to move to the next step, and FinishAnimation
 * drops the cat from the list. Initialize must run before StartAnimation, because it selects the
 * layout the routes come from.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParadiseAreaAthletic1 : ParadiseAreaBase
{
	// 場所とその時に作用するアニメーション
	[SerializeField]
	AthleticPlace[] athleticPlaces;
	AthleticPlace currentAthleticPlaces;

	//アニメーションするネコリスト
	List<AnimationCat> animationCatList = new List<AnimationCat>();

	override public int buildingId{get{return 5;}}

	/// <summary>
	/// Levels start at 1, so level 1 maps to element 0 and the serialized array needs one entry per
	/// level.
	/// </summary>
	override protected void Initialize(){
		// 選択したレベルのデータを保持
		currentAthleticPlaces = athleticPlaces[buildingStatus.level - 1];
	}

	override protected void StartAnimation(ParadiseCatManager cat){
		// ソートオーダーのリセット
		cat.useAreaSortingOrder = true;
		cat.transform.SetParent(transform, false);
		Vector3 targetPos = Vector3.zero;
		cat.transform.SetLocalPosition(targetPos);
		// ネコに反映
		AnimationCat ac = new AnimationCat();
		ac.cat = cat;
		ac.athleticPos = currentAthleticPlaces.athleticPos[cat.areaIndex];
		// Offsetting by the highest route top plus one keeps z = y + posZBase at or below -1 for
		// any point no higher than that top; e.g. a highest top at y 100 and a cat at y 40 gives z
		// -61.
		ac.posZBase = -currentAthleticPlaces.MaxPosY() - 1f;
		animationCatList.Add(ac);
		// Rounds the area's own y and divides it as an integer by 10, so every cat here gets the
		// same order; an area at y -235 gives 23.
		cat.areaSortingOrder = Mathf.RoundToInt(-transform.localPosition.y) / 10;
	}

	override protected void FinishAnimation(ParadiseCatManager cat){
		for(int i = 0, max = animationCatList.Count;i < max;++i)
		{
			if(animationCatList[i].cat == cat)
			{
				// Only the first entry for this cat is removed; a cat that is not in the list
				// leaves it unchanged.
				animationCatList.RemoveAt(i);
				return;
			}
		}
	}

	void Update()
	{
		for(int i = 0, max = animationCatList.Count;i < max;++i)
		{
			if(animationCatList[i].animAction != null)
			{
				animationCatList[i].animAction();
			}else{
				// A new entry has no action yet, so its first frame places it through the init
				// path of ChangeAnim.
				animationCatList[i].ChangeAnim(true);
			}
		}
	}

	//アニメーションするネコ
	private class AnimationCat
	{
		public ParadiseCatManager cat;//ネコ
		public bool isUp;//上がるかどうか
		public bool isStop;//立ち止まっているかどおか
		public AthleticPos athleticPos;//上がるポジションたち
		public float animTime;//アニメーションの時間
		public System.Action animAction;//アニメーションアクション(アニメーションタイプ別）
		public float posZBase;//このネコの置き場所を基準にした位置
		private const float moveTime = 0.5f;//上下移動アニメーション時間（固定）


		// アニメーションを変更する
		public void ChangeAnim(bool init = false){
			// 固定ネコの場合
			if(athleticPos.noMove){
				// This path assigns no action, so Update keeps calling ChangeAnim(true) every
				// frame; this early return keeps the cat parked after the first call.
				if(this.isStop){
					animTime = 9999f;
					return;
				}
				this.cat.transform.localPosition = athleticPos.top;
				this.isStop = true;
				animTime = 9999f;
				cat.ChangeMotion(CatManager.MotionType.AthleticStop);
				this.cat.transform.SetLocalPositionZ(this.cat.transform.localPosition.y + posZBase);
				return;
			}
			// 立ち止まっているか切り替え
			this.isStop = !this.isStop;
			if(isStop == false){
				this.isUp = !this.isUp;
				animTime = moveTime;
			}else{
				animTime = Random.Range(2f,5f);
			}
			// 立ち止まり
			if(this.isStop){
				animAction = StopAction;
				cat.ChangeMotion(CatManager.MotionType.AthleticStop);
				if(init){
					this.cat.transform.localPosition = athleticPos.bottom;
				}
			// 上向き
 			}else if(this.isUp){
				animAction = UpAction;
				// Climb and descent use the same facing value, taken from the bottom-to-top
				// horizontal offset.
				cat.SetDirection(athleticPos.bottom.x - athleticPos.top.x);
				cat.ChangeMotion(CatManager.MotionType.AthleticUp);
				if(init){
					this.cat.transform.localPosition = athleticPos.bottom;
				}
			// 下向き
			}else{
				animAction = DownAction;
				cat.SetDirection(athleticPos.bottom.x - athleticPos.top.x);
				cat.ChangeMotion(CatManager.MotionType.AthleticDown);
				if(init){
					this.cat.transform.localPosition = athleticPos.top;
				}
			}
			this.cat.transform.SetLocalPositionZ(this.cat.transform.localPosition.y + posZBase);
		}

		// アニメーションアクション
		// 止まっている時
		private void StopAction(){
			animTime -= Time.unscaledDeltaTime;
			if(animTime <= 0f){
				ChangeAnim();
			}
		}

		// 上方向に移動している時
		private void UpAction(){
			animTime -= Time.unscaledDeltaTime;
			// t runs from 0 to 1 as animTime falls from 0.5 to 0, so with 0.25 left the cat is
			// halfway; Lerp clamps t, so a late frame cannot carry the cat past the end.
			this.cat.transform.localPosition = Vector3.Lerp(athleticPos.bottom,athleticPos.top,1f - animTime / moveTime);
			if(animTime <= 0f){
				// The cat snaps exactly to the end before switching, so the next stop starts at
				// the top.
				this.cat.transform.localPosition = athleticPos.top;
				ChangeAnim();
			}
			this.cat.transform.SetLocalPositionZ(this.cat.transform.localPosition.y + posZBase);
		}

		// 下方向に移動している時
		private void DownAction(){
			animTime -= Time.unscaledDeltaTime;
			this.cat.transform.localPosition = Vector3.Lerp(athleticPos.top,athleticPos.bottom,1f - animTime / moveTime);
			if(animTime <= 0f){
				this.cat.transform.localPosition = athleticPos.bottom;
				ChangeAnim();
			}
			this.cat.transform.SetLocalPositionZ(this.cat.transform.localPosition.y + posZBase);
		}
	}

	//アスレの配置場所データ
	[System.Serializable]
	private class AthleticPos
	{
		public bool noMove;
		public Vector3 top;//一番上の位置
		public Vector3 bottom;//一番下の位置
	}

	//アスレの場所
	[System.Serializable]
	private class AthleticPlace
	{
		public int level;//レベル
		public AthleticPos[] athleticPos;//アスレの配置情報

		// 全体でのY位置が最も高い位置を返す
		public float MaxPosY(){
			// A missing or empty list yields 0, which makes posZBase -1.
			if (athleticPos == null || athleticPos.Length == 0){
				return 0f;
			}
			float maxPosY = athleticPos[0].top.y;
			for(int i = 0,max = athleticPos.Length;i < max;++i){
				if(maxPosY < athleticPos[i].top.y){
					maxPosY = athleticPos[i].top.y;
				}
			}
			return maxPosY;
		}
	}
}
