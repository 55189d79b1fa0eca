// Stand-in for Unity's engine (UnityEngine): its static services. Prints go to the console and
// PlayerPrefs are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
    }

    public static class Random
    {
        internal static System.Random generator = new System.Random();

        /// <summary>max is exclusive; max &lt;= min gives min.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }
    }

    public static class Input
    {
        public static float GetAxis(string axisName)
        {
            float value;
            Host.axes.TryGetValue(axisName, out value);
            return value;
        }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { ints[key] = value; }
    }

    public static class Application
    {
        /// <summary>The game's platform by default; the host may set another.</summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string productName = "Racing game";

        public static void OpenURL(string url) { Debug.Log("Open URL: " + url); }

        /// <summary>
        /// Destroys every root object that DontDestroyOnLoad does not keep, then has the host build
        /// the scene.
        /// </summary>
        public static void LoadLevel(int index)
        {
            foreach (GameObject go in Host.objects.Where(go => go.transform.parent == null && !go.keep).ToList())
            {
                Object.Destroy(go);
            }
            Host.Load(index);
        }
    }
}
