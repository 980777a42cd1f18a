// Stand-in for the logging helper: writes through Debug.Log.
using UnityEngine;

namespace DebugLog
{
    public static class LogStringEditor
    {
        public static void Focus(string title, string message)
        {
            UnityEngine.Debug.Log(title + ": " + message);
        }

        public static void Debug(string value, string message)
        {
            UnityEngine.Debug.Log(message + " " + value);
        }
    }
}
