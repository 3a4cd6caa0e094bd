// Stand-in for the Unity engine: Application (an Android app with network; OpenURL and Quit go to the host).
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum ApplicationSandboxType
    {
        Unknown,
        NotSandboxed,
        Sandboxed,
        SandboxBroken
    }

    public static class Application
    {
        /// <summary>
        /// Version and identifier are fixed here; Unity reads both from the build's player
        /// settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static string identifier { get { return "com.cardgame.example.teenpatti"; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static ApplicationSandboxType sandboxType { get { return ApplicationSandboxType.NotSandboxed; } }
        public static bool runInBackground { get; set; }

        public static void OpenURL(string url)
        {
            Engine.OnOpenURL?.Invoke(url);
        }

        public static void Quit()
        {
            Engine.Quit();
        }
    }
}
