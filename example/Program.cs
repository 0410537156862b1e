// The start: plays the engine's part for the Startup scene and reads commands from stdin, one a line.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// An unset or empty variable gives the fallback.
    /// </summary>
    static string Env(string name, string fallback) => Environment.GetEnvironmentVariable(name) is string v && v != "" ? v : fallback;
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    /// <summary>
    /// Throws when the path finds no object or the object lacks a T; Main prints the message after
    /// "? ".
    /// </summary>
    static T At<T>(string path) => Engine.Find(path) is GameObject g && g.GetComponent<T>() is T c ? c : throw new ArgumentException("no " + typeof(T).Name + " at " + path);

    static void Main()
    {
        // Set before Startup loads, so the profile file under persistentDataPath lands in this
        // folder from the first frame.
        Application.persistentDataPath = System.IO.Path.GetFullPath(Env("PANGOLIN_DATA", "playerdata"));
        Application.platform = Enum.Parse<RuntimePlatform>(Env("PANGOLIN_PLATFORM", "Android"));
        SystemInfo.deviceModel = Env("PANGOLIN_DEVICE", SystemInfo.deviceModel);
        SceneManager.Register("Startup", () =>
        {
            new GameObject("App", typeof(App));
            new GameObject("UnityInitializer", typeof(Amazon.UnityInitializer));
        });
        SceneManager.Register("Blank", () => { });
        SceneManager.LoadScene("Startup");
        // Runs one frame after loading, before any command is read.
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // At most three parts, so the last keeps its spaces: "input Form/Name Ann Lee" sets
            // the text "Ann Lee".
            var a = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                // A throwing command prints its message and gets no following frame; the loop
                // keeps reading.
                if (a.Length > 0 && Run(a)) Engine.Frame();
            }
            catch (Exception e)
            {
                Console.WriteLine("? " + e.Message);
            }
        }
        // End of input sends the quit message, as the quit command does, then Main returns.
        Engine.Send("OnApplicationQuit");
    }

    // Returns whether one frame follows.
    static bool Run(string[] a)
    {
        switch (a[0])
        {
            // frames runs its own count, so no extra frame follows.
            case "frames": Engine.Frames(int.Parse(a[1])); return false;
            // The button is down for one frame; the frame after Run returns sees it up.
            case "tap": Input.SetMouseButton(0, true); Engine.Frame(); Input.SetMouseButton(0, false); break;
            case "down": Input.SetMouseButton(0, true); break;
            case "up": Input.SetMouseButton(0, false); break;
            case "pointer": Input.mousePosition = new Vector3(F(a[1]), F(a[2]), 0); break;
            case "key":
                var key = Enum.Parse<KeyCode>(a[1], true);
                Input.SetKey(key, true);
                Engine.Frame();
                Input.SetKey(key, false);
                break;
            case "click":
                var b = At<Button>(a[1]);
                // A disabled or hidden button throws rather than firing, since a real click would
                // not reach it.
                if (!b.interactable || !b.gameObject.activeInHierarchy) throw new InvalidOperationException(a[1] + " is not clickable");
                b.onClick.Invoke();
                break;
            case "slider": At<Slider>(a[1]).value = F(a[2]); break;
            case "toggle": At<Toggle>(a[1]).isOn = a[2] == "on"; break;
            // With no text part the field is cleared.
            case "input": At<InputField>(a[1]).text = a.Length > 2 ? a[2] : ""; break;
            case "deeplink": AttributionStub.AttributionSdk.Deliver(a[1]); break;
            case "pause": Engine.Send("OnApplicationPause", true); break;
            case "resume": Engine.Send("OnApplicationPause", false); break;
            // Exit ends the process, so no frame follows.
            case "quit": Engine.Send("OnApplicationQuit"); Environment.Exit(0); break;
            case "screen": Console.Write(Engine.Screen()); break;
            default: throw new ArgumentException("unknown command " + a[0]);
        }
        return true;
    }
}
