// Stand-in for the Unity engine: UnityEngine.UI Graphic, Image and Text (values kept, nothing drawn).
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        Color col = Color.white;

        public virtual Color color { get { return col; } set { col = value; } }

        public virtual void SetNativeSize()
        {
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
        public bool preserveAspect { get; set; }
    }

    public class Text : Graphic
    {
        string txt = "";

        public virtual string text { get { return txt; } set { txt = value; } }
    }
}
