// Replacement for NGUI: UILabel, a text widget; keeps the text and colours the code reads back.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] Color mEffectColor = new Color(0f, 0f, 0f, 1f);

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
}
