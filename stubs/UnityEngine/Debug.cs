// Stand-in for the Unity engine: Debug (log text and caught exceptions go to the host).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.OnLog?.Invoke(message == null ? "Null" : message.ToString());
        }

        public static void LogException(Exception exception)
        {
            if (Engine.OnException != null) Engine.OnException(exception);
            else Console.Error.WriteLine(exception);
        }
    }
}
