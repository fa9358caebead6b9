/*
 * Runs the tweens for one star of a result display: a bounce scale into place, and for a new star
 * a move to a target, then a spin and a shrink. The last flag makes the final tween call
 * onComplete on onCompleteTarget, which chains what follows. StarManager sets last and newStar
 * before it calls the two tween methods.
 */
using UnityEngine;

/// <summary>
/// 星を管理
/// </summary>
public class StarBase : MonoBehaviour {

    #region Parameta
    public UISprite star;
    public StarManager starManager;

    public GameObject scaleObject;
    public GameObject rotateObject;
    public GameObject moveTarget;

    public GameObject onCompleteTarget;
    public string onComplete;

    public ParticleSystem bonusParticle;
    public ParticleSystem heartParticle;

    //最後の星
    [HideInInspector]
    public bool last;
    //新しい星しるし
    [HideInInspector]
    public bool newStar;

    const float defaultScale = 0.36f;
    const float defaultScaleCenter = 0.36f;
    #endregion

    #region Unity Method
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
    #endregion

    #region Method
    /// <summary>
    /// 星の演出
    /// </summary>
    public void SetParticle(bool center)
    {
        //前の星をスケーリング
        if (last && this.onCompleteTarget != null && this.onComplete != null && this.onComplete != string.Empty)
        {
            // Only the last star with a non-empty callback forwards completion. Other stars make
            // the same 1.2 s bounce without a callback.
            iTween.ScaleTo(this.star.gameObject, iTween.Hash("x", center ? defaultScaleCenter : defaultScale, "y", center ? defaultScaleCenter : defaultScale, "islocal", true,
                                                             "time", 1.2f, "easetype", iTween.EaseType.easeOutBounce,
                                                             "oncompletetarget", this.onCompleteTarget, "oncomplete", this.onComplete));
        }
        else
        {
            iTween.ScaleTo(this.star.gameObject, iTween.Hash("x", center ? defaultScaleCenter : defaultScale, "y", center ? defaultScaleCenter : defaultScale, "islocal", true,
                                                             "time", 1.2f, "easetype", iTween.EaseType.easeOutBounce));
        }
    }

    /// <summary>
    /// 新しい星達成の演出（やりすぎ）
    /// </summary>
    public void SetNewStartParticle()
    {
        // Without a moveTarget the star does not move, and FinishNewStarTween is never reached.
        if (moveTarget != null)
        {
            // The target is moveTarget's local position minus the manager's. A target at (100, 50)
            // with the manager at (20, 10) moves the star to (80, 40), and on arrival
            // FinishNewStarTween runs on this object.
            iTween.MoveTo(base.gameObject,
                          iTween.Hash("x", moveTarget.transform.localPosition.x - starManager.transform.localPosition.x, "y", moveTarget.transform.localPosition.y - starManager.transform.localPosition.y,
                                      "time", 0.75f, "islocal", true, "easetype", iTween.EaseType.easeInOutCubic, "oncompletetarget", base.gameObject, "oncomplete", "FinishNewStarTween"));
        }
    }

    /// <summary>
    /// 新しい星達成の終了
    /// </summary>
    public void FinishNewStarTween(){
        this.bonusParticle.gameObject.SetActive(false);
        //最後の星も達成してたら
        if (last && this.onCompleteTarget != null && this.onComplete != null && this.onComplete != string.Empty)
        {
            // For the last star the 0.3 s spin fires the callback and plays the hearts. In both
            // branches a 1.5 s shrink to zero runs alongside the spin.
            iTween.RotateTo(this.rotateObject, iTween.Hash("z", 720, "time", 0.3f, "oncompletetarget", this.onCompleteTarget, "oncomplete", this.onComplete));

            this.heartParticle.gameObject.SetActive(true);
            this.heartParticle.Play();
        }
        else
        {
            iTween.RotateTo(this.rotateObject, iTween.Hash("z", 720, "time", 0.3f));
        }
        //スケールを徐々に小さくアニメーション
        iTween.ScaleTo(this.scaleObject, iTween.Hash("x", 0, "y", 0, "z", 0, "time", 1.5f));
    }
    #endregion

}
