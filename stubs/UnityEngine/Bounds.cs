// Stand-in for the Unity engine: Bounds (axis-aligned box; only its size is used).
namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 size;

        internal Bounds(Vector3 size)
        {
            this.size = size;
        }
    }
}
