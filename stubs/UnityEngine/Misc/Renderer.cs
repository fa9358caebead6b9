// Stand-in for the Unity engine: UnityEngine.Renderer, SpriteRenderer, MeshRenderer, SkinnedMeshRenderer
// and MeshFilter. Nothing is drawn; they keep the state the game sets and reads back.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material shared = new Material();
        bool ownMaterial;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        public Material sharedMaterial { get { return shared; } set { shared = value; ownMaterial = false; } }

        // As in Unity, the first read of material gives this renderer its own copy of the shared one.
        public Material material
        {
            get
            {
                if (!ownMaterial && shared != null)
                {
                    shared = new Material(shared) { name = shared.name + " (Instance)" };
                    ownMaterial = true;
                }
                return shared;
            }
            set { shared = value; ownMaterial = false; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh
        {
            get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; }
            set { sharedMesh = value; }
        }
    }
}
