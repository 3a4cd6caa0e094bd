// Stand-in for the Unity engine: Material (keeps its main texture).
namespace UnityEngine
{
    public class Material : Object
    {
        internal Material()
        {
        }

        public Texture mainTexture { get; set; }
    }
}
