// Stand-in for UnityEngine.Time, Debug and Random: a fixed-step frame clock, console logging, seeded random numbers.
using System;
using UnityStub;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 1/30 s here; Unity measures real elapsed time.
        /// </summary>
        internal const float FrameStep = 1f / 30f;
        internal static double now, unscaledNow;
        internal static bool inFixedUpdate;
        static float frameDelta;

        public static float timeScale { get; set; } = 1f;
        public static float time => (float)now;
        public static float unscaledTime => (float)unscaledNow;
        public static float deltaTime => inFixedUpdate ? fixedDeltaTime : frameDelta;
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = FrameStep;
            frameDelta = FrameStep * timeScale;
            now += frameDelta;
            unscaledNow += FrameStep;
        }

        internal static void Reset()
        {
            now = unscaledNow = 0;
            frameCount = 0;
            frameDelta = unscaledDeltaTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { if (!Host.Quiet) Console.Out.WriteLine(message); }
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
        public static void LogException(Exception exception) =>
            Console.Out.WriteLine($"Exception: {exception.GetType().Name}: {exception.Message} {exception.StackTrace?.Split('\n')[0].Trim()}");
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Random
    {
        /// <summary>
        /// Fixed seed 0 repeats every run; Unity seeds differently at startup.
        /// </summary>
        internal static System.Random rng = new System.Random(0);
        /// <summary>
        /// Max is never returned; Unity's float Range includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    }
}
