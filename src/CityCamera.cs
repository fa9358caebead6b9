/*
 * Controls a two-level camera rig: this transform is a pivot that slides over the ground and turns
 * around Y, and `mainCamera` is a child set on an arc whose radius is `cameraLength` and whose
 * pitch is `rotX`. Each Update runs in a fixed order. First comes one-pointer panning with flick
 * inertia, then any running move, zoom or height tweens, the blend toward a top-down view, pinch
 * zoom and two-finger twist. Last, pitch is derived from `cameraLength`, and the camera is
 * repositioned only when pitch or length changed. A tween runs while its Action field is set and
 * stops when the field returns to null; pressing cancels a move and pinching cancels a zoom.
 */
using System;
using UnityEngine;

public class CityCamera : MonoBehaviour
{
    //カメラ
    [SerializeField] Camera mainCamera;

    //フリックで移動
    //最後にタッチした場所.
    Vector3 _lastTouchPosition;

    //慣性.
    Vector3 _inertia;
    //何かおれこれもNGUIと両立を.
    bool isTouchNGUI, isTouchNGUIOld;

    /// <summary>
    /// Multiplies release velocity, in world units per second, into pan inertia.
    /// </summary>
    [SerializeField]
    float _flickSpeed = 1f;

    /// <summary>
    /// Linear deceleration of inertia, in units per second per second.
    /// </summary>
    [SerializeField]
    float _linerDrag = 1000f;

    //フリックで移動　おわり.


    //ピンチで拡大縮小.
    float _size;
    float lastDistance;


    //カメラを回転させる.
    [SerializeField]
    float cameraLength = 10f;
    float cameraLengthOld = 10f;

    /// <summary>
    /// Pitch range in degrees: x at the nearest zoom, y at the farthest.
    /// </summary>
    [SerializeField]
    Vector2 rotXLimit = new Vector2(32.5f, 80f);

    /// <summary>
    /// Clamp range for `cameraLength`: x is the closest zoom, y the farthest.
    /// </summary>
    [SerializeField]
    Vector2 _limit = new Vector2(50f, 200f);

    [SerializeField]
    float rotX = 45f;
    float rotXOld = 45f;
    float rotXBeforeMove = 45f;
    /// <summary>
    /// Finger-to-finger screen vector from the previous twist frame. It stays nonzero while
    /// twisting and is zero otherwise, and Move reads it as a flag.
    /// </summary>
    Vector3 _lastTouchPoint = Vector3.zero;


    /// <summary>
    /// 移動中かどうか.
    /// カメラを90度近くに上げる・orthogonalを使用する・カメラを上に持ち上げるなど... .
    /// </summary>
    bool isMoveObject = false;
    Vector3 startPos = Vector3.zero;
    Vector3 moveTarget = Vector3.zero;
    /// <summary>
    /// `moveRate` runs from 0 to 1 and blends the pitch toward straight down; `moveRateCount` is
    /// the time since the last mode change.
    /// </summary>
    float moveRate, moveRateCount;
    float moveCount;
    Action updateMove = null;
    Action finishMoveAction = null;

    float startLength, lengthTarget, zoomCount;
    Action updateZoom = null;

    float posYCount, startPosY, targetPosY;
    Action updatePosY = null;




    void Update()
    {
        Move();
        if (updateMove != null)
        {
            updateMove();
        }
        if (updateZoom != null)
        {
            updateZoom();
        }
        if (updatePosY != null)
        {
            updatePosY();
        }
        // UpdateMoveRate and Resize must run before SetRotX, because pitch is derived from their
        // `moveRate` and `cameraLength` in the same frame.
        UpdateMoveRate();
        Resize();
        Rotate();
        SetRotX();

        //角度の値が変わった時だけベクトルを再計算させる.
        if (rotX != rotXOld || cameraLengthOld != cameraLength)
        {
            SetLocalPositionFromRotX();
        }
    }

    void OnValidate()
    {
        SetLocalPositionFromRotX();
    }



