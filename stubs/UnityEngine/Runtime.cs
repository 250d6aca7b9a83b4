// A plain stand-in for the Unity engine: time, input, console, resources and saves, not Unity itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float time { get; internal set; }
        public static float deltaTime => Host.FrameTime * timeScale;
    }

    public enum KeyCode { W, A, S, D, LeftShift, C, F, E, Space, Return, Escape, Mouse0 }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && GetKeyDown(KeyCode.Mouse0);

        public static float GetAxis(string axisName)
        {
            // "Horizontal" from A and D, "Vertical" from S and W.
            if (axisName == "Horizontal") return (GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.A) ? 1 : 0);
            // Any axis name other than "Horizontal" reads the vertical keys here, and both axes
            // jump straight between -1, 0 and 1. Unity differs on both points: an axis that is not
            // set up throws, and the default keyboard axes ramp toward their target over several
            // frames.
            return (GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.S) ? 1 : 0);
        }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState = CursorLockMode.None;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Host.quit = true;
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object
    {
    }

    public static class Resources
    {
        // Files under Resources/ beside the program, looked up by path without extension.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string folder = Path.GetDirectoryName(file);
            if (typeof(T) == typeof(TextAsset))
            {
                string found = new[] { file + ".json", file + ".txt" }.FirstOrDefault(File.Exists);
                return found == null ? null : new TextAsset { name = path, text = File.ReadAllText(found) } as T;
            }
            if (typeof(T) == typeof(AudioClip) && Directory.Exists(folder)
                && Directory.EnumerateFiles(folder, Path.GetFileName(file) + ".*").Any())
            {
                // The clip holds only its name and no sound data, unlike Unity, which loads the
                // audio from the file.
                return new AudioClip { name = path } as T;
            }
            return null;
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class PlayerPrefs
    {
        // Kept as key=value lines in a file beside the program, so a save outlives a restart.
        internal static string FilePath => Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        private static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) =>
            Read().TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value.ToString();
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }
}
