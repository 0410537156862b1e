/*
 * Logs the player in. After that, one coroutine loops until teardown: it either uploads the newest
 * queued profile JSON or, after a quiet spell, polls the account. Ban and maintenance state is
 * applied from every answer. SendProfile keeps only the latest profile, and ForceFlushAllPending
 * bypasses the send throttle. A pending recovery code kept in PlayerPrefs survives restarts, so an
 * interrupted recovery is replayed right after the next login. Teardown uploads the profile
 * synchronously and ends the loop.
 */
using System;
using System.Collections;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using GameServerStub;
using UnityEngine;
using Logger = com.torvinex.logger.LogMessage;

public enum LoginStartMode
{
    Online,
    DevLogin,
    NewGame,
    ResumeGame
}

// Talks to the game server stand-in; each request takes a frame, as a round trip would.
public class NetworkManager
{
    const string PendingRecoveryKey = "PendingRecoveryCode";
    /// <summary>
    /// Seconds of quiet before the account is polled when no profile is queued.
    /// </summary>
    const float PollInterval = 5f;

    public event Action<bool> OnBanInfo;
    public event Action<string> OnRecoverLogin;

    public bool HaveDoneInitialSync { get; private set; }
    public bool IsForceFlushPending { get; private set; }
    /// <summary>
    /// True while any Request is between its increment and its decrement.
    /// </summary>
    public bool IsAwaitingResponses { get { return requests > 0; } }
    public bool AccountRecoveryInProgress { get; private set; }

    PlayerProfileUtil profileUtil;
    LoginStartMode mode;
    /// <summary>
    /// The newest serialized profile waiting to be uploaded, or null when nothing is queued. Each
    /// SendProfile replaces it, so intermediate profiles are never sent.
    /// </summary>
    string pendingJson;
    int requests;
    bool banned, tornDown;
    /// <summary>
    /// Every Request overwrites this. Until the first one, the elapsed time is effectively
    /// unbounded.
    /// </summary>
    float lastExchange = float.MinValue;

    public void Init(IPangolinCoroutineRunner runner, PlayerProfileUtil profileUtil, LoginStartMode mode)
    {
        this.profileUtil = profileUtil;
        this.mode = mode;
        // A recovery cut short resumes at login; App holds start-up until it ends.
        AccountRecoveryInProgress = PlayerPrefs.HasKey(PendingRecoveryKey);
        runner.StartProfiledCoroutine("NetworkLogin", Login());
    }

    /// <summary>
    /// Counts as in flight for one frame, then stamps lastExchange. Both the send throttle and the
    /// poll interval measure from that stamp.
    /// </summary>
    IEnumerator Request()
    {
        requests++;
        yield return null;
        requests--;
        lastExchange = Time.realtimeSinceStartup;
    }