    //カメラ移動.
    void Move()
    {
        Vector3 currentTouch = Vector3.zero;

        //回転中は移動しない.
        if (_lastTouchPoint != Vector3.zero)
        {
            // `currentTouch` is still zero here, so the pan anchor is cleared and the next drag
            // re-anchors on the ground instead of jumping.
            _inertia = Vector3.zero;
            _lastTouchPosition = currentTouch;
            return;
        }

        //スマホ前提で一応こう書く.
        Touch[] touches = Input.touches;

        //タッチ数が１以上.
        if (touches.Length > 0)
        {
            currentTouch = touches[0].position;
            //２以上.
            if (touches.Length > 1)
            {
                // With two fingers down, panning stops and the anchor is cleared so the next drag
                // frame re-anchors on the ground, and lifting one finger does not jump the camera.
                _inertia = Vector3.zero;

                //片方がstationaryなら、そっち側を現在点と扱う.
                if (touches[0].phase == TouchPhase.Stationary)
                {
                    _lastTouchPosition = Vector3.zero;
                    return;
                }
                else if (touches[1].phase == TouchPhase.Stationary)
                {
                    _lastTouchPosition = Vector3.zero;
                    return;
                }
                else
                {
                    _lastTouchPosition = Vector3.zero;
                    return;
                }

            }
        }

        Vector3 diff = Vector3.zero;
        float deltaTime = Time.deltaTime;

        // Pan input reads mouse button 0. A press cancels a scripted move and anchors on the
        // ground point under the pointer; if the ray misses, the old anchor remains.
        if (Input.GetMouseButtonDown(0))
        {
            updateMove = null;
            //なんか飛びそうなら初期化だ.
            Vector3 moveUp = Vector3.zero;
            if (GetHitPosition(out moveUp))
            {
                _lastTouchPosition = moveUp;
            }
            //タッチ始めたときのNGUIヒットを抑える.
            isTouchNGUI = IsNGUIHit();

        }
        else if (Input.GetMouseButtonUp(0))
        {
            Vector3 releasePos;

            //タッチ終わり、直前のNGUIタッチと今のNGUIタッチを考慮して行う.
            if (!isTouchNGUI && !isTouchNGUIOld && GetHitPosition(out releasePos))
            {
                // A zero anchor means none has been set yet, so the first hit becomes the anchor
                // and yields no movement.
                if (_lastTouchPosition == Vector3.zero)
                {
                    _lastTouchPosition = releasePos;
                }
                //どう変化したかを見て移動方向と速度を考慮する.
                diff = releasePos - _lastTouchPosition;
                _inertia = diff / deltaTime * _flickSpeed;
            }
            isTouchNGUI = false;

        }
        else if (Input.GetMouseButton(0))
        {

            updateMove = null;
            Vector3 movePos;

            //タッチ中.
            if (!isTouchNGUI && !isTouchNGUIOld && GetHitPosition(out movePos))
            {
                if (_lastTouchPosition == Vector3.zero)
                {
                    _lastTouchPosition = movePos;
                }
                //どう変化したかを見て移動方向と速度を考慮する.
                diff = movePos - _lastTouchPosition;

                // Moves only on x and z, so the pivot keeps its height.
                transform.AddPosition(-diff.x, 0f, -diff.z);
            }
        }
        else
        {
            if (_inertia != Vector3.zero && !isTouchNGUI && !isTouchNGUIOld)
            {
                //ほぼほぼデルタタイムで割る値を考慮していない. 慣性等は変化している.
                transform.AddPosition(-_inertia.x * deltaTime, 0f, -_inertia.z * deltaTime);

                // Magnitude falls by `_linerDrag` times deltaTime each frame with the direction
                // kept. With the default 1000 at 0.016 s, an inertia of 10 becomes 10 - 16, which
                // is below zero, so it stops at once.
                float mag = _inertia.magnitude - (_linerDrag * deltaTime);
                if (mag <= 0)
                {
                    _inertia = Vector3.zero;
                }
                else
                {
                    _inertia = _inertia.normalized * mag;
                }
            }
        }

        // Panning needs both this frame's and the previous frame's UI flag clear, so a press that
        // started on the UI cannot pan or fling.
        isTouchNGUIOld = isTouchNGUI;
    }

    bool GetHitPosition(out Vector3 pos)
    {
        //ヒット位置からの座標移動量で考える.
        Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit _hit = new RaycastHit();

        //ネコ、プレート以外はそもそも判定しない.
        int layerMask = (1 << 8);

        if (Physics.Raycast(ray, out _hit, Mathf.Infinity, layerMask))
        {
            pos = _hit.point;
            return true;
        }
        // A miss reports the zero vector, the same value Move treats as "no anchor".
        pos = Vector3.zero;
        return false;
    }



    bool IsNGUIHit()
    {
        // True when NGUI's camera finds a UI element under the pointer.
        bool result = UICamera.Raycast(Input.mousePosition);
        return result;
    }








