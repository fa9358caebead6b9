/*
 * Drives an orthographic map camera from touch input: one finger pans, two fingers pinch-zoom, and
 * scripted zoom-in or zoom-out moves can take over. Each frame, Update runs either the active
 * scripted zoom or the touch handling in UpdateCatch, then CheckDisplay springs the size back
 * above the minimum and pushes the view inside the limits from SetMoveLimit. Touch handling pauses
 * while a MessageWindow that stops the camera is open, or while the static OtherCatch flag is set.
 * The chase camera copies the main camera's position and size every frame, even when stop is set.
 */
using UnityEngine;

public class TouchMove : MonoBehaviour {

	private bool pinchFlag = false;
	private Vector3 catchPos;
	private Vector3 touchPos;
	private Vector3 pos;
	private Touch touch;
	private Touch touch2;
	private float distance;
	private Vector3 defaultScale;

	public Camera camera;
	public UISprite backgroundSprite;
	public GameObject background;
	public StationaryMove targetStationaryMove;

	/// <summary>
	/// Number of upcoming two-finger frames in which the pinch delta is forced to zero, so a finger
	/// landing or lifting does not cause a sudden zoom jump.
	/// </summary>
	private int pinchStopFrame = 0;
	private float maxSize;
	private const float Ineritia = 0.2f;
	private const float DisplaySizeX = 480.0f;
	private const float DisplaySizeY = 800.0f;
	private const float LocalScale = 0.025f;
	private const float OffsetUnderY = 300.0f;
	private float minSize = 8.0f;
	private float MinSizeMinus = -1.0f;
	private MessageWindow[] messageWindowList;
	private bool prevMessageFlag;
	public bool stop;
	public static bool OtherCatch = false;
	private bool visitMode;


	void Start()
	{
		visitMode = PostManager.VisitMode;
		if( backgroundSprite != null )	//２Dマップ
		{
			defaultScale.x = backgroundSprite.width;
			defaultScale.y = backgroundSprite.height;
		}
		else	//2.5D or 3Dマップ
		{
			defaultScale = background.transform.localScale;
		}

		// This also finds inactive and asset objects, which is why each entry is null-checked and
		// tested for an active window before it can block input.
		messageWindowList = Resources.FindObjectsOfTypeAll(typeof(MessageWindow)) as MessageWindow[];
	}

	void Update()
	{
		if( stop == false )
		{
			// A running zoom animation takes priority, and touch input is ignored until it clears
			// zoomAction.
			if( zoomAction == null )
			{
				//メッセージが開いている間は地図操作ストップ
				if( messageWindowList != null )
				{
					for( int i = 0, max = messageWindowList.Length; i < max; i++ )
					{
						if( messageWindowList[i] )
						{
							if( messageWindowList[i].GetWindowActiveInHierarchy() && messageWindowList[i].enabled && messageWindowList[i].isStopCamera == true )
							{
								// Marks that input was blocked, so the next touch frame resets
								// catchPos and the pinch guard instead of panning by the distance
								// moved while the window was open.
								prevMessageFlag = true;

								//void closeMessage()が呼ばれてから短いながらもラグがあって実行されるので必ず呼ぶ
								CheckDisplay();
								return;
							}
						}
					}
				}

				UpdateCatch();
			}
			else
			{
				zoomAction();
			}

			CheckDisplay();
		}
		UpdateChaseCamera();
	}


