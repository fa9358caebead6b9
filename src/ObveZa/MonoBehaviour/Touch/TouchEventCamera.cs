/*
 * Turns the first touch that isn't canceled into one event per evaluation, casts a ray from this
 * object's camera through the touch point, and sends a message named TouchEvent plus the event
 * name (for example TouchEventDown) to the hit object. GetEvent tries JudgeDown, JudgeUp,
 * JudgeStationary and JudgeMove in that order and returns the first result that isn't None. Each
 * judge overwrites the shared touch, hit and admit fields, and UpdateEvent reads hit right after
 * GetEvent returns.
 */
using UnityEngine;

namespace ObveZa.MonoBehaviour.Touch{
	//このスクリプトが追加されたカメラから当たったColliderに対して、TouchEventメソッドを呼び出します
	//スクリプトの実行順番を最初にして使います
	public class TouchEventCamera : UnityEngine.MonoBehaviour
	{
		//送信するメソッドの名前の接頭詞
		public const string MethodName = "TouchEvent";
		//円の面積に起因する、指が止まっているかの課題調整
		public const float StationaryAdjust = 0.05f;

		//カメラ
		private Camera targetCamera;
		//イベント
		private Event @event;
		//当たり判定の結果情報
		private RaycastHit hit;
		//前回の画面位置情報を保持(指を止めているか判定するため)
		private Vector3 oldScreenPosition = Vector3.zero;
		//判定中のイベント
		private Event _event;
		//一時的な判定修正
		private bool admit;

		//タッチデータ
		private UnityEngine.Touch touch;

		//イベントの種類
		public enum Event{
			None, Wait, Down, Stationary, Move, Up
		}

		//このスクリプトの情報が指定されているかどうか
		//true:このスクリプトで、送る情報を決める
		//false:他のスクリプトから任意でタイミングを指定する
		[SerializeField] private bool managed;

		//初期化
		private void Start()
		{
			//カメラ情報を保存
			targetCamera = gameObject.GetComponent<Camera>();
		}

		//更新
		private void Update()
		{
			// Passes false, so only a camera with managed unchecked drives itself from here;
			// managed cameras wait for UpdateEvent(true).
			UpdateEvent(false);
		}

		//外部から通知で、イベント判定を呼び出し
		public void UpdateEvent(bool manage)
		{
			//用意された判定情報が、外部からの通知と一致していなければ、実施しない。
			if(managed != manage)
			{
				// The mismatch check means each camera is evaluated by exactly one path per frame,
				// either its own Update or the caller passing true.
				return;
			}

			//イベントを認識
			@event = GetEvent();

			//イベントがあって、当たり判定があって、GameObjectの情報がある場合は
			if(@event != Event.None && @event != Event.Wait && hit.collider != null && hit.collider.gameObject)
			{
				//メッセージを送信
				hit.collider.gameObject.SendMessage(MethodName+@event, SendMessageOptions.DontRequireReceiver);
			}
		}

		//イベントを確認して、取得する
		private Event GetEvent()
		{
			//タッチデータがあり、タッチ数が0以上の場合は
			if(Input.touches != null && Input.touches.Length > 0 && Input.touchCount > 0)
			{
				//初期化
				admit = false;
				//タッチ数分ループ
				for(int i=0, n = Input.touches.Length; i<n; i++)
				{
					// Canceled touches are skipped, and the loop stops at the first live touch, so
					// any later touches are ignored.
					if(Input.touches[i].phase == TouchPhase.Canceled)
					{
						continue;
					}
					//タッチデータを取得
					touch = Input.touches[i];
					//許可にする
					admit = true;
					break;
				}
				//許可がない場合は、待機にする
				if(!admit)
				{
					// Every touch this frame was canceled, so nothing is raycast.
					return Event.Wait;
				}
			}

			//カメラがない場合は、待機にする
			if(targetCamera == null)
			{
				// Without a Camera component on this object, no ray can be built.
				return Event.Wait;
			}

			//タッチ判定開始
			_event = JudgeDown();
			//イベントがなければ次
			if(_event != Event.None)
			{
				return _event;
			}

			//タッチ判定終了
			_event = JudgeUp();
			//イベントがなければ次
			if(_event != Event.None)
			{
				return _event;
			}

			//タッチ判定停止
			_event = JudgeStationary();
			//イベントがなければ次
			if(_event != Event.None)
			{
				return _event;
			}

			//タッチ判定スライド
			_event = JudgeMove();
			//イベントがなければ次
			if(_event != Event.None)
			{
				// With no touches at all, each judge fails its touchCount check, so the result
				// falls through to Wait.
				return _event;
			}

			//それ以外のイベントの場合は待機
			return Event.Wait;
		}

		//タッチ判定開始
		private Event JudgeDown()
		{
			//タッチ数が0以上 かつ その先に当たり判定がある場合
			admit = Input.touchCount > 0 && touch.phase == TouchPhase.Began && Physics.Raycast(targetCamera.ScreenPointToRay(touch.position), out hit);
			//条件を合えた場合
			if(admit)
			{
				//前回の画面位置情報
				oldScreenPosition = touch.position;
			}
			//許可がある場合は、タッチ判定を送る
			if(admit){return Event.Down;}
			//許可されない場合は、なし
			return Event.None;

		}

		//タッチ判定終了
		private Event JudgeUp()
		{
			//タッチ数が0以上 かつ その先に当たり判定がある場合
			admit = Input.touchCount > 0 && touch.phase == TouchPhase.Ended && Physics.Raycast(targetCamera.ScreenPointToRay(touch.position), out hit);
			//許可がある場合は、タッチ判定を送る
			if(admit){return Event.Up;}
			//許可されない場合は、なし
			return Event.None;
		}

		//タッチ判定停止
		private Event JudgeStationary()
		{
			//画面の高さに対して、どれだけドラッグが進んでいるか
			float distance = 0.0f;

			//タッチ数が0以上 かつ その先に当たり判定がある 場合
			admit = Input.touchCount > 0 && (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved) && Physics.Raycast(targetCamera.ScreenPointToRay(touch.position), out hit);
			//許可がある場合は、離している距離を計算する
			if(admit){distance = Vector2.Distance(Input.mousePosition, oldScreenPosition);}
			//許可がある場合は、その処理する
			if(admit)
			{
				//離れていない場合は、停止判定を送る
				if(Mathf.Abs(distance) / Screen.height <= StationaryAdjust)
				{
					// The distance runs from Input.mousePosition to oldScreenPosition, which only
					// JudgeDown sets, and is measured as a share of screen height. With a
					// 1920-pixel-high screen, the limit is 0.05 × 1920 = 96 pixels: 50 pixels
					// gives Stationary and 200 gives Move.
					return Event.Stationary;
				}
				else
				{
					// Both the Moved and Stationary phases land in this judge, so a finger that
					// moves but stays inside the radius is still reported as Stationary.
					return Event.Move;
				}
			}
			//許可されない場合は、なし
			return Event.None;
		}

		//タッチ判定スライド
		private Event JudgeMove()
		{
			//タッチ数が0以上 かつ その先に当たり判定がある 場合
			admit = Input.touchCount > 0 && touch.phase == TouchPhase.Moved && Physics.Raycast(targetCamera.ScreenPointToRay(touch.position), out hit);
			//許可がある場合は、タッチ判定を送る
			if(admit){return Event.Move;}
			//許可されない場合は、なし
			return Event.None;
		}

	}
}
