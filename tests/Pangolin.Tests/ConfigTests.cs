/*
 * Checks that the game config classes round-trip through ToBytes and Read, that linked id
 * properties resolve to objects in the loaded databases and the language table, and that
 * GameConfigHandler caches, applies, checksums and discards a config sent by the server. RoundTrip
 * serialises a config and reads the bytes into a fresh GameConfig, so any field that comes back
 * unchanged went through the wire format. The server test uses the shared
 * GameConfigHandler.Instance, so it first points persistentDataPath at a new temporary directory
 * and later deletes the cache to return to the baked config.
 */
using System;
using System.IO;
using com.torvinex.pangolin.config;
using com.torvinex.sharedlang;
using Xunit;

public class ConfigTests
{
    static GameConfig RoundTrip(GameConfig config)
    {
        var read = new GameConfig();
        read.Read(config.ToBytes());
        return read;
    }

    [Fact]
    public void ConfigClassesReadBackWhatTheyWriteAndSkipUnknownKeys()
    {
        var output = new raksha.ProtoOutput();
        new MusicConfig().Write(output);
        new ObstacleSequenceItem().Write(output);
        // A MusicConfig and an ObstacleSequenceItem holding only default values write no bytes at
        // all.
        Assert.Empty(output.ToArray());
        // Keys 90 and 91, a string and an array of messages, are not fields of GameConfig, so Read
        // must skip them and still reach key 1, which the assertion shows is read as version.
        output.Write(90, "junk");
        output.Write(91, new[] { new NotificationParameter { name = "x" } });
        output.Write(1, "v7");
        var config = new GameConfig();
        config.Read(output.ToArray());
        Assert.Equal("v7", config.version);

        config = RoundTrip(new GameConfig
        {
            NameConfig = new NameConfig { MinimumCharacters = -2, EquivalentCharacters = new[] { "0o", "" } },
            ObstacleDatabase = new[] { new ObstacleTemplate { pointsValue = 1L << 40, healthType = HealthType.Fixed, DodgeAwardDelay = 0f } },
            ObstacleSequenceDatabase = new[] { new ObstacleSequenceTemplate { flippable = false, obstacles = new[] { new ObstacleSequenceItem(), new ObstacleSequenceItem { spawnPositionType = ObstacleSpawnType.RandomLane } } } },
            ShopItemDatabase = new[] { new ShopItemTemplate { Requirements = new Requirement[] { new OrListRequirement { Requirements = new Requirement[] { new DateTimeRequirement { EndDateMsecs = 5 }, new RegionRequirement { Region = RegionType.GB } } } } } },
        });
        // MaximumCharacters is never set, yet it reads back as 12, so a key that was not written
        // leaves the class default in place; the negative minimum survives the trip.
        Assert.Equal((-2, 12), (config.NameConfig.MinimumCharacters, config.NameConfig.MaximumCharacters));
        Assert.Equal(new[] { "0o", "" }, config.NameConfig.EquivalentCharacters);
        var obstacle = config.ObstacleDatabase[0];
        // 1L << 40 needs more than 32 bits, so pointsValue must be written as a 64-bit value;
        // DodgedStat is never set and reads back as StatType.None.
        Assert.Equal((1L << 40, HealthType.Fixed, 0f, StatType.None), (obstacle.pointsValue, obstacle.healthType, obstacle.DodgeAwardDelay, obstacle.DodgedStat));
        var sequence = config.ObstacleSequenceDatabase[0];
        // disableLane3 is never set but reads back true, which shows that defaults survive for
        // fields not written, while flippable, set to false, is kept.
        Assert.Equal((false, true, ObstacleSpawnType.RandomLane), (sequence.flippable, sequence.disableLane3, sequence.obstacles[1].spawnPositionType));
        // Requirements are polymorphic, and the nested ones inside an OrListRequirement come back
        // as their concrete types with their fields intact.
        var or = Assert.IsType<OrListRequirement>(config.ShopItemDatabase[0].Requirements[0]);
        Assert.Equal(5, Assert.IsType<DateTimeRequirement>(or.Requirements[0]).EndDateMsecs);
        Assert.Equal(RegionType.GB, Assert.IsType<RegionRequirement>(or.Requirements[1]).Region);
    }

