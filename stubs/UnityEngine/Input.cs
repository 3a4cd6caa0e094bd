// Stand-in for the Unity engine: Input (keys the host presses, up for one frame) and KeyCode.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key)
        {
            return Engine.keys.Contains(key);
        }
    }
}
