/*
 * Drives a horizontally scrollable set of panels from touch input and turns double taps into
 * world-space positions for the cage manager. A first tap opens a 0.5-second window that Update
 * counts down, and a second tap inside that window goes to cageManager.DoubleTouch. SetStationary
 * turns on catchFlag, which makes UpdateTouch move every panel each frame by the finger's
 * horizontal movement. Releasing the touch calls InitStationary, which ends that mode and restores
 * the sprites' alpha.
 */
using System.Collections.Generic;
using UnityEngine;

public class EmptyCollision : MonoBehaviour {
    /// <summary>入力監視</summary>
    public CageManager cageManager = null;
    /// <summary>カメラ</summary>
    public Camera camera;
    /// <summary>袋</summary>
    public List<UIPanel> panelList;
    /// <summary>固定用</summary>
    public List<UISprite> stationarySpriteList;

    //押したかどうか(2回押し用)
    private bool touchFlag = false;
    //最後に押してからの時間
    private float noneTouchTime;
    /// <summary>2回押しを有効にする時間</summary>
    private const float DoubleTouchForgiveTime = 0.5f;
    /// <summary>移動速度</summary>
    private const float Speed = 4f;

    /// <summary>値の保持</summary>
    Vector3 pos;
    /// <summary>タッチ情報</summary>
    Touch touch;
    /// <summary>タッチしてた？</summary>
    bool isTouch = false;

    /// <summary>固定フラグ</summary>
    public bool catchFlag = false;
    /// <summary>加速用</summary>
    private float count = 0f;
    /// <summary>加速の限界</summary>
    private const float CatchLimit = 0.6f;
    /// <summary>タッチした時の座標</summary>
    private Vector3 catchPos;
    /// <summary>座標</summary>
    private Vector3 touchPos;

    #region UnityMethods

	void Start () {
        Init(false);
	}

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="touchFlag">押したかどうか</param>
    private void Init(bool touchFlag)
    {
        this.touchFlag = touchFlag;
        noneTouchTime = 0f;
    }
	
	void Update () {
        //押してたらフラグをDoubleTouchForgiveTime秒保持する
        if (touchFlag)
        {
            noneTouchTime += Time.deltaTime;
            // Once 0.5 seconds pass after a first tap, the tap is forgotten, so the next tap
            // starts a new window instead of counting as a double tap.
            if (noneTouchTime >= DoubleTouchForgiveTime)
            {
                Init(false);
            }
        }
        //固定の時
        UpdateTouch();
	}

    /// <summary>
    /// 固定の処理
    /// </summary>
    private void UpdateTouch()
    {
        //固定じゃなかったら抜ける
        if (!catchFlag) { return; }

        //座標の初期化
        touchPos = Vector3.zero;
        //タッチしてたら位置情報を保持する
        if (Input.touchCount > 0)
        {
            touch = Input.GetTouch(0);
            touchPos = touch.position;
        }

        //差分計算
        pos = (touchPos - catchPos) * Speed;
        //x移動なので y,zを初期化
        pos.y = 0f;
        pos.z = 0f;

        // Worked example: if the finger moved from x=300 to x=310 since the last frame, pos.x is
        // (310-300)*4 = 40, so each panel moves 40 units right.
        Vector3 vec = Vector3.zero;
        float posX = 2048;
        // After moving, each panel's local x is clamped to the range -2048 to 2048, and y and z
        // are kept.
        for (int i = 0, max = panelList.Count; i < max; i++)
        {
            if (panelList[i] == null) { continue; }
            panelList[i].transform.localPosition += pos;

            //限界超えてたら丸める
            //右
            if(panelList[i].transform.localPosition.x > posX)
            {
                vec = panelList[i].transform.localPosition;
                vec.x = posX;
                panelList[i].transform.localPosition = vec;
            }
            //左
            else if(panelList[i].transform.localPosition.x < -posX)
            {
                vec = panelList[i].transform.localPosition;
                vec.x = -posX;
                panelList[i].transform.localPosition = vec;
            }
        }
        Debug.Log("違い = " + pos);

        //座標更新
        catchPos = touchPos;
    }

    /// <summary>
    /// タップイベントの処理
    /// </summary>
    private void TouchEventDown()
    {
        // Taps are ignored while a window is open or when no cageManager is assigned, and isTouch
        // then stays unchanged.
        if(cageManager == null || cageManager.CheckWindowOpen()) { return; }
        
        isTouch = true;
        //2重タップ処理
        if (touchFlag)
        {
            pos = Vector3.zero;
            //タッチしてたら位置情報を保持する
            if (Input.touchCount > 0)
            {
                touch = Input.GetTouch(0);
                pos = touch.position;
            }
            // ScreenToWorldPoint needs a distance from the camera in z. After the conversion, z is
            // set to 0 so the point lies on the z=0 plane.
            pos.z = 10f;
            pos = camera.ScreenToWorldPoint(pos);
            pos.z = 0f;

            cageManager.DoubleTouch(pos);
            //フラグを初期化
            Init(false);
        }
        else
        {
            // A first tap only arms the double-tap window that Update times.
            Init(true);
        }
    }

    /// <summary>
    /// ドラッグイベントの処理
    /// </summary>
    private void TouchEventMove()
    {
    }

    /// <summary>
    /// タッチを離したときの処理
    /// </summary>
    private void TouchEventUp()
    {
        // Outside the tutorial, releasing a tap that began here clears the furniture selection.
        if(isTouch && CityTutorial.Tutorial==false) {
          FurnitureManager.touchEventDownFurniture=null;
        }
        isTouch = false;
        // Any release ends the held mode.
        InitStationary();
    }

    /// <summary>
    /// タップしたまま
    /// </summary>
    private void TouchEventStationary()
    {
        if (!catchFlag && cageManager != null && !cageManager.CheckWindowOpen() && !cageManager.CheckCatsCatch()) {
        }
        count = 0f;
    }

    /// <summary>
    /// 固定用のタッチ情報へ
    /// </summary>
    private void SetStationary()
    {
        count = 0f;
        // Setting catchFlag makes UpdateTouch move the panels every frame, and the sprites are
        // dimmed to half alpha while this mode is on.
        catchFlag = true;

        for (int i = 0, max = stationarySpriteList.Count; i < max; i++)
        {
            if (stationarySpriteList[i] == null) { continue; }
            stationarySpriteList[i].alpha = 0.5f;
        }

        //座標の初期化
        catchPos = Vector3.zero;
        if (Input.touchCount > 0)
        {
            //先に保持
            touch = Input.GetTouch(0);
            // catchPos and touchPos both start at the current touch, so the first frame's movement
            // starts from this point.
            catchPos = touchPos = touch.position;
        }
    }

    /// <summary>
    /// 固定用のタッチ情報を解除する
    /// </summary>
    public void InitStationary()
    {
        count = 0f;
        // Clearing catchFlag stops panel movement, and the sprites return to full alpha.
        catchFlag = false;
        for (int i = 0, max = stationarySpriteList.Count; i < max; i++)
        {
            if (stationarySpriteList[i] == null) { continue; }
            stationarySpriteList[i].alpha = 1f;
        }
    }

    #endregion
}
