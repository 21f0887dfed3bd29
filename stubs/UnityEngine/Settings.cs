// Stand-in for UnityEngine's settings, logging, PlayerPrefs, inspector attributes and Rendering enums (Unity is the host and is not rebuilt here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// A fixed size, unlike Unity, which reports the real window.
    /// </summary>
    public static class Screen
    {
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
    }

    /// <summary>
    /// Both write to standard error with no stack trace or error mark, and DrawRay draws nothing,
    /// unlike Unity.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message ?? "Null");
        public static void LogError(object message) => Console.Error.WriteLine(message ?? "Null");
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class QualitySettings
    {
        static int level;

        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static float ambientIntensity { get; set; } = 1f;
        public static Material skybox { get; set; } = new Material();
    }

    /// <summary>
    /// Keys live in a tab-separated text file named by PLAYERPREFS_FILE, or in the working folder.
    /// The file is read on first use and written only when Save is called, unlike Unity's platform
    /// store.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                return string.IsNullOrEmpty(path) ? "playerprefs.txt" : path;
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] parts = line.Split('\t');
                    string key = Unescape(parts[1]), text = Unescape(parts[2]);
                    if (parts[0] == "int") values[key] = int.Parse(text, CultureInfo.InvariantCulture);
                    else values[key] = text;
                }
                return values;
            }
        }

        static string Escape(string s) =>
            s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() => values = new Dictionary<string, object>();

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var pair in Values)
            {
                string type = pair.Value is int ? "int" : "string";
                string text = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
