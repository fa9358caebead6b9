// Replacement for NGUI: UIPanel, a group of widgets with its own alpha, depth and clipping.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;
    [SerializeField] Vector2 mClipOffset = Vector2.zero;
    [SerializeField] Vector4 mClipRange = Vector4.zero;
    [SerializeField] int mStartingRenderQueue = 3000;

    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    /// <summary>
    /// Only stores the depth; NGUI's setter also re-sorts its panels by depth.
    /// </summary>
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
    public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
    public int startingRenderQueue { get { return mStartingRenderQueue; } set { mStartingRenderQueue = value; } }
}