    //ローカルの角度をrotXから計算する処理.
    //カメラの座標や向きを再計算する.
    void SetLocalPositionFromRotX()
    {
        // Puts the camera on a circle in the pivot's local YZ plane. With rotX 45 and length 10 it
        // sits at y 7.07, z -7.07; at 90 it is straight above.
        mainCamera.transform.SetLocalEulerAnglesX(rotX);
        float Y = Mathf.Sin(rotX / 180f * Mathf.PI) * cameraLength;
        float Z = Mathf.Cos(rotX / 180f * Mathf.PI) * cameraLength;
        mainCamera.transform.SetLocalPosition(0f, Y, -Z);
        rotXOld = rotX;

        if (!isMoveObject)
        {
            rotXBeforeMove = rotX;
        }
        if (isMoveObject)
        {
            //orthoの時は大きさを再計算してやる.
            mainCamera.orthographicSize = cameraLength * .8f;
        }
        cameraLengthOld = cameraLength;
    }

    void Resize()
    {
        float distance = 0f;

        // ２点タッチ以下なら中断.
        Touch[] touches = Input.touches;

        //タッチがない時と始点が動いた時は処理をしない.
        //タッチは２点以上必須. ２以下はif文が真になるためReturn.
        if (touches == null || touches.Length < 2)
            return;
        Touch touch1 = touches[0], touch2 = touches[1];

        //どっちかが準備完了か動いた時はってからだね.
        if (touch1.phase == TouchPhase.Stationary || touch2.phase == TouchPhase.Stationary)
            return;

        // Viewport coordinates make the pinch distance independent of screen resolution.
        Vector3[] touch = new Vector3[2] { mainCamera.ScreenToViewportPoint(touch1.position), mainCamera.ScreenToViewportPoint(touch2.position) };
        float d = Mathf.Abs(Vector3.Distance(touch[0], touch[1]));

        // When a finger begins, the current length and finger distance are stored as the gesture's
        // baseline.
        if (touch1.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began)
        {
            _size = cameraLength;
            lastDistance = d;
            return;
        }

        // The change is measured from the gesture's start, not the previous frame. Spreading the
        // fingers 0.2 of the viewport past the start shortens the length by 5.
        distance = (d - lastDistance) * 25f;

        // A pinch takes over from a running zoom tween, but a running height tween continues.
        updateZoom = null;

        cameraLength = _size - distance;

        if (_limit.x > cameraLength)
        {
            cameraLength = _limit.x;
        }
        if (_limit.y < cameraLength)
        {
            cameraLength = _limit.y;
        }




    }

    void SetRotX()
    {
        // Maps length linearly onto the pitch range: 50 gives 32.5, 200 gives 80 and 125 gives
        // 56.25. The inner Lerp clamps the fraction to 0..1. Because rotX is rebuilt every frame,
        // its serialized value only matters before the first Update and in OnValidate.
        rotX = Mathf.Lerp(rotXLimit.x, rotXLimit.y, Mathf.Lerp(0, 1, (cameraLength - _limit.x) / (_limit.y - _limit.x)));
        // With `moveRate` 1 the camera looks straight down; at 0.5 a pitch of 32.5 becomes 61.25.
        rotX = Mathf.Lerp(rotX, 90, moveRate); //横移動か、縦移動か.
    }

    void Rotate()
    {
        bool isTouch = true;

        Vector3 currentTouchPoint = Vector3.zero;
        // ２点タッチ以下なら中断.
        Touch[] touches = Input.touches;
        if (touches == null || touches.Length < 2)
        {
            isTouch = false;
        }
        else
        {
            Touch touch1 = touches[0], touch2 = touches[1];
            currentTouchPoint = touch1.position - touch2.position;

            //どっちかが準備完了か二点移動の場合はリセット.
            if (touch1.phase == TouchPhase.Stationary || touch2.phase == TouchPhase.Stationary)
            {
                isTouch = false;
            }
            else
            {
                //動き始めの時だけ下げてる.
                if (touch1.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began)
                {
                    _lastTouchPoint = currentTouchPoint;
                }

                // The angle between the previous and current finger vectors is signed by the z of
                // their cross product, and the pivot turns around Y by that much.
                float _rot = Vector3.Angle(currentTouchPoint, _lastTouchPoint);
                if (Vector3.Cross(currentTouchPoint, _lastTouchPoint).z > 0f)
                    _rot = -_rot;

                transform.AddEulerAnglesY(_rot);

                _lastTouchPoint = currentTouchPoint;
            }
        }

        if (!isTouch)
        {
            _lastTouchPoint = Vector3.zero;
        }
    }


    /// <summary>
    /// オブジェクトを移動させるかどうか.
    /// </summary>
    /// <param name="_isMove">If set to <c>true</c> is move.</param>
    public void SetMoveObject(bool _isMove)
    {
        // Acts only on a real change and restarts the blend timer. The projection switches at
        // once, while the pitch blends over UpdateMoveRate.
        if (isMoveObject != _isMove)
        {
            isMoveObject = _isMove;
            moveRateCount = 0f;
            mainCamera.orthographic = isMoveObject; //Lerpできないから当然だわ.
        }
    }

