// Stand-in for the Unity engine (not the engine): input, time, logging, the application and device,
// PlayerPrefs, Resources, WWW and the Android Java bridge, as far as the game's scripts call them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, LeftArrow, RightArrow, Escape, Space, Return
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>Input as the host sets it for the current frame.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
        internal static bool mouse, mouseBefore;
        internal static Vector3 pointer;
        internal static Touch[] touchList = new Touch[0];

        public static bool multiTouchEnabled { get; set; }
        public static bool simulateMouseWithTouches { get; set; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static Vector3 mousePosition { get { return pointer; } }
        /// <summary>
        /// Only the left button (0) is tracked, so buttons 1 and 2 always read as up here, unlike
        /// in Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouse; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouse && !mouseBefore; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouse && mouseBefore; }

        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return touchList; } }
    }

    /// <summary>Simulated time: every frame is a fixed step, never the wall clock.</summary>
    public static class Time
    {
        public const float Step = 1f / 60f;

        internal static double now;

        /// <summary>
        /// This is always one sixtieth of a second, however long the frame takes, whereas Unity
        /// gives the measured frame time.
        /// </summary>
        public static float deltaTime { get { return Step; } }
        public static float time { get { return (float)now; } }
    }

    public static class Screen
    {
        /// <summary>
        /// This stub reports a fixed portrait size of 1080 by 1920, whereas Unity reports the real
        /// display or window.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[Log] " + message); }
        public static void LogWarning(object message) { Console.WriteLine("[Warning] " + message); }
        public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This gives the host machine's name rather than the device model that Unity reports on a
        /// phone.
        /// </summary>
        public static string deviceModel { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
    }

    public static class Application
    {
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        /// <summary>The folder named by UNITY_PERSISTENT_DATA_PATH, so runs and tests keep their own.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BoxGame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The game assembly's version.</summary>
        public static string version
        {
            get
            {
                // The version comes from a loaded assembly named Game, or is empty if no such
                // assembly is loaded, whereas Unity returns the version set in the player
                // settings.
                Assembly game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Game");
                return game == null ? string.Empty : game.GetName().Version.ToString(3);
            }
        }

        /// <summary>This device has no advertising id: it never calls back.</summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            return false;
        }
    }

    /// <summary>Int, float and string values in a file in persistentDataPath, read at first use and written by Save.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Store Prefs
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                return store;
            }
        }

        internal static void Forget() { store = null; }

        /// <summary>
        /// Prefs are written to disk only here, whereas Unity also writes them when the application
        /// quits, so a run that ends without calling Save loses every change made since the last
        /// Save.
        /// </summary>
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs)); }

        public static int GetInt(string key, int defaultValue = 0) { return Prefs.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Prefs.Floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Prefs.Strings.TryGetValue(key, out string v) ? v : defaultValue; }

        public static void SetInt(string key, int value) { DeleteKey(key); Prefs.Ints[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); Prefs.Floats[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); Prefs.Strings[key] = value; }

        public static bool HasKey(string key)
        {
            return Prefs.Ints.ContainsKey(key) || Prefs.Floats.ContainsKey(key) || Prefs.Strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Prefs.Ints.Remove(key);
            Prefs.Floats.Remove(key);
            Prefs.Strings.Remove(key);
        }
    }

    /// <summary>
    /// Reads the Resources folder beside the game: a TextAsset from path.json or path.txt; a prefab
    /// from path.prefab (a component type a line, optionally followed by "disabled", "tag NAME", and
    /// "sprite PATH" for its SpriteRenderer's sprite);
    /// a ScriptableObject from path.asset ("Field: value" a line, OnEnable called once loaded). Art is
    /// a blank placeholder named after its path. Anything else that is missing gives null.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        internal static bool constructing;

        static string File(string path, string extension)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
            return System.IO.File.Exists(file) ? file : null;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            // Unity throws a UnityException with this message, but this stub throws
            // InvalidOperationException, so a catch written for UnityException will not see it.
            if (constructing)
                throw new InvalidOperationException("Load is not allowed to be called from a MonoBehaviour constructor or initializer; call it in Awake or Start instead.");
            string key = type.FullName + ":" + path;
            if (!loaded.TryGetValue(key, out Object asset) && (asset = Read(path, type)) != null)
                loaded[key] = asset;
            return asset;
        }

        static Object Read(string path, Type type)
        {
            if (type == typeof(Texture) || type == typeof(Sprite) || type == typeof(AudioClip))
            {
                var art = (Object)Activator.CreateInstance(type);
                art.name = path;
                return art;
            }
            if (type == typeof(TextAsset))
            {
                string file = File(path, ".json") ?? File(path, ".txt");
                return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = System.IO.File.ReadAllText(file) };
            }
            if (type == typeof(GameObject))
                return File(path, ".prefab") == null ? null : ReadPrefab(path);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return File(path, ".asset") == null ? null : ReadAsset(path, type);
            return null;
        }

        static GameObject ReadPrefab(string path)
        {
            var prefab = new GameObject(Path.GetFileName(path), true);
            foreach (string line in System.IO.File.ReadAllLines(File(path, ".prefab")))
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                if (words[0] == "tag")
                {
                    prefab.tag = words[1];
                    continue;
                }
                if (words[0] == "sprite")
                {
                    prefab.GetComponent<SpriteRenderer>().sprite = Load<Sprite>(words[1]);
                    continue;
                }
                Component component = prefab.AddComponent(ComponentType(words[0]));
                component.enabled = !(words.Length > 1 && words[1] == "disabled");
            }
            return prefab;
        }

        static Type ComponentType(string name)
        {
            return typeof(Object).Assembly.GetType("UnityEngine." + name)
                ?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .First(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t));
        }

        static Object ReadAsset(string path, Type type)
        {
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileName(path);
            foreach (string line in System.IO.File.ReadAllLines(File(path, ".asset")))
            {
                int colon = line.IndexOf(':');
                if (colon < 0)
                    continue;
                FieldInfo field = type.GetField(line.Substring(0, colon).Trim(), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                string value = line.Substring(colon + 1).Trim();
                field.SetValue(asset, typeof(Object).IsAssignableFrom(field.FieldType)
                    ? Load(value, field.FieldType)
                    : Convert.ChangeType(value, field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            }
            Host.Send(asset, "OnEnable");
            return asset;
        }
    }

    /// <summary>A real HTTP POST (the machine's proxy variables apply), done when constructed.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public bool isDone { get; private set; }
        public string error { get; private set; }
        public string text { get; private set; }

        public WWW(string url, byte[] postData)
        {
            // The request runs synchronously and can block the caller for up to the ten-second
            // timeout, whereas Unity's WWW runs in the background and isDone is polled over later
            // frames.
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
                using (HttpResponseMessage response = client.Send(request))
                using (var reader = new StreamReader(response.Content.ReadAsStream()))
                {
                    text = reader.ReadToEnd();
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            isDone = true;
        }
    }

    /// <summary>The Android Java bridge: only the activity's moveTaskToBack, which pauses the app.</summary>
    public class AndroidJavaObject
    {
        protected readonly string className;

        public AndroidJavaObject(string className) { this.className = className; }

        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName != "moveTaskToBack")
                throw new NotSupportedException(className + "." + methodName);
            Console.WriteLine("[Android] moveTaskToBack: the app goes to the background");
            Host.Pause(true);
            return (T)(object)true;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName)
        {
            // Any field name yields an object here, and on that object only moveTaskToBack works,
            // whereas Unity looks up the real static field.
            return (T)(object)new AndroidJavaObject(className + "." + fieldName);
        }
    }
}
