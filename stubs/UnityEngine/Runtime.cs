// Stand-in for the Unity engine (UnityEngine): time, screen, pointer input, saved settings,
// resources, the log and the coroutine waits. The host sets the screen and the pointer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1;

        /// <summary>
        /// The last frame's length, scaled by timeScale.
        /// </summary>
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 750;

        public static int height { get; set; } = 1334;
    }

    public static class Input
    {
        private static bool held;
        private static bool heldBefore;

        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// For the host: presses or releases the pointer.
        /// </summary>
        public static void SetMouseButton(bool down)
        {
            held = down;
        }

        public static bool GetMouseButton(int button) => held;

        public static bool GetMouseButtonDown(int button) => held && !heldBefore;

        internal static void EndFrame()
        {
            heldBefore = held;
        }
    }

    /// <summary>
    /// Whole numbers kept under keys in a small file beside the program, so they survive a restart.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static Dictionary<string, int> values;

        private static Dictionary<string, int> Values
        {
            get
            {
                values ??= File.Exists(path)
                    ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                    : new Dictionary<string, int>();
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
        }

        public static void DeleteAll()
        {
            values = new Dictionary<string, int>();
            File.Delete(path);
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>
        /// For the host: registers an asset under its path.
        /// </summary>
        public static void Add(string path, Object asset)
        {
            assets[path] = asset;
        }

        public static Object Load(string path) => assets.TryGetValue(path, out var asset) ? asset : null;

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }
}
