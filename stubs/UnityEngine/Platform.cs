// Stand-in for Unity's engine: the device side (Screen, Input, Application, SystemInfo), the log (Debug),
// PlayerPrefs saved as JSON to a file, Resources (registered assets and text files), TextAsset and WWW
// (reads a URL's path from a local folder; never the network).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32
    }

    public static class Input
    {
        private static bool s_queuedDown;
        private static bool s_down;
        private static bool s_up;
        private static bool s_held;

        public static Vector3 mousePosition
        {
            get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_down;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_held;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && s_up;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }

        internal static void QueueMouseDown()
        {
            s_queuedDown = true;
        }

        // A queued press is down (and held) for one frame and released in the next.
        internal static void BeginFrame()
        {
            s_up = s_held && !s_queuedDown;
            s_down = s_queuedDown;
            s_held = s_queuedDown;
            s_queuedDown = false;
        }

        internal static void Reset()
        {
            s_queuedDown = s_down = s_up = s_held = false;
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Spanish = 34,
        Unknown = 42
    }

    public static class Application
    {
        public static NetworkReachability internetReachability { get; set; } =
            Environment.GetEnvironmentVariable("LOOPER_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isMobilePlatform
        {
            get { return true; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static string persistentDataPath
        {
            get { return AppContext.BaseDirectory; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url)
        {
            Debug.Log("[OpenURL] " + url);
        }

        public static void Quit()
        {
            Debug.Log("[Quit]");
        }
    }

    public static class SystemInfo
    {
        public static int systemMemorySize
        {
            get { return 4096; }
        }

        public static string deviceModel
        {
            get { return "Stand-in device"; }
        }

        public static string deviceUniqueIdentifier
        {
            get { return "00000000-0000-0000-0000-000000000000"; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("[Warning] " + message);
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("[Error] " + message);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogException(Exception exception)
        {
            Console.Out.WriteLine("[Exception] " + exception);
        }

        public static void Assert(bool condition, object message = null)
        {
            if (!condition)
            {
                LogError("Assertion failed" + (message == null ? "" : ": " + message));
            }
        }
    }

    public static class PlayerPrefs
    {
        private static string s_filePath;
        private static Dictionary<string, int> s_ints;
        private static Dictionary<string, float> s_floats;
        private static Dictionary<string, string> s_strings;

        // The file the prefs are read from and saved to; setting it reloads from that file.
        public static string FilePath
        {
            get
            {
                if (s_filePath == null)
                {
                    FilePath = Environment.GetEnvironmentVariable("LOOPER_PREFS_FILE") ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
                }
                return s_filePath;
            }
            set
            {
                s_filePath = value;
                Load();
            }
        }

        private static void Ensure()
        {
            if (s_ints == null)
            {
                _ = FilePath;
            }
        }

        private static void Load()
        {
            s_ints = new Dictionary<string, int>();
            s_floats = new Dictionary<string, float>();
            s_strings = new Dictionary<string, string>();
            if (!File.Exists(s_filePath))
            {
                return;
            }
            Saved saved = JsonSerializer.Deserialize<Saved>(File.ReadAllText(s_filePath));
            s_ints = saved?.ints ?? s_ints;
            s_floats = saved?.floats ?? s_floats;
            s_strings = saved?.strings ?? s_strings;
        }

        public static void Save()
        {
            Ensure();
            string dir = Path.GetDirectoryName(Path.GetFullPath(s_filePath));
            Directory.CreateDirectory(dir);
            Saved saved = new Saved { ints = s_ints, floats = s_floats, strings = s_strings };
            File.WriteAllText(s_filePath, JsonSerializer.Serialize(saved, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static bool HasKey(string key)
        {
            Ensure();
            return s_ints.ContainsKey(key) || s_floats.ContainsKey(key) || s_strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Ensure();
            s_ints.Remove(key);
            s_floats.Remove(key);
            s_strings.Remove(key);
        }

        public static void DeleteAll()
        {
            Ensure();
            s_ints.Clear();
            s_floats.Clear();
            s_strings.Clear();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            Ensure();
            return s_ints.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            s_ints[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            Ensure();
            return s_floats.TryGetValue(key, out float v) ? v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            DeleteKey(key);
            s_floats[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            Ensure();
            return s_strings.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            s_strings[key] = value;
        }

        private sealed class Saved
        {
            public Dictionary<string, int> ints { get; set; }
            public Dictionary<string, float> floats { get; set; }
            public Dictionary<string, string> strings { get; set; }
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        public TextAsset(string text)
        {
            m_bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_bytes); }
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>();

        // Stand-in addition: what the project's assets would hold, registered by the game's start.
        public static void Register(string path, Object asset)
        {
            s_registered[path] = asset;
        }

        public static Object Load(string path)
        {
            if (s_registered.TryGetValue(path, out Object asset))
            {
                return asset;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(file);
            if (Directory.Exists(dir))
            {
                foreach (string candidate in Directory.GetFiles(dir, Path.GetFileName(file) + ".*"))
                {
                    return new TextAsset(File.ReadAllBytes(candidate)) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Cast<T>(Load(path));
        }

        public static Object Load(string path, Type type)
        {
            Object asset = Load(path);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string prefix = path.TrimEnd('/') + "/";
            List<T> found = new List<T>();
            foreach (KeyValuePair<string, Object> pair in s_registered)
            {
                if (pair.Key.StartsWith(prefix, StringComparison.Ordinal))
                {
                    T asset = Cast<T>(pair.Value);
                    if (asset != null)
                    {
                        found.Add(asset);
                    }
                }
            }
            return found.ToArray();
        }

        private static T Cast<T>(Object asset) where T : Object
        {
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)))
            {
                return go.GetComponent(typeof(T)) as T;
            }
            return asset as T;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly byte[] m_bytes;

        public WWW(string url)
        {
            this.url = url;
            string folder = Environment.GetEnvironmentVariable("LOOPER_WWW_DIR") ?? Path.Combine(AppContext.BaseDirectory, "RemoteFiles");
            string file = folder + Uri.UnescapeDataString(new Uri(url).AbsolutePath);
            if (File.Exists(file))
            {
                m_bytes = File.ReadAllBytes(file);
            }
            else
            {
                m_bytes = new byte[0];
                error = "404 Not Found";
            }
        }

        public string url { get; }

        public string error { get; }

        public bool isDone
        {
            get { return true; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_bytes); }
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }

        public Texture2D texture
        {
            get { return new Texture2D(2, 2); }
        }

        public void Dispose()
        {
        }
    }
}
