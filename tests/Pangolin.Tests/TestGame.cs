using System;
using System.IO;
using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Shared by the tests that run the app under the engine stand-in.
static class TestGame
{
    public static string TempDir() => Directory.CreateTempSubdirectory().FullName;

    public static GameObject Find(string path) => Engine.Find("RootUI/DialogLayer/" + path);

    public static T Get<T>(string path) => Find(path).GetComponent<T>();

    public static void Click(string path) => Get<Button>(path).onClick.Invoke();

    public static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Frame();
        Input.SetKey(key, false);
    }

    // Runs frames until done holds (at most 3000) and returns how many ran.
    public static int FramesUntil(Func<bool> done)
    {
        int i = 0;
        for (; i < 3000 && !done(); i++)
        {
            Engine.Frame();
        }
        if (!done())
        {
            Assert.Fail(Engine.Screen());
        }
        return i;
    }

    // Loads the Startup scene with the app's data in dataPath (a new folder when null).
    public static void Start(string dataPath = null)
    {
        Application.persistentDataPath = dataPath ?? TempDir();
        Engine.Reset();
        SceneManager.Register("Startup", () => new GameObject("App", typeof(App), typeof(Amazon.UnityInitializer)));
        SceneManager.Register("Blank", () => { });
        SceneManager.LoadScene("Startup");
    }

    // (Re)starts the app up to the menu; a new player names themself and closes the news first.
    public static void Boot(string dataPath = null)
    {
        Start(dataPath);
        FramesUntil(() => Find("MainMenu") && App.Instance.Network.HaveDoneInitialSync);
        Engine.Frames(120);
        if (Find("NameChange"))
        {
            Get<InputField>("NameChange/Name").text = "Pangolin";
            Click("NameChange/OK");
            FramesUntil(() => Find("NewsDialog"));
            Engine.Frames(60);
            Click("NewsDialog/Links/OK");
            FramesUntil(() => !Find("NewsDialog"));
        }
    }

    // Puts the boss distanceToBoss ahead and the transformation out of reach.
    public static PlayerProfile NoBoss(long distanceToBoss = 1000000)
    {
        App.Instance.Profile.Stats.Set(StatType.DistanceToBoss, distanceToBoss, null, false);
        App.Instance.Profile.Stats.Set(StatType.DistanceToTransformation, 1000000, null, false);
        return App.Instance.Profile;
    }

    // A new app at the menu, with NoBoss.
    public static PlayerProfile StartAtMenu()
    {
        Start();
        FramesUntil(() => Find("MainMenu"));
        return NoBoss();
    }

    // Starts a race from the menu; returns its runner once it plays.
    public static GameRunner StartRace()
    {
        App.Instance.StartNewGame();
        GameRunner runner = null;
        FramesUntil(() => (runner = UnityEngine.Object.FindObjectOfType<GameRunner>()) && runner.Session != null && runner.Session.State == GameSessionModel.GameState.Playing);
        return runner;
    }
}
