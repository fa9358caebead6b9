// Replacement for NGUI: UI2DSprite, a widget showing a Unity Sprite.
using UnityEngine;

public class UI2DSprite : UIWidget
{
    [SerializeField] Sprite mSprite;

    public Sprite sprite2D { get { return mSprite; } set { mSprite = value; } }
}
