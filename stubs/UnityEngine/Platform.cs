// Part of the stand-in for the Unity engine: Application, PlayerPrefs, Screen, Handheld and inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class Application
    {
        static string persistent, data;

        // Default: a fresh folder under the system temp dir.
        public static string persistentDataPath
        {
            get
            {
                if (persistent == null)
                    persistent = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "unity-persistent-" + Guid.NewGuid().ToString("N"))).FullName;
                return persistent;
            }
            // This is settable in this stub; Unity's persistentDataPath is read-only.
            set => persistent = value;
        }

        // Default: <repo>/src/Assets, the repo found by walking up from the current or the program's directory.
        public static string dataPath => data ??= FindDataPath();

        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// This prints the URL and opens nothing, unlike Unity, which hands the URL to the system
        /// to open.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("open url: " + url);

        public static void Quit()
        {
            Engine.Print("quit");
            Engine.QuitRequested = true;
        }

        static string FindDataPath()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, "src", "Assets")))
                        return Path.Combine(dir.FullName, "src", "Assets");
            return Path.Combine(Directory.GetCurrentDirectory(), "src", "Assets");
        }
    }

    // Typed values (int, string) kept in <persistentDataPath>/PlayerPrefs.json, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        // Engine.Reset: forget the cache; the next use reads the file under the current persistentDataPath.
        internal static void Reload() => values = null;

        static Dictionary<string, object> Values
        {
            get
            {
                string file = FilePath;
                if (values != null && loadedFrom == file) return values;
                values = new Dictionary<string, object>();
                loadedFrom = file;
                if (File.Exists(file))
                {
                    var root = JsonNode.Parse(File.ReadAllText(file)).AsObject();
                    foreach (var p in root["int"]?.AsObject() ?? new JsonObject()) values[p.Key] = p.Value.GetValue<int>();
                    foreach (var p in root["string"]?.AsObject() ?? new JsonObject()) values[p.Key] = p.Value.GetValue<string>();
                }
                return values;
            }
        }

        public static void Save()
        {
            var root = new JsonObject { ["int"] = new JsonObject(), ["string"] = new JsonObject() };
            foreach (var p in Values)
            {
                if (p.Value is int i) root["int"][p.Key] = i;
                else root["string"][p.Key] = (string)p.Value;
            }
            File.WriteAllText(FilePath, root.ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = true }));
        }

        static void Set(string key, object value) { Values[key] = value; Save(); }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        // A string of digits reads back as that number, as on the iOS player.
        public static int GetInt(string key) =>
            !Values.TryGetValue(key, out var v) ? 0
            : v is int i ? i
            : v is string s && int.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i) ? i
            : 0;

        public static string GetString(string key) => Values.TryGetValue(key, out var v) && v is string s ? s : "";
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed portrait defaults that can be set, unlike Unity, whose Screen.width and
        /// Screen.height are read-only and report the real display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 320;
    }

    public static class Handheld
    {
        /// <summary>
        /// This only prints; Unity vibrates the device.
        /// </summary>
        public static void Vibrate() => Engine.Print("vibrate");
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
