// Stand-in for the rest of the Unity engine that the scripts call: maths, PlayerPrefs in memory,
// Input set by the host, Resources read from the Resources folder beside the build, JsonUtility
// on System.Text.Json, and placeholder assets, audio and camera. Not the engine itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public static class Mathf
    {
        public static int Abs(int value) => Math.Abs(value);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// Never returns max, since NextDouble is below 1, unlike Unity, whose float Range can
        /// return max. Seeded sequences also differ from Unity's generator.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Only ints, kept in memory and lost when the process ends, unlike Unity, which saves
        /// PlayerPrefs to disk and also stores floats and strings.
        /// </summary>
        static Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) => ints.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => ints[key] = value;
        public static bool HasKey(string key) => ints.ContainsKey(key);
        public static void DeleteAll() => ints.Clear();
    }

    public enum KeyCode { None, Escape }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        /// <summary>Set by the host for one frame.</summary>
        public static KeyCode? keyDown;
        public static Vector3 mousePosition;
        static Touch touch;

        public static bool GetKeyDown(KeyCode key) => keyDown == key;
        /// <summary>
        /// Ignores the index and returns the one stored touch, unlike Unity, which throws on an
        /// index past the touch count.
        /// </summary>
        public static Touch GetTouch(int index) => touch;

        /// <summary>Set by the host: touch 0 and the mouse at a screen point.</summary>
        public static void SetTouch(Vector2 point)
        {
            touch.position = point;
            mousePosition = point;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() => text;
    }

    public static class Resources
    {
        /// <summary>
        /// Loads only files named path plus ".json", as a TextAsset, unlike Unity, which loads any
        /// asset type.
        /// </summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Application
    {
        /// <summary>Read by the host, which ends when the game quits.</summary>
        public static bool quitRequested { get; internal set; }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitRequested = true;
        }

        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
    }

    public class Camera : Component
    {
        /// <summary>
        /// Returns the first camera on an active object and ignores tags, unlike Unity, which looks
        /// for the camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();
        // The screen and the world share one plane and one scale.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        /// <summary>stopped, playing or paused; no sound is made.</summary>
        public string state { get; private set; } = "stopped";

        public void Play() => state = "playing";
        public void Pause() => state = state == "playing" ? "paused" : state;
        public void UnPause() => state = state == "paused" ? "playing" : state;
        public void Stop() => state = "stopped";
    }

    public class HideInInspector : Attribute
    {
    }
}