    /// <summary>
    /// 移動オブジェクト変更時の処理完了まで0.5秒ほど使うから　デルタタイムをちょっと使う.
    /// </summary>
    void UpdateMoveRate()
    {
        moveRateCount += Time.deltaTime;
        if (isMoveObject)
        {
            // The Lerp factor reaches 1 after 0.5 s, so `moveRate` lands on its target within half
            // a second of SetMoveObject. The counter keeps growing after that and holds it there.
            moveRate = Mathf.Lerp(moveRate, 1f, moveRateCount / 0.5f);
        }
        else
        {
            moveRate = Mathf.Lerp(moveRate, 0, moveRateCount / 0.5f);
        }

    }

    /// <summary>
    /// 移動するときの時間
    /// </summary>
    /// <value>The move timer.</value>
    float moveTimer
    {
        get
        {
            return 1f;
        }
    }

    public void StartMove(Transform _target)
    {
        StartMove(_target.position);
    }
    /// <summary>
    /// The pivot height is forced to 1 whatever the target's height. The move eases over one second
    /// with OutQuart.
    /// </summary>
    public void StartMove(Vector3 _target)
    {
        startPos = transform.position;
        moveTarget = _target;
        moveTarget.y = 1f;
        moveCount = 0f;
        updateMove = UpdateMove;
    }

    void UpdateMove()
    {
        moveCount += Time.deltaTime;
        transform.SetPosition(Vector3.Lerp(startPos, moveTarget, Ease.OutQuart(0f, 1f, moveCount / moveTimer)));
        if (moveCount >= moveTimer)
        {
            transform.SetPosition(moveTarget);

            //1ぷらすという.. NGUI判定防止.
            updateMove = null;
            // `finishMoveAction` stays set, so it fires at the end of every later move until
            // replaced.
            if (finishMoveAction != null)
            {
                finishMoveAction();
            }
        }
    }

    public void SetFinishMoveAction(Action _action)
    {
        finishMoveAction = _action;
    }

    float zoomTimer
    {
        get
        {
            return 1f;
        }
    }

    float posYTimer
    {
        get
        {
            return 1f;
        }
    }

    public void StartZoom(Transform _target)
    {
        StartZoom(_target.position);
    }
    /// <summary>
    /// Zooms in to the closest length and lowers or raises the pivot to 0.75 below the target's
    /// height, both over one second. `startLength` is kept so that ReturnZoom can go back to it.
    /// </summary>
    public void StartZoom(Vector3 _target)
    {
        startLength = cameraLength;
        zoomCount = 0f;

        //ポジションのオフセットの作も一応初期化しておく.
        posYCount = 0f;

        lengthTarget = _limit.x;

        startPosY = transform.position.y;

        //位置ちょっとずらしとく.
        targetPosY = _target.y - .75f;


        updateZoom = UpdateZoom;
        updatePosY = UpdatePosY;
    }

    public void ReturnZoom()
    {
        // `lengthTarget` must take `startLength` before it is overwritten by the current length,
        // or the zoom would return to where it already is.
        lengthTarget = startLength;

        startLength = cameraLength;
        zoomCount = 0f;

        //ポジションのオフセットの作も一応初期化しておく.
        posYCount = 0f;

        startPosY = transform.position.y;

        //位置ちょっとずらしとく.
        targetPosY = 1f;


        updateZoom = UpdateZoom;
        updatePosY = UpdatePosY;
    }

    void UpdateZoom()
    {
        zoomCount += Time.deltaTime;
        // A pinch during this tween nulls `updateZoom`, and the eased value stops being applied.
        cameraLength = Mathf.Lerp(startLength, lengthTarget, Ease.OutQuart(0f, 1f, zoomCount / zoomTimer));

        if (zoomCount >= zoomTimer)
        {
            cameraLength = lengthTarget;

            //1ぷらすという.. NGUI判定防止.
            updateZoom = null;
        }
    }
    void UpdatePosY()
    {
        posYCount += Time.deltaTime;
        // Only the Y coordinate eases, so panning during the tween still moves x and z.
        transform.SetPositionY(Mathf.Lerp(startPosY, targetPosY, Ease.OutQuart(0f, 1f, posYCount / posYTimer)));

        if (posYCount >= posYTimer)
        {
            transform.SetPositionY(targetPosY);

            //不本意な位置に動かないように置いておく.
            updatePosY = null;
        }
    }
}
