/*
 * UI tests run through the TestGame helpers. They check Esc handling on the dialog stack, player
 * name validation, and the first-run flow with news and a deferred deep link.
 */
using com.torvinex.pangolin.config;
using com.torvinex.unityui;
using UnityEngine;
using Xunit;
using static TestGame;

public class UITests
{
    [Fact]
    public void EscClosesOnlyTheTopDialogAndNotTheBanNotice()
    {
        Engine.Reset();
        RootUI root = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("RootUI")).GetComponent<RootUI>();
        var ban = root.AddDialogPrefab(Resources.Load<ConfirmDialog>("UIPrefabs/AccountSuspendedDialog"));
        var confirm = root.AddDialogPrefab(Resources.Load<ConfirmDialog>("UIPrefabs/ConfirmDialog"));
        // The frames let both dialogs finish opening before any input.
        Engine.Frames(30);

        Press(KeyCode.Escape);
        Assert.True(confirm.IsClosed);
        Assert.False(ban.IsClosed);
        // The ban notice becomes current once the confirm dialog has closed.
        FramesUntil(() => root.Dialogs.CurrentDialog == ban);
        Press(KeyCode.Escape);
        Engine.Frames(30);
        // A second Esc must leave the ban notice open and on top.
        Assert.Same(ban, root.Dialogs.CurrentDialog);
    }

    [Fact]
    public void NameRulesRejectShortLongAndDisguisedBadWords()
    {
        // "0o" makes 0 count as o, so "xB00x" hides "boo". The two- and thirteen-letter names fall
        // outside the allowed length.
        var rules = new NameConfig { EquivalentCharacters = new[] { "0o" }, BadWords = new[] { new WordSanitizations { word = "boo" } } };
        Assert.NotNull(NameChangeDialog.Validate("ab", rules));
        Assert.NotNull(NameChangeDialog.Validate("abcdefghijklm", rules));
        Assert.NotNull(NameChangeDialog.Validate("xB00x", rules));
        Assert.Null(NameChangeDialog.Validate("Racer", rules));
    }

    // Boot names a new player and closes the news; the next start goes straight to the menu.
    [Fact]
    public void NewPlayerNamesThemselfAndSeesTheNewsOnce()
    {
        string data = TempDir();
        Boot(data);
        Assert.Equal("Pangolin", App.Instance.Profile.Name);
        Engine.Frames(10);

        TestGame.Start(data);
        FramesUntil(() => App.Instance && App.Instance.RootUI && App.Instance.RootUI.Dialogs.CurrentDialog);
        // The long wait shows that already-seen news does not come back.
        Engine.Frames(300);
        Assert.IsType<com.torvinex.pangolin.ui.MainMenu>(App.Instance.RootUI.Dialogs.CurrentDialog);

        // Forgotten news shows at the next start, and a shop link waits until it is closed.
        com.torvinex.pangolin.ui.NewsDialog.ResetLastSeen();
        TestGame.Start(data);
        FramesUntil(() => Find("NewsDialog"));
        // The link's af_dp parameter carries an encoded "open/shop" route.
        AttributionStub.AttributionSdk.Deliver("https://go.example/c?af_dp=open%2Fshop");
        Engine.Frames(60);
        // The shop must wait until the news dialog is closed.
        Assert.False(Find("ShopMenu"));
        Click("NewsDialog/Links/OK");
        FramesUntil(() => Find("ShopMenu"));
    }
}
