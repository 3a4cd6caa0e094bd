// Stand-in for the Unity engine: Texture and Texture2D (size only; no pixels are kept).
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int w;
        internal int h;

        internal Texture()
        {
        }

        public virtual int width { get { return w; } }
        public virtual int height { get { return h; } }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() : this(100, 100)
        {
        }

        public Texture2D(int width, int height)
        {
            w = width;
            h = height;
        }

        /// <summary>
        /// The pixel is dropped, where Unity stores it, and Apply uploads nothing.
        /// </summary>
        public void SetPixel(int x, int y, Color color)
        {
        }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }
    }
}
