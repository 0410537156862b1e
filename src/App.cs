/*
 * Runs the game's single long-lived controller. Awake rejects duplicates and keeps the object
 * across scene loads, and the Start coroutine then does startup in order: splash, coroutine
 * runner, the two sequence runners, profile, config checks, server time, ads, analytics, login and
 * network, audio, event listeners, loading transitions, precaching, the main menu, and a set of
 * startup checks. Menu entry and race start are coroutines on the shared CoroutineRunner. Each one
 * covers the screen with a transition, loads the Blank scene, then builds either the menu dialog
 * or a GameRunner. Both sequence runners stay paused from startup until the menu is ready, and
 * they pause again while a race starts. Profile bus listeners set IsGameActive at race start and
 * end, and that flag decides when Update refreshes profile data and when LateUpdate autosaves.
 */
using com.torvinex.notification;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.iap;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.time;
using com.torvinex.pangolin.ui;
using com.torvinex.resources;
using com.torvinex.servertime;
using com.torvinex.unityui;
using com.torvinex.unityui.effects;
using com.torvinex.util;
using com.torvinex.logger.logstash;
using Amazon;
using Amazon.Runtime;
using SAStereoNS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using DateTime = System.DateTime;
using Logger = com.torvinex.logger.LogMessage;

/// <summary>
/// Other code reaches this object through Instance. Instance is set in Start, a frame after Awake,
/// not in Awake itself.
/// </summary>
public class App : MonoBehaviour
{
    public App()
    {
    }

    /// <summary>
    /// Raised during Start right after ProfileUtil is created. Instance is already set by then, so
    /// subscribers can read the new ProfileUtil through it.
    /// </summary>
    public static event Action ProfileUtilInitialized;

    /// <summary>
    /// Runs queued UI steps such as deep-link shop opens and purchase retries. It is activated and
    /// paused in Start, unpaused at the end of GotoMenuTask, and paused again by StartNewGameTask.
    /// </summary>
    public readonly SequenceRunner SequenceRunner = new SequenceRunner();
    /// <summary>
    /// Kept in step with SequenceRunner: it is activated, paused and unpaused at the same points.
    /// </summary>
    public readonly SequenceRunner TutorialSequenceRunner = new SequenceRunner();

    /// <summary>
    /// Filled elsewhere. GotoMainMenu applies the queued loaders in order outside the editor, and
    /// empties the queue in every case.
    /// </summary>
    public readonly Queue<ConfigLoader> PendingConfigLoaders = new Queue<ConfigLoader>();
        
    /// <summary>
    /// Assigned in Start and cleared by Restart, so it is null before the first Start frame and
    /// between a restart and the next Start.
    /// </summary>
    private static App _instance;
    public static App Instance { get { return _instance; } }

    public PlayerProfileUtil ProfileUtil;
    /// <summary>
    /// Null whenever ProfileUtil is null. Dev login replaces ProfileUtil, so this can point at a
    /// different profile after startup.
    /// </summary>
    public PlayerProfile Profile { get { return ProfileUtil != null ? ProfileUtil.Profile : null; } }
    
    public string FakeGameConfigVersionForServer;
    public string FakeLangConfigVersionForServer;
    public RootUI RootUI { get; private set; }
    /// <summary>
    /// Returns false instead of throwing while any link in the chain is missing, so it can be asked
    /// before startup is done.
    /// </summary>
    public static bool HasProfile { get { return Instance != null && Instance.ProfileUtil != null && Instance.Profile != null; } }
    public IPangolinCoroutineRunner CoroutineRunner { get; private set; }
    public Radio RadioManager { get; private set; }
    public Sound Sound { get; private set; }
    public NetworkManager Network { get; private set; }
    public RewardHandler RewardHandler { get; private set; }
    public GameObject RadioView { get; private set; }
    public GameObject ResourcesView { get; private set; }

    public IAds Ads { get; set; }

    /// <summary>
    /// True from GameStartedEvent until GameEndedEvent. While it is set, Update skips profile
    /// refreshes and notification servicing, and LateUpdate skips autosave.
    /// </summary>
    public bool IsGameActive { get; private set; }
    /// <summary>
    /// Set only once the race key is spent and the sequence runners are paused. Cleared after
    /// CreateGame finishes and the transition has faded. Blocks a second StartNewGame during that
    /// window.
    /// </summary>
    public bool IsStartingGame { get; private set; }
    public SAStereo Stereo;
    public GlobalLeaderboardModel GlobalLeaderboard;
    public const int MaxResolutionHeight = 1920;
    /// <summary>
    /// Read from Screen.dpi in CheckResolutionCap, then scaled down by the same factor as the width
    /// when the resolution is capped.
    /// </summary>
    public static float DPI
    {
        get;
        private set;
    }

    /// <summary>
    /// Realtime timestamps in seconds since launch. They feed the appstart and gamestart
    /// performance reports.
    /// </summary>
    private float awakeTime = 0f;
    private float splashStart = 0f;
    private float splashFinish = 0f;
    private float startupTaskFinished = 0f;
    private float startNewGameStarted = 0f;
    private float startNewGameFinished = 0f;

    public RaceSettingOverrides RaceOverrides { get; set; }
    /// <summary>
    /// Passed through StartNewGameTask to GameRunner.CreateGame. When StartNewGame gets none, it
    /// uses the RaceOverrides property instead.
    /// </summary>
    public class RaceSettingOverrides
    {
        public ZoneTemplate ZoneTemplate;
    }