    [Fact]
    public void LinkedPropertiesResolveThroughTheLoadedConfigs()
    {
        // Reading this LangConfig makes translation id "t" available, which the NewsConfig title
        // link resolves through later in the test.
        new LangConfig().Read(new LangConfig { Translations = new[] { new Translation { id = "t", text = "Title" } } }.ToBytes());
        var config = RoundTrip(new GameConfig
        {
            BuffDatabase = new[] { new BuffTemplate { id = "b1" }, new BuffTemplate { id = "b2" } },
            LootTableDatabase = new[] { new LootTableTemplate { id = "l" } },
            ZoneDatabase = new[] { new ZoneTemplate { id = "z" } },
            NpcVehicleDatabase = new[] { new VehicleTemplate { id = "v" } },
            ObstacleDatabase = new[] { new ObstacleTemplate { id = "o", activeBuff_id = "b1", onHitBuff_id = "b2", lootTable_id = "l", portalDestination_id = "z" } },
            ObstacleSequenceDatabase = new[] { new ObstacleSequenceTemplate { obstacles = new[] { new ObstacleSequenceItem { template_id = "o", vehicle_id = "v" } } } },
            TutorialPhaseDatabase = new[] { new TutorialPhaseTemplate { id = "p1" }, new TutorialPhaseTemplate { id = "p2" } },
            GlobalConfig = new GlobalConfig { onboardingFlows = new[] { new OnboardingFlowTemplate { tutorialPhases_id = new[] { "p2", "gone", "p1" } } } },
            NewsConfig = new NewsConfig { titleText_id = "t", bodyText_id = "gone" },
        });
        var obstacle = config.ObstacleDatabase[0];
        Assert.Same(config.BuffDatabase[0], obstacle.activeBuff);
        Assert.Same(config.LootTableDatabase[0], obstacle.lootTable);
        Assert.Same(config.ZoneDatabase[0], obstacle.portalDestination);
        // After the id string changes, activeBuff returns the other buff, so the getter looks up
        // the current id each time it is read.
        obstacle.activeBuff_id = "b2";
        Assert.Same(config.BuffDatabase[1], obstacle.activeBuff);
        Assert.Same(obstacle.activeBuff, obstacle.onHitBuff);
        var item = config.ObstacleSequenceDatabase[0].obstacles[0];
        Assert.Same(obstacle, item.template);
        Assert.Same(config.NpcVehicleDatabase[0], item.vehicle);
        // "gone" matches no phase and is dropped from the resolved array, while the remaining
        // phases keep their order.
        Assert.Equal(new[] { "p2", "p1" }, Array.ConvertAll(config.GlobalConfig.onboardingFlows[0].tutorialPhases, p => p.id));
        Assert.Equal("Title", config.NewsConfig.titleText.text);
        // A text id that has no translation resolves to null.
        Assert.Null(config.NewsConfig.bodyText);
    }

    [Fact]
    public void ServerConfigIsCachedAppliedAndChecked()
    {
        UnityEngine.Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        var handler = GameConfigHandler.Instance;
        // Reload with no cache loads the baked config, whose checksum is kept for comparison
        // later.
        handler.Reload();
        string bakedSum = handler.Checksum;
        int changes = 0;
        handler.ConfigChanged += () => changes++;
        var served = RoundTrip(handler.BakedConfig);
        served.maximumClientVersion = "1.0";
        // Applying served bytes replaces handler.Data and fires ConfigChanged once.
        new ConfigLoader("GameConfig", "2", served.ToBytes()).Apply();
        Assert.Equal((1, "1.0"), (changes, handler.Data.maximumClientVersion));
        Assert.NotEqual(bakedSum, handler.Checksum);
        // A maximumClientVersion of "1.0" makes the served config incompatible with the app, while
        // the baked config stays compatible.
        Assert.False(AppConfig.IsConfigCompatibleWithApp(handler.Data));
        Assert.True(AppConfig.IsConfigCompatibleWithApp(handler.BakedConfig));
        // Without the cached file, Reload falls back to the very same baked object and checksum.
        handler.DeleteCached();
        handler.Reload();
        Assert.Same(handler.BakedConfig, handler.Data);
        Assert.Equal(bakedSum, handler.Checksum);
        // Tran replaces the clide placeholder in the external link's text with 42.
        Assert.Equal("https://pangolin.example/news?clide=42", Lang.Tran(handler.Data.NewsConfig.externalLink_id, "clide", "42", null));
        // An id that has no translation gives back the fallback passed in.
        Assert.Equal("Hi", Lang.Tran("no-such-id", "Hi"));
    }
}
