// Stand-in for the FileBasedPrefs package: values kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class FileBasedPrefs
{
    /// <summary>
    /// Only strings and ints are kept here, while the FileBasedPrefs package also stores floats and
    /// bools.
    /// </summary>
    class Store
    {
        public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
    }

    static string FilePath => Path.Combine(Application.persistentDataPath, "FileBasedPrefs.json");

    // Read on every call: the folder can change between test runs.
    static Store Load() => File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();

    static void Save(Store store)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonSerializer.Serialize(store));
    }

    public static int GetInt(string key, int defaultValue = 0) => Load().ints.TryGetValue(key, out int value) ? value : defaultValue;

    public static void SetInt(string key, int value = 0)
    {
        Store store = Load();
        store.ints[key] = value;
        Save(store);
    }

    public static string GetString(string key, string defaultValue = "") => Load().strings.TryGetValue(key, out string value) ? value : defaultValue;

    public static void SetString(string key, string value = "")
    {
        Store store = Load();
        store.strings[key] = value;
        Save(store);
    }
}
