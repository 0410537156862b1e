// Stands in for Unity's platform services (UnityEngine): Application, Screen, Input, Debug, PlayerPrefs (a file), WWW.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine;

public enum RuntimePlatform { Android, IPhonePlayer }

public enum ScreenOrientation { Portrait = 1 }

public enum KeyCode { Escape = 27 }

public static class Application
{
    public static string persistentDataPath = Path.GetFullPath("playerdata");
    public static RuntimePlatform platform;
    public static bool isEditor => false;
    public static int targetFrameRate = -1;

    /// <summary>
    /// Only writes the URL to the console in this stub, unlike Unity, which hands it to the system
    /// to open.
    /// </summary>
    public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
}

public static class Screen
{
    public static int width = 1080, height = 1920;
    public static float dpi = 420;
    public static ScreenOrientation orientation;

    /// <summary>
    /// The fullscreen argument is ignored in this stub, while Unity also switches the fullscreen
    /// mode.
    /// </summary>
    public static void SetResolution(int width, int height, bool fullscreen) => (Screen.width, Screen.height) = (width, height);
}

public static class SystemInfo
{
    public static string deviceModel = "Generic Phone";
}

public static class QualitySettings
{
    public static int vSyncCount;
}

// The start (or a test) sets the pointer and keys; GetXDown is true in the first frame of a press.
public static class Input
{
    static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
    static bool[] mouse = new bool[3], lastMouse = new bool[3];
    public static bool multiTouchEnabled = true;
    public static Vector3 mousePosition;

    public static void SetMouseButton(int button, bool down) => mouse[button] = down;
    public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
    public static bool GetMouseButton(int button) => mouse[button];
    public static bool GetMouseButtonDown(int button) => mouse[button] && !lastMouse[button];
    public static bool GetKey(KeyCode key) => keys.Contains(key);
    public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);

    internal static void EndFrame()
    {
        lastKeys.Clear();
        lastKeys.UnionWith(keys);
        lastMouse = (bool[])mouse.Clone();
    }

    internal static void Clear()
    {
        keys.Clear();
        mouse = new bool[3];
        mousePosition = default;
        EndFrame();
    }
}

public static class Debug
{
    public static void Log(object message) => Console.Error.WriteLine(message);
    public static void LogWarning(object message) => Log("Warning: " + message);
    public static void LogError(object message) => Log("Error: " + message);
    public static void LogException(Exception exception) => Log("Exception: " + exception);
}

// Kept in <persistentDataPath>/playerprefs.json, written on every change.
public static class PlayerPrefs
{
    static Dictionary<string, object> data;
    static string file;

    static Dictionary<string, object> Data
    {
        get
        {
            string f = Path.Combine(Application.persistentDataPath, "playerprefs.json");
            if (data == null || f != file)
                data = File.Exists(file = f) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(f)) : new Dictionary<string, object>();
            return data;
        }
    }

    public static bool HasKey(string key) => Data.ContainsKey(key);
    public static string GetString(string key, string defaultValue) => Data.GetValueOrDefault(key) as string ?? defaultValue;
    public static int GetInt(string key, int defaultValue) => Data.GetValueOrDefault(key) is long l ? (int)l : defaultValue;
    public static float GetFloat(string key, float defaultValue) => Data.GetValueOrDefault(key) is double d ? (float)d : defaultValue;
    public static void SetString(string key, string value) => Set(key, value);
    public static void SetInt(string key, int value) => Set(key, (long)value);
    public static void SetFloat(string key, float value) => Set(key, (double)value);
    public static void DeleteKey(string key) => Set(key, null);

    static void Set(string key, object value)
    {
        if (value == null) Data.Remove(key); else Data[key] = value;
        Save();
    }

    public static void Save()
    {
        var d = Data;
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, JsonConvert.SerializeObject(d));
    }

    internal static void Clear() => data = null;
}

public class WWW
{
    public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
}
