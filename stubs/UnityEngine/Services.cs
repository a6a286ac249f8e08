// Stand-in for the engine's Time, Input, Screen, Application, Debug, PlayerPrefs and Resources. One frame is
// 1/60 s of game time scaled by Time.timeScale; keys come from the start's typed commands and last one frame;
// PlayerPrefs live in a file under Application.persistentDataPath, written on Save() and at quit; Debug
// prints to standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameSeconds = 1f / 60f;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledDeltaTime { get { return FrameSeconds; } }
        internal static void Advance()
        {
            deltaTime = FrameSeconds * timeScale;
            time += deltaTime;
        }
        internal static void Reset() { timeScale = 1f; deltaTime = 0f; time = 0f; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        /// <summary>Holds a key down for the next frame (the start's "key NAME").</summary>
        public static void PressKey(KeyCode key) { s_down.Add(key); }
        internal static void EndFrame() { s_down.Clear(); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        /// <summary>The start types keys; a click goes to the UI kit, so no finger is on the screen.</summary>
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index", "no touch on the screen"); }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        /// <summary>Where the bundles and tables are; the start sets it to the StreamingAssets copy beside the program.</summary>
        public static string streamingAssetsPath = System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>Where the player's saved data goes; the start and each test set their own folder.</summary>
        public static string persistentDataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
        public static string dataPath = AppContext.BaseDirectory;
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate = -1;
        public static void Quit() { EngineLoop.Quit(); }
        /// <summary>Read from this machine's own network interfaces.</summary>
        public static NetworkReachability internetReachability
        {
            get
            {
                try
                {
                    bool up = NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up
                        && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                    return up ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                }
                catch (NetworkInformationException) { return NetworkReachability.NotReachable; }
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    /// <summary>Kept in the file PlayerPrefs.txt under Application.persistentDataPath: one "key\tvalue" line each.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_values;
        static string s_loadedFrom;

        static string FilePath { get { return System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values != null && s_loadedFrom == FilePath) return s_values;
                s_loadedFrom = FilePath;
                s_values = new Dictionary<string, string>();
                if (File.Exists(s_loadedFrom))
                    foreach (string line in File.ReadAllLines(s_loadedFrom))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) s_values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return s_values;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            System.Text.StringBuilder b = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char n = s[++i];
                b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
            }
            return b.ToString();
        }
        internal static void Unload() { s_values = null; s_loadedFrom = null; }

        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static string GetString(string key)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : "";
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
        }
    }
}
