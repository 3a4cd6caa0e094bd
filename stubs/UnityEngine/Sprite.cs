// Stand-in for the Unity engine: Sprite (a texture region; size kept for layout maths).
namespace UnityEngine
{
    public class Sprite : Object
    {
        Texture2D tex;
        Rect area;
        float pixelsPerUnit;

        internal Sprite() : this(new Texture2D(), new Rect(0f, 0f, 100f, 100f), 100f)
        {
        }

        Sprite(Texture2D texture, Rect rect, float pixelsPerUnit)
        {
            tex = texture;
            area = rect;
            this.pixelsPerUnit = pixelsPerUnit;
        }

        public Texture2D texture { get { return tex; } }
        public Rect rect { get { return area; } }
        public Bounds bounds { get { return new Bounds(new Vector3(area.width / pixelsPerUnit, area.height / pixelsPerUnit, 0f)); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // The pivot is dropped here, while a Unity sprite keeps it.
            return new Sprite(texture, rect, pixelsPerUnit);
        }
    }
}
