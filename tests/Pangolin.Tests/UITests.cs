using System.IO;
using com.torvinex.pangolin.config;
using com.torvinex.unityui;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TestGame;

public class UITests
{
    static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Frame();
        Input.SetKey(key, false);
    }

    static void Click(string path) => Engine.Find("RootUI/DialogLayer/" + path).GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void EscClosesOnlyTheTopDialogAndNotTheBanNotice()
    {
        Engine.Reset();
        RootUI root = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("RootUI")).GetComponent<RootUI>();
        var ban = root.AddDialogPrefab(Resources.Load<ConfirmDialog>("UIPrefabs/AccountSuspendedDialog"));
        var confirm = root.AddDialogPrefab(Resources.Load<ConfirmDialog>("UIPrefabs/ConfirmDialog"));
        Engine.Frames(30);

        Press(KeyCode.Escape);
        Assert.True(confirm.IsClosed);
        Assert.False(ban.IsClosed);
        FramesUntil(() => root.Dialogs.CurrentDialog == ban);
        Press(KeyCode.Escape);
        Engine.Frames(30);
        Assert.Same(ban, root.Dialogs.CurrentDialog);
    }

    [Fact]
    public void NameRulesRejectShortLongAndDisguisedBadWords()
    {
        var rules = new NameConfig { EquivalentCharacters = new[] { "0o" }, BadWords = new[] { new WordSanitizations { word = "boo" } } };
        Assert.NotNull(NameChangeDialog.Validate("ab", rules));
        Assert.NotNull(NameChangeDialog.Validate("abcdefghijklm", rules));
        Assert.NotNull(NameChangeDialog.Validate("xB00x", rules));
        Assert.Null(NameChangeDialog.Validate("Racer", rules));
    }

    static void Boot()
    {
        Engine.Reset();
        SceneManager.Register("Startup", () =>
        {
            new GameObject("App", typeof(App));
            new GameObject("UnityInitializer", typeof(Amazon.UnityInitializer));
        });
        SceneManager.Register("Blank", () => { });
        SceneManager.LoadScene("Startup");
        FramesUntil(() => App.Instance && App.Instance.RootUI && App.Instance.RootUI.Dialogs.CurrentDialog);
    }

    [Fact]
    public void NewPlayerNamesThemselfAndSeesTheNewsOnce()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Boot();
        FramesUntil(() => Engine.Find("RootUI/DialogLayer/NameChange"));
        Engine.Find("RootUI/DialogLayer/NameChange/Name").GetComponent<InputField>().text = "Pangolin";
        Click("NameChange/OK");

        FramesUntil(() => Engine.Find("RootUI/DialogLayer/NewsDialog"));
        Assert.Equal("Pangolin", App.Instance.Profile.Name);
        Engine.Frames(60);
        Press(KeyCode.Escape);
        Click("NewsDialog/Links/OK");
        FramesUntil(() => !Engine.Find("RootUI/DialogLayer/NewsDialog"));
        Engine.Frames(10);

        Boot();
        Engine.Frames(300);
        Assert.IsType<com.torvinex.pangolin.ui.MainMenu>(App.Instance.RootUI.Dialogs.CurrentDialog);
    }
}
