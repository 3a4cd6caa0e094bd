// Stand-in for the Unity engine: Time (simulated, 0.02 s a frame).
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
    }
}