	void UpdateCatch()
	{
		touchPos = Vector3.zero;
		bool doubleTouching = false;
		float ratioDistance = 0.0f;

		if( Input.touchCount > 0 )
		{
            // タッチ情報取得.
            touch = Input.GetTouch( 0 );
			touchPos = touch.position;
            doubleTouching = true;

			if( touch.phase == TouchPhase.Began )
			{
                catchPos = Vector3.zero;
                catchPos = touch.position;
			}
			else if( touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended )
			{
                doubleTouching = false;
			}

			if( prevMessageFlag == true )
			{
				prevMessageFlag = false;
				// Uses the same two-frame guard as a new finger, so the first pinch distance after
				// a message closes is only recorded and not applied.
				pinchStopFrame = 2;
                catchPos = Vector3.zero;
                catchPos = touch.position;
			}

            if( 1 < Input.touchCount )
            {
                touch2 = Input.GetTouch( 1 );
                // Screen-pixel gap between the two fingers; it is compared with the previous
                // frame's value in distance.
                float currentDistance = Vector2.Distance(touchPos, touch2.position);

				if( touch.phase == TouchPhase.Canceled || 
					touch.phase == TouchPhase.Ended || 
					touch2.phase == TouchPhase.Canceled || 
					touch2.phase == TouchPhase.Ended || 
					touch.phase == TouchPhase.Began || 
					touch2.phase == TouchPhase.Began)
				{
					pinchStopFrame = 2;
				}
				if( pinchStopFrame > 0 )
				{
					pinchStopFrame--;
					pinchFlag = false;
				}

				if( pinchFlag == false )
				{
					ratioDistance = 0.0f;
				}
				else
				{
					// Previous gap minus current gap: spreading the fingers from 200 to 220 px
					// gives -20, and the size then changes by -20 * 0.025 * 3 = -1.5, which zooms
					// in.
					ratioDistance = distance - currentDistance;
				}

				distance = currentDistance;
				pinchFlag = true;
			}
			else
			{
                //ピンチをやめた瞬間
				if( pinchFlag == true )
				{
					// When the pinch ends, the drag restarts from the remaining finger, so the
					// view does not jump by the distance moved during the pinch.
					catchPos = touchPos;
				}

				pinchFlag = false;
			}
		}

		//他の何かがタッチ操作している場合
		if( OtherCatch == true )
		{
			doubleTouching = false;
		}

		if( doubleTouching == true )
		{
			//ピンチ
			if( pinchFlag == true )
			{
				if( ratioDistance != 0.0f )
				{
					// The lower clamp is minSize + MinSizeMinus, which is 8 + (-1) = 7 with the
					// defaults, so a pinch may overshoot the minimum; CheckDisplay eases it back
					// once the pinch ends.
					camera.orthographicSize += ratioDistance * LocalScale * 3;

					if( camera.orthographicSize > maxSize )
					{
						camera.orthographicSize = maxSize;
					}
					else if( camera.orthographicSize < minSize + MinSizeMinus )
					{
						camera.orthographicSize = minSize + MinSizeMinus;
					}
				}
			}
			else
			{
				Vector3 worldPos = camera.ScreenToWorldPoint(touchPos);
				Vector3 nowPos = camera.ScreenToWorldPoint(catchPos);
				// Moving the camera by the world-space gap between the current and previous touch
				// keeps the same map point under the finger.
				camera.transform.position -= (worldPos - nowPos);

				catchPos = touchPos;
			}
		}
		else
		{
			pinchFlag = false;
		}
    }

	private void CheckDisplay()
	{
		if( !pinchFlag )
		{
			if( camera.orthographicSize < minSize )
			{
				// Closes 20% of the remaining gap each frame: a size of 7 with a minimum of 8
				// becomes 7.2, then 7.36, and so on, and it snaps to minSize once the step falls
				// below 0.00001.
				float addZoomNum = (minSize - camera.orthographicSize) * Ineritia;
				camera.orthographicSize += addZoomNum;
				if( 0.00001f > addZoomNum )
				{
					camera.orthographicSize = minSize;
				}
			}
		}

		pos = camera.transform.localPosition;

		//最低でも表示画面サイズが収まるように制限
		float vertical = DisplaySizeY * 0.1f;
		// The visible height in world units is taken as 80 times orthographicSize, and the width
		// is that height times the aspect ratio.
		vertical *= camera.orthographicSize;
		float horizontal = vertical * camera.aspect;

		float left = camera.transform.localPosition.x - horizontal * 0.5f;
		float right = camera.transform.localPosition.x + horizontal * 0.5f;
		float top = camera.transform.localPosition.y + vertical * 0.5f;
		float bottom = camera.transform.localPosition.y - vertical * 0.5f;

		// The else-if means that when the view is wider than the limits, only the left edge is
		// aligned and the right edge may still lie outside.
		if( left < limitLeft )	//左端が境界外
		{
			pos.x += limitLeft - left;
		}
		else if( right > limitRight )	//右端が境界外
		{
			pos.x += limitRight - right;
		}
			
		if( bottom < limitBottom )	//下が境界外
		{
			pos.y += limitBottom - bottom;
		}
		else if( top > limitTop )	//上が境界外
		{
			pos.y += limitTop - top;
		}

		// The limits default to zero until SetMoveLimit runs, so it has to be called before the
		// clamping is meaningful.
		camera.transform.localPosition = pos;
	}


	void Test()
	{
		Debug.Log( "タッチ！" );
	}


	[SerializeField]
	private Camera	chaseCamera;

	void UpdateChaseCamera()
	{
		if( camera == null || chaseCamera == null )
		{
			return;
		}
		// Copies the local position and size, so the two cameras line up only if they share parent
		// space.
		chaseCamera.transform.localPosition = camera.transform.localPosition;
		chaseCamera.orthographicSize = camera.orthographicSize;
	}

	float limitTop;
	float limitBottom;
	float limitRight;
	float limitLeft;

