// Stand-in for the Unity engine: Time, advanced by the host's fixed frame step (simulated, not the wall clock).
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        // 0 stops scaled time, FixedUpdate and Invoke.
        public static float timeScale
        {
            get => scale;
            set => scale = value < 0f ? 0f : value;
        }
    }
}
