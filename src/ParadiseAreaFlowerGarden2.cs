/*
 * Runs the same stand-or-activity cycle as the first flower bed, but picks walk targets from a
 * diamond-shaped bed instead of a ring. StartAnimation parents a cat here at the local origin and
 * adds an AnimationCat that shares the level's half-widths. Update runs each cat's current action
 * and calls ChangeAnim for cats that have none. Activities other than walking last one second of
 * unscaled time, and a walk ends within one unit of its target.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParadiseAreaFlowerGarden2 : ParadiseAreaBase
{
	// 花壇1と違ってこの建築物はレベル毎にサイズが変わらない。モデルの見た目は違うのでコードを付け替えても問題ない

	// レベル別の花壇の広さ
	private static readonly List<FlowerGardenPlace2> FlowerGardenPlaceList = new List<FlowerGardenPlace2>
	{
		new FlowerGardenPlace2(1, 400f,200f),// 中心から400px横、200px縦方向が限界
		new FlowerGardenPlace2(2, 400f,200f),
		new FlowerGardenPlace2(3, 400f,200f),
	};

	//場所
	FlowerGardenPlace2 flowerGardenPlace;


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


		public FlowerGardenPlace2 flowerGardenPlace;//場所
		private int noRunCount = 0;//立ち止まり続けているカウント
		private float lastAngle = 1000f;

		// 立ち続け時
		private void NormalAnimAction(){
			animTime -= Time.unscaledDeltaTime;
			if(animTime <= 0f){
				ChangeAnim();
			}
		}

		// 移動中
		private void RunAction(){
			cat.transform.localPosition = Vector3.MoveTowards(cat.transform.localPosition,targetPos,150f * Time.unscaledDeltaTime);
			// The cat moves at 150 units per second, and the walk ends once it is within one unit
			// of the target.
			if(Vector3.Distance(cat.transform.localPosition,targetPos) <= 1f){
				ChangeAnim();
			}
		}

		// ネコのアニメーションを切り替える
		public void ChangeAnim(){
			// Every non-walking state, Stand included, adds one to noRunCount, and four in a row
			// force a walk.
			if(state == State.Stand){
				// 一定回数立ち止まった後は必ず歩く
				if(noRunCount >= 4){
					state = State.Run;
				}else{
					// ランダムでアニメーションを決定(前と違うアニメーション)
					do{
						// The upper bound is excluded, so only Run, Smile or Scratch are drawn;
						// Smile and Scratch cannot come twice in a row, but Run can.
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
			case State.Stand://立ち止まり
				cat.ChangeMotion(CatManager.MotionType.FlowerStand);
				break;
			case State.Run://歩き
				cat.ChangeMotion(CatManager.MotionType.FlowerRun);
				break;
			case State.Smile://笑い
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
				// Stand, Smile and Scratch each last one second.
				animTime = 1f;
				++noRunCount;
			}
			// 最後のアニメーションを保持
			if(state != State.Stand){
				// Only activities are recorded, so lastState skips over the stand between them.
				lastState = state;
			}
		}

		// ランダムに位置を決定する
		private Vector3 GetRandomTargetPos(){
			// Rejection sampling with no limit on attempts: it draws points across the whole 800
			// by 400 box until CheckOut accepts one.
			Vector3 pos = Vector3.zero;
			// 花壇の範囲内に収まるまで繰り返す
			while(true){
				pos.x = Random.Range(-flowerGardenPlace.x,flowerGardenPlace.x);
				pos.y = Random.Range(-flowerGardenPlace.y,flowerGardenPlace.y);
				if( CheckOut(pos) == true){
					break;
				}
			}
			return pos;
		}

		// 花壇の範囲内にあるかどうか
		private bool CheckOut(Vector3 pos){
			// The four points are the right, bottom, left and top corners of a diamond that
			// touches the middle of each edge of the sampled box; the candidate point is passed
			// last.
			return ExtensionManager.HittestPointPolygon(	new Vector3(flowerGardenPlace.x,	0f),
														new Vector3(0f,						-flowerGardenPlace.y),
														new Vector3(-flowerGardenPlace.x,	0f),
														new Vector3(0f,						flowerGardenPlace.y),
														pos);
		}


	}

	//花壇の場所データ
	private class FlowerGardenPlace2
	{
		public int level;//レベル
		public float x;//X距離
		public float y;//Y距離

		public FlowerGardenPlace2(int level,float x,float y){
			this.level = level;
			this.x = x;
			this.y = y;
		}
	}

	override public int buildingId{get{return 4;}}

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
		// ネコに反映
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
				// New entries have no action, so their first frame picks their first state.
				animationCatList[i].ChangeAnim();
			}
		}
	}
}
