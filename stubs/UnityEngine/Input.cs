// Stand-in for the Unity engine: Input (axes, acceleration, touches, keys, the mouse), set by
// the host; the console host has no mouse, so it stays at the origin.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Ended,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Tab = 9,
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Touch[] touchList = new Touch[0];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        public static Vector3 acceleration { get; internal set; }

        public static Vector3 mousePosition { get; internal set; }

        public static Touch[] touches => (Touch[])touchList.Clone();

        public static int touchCount => touchList.Length;

        public static Touch GetTouch(int index) => touchList[index];

        // True during the frame after the host pressed the key.
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }
}
