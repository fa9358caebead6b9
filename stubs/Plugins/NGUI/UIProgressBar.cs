// Replacement for NGUI: UIProgressBar, a 0-1 value (optionally in steps) that reports its changes through onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;

    public int numberOfSteps = 0;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] float mValue = 1f;

    public float value
    {
        get { return Snap(mValue); }
        set
        {
            float before = this.value;
            mValue = Mathf.Clamp01(value);
            if (this.value == before) return;
            UIProgressBar previous = current;
            current = this;
            // This runs even inside another bar's onChange; NGUI runs onChange only while current
            // is null.
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }

    float Snap(float v)
    {
        if (numberOfSteps <= 1) return v;
        return (float)System.Math.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
    }
}
