using UnityEngine;

// Minimal Ingame, Reload and Reconnect scenes (placeholder by the player helper: just the controllers, to be replaced by the real builders).
public static class IngameScenes
{
    public static void BuildIngame()
    {
        Scenes.Root("Ingame").AddComponent<IngameController>();
    }

    public static void BuildReload()
    {
        Scenes.Root("Reload").AddComponent<ReloadController>();
    }

    public static void BuildReconnect()
    {
        Scenes.Root("Reconnect").AddComponent<ReconnectController>();
    }
}
