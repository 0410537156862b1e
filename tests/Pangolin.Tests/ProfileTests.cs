/*
 * Exercises PlayerProfile against a small config written to the config cache: saving and reloading
 * stats and keys, mission refresh, progress and resolution, and shop requirements. The xUnit
 * constructor runs before each test, giving it a fresh persistentDataPath, a BasicServerTime and
 * the small config, and Dispose deletes that cache so later tests are back on the baked config.
 * Load reads the profile through PlayerProfileUtil, and Later moves server time forward so that
 * timed refreshes can be checked without waiting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using Logic.Requirements;
using Xunit;
using Entry = PlayerMissions.MissionEntry;
using RT = com.torvinex.pangolin.config.ResourceType;
using ST = com.torvinex.pangolin.config.StatType;

public class ProfileTests : IDisposable
{
    static Resource R(RT type, int amount) => new Resource { type = type, amount = amount };

    /// <summary>
    /// Scope defaults to 0, which these tests use as the unscoped total.
    /// </summary>
    static StatCondition Cond(ST stat, EqualityType test, long amount, StatScopeType scope = 0) =>
        new StatCondition { Stat = stat, Test = test, Amount = amount, Scope = scope };

    /// <summary>
    /// Sets server time to now plus the given seconds; for example, Later(150) puts it 150,000 ms
    /// ahead of the wall clock.
    /// </summary>
    static void Later(int seconds) => ServerTime.Instance.SetServerTimeMs(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + seconds * 1000L);

    public ProfileTests()
    {
        UnityEngine.Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        ServerTime.Instance = new com.torvinex.servertime.BasicServerTime();
        // One mission slot, a 60-second recharge, at most 2 keys with a 100-second refresh, 30
        // starting soft currency, and a second level that needs 40 XP.
        var config = new GameConfig
        {
            GlobalConfig = new GlobalConfig { ActiveMissionCount = 1, MissionRechargeSeconds = 60, MaxKeys = 2, KeyRefreshSeconds = 100, StartingResources = new[] { R(RT.SoftCurrency1, 30) } },
            MissionDatabase = new[]
            {
                new MissionTemplate { id = "tut", Category = MissionCategoryType.Tutorial, Stat = ST.DistanceTravelled, Target = 20, Rewards = new[] { R(RT.Xp, 50) } },
                new MissionTemplate { id = "lane", Stat = ST.ObstaclesDodged, Tag = MissionTagType.InLane01, Target = 2 },
            },
            PlayerLevelDatabase = new[] { new PlayerLevelTemplate(), new PlayerLevelTemplate { XpRequired = 40 } },
        };
        // Writing the bytes to the cache path and calling Reload makes the handler use this config
        // instead of the baked one.
        File.WriteAllBytes(GameConfigHandler.Instance.GetCachePath(), config.ToBytes());
        GameConfigHandler.Instance.Reload();
    }

    public void Dispose()
    {
        GameConfigHandler.Instance.DeleteCached();
        GameConfigHandler.Instance.Reload();
    }

    static PlayerProfileUtil Load()
    {
        var util = new PlayerProfileUtil();
        util.LoadFromDisk();
        return util;
    }

    [Fact]
    public void ProfileStatsAndKeysSurviveSaveAndLoad()
    {
        var util = Load();
        var profile = util.Profile;
        // A new profile needs saving and starts with the 2 keys of MaxKeys, so the third SpendKey
        // fails.
        Assert.True(util.NeedsSaving && profile.Resources.SpendKey() && profile.Resources.SpendKey() && !profile.Resources.SpendKey());
        var stats = profile.Stats;
        stats.Add(ST.DistanceTravelled, 10);
        stats.AddScope(StatScopeType.Race);
        stats.Add(ST.DistanceTravelled, 5);
        stats.RemoveScope(StatScopeType.Race);
        // Distance reaches 16 in total, 5 of it inside the Race scope.
        stats.Add(ST.DistanceTravelled, 1);
        var conditions = new[] { Cond(ST.DistanceTravelled, EqualityType.Greater, 15), Cond(ST.Sessions, EqualityType.GreaterOrEqual, 1) };
        // 16 > 15 holds but Sessions is still 0, so Or passes and And fails.
        Assert.True(stats.CheckConditions(conditions, PlayerStats.TestTypes.Or) && !stats.CheckConditions(conditions, PlayerStats.TestTypes.And));
        stats.Add(ST.Sessions, 3);
        var phase = new TutorialPhaseTemplate { id = "p1" };
        var flow = new OnboardingFlowTemplate { id = "intro", tutorialPhases = new[] { phase } };
        util.CurrentProfileBus.Fire(new TutorialPhaseEvent { OnboardingFlowTemplate = flow, TutorialPhaseTemplate = phase, Save = true });
        util.SaveAndSend();

        var loaded = Load();
        var copy = loaded.Profile;
        Assert.False(loaded.NeedsSaving);
        Assert.Equal(profile.LocalClide, copy.LocalClide);
        Assert.True(copy.Stats.CheckCondition(Cond(ST.DistanceTravelled, EqualityType.Equal, 5, StatScopeType.Race)));
        // Adding the Race scope again resets its count to 0, while the saved value of 5 was
        // checked above.
        copy.Stats.AddScope(StatScopeType.Race);
        Assert.Equal(0, copy.Stats.Get(ST.DistanceTravelled, StatScopeType.Race));
        Assert.Equal(3, copy.Stats.Get(ST.Sessions));
        Assert.Equal(30, copy.Resources.Get(RT.SoftCurrency1));
        Assert.Equal(new[] { "intro" }, copy.CompletedOnboardingFlows);
        Later(150);
        // 150 seconds with a 100-second refresh is one full period, so one key returns after both
        // were spent.
        copy.Resources.CheckForKeyRefresh();
        Assert.Equal(1, copy.Resources.Get(RT.SoftCurrency2));
    }

    [Fact]
    public void MissionsRefreshProgressAndResolve()
    {
        var profile = Load().Profile;
        var missions = profile.Missions;
        int refreshes = 0;
        Entry fired = null;
        profile.EventBus.AddListener<MissionRefreshFinished>(e => refreshes++);
        profile.EventBus.AddListener<MissionResolved>(e => fired = e.mission);
        missions.RefreshDailyMissions(true, true);
        // The second refresh does nothing, so only one MissionRefreshFinished event fires.
        missions.RefreshDailyMissions(true, true);
        Assert.Equal(1, refreshes);
        Entry tutorial = missions.ActiveMissions[0];
        // 40 meets the tutorial's target of 20, and its 50 XP passes the 40 needed, which gives
        // level 2.
        profile.Stats.Add(ST.DistanceTravelled, 40);
        var resolved = new List<Entry>();
        missions.ResolveMissions(ref resolved, MissionCategoryType.Tutorial, true, OpTypes.Real);
        Assert.Equal(new[] { tutorial }, resolved);
        Assert.Same(tutorial, fired);
        Assert.Equal(2, profile.Resources.Level);
        Entry lane = Assert.Single(missions.ActiveMissions);

        profile.Stats.Add(ST.ObstaclesDodged, 2);
        // Dodges made without the InLane01 tag do not count toward the lane mission.
        Assert.False(missions.Resolve(lane));
        profile.Stats.SetTag(MissionTagType.InLane01, true);
        profile.Stats.Add(ST.ObstaclesDodged, 2);
        // A mission resolves only once; the second Resolve returns false.
        Assert.True(missions.Resolve(lane) && !missions.Resolve(lane));
        // Recharge first; no tutorial again.
        missions.RefreshDailyMissions(true, true);
        Assert.Empty(missions.ActiveMissions);
        // 61 seconds is past the 60-second recharge, so the check refills the slot with "lane",
        // not the tutorial.
        Later(61);
        missions.CheckForJobRefresh();
        Assert.Equal("lane", missions.ActiveMissions[0].Entry.Id);
    }

    [Fact]
    public void ShopRequirementsUseProfileData()
    {
        var profile = Load().Profile;
        long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        var item = new ShopItemTemplate
        {
            Id = "starter", Cost = R(RT.SoftCurrency1, 20), Contents = new[] { R(RT.PremiumCurrency, 3) },
            Requirements = new Requirement[]
            {
                new PurchaseLimitRequirement { MaxPurchases = 1 },
                new StatRequirement { StatCondition = Cond(ST.Sessions, EqualityType.GreaterOrEqual, 1) },
                new OrListRequirement { Requirements = new Requirement[] { new DaysSinceLoginRequirement { MaxDays = 1 }, new DateTimeRequirement { StartDateMsecs = now - 1000, EndDateMsecs = now + 60000 } } },
            }
        };
        // The purchase fails because Sessions is still 0.
        Assert.False(profile.Shop.TryPurchase(item));
        profile.Stats.Add(ST.Sessions, 1);
        var sincePurchase = new Requirement[] { new DaysSincePurchaseRequirement { MaxDays = 1 } };
        // Before any purchase, DaysSincePurchase is not met.
        Assert.False(Requirements.AreValid(sincePurchase, profile, item));
        Assert.True(profile.Shop.TryPurchase(item));
        // The cost of 20 comes out of the 30 starting coins, leaving 10.
        Assert.Equal(10, profile.Resources.Get(RT.SoftCurrency1));
        Assert.True(Requirements.AreValid(sincePurchase, profile, item));
        // MaxPurchases of 1 is now used up, so the item's requirements fail.
        Assert.False(Requirements.AreValid(item.Requirements, profile, item));
        // An item with a ProductId and no cost is refused by TryPurchase.
        Assert.False(profile.Shop.TryPurchase(new ShopItemTemplate { Id = "gems", ProductId = "gems" }));
    }
}
