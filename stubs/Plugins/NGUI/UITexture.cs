// Replacement for NGUI: UITexture, a widget showing a whole texture.
using UnityEngine;

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

    // Sizes the widget to the texture's pixels.
    public override void MakePixelPerfect()
    {
        if (mTexture == null) return;
        SetDimensions(mTexture.width, mTexture.height);
    }
}
