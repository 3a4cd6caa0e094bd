// Stand-in for the Unity engine: Renderer, SpriteRenderer, MeshRenderer (values kept, nothing drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material mat;

        public Material material
        {
            // This stub gives a new blank material, where Unity copies the renderer's shared
            // material on first use.
            get
            {
                if (mat == null)
                {
                    mat = new Material();
                }
                return mat;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }
}
