// Stand-in for the Unity engine: Handheld (headless: there is no device to vibrate).
namespace UnityEngine
{
    public static class Handheld
    {
        public static void Vibrate()
        {
        }
    }
}
