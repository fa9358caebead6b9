// Replacement for NGUI: UISprite, a widget showing one sprite of an atlas by name.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName = "";
    [SerializeField] float mFillAmount = 1f;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

    // The atlases carry no sprite table here, so a sprite counts as valid when it names a sprite of an atlas.
    public bool isValid { get { return mAtlas != null && !string.IsNullOrEmpty(mSpriteName); } }
}
