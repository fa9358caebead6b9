// Stand-in for the Unity engine: UnityEngine.Sprite, an image area of a texture (blank when made as a placeholder).
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite()
        {
            rect = new Rect(0f, 0f, 1f, 1f);
            texture = new Texture2D(1, 1);
        }

        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
        }
    }
}