	/// <summary>
	/// カメラの移動範囲を指定する
	/// </summary>
    public void SetMoveLimit( float t, float b, float r, float l )
    {
        limitTop = t;
        limitBottom = b;
        limitRight = r;
        limitLeft = l;

        //限界サイズを調整！
        maxSize = 1.0f;
        float vertical = DisplaySizeY * 0.1f;
        float horizontal = vertical * camera.aspect;

        // The span is the sum of absolute values, so it equals top minus bottom only when the
        // limits lie on opposite sides of zero; with t=400 and b=-400 the vertical size limit is
        // 800/80 = 10.
        float verticalSize = Mathf.Abs( limitTop ) + Mathf.Abs( limitBottom );
        verticalSize /= vertical;

        float horizontalSize = Mathf.Abs( limitRight ) + Mathf.Abs( limitLeft );
        horizontalSize /= horizontal;

        // The smaller of the two fits is used, so the zoomed-out view never exceeds the limits on
        // either axis. SetSize overwrites maxSize, and whichever of the two is called last decides
        // it.
        maxSize = verticalSize < horizontalSize ? verticalSize : horizontalSize;

        if( camera.orthographicSize > maxSize )
        {
            camera.orthographicSize = maxSize;
        }
    }

    /// <summary>
    /// ズームの限界サイズ指定
    /// </summary>
    /// <param name="min">最小近づきすぎない値</param>
    /// <param name="max">最大遠くない値(MAX)</param>
    /// <param name="minSizeMinus">初期位置に戻った時の微調整(負の値)</param>
    public void SetSize( float min, float max, float minSizeMinus = -1.0f )
    {
        minSize = min;
        maxSize = max;
        MinSizeMinus = minSizeMinus;

        if( camera.orthographicSize > maxSize )
        {
            camera.orthographicSize = maxSize;
        }
        else if( camera.orthographicSize < minSize )
        {
            camera.orthographicSize = minSize;
        }
    }

    System.Action zoomAction;
    Vector3 zoomStartPos = Vector3.zero;
    Vector3 zoomOutPos = Vector3.zero;
    const float zoomOutTime = 1.0f;
    float zoomOutCount;
    float startSize;
    /// <summary>
    /// ズームアウトして移動する演出
    /// </summary>
    /// <param name="pos">移動目標地点</param>
    public void SetZoomOut( Vector3 pos )
    {
        zoomOutCount = 0.0f;
        zoomStartPos = camera.transform.localPosition;
        zoomOutPos = pos;
        startSize = camera.orthographicSize;

        // Touch handling stays suspended until UpdateZoomOut clears this delegate after one
        // second.
        zoomAction = UpdateZoomOut;
    }
    void UpdateZoomOut()
    {
        zoomOutCount += Time.deltaTime;
        if( zoomOutCount >= zoomOutTime )
        {
            // The count is clamped so that the last frame interpolates with exactly 1, landing on
            // maxSize and the target position.
            zoomOutCount = zoomOutTime;
            zoomAction = null;
        }

        //ズーム
        camera.orthographicSize = Mathf.Lerp( startSize, maxSize, zoomOutCount / zoomOutTime );
        //移動
        camera.transform.localPosition = Vector3.Lerp( zoomStartPos, zoomOutPos, zoomOutCount / zoomOutTime );
    }

    const float zoomInTime = 0.5f;
    public void SetZoomIn( Vector3 pos )
    {
        // Reuses the zoom-out counter and start fields, so calling this during a zoom-out restarts
        // the animation from the current camera state.
        zoomOutCount = 0.0f;
        zoomStartPos = camera.transform.localPosition;
        zoomOutPos = pos;
        startSize = camera.orthographicSize;

        zoomAction = UpdateZoomIn;
    }
    void UpdateZoomIn()
    {
        zoomOutCount += Time.deltaTime;
        if( zoomOutCount >= zoomInTime )
        {
            zoomOutCount = zoomInTime;
            zoomAction = null;
        }

        //ズーム
		camera.orthographicSize = Mathf.Lerp( startSize, minSize, Ease.OutQuad( 0.0f, 1.0f, zoomOutCount / zoomInTime ) );
        //移動
		camera.transform.localPosition = Vector3.Lerp( zoomStartPos, zoomOutPos, Ease.OutQuad( 0.0f, 1.0f, zoomOutCount / zoomInTime ) );
    }

	/// <summary>
	/// Sets both points to the current mouse position, so the next drag measures its movement from
	/// here and not from a stale touch.
	/// </summary>
	public void ResetMove()
	{
		//マウスの座標を代入
		catchPos = Input.mousePosition;
		//マウスのトウチ場所を代入
		touchPos = Input.mousePosition;
	}
}
