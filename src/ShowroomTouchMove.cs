/*
 * Drives an orthographic camera from touches: one finger drags the view and two fingers pinch to
 * change orthographicSize. After each frame CheckDisplay eases the size back up to minSize and
 * pushes the view inside the move limits. Input is paused while stop is true, during a one-second
 * SetZoomOut animation, or while any MessageWindow found at Start is open with isStopCamera set.
 * The static OtherCatch flag lets other code suppress moves. The optional chaseCamera copies the
 * main camera's position and size every frame.
 */
using UnityEngine;

public class ShowroomTouchMove : MonoBehaviour
{
    bool pinchFlag = false;

    Vector3 catchPos;
    Vector3 touchPos;
    float distance;
    Vector3 pos;

    Touch touch;
    Touch touch2;

    Vector3 defaultScale = new Vector3();

    public Camera camera;

    int pinchStopFrame = 0;


    float maxSize = 0;
    const float FirstSize = 12f;
    const float InitSize = 12f;
	const float Ineritia = 0.2f;
    const float DisplaySizeX = 480f;
    const float DisplaySizeY = 800f;
    const float LocalScale = 0.025f;
    const float OffsetUnderY = 300f;
    public static bool OtherCatch = false;

    MessageWindow[] messageWindowList;
    bool prevMessageFlag = false;
    public bool stop = false;

    bool isZoomOut = false;

	[SerializeField]
	private Camera chaseCamera;

    void Start ()
    {
        // Only windows that exist, active or not, when Start runs are checked later.
        messageWindowList = Resources.FindObjectsOfTypeAll(typeof (MessageWindow)) as MessageWindow[];
    }

	private float limitTop = 0f;
	private float limitBottom = 0f;
	private float limitRight = 0f;
	private float limitLeft = 0f;

	private float minSize = 15;
	private float minSizeMinus = -1;

    void Update ()
    {
        if(stop == false)
        {
            if(isZoomOut == false)
            {
                if(messageWindowList != null)
                {
                    for(int i=0,max=messageWindowList.Length; i<max; i++)
                    {
                        if(messageWindowList[i] == null)
                        {
                            continue;
                        }
                        // Returning here skips UpdateChaseCamera for the frame, and
                        // prevMessageFlag tells UpdateCatch to reseed its anchor once the window
                        // closes.
                        if(messageWindowList[i].GetWindowActiveInHierarchy() && messageWindowList[i].enabled && messageWindowList[i].isStopCamera)
                        {
                            prevMessageFlag = true;

                            CheckDisplay();
                            return;
                        }
                    }
                }
                UpdateCatch();
            }
            else
            {
                UpdateZoomOut();
            }

            CheckDisplay();
        }

		UpdateChaseCamera();
    }

