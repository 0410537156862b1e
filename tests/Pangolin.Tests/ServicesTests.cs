/*
 * Tests NetworkManager login against the file-backed server stub, whose folder is set through
 * PANGOLIN_SERVER. Each test gets a reset engine, a new data folder and a coroutine runner. The
 * test checks that the first login assigns a server id, and that a later login reads the ban and
 * maintenance flags from the stored account.
 */
using System;
using System.IO;
using com.torvinex.servertime;
using GameServerStub;
using UnityEngine;
using Xunit;

public class ServicesTests
{
    readonly PangolinCoroutineRunner runner;

    public ServicesTests()
    {
        Engine.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("PANGOLIN_SERVER", Path.Combine(Application.persistentDataPath, "server"));
        ServerTime.Instance = new BasicServerTime();
        runner = new GameObject("Runner", typeof(PangolinCoroutineRunner)).GetComponent<PangolinCoroutineRunner>();
    }

    /// <summary>
    /// A new PlayerProfileUtil loads the profile saved on disk, so a second call resumes the same
    /// player; three frames let the login run.
    /// </summary>
    NetworkManager Login(out PlayerProfileUtil util, Action<bool> onBan = null)
    {
        util = new PlayerProfileUtil();
        util.LoadFromDisk();
        var network = new NetworkManager();
        network.OnBanInfo += onBan;
        network.Init(runner, util, LoginStartMode.Online);
        Engine.Frames(3);
        return network;
    }

    [Fact]
    public void LoginAssignsServerIdAndReportsBanAndMaintenanceFromServerData()
    {
        bool? banned = null;
        var network = Login(out var util, b => banned = b);
        string serverId = util.Profile.ServerClide;
        Assert.True(network.HaveDoneInitialSync && serverId != null);
        Assert.False(banned | util.Profile.IsInMaintenanceMode);
        // Saving and sending stores the account on the stub, so it can be edited below.
        util.SaveAndSend();

        var accounts = GameServer.Accounts();
        // Only the first stored account is flagged, and the next login must keep the same server
        // id and report both flags.
        accounts[0].Banned = accounts[0].Maintenance = true;
        GameServer.Save(accounts);
        Login(out util, b => banned = b);
        Assert.Equal(serverId, util.Profile.ServerClide);
        Assert.True(banned & util.Profile.IsInMaintenanceMode);
    }
}
