// Stand-in for the Unity engine: Debug (console log) and Gizmos (records what is drawn).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        // Where the log goes; the host may redirect it.
        public static TextWriter Output = Console.Out;

        public static void Log(object message) => Output.WriteLine(Text(message));
        public static void LogWarning(object message) => Output.WriteLine("Warning: " + Text(message));
        public static void LogError(object message) => Output.WriteLine("Error: " + Text(message));
        public static void LogException(Exception exception) => Output.WriteLine("Error: " + exception);

        private static string Text(object message) => message == null ? "Null" : message.ToString();
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        // What was drawn, one line per shape; the host reads and clears it.
        public static List<string> Drawn = new List<string>();

        public static void DrawSphere(Vector3 center, float radius)
        {
            Drawn.Add("sphere " + center + " r=" + radius.ToString(CultureInfo.InvariantCulture) + " " + color);
        }
    }
}