    IEnumerator Login()
    {
        yield return Request();
        // The disk is read only when nothing has set a profile yet.
        if (profileUtil.Profile == null)
        {
            profileUtil.LoadFromDisk();
        }
        Account account = GameServer.Login(profileUtil.Profile.LocalClide, profileUtil.Profile.ServerClide);
        // Server time is set from the device's own clock, in Unix milliseconds.
        ServerTime.Instance.SetServerTimeMs(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
        // A dev login takes the account's profile as the server keeps it.
        if (mode == LoginStartMode.DevLogin && account.Profile != null)
        {
            profileUtil.SetProfile(PlayerProfileUtil.Deserialize(account.Profile));
        }
        Logger.InfoCh("network", "Logged in as", account.ServerClide);
        // The server's id is written onto the profile, and the profile is marked for saving so the
        // id persists.
        profileUtil.Profile.ServerClide = account.ServerClide;
        profileUtil.NeedsSaving = true;
        // Passing true for atLogin means the ban state is always reported here, even when the
        // player is still banned.
        ApplyAccountState(account, true);
        QueueNewerConfigs();
        // From this point on, Teardown uploads the profile.
        HaveDoneInitialSync = true;
        // Queues the profile for the loop. lastExchange was just stamped, so the profile goes out
        // once sendInterval ms have passed.
        SendProfile(profileUtil.Profile);
        profileUtil.CurrentProfileBus.Fire(new UserProfileReceived());

        // Recovery runs inside this coroutine, so sending and polling wait until it finishes.
        if (AccountRecoveryInProgress)
        {
            yield return RecoverAccount(PlayerPrefs.GetString(PendingRecoveryKey, string.Empty));
        }
        while (!tornDown)
        {
            float since = Time.realtimeSinceStartup - lastExchange;
            // Falls back to 300 ms when no network config is loaded. For example, with 300 and a
            // profile queued 0.2 s after the last exchange, the send waits about 0.1 s more. With
            // nothing queued, the account is polled once 5 s have passed.
            int sendInterval = GameConfigHandler.Instance.Data.NetworkConfig?.ProfileSendNominalInterval ?? 300;
            // Sends the newest profile (at most once per nominal interval, in ms), else polls the account's state.
            if (pendingJson != null ? IsForceFlushPending || since * 1000f >= sendInterval : since >= PollInterval)
            {
                // Both values are captured and pendingJson is cleared before the request frame. A
                // profile queued during that frame therefore stays pending for the next round.
                string json = pendingJson, clide = profileUtil.Profile.ServerClide;
                pendingJson = null;
                yield return Request();
                // A null answer leaves the ban and maintenance state as it was.
                Account state = json != null ? GameServer.SendProfile(clide, json) : GameServer.GetAccount(clide);
                if (state != null)
                {
                    ApplyAccountState(state, false);
                }
            }
            // The force flag stays set only while a profile is still queued, for example one
            // queued during the request.
            IsForceFlushPending &= pendingJson != null;
            yield return null;
        }
    }

    void ApplyAccountState(Account account, bool atLogin)
    {
        // The comparison is made before overwriting, so maintenance handling runs only on a real
        // change.
        bool maintenanceChanged = profileUtil.Profile.IsInMaintenanceMode != account.Maintenance;
        profileUtil.Profile.IsInMaintenanceMode = account.Maintenance;
        // A ban is reported once; not being banned comes with every answer (it closes a ban dialog shown from the ban file).
        if (atLogin || !account.Banned || !banned)
        {
            // For example, banned at login and still banned on a poll gives no event. Banned and
            // then unbanned gives an event with false.
            banned = account.Banned;
            OnBanInfo?.Invoke(banned);
        }
        // On a dev login App checks maintenance itself after the sync; otherwise its start-up check has already run.
        if (maintenanceChanged && !(atLogin && mode == LoginStartMode.DevLogin) && App.Instance != null)
        {
            App.Instance.UpdateMaintenanceMode();
        }
    }

    void QueueNewerConfigs()
    {
        if (App.Instance is App app)
        {
            // The fake version strings are used when App sets them; otherwise the loaded config
            // versions are used. Each offer the server returns is queued on App as a ConfigLoader.
            string game = string.IsNullOrEmpty(app.FakeGameConfigVersionForServer) ? GameConfigHandler.Instance.Data.version : app.FakeGameConfigVersionForServer;
            string lang = string.IsNullOrEmpty(app.FakeLangConfigVersionForServer) ? LangConfigHandler.Instance.Data.version : app.FakeLangConfigVersionForServer;
            foreach (ConfigOffer offer in GameServer.GetNewerConfigs(game, lang))
            {
                app.PendingConfigLoaders.Enqueue(new ConfigLoader(offer.Type, offer.Version, offer.Bytes));
            }
        }
    }

    public void SendProfile(PlayerProfile profile)
    {
        // After Teardown nothing new is queued. A null profile leaves any already queued JSON in
        // place.
        if (!tornDown && profile != null)
        {
            pendingJson = PlayerProfileUtil.Serialize(profile);
        }
    }

    public void ForceFlushAllPending()
    {
        // This only matters while a profile is queued; the loop clears it otherwise.
        IsForceFlushPending = true;
    }

    public void Teardown(PlayerProfileUtil util)
    {
        // The upload is synchronous, without Request, so the last profile goes out even though the
        // loop is about to stop. It is skipped if the initial login sync never happened.
        if (HaveDoneInitialSync && util.Profile != null)
        {
            GameServer.SendProfile(util.Profile.ServerClide, PlayerProfileUtil.Serialize(util.Profile));
        }
        pendingJson = null;
        IsForceFlushPending = false;
        // The loop checks this flag at its next iteration and exits.
        tornDown = true;
    }

    // On success this device becomes the recovered account and takes its profile.
    public IEnumerator RecoverAccount(string code)
    {
        AccountRecoveryInProgress = true;
        // The code is stored before the request, so a restart mid-recovery replays it at the next
        // login, because Init reads this key.
        PlayerPrefs.SetString(PendingRecoveryKey, code);
        yield return Request();
        string clide = GameServer.RecoverAccount(code);
        // If the code lookup fails, clide is null and the current profile is left alone.
        Account account = clide != null ? GameServer.GetAccount(clide) : null;
        if (account != null)
        {
            // An account with no stored profile gets a fresh one.
            profileUtil.SetProfile(account.Profile != null ? PlayerProfileUtil.Deserialize(account.Profile) : PlayerProfile.CreateNew());
            profileUtil.Profile.ServerClide = clide;
            // Drops any queued upload of the replaced profile, which would otherwise be sent under
            // the recovered account's id.
            pendingJson = null;
            ApplyAccountState(account, true);
            profileUtil.CurrentProfileBus.Fire(new UserProfileReceived());
        }
        Logger.InfoCh("network", "Account recovery", clide ?? "failed");
        // The key is cleared on success and on failure alike, so a failed code is not replayed at
        // the next start.
        PlayerPrefs.DeleteKey(PendingRecoveryKey);
        AccountRecoveryInProgress = false;
        // Listeners receive the recovered id, or null on failure.
        OnRecoverLogin?.Invoke(clide);
    }
}
