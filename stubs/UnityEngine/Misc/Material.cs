// Stand-in for the Unity engine: UnityEngine.Material, the state the game sets and reads back.
namespace UnityEngine
{
    public class Material : Object
    {
        public Material() { name = "Default-Material"; }
        public Material(Material source) : this()
        {
            name = source.name;
            mainTexture = source.mainTexture;
            renderQueue = source.renderQueue;
        }

        public Texture mainTexture { get; set; }
        public int renderQueue { get; set; } = 2000;
    }
}
