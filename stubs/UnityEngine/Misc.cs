// Stand-in for the Unity engine: Debug, PlayerPrefs, Resources, TextAsset, JsonUtility, Input, Time, Application.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine;

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);

    public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

    public static void LogError(object message) => Console.WriteLine("Error: " + message);
}

// Kept in a JSON file (PLAYERPREFS_FILE, else playerprefs.prefs.json in the base directory), written on each change.
public static class PlayerPrefs
{
    private class Store
    {
        public Dictionary<string, int> ints = new();
        public Dictionary<string, float> floats = new();
    }

    private static readonly JsonSerializerOptions options = new() { IncludeFields = true };
    private static Store store;

    private static Store Data => store ??= Read();

    private static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string p && p != ""
        ? p : Path.Combine(AppContext.BaseDirectory, "playerprefs.prefs.json");

    private static Store Read() => File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : new Store();

    // Host hook (not Unity's): re-reads the file, as a restart does.
    public static void Reload() => store = Read();

    private static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, options));

    public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key);

    public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;

    public static float GetFloat(string key, float defaultValue = 0f) => Data.floats.TryGetValue(key, out var v) ? v : defaultValue;

    public static void SetInt(string key, int value) => Set(key, () => Data.ints[key] = value);

    public static void SetFloat(string key, float value) => Set(key, () => Data.floats[key] = value);

    public static void DeleteAll()
    {
        store = new Store();
        Save();
    }

    private static void Set(string key, Action set)
    {
        Data.ints.Remove(key);
        Data.floats.Remove(key);
        set();
        Save();
    }
}

public class TextAsset : Object
{
    public TextAsset(string text) => this.text = text;

    public string text { get; }
}

// Assets the host registered, else data files Resources/<path>.json under the base directory.
public static class Resources
{
    public static Object Load(string path) => Load<Object>(path);

    public static T Load<T>(string path) where T : Object
    {
        if (Host.resources.TryGetValue(path, out var asset) && asset is T found)
            return found;
        var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
        if (!File.Exists(file))
            return null;
        Object loaded = null;
        if (typeof(T).IsAssignableFrom(typeof(TextAsset)))
        {
            loaded = new TextAsset(File.ReadAllText(file));
        }
        else if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)))
        {
            loaded = (Object)Activator.CreateInstance(typeof(T), true);
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), loaded);
        }
        if (loaded != null)
            loaded.name = Path.GetFileName(path);
        return (T)loaded;
    }

    // The registered assets of type T whose path is under the folder.
    public static T[] LoadAll<T>(string path) where T : Object
    {
        var found = new List<T>();
        foreach (var pair in Host.resources)
        {
            if (pair.Key.StartsWith(path.TrimEnd('/') + "/", StringComparison.Ordinal) && pair.Value is T t)
                found.Add(t);
        }
        return found.ToArray();
    }
}

// Sets the fields named in the JSON (those Unity serializes); absent ones keep their values. Enums are numbers.
public static class JsonUtility
{
    private static readonly JsonSerializerOptions options = new() { IncludeFields = true };

    public static void FromJsonOverwrite(string json, object objectToOverwrite)
    {
        using var doc = JsonDocument.Parse(json);
        foreach (var f in Serializer.Fields(objectToOverwrite.GetType()))
        {
            if (doc.RootElement.TryGetProperty(f.Name, out var v))
                f.SetValue(objectToOverwrite, v.Deserialize(f.FieldType, options));
        }
    }
}

public enum TouchPhase
{
    Began,
    Moved,
    Stationary,
    Ended,
    Canceled
}

public struct Touch
{
    public int fingerId;
    public Vector2 position;
    public TouchPhase phase;
}

// Set by the host: Host.SetAxis, SetAcceleration and the Pointer calls.
public static class Input
{
    internal static readonly Dictionary<string, float> axes = new();
    internal static readonly List<Touch> touchList = new();

    public static Vector3 acceleration { get; internal set; }

    public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;

    public static Touch[] touches => touchList.ToArray();

}

// Advances only with the host's frames: 0.02 s each, with one fixed step each.
public static class Time
{
    public static int frameCount { get; internal set; }

    public static float time => (float)(frameCount * 0.02);

    public static float deltaTime => 0.02f;

    public static float fixedDeltaTime => 0.02f;

    public static float realtimeSinceStartup => time;
}

public static class Application
{
    public static bool isPlaying => true;
}
