using System.IO;
using System.Linq;
using com.torvinex.pangolin.config;
using GameServerStub;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

public class MenuTests
{
    const string O = "OptionsDialog/";

    static GameObject Find(string path) => Engine.Find("RootUI/DialogLayer/" + path);

    static T Get<T>(string path) => Find(path).GetComponent<T>();

    static void Click(string path) => Get<Button>(path).onClick.Invoke();

    static void Open(string name)
    {
        Click("MainMenu/" + name);
        FramesUntil(() => Find(name + "Dialog"));
        Engine.Frames(60);
    }

    // (Re)starts the app; a new player names themself and closes the news first.
    static void Boot(string dataPath)
    {
        TestGame.Start(dataPath);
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
        string data = Directory.CreateTempSubdirectory().FullName;
        Boot(data);
        Open("Options");
        Get<Slider>(O + "Controls/Sensitivity").value = 2.5f;
        Assert.Equal(0.75f, PlayerPrefKeys.ControlSensitivityValue, 3);
        Click(O + "Tabs/Audio");
        Get<Toggle>(O + "Audio/Music").isOn = false;
        Get<Toggle>(O + "Audio/Sound").isOn = false;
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
        Assert.Equal("Recovery success.", Recover("old12345"));
        Assert.Equal("Sold", App.Instance.Profile.ServerClide);
        Assert.Equal("Recovered", App.Instance.Profile.Name);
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
        Boot(Directory.CreateTempSubdirectory().FullName);
        Open("Missions");
        var profile = App.Instance.Profile;
        var missions = profile.Missions;
        int slots = GameConfigHandler.Instance.GlobalConfig.ActiveMissionCount;
        Assert.Equal(missions.ActiveMissions, Cards().Select(c => c.Mission).Where(m => m != null && m != profile.Events.ActiveMission));

        var mission = missions.ActiveMissions.First(m => m.Template.Stat == StatType.DistanceTravelled && m.Template.Tag == MissionTagType.None);
        profile.Stats.Add(StatType.DistanceTravelled, mission.Template.Target);
        ReopenMissions();
        Resource reward = mission.Template.Rewards[0];
        int before = profile.Resources.Get(reward.type);
        GameObject collect = Cards().Single(c => c.Mission == mission).ResolveButton;
        Assert.True(collect.activeInHierarchy);
        collect.GetComponent<Button>().onClick.Invoke();
        Assert.True(mission.Entry.Resolved);
        Assert.Equal(before + reward.amount, profile.Resources.Get(reward.type));

        ReopenMissions();
        Assert.DoesNotContain(Cards(), c => c.Mission == mission);
        Assert.Equal(slots - missions.ActiveMissionCount, Cards().Count(c => c.Mission == null));
        Assert.Contains(Cards(), c => c.Mission == null);
    }
}
