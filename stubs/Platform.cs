// Stand-in for Unity's platform services (namespace UnityEngine): PlayerPrefs kept in a text file,
// Application, Resources, SystemInfo, Handheld, the on-screen keyboard, and WWW/WWWForm, which
// print the post they would make and send nothing anywhere.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Loaded on first use from PlayerPrefs.txt in the data folder, a line a preference:
    /// name TAB type (int, float or string) TAB value.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _prefs;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, object> Prefs
        {
            get
            {
                if (_prefs != null) return _prefs;
                _prefs = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return _prefs;
                foreach (var line in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(l => l.Length == 3))
                    _prefs[line[0]] = line[1] == "int" ? int.Parse(line[2], CultureInfo.InvariantCulture)
                        : line[1] == "float" ? (object)float.Parse(line[2], CultureInfo.InvariantCulture) : line[2];
                return _prefs;
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Prefs.Select(p => string.Format(CultureInfo.InvariantCulture, "{0}\t{1}\t{2}",
                p.Key, p.Value is int ? "int" : p.Value is float ? "float" : "string", p.Value)));
        }

        // Tests keep preferences in memory only.
        internal static void Clear()
        {
            _prefs = new Dictionary<string, object>();
        }

        public static bool HasKey(string key)
        {
            return Prefs.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            object v;
            return Prefs.TryGetValue(key, out v) && v is int ? (int)v : 0;
        }

        public static float GetFloat(string key)
        {
            object v;
            return Prefs.TryGetValue(key, out v) && v is float ? (float)v : 0f;
        }

        public static string GetString(string key)
        {
            object v;
            return Prefs.TryGetValue(key, out v) && v is string ? (string)v : "";
        }

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Prefs[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value ?? "";
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        // As on a device.
        public static bool isEditor { get { return false; } }

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(Directory.GetCurrentDirectory(), "data") : path;
            }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Application.OpenURL " + url);
        }

        // The level loads at the end of the frame.
        public static void LoadLevelAsync(string levelName)
        {
            Engine.pendingLevel = levelName;
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// A prefab the host registered, or a TextAsset from Resources/NAME.xml beside the game.
        /// </summary>
        public static Object Load(string path)
        {
            GameObject prefab;
            if (prefabs.TryGetValue(path, out prefab)) return prefab;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
            return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
        public static string deviceModel { get { return RuntimeInformation.OSDescription; } }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Console.WriteLine("Handheld.Vibrate");
        }
    }

    public static class Gizmos
    {
        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    /// <summary>
    /// The host sets text and done when the player types (Engine.Type).
    /// </summary>
    public class TouchScreenKeyboard
    {
        internal static TouchScreenKeyboard current;
        public string text;
        public bool done, wasCanceled;

        public static TouchScreenKeyboard Open(string text)
        {
            return current = new TouchScreenKeyboard { text = text ?? "" };
        }
    }

    public class WWWForm
    {
        private readonly List<string> _fields = new List<string>();
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

        public Dictionary<string, string> headers { get { return _headers; } }
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", _fields)); } }

        public void AddField(string fieldName, string value)
        {
            _fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Prints the post and is done at once: the feedback server is not here and no code reads its
    /// answer.
    /// </summary>
    public class WWW
    {
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Console.WriteLine("WWW POST " + url + " " + Encoding.UTF8.GetString(postData));
        }
    }
}
