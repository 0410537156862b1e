/*
 * Drives the game end to end through the TestGame helpers and the stub engine: each test boots the
 * game, clicks objects by their path in the object tree, advances frames until a dialog appears,
 * and then checks the widgets, saved preferences, the profile or the stub game server. Booting
 * twice on the same data directory stands for a restart, and a new directory stands for a new
 * device. Open and Recover wrap the multi-step menu flows that several tests repeat.
 */
using System;
using System.IO;
using System.Linq;
using AttributionStub;
using com.torvinex.pangolin.config;
using GameServerStub;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

public class MenuTests
{
    const string O = "OptionsDialog/";

    /// <summary>
    /// After the dialog appears, 60 more frames, one second at the stub's fixed step, pass before
    /// the caller touches it.
    /// </summary>
    static void Open(string name)
    {
        Click("MainMenu/" + name);
        FramesUntil(() => Find(name + "Dialog"));
        Engine.Frames(60);
    }

    /// <summary>
    /// Types the code, clicks Recover, confirms, then waits until the status starts with "Recovery
    /// " and returns the whole status text.
    /// </summary>
    static string Recover(string code)
    {
        Get<InputField>(O + "Help/RecoveryCode").text = code;
        Click(O + "Help/Recover");
        FramesUntil(() => Find("RecoveryCodeConfirm"));
        Engine.Frames(30);
        Click("RecoveryCodeConfirm/OK");
        FramesUntil(() => Get<Text>(O + "Help/Status").text.StartsWith("Recovery "));
        return Get<Text>(O + "Help/Status").text;
    }

    [Fact]
    public void OptionsKeepTheirValuesAcrossARestartAndRecoveryCodesWork()
    {
        string data = TempDir();
        Boot(data);
        Open("Options");
        Get<Slider>(O + "Controls/Sensitivity").value = 2.5f;
        // The slider's 2.5 is stored as 0.75, so the preference holds a value converted from the
        // slider; the check after the restart shows that it converts back to 2.5.
        Assert.Equal(0.75f, PlayerPrefKeys.ControlSensitivityValue, 3);
        Click(O + "Tabs/Audio");
        Get<Toggle>(O + "Audio/Music").isOn = false;
        Get<Toggle>(O + "Audio/Sound").isOn = false;
        // This server account, with recovery code OLD12345, exists before the restart, so the
        // recovery below can find it.
        var old = PlayerProfile.CreateNew();
        old.Name = "Recovered";
        var accounts = GameServer.Accounts();
        accounts.Add(new Account { ServerClide = "Sold", RecoveryCode = "OLD12345", Profile = PlayerProfileUtil.Serialize(old) });
        GameServer.Save(accounts);

        Boot(data);
        Open("Options");
        Assert.Equal(2.5f, Get<Slider>(O + "Controls/Sensitivity").value, 3);
        Assert.False(Get<Toggle>(O + "Audio/Music").isOn || Get<Toggle>(O + "Audio/Sound").isOn);

        Click(O + "Tabs/Help");
        Assert.Equal("Recovery failed.", Recover("NOPE"));
        // The lowercase code still recovers the account, so codes are matched without regard to
        // case.
        Assert.Equal("Recovery success.", Recover("old12345"));
        Assert.Equal("Sold", App.Instance.Profile.ServerClide);
        Assert.Equal("Recovered", App.Instance.Profile.Name);
    }

    // A new device with a pending recovery code holds start-up until the recovery ends, then shows
    // the menu with the recovered profile, or the name prompt when the code was wrong.
    [Fact]
    public void RecoveryPendingAtStartUpEndsOnTheMainMenu()
    {
        Environment.SetEnvironmentVariable("PANGOLIN_SERVER", TempDir());
        Boot();
        NetworkManager network = App.Instance.Network;
        // Forcing a flush and letting three frames run makes this first device finish its server
        // sync, so its account and recovery code can be read from the server.
        network.ForceFlushAllPending();
        Engine.Frames(3);
        Assert.False(network.IsForceFlushPending || network.IsAwaitingResponses);
        Account account = GameServer.GetAccount(App.Instance.Profile.ServerClide);

        void StartWithCode(string code)
        {
            string data = TempDir();
            // A fresh data directory whose preferences hold only a PendingRecoveryCode stands for
            // a new device that was given a code.
            File.WriteAllText(Path.Combine(data, "playerprefs.json"), "{\"PendingRecoveryCode\":\"" + code + "\"}");
            TestGame.Start(data);
            FramesUntil(() => App.Instance.Network != null && App.Instance.Network.AccountRecoveryInProgress);
            // Start-up waits first for recovery to begin and then for the initial sync to finish
            // with recovery over.
            FramesUntil(() => App.Instance.Network.HaveDoneInitialSync && !App.Instance.Network.AccountRecoveryInProgress);
            Engine.Frames(300);
            Assert.True(Find("MainMenu"));
        }
        // Surrounding spaces and lowercase letters are accepted, so the code is trimmed and
        // matched without regard to case.
        StartWithCode(" " + account.RecoveryCode.ToLowerInvariant() + " ");
        Assert.Equal("Pangolin", App.Instance.Profile.Name);
        Assert.Equal(account.ServerClide, App.Instance.Profile.ServerClide);
        Assert.False(Find("NameChange"));
        // A wrong code still ends on the main menu, but with the NameChange prompt shown.
        StartWithCode("NOPE");
        Assert.True(Find("NameChange"));
    }

