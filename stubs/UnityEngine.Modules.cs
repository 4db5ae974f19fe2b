// Stand-in for the Unity engine's modules that the scripts call (UnityEngine, UnityEngine.UI,
// UnityEngine.Events): a simulated clock, math, IMGUI, PlayerPrefs, files, audio, animator and UI
// values. Nothing is drawn or heard; values are kept so the game's logic can run.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Time
    {
        static float _fixedDeltaTime = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get { return _fixedDeltaTime; } set { _fixedDeltaTime = Math.Max(value, 0.0001f); } }
        public static float unscaledDeltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
        public static float Sqrt(float f) { return MathF.Sqrt(f); }
        public static int FloorToInt(float f) { return (int)MathF.Floor(f); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator *(Vector3 v, float f) { return new Vector3(v.x * f, v.y * f, v.z * f); }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
    }

    public enum TextAnchor { MiddleCenter }

    public class Texture2D : Object { }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        internal static readonly List<string> clicks = new List<string>(), drawn = new List<string>();
        public static Color color;
        /// <summary>Texts of the buttons drawn in the last frame's OnGUI.</summary>
        public static IReadOnlyList<string> Drawn { get { return drawn; } }

        /// <summary>Queues a user's click on the button with this text for the next OnGUI.</summary>
        public static void Click(string text) { clicks.Add(text); }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            drawn.Add(text);
            return clicks.Remove(text);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out object v) ? (float)v : defaultValue; }
        public static void SetFloat(string key, float value) { values[key] = value; }
    }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
    }

    /// <summary>Reads a local file at once; isDone is true once it is read or has failed.</summary>
    public class WWW
    {
        byte[] bytes;
        public bool isDone { get { return true; } }

        public WWW(string url)
        {
            try
            {
                bytes = File.ReadAllBytes(url);
            }
            catch (IOException)
            {
            }
        }
    }

    public class AudioSource : Component
    {
        public float pitch = 1f, volume = 1f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class Animator : Component
    {
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        public float speed = 1f;
        public static int StringToHash(string name) { return name.GetHashCode(); }
        public bool GetBool(int id) { return bools.TryGetValue(id, out bool value) && value; }

        public void SetBool(int id, bool value)
        {
            if (gameObject.activeInHierarchy) bools[id] = value;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public float fillAmount = 1f;
    }

    public class Button : Component
    {
        public readonly UnityEvent onClick = new UnityEvent();
    }
}
