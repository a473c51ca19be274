// Stand-in for UnityEngine's Application, PlayerPrefs (kept in a file), Resources and Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        static NetworkReachability reachability;

        /// <summary>Every address passed to OpenURL, for the host to read.</summary>
        public static readonly List<string> openedURLs = new List<string>();

        /// <summary>From the setting UNITY_PERSISTENT_DATA_PATH, else a folder under the temporary path.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only the player for the host's own system (Windows, macOS, else Linux) is reported, so
        /// this stub never gives IPhonePlayer or Android, unlike a Unity build running on those
        /// devices.
        /// </summary>
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer :
            OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// A fixed value in this stub, unlike Unity, which returns the version set in the project's
        /// Player Settings.
        /// </summary>
        public static string version => "1.0.0";

        public static NetworkReachability internetReachability => reachability;

        public static void SetInternetReachability(NetworkReachability value) => reachability = value;

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
            openedURLs.Add(url);
        }

        internal static void Reset()
        {
            reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            openedURLs.Clear();
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Load()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JsonElement>();
        }

        /// <summary>
        /// Each set writes the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(values));

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue) =>
            values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue;

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue) =>
            values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);

        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteKey(string key)
        {
            values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>The host's part: what Resources.Load(name) returns.</summary>
        public static void Register(string name, Object asset) => assets[name] = asset;

        internal static void Reset() => assets.Clear();

        /// <summary>
        /// Only what Register stored under exactly this name is found, else null; Unity loads the
        /// asset from the project's Resources folders.
        /// </summary>
        public static Object Load(string path) => assets.TryGetValue(path, out Object o) ? o : null;

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        /// <summary>
        /// The operation is finished before it is returned, unlike Unity, where the unloading runs
        /// on over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }
    }

    public static class Debug
    {
        /// <summary>Every logged line, for the host to read.</summary>
        public static readonly List<string> lines = new List<string>();

        static void Write(string line)
        {
            lock (lines) lines.Add(line);
            if (Environment.GetEnvironmentVariable("UNITY_QUIET_LOG") != "1") Console.WriteLine(line);
        }

        public static void Log(object message) => Write(message?.ToString() ?? "Null");

        public static void LogError(object message) => Write("Error: " + message);

        public static void LogException(Exception exception) => Write("Exception: " + exception);
    }
}
