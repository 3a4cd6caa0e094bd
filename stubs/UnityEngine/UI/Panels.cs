// Stand-in for the Unity engine: UnityEngine.UI ScrollRect and Shadow, and UnityEngine.Canvas (values kept, nothing drawn).
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public bool vertical { get; set; } = true;
    }

    public class Shadow : MonoBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
