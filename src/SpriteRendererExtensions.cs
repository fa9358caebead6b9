using UnityEngine;

/// <summary>
/// Shorthand for changing only the alpha of a sprite renderer's colour.
/// </summary>
public static class SpriteRendererExtensions
{
    public static void SetAlpha(this SpriteRenderer self, float alpha)
    {
        Color color = self.color;
        color.a = alpha;
        self.color = color;
    }
}
