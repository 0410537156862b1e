using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Shared by the tests that run the app under the engine stand-in.
static class TestGame
{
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
        Application.persistentDataPath = dataPath ?? Directory.CreateTempSubdirectory().FullName;
        Engine.Reset();
        SceneManager.Register("Startup", () => new GameObject("App", typeof(App), typeof(Amazon.UnityInitializer)));
        SceneManager.Register("Blank", () => { });
        SceneManager.LoadScene("Startup");
    }
}
