// Stand-in for Unity's runtime services: Time, Debug (to the console), Input (keys down for one frame),
// PlayerPrefs (kept in a file: the PLAYERPREFS_FILE environment variable, or PlayerPrefs.txt in the user's
// local application data) and the inspector attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public enum KeyCode {
        None = 0,
        Escape = 27,
    }

    public static class Input {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        // Host-facing (not Unity API): the key is down during the next frame.
        public static void Press(KeyCode key) => pressed.Add(key);
    }

    public static class PlayerPrefs {
        static Dictionary<string, string> _data;

        static string file => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RunnerGame", "PlayerPrefs.txt");

        static Dictionary<string, string> data => _data ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        /// <summary>
        /// A key holding non-numeric text makes int.Parse throw here, while Unity returns the
        /// default for a key stored as another type.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => data.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
        public static void SetInt(string key, int value) => data[key] = value.ToString();
        public static string GetString(string key, string defaultValue = "") => data.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => data[key] = value;
        public static void DeleteAll() => data.Clear();

        public static void Save() {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllLines(file, data.Select(p => p.Key + "\t" + p.Value));
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute {
        /// <summary>
        /// The text is dropped here, while Unity's attribute keeps it in its header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute {
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute {
        public RequireComponent(Type type) { }
    }
}
