/*
 * Lets a piece of furniture be long-pressed, picked up, dragged by the first touch, snapped to a
 * diamond tile grid, and then either dropped or cancelled. Update first counts down a double-tap
 * window, then UpdateTouch moves the held object and UpdateThrow animates any throw. SetStationary
 * starts a hold by setting catchFlag, the static NowStationaryMove and TouchMove.OtherCatch.
 * FinishWork and CancelWork end the hold through InitStationary and commit or undo shop, delivery
 * and position data. TileCheck and GetSortingOrder derive the draw order and z from the local y
 * position and the floor under it, and CheckCollisionWall clamps the position to the room walls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// スタンダード動きクラス（家具のみ）
/// </summary>
public class StationaryMove : MonoBehaviour
{
    /// <summary>設置中ムーブアイテム</summary>
    public static StationaryMove NowStationaryMove = null;

    /// <summary>猫シーンの管理クラス</summary>
    public CageManager cageManager;

    /// <summary>家具管理クラス</summary>
    public FurnitureManager furnitureManager;

    /// <summary>カメラ</summary>
    public Camera camera;

    /// <summary>当たり判定クラス</summary>
    public BoxCollider boxCollider;

    /// <summary>動かすオブジェクトリスト</summary>
    public List<GameObject> moveObjectList;

    /// <summary>タイルリスト</summary>
    public List<SpriteRenderer> spriteRendererList;

    /// <summary>持っているときに移動しないオブジェクトにチェックするタイル</summary>
    public SpriteRenderer tile;

    /// <summary>タイルリスト</summary>
    private List<SpriteRenderer> tileList = null;

    /// <summary>部屋の背景とかのオブジェクト</summary>
    public EditPolygonColliderCity editPolygonColliderCity;

    // <summary>タッチフラグ</summary>
    private bool touchFlag = false;

    /// <summary>タッチタップフラグ</summary>
    private bool touchDownFlag = false;

    // <summary>タッチしてない時間</summary>
    private float noneTouchTime = 0f;

    // <summary>ダブルタッチ許容時間</summary>
    private const float DoubleTouchForgiveTime = 0.5f;

    /// <summary>タッチメッセージ</summary>
    public static bool TouchMessage = false;

    /// <summary>
    /// The values are single bits, so CheckCollisionWall can OR one horizontal and one vertical hit
    /// together. A bottom-left corner gives Left|Down = 6, and UpdateThrow tests each bit
    /// separately with HasFlag.
    /// </summary>
    public enum CollisionType
    {
        None  = 0,
        Up    = 1,
        Down  = 2,
        Left  = 4,
        Right = 8,
    }

    /// <summary>掴んでいるときの該当アクション</summary>
    public System.Action<Vector3> catchAction;

    /// <summary>投げているときのアクション</summary>
    public System.Action<Vector3> throwAction;

    /// <summary>ストップするときのアクション</summary>
    public System.Action<Vector3> stopAction;

    /// <summary>物を投げるフラグ</summary>
    public bool throwFlag = false;

    /// <summary>放り投げる時間</summary>
    public float throwTimer = 0.0f;

    /// <summary>投げる時間上限倍率</summary>
    public float ThrowTimeRatio = 5.0f;

    /// <summary>投げる時間下限</summary>
    public float ThrowTimeMin = 0.2f;

    /// <summary>投げる時間上限</summary>
    public float ThrowTimeMax = 2.0f;

    /// <summary>投げるときのパワー</summary>
    public float ThrowPower = 10.0f;

    /// <summary>投げるときのスピード</summary>
    public Vector3 velocity;

    /// <summary>以前の位置</summary>
    private Vector3 prevPos;

    /// <summary>投げるときの慣性</summary>
    public float ThrowInertia = 0.95f;

    /// <summary>
    /// UpdateThrow subtracts this from velocity.y once per frame, after inertia, and does not scale
    /// it by deltaTime.
    /// </summary>
    public float ThrowGravity = 0.98f;

    /// <summary>
    /// FinishWork clamps each axis of the release velocity to ±these maxima and divides by them to
    /// scale throwTimer.
    /// </summary>
    public float ThrowVelocityMaxX = 100.0f;

    public float ThrowVelocityMaxY = 100.0f;

    /// <summary>
    /// Holds the most recent per-frame drag displacements, at most DeltaPositionNum of them. It is
    /// cleared when a touch begins, and FinishWork sums it into the release velocity.
    /// </summary>
    private List<Vector3> deltaPositionList = new List<Vector3>();
    private const int DeltaPositionNum = 10;

    /// <summary>投げる不可（Catをキャッチした際）</summary>
    public bool notCatch = false;
    /// <summary>
    /// The instance TileCheck copies this from the first sprite renderer after each sort.
    /// </summary>
    public int furnitureSortingOrder { get; private set; }

    /// <summary>
    /// ショップのアイテム
    /// </summary>
    [HideInInspector] public ShopItem shopItem = null;

    /// <summary>
    /// 宅配のアイテム
    /// </summary>
    [HideInInspector] public BoxItem boxItem = null;

    /// <summary>
    /// 訪問モード
    /// </summary>
    private bool visitMode = false;

    /// <summary>位置情報</summary>
    private Vector3 pos;

    /// <summary>タッチ情報</summary>
    private Touch touch;

    /// <summary>タップ動かしたフラグ</summary>
    private bool touchMoveFlag = false;

    /// <summary>持っているフラグ</summary>
    public bool catchFlag = false;

    /// <summary>持つまでの判定時間</summary>
    private float count = 0f;

    /// <summary>持つまでの時間</summary>
    private const float CatchLimit = 0.6f;

    /// <summary>持ち上げたタッチ位置</summary>
    private Vector3 catchPos;

    /// <summary>タッチ位置</summary>
    private Vector3 touchPos;

    /// <summary>持ち上げた元の座標</summary>
    private Vector3 catchObjectPos;

    /// <summary>持ち上げた元のスケール</summary>
    private Vector3 catchObjectScl;

    /// <summary>壁の位置</summary>
    public const float WallX = 2048f;
    /// <summary>
    /// These half-extents reach InitWall only when the scene is named "Cage", or through
    /// InitWallReset.
    /// </summary>
    public const float WallY = 400f;

    /// <summary>
    /// Copied from the InitWall arguments and read by CheckCollisionWall. They stay 0 until an
    /// InitWall overload runs.
    /// </summary>
    private float wallX;
    private float wallY;
    private float wallYTopGap;
    private float wallYUnderGap;
    /// <summary>
    /// These insets are set from outside and added on the left and right wall limits only.
    /// </summary>
    public float wallXLeftGap;
    public float wallXRightGap;
    /// <summary>
    /// Half of the larger BoxCollider side, so a 200×120 box gives 100. It insets every wall limit
    /// so the whole box stays inside.
    /// </summary>
    private float scaleHalf;

    /// <summary>壁の当たり判定をしない</summary>
    public bool nonWall;

    /// <summary>初期化済み</summary>
    private bool init = false;

    /// <summary>タイルのサイズ</summary>
    public const int TileScaleX = 79;
    public const int TileScaleY = 40;

    /// <summary>持ってる時に表示するオブジェクト</summary>
    [SerializeField]
    private GameObject moveParent;

    /// <summary>床に置くもの</summary>
    public bool bottom;

    /// <summary>リジットボディ</summary>
    public Rigidbody2D rigidbody;

    /// <summary>
    /// Inspector values that InitWall and InitWallReset pass on as the top and bottom insets.
    /// </summary>
    public float WallYTopGap = 100f;
    public float WallYUnderGap = 100f;

    // Use this for initialization
    void Start()
    {
        // Visit mode is read only once, at start. TouchEventStationary checks both this stored
        // value and VisitMode().
        visitMode = PostManager.VisitMode;
        Init(false);
        // The init guard makes this run only once, so later walls must be set through the
        // four-argument InitWall or InitWallReset.
        InitWall();
        // 猫シーンの管理クラスがいる時にだけ
        if (cageManager != null)
        {
            // Registers the object with the cage so the cage can enumerate moveable items.
            cageManager.moveItemList.Add(this);
        }
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="touchFlag"></param>
    private void Init(bool touchFlag)
    {
        this.touchFlag = touchFlag;
        noneTouchTime = 0;
    }


    // Update is called once per frame
    void Update()
    {
        // タッチしてるとき
        if (touchFlag)
        {
            // タッチした時間
            noneTouchTime += Time.deltaTime;
            // 一定時間経過で解除
            if (noneTouchTime >= DoubleTouchForgiveTime)
            {
                // A first press sets touchFlag, and after 0.5 s without a second press the window
                // closes here.
                Init(false);
            }
        }

        // The drag runs before the throw step, so a throw never moves an object in the same frame
        // the finger repositions it.
        UpdateTouch();
        UpdateThrow();
    }

    private void UpdateTouch()
    {
        // Dragging needs all four conditions: the item is held, the game is not in visit mode for
        // this object, notCatch is false, and a press began on it.
        if (!this.catchFlag || VisitMode() || this.notCatch || !this.touchDownFlag)
        {
            return;
        }

        // pos is a shared field that CheckCollisionWall also overwrites, so it is reset here
        // before the touch is read.
        pos = Vector3.zero;
        var touched = false;
        var touchup = false;

        if (Input.touchCount > 0)
        {
            touch = Input.GetTouch(0);
            pos = touch.position;
            touched = true;

            // Ended or Canceled marks the release frame. Began restarts the displacement history
            // so a new drag does not inherit the old one.
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                touchup = true;
            }
            else if (touch.phase == TouchPhase.Began)
            {
                this.deltaPositionList.Clear();
            }
        }

        if (touchup)
        {
            // Clearing touchDownFlag makes the next frame return at the guard, so the object stays
            // where the finger lifted.
            this.touchDownFlag = false;
            if (catchFlag)
            {
                TouchMove.OtherCatch = false;
            }
        }

        if (touched) {
            // 移動する
            this.prevPos = this.gameObject.transform.localPosition;
            // Places the object at the first touch converted through the camera, in world space.
            this.gameObject.transform.position = camera.ScreenToWorldPoint(pos);
            // The per-frame displacement is measured in local space. Moving from local (100,0) to
            // (112,-4) gives (12,-4).
            this.velocity = this.gameObject.transform.localPosition - this.prevPos;

            // While the list has fewer than 10 entries it just appends. After that it drops the
            // oldest entry first, so it always holds the latest 10.
            if(this.deltaPositionList.Count < DeltaPositionNum) {
                this.deltaPositionList.Add(this.velocity);
            }
            else {
                this.deltaPositionList.RemoveAt(0);
                this.deltaPositionList.Add(this.velocity);
            }

            // Snaps the dragged object to the tile grid and re-sorts it on every drag frame.
            this.TileCheck(true);

            // While the finger is still down, the velocity and timer are zeroed so no throw runs
            // during the drag. On the release frame the last displacement is kept for FinishWork.
            if( !touchup ) {
				this.throwTimer = 0;
				this.velocity = Vector3.zero;
            } 
            
			// When throwFlag is set, catchAction gets the absolute local position. Otherwise it
			// gets the displacement since prevPos, which also includes any shift from the tile
			// snap.
			if (this.catchAction != null) {
				if (this.throwFlag) {
					this.catchAction (this.gameObject.transform.localPosition);
				} else {
					this.catchAction (this.gameObject.transform.localPosition - this.prevPos);
				}
			}
		}

    }

    private void LateUpdate()
    {
        // Every instance clears the static flag at the end of each frame, so a raised TouchMessage
        // blocks TouchEventDown and TouchEventStationary only within the frame in which it is set.
        TouchMessage = false;
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    public void FinishWork()
    {
        // 当たり判定内では戻らない
        if (inCollision)
        {
            // While OnCollisionEnter2D has marked an overlap, the drop is refused and the item
            // stays held.
            return;
        }

        // ショップで購入したアイテムなら買ったものとする
        if (shopItem != null)
        {
            // A shop item is recorded as bought before its position is saved further down.
            shopItem.BuySuccess();
            // リバース情報をセーブ
            furnitureManager.SaveReverce();

        }

        // A delivered box item is written with the Cage1 use flag and its reverse state is saved
        // before SetSuccess.
        if( boxItem != null )
        {
            // スプライトの入れ替えとか、色々ここで
            furnitureManager.UpdateOrInsertDataItem(ORMAccess.UseFlagType.Cage1);
            // リバース情報をセーブ
            furnitureManager.SaveReverce();

            boxItem.SetSuccess();
        }

        // Adds the last 10 drag displacements to the velocity left from the release frame. Ten
        // frames of (8,0) on top of a last (8,0) give (88,0).
        for (var i=0; i<this.deltaPositionList.Count; i ++) {
            this.velocity += this.deltaPositionList[i];
        }

        // Each axis is clamped to ±ThrowVelocityMax independently of the other.
        if (this.velocity.x > ThrowVelocityMaxX) {
            this.velocity.x = ThrowVelocityMaxX;
        }
        else if(this.velocity.x < -ThrowVelocityMaxX) {
            this.velocity.x = -ThrowVelocityMaxX;
        }

        if (this.velocity.y > ThrowVelocityMaxY) {
            this.velocity.y = ThrowVelocityMaxY;
        }
        else if (this.velocity.y < -ThrowVelocityMaxY) {
            this.velocity.y = -ThrowVelocityMaxY;
        }

        // throwTimer is the ratio times the mean of the two normalised speeds. With the defaults,
        // (100,0) gives 5×0.5 = 2.5, clamped to 2.0. (10,0) gives 0.25. (0,0) gives 0, raised to
        // 0.2.
        throwTimer = ThrowTimeRatio * ((Mathf.Abs(velocity.x) / this.ThrowVelocityMaxX + Mathf.Abs(velocity.y) / this.ThrowVelocityMaxY)*0.5f);
		// The throw only animates if throwFlag is set, because UpdateThrow returns early
		// otherwise.
		if (throwTimer < this.ThrowTimeMin) {
			throwTimer = this.ThrowTimeMin;
		} else if (throwTimer > this.ThrowTimeMax) {
			throwTimer = this.ThrowTimeMax;
		}

        // 位置情報の更新
        UpdatePositionDatabase();

        // 持ってるやつの処理終了
        TouchEventUp();

        // 持ってる処理の終了
        InitStationary();

        // From here on the next three steps depend on their order. UpdatePositionDatabase and
        // TouchEventUp both need catchFlag to still be true, and InitStationary is what clears it.
        if (shopItem != null)
        {
            // If continueFlag is set, buying continues at the dropped position. Clearing shopItem
            // keeps later calls from repeating the purchase.
            if (shopItem.continueFlag)
            {
                shopItem.SetPriceAndBuy(false, true, base.transform.localPosition, false, true);
            }
            shopItem = null;
        }

        if ( boxItem != null )
        {
            // The delivery receives the final local position before the reference is dropped.
            boxItem.FinishWork( base.transform.localPosition );
            boxItem = null;
        }

        // Runs with catchFlag already false, so there is no snapping and z falls back from -999 to
        // the sorted value.
        TileCheck(false);

        // チュートリアル用
        CityTutorial.SetData(CityTutorial.Place.TapKitchen, false);
    }
    /// <summary>
    /// キャンセル処理
    /// </summary>
    public void CancelWork()
    {
        // Only the shop and delivery branches destroy the object. A plain move restores the
        // position and flip saved by SetStationary.
        bool destroyFlag = false;

        // ショップで購入したアイテムならショップ画面に戻る
        if (shopItem != null  )
        {
            shopItem.BuyCancel();
            shopItem = null;
            destroyFlag = true;
        }
        // 宅配便
        else if( boxItem != null )
        {
            boxItem.SetCancel();
            boxItem = null;
            destroyFlag = true;
        }
        // 家具の移動処理
        else
        {
            // 位置情報をもとに戻す
            gameObject.transform.localPosition = catchObjectPos;
            // 反転をもとに戻す
            if (furnitureManager != null)
            {
                // Restores the flip from the x scale that SetStationary captured at pickup.
                furnitureManager.UpdateReverce(catchObjectScl.x);
            }
        }

        if (destroyFlag)
        {
            // インスタンス破棄
            Destroy(furnitureManager.meterObject);
            // Unity defers Destroy to the end of the frame, so TouchEventUp, InitStationary and
            // TileCheck below still run on this object.
            Destroy(gameObject);
            // タッチ処理消す
            TouchEventUp();
        }

        // 持ってる時の処理破棄
        InitStationary();
        // リバースしてたらリバースしてない時に戻す
        TileCheck(false);
    }

    /// <summary>
    /// 宅配便おしまい
    /// </summary>
    public void BoxWork()
    {
        // 非表示にしてるやつとかだったら戻さない
        if (furnitureManager == null || furnitureManager.userItem.use_flag == -6)
        {
            // Returns without changes when there is no manager or when the item carries that
            // particular use_flag value.
            return;
        }
        // 家具を消す
        furnitureManager.UpdateUseFlag(ORMAccess.UseFlagType.Get);
        // 消去処理
        SaveData.instance.RemoveBuildingItem(
              furnitureManager.itemType,
              furnitureManager.itemNo,
              furnitureManager.identityNo);

        // インスタンス破棄
        Destroy(furnitureManager.meterObject);
        Destroy(gameObject);
        // タッチ処理消す
        TouchEventUp();

        //カウントを加算
        if (boxItem == null)
        {
            // Only a placed item without a delivery decrements the furniture count and plays the
            // box effect and sound. An item with a delivery cancels it instead.
            CreateFurniture.AddFurnitureNum(furnitureManager.buildingCategory, -1, furnitureManager);
            // 風エフェクト
            HarvestEffect.Instance.SetHarvestEffect(
                1,
                iTween.EaseType.linear,
                iTween.EaseType.easeOutBack,
                HarvestEffect.EffectType.Box,
                furnitureManager.GetWorldPosFromTargetCamera(),
                Vector3.one * 2,
                furnitureManager.GetSpriteName(false),
                0,
                false,
                null,
                0,
                0.5f,
                string.Empty,
                MainManager.instance.atlasList.GetBuildingAtlas(furnitureManager.mstBuilding)
            );
            SoundManager.PlaySE("Box");
        }
        else
        {
            boxItem.SetCancel();
            boxItem = null;
        }
    }

    /// <summary>
    /// 反転処理
    /// </summary>
    public void ReverseWork()
    {
        if (furnitureManager == null)
        {
            return;
        }
        // 一旦戻す
        Vector3 offset = furnitureManager.sizeOffset;
        // UpdateReverce changes sizeOffset, so the old offset was read first.
        furnitureManager.UpdateReverce();
        //位置修正
        gameObject.transform.localPosition -= new Vector3(offset.x * TileScaleX, offset.y * TileScaleY, 0);
        gameObject.transform.localPosition += new Vector3(furnitureManager.sizeOffset.x * TileScaleX, furnitureManager.sizeOffset.y * TileScaleY, 0);
        // Keeps the moving display at the same position as the object.
        moveParent.transform.localPosition = gameObject.transform.localPosition;
    }

    /// <summary>
    /// 投げる処理
    /// </summary>
    private void UpdateThrow()
    {
        if ( !this.throwFlag )
        {
            return;
        }

        if (throwTimer > 0f)
        {
            // Each frame moves by velocity × deltaTime × ThrowPower. With (20,0), 0.02 s and power
            // 10, that is 4 units.
            throwTimer -= Time.deltaTime;

            transform.localPosition += velocity * Time.deltaTime * this.ThrowPower;

            // Clamps the object inside the walls and reports which walls it touched. The velocity
            // component on each touched axis is then reversed, so the object bounces.
            var collision = CheckCollisionWall();

            // 壁の当たり判定
            if (collision.HasFlag(CollisionType.Left) || collision.HasFlag(CollisionType.Right))
            {
                this.velocity.x = -this.velocity.x;
            }

            if (collision.HasFlag(CollisionType.Up) || collision.HasFlag(CollisionType.Down))
            {
                this.velocity.y = -this.velocity.y;
            }

            // 減速
            this.velocity.x *= this.ThrowInertia;
            // Inertia is applied first, then gravity. A vy of 10 becomes 9.5 and then 8.52.
            this.velocity.y *= this.ThrowInertia;

            this.velocity.y -= ThrowGravity;

            // When the timer expires, the throw stops with zero velocity and stopAction gets the
            // resting position. Otherwise throwAction is called.
            if (throwTimer <= 0f)
            {
                this.throwTimer = 0;
                this.velocity = Vector3.zero;
                
                if (this.stopAction != null) {
                	this.stopAction(this.gameObject.transform.localPosition);
				 }				
            }
			else
			{
				if (throwAction != null)
				{
					// HACK:z座標に角度を送る
					Vector3 pos = this.gameObject.transform.localPosition;
					// Receivers read x and y as the position and z as the current horizontal
					// velocity.
					pos.z = velocity.x;
					throwAction(pos);
				}
			}
        }
    }
    #region キャッチ
    /// <summary>
    /// タッチ処理
    /// </summary>
    private void TouchEventDown() {

        // 猫メニューが開いていたら
        if ((cageManager != null && cageManager.CheckWindowOpen()) || TouchMessage)
        {
            // A press is ignored while a cage window is open or a touch message is active in this
            // frame.
            return;
        }

        // タップ押した
        touchDownFlag = true;
        // A new press counts as a tap until TouchEventMove reports movement.
        touchMoveFlag = false;


        if(this.catchFlag) {
            TouchMove.OtherCatch = true;
        }

        // Presses toggle touchFlag. The first press opens the double-tap window, and a second
        // press inside it closes the window.
        if (touchFlag)
        {
            pos = Vector3.zero;

            if (Input.touchCount > 0)
            {
                touch = Input.GetTouch(0);
                pos = touch.position;
            }

            Init(false);
        }
        else
        {
            Init(true);
        }
    }

    private void TouchEventMove()
    {
        // タップ動かした
        touchMoveFlag = true;
    }

    /// <summary>
    /// タッチ終了時の処理
    /// </summary>
    private void TouchEventUp()
    {

        // A tap is a press with no movement on an item that is not held. Only a tap reaches
        // FurnitureTap.
        if (touchDownFlag && !touchMoveFlag && !catchFlag &&
            furnitureManager != null )
        {
            furnitureManager.FurnitureTap();
        }

        // キャッチしてない状態にする
        touchDownFlag = false;

        if (catchFlag) {
            TouchMove.OtherCatch = false;
        }
    }

    /// <summary>
    /// 位置情報を保存する
    /// </summary>
    private void UpdatePositionDatabase()
    {
        // Saves only while the item is held, and clamps it to the walls before the manager stores
        // the position.
        if (furnitureManager != null && catchFlag)
        {
            // 猫うちの画面、更新してーよ
            MainManager.instance.updateUserOuchiInfo = true;
            CheckCollisionWall();
            furnitureManager.UpdatePositionDatabase();
        }
    }
    #endregion


    /// <summary>
    /// つかんでる処理
    /// </summary>
    private void TouchEventStationary()
    {
        // The long-press counter resets on any blocking condition, including the item already
        // being held. It only accumulates over uninterrupted calls.
        if (catchFlag || (cageManager != null && ( cageManager.CheckWindowOpen() || cageManager.CheckCatsCatch() || cageManager.CheckItemCatch() ) ||
            VisitMode() || notCatch || !touchDownFlag || TouchMessage || CityTutorial.Tutorial || visitMode || FeatherToyManager.IsPress ) )
        {
            count = 0;
            return;
        }
        count += Time.deltaTime;
        // 持っている処理をする
        if (count >= CatchLimit)
        {
            // A hold starts once CatchLimit (0.6 s) has accumulated.
            SetStationary();
        }
    }

    /// <summary>
    /// ボタンを押したときの処理
    /// </summary>
    public void SetStationary() {
  

        // These two static values let other code know a piece is being held.
        TouchMove.OtherCatch = true;


		NowStationaryMove = this;

        // 判定0から
        count = 0;
        // スタンダード動き中に
        catchFlag = true;

        // リジットボディから引く
        SetKinematic( false );
        // 当たり判定リセット
        collisionCounter = 0;

        // The held copy under moveParent is shown while the object's own sprites become half
        // transparent.
        if (moveParent != null)
        {
            // モーブ表示にして持ってる時と同じポジションに
            moveParent.SetActive(true);
        }
        // 自分を透明に
        for (int i = 0, iMax = spriteRendererList.Count; i < iMax; i++)
        {
            if (spriteRendererList[i] == null)
            {
                continue;
            }
            spriteRendererList[i].SetAlpha(0.5f);
        }
       
        // 渡されたアクションを実行
        catchPos = Vector3.zero;
        // The catch point comes from the first touch and stays zero when there is none.
        if (Input.touchCount > 0)
        {
            touch = Input.GetTouch(0);
            touchPos = catchPos = touch.position;
        }
        // 持ち上げた元の座標保存
        catchObjectPos = gameObject.transform.localPosition;
        // Falls back to Vector3.one when there is no animation parent, so a cancel then restores a
        // scale.x of 1.
        catchObjectScl = furnitureManager != null && furnitureManager.animationParent != null ? furnitureManager.animationParent.transform.localScale : Vector3.one;
    }

    /// <summary>
    /// 持たないよう処理
    /// </summary>
    public void InitStationary()
    {
        // NowStationaryMove is cleared only when this instance was the one being held.
        if( catchFlag )
        {
			NowStationaryMove = null;
        }
        // 判定0から
        count = 0;
        // スタンダード動き中に
        catchFlag = false;

        // リジットボディつける
        SetKinematic( true );
        // Clearing inCollision here keeps an overlap from blocking the next drop.
        inCollision = false;
        // 当たり判定リセット
        collisionCounter = 0;

        if (moveParent != null)
        {
            moveParent.SetActive(false);
        }
        // 自分を戻す
        for (int i = 0, iMax = spriteRendererList.Count; i < iMax; i++)
        {
            if (spriteRendererList[i] == null)
            {
                continue;
            }
            spriteRendererList[i].SetAlpha(1f);
        }
    }

    /// <summary>
    /// 壁になる当たり判定を初期化
    /// </summary>
    public void InitWall()
    {
        // The init guard makes this run at most once. Outside the "Cage" scene the walls stay 0
        // until InitWallReset or the four-argument overload is called.
        if( init )
        {
            return;
        }
        init = true;

        if( SceneManager.GetActiveScene().name == "Cage" )
        {
            InitWall( WallX, WallY, WallYTopGap, WallYUnderGap );
        }
    }

    /// <summary>
    /// 壁になる当たり判定を初期化（obb用）
    /// </summary>
    public void InitWallReset()
    {
        // Bypasses both the init guard and the scene check.
        InitWall(WallX, WallY, WallYTopGap, WallYUnderGap);
    }

    /// <summary>
    /// 壁になる当たり判定を初期化
    /// </summary>
    /// <param name="wallX"></param>
    /// <param name="wallY"></param>
    /// <param name="wallYTopGap"></param>
    /// <param name="wallYUnderGap"></param>
    public void InitWall( float wallX, float wallY, float wallYTopGap, float wallYUnderGap )
    {
        this.wallX = wallX;
        this.wallY = wallY;
        this.wallYTopGap = wallYTopGap;
        this.wallYUnderGap = wallYUnderGap;

        if (boxCollider != null)
        {
            if (boxCollider.size.x > boxCollider.size.y)
            {
                // Uses the larger collider side, so a rotated or wide box still clears the walls.
                scaleHalf = boxCollider.size.x / 2f;
            }
            else
            {
                scaleHalf = boxCollider.size.y / 2f;
            }
        }
    }


    public CollisionType CheckCollisionWall()
    {
        CollisionType collision = CollisionType.None;
        // With nonWall set, the position is left untouched and None is returned.
        if (nonWall)
        {
            return collision;
        }
        pos = gameObject.transform.localPosition;
        // 壁で止まる
        if (pos.x <= -wallX + scaleHalf + wallXLeftGap)
        {
            pos.x = -wallX + scaleHalf + wallXLeftGap;
            collision |= CollisionType.Left;
        } else if (pos.x >= wallX - scaleHalf - wallXRightGap) {
            // 壁で止まる
            pos.x = wallX - scaleHalf  - wallXRightGap;
            collision |= CollisionType.Right;
        }
        // With wallY 400, both gaps at 100 and scaleHalf 100, y is clamped into [-200, 200]. At
        // most one flag per axis is set.
        if (pos.y <= -wallY + scaleHalf + wallYUnderGap) {
            // 壁で止まる
            pos.y = -wallY + scaleHalf + wallYUnderGap;
            collision |= CollisionType.Down;
        } else if (pos.y >= wallY - scaleHalf - wallYTopGap) {
            // 壁で止まる
            pos.y = wallY - scaleHalf - wallYTopGap;
            collision |= CollisionType.Up;
        }

        // The position is written back every time, even when nothing was clamped.
        gameObject.transform.localPosition = pos;
        return collision;
    }


    /// <summary>
    /// 表示モード確認処理
    /// </summary>
    /// <returns></returns>
    private bool VisitMode()
    {
        // Any object with a FurnitureManager never counts as being in visit mode here. Only
        // objects without one consult VisitManager.
        if (furnitureManager != null)
        {
            return false;
        }
        return VisitManager.VisitMode;
    }

    /// <summary>
    /// タイルをチェックする
    /// </summary>
    /// <param name="bHitPosMove"></param>
    public void TileCheck(bool bHitPosMove)
    {
        // Passes this object's own lists and flags, with no single renderer.
        TileCheck(gameObject, spriteRendererList, null, tileList, furnitureManager, catchFlag, bHitPosMove, moveParent, bottom);
        if (spriteRendererList != null && spriteRendererList.Count > 0)
        {
            this.furnitureSortingOrder = spriteRendererList[0].sortingOrder;
        }
    }

    /// <summary>
    /// When tileCheckFlag is set, the position is snapped to a grid vertex. It then sets the
    /// sorting order and z for the object, its renderers, moveParent and the tiles.
    /// </summary>
    public static void TileCheck(GameObject gameObject, List<SpriteRenderer> spriteRendererList, SpriteRenderer spriteRenderer = null, List<SpriteRenderer> tileList = null, FurnitureManager furnitureManager = null, bool catchFlag = false, bool tileCheckFlag = false, GameObject moveParent = null, bool bottom = false)
    {
        // 位置情報
        Vector3 pos = gameObject.transform.localPosition;
        // 当たり判定クラスの位置で当たり判定をとる
        // タイルにむりやりはめ込む
        // 今は39
        if (tileCheckFlag)
        {
            float x = 0;
            float y = 0;
            x = (int)pos.x - (int)(Mathf.Abs(pos.x % 39f));
            y = (int)pos.y - (int)(Mathf.Abs(pos.y % 20f));
            // このやり方だとPointの判定で抜けてくるので。ギリ左下の部分をヒットさせてから
            x = 39.5f;
            y = 20f;
            // Indices truncate toward zero, and the neighbour index steps away from zero on each
            // axis.
            int tileX = (int)(pos.x / x);
            int nextTileX = 0f > pos.x ? tileX - 1 : tileX + 1;
            int tileY = (int)(pos.y / y);
            int nextTileY = 0f > pos.y ? tileY - 1 : tileY + 1;

            // The parity of the two indices decides which diagonal of the cell separates the two
            // candidate vertices.
            bool even = System.Math.Abs(tileX % 2) == System.Math.Abs(tileY % 2);
            // 交差判定
            if (even)
            {
                if (isCheck(new Vector2(tileX * x, nextTileY * y), (Vector2)pos, new Vector2(tileX * x, tileY * y), new Vector2(nextTileX * x, nextTileY * y)))
                {
                    x = nextTileX * x;
                    y = tileY * y;
                }
                else
                {
                    x = tileX * x;
                    y = nextTileY * y;
                }
            }
            else
            {
                // Example at pos (100,30): tileX 2, nextTileX 3, tileY 1, nextTileY 2, so the
                // indices have different parity. The segment from (79,20) to pos crosses the
                // diagonal from (79,40) to (118.5,20), so the object snaps to (118.5,40).
                if (isCheck(new Vector2(tileX * x, tileY * y), (Vector2)pos, new Vector2(tileX * x, nextTileY * y), new Vector2(nextTileX * x, tileY * y)))
                {
                    x = nextTileX * x;
                    y = nextTileY * y;
                }
                else
                {
                    x = tileX * x;
                    y = tileY * y;
                }
            }
            // The object is shifted by its size offset in whole tile units, 79 by 40.
            if (furnitureManager != null)
            {
                x += furnitureManager.sizeOffset.x * TileScaleX;
                y += furnitureManager.sizeOffset.y * TileScaleY;
            }

            pos.x = x;
            pos.y = y;
            gameObject.transform.localPosition = pos;
        }

        // ソーティングオーダー変更
        // offsetの分で位置変更
        int posOrder = 0;
        int sortingOrder = 0;
        GetSortingOrder(gameObject.transform.localPosition, out sortingOrder, out posOrder);
        // z is -posOrder×10, so it follows the same y-based order as the sprites.
        pos.z = -posOrder * 10;
        // Interior and floor items are lowered by 500 in sorting order and pushed 500 further in
        // z.
        if ((furnitureManager != null && furnitureManager.buildingCategory == ORMAccessMst.BuildingCategory.interior) || bottom)
        {
            sortingOrder -= 500;
            pos.z += 500;
        }
        if (spriteRendererList != null)
        {
            for (int i = 0, iMax = spriteRendererList.Count; i < iMax; i++)
            {
                if (spriteRendererList[i] == null)
                {
                    continue;
                }
                // A held item is forced to z -999, but only when the list contains a non-null
                // renderer.
                spriteRendererList[i].sortingOrder = sortingOrder;

                // z位置もここで
                if (catchFlag)
                {
                    // 持ってるとき
                    pos.z = -999;
                }
            }
        }
        if (spriteRenderer != null)
        {
            spriteRenderer.sortingOrder = sortingOrder;

            // z位置もここで
            if (catchFlag)
            {
                // 持ってるとき
                pos.z = -999;
            }
        }

        // 位置情報の更新
        gameObject.transform.localPosition = pos;

        // モーブもいちをよう
        if (catchFlag && moveParent != null) {
            moveParent.transform.localPosition = pos;
        }

        // Floor tiles sort one below the object and sit one unit further in z. For a held item
        // they sit at -998.
        if (tileList != null)
        {
            // 床の上にいるとき
            pos.z += 1;
            for (int i = 0, iMax = tileList.Count; i < iMax; i++)
            {
                tileList[i].sortingOrder = sortingOrder - 1;

                // z位置もここで
                tileList[i].transform.localPosition = new Vector3(tileList[i].transform.localPosition.x, tileList[i].transform.localPosition.y, pos.z);
            }
        }
    }

    /// <summary>
    /// ソーティングオーダーを取得する
    /// </summary>
    public static bool GetSortingOrder(Vector3 localPos, out int sortingOrder, out int posOrder)
    {
        sortingOrder = 0;
        posOrder = 0;
        if (ExtensionManager.Instance != null && ExtensionManager.Instance.floorManagers != null)
        {
            int floorId = 0;
            FloorManager[] floorManagers = ExtensionManager.Instance.floorManagers;
            // The floor diamond has half-width 479 and half-height 245 around each floor's
            // position.
            Vector3 topOffset = new Vector3(0f, 245f, 0f);// 245
            Vector3 sideOffset = new Vector3(479f, 0f, 0f);
            // The first floor whose diamond contains the point supplies floorId. If none contains
            // it, floorId stays 0.
            for (int j = 0, jMax = floorManagers.Length; j < jMax; j++)
            {
                Vector3 pos = floorManagers[j].transform.localPosition;
                if (ExtensionManager.HittestPointPolygon(pos - sideOffset, pos + topOffset, pos + sideOffset, pos - topOffset, localPos))
                {
                    floorId = floorManagers[j].floorId;
                    break;
                }
            }
            // The rounded -y is divided as an integer. y = -235 gives 23, and y = 123 gives -12
            // because the division truncates toward zero.
            posOrder = Mathf.RoundToInt(-localPos.y) / 10;
            // Each floor adds 200, so floor 1 at y = -235 gives 223.
            sortingOrder = posOrder + floorId * 200;// 200
            return true;
        }
        // Without floor managers, the order comes from y alone and false is returned.
        posOrder = Mathf.RoundToInt(-localPos.y) / 10;
        sortingOrder = posOrder;
        return false;
    }

    /// <summary>
    /// 交差判定
    /// 今の人の足の位置がPointだと抜けてくる。
    /// ベンチ右上で音なるので直した
    /// </summary>
    /// <param name="A1"></param>
    /// <param name="A2"></param>
    /// <param name="B1"></param>
    /// <param name="B2"></param>
    /// <returns></returns>
    private static bool isCheck(Vector2 A1, Vector2 A2, Vector2 B1, Vector2 B2)
    {
        //計算を簡単にするため，一時変数に格納
        float tb1, tb2, ta1, ta2;
        // These are the signs of cross products: tb1 and tb2 show which side of B1–B2 each end of
        // A lies on, and ta1 and ta2 do the same for A.
        tb1 = (B1.x - B2.x) * (A1.y - B1.y) + (B1.y - B2.y) * (B1.x - A1.x);
        tb2 = (B1.x - B2.x) * (A2.y - B1.y) + (B1.y - B2.y) * (B1.x - A2.x);
        ta1 = (A1.x - A2.x) * (B1.y - A1.y) + (A1.y - A2.y) * (A1.x - B1.x);
        ta2 = (A1.x - A2.x) * (B2.y - A1.y) + (A1.y - A2.y) * (A1.x - B2.x);
        //計算
        return ta1 * ta2 <= 0 && tb1 * tb2 <= 0;
    }


    /// <summary>
    /// collisionCounter counts the colliders overlapping the held item. inCollision blocks
    /// FinishWork until the count returns to zero.
    /// </summary>
    int collisionCounter = 0;
    bool inCollision = false;
    public void OnCollisionEnter2D(Collision2D col)
    {
        // 持ってるやつと当たってたら
        if ( catchFlag )
        {
            // Entering a collision while held turns the tiles red and marks the overlap.
            collisionCounter++;
            // 自分を透明に
            for (int i = 0, iMax = spriteRendererList.Count; i < iMax; i++)
            {
                if (spriteRendererList[i] == null)
                {
                    continue;
                }
                spriteRendererList[i].SetAlpha(0.5f);
            }
            TileColorChange(true, false);
            inCollision = true;
        }
    }

    public void OnCollisionExit2D(Collision2D col)
    {
        // 持ってるやつと当たってたら
        if ( catchFlag )
        {
            // The tiles turn cyan and the overlap clears only when the last overlapping collider
            // leaves.
            collisionCounter--;
            // 自分を透明に
            if (collisionCounter == 0)
            {
                for (int i = 0, iMax = spriteRendererList.Count; i < iMax; i++)
                {
                    if (spriteRendererList[i] == null)
                    {
                        continue;
                    }
                    spriteRendererList[i].SetAlpha(0.5f);
                }
                TileColorChange(true, true);
                inCollision = false;
            }
        }
    }

    /// <summary>
    /// Half-alpha red marks a blocked placement, and half-alpha cyan marks a free one.
    /// </summary>
    private static Color redHalf = new Color(1, 0, 0, 0.5f);
    private static Color cyanHalf = new Color(0, 1, 1, 0.5f);
    /// <summary>
    /// タイル色を変える
    /// </summary>
    /// <param name="active"></param>
    /// <param name="entry"></param>
    private void TileColorChange(bool active, bool entry)
    {
        // Does nothing until InitTile has built the tiles.
        if (tileList == null)
        {
            return;
        }
        for (int i = 0, iMax = tileList.Count; i < iMax; i++)
        {
            // Shows or hides all tiles together. Only shown tiles are recoloured: cyan when entry
            // is true, red when it is false.
            tileList[i].gameObject.SetActive(active);
        }
        if (active)
        {
            for (int i = 0, iMax = tileList.Count; i < iMax; i++)
            {
                tileList[i].color = entry ? cyanHalf : redHalf;
            }
        }
    }

    /// <summary>
    /// リジットボディ
    /// </summary>
    /// <param name="isKinematic"></param>
    public void SetKinematic(bool isKinematic)
    {
        if (rigidbody != null)
        {
            rigidbody.isKinematic = isKinematic;
            // A kinematic body has no constraints. A non-kinematic held body has all constraints
            // frozen, so physics reports collisions without moving it.
            rigidbody.constraints = isKinematic ? RigidbodyConstraints2D.None : RigidbodyConstraints2D.FreezeAll;
        }
        // The tiles are shown while the item is held (non-kinematic) and hidden otherwise.
        TileColorChange(!isKinematic, true);
    }

    /// <summary>
    /// スプライトレンダラーリスト設定
    /// </summary>
    /// <param name="list"></param>
    public void SetSpriterendererList(List<SpriteRenderer> list)
    {
        // Appends to the list, so adding the same renderers twice duplicates them.
        spriteRendererList.AddRange(list);
    }

    /// <summary>
    /// タイルの初期化
    /// </summary>
    /// <param name="size1"></param>
    /// <param name="size2"></param>
    public void InitTile(float size1, float size2)
    {
        // Runs once, and only when a tile template exists. size1 is the number of rows and size2
        // the number of columns.
        if( tile == null || tileList != null )
        {
            return;
        }
        tileList = new List<SpriteRenderer>();
        // The template is hidden first, so the clones are created inactive until TileColorChange
        // shows them.
        tile.gameObject.SetActive(false);
        // Centres the grid. With size1 2 and size2 1, top is (0.25,0.25) and the two tiles land at
        // (19.75,10) and (-19.75,-10).
        Vector3 top = new Vector3((size1 - size2) * 0.25f, (size1 + size2 - 2f) * 0.25f, 0f);
        for (int y = 0, yMax = (int)size1; y < yMax; y++)
        {
            for (int x = 0, xMax = (int)size2; x < xMax; x++)
            {
                SpriteRenderer t = Instantiate(tile);
                t.transform.SetParent(tile.transform.parent, false);
                t.transform.localScale = Vector3.one;
                // Each row steps down-left and each column steps down-right by half a tile, in
                // tile units.
                Vector3 pos = new Vector3(top.x - y * 0.5f + x * 0.5f, top.y - y * 0.5f - x * 0.5f, tile.transform.localPosition.y);
                t.transform.localPosition = new Vector3(pos.x * TileScaleX, pos.y * TileScaleY, pos.z);
                tileList.Add(t);
            }
        }
    }

}
