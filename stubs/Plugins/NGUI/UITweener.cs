// Replacement for NGUI: UITweener, the base of the tweens. A tween plays while enabled, moving its
// factor from 0 to 1 (or back) over duration seconds after delay, and on reaching the end disables
// itself and calls onFinished, unless its style loops.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public float delay = 0f;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;
    int mDirection = 1;
    bool mStarted;
    float mWait;

    void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted) { mStarted = true; mWait = delay; }
        if (mWait > 0f) { mWait -= delta; return; }

        float step = duration > 0f ? delta / duration : 1f;
        mFactor += step * mDirection;
        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= System.MathF.Floor(mFactor);
            else if (mFactor < 0f) mFactor += System.MathF.Ceiling(-mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -1; }
            else if (mFactor < 0f) { mFactor = -mFactor; mDirection = 1; }
        }

        if (style == Style.Once && (mDirection > 0 ? mFactor >= 1f : mFactor <= 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            OnUpdate(mFactor);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else OnUpdate(mFactor);
    }

    public void PlayForward() { Play(true); }
    public void Play(bool forward)
    {
        mDirection = forward ? 1 : -1;
        enabled = true;
    }

    // Back to the start of the current direction, waiting for the delay again.
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0 ? 1f : 0f;
        OnUpdate(mFactor);
    }

    protected abstract void OnUpdate(float factor);
}
