// Stand-in for the Unity engine's player loop, time, maths and log: not the engine, a plain
// stand-in. EngineLoop is the small frame driver that the host and the tests call to play frames;
// it plays none once the application quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 0.02f;

        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static readonly List<(MonoBehaviour target, string method, float next, float rate)> invokes = new();

        internal static void Register(MonoBehaviour behaviour) => behaviours.Add(behaviour);

        internal static void Schedule(MonoBehaviour target, string method, float next, float rate) =>
            invokes.Add((target, method, next, rate));

        /// <summary>Calls a message method (Awake, Start, Update, ...) by name, public or not, if the object has one.</summary>
        public static void Call(object target, string method)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var found = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null)
                {
                    try { found.Invoke(target, null); }
                    catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                    return;
                }
            }
        }

        /// <summary>Plays one frame: time moves on, new behaviours Start, live ones Update, due invokes run.</summary>
        public static void Frame(float deltaTime = FrameTime)
        {
            if (Application.isQuitting) return;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            behaviours.RemoveAll(b => !b);
            // A behaviour is started here once its object is active, even when its enabled flag is
            // false; Unity calls Start only on a script that is enabled.
            foreach (var behaviour in behaviours.ToList())
                if (behaviour && behaviour.gameObject.activeSelf && started.Add(behaviour))
                    Call(behaviour, "Start");
            foreach (var behaviour in behaviours.ToList())
                if (behaviour && behaviour.enabled && behaviour.gameObject.activeSelf)
                    Call(behaviour, "Update");
            for (int i = 0; i < invokes.Count; i++)
            {
                var (target, method, next, rate) = invokes[i];
                if (!target) { invokes.RemoveAt(i--); continue; }
                if (next > Time.time) continue;
                Call(target, method);
                if (rate > 0) invokes[i] = (target, method, next + rate, rate);
                else invokes.RemoveAt(i--);
            }
        }

        /// <summary>Plays frames until the given seconds have passed.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds - FrameTime / 2;
            while (Time.time < end) Frame();
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = EngineLoop.FrameTime;
        public static int frameCount { get; internal set; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        /// <summary>
        /// Components are compared exactly, so vectors that differ only by rounding count as
        /// unequal; Unity's operator treats vectors this close as equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object obj) => obj is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Floor(float f) => MathF.Floor(f);
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// NextDouble is always below 1, so max itself is never returned, whereas Unity's float
        /// Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }
}

