// Stand-in for the Unity engine's platform services: Application, PlayerPrefs (kept in a text file),
// Resources, WWW (local files), Input and Camera.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { Android }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate;
        /// <summary>Set by the host before the scene loads.</summary>
        public static string persistentDataPath = ".";
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static void LoadLevel(string name) { Host.LoadLevel(name); }
    }

    /// <summary>
    /// Kept in PlayerPrefs.txt in Application.persistentDataPath, one key a line:
    /// KEY, a tab, int|float|string, a tab, the value (strings escape \ as \\ and a newline as \n).
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        /// <summary>Host: reads the file of Application.persistentDataPath.</summary>
        public static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                if (p[1] == "int") values[p[0]] = int.Parse(p[2], CultureInfo.InvariantCulture);
                else if (p[1] == "float") values[p[0]] = float.Parse(p[2], CultureInfo.InvariantCulture);
                else values[p[0]] = p[2].Replace("\\n", "\n").Replace("\\\\", "\\");
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var sb = new StringBuilder();
            foreach (var kv in values.OrderBy(k => k.Key, StringComparer.Ordinal))
            {
                string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                string text = kv.Value is string s ? s.Replace("\\", "\\\\").Replace("\n", "\\n")
                    : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(kv.Key).Append('\t').Append(type).Append('\t').Append(text).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        // Reads Resources/<path>.json beside the build as a TextAsset.
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }
    }

    public sealed class WWW : IDisposable
    {
        public WWW(string url)
        {
            bytes = File.Exists(url) ? File.ReadAllBytes(url) : new byte[0];
        }
        public byte[] bytes { get; private set; }
        public bool isDone { get { return true; } }
        public void Dispose() { bytes = null; }
    }

    public static class Screen
    {
        public const int width = 640, height = 1136;
    }

    public static class Input
    {
        /// <summary>Set by the host; a press holds for its first frame, a release for one frame.</summary>
        public static Vector3 mousePosition;
        static bool down, held, up;

        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        /// <summary>Host: presses or releases the left button for the next frame.</summary>
        public static void SetMouse(Vector3 position, bool pressed)
        {
            mousePosition = position;
            down = pressed && !held;
            up = !pressed && held;
            held = pressed;
        }

        internal static void EndFrame() { down = up = false; }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        // One screen pixel is one world unit; the camera's position is the screen's centre.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return transform.position + new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, 0f);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(d.x + Screen.width / 2f, d.y + Screen.height / 2f, 0f);
        }
    }
}
