// Stand-in for UnityEngine.Time (Unity engine): frame times from a stopwatch in real time.
using System.Diagnostics;

namespace UnityEngine
{
    /// <summary>
    /// realtimeSinceStartup counts from this class's first use, unlike Unity's, which counts from
    /// application startup.
    /// </summary>
    public static class Time
    {
        private const float MaximumDeltaTime = 1f / 3f;
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static float _lastFrame;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float realtimeSinceStartup
        {
            get { return (float)Clock.Elapsed.TotalSeconds; }
        }

        internal static void BeginFrame()
        {
            float now = realtimeSinceStartup;
            deltaTime = Engine.FrameCount == 0 ? 0f : System.Math.Min(now - _lastFrame, MaximumDeltaTime);
            _lastFrame = now;
            time += deltaTime;
        }
    }
}
