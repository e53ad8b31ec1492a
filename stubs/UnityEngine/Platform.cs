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
        /// <summary>
        /// These stay zero until SetResolution is called, while Unity reports the display's real
        /// size.
        /// </summary>
        public static int width { get; private set; }
        public static int height { get; private set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Input
    {
        private static bool s_queuedDown;
        private static bool s_down;

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_down;
        }

        internal static void QueueMouseDown()
        {
            s_queuedDown = true;
        }

        // A queued press is down for one frame.
        internal static void BeginFrame()
        {
            s_down = s_queuedDown;
            s_queuedDown = false;
        }

        internal static void Reset()
        {
            s_queuedDown = s_down = false;
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        public static NetworkReachability internetReachability { get; set; } =
            Environment.GetEnvironmentVariable("LOOPER_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

        public static RuntimePlatform platform
        {
            // This is fixed to Android on any host, while Unity reports the platform actually
            // running.
            get { return RuntimePlatform.Android; }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("[OpenURL] " + url);
        }
    }

    public static class SystemInfo
    {
        public static int systemMemorySize
        {
            // This is fixed at 4096, while Unity reports the device's real memory.
            get { return 4096; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("[Warning] " + message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("[Error] " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Out.WriteLine("[Exception] " + exception);
        }
    }

    public static class PlayerPrefs
    {
        private static string s_filePath;
        private static Saved s_saved;

        // The file the prefs are read from and saved to; setting it reloads from that file.
        public static string FilePath
        {
            set
            {
                s_filePath = value;
                s_saved = File.Exists(value) ? JsonSerializer.Deserialize<Saved>(File.ReadAllText(value)) : new Saved();
            }
        }

        private static Saved Prefs
        {
            get
            {
                if (s_saved == null)
                {
                    FilePath = Environment.GetEnvironmentVariable("LOOPER_PREFS_FILE") ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
                }
                return s_saved;
            }
        }

        /// <summary>
        /// Only this call writes the file, while Unity also saves the prefs when the application
        /// quits.
        /// </summary>
        public static void Save()
        {
            string json = JsonSerializer.Serialize(Prefs, new JsonSerializerOptions { WriteIndented = true });
            File.WriteAllText(s_filePath, json);
        }

        public static bool HasKey(string key)
        {
            return Prefs.ints.ContainsKey(key) || Prefs.floats.ContainsKey(key) || Prefs.strings.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Prefs.ints.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Prefs.ints[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Prefs.floats.TryGetValue(key, out float v) ? v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Prefs.floats[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Prefs.strings.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Prefs.strings[key] = value;
        }

        /// <summary>
        /// Each type has its own map, so one key can hold an int, a float and a string at once,
        /// while a Unity key holds one value that setting another type replaces.
        /// </summary>
        private sealed class Saved
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>();

        // Stand-in addition: what the project's assets would hold, registered by the game's start.
        public static void Register(string path, Object asset)
        {
            s_registered[path] = asset;
        }

        // A registered asset, else a text file of that path (any extension) under the output's Resources.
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
                    return new TextAsset(File.ReadAllText(candidate));
                }
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            // Only registered assets are searched, and text files on disk that Load finds never
            // show up here, while Unity's LoadAll returns every asset under the folder.
            foreach (KeyValuePair<string, Object> pair in s_registered)
            {
                if (pair.Key.StartsWith(path + "/", StringComparison.Ordinal) && pair.Value is T asset)
                {
                    found.Add(asset);
                }
            }
            return found.ToArray();
        }
    }

    // Done at once: yielding it waits for the next frame. A missing file is a 404 with no body.
    public class WWW
    {
        public WWW(string url)
        {
            string folder = Environment.GetEnvironmentVariable("LOOPER_WWW_DIR") ?? Path.Combine(AppContext.BaseDirectory, "RemoteFiles");
            string file = folder + Uri.UnescapeDataString(new Uri(url).AbsolutePath);
            bool found = File.Exists(file);
            bytes = found ? File.ReadAllBytes(file) : new byte[0];
            error = found ? null : "404 Not Found";
        }

        public byte[] bytes { get; }

        /// <summary>Null when the request succeeded.</summary>
        public string error { get; }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            // This is a fresh 2x2 texture whatever was read, while Unity's WWW decodes the
            // downloaded image.
            get { return new Texture2D(2, 2); }
        }
    }
}
