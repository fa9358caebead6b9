// Replacement for NGUI: UIInput, a text field whose value shows in its label (the default text while empty).
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;
    string mValue = "";
    string mDefaultText;

    public string value
    {
        get { return mValue; }
        set { mValue = value ?? ""; UpdateLabel(); }
    }
    public string text { get { return value; } set { this.value = value; } }
    public string defaultText
    {
        get { return mDefaultText; }
        set { mDefaultText = value; UpdateLabel(); }
    }

    // Text the player types while the field has the focus goes in at its end (`send PATH Insert TEXT`).
    protected virtual void Insert(string text) { value = mValue + text; }

    void UpdateLabel()
    {
        if (label == null) return;
        if (mValue.Length > 0) label.text = mValue;
        else if (mDefaultText != null) label.text = mDefaultText;
    }
}
