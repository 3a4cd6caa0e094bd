// Stand-in for the Unity engine: SystemInfo (a fixed headless device) and DeviceType.
namespace UnityEngine
{
    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    /// <summary>
    /// Every value is fixed, where Unity reports the real device.
    /// </summary>
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "headless-device-0001"; } }
        public static string deviceModel { get { return "Headless Device"; } }
        public static string deviceName { get { return "headless"; } }
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static string graphicsDeviceVendor { get { return "None"; } }
        public static string operatingSystem { get { return "Android OS 10 / API-29"; } }
    }
}
