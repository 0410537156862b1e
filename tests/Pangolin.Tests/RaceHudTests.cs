/*
 * Plays races through the real menu and HUD, using TestGame's helpers to start the app, run frames
 * and find UI by path. The first test records the profile's resources, starts a race, adds score
 * and coins to the session and then kills the player to reach the results screen. It checks the
 * coin count-up, the skip on a tap, and the xp labels against the profile back at the menu. The
 * second test rebuilds the boost config and checks the palette's order, its delayed Use button,
 * selection toggling and selection when the boost is granted.
 */
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.sharedlang;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

public class RaceHudTests
{
    // A race from the menu spends a key; its results count the profile's xp and bring the coins home.
    [Fact]
    public void MenuRaceResultsCountTheProfilesXpAndATapCompletesTheRunningStep()
    {
        PlayerProfile profile = StartAtMenu();
        // Starting amounts are read before the race, so every later assertion compares a change
        // and not an absolute value.
        int xp = profile.Resources.Get(ResourceType.Xp), keys = profile.Resources.Get(ResourceType.SoftCurrency2);
        int coins = profile.Resources.Get(ResourceType.SoftCurrency1);
        // The key is already spent once StartRace returns, because StartRace waits for the session
        // to reach Playing.
        GameSessionModel session = StartRace().Session;
        Assert.Equal(keys - 1, profile.Resources.Get(ResourceType.SoftCurrency2));
        Engine.Frames(60);
        session.Score += 1000;
        session.SessionResources.Add(ResourceType.SoftCurrency1, 500);
        // Lethal damage ends the race, and that brings up the results screen.
        session.PlayerVehicle.Health.TakeDamage(1000, new DamageSource(), true);

        ExperienceResults results = null;
        // The lambda assigns the found component while it tests it, so results is set once the
        // loop ends.
        FramesUntil(() => (results = UnityEngine.Object.FindObjectOfType<ExperienceResults>()) && results.IsActive);
        Assert.Equal("1", results.XPLevel.text);
        string level = null, amount = null;
        // The listener copies both labels when the results finish, because the screen has gone by
        // the time the menu is checked.
        results.OnResultsComplete.AddListener(() => { level = results.XPLevel.text; amount = results.XPAmount.text; });

        string soft = session.SessionResources.Get(ResourceType.SoftCurrency1).ToString();
        // A label that has left "0" but differs from the session's total shows the count-up is
        // still running.
        FramesUntil(() => results.SoftCurrency1Label.text != "0");
        Assert.NotEqual(soft, results.SoftCurrency1Label.text);
        // A mouse press held for one frame must jump the count-up straight to the final coin
        // total.
        Input.SetMouseButton(0, true);
        Engine.Frame();
        Input.SetMouseButton(0, false);
        Assert.Equal(soft, results.SoftCurrency1Label.text);

        bool shown = false;
        // The results && guard keeps the check from reading a destroyed screen; the wait ends only
        // when the game is inactive and the main menu is shown.
        FramesUntil(() => (shown |= results && results.RewardEffects.Label.text.EndsWith(" Xp") && results.RewardEffects.Label.gameObject.activeInHierarchy) && !App.Instance.IsGameActive && Find("MainMenu"));
        int now = profile.Resources.Get(ResourceType.Xp), lv = profile.Resources.Level;
        // The xp label shows progress within the level. For example, with from 100, to 300 and now
        // 150, the expected text is "50/200".
        int from = profile.Resources.GetLevel(lv).XpRequired, to = profile.Resources.GetLevel(lv + 1).XpRequired;
        Assert.True(lv >= 2 && now >= xp + 100);
        Assert.Equal(lv.ToString(), level);
        Assert.Equal((now - from) + "/" + (to - from), amount);
        // The check is "at least" the starting coins plus 500, because the session's coins are
        // added to the profile.
        Assert.True(profile.Resources.Get(ResourceType.SoftCurrency1) >= coins + 500);
    }

    [Fact]
    public void PaletteShowsSortedBoostsAfterItsDelayTogglesAndSelectsOnGrant()
    {
        PlayerProfile profile = StartAtMenu();
        GameConfig config = GameConfigHandler.Instance.Data;
        // Reversing the config and appending an extra template means the palette must do its own
        // filtering and sorting to match boosts.
        config.RaceBoostTemplates = config.RaceBoostTemplates.OrderByDescending(b => b.order).Append(new RaceBoostTemplate { id = "off", order = 0 }).ToArray();
        RaceBoostTemplate[] boosts = config.RaceBoostTemplates.Where(b => b.enabled).OrderBy(b => b.order).ToArray();
        // Only the first boost is owned, so only its Use button may appear.
        profile.Resources.Add(boosts[0].quantityCurrency, 1);
        StartRace();
        Transform palette = Engine.Find("RaceHUD/Boosts").transform;
        FramesUntil(() => palette.childCount > 0 && !App.Instance.RootUI.Transitions.Transitioning);
        Assert.Equal(boosts.Select(b => Lang.Tran(b.name)), Enumerable.Range(0, palette.childCount).Select(i => palette.GetChild(i).Find("Name").GetComponent<Text>().text));

        GameObject use = palette.GetChild(0).Find("Use").gameObject;
        // FramesUntil returns how many frames ran, so the Use button must show up after about 30
        // frames.
        Assert.InRange(FramesUntil(() => use.activeInHierarchy), 28, 32);
        Assert.False(palette.GetChild(1).Find("Use").gameObject.activeInHierarchy);

        // Invoking the button twice checks that Use toggles the selection on and then off.
        use.GetComponent<Button>().onClick.Invoke();
        Assert.True(profile.RaceBoosts.IsSelected(boosts[0]));
        use.GetComponent<Button>().onClick.Invoke();
        Assert.False(profile.RaceBoosts.IsSelected(boosts[0]));

        Engine.Frames(30);
        // Granting the second boost's currency mid-race must select it by the next frame and set
        // its count label to "2".
        profile.Resources.Add(boosts[1].quantityCurrency, 2);
        Engine.Frame();
        Assert.True(profile.RaceBoosts.IsSelected(boosts[1]));
        Assert.Equal("2", palette.GetChild(1).Find("Have/Count").GetComponent<Text>().text);
    }
}