    /// <summary>
    /// A second App that wakes while Instance is set destroys itself, so only the registered copy
    /// keeps running. The survivor is exempt from scene unloads.
    /// </summary>
    protected void Awake()
    {
        if (_instance != null)
        {
            Debug.LogError("You already have an App object!");
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        // Baseline that the wakeup, splash and menu timings are measured against.
        awakeTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Screens 1920 pixels tall or less are left alone. Example: 1440x2560 has aspect 0.5625, so it
    /// becomes 1080x1920, and DPI is multiplied by 1080/1440 = 0.75.
    /// </summary>
    private static void CheckResolutionCap()
    {
        DPI = Screen.dpi;
        // Cap the resolution to 1920px height
        if (Screen.height > MaxResolutionHeight)
        {
            // Save the aspect ratio
            int width = Screen.width;
            int height = Screen.height;
            float aspectRatio = (float) width / height;
            
            // Set res to 1920px height and adjust the width
            int newHeight = MaxResolutionHeight;
            // The DPI factor uses this rounded width, so the scaled DPI matches the pixel width
            // that is actually set.
            int newWidth = Mathf.RoundToInt(MaxResolutionHeight * aspectRatio);
            
            // Get the new scale for DPI scaling
            float dpiScale = (float) newWidth / width;
            
            // Change the res
            Screen.SetResolution(newWidth, newHeight, true);
            // Keeps physical-size calculations consistent after fewer pixels cover the same
            // screen.
            DPI *= dpiScale;
        }
    }

    public SplashDialog SplashScreen { get; private set; }

    /// <summary>
    /// Each step reads state made by earlier ones: the leaderboard before the profile, the profile
    /// before the network, the network's recovery flag before the transitions, and RewardHandler
    /// before the menu. Reordering these steps risks null references.
    /// </summary>
    private IEnumerator Start()
    {
         
        Logger.LogCh("startup", "StartupTask starting");
        yield return null;
        QualitySettings.vSyncCount = 1;
        Application.targetFrameRate = 60;
        // Capture time of splash first shown
        splashStart = Time.realtimeSinceStartup;

        // Get a file path to where we will store our ban data
        bannedFilePath = Application.persistentDataPath + "/extra.info";
        // Instance is public from here on. Anything that ran earlier in this first frame saw null.
        _instance = this;
        // Until we support HD assets, just force cap the resolution to 1920x1080
        CheckResolutionCap();
        // Always in portrait
        Screen.orientation = ScreenOrientation.Portrait;
        LogSetup.Init();

        var rootPrefab = Resources.Load("RootUI") as GameObject;
        var rootGo = Instantiate(rootPrefab);
        // The RootUI component may sit below the prefab root. OnDestroy removes the whole root
        // object, not just this component.
        RootUI = rootGo.GetComponentInChildren<RootUI>();

        // setup splash here so that other asynchronous tasks can be running
        // to the FadeInOut has completed
        SplashScreen = RootUI.AddPrefabToLayer(Resources.Load<SplashDialog>("Transitions/Transition_Splash"), RootUI.OverlayLayer);

        // Waits only for the splash fade-in. The splash then stays up through the rest of startup
        // and is closed by GotoMenuTask, the dev-login path or the account-recovery path.
        while(SplashScreen != null && SplashScreen.TransitionIn.IsPlaying()) {
            yield return null;
        }
        // Capture time of splash first closed
        splashFinish = Time.realtimeSinceStartup;


        if (DeviceSettings.AppsFlyerEnabled)
        {
            // Start up AppsFlyer as early as possible.
            AppsFlyerUtils.Start();
        }
        // Kept across scene loads, so coroutines it runs survive LoadBlank. Restart stops and
        // destroys it explicitly.
        var coroutineGo = new GameObject("CoroutineRunner", typeof(PangolinCoroutineRunner));

        DontDestroyOnLoad(coroutineGo);

        CoroutineRunner = coroutineGo.GetComponent<PangolinCoroutineRunner>();

        // GlobalLeaderboard needs to be created before SetupAllianceRegistry callback,
        // AND before ProfileUtil is initialized so we can setup the listeners onto the
        // proper profile.
        GlobalLeaderboard = new GlobalLeaderboardModel(CoroutineRunner);
        
        // Activated and paused at once, so steps queued during startup wait until GotoMenuTask
        // unpauses them.
        SequenceRunner.Activate(CoroutineRunner);
        SequenceRunner.Pause(true);

        TutorialSequenceRunner.Activate(CoroutineRunner);
        TutorialSequenceRunner.Pause(true);

        ProfileUtil = new PlayerProfileUtil();
        // Invoking an event with no subscribers would throw, hence the null check.
        if (App.ProfileUtilInitialized != null) {
            App.ProfileUtilInitialized();
        }

        // The ProfileUtil can only be instantiated after GlobalLeaderboard is created to setup proper local profile.
        GlobalLeaderboard.SetupProfileUtilListeners();

        // A cached config whose min/max client range rejects this build is deleted before Reload,
        // so Reload cannot pick up the same rejected file.
        GameConfigHandler handler = GameConfigHandler.Instance;
        string gameconfigCachePath = handler.GetCachePath();
        // The compatibility test only runs when a cache file exists on disk.
        if (File.Exists(gameconfigCachePath) && !AppConfig.IsConfigCompatibleWithApp(handler.Data))
        {
            Logger.InfoCh("config", "Deleting cached gameconfig version ", handler.Data.version, " it has client acceptable range min=", handler.Data.minimumClientVersion, " max=", handler.Data.maximumClientVersion);
            handler.DeleteCached();
            handler.Reload();
        }
        LangConfigHandler langHandler = LangConfigHandler.Instance;
        string langconfigCachePath = langHandler.GetCachePath();
        if (File.Exists(langconfigCachePath) && !AppConfig.IsConfigCompatibleWithApp(langHandler.Data))
        {
            Logger.InfoCh("config", "Deleting cached langconfig version ", langHandler.Data.version, " it has client acceptable range min=", langHandler.Data.minimumClientVersion, " max=", langHandler.Data.maximumClientVersion);
            langHandler.DeleteCached();
            langHandler.Reload();
        }
        Logger.InfoCh("config", $@"Running Config Data:
 - GameConfig {handler.Data.version} {handler.Checksum} (baked: {handler.BakedConfig.version})
 - LangConfig {langHandler.Data.version} {langHandler.Checksum} (baked: {langHandler.BakedConfig.version})");

        DeviceSettings.UpdateCulture();
        Logger.LogCh("startup", "Updating SALang.Culture to", SALang.Culture.Name);

        // The clock implementation is chosen once per startup from the feature flag.
        if (FeatureFlags.MonotonicClock)
        {
            ServerTime.Instance = new MonotonicServerTime();
        }
        else
        {
            ServerTime.Instance = new BasicServerTime();
        }
        
        // Written only when no positive value is stored, so it records the first launch, in Unix
        // milliseconds UTC.
        if (DeviceSettings.RegistrationTimestamp <= 0)
        {
            DeviceSettings.RegistrationTimestamp = DateUtils.DateTimeToUnixMs(System.DateTime.UtcNow);
        }

        // Ads is always created, so it is never null. It is initialised only when VideoAds is
        // enabled.
        Ads = CreateVideoAds();

        if (FeatureFlags.VideoAds)
        {
            Ads.Init(CoroutineRunner);
        }

        PlayerAlliance.SetupAllianceRegistry();

        // Called again after login and before each race, so cached preference values are re-read
        // at those points.
        PlayerPrefKeys.RefreshCaches();

        Logger.LogCh("startup", "StartupTask starting analytics");
        
        // Start up the analytics
        Analytics.ApplicationAnalytics = new PangolinApplicationAnalytics();

        // The Firehose analytics logger is added only when device settings enable it. Its stream
        // id, region and schema mapper are fixed here.
        if (DeviceSettings.KinesisFirehoseEnabled)
        {
            string identityPoolId = "us-east-1:00000000-0000-0000-0000-000000000000";

            Analytics.AddLogger<KinesisFirehoseAnalyticsLogger, KinesisFirehoseAnalyticsLoggerSettings>(new KinesisFirehoseAnalyticsLoggerSettings
            {
                AppId = "PangolinProductionEventStream",
                RegionEndpoint = Amazon.RegionEndpoint.USEast1,
                IdentityPoolId = identityPoolId,
                SendEventDispatchTimes = true,
                implementation = KinesisFirehoseAnalyticsLoggerSettings.KinesisImplementation.Records
            }, new PangolinObjectSchemaMapper());
        }

        // Polls every frame until an Amazon.UnityInitializer exists. There is no timeout, so
        // startup waits here until one appears.
        Amazon.UnityInitializer unityInitializer = FindObjectOfType<Amazon.UnityInitializer>();
        while (unityInitializer == null)
        {
            yield return null;
            unityInitializer = FindObjectOfType<Amazon.UnityInitializer>();
        }
        Amazon.AWSConfigs.HttpClient = Amazon.AWSConfigs.HttpClientOption.UnityWebRequest;

        // Online is the default. The DEV_LOGIN key is deleted as soon as it is seen, so DevLogin
        // applies to this launch only.
        LoginStartMode StartMode = LoginStartMode.Online;
        if (PlayerPrefs.HasKey("DEV_LOGIN"))
        {
            Logger.LogCh("startup", "StartupTask starting dev login");
            PlayerPrefs.DeleteKey("DEV_LOGIN");

            // The old profile is loaded and synced only so its pending changes reach the server
            // before the account is swapped.
            ProfileUtil.LoadFromDisk();

            this.Network = new NetworkManager();

            Network.Init(CoroutineRunner, ProfileUtil, StartMode);
            Network.ForceFlushAllPending();
            DateTime startWait = DateTime.UtcNow;
            TimeSpan waitTime = TimeSpan.FromSeconds(5);
            // Stops waiting once flushing is done, no responses are pending and the initial sync
            // has happened, or after 5 seconds. On timeout, unsent changes are abandoned.
            while (this.Network.IsForceFlushPending || this.Network.IsAwaitingResponses || !this.Network.HaveDoneInitialSync)
            {
                if (DateTime.UtcNow - startWait > waitTime)
                {
                    Logger.ErrorCh("startup", 8, "Dev logout network flush took too long, skipping. Recent profile changes may be lost if you log in to a new account now.");
                    break;
                }
                yield return null;
            }

            // Clearing SplashScreen matters: GotoMenuTask shows its own transition only when
            // SplashScreen is null.
            if (this.SplashScreen != null && !this.SplashScreen.IsClosed)
            {
                this.SplashScreen.Close();
                while (this.SplashScreen.TransitionOut.IsPlaying())
                {
                    yield return null;
                }
                this.SplashScreen = null;
            }

            // The replacement ProfileUtil is not loaded from disk. The DevLogin network session
            // fills it, and startup waits for that sync. Listeners added below attach to this new
            // ProfileUtil's bus.
            Network.Teardown(ProfileUtil);
            Network = new NetworkManager();
            
            ProfileUtil = new PlayerProfileUtil();
            
            StartMode = LoginStartMode.DevLogin;
            
            Network.Init(CoroutineRunner, ProfileUtil, StartMode);

            while (!this.Network.HaveDoneInitialSync) yield return null;

        }
        else
        {
            ProfileUtil.LoadFromDisk();
        }

        Input.multiTouchEnabled = false;

        this.Sound = global::Sound.EnsureInitialized();
        PlayerPrefKeys.RefreshCaches();
        
        // iOS and the editor get the SAStereo player, and every other platform gets the Radio
        // prefab. SpawnPersistentUIs uses the same test to pick the matching overlay.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.isEditor)
        {
            Stereo = SAStereo.CreateInstance();
            Stereo.transform.SetParent(transform, false);
        }
        else
        {
            Radio prefab = Resources.Load<Radio>("Radio");
            RadioManager = Instantiate(prefab);
            RadioManager.transform.SetParent(transform, false);
        }
        
        // Callbacks for all script/user initiated actions
        ProfileUtil.CurrentProfileBus.AddListener<GameReadyEvent>(GameReady, this.gameObject);
        ProfileUtil.CurrentProfileBus.AddListener<GameStartedEvent>(GameStarted, this.gameObject);
        ProfileUtil.CurrentProfileBus.AddListener<GameEndedEvent>(GameEnded, this.gameObject);
        
        Analytics.StartSession();
        Analytics.OnLoggedIn(Profile.LocalClide);
        // Removing before adding leaves one TrackConfigChange subscription on the handler even
        // when Start runs again after Restart.
        handler.ConfigChanged -= PangolinAnalytics.TrackConfigChange;
        handler.ConfigChanged += PangolinAnalytics.TrackConfigChange;
        PangolinAnalytics.TrackSessionStart();

        // Only the normal path reaches this block. The dev-login path already has a synced
        // NetworkManager. OnBanInfo is subscribed only here.
        if(Network == null)
        {
            Logger.LogCh("startup", "StartupTask starting network");
            this.Network = new NetworkManager();
            Network.OnBanInfo += OnBanInfo;
            Network.Init(CoroutineRunner, ProfileUtil, StartMode);
        }

        // With random loading screens enabled and configured, each configured prefab is
        // registered. Otherwise the old wipe becomes the single default transition.
        if (FeatureFlags.RandomLoadingScreens && handler.GlobalConfig.LoadingScreenConfig != null)
        {
            foreach (LoadingScreenTemplate loadingScreenTemplate in handler.GlobalConfig.LoadingScreenConfig.LoadingScreens)
            {
                var loadingScreenGO = Resources.Load<GameObject>(loadingScreenTemplate.prefab);
                this.RootUI.RegisterRandomTransition(loadingScreenGO.GetComponent<SAUITransition>());
            }
        }
        else
        {
            // No transitions with defined transitions; register the old/default one.
            var oldLoadingScreenGO = Resources.Load<GameObject>("Transitions/WipeTransition_old");
            this.RootUI.Transitions.RegisterDefaultTransition(oldLoadingScreenGO.GetComponent<SAUITransition>());
        }

        // The recovery transition is registered under this name only while recovery is running,
        // and is shown later by the same name.
        string recoveryTransition = "accountrecover";
        if(this.Network.AccountRecoveryInProgress)
        {
            var recoveryLoadingScreenGO = Resources.Load<GameObject>("Transitions/WipeTransition_accountrecover");
            this.RootUI.Transitions.RegisterTransitionType(recoveryLoadingScreenGO.GetComponent<SAUITransition>(), recoveryTransition);
        }

        // Holds the recovery transition lock, if one is taken, until startup releases it near the
        // end.
        SAUITransitionLock transition = null;

        this.RewardHandler = new RewardHandler();
        this.RewardHandler.Init(this);

        // Does nothing unless the precaching preference is set.
        PrecacheCommonResources();
        Logger.LogCh("startup", "StartupTask start mode = ", StartMode);
        // figure out where we should go to
        switch (StartMode)
        {
            case LoginStartMode.NewGame:
            case LoginStartMode.ResumeGame:
                break; // unhandled.
            case LoginStartMode.Online:
            case LoginStartMode.DevLogin:
                GotoMainMenu();
                break;
        }
        // GotoMainMenu only starts a coroutine, so these checks run in the same frame, before the
        // menu has loaded.
        CheckForDeviceSupport();
        CheckForBanned();
        UpdateMaintenanceMode();
        CheckOnboardingFlow();
        Profile.Stats.RegisterLoginTime(DateTime.Now);
        Profile.Subscriptions.TryClaimAnyReward();
        
        PangolinIAP.Initialise();
        
        SetupDeepLinkCallbacks();

        yield return null;
       
        // Counted once per Start, two frames after the checks above.
        Profile.Stats.Add(StatType.Sessions, 1);
        
        yield return null;
        
        Logger.LogCh("startup", "StartupTask finished");
        
        // Both listeners have a null owner and run after every race: one registers notifications,
        // the other rebuilds the schedule in a coroutine on this App.
        ProfileUtil.CurrentProfileBus.AddListener<GameEndedEvent>(m =>
        {
            Notifications.Register();
        }, null);
        ProfileUtil.CurrentProfileBus.AddListener<GameEndedEvent>(m =>
        {
            PangolinCoroutineExtensions.StartProfiledCoroutine(this, "RescheduleNotifications", PangolinNotifications.RescheduleAll());
        }, null);
            
        // External promoted purchases need a server client id. This listener retries them whenever
        // a user profile arrives.
        ProfileUtil.CurrentProfileBus.AddListener<UserProfileReceived>(TriggerExternalPUrchaseOnProfileReceived, null);
        
        // During recovery the splash is swapped for the recovery transition. It stays up until
        // recovery ends and the lock is released below.
        if (this.Network.AccountRecoveryInProgress) {
            Logger.LogCh("startup", "Account recovery in progress, holding at loading screen");
            if (this.SplashScreen != null && !this.SplashScreen.IsClosed)
            {
                this.SplashScreen.Close();
                while (this.SplashScreen.TransitionOut.IsPlaying())
                {
                    yield return null;
                }
                this.SplashScreen = null;
            }
            transition = this.RootUI.Transitions.Show(recoveryTransition);
        }
        // Returns at once when no recovery is running.
        while (this.Network.AccountRecoveryInProgress) {
            yield return null;
        }

        NewsDialog.Check();
        // Same remove-then-add pattern as TrackConfigChange, so a restart does not leave a second
        // NewsDialog.Check subscription.
        GameConfigHandler.Instance.ConfigChanged -= NewsDialog.Check;
        GameConfigHandler.Instance.ConfigChanged += NewsDialog.Check;

        if (transition != null) {
            transition.Release();
            yield return transition.WaitForFadeOut();
        }

        startupTaskFinished = Time.realtimeSinceStartup;

        // startup_to_menu is time since launch, and awake_to_menu is time since Awake. Example:
        // Awake at 0.4 s and finish at 6.4 s gives 6.0 and 6.4. The finish point is the end of
        // Start, which runs alongside GotoMenuTask.
        LogSetup.SendPerformanceData("appstart", new Dictionary<string, object>{
            {"wakeup_time",         awakeTime},
            {"wakeup_to_splash",    splashStart - awakeTime},
            {"splash_duration",     splashFinish - splashStart},
            {"awake_to_menu",       startupTaskFinished - awakeTime},
            {"startup_to_menu",     startupTaskFinished},
        });

        // When the server client id is still empty here, the UserProfileReceived listener retries
        // later.
        if (FeatureFlags.ExternalPromotedIAP && !string.IsNullOrEmpty(Instance.Profile.ServerClide))
        {
            PangolinIAP.TriggerExternalPurchasesIfNecessary();
        }
    }

    IAds CreateVideoAds()
    {
        return new AddImplementation_UnityAds ();
    }

    private void TriggerExternalPUrchaseOnProfileReceived(UserProfileReceived evt)
    {
        if(FeatureFlags.ExternalPromotedIAP && !string.IsNullOrEmpty(Instance.Profile.ServerClide))
        {
            PangolinIAP.TriggerExternalPurchasesIfNecessary();
        }
    }

    /// <summary>
    /// Compares the device model with each configured model, ignoring case. On the first match it
    /// queues one dialog with an OK button and stops looking. An empty or missing list does
    /// nothing.
    /// </summary>
    private void CheckForDeviceSupport()
    {
        if(GameConfigHandler.Instance.Data.SystemConfig != null &&
           GameConfigHandler.Instance.Data.SystemConfig.UnsupportedDeviceModels != null &&
           GameConfigHandler.Instance.Data.SystemConfig.UnsupportedDeviceModels.Length > 0)
        {
            foreach (string model in GameConfigHandler.Instance.Data.SystemConfig.UnsupportedDeviceModels)
            {
                if (string.Equals(SystemInfo.deviceModel, model, StringComparison.InvariantCultureIgnoreCase))
                {
                    BasicDialog.AppendSequence(Lang.Tran("device-unsupported",
                                                                "Sorry - Fastlane does not support your device model."),
                                                true,
                                                new BasicDialog.Button[]
                                                {
                                                    new BasicDialog.Button
                                                    {
                                                        Text = Lang.Tran("CallToAction_OK", "OK"),
                                                        IsClose = true
                                                    },
                                                });

                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// Milliseconds of the last load per path. A path loaded twice keeps only its later timing.
    /// </summary>
    private Dictionary<string, float> PrecacheDurations = new Dictionary<string, float>();
    /// <summary>
    /// Times one ResourceCache.Load call and records it under the path.
    /// </summary>
    private void Precache<T>(string path) where T : UnityEngine.Object
    {
        var s = DateTime.UtcNow;
        ResourceCache.Load<T>(path);
        var d = DateTime.UtcNow - s;

        PrecacheDurations[path] = (float) d.TotalMilliseconds;
    }

    /// <summary>
    /// Loads every sprite, texture and dialog path from the global config, then every vehicle and
    /// weapon asset, logging the time each group took.
    /// </summary>
    private void PrecacheCommonResources()
    {

        if(PlayerPrefKeys.PrecachingValueCached == false)
        {
            return;
        }

        var gameConfig = GameConfigHandler.Instance;
        const string poolTag = "Pooling";
        
        Logger.LogCh(poolTag, "PrecacheCommonResources START");

        var start = DateTime.UtcNow;
        foreach (var path in gameConfig.GlobalConfig.PreCacheSprites)
        {
            Precache<Sprite>(path);    
        }

        var diff = DateTime.UtcNow - start;
        Logger.LogCh(poolTag, "PreCacheSprites took ", diff.TotalMilliseconds, "ms");
        
        start = DateTime.UtcNow;
        foreach (var path in gameConfig.GlobalConfig.PreCacheTextures)
        {
            Precache<Texture2D>(path);    
        }

        diff = DateTime.UtcNow - start;
        Logger.LogCh(poolTag, "PreCacheTextures took ", diff.TotalMilliseconds, "ms");
        
        start = DateTime.UtcNow;
        foreach (var path in gameConfig.GlobalConfig.PreCacheDialogs)
        {
            Precache<BaseDialog>(path);    
        }

        diff = DateTime.UtcNow - start;
        Logger.LogCh(poolTag, "PreCacheDialogs took ", diff.TotalMilliseconds, "ms");
        
        start = DateTime.UtcNow;
        foreach (var vehicle in gameConfig.Data.PlayerVehicleDatabase)
        {
            Precache<VehicleView>(vehicle.prefab);
            // The same prefab path is loaded a second time as a different component type.
            Precache<SpriteRenderer>(vehicle.prefab);
            Precache<ArmorView>(vehicle.armorPrefab);
            Precache<Texture2D>(vehicle.specular);
            // Each livery adds two texture loads, its mask and its icon.
            foreach (var livery in vehicle.liveries)
            {
                Precache<Texture2D>(livery.mask);
                Precache<Texture2D>(livery.icon);
            }
        }

        diff = DateTime.UtcNow - start;
        Logger.LogCh(poolTag, "PlayerVehicleDatabase took", diff.TotalMilliseconds, "ms");

        start = DateTime.UtcNow;
        foreach (var weapon in gameConfig.Data.WeaponDatabase)
        {
            Precache<SpriteRenderer>(weapon.prefab);
            // A weapon without Colors loads only its prefab.
            if (weapon.Colors != null)
            {
                Precache<Texture2D>(weapon.Colors.Livery);
                Precache<Texture2D>(weapon.Colors.Specular);
            }
        }

        diff = DateTime.UtcNow - start;
        Logger.LogCh(poolTag, "WeaponDatabase took", diff.TotalMilliseconds, "ms");

        Logger.LogCh(poolTag, "PrecacheCommonResources END");


    }

    /// <summary>
    /// Links that arrived before this point are replayed in order and the stored list is cleared,
    /// so they are not replayed again. Later links go straight to the handler.
    /// </summary>
    void SetupDeepLinkCallbacks()
    {
        //handle deeplinks cached while app was not running
        string[] refs = AppsFlyerUtils.DeepLinkAttributionReferences.ToArray();
        for(int i = 0; i < refs.Length; ++i)
        {
            OnDeepLinkAttributionRecieved(refs[i]);
        }
        AppsFlyerUtils.DeepLinkAttributionReferences.Clear();

        AppsFlyerUtils.OnDeepLinkAttributionRecieved = OnDeepLinkAttributionRecieved;
    }

    /// <summary>
    /// Unescapes and parses the link. For a link not on the app's own scheme, the af_dp query value
    /// takes its place. With a profile, the app scheme prefix is stripped, navigation paths are
    /// tried first, and anything else is treated as a reward code.
    /// </summary>
    void OnDeepLinkAttributionRecieved(string link)
    {
        Logger.InfoCh("DeepLinking", "OnDeepLinkAttributionRecieved", link);

        if (String.IsNullOrEmpty(link))
        {
            Logger.ErrorCh("DeepLinking", 31, "[NULL DEEP LINK]");
            return;
        }

        link = System.Uri.UnescapeDataString(link);

        System.Uri url = null;
        try {
            url = new System.Uri(link);
        }
        catch(Exception e) {
            // A link that fails URI parsing is logged, with the exception hash as the code, and
            // dropped.
            Logger.ErrorCh("DeepLinking", e.GetHashCode(), "[ERROR PARSING LINK]", link, e.Message);
            return;
        }

        string refId = link;
        //intervene with Kochava links to fastlane app to extract appsflyer parameter
        if (url.Scheme != "fastlane")
        {
            Dictionary<string, string> parameters = url.ParseQueryString();
            //parse ref param to check if marketing deep link
            if (!parameters.TryGetValue("af_dp", out refId))
            {
                Logger.ErrorCh("DeepLinking", 31, "Could not find parameter ", "af_dp", " in link: ", link);
                return;
            }
        }
        
        if (Profile != null)
        {
            // Example: a link on the app scheme whose path is open/shop/item1 becomes
            // open/shop/item1 here.
            refId = refId.Replace("fastlane://", string.Empty);
            if (TryHandleDeepLink(refId))
            {
                PangolinAnalytics.TrackDeeplinkHandled(refId);
            }
            else
            {

                // Reward codes are awarded for real. Each invalid-code result shows one dialog and
                // an already-redeemed result shows another. Only success is tracked and stored as
                // the profile's deeplink ref.
                PlayerProfile.AwardDeepLinkRewardResult result = Profile.AwardDeepLinkReward(refId, OpTypes.Real);

                switch(result)
                {
                    case PlayerProfile.AwardDeepLinkRewardResult.Failed_InvalidRefID:
                    case PlayerProfile.AwardDeepLinkRewardResult.Failed_InvalidDeepLink:
                    case PlayerProfile.AwardDeepLinkRewardResult.Failed_InvalidDeepLinkReward:
                        BasicDialog.AppendSequence(Lang.Tran("deeplink-invalid", "This loot link is not valid."), 
                                                    true, 
                                                    new BasicDialog.Button[]{});
                        break;
                    case PlayerProfile.AwardDeepLinkRewardResult.Failed_DeepLinkAlreadyAwarded:
                        BasicDialog.AppendSequence(Lang.Tran("deeplink-redeemed", "This loot link has already been redeemed."), 
                                                    true, 
                                                    new BasicDialog.Button[]{});
                        break;
                    case PlayerProfile.AwardDeepLinkRewardResult.Success:
                        PangolinAnalytics.TrackDeeplinkRedeem(refId);
                        break;
                    default:
                        break;
                }

                if (result != PlayerProfile.AwardDeepLinkRewardResult.Success)
                {
                    Logger.ErrorCh("DeepLinking", 31, "Attempted to redeem deeplink ref ", refId, " with result: ", result.ToString("G"));
                }
                else
                {
                    Logger.LogCh("DeepLinking", "Successfully redeemed deeplink ref ", refId, " with result: ", result.ToString("G"));
                    Profile.SetDeeplinkRef(refId);
                }
            }
        }
        else
        {
            Logger.ErrorCh("DeepLinking", 31, "Profile was null.");
        }
    }

    /// <summary>
    /// Only open/shop with an optional item id is recognised, ignoring case. Example:
    /// Open/Shop/gems_1 queues the shop scrolled to gems_1, open/shop queues it with no item, and
    /// open alone returns false.
    /// </summary>
    bool TryHandleDeepLink(string refId)
    {
        bool found = false;
        string[] parts = refId.Split('/');
        if (parts.Length > 1)
        {
            if (String.Equals(parts[0], "open", StringComparison.OrdinalIgnoreCase))
            {
                if (String.Equals(parts[1], "shop", StringComparison.OrdinalIgnoreCase))
                {
                    ShopItemTemplate item = null;
                    if (parts.Length > 2)
                    {
                        item = GameConfigHandler.Instance.Data.GetShopItemById(parts[2]);
                    }
                    // A null item (no id, or a lookup that gave null) still opens the shop, just
                    // without scrolling.
                    Instance.SequenceRunner.QueueAppend<ShopItemTemplate>(OpenShopWithItem, item);
                    found = true;
                }
            }
        }
        return found;
    }

    /// <summary>
    /// OpenShopMenu returns null when the shop is already the active UI state, and then nothing is
    /// scrolled.
    /// </summary>
    IEnumerator OpenShopWithItem(ShopItemTemplate shopItem)
    {
        ShopMenu menu = OpenShopMenu("deeplink");
        if(menu != null && menu.ItemList && shopItem != null)
        {
            menu.ItemList.SetInitialScrollToItem(shopItem);
        }
        yield break;
    }

    /// <summary>
    /// Ban state lasts across launches only as the existence of this file. OnBanInfo creates or
    /// deletes it.
    /// </summary>
    private void CheckForBanned()
    {
        if(System.IO.File.Exists(bannedFilePath))
        {
            SetBannedDialog(true);
        }
    }

    /// <summary>
    /// Showing queues the account-suspended dialog under the sequence name "banned". Hiding closes
    /// the current dialog only when it is a ConfirmDialog with that name.
    /// </summary>
    private void SetBannedDialog(bool show)
    {
        string sequence = "banned";
        if (show)
        {
            var parameters = new ConfirmDialog.Parameters(string.Empty, string.Empty, null, null,
                                                          "UIPrefabs/AccountSuspendedDialog", sequence);

            ConfirmDialog.AppendSequence(parameters);
        }
        else
        {
            var dialog = Instance.RootUI.Dialogs.CurrentDialog as ConfirmDialog;
            if (dialog != null && dialog.DebugName == sequence)
            {
                dialog.Close();
            }
        }
    }

    /// <summary>
    /// The dialog is shown or hidden first, then the file is written or deleted so the next launch
    /// matches.
    /// </summary>
    private void OnBanInfo(bool isBanned)
    {
        if (isBanned)
        {
            SetBannedDialog(true);
            System.IO.File.WriteAllText(bannedFilePath, "banned");
        }
        else
        {
            SetBannedDialog(false);
            System.IO.File.Delete(bannedFilePath);
        }
    }

    /// <summary>
    /// Set by the dialogShown callback once the maintenance dialog appears. Used to close it when
    /// maintenance ends.
    /// </summary>
    public BasicDialog ActiveMaintenanceModeDialog { get; private set; }

    /// <summary>
    /// Starts each onboarding flow not yet completed whose conditions all pass. It runs at startup
    /// and after every menu load. StartOnboardingFlow skips flows already started by this App.
    /// </summary>
    private void CheckOnboardingFlow()
    {
        if (GameConfigHandler.Instance == null)
        {
            return;
        }

        if (Profile == null)
        {
            return;
        }

        IList<OnboardingFlowTemplate> flows = GameConfigHandler.Instance.Data.GlobalConfig.onboardingFlows;
        // Null entries in the config list are skipped.
        foreach (OnboardingFlowTemplate flow in flows)
        {
            if (flow == null)
            {
                continue;
            }

            if (!Profile.CompletedOnboardingFlows.Contains(flow.id) &&
                 Profile.Stats.CheckConditions(flow.conditions, PlayerStats.TestTypes.And)
                )
            {
                StartOnboardingFlow(flow);
            }
        }
    }

    private readonly List<OnboardingFlowTemplate> ActiveOnboardingFlows = new List<OnboardingFlowTemplate>();

    /// <summary>
    /// Fires one TutorialPhaseEvent per phase, in order, within this call. Example: with three
    /// phases where only the first is a checkpoint, Save is true, false, true. Flows are never
    /// removed from the active list, so each starts at most once per App.
    /// </summary>
    public void StartOnboardingFlow(OnboardingFlowTemplate onboardingFlow)
    {
        if (this.ActiveOnboardingFlows.Contains(onboardingFlow))
        {
            return;
        }
        
        this.ActiveOnboardingFlows.Add(onboardingFlow);

        for (var i = 0; i < onboardingFlow.tutorialPhases.Length; i++)
        {
            TutorialPhaseTemplate tutorialPhase = onboardingFlow.tutorialPhases[i];
            bool isLast = i == onboardingFlow.tutorialPhases.Length - 1;
            
            // Save tutorial phase on either last template or on checkpoints.
            bool shouldSave = isLast || tutorialPhase.IsCheckpoint;

            this.ProfileUtil.CurrentProfileBus.Fire(new TutorialPhaseEvent
            {
                OnboardingFlowTemplate = onboardingFlow,
                TutorialPhaseTemplate = tutorialPhase,
                Save = shouldSave,
            });
        }
    }

    void OnDisable()
    {
        Logger.Info("App disabled");
    }

    protected void OnDestroy()
    {
        if (RootUI)
        {
            // Since this is destroyed after scene change, we must use Immediate;
            // otherwise, we can have an enormous buildup of RootUIs causing severe
            // performance issues out of nowhere.
            DestroyImmediate(RootUI.transform.root.gameObject);
        }

        // The leaderboard is disposed and dropped so nothing uses it after this object is gone.
        if (GlobalLeaderboard != null)
        {
            GlobalLeaderboard.Dispose();
            GlobalLeaderboard = null;
        }
    }

    /// <summary>
    /// Profile refreshes run only outside a race. Notifications are serviced only while the main
    /// menu is the current dialog and no race is active or starting. The Logstash logger is
    /// serviced every frame.
    /// </summary>
    protected void Update()
    {
        if (this.ProfileUtil != null && this.Profile != null && !this.IsGameActive)
        {
            // Do periodic profile updates here
            if (this.Profile.Resources != null)
            {
                this.Profile.Resources.CheckForKeyRefresh();
            }
            
            if (this.Profile.Missions != null)
            {
                this.Profile.Missions.CheckForJobRefresh();
            }

            if (this.Profile.Shop != null)
            {
                this.Profile.Shop.CheckShopUpdate();
            }
        }

        if (this.RootUI != null && !this.IsGameActive && !this.IsStartingGame && this.RootUI.Dialogs.CurrentDialog is MainMenu)
        {
            PangolinNotifications.Service();
        }

        if (LogstashLogger.Instance != null)
        {
            LogstashLogger.Instance.Service();
        }
    }

    void OnApplicationPause(bool paused)
    {
        Logger.InfoCh("startup", "OnApplicationPause", paused);

        // Before a profile exists, pause and resume are only logged.
        if (this.ProfileUtil == null || this.Profile == null)
        {
            return;
        }
	
        if (paused)
        {
            //stop analytics session
            Analytics.EndSession();
        }
        else
        {
            // Each resume starts a new analytics session and retries external purchases when that
            // flag is on.
            Analytics.StartSession();
            if(FeatureFlags.ExternalPromotedIAP)
            {
                PangolinIAP.TriggerExternalPurchasesIfNecessary();
            }
        }
    }

    void OnApplicationQuit()
    {
        Analytics.EndSession();
    }

    public bool DidAppVersionChange()
    {
        // this is here to workaround new migration path stuff that 
        // may or may not count...
        return false;
    }

    /// <summary>
    /// Clears scene-scoped cache entries and switches to the Blank scene, then unloads unused
    /// assets and runs a GC. This frees the previous scene before the next menu or race is built.
    /// Objects kept across loads, such as this App and the coroutine runner, survive.
    /// </summary>
    private void LoadBlank()
    {
        ResourceCache.Clear(ResourceCache.Scope.Scene);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Blank");
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    
    /// <summary>
    /// The runner is stopped and destroyed first, so no menu or race coroutine continues. Clearing
    /// _instance lets the App in the Startup scene pass its Awake check.
    /// </summary>
    public void Restart()
    {
        Logger.InfoCh("startup", "Restart");
        CoroutineRunner.StopAllCoroutines();
        DestroyImmediate(CoroutineRunner.gameObject);
		DestroyImmediate(gameObject);
        _instance = null;
        SceneManager.LoadScene("Startup");
    }

    /// <summary>
    /// Config loaders are applied only here, between screens, so config does not change under an
    /// open menu or a running race.
    /// </summary>
    public void GotoMainMenu()
    {
        if (PendingConfigLoaders != null)
        {
            if (!UnityEngine.Application.isEditor)
            {//when running in editor we expect to be downloading a config and we don't want to pull it out from under ourselves
                Logger.InfoCh("config", "Applying ", PendingConfigLoaders.Count, " ConfigLoaders");
                while (PendingConfigLoaders.Count > 0)
                {
                    ConfigLoader loader = PendingConfigLoaders.Dequeue();
                    if (loader != null)
                    {
                        Logger.InfoCh("config", string.Format(
                            " - Applying {0} version={1} variant={2}",
                            loader.ServerInfo.type,
                            loader.ServerInfo.version,
                            loader.ServerInfo.variant));
                        loader.Apply();
                    }
                }
            }
            PendingConfigLoaders.Clear();
        }

        // Returns right after starting the coroutine, so the menu appears over later frames.
        CoroutineRunner.StartProfiledCoroutine("GoToMenu", GotoMenuTask("UIPrefabs/MainMenu"));
    }

    /// <summary>
    /// Guarded by IsStartingGame, which the task sets only after a key is spent. GameStartingEvent
    /// fires before that spend, even when the start then stops for lack of fuel.
    /// </summary>
    public void StartNewGame(RaceSettingOverrides raceSettingOverride = null)
    {
        if (!IsStartingGame)
        {
            if (raceSettingOverride == null)
            {
                raceSettingOverride = RaceOverrides;
            }

            startNewGameStarted = Time.realtimeSinceStartup;
            
            this.Profile.EventBus.Fire<GameStartingEvent>(default(GameStartingEvent));
            CoroutineRunner.StartProfiledCoroutine("StartNewGame", StartNewGameTask(raceSettingOverride));
        }
    }
    
    /// <summary>
    /// While the splash is up it covers the scene change, so no transition is shown. After
    /// LoadBlank the menu is built, the transition is released, and video prompts and profile
    /// checks run. Only after the menu stops transitioning do onboarding, the persistent overlays
    /// and the sequence runners start.
    /// </summary>
    private IEnumerator GotoMenuTask(string prefab)
    {
        SAUITransitionLock transition = null;

        if (this.SplashScreen == null)
        {
            transition = this.RootUI.ShowRandomTransition();
            while (transition != null && transition.FadingIn)
            {
                yield return null;
            }
        }

        LoadBlank();

        if (Profile != null)
        {
            Profile.Events.CheckEvents();
        }
        
        yield return null;
        var menu = RootUI.AddDialogPrefab<BaseDialog>(Resources.Load<BaseDialog>(prefab));
        
        // Refresh daily missions on game end for now (short term so we can update timed rewards/missions)
        this.Profile.Missions.RefreshDailyMissions(true, true, 0, MissionCategoryType.Daily);
        
        if (transition != null)
        {
            transition.Release();
        }
        yield return null;
        yield return null;

        CheckMenuVideoPrompts();

        // Waits for the whole profile check, including any name-change dialog, before anything
        // below runs.
        yield return CoroutineRunner.StartProfiledCoroutine("VerifyPlayerProfile", VerifyPlayerProfile());

        while (menu.IsTransitioning)
        {
            yield return null;
        }

        // The main menu can open up additional dialogs on load
        // Tutorials work on the sequence runner, not the tutorial sequence runner,
        // which is used for new game and onboarding
        CheckOnboardingFlow();

        SpawnPersistentUIs();
        
        this.SequenceRunner.Pause(false);
        this.TutorialSequenceRunner.Pause(false);

        if (this.SplashScreen != null && !this.SplashScreen.IsClosed)
        {
            this.SplashScreen.Close();
            while (this.SplashScreen.TransitionOut.IsPlaying())
            {
                yield return null;
            }
            this.SplashScreen = null;
        }
    }

    /// <summary>
    /// Each overlay is created once and reused. They are reactivated here because StartNewGameTask
    /// hides both for the race.
    /// </summary>
    private void SpawnPersistentUIs()
    {
        Logger.LogCh("startup", "StartupTask loading persistent UIs");

        if (RadioView == null) 
        {
            bool useStereo = Application.platform == RuntimePlatform.IPhonePlayer || Application.isEditor;
            RadioView = RootUI.AddPrefabToLayer(Resources.Load<GameObject>(useStereo ? "UIPrefabs/StereoUI" : "UIPrefabs/RadioMenu"), RootUI.OverlayLayer);
        }
        
        if (ResourcesView == null) 
        {
            ResourcesView = RootUI.AddPrefabToLayer(Resources.Load<GameObject>("UIPrefabs/ResourcesMenu"), RootUI.OverlayLayer);
        }
        
        // ensure views are active
        RadioView.SetActive(true);
        ResourcesView.SetActive(true);
    }
    
    private void CheckMenuVideoPrompts()
    {
        Profile.Videos.CheckAllEventDurations();
        Profile.Videos.TriggerVideoEvent(VideoEventType.OnMainMenu);
    }

    /// <summary>
    /// When the profile has an empty name, waits until the NameChange dialog closes.
    /// </summary>
    IEnumerator VerifyPlayerProfile()
    {
        yield return null;

        Profile.PostLoadProfileChecks();

        yield return null;

        if (string.IsNullOrEmpty(App.Instance.Profile.Name))
        {
            BaseDialog nameChangeDialog = App.Instance.RootUI.AddDialogPrefab<BaseDialog>(Resources.Load<BaseDialog>("UIPrefabs/NameChange"));
            while (!nameChangeDialog.IsClosed)
            {
                yield return null;
            }
        }
    }
    

    
    public static void DebugLog(string msg)
    {
        Debug.Log($"Frame {Time.frameCount} at {Time.time}: {msg}");
    }

    /// <summary>
    /// Returns null when the shop is already the active state, so callers must check before using
    /// the result.
    /// </summary>
    public ShopMenu OpenShopMenu(string purchaseSource)
    {
        ShopMenu dialog = null;
        if (Instance.RootUI.ActiveUIState != UIStates.Shop) {
            dialog = RootUI.AddDialogPrefab<ShopMenu> (Resources.Load<ShopMenu> ("UIPrefabs/ShopMenu"));
            dialog.SetTrafficSource (purchaseSource);
        }
        return dialog;
    }

    /// <summary>
    /// Wraps StartNewGame as a sequence step, so a start retried after a purchase runs through
    /// SequenceRunner.
    /// </summary>
    IEnumerator StartNewGameDelayed(RaceSettingOverrides raceSettingOverride=null)
    {
        StartNewGame (raceSettingOverride);
        yield break;
    }

    /// <summary>
    /// Active buffs are captured before anything is spent. With no key left, it either offers to
    /// buy one SoftCurrency2 and re-queues the start on success, or shows the out-of-fuel dialog
    /// with a shop button. Either way it stops there.
    /// </summary>
    private IEnumerator StartNewGameTask(RaceSettingOverrides raceSettingOverride = null)
    {
        PlayerBuffTemplate[] activeTags = Profile.Buffs.GetActiveBuffs();

        Resource raceCost = new Resource();
        raceCost.type = ResourceType.SoftCurrency2;
        raceCost.amount = 1;
        if (!Profile.Resources.SpendKey())
        {
            if(InsufficentFundsDialog.CanPromptPurchase(raceCost))
            {
                InsufficentFundsDialog.DoPromptPurchase(raceCost, 
                    onSuccessCallback: () =>
                    {
                    SequenceRunner.QueueAppend(() => StartNewGameDelayed(raceSettingOverride));
                    },
                    onFailureCallback: () =>
                    {
                    
                    });
            }
            else
            {
                BasicDialog.AppendSequence(Lang.Tran("nofueldialog-message", "You've run out of fuel dude! You need to wait a while until you're topped up or go to the shop. I'm sure Amanda can help you out!"),
                        true,
                        new BasicDialog.Button[]{
                            new BasicDialog.Button(){
                                Text=Lang.Tran("nofueldialog-buttontext", "REFUEL"),
                                IsClose=true,
                                Action=()=>OpenShopMenu("no_fuel_dialog"),
                            }
                        }
                    );
            }
            yield break;
        }

        yield return null;
        // Both runners are paused so no queued step opens a dialog during the scene swap.
        SequenceRunner.Pause(true);
        TutorialSequenceRunner.Pause(true);

        IsStartingGame = true;

        // The transition lock is held through LoadBlank and CreateGame, so the swap stays covered.
        SAUITransitionLock transition = RootUI.ShowRandomTransition();
        while (transition.FadingIn)
        {
            yield return null;
        }

        yield return null;

        LoadBlank();
        yield return null;

        GameObject GameRunnerGO = new GameObject("GameRunner", typeof(GameRunner));
        GameRunner runner = GameRunnerGO.GetComponent<GameRunner>();

        PlayerPrefKeys.RefreshCaches();

        // Waits for CreateGame only. RunGame is started separately and not awaited, so this task
        // ends while the race runs.
        yield return CoroutineRunner.StartProfiledCoroutine("CreateGame", runner.CreateGame (Profile, CoroutineRunner, activeTags, raceSettingOverride));

        transition.Release();

        while (transition.FadedIn)
        {
            yield return null;
        }

        yield return null;
        
        IsStartingGame = false;

        // Assumes the overlays already exist from an earlier menu load.
        RadioView.gameObject.SetActive(false);
        ResourcesView.gameObject.SetActive(false);

        CoroutineRunner.StartProfiledCoroutine("RunGame", runner.RunGame());
    }


    private string bannedFilePath;

    
    /// <summary>
    /// Queues the maintenance dialog while the profile reports maintenance. Otherwise closes the
    /// recorded dialog; Unity's bool test on the object is false once it is destroyed.
    /// </summary>
    public void UpdateMaintenanceMode()
    {
        if (Profile.IsInMaintenanceMode)
        {
            BasicDialog.AppendSequence(
                Lang.Tran("maintenancedialog-message", "Sorry, the game is currently down for maintenance. Please check back later!"),
                isSticky: false,
                prefabPath: "UIPrefabs/MaintenanceMode",
                dialogShown: OnMaintenenceModeDialogShown,
                buttons: new BasicDialog.Button[0]);
        }
        else if(ActiveMaintenanceModeDialog)
        {
            ActiveMaintenanceModeDialog.Close();
        }
    }

    public void OnMaintenenceModeDialogShown(BasicDialog dialog)
    {
        ActiveMaintenanceModeDialog = dialog;
    }

    /// <summary>
    /// Autosaves at most once per frame, and never during a race. GameEnded saves explicitly at
    /// race end.
    /// </summary>
    protected void LateUpdate()
    {
        if (!IsGameActive && ProfileUtil != null && ProfileUtil.NeedsSaving)
        {
            ProfileUtil.SaveAndSend(null);
        }
    }

    /// <summary>
    /// Example: StartNewGame at 12.0 s and GameReadyEvent at 15.5 s reports 3.5 seconds.
    /// </summary>
    private void GameReady(GameReadyEvent @event)
    {
        startNewGameFinished = Time.realtimeSinceStartup;
        float duration = startNewGameFinished - startNewGameStarted;
        LogSetup.SendPerformanceData("gamestart", new Dictionary<string, object>{
            {"game_startup_time", duration},
        });
    }

    /// <summary>
    /// Opens the race stat scope and sets the boss and transformation distances to random values
    /// between their configured minimum and maximum, truncated to long. Each Set passes a predicate
    /// that is true when the current value is zero or less, and asks for no events.
    /// </summary>
    private void GameStarted(GameStartedEvent @event)
    {
        IsGameActive = true;
        
        this.Profile.Stats.AddScope(StatScopeType.Race);

        this.Profile.Stats.Set(StatType.DistanceToBoss, (long)UnityEngine.Random.Range(
            GameConfigHandler.Instance.BalanceConstants.BossMinSpawnInterval,
            GameConfigHandler.Instance.BalanceConstants.BossMaxSpawnInterval),
            (long current) => current <= 0,
            triggerEvents: false);

        this.Profile.Stats.Set(StatType.DistanceToTransformation, (long)UnityEngine.Random.Range(
            GameConfigHandler.Instance.BalanceConstants.TransformationMinSpawnInterval,
            GameConfigHandler.Instance.BalanceConstants.TransformationMaxSpawnInterval),
            (long current) => current <= 0,
            triggerEvents: false);
    }

    /// <summary>
    /// The buff bonus is computed from the session resources and applied first. Race buffs are
    /// pruned and the race scope closed. Then the base session resources are added, the profile
    /// saved, and the menu loaded.
    /// </summary>
    private void GameEnded(GameEndedEvent @event)
    {
        IsGameActive = false;

        ResourcesCollection sessionBonusResources = Profile.Buffs.GetBonusResources(@event.gameSessionModel.SessionResources); 

        Profile.ApplyResources(sessionBonusResources, true, false, true);
        Profile.Buffs.PruneRaceRewardsBuffs();
        Profile.Buffs.PruneRaceAmountLimitedBuffs();

        Profile.Stats.RemoveScope(StatScopeType.Race);

        Profile.Resources.Add(@event.gameSessionModel.SessionResources, true, true);
        ProfileUtil.SaveAndSend();
        GotoMainMenu();
    }

    /// <summary>
    /// Always false outside the editor, so cheat keys do nothing in player builds.
    /// </summary>
    public static bool CheatKeyDown(KeyCode code)
    {
        return Application.isEditor && Input.GetKeyDown(code);
         
    }

    public static bool CheatKeyHeld(KeyCode code)
    {
        return Application.isEditor && Input.GetKey(code);
         
    }
}
