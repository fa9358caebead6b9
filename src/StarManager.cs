/*
 * Builds the star reveal. InitStar clones the star, new-star copy and frame templates into three
 * slots, starts their tweens and flags the stars earned since prevStarTotal. Update then turns on
 * one earned star every starDiray seconds and shows the frame after the same delay.
 * StartNewStarTween reveals the flagged copies. starTotal must be at most three, because only
 * three stars exist.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 星を管理
/// </summary>
public class StarManager : MonoBehaviour {
    #region Parameta
    
    public StarBase starBase;
    /// <summary>
    /// 新しい星達成の演出に使う、本物のおまけのような挙動するスクリプト(このままだと画面上にsetactive（false）の状態なのでひょっこり現れる演出に使う予定)
    /// </summary>
    public StarBase newStarBase;
    public GameObject starFrame;
    public UISprite starFrameBase;

    [HideInInspector]
	public int starTotal;
	[HideInInspector]
	public int prevStarTotal;

    /// <summary>
    /// SetStarParticle sets this when any star index lies between prevStarTotal and starTotal.
    /// Nothing here clears it.
    /// </summary>
    public bool newStarFlag;

	Vector3 pos;
	Vector3 rot;
	float starDiray;
	float starTimer;
	float wakuTimer;
	int starCount;

	List<StarBase> starList = new List<StarBase>();
	List<UISprite> starLFrameist = new List<UISprite>();
	List<StarBase> newStarList = new List<StarBase>();

	#endregion

	#region Unity Method
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
        UpdateStar();
	}

	#endregion

	#region Method
	/// <summary>
	/// 星の初期化
	/// </summary>
	/// <param name="starTotal">Star total.</param>
	/// <param name="prevStarTotal">Prev star total.</param>
	public void InitStar(int starTotal, int prevStarTotal)
    {
        this.starTotal = starTotal;
        this.prevStarTotal = prevStarTotal;

        this.starTimer = 0;
        this.starCount = 0;
        this.starDiray = 1;

        // Templates are hidden so only the clones show. The frame stays hidden until UpdateStar
        // turns it on.
        starBase.gameObject.SetActive(false);
        starFrame.SetActive(false);

        for (var i = 0; i < 3; i ++)
        {
            starList.Add(Instantiate<StarBase>(starBase));

            this.pos = starBase.transform.localPosition;
            // The slots mirror the template. A template at (-100, 40) with tilt 15 gives (-100,
            // 40) tilt 15, then (0, 0) tilt 0, then (100, 40) tilt -15.
            pos.x = pos.x * (1 - i);
            pos.y = pos.y * (i == 1 ? 0 : 1);
            this.rot = starBase.transform.localEulerAngles;
            rot.z = rot.z * (1 - i);

            starList[i].transform.parent = starBase.transform.parent;
            starList[i].transform.localScale = starBase.transform.localScale;
            starList[i].transform.localEulerAngles = rot;
            starList[i].transform.localPosition = pos;
            starList[i].name = "Star_" + (i + 1);

            // The copies and frames take the same slot position and tilt as their star.
            this.newStarList.Add(Instantiate<StarBase>(newStarBase));

            newStarList[i].transform.parent = newStarBase.transform.parent;
            newStarList[i].transform.localScale = newStarBase.transform.localScale;
            newStarList[i].transform.localEulerAngles = rot;
            newStarList[i].transform.localPosition = pos;
            newStarList[i].name = "NewStar_" + (i + 1);

            starLFrameist.Add(Instantiate<UISprite>(starFrameBase));

            starLFrameist[i].transform.parent = starFrameBase.transform.parent;
            starLFrameist[i].transform.localScale = starFrameBase.transform.localScale;
            starLFrameist[i].transform.localEulerAngles = this.rot;
            starLFrameist[i].transform.localPosition = this.pos;
            starLFrameist[i].name = "StarFrame_" + (i + 1);
        }
        starFrameBase.gameObject.SetActive(false);
        SetStarParticle();
    }

    /// <summary>
    /// 星達成の演出ひと通り
    /// </summary>
    void SetStarParticle()
    {
        for (int i = 0, max = starList.Count; i < max; i++)
        {
            // Index starTotal - 1 is marked last so that its tween forwards the callback. All
            // three stars are tweened, and index 1 uses the centre scale.
            if (i == starTotal - 1)
            {
                starList[i].last = true;
            }
            starList[i].SetParticle(i == 1);
        }
        for (int i = 0, max = newStarList.Count; i < max; i++)
        {
            if (i == starTotal - 1)
            {
                newStarList[i].last = true;
            }
            // New means below starTotal but at or above prevStarTotal. With 1 and 3, indices 1 and
            // 2 turn cyan.
            if (i < starTotal && i + 1 > prevStarTotal)
            {
                newStarList[i].newStar = true;
                newStarList[i].star.color = Color.cyan;
                this.newStarFlag = true;
            }
            newStarList[i].SetNewStartParticle();
        }
        //枠の演出
        SetStarWakuTween();
    }

    /// <summary>
    /// おまけのような挙動するスクリプトの開始
    /// </summary>
    public void StartNewStarTween()
    {
        for(var i = 0; i < newStarList.Count; i++)
        {
            if (newStarList[i].newStar)
            {
                newStarList[i].gameObject.SetActive(true);
            }
        }
        // The sound plays even when no copy is flagged.
        SoundManager.PlaySE("GetExp");
    }

    /// <summary>
    /// 星達成枠の演出
    /// </summary>
    void SetStarWakuTween()
    {
        iTween.ScaleTo(this.starFrame, iTween.Hash("x", 1, "y", 1, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutBounce));
    }

    /// <summary>
    /// 星達成状況の更新
    /// </summary>
    void UpdateStar()
    {
        // Each reveal resets the timer. With starDiray 1 and starTotal 2, the stars appear after
        // about one second and about two seconds.
        if (starCount < starTotal)
        {
            starTimer += Time.deltaTime;
            if (starTimer > starDiray)
            {
                starList[starCount].gameObject.SetActive(true);

                SoundManager.PlaySE("Star");

                starCount++;
                starTimer = 0f;
            }
        }

        // The frame timer runs only while the frame is hidden, so the frame appears once.
        if (!starFrame.activeSelf)
        {
            wakuTimer += Time.deltaTime;
            if (wakuTimer > starDiray)
            {
                starFrame.SetActive(true);
            }
        }
    }

    #endregion
}
