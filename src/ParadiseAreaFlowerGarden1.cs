/*
 * Lets cats wander a flower bed. Each cat alternates between standing and a randomly chosen
 * activity, and when it walks it heads for a random point on a flattened ring around the area's
 * center. StartAnimation parents the cat here at the local origin and adds an AnimationCat that
 * shares the level's bed size. Update then runs each cat's action, or calls ChangeAnim for a cat
 * that has none yet. Every state other than walking lasts one second of unscaled time, and a walk
 * lasts until the cat is within one unit of its target.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParadiseAreaFlowerGarden1 : ParadiseAreaBase
{
	// レベル別の花壇の広さ
	private static readonly List<FlowerGardenPlace1> FlowerGardenPlaceList = new List<FlowerGardenPlace1>
	{
		new FlowerGardenPlace1(1, 170f),// 中心から170Pの位置が限界
		new FlowerGardenPlace1(2, 170f),
		new FlowerGardenPlace1(3, 170f),
	};

	//場所
	FlowerGardenPlace1 flowerGardenPlace;

	//アニメーションするネコのリスト
	List<AnimationCat> animationCatList = new List<AnimationCat>();

	//アニメーションするネコクラス
	private class AnimationCat
	{
		public ParadiseCatManager cat;//ネコ
		public System.Action animAction;//アニメーションアクション（アニメーションの種類別）
		private float animTime;//アニメーション時間
		private Vector3 targetPos;//目標位置

		//ネコのアニメーション状態
		private enum State
		{
			Stand,
			Run,
			Smile,
			Scratch,
			Max,
		}
		private State state;
		private State lastState;//最後の状態

		public FlowerGardenPlace1 flowerGardenPlace;//場所
		private int noRunCount = 0;//立ち止まり続けているカウント
		/// <summary>
		/// Starts at 1000 so the first angle drawn, which lies between 0 and 360, is always far
		/// enough away to be accepted.
		/// </summary>
		private float lastAngle = 1000f;//前に決めた角度

		// 立ち続けている時
		private void NormalAnimAction(){
			animTime -= Time.unscaledDeltaTime;
			if(animTime <= 0f){
				ChangeAnim();
			}
		}

		// 移動している時
		private void RunAction(){
			// The cat moves at 150 units per second of unscaled time, and MoveTowards never
			// overshoots the target.
			cat.transform.localPosition = Vector3.MoveTowards(cat.transform.localPosition,targetPos,150f * Time.unscaledDeltaTime);
			if(Vector3.Distance(cat.transform.localPosition,targetPos) <= 1f){
				ChangeAnim();
			}
		}

		// ネコのアニメーションを切り替える
		public void ChangeAnim(){
			// noRunCount counts every non-walking state, Stand included; e.g. Smile, Stand,
			// Scratch, Stand brings it to 4 and forces a walk.
			if(state == State.Stand){
				// 一定回数立ち止まった後は必ず歩く
				if(noRunCount >= 4){
					state = State.Run;
				}else{
					// ランダムでアニメーションを決定(前と違うアニメーション)
					do{
						// Integer Random.Range excludes its upper bound, so only Run, Smile or
						// Scratch are drawn; Smile and Scratch are drawn again if they match the
						// previous activity, while Run may repeat.
						state = (State)Random.Range(1,(int)State.Max);
					}while(state == lastState && state != State.Run);
				}
			}else{
				// 歩きor表情変えの後は立ち止まる
				state = State.Stand;
			}
			// アニメーションの種類
			switch(state)
			{
			case State.Stand://立ち止まる
				cat.ChangeMotion(CatManager.MotionType.FlowerStand);
				break;
			case State.Run://歩く
				cat.ChangeMotion(CatManager.MotionType.FlowerRun);
				break;
			case State.Smile://笑う
				cat.ChangeMotion(CatManager.MotionType.FlowerSmile);
				break;
			case State.Scratch://引っ掻き
				cat.ChangeMotion(CatManager.MotionType.FlowerScratch);
				break;
			}
			// 歩くとき
			if(state == State.Run){
				targetPos = GetRandomTargetPos();
				cat.SetDirection(targetPos.x - cat.transform.localPosition.x);
				animAction = RunAction;
				noRunCount = 0;
			// それ以外
			}else{
				animAction = NormalAnimAction;
				animTime = 1f;
				++noRunCount;
			}
			// 最後のアニメーションを保持
			if(state != State.Stand){
				// Stand is never stored, so the repeat check compares against the last activity
				// rather than the stand in between.
				lastState = state;
			}
		}

		// ランダムに位置を決定する
		private Vector3 GetRandomTargetPos(){
			Vector3 targetPos = Vector3.zero;
			float angle = 0f;
			// 前の角度と比較して近くならやりなおし
			do{
				// Draws again until the raw difference from the previous angle is at least 120
				// degrees; the difference is not wrapped, so 350 followed by 10 counts as 340
				// apart.
				angle = Random.Range(0f,360f);
			}while(Mathf.Abs(angle - lastAngle) < 120);
			lastAngle = angle;
			// The distance runs from half the radius to the full radius, which is 85 to 170 for a
			// radius of 170.
			float length = Random.Range(flowerGardenPlace.radius / 2f,flowerGardenPlace.radius); // 中心から離れる距離
			targetPos.x = Mathf.Cos(angle * Mathf.PI / 180f) * length;
			// Halving y flattens the circle into an ellipse; an angle of 90 at length 170 gives
			// (0, 85).
			targetPos.y = Mathf.Sin(angle * Mathf.PI / 180f) * length / 2f;
			return targetPos;
		}
	}

	//花壇データ
	private class FlowerGardenPlace1
	{
		public int level;//レベル
		public float radius;//中心からの距離

		public FlowerGardenPlace1(int level,float radius){
			this.level = level;
			this.radius = radius;
		}
	}

	override public int buildingId{get{ return 2;}}

	/// <summary>
	/// Level 1 maps to element 0, so the level must be between 1 and 3.
	/// </summary>
	override protected void Initialize(){
		// 花壇データを設定
		flowerGardenPlace = FlowerGardenPlaceList[buildingStatus.level - 1];
	}

	override protected void StartAnimation(ParadiseCatManager cat){
		// ソートオーダーの消去
		cat.useAreaSortingOrder = false;
		// 親はこのオブジェクト
		cat.transform.SetParent(transform, false);
		Vector3 targetPos = Vector3.zero;
		// 初期位置は中心
		cat.transform.SetLocalPosition(targetPos);
		// ネコ反映
		AnimationCat ac = new AnimationCat();
		ac.cat = cat;
		ac.flowerGardenPlace = flowerGardenPlace;
		animationCatList.Add(ac);
	}

	override protected void FinishAnimation(ParadiseCatManager cat){
		for(int i = 0, max = animationCatList.Count;i < max;++i)
		{
			if(animationCatList[i].cat == cat)
			{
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
				// A new entry has no action, so its first frame picks its first activity.
				animationCatList[i].ChangeAnim();
			}
		}
	}
}
