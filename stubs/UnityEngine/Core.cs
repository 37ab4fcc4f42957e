// Stand-in for the Unity engine (UnityEngine): time, input, screen, application, logging, the
// Resources folder and WWW. Input and the screen size are set by the start; WWW reaches only
// loopback and file: URLs, and every other host answers an error at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static bool inFixedStep;
        internal static float frameDeltaTime;
        /// <summary>Scaled frame time; inside FixedUpdate it is the fixed step, as in Unity.</summary>
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDeltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public enum KeyCode { Escape, Space }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static Touch[] touches { get; set; } = new Touch[0];
        public static Vector3 acceleration { get; set; }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        /// <summary>The start's `key`: pressed during the next frame, released in the one after.</summary>
        public static void PressKey(KeyCode key) { queued.Add(key); }

        internal static void BeginFrame()
        {
            up.Clear();
            up.UnionWith(down);
            down.Clear();
            down.UnionWith(queued);
            queued.Clear();
        }

        internal static void Clear()
        {
            queued.Clear(); down.Clear(); up.Clear();
            touches = new Touch[0];
            acceleration = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 768;
        public static int height { get; set; } = 1024;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        /// <summary>The folder of saved files: GAME_DATA_PATH, or "persistent" in the working folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static bool isPlaying { get { return true; } }
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }
        public static bool quitRequested { get; private set; }

        /// <summary>Loads the scene at the end of the frame, through the builder the start registered.</summary>
        public static void LoadLevel(int index) { Engine.RequestLoad(index); }
        public static void LoadLevel(string name) { Engine.RequestLoad(Engine.SceneIndex(name)); }
        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
        public static void Quit() { quitRequested = true; Console.WriteLine("[Application.Quit]"); }
    }

    public static class Debug
    {
        /// <summary>Where the game's log goes (standard error by default).</summary>
        public static TextWriter Output = Console.Error;
        public static void Log(object message) { Output.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Output.WriteLine(format, args); }
        public static void LogWarning(object message) { Output.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Output.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Output.WriteLine("Exception: " + exception); }
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("[Handheld.Vibrate]"); }
    }

    public static class SystemInfo
    {
        /// <summary>The same on every start of the same machine: a hash of its name.</summary>
        public static string deviceUniqueIdentifier { get { return Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))); } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public byte[] bytes { get { return Encoding.UTF8.GetBytes(text); } }
    }

    /// <summary>Unity's legacy networking: connects nowhere; the external address is this machine's.</summary>
    public static class Network
    {
        public struct NetworkPlayer { public string externalIP { get { return "127.0.0.1"; } } }
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
        public static void Connect(string host) { }
    }

    /// <summary>Loads from the Resources folder beside the build: text files as TextAssets, JSON data files naming
    /// an "m_Script" as ScriptableObjects; art that isn't there is a blank placeholder named after its path.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            if (cache.TryGetValue(key, out var found)) return found;
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            Object result;
            if (file == null) result = typeof(TextAsset).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object) ? null : Placeholder(type, path);
            else if (type == typeof(TextAsset)) result = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            else
            {
                using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
                    result = (Object)Serialization.FromJson(doc.RootElement, type == typeof(Object) ? typeof(ScriptableObject) : type);
                result.name = Path.GetFileName(path);
            }
            return cache[key] = result;
        }

        /// <summary>Every object of the type in the scene, inactive ones included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Engine.SceneObjects(true).SelectMany(g => g.components.OfType<T>().Concat(new[] { g as T })).Where(o => o != null).ToArray();
        }

        /// <summary>A blank asset (sprite, texture, clip, ...) standing for missing art.</summary>
        internal static Object Placeholder(Type type, string name)
        {
            if (name == null) return null;
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), name);
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }

    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        byte[] data = new byte[0];

        /// <summary>Answers at once: loopback HTTP and file: URLs are read, any other host is an error.</summary>
        public WWW(string url)
        {
            this.url = url;
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile) data = File.ReadAllBytes(uri.LocalPath);
                else if ((uri.Scheme == "http" || uri.Scheme == "https") && uri.IsLoopback)
                {
                    var response = client.GetAsync(uri).Result;
                    data = response.Content.ReadAsByteArrayAsync().Result;
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                else error = "Could not resolve host: " + uri.Host;
            }
            catch (Exception e) { error = e.GetBaseException().Message; }
        }

        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public string error { get; private set; }
        public string text { get { return Encoding.UTF8.GetString(data); } }

        /// <summary>A placeholder texture with the size a PNG's header gives (8×8 otherwise).</summary>
        public Texture2D texture
        {
            get
            {
                bool png = data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
                int w = png ? (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19] : 8;
                int h = png ? (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23] : 8;
                return new Texture2D(w, h) { name = url };
            }
        }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }

        /// <summary>Releases the downloaded data.</summary>
        public void Dispose() { data = new byte[0]; }
    }
}