    // Links as the attribution service delivers them, with the game's ref in af_dp.
    [Fact]
    public void DeepLinksOpenTheShopAtAnItemAndRedeemALootLinkOnce()
    {
        Boot();
        // The af_dp value decodes to open/shop/boost_magnet_pack, and the last segment names the
        // shop item that should appear.
        AttributionSdk.Deliver("https://go.example/c?af_dp=open%2Fshop%2Fboost_magnet_pack");
        FramesUntil(() => Find("ShopMenu/Items/boost_magnet_pack"));
        Assert.True(Find("ShopMenu/Items/boost_magnet_pack").activeInHierarchy);
        Click("ShopMenu/Close");
        FramesUntil(() => !Find("ShopMenu"));

        PlayerResources resources = App.Instance.Profile.Resources;
        int coins = resources.Get(ResourceType.SoftCurrency1);
        AttributionSdk.Deliver("https://go.example/c?af_dp=loot%2Fwelcome");
        // No frames run between delivery and the check, so the loot link's 500 coins are credited
        // at once.
        Assert.Equal(coins + 500, resources.Get(ResourceType.SoftCurrency1));
        AttributionSdk.Deliver("https://go.example/c?af_dp=loot%2Fwelcome");
        // A second delivery of the same link opens a dialog and credits nothing.
        FramesUntil(() => Find("BasicDialog"));
        Assert.Equal("This loot link has already been redeemed.", Get<Text>("BasicDialog/Message").text);
        Assert.Equal(coins + 500, resources.Get(ResourceType.SoftCurrency1));
    }

    static MissionDisplayElement[] Cards() => Find("MissionsDialog/Missions").GetComponentsInChildren<MissionDisplayElement>();

    static void ReopenMissions()
    {
        Click("MissionsDialog/Close");
        FramesUntil(() => !Find("MissionsDialog"));
        Open("Missions");
    }

    [Fact]
    public void MissionsDialogShowsMissionsAndSlotsAndCollectsACompleteOne()
    {
        Boot();
        Open("Missions");
        var profile = App.Instance.Profile;
        var missions = profile.Missions;
        int slots = GameConfigHandler.Instance.GlobalConfig.ActiveMissionCount;
        // Every active mission except the event's active mission has a card, in the same order.
        Assert.Equal(missions.ActiveMissions, Cards().Select(c => c.Mission).Where(m => m != null && m != profile.Events.ActiveMission));

        var mission = missions.ActiveMissions.First(m => m.Template.Stat == StatType.DistanceTravelled && m.Template.Tag == MissionTagType.None);
        // Adding the mission's target distance completes it, and reopening the dialog rebuilds the
        // cards so the collect button shows.
        profile.Stats.Add(StatType.DistanceTravelled, mission.Template.Target);
        ReopenMissions();
        Resource reward = mission.Template.Rewards[0];
        int before = profile.Resources.Get(reward.type);
        GameObject collect = Cards().Single(c => c.Mission == mission).ResolveButton;
        Assert.True(collect.activeInHierarchy);
        // The button's onClick runs directly, so the reward is granted without any frame passing.
        collect.GetComponent<Button>().onClick.Invoke();
        Assert.True(mission.Entry.Resolved);
        Assert.Equal(before + reward.amount, profile.Resources.Get(reward.type));

        ReopenMissions();
        Assert.DoesNotContain(Cards(), c => c.Mission == mission);
        // The empty slots number the configured mission count minus the active missions, and at
        // least one of them is empty after collecting.
        Assert.Equal(slots - missions.ActiveMissionCount, Cards().Count(c => c.Mission == null));
        Assert.Contains(Cards(), c => c.Mission == null);
    }
}
