// Stand-in for the Unity engine: Handheld (vibration is only counted).
namespace UnityEngine
{
    public static class Handheld
    {
        public static int vibrateCount;

        public static void Vibrate()
        {
            vibrateCount++;
        }
    }
}