    void UpdateCatch()
    {
        touchPos = Vector3.zero;
        bool touchFlag = false;
        float subScale = 0;

        if(Input.touchCount > 0)
        {
            touch = Input.GetTouch(0);
            touchPos = touch.position;
            touchFlag = true;

            if(touch.phase == TouchPhase.Began)
            {
                catchPos = Vector3.zero;
                catchPos = touch.position;
            }
            else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                touchFlag = false;
            }

            // Re-anchoring after a window closes keeps finger movement made during the window from
            // jumping the camera.
            if(prevMessageFlag)
            {
                prevMessageFlag = false;
                pinchStopFrame = 2;
                catchPos = Vector3.zero;
                catchPos = touch.position;
            }

            if(Input.touchCount > 1)
            {
                touch2 = Input.GetTouch(1);
                float temp = Vector2.Distance(touchPos, touch2.position);

                // When any finger begins or ends, pinchFlag is forced false on each of the next
                // two frames, so subScale stays 0 while distance is reseeded; zoom resumes on the
                // third frame.
                if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    pinchStopFrame = 2;
                }
                else
                if(touch2.phase == TouchPhase.Ended || touch2.phase == TouchPhase.Canceled)
                {
                    pinchStopFrame = 2;
                }
                else
                if(touch.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began)
                {
                    pinchStopFrame = 2;
                }

                if(pinchStopFrame > 0)
                {
                    pinchStopFrame--;
                    pinchFlag = false;
                }

                if(pinchFlag == false)
                {
                    subScale = 0;
                }
                else
                {
                    // Fingers closing together give a positive value, so the size grows and the
                    // view zooms out; going from 200 to 180 pixels apart raises the size by 20 *
                    // 0.025 * 3 = 1.5.
                    subScale = distance-temp;
                }

                distance = temp;
                pinchFlag = true;
            }
            else
            {
                if(pinchFlag == true)
                {
                    // Dropping from two fingers to one resets the drag anchor to the remaining
                    // finger, so the view does not jump.
                    catchPos = touchPos;
                }
                pinchFlag = false;
            }
        }

        if(OtherCatch)
        {
            touchFlag = false;
        }

        if(touchFlag)
        {
            if(pinchFlag)
            {
                if(subScale != 0)
                {
                    camera.orthographicSize += subScale * LocalScale*3;

                    if(camera.orthographicSize > maxSize)
                    {
                        camera.orthographicSize = maxSize;
                    }
                    else
                    if(camera.orthographicSize < minSize+minSizeMinus)
                    {
                        camera.orthographicSize = minSize+minSizeMinus;
                    }
                }
            }
            else
            {
                // Moves the camera by the world-space distance between the last and current finger
                // points, so the spot under the finger stays under it.
                Vector3 prevPos =  camera.ScreenToWorldPoint(touchPos);
                Vector3 currentPos = camera.ScreenToWorldPoint(catchPos);
                Vector3 span = prevPos-currentPos;

                camera.transform.position -= span;
                catchPos = touchPos;
            }
        }
        else
        {
            pinchFlag = false;
        }
    }

    void CheckDisplay()
    {
        // While no pinch is held, each frame closes 20% of the gap to minSize, e.g. 14 goes to
        // 14.2, and the size snaps to minSize once the step drops below 0.00001.
        if(pinchFlag == false && camera.orthographicSize < minSize)
        {
			float span = (minSize-camera.orthographicSize) * Ineritia;
            camera.orthographicSize += span;
            if(0.00001f > span)
            {
                camera.orthographicSize = minSize;
            }
		}

        pos = camera.transform.localPosition;

		// Visible height is taken as 80 units per unit of orthographicSize; at size 15 and aspect
		// 0.6 the view is 1200 by 720.
		float cameraSizeY = 80f;
		cameraSizeY *= camera.orthographicSize;

		float cameraSizeX = cameraSizeY * camera.aspect;

		float cameraOffsetLeft = camera.transform.localPosition.x - cameraSizeX*0.5f;
		float cameraOffsetRight = camera.transform.localPosition.x + cameraSizeX*0.5f;
		float cameraOffsetTop = camera.transform.localPosition.y + cameraSizeY*0.5f;
		float cameraOffsetBottom = camera.transform.localPosition.y - cameraSizeY*0.5f;

		// With right limit 2500 and that 720-wide view at x = 2300, the right edge at 2660 is
		// shifted back by 160. Right is tested only when the left edge is inside, so a view wider
		// than the limits is aligned to the left.
		if(cameraOffsetLeft < limitLeft)
		{
			pos.x += limitLeft - cameraOffsetLeft;
		}
		else
		if(cameraOffsetRight > limitRight)
		{
			pos.x += limitRight - cameraOffsetRight;
		}
		if(cameraOffsetBottom < limitBottom)
		{
			pos.y += limitBottom - cameraOffsetBottom;
		}
		else
			if(cameraOffsetTop > limitTop)
		{
			pos.y += limitTop - cameraOffsetTop;
		}

		camera.transform.localPosition = pos;
    }

    void Test()
    {
        Debug.Log("タッチ！");
    }

	/// <summary>
	/// バックカメラの更新
	/// </summary>
	void UpdateChaseCamera()
	{
		if (camera == null || chaseCamera == null)
		{
			return ;
		}
		chaseCamera.transform.localPosition = camera.transform.localPosition;
		chaseCamera.orthographicSize = camera.orthographicSize;
	}

	/// <summary>
	/// maxSize becomes the smaller of the two sizes at which the view would exactly cover the limit
	/// span on each axis. minSize equals it and minSizeMinus is 0, so zoom stays locked until
	/// SetMaxSize changes them. The Abs sums equal the spans only when the limits lie on either
	/// side of zero; with top 960 and bottom -2160, lengthY is 3120 / 80 = 39.
	/// </summary>
	public void SetMoveLimit(float t, float b, float r, float l)
	{
		limitTop = t;
		limitBottom = b;
		limitRight = r;
		limitLeft = l;

        maxSize = 1;

        float cameraSizeY = 80f;
        float cameraSizeX = cameraSizeY * camera.aspect;

        float lengthY = Mathf.Abs(limitTop)+Mathf.Abs(limitBottom);
        lengthY /= cameraSizeY;

        float lengthX = Mathf.Abs(limitRight)+Mathf.Abs(limitLeft);;
        lengthX /= cameraSizeX;

        maxSize = lengthY<lengthX?lengthY:lengthX;
        minSize = maxSize;
		minSizeMinus = 0;

		if(camera.orthographicSize > maxSize)
		{
			camera.orthographicSize = maxSize;
		}
	}

	public void SetMaxSize(float maxSize, float minSize, float minSizeMinus)
	{
		this.maxSize = maxSize;
		this.minSize = minSize;
		this.minSizeMinus = minSizeMinus;
	}

    float zoomOutCount = 0;
	private float zoomOutTime {get{ return 1f; }}
	private Vector3 zoomStartPos = Vector3.zero;
	private Vector3 zoomOutPos = Vector3.zero;
	private float startSize;

    /// <summary>
    /// Starts a one-second linear move from the current position and size to pos and maxSize; input
    /// is ignored until it ends, though CheckDisplay still clamps the view each frame.
    /// </summary>
    public void SetZoomOut(Vector3 pos)
    {
        isZoomOut = true;
        zoomOutCount = 0;
		zoomStartPos = camera.transform.localPosition;
        zoomOutPos = pos;
        startSize = camera.orthographicSize;
    }
    void UpdateZoomOut()
    {
        zoomOutCount += Time.deltaTime;

        // Clamping the count to zoomOutTime makes the final frame land exactly on the targets.
        if(zoomOutCount >= zoomOutTime)
        {
            zoomOutCount = zoomOutTime;
            isZoomOut = false;
        }

		camera.orthographicSize = Mathf.Lerp(startSize, maxSize, zoomOutCount/zoomOutTime);
		camera.transform.localPosition = Vector3.Lerp(zoomStartPos, zoomOutPos, zoomOutCount/zoomOutTime);
    }
}
