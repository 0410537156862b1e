/*
 * Tests the race model by calling GameSessionModel.Tick directly in fixed 1/60 s steps, without
 * the race scene. NewRace boots the app against a server stub holding two rival accounts, waits
 * for the first sync, and logs the leaderboard's entries as the session's participants. The tests
 * cover shooting an NPC, steering sensitivity, obstacles and pickups, the boss and stage cycle,
 * and game over with xp for passed rivals. The sensitivity test uses only PlayerInputController,
 * with no app.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.pangolin.config;
using GameServerStub;
using UnityEngine;
using Xunit;
using static TestGame;

public class RaceTests
{
    // The player controller credits distance to App.Instance.Profile, so the app is booted; the
    // rivals are the server's players.
    static GameSessionModel NewRace(long distanceToBoss)
    {
        // A fresh server folder makes the two accounts saved next the only rivals.
        Environment.SetEnvironmentVariable("PANGOLIN_SERVER", TempDir());
        GameServer.Save(new List<Account> { new Account { ServerClide = "SNear", Name = "Near", Distance = 300 }, new Account { ServerClide = "SFar", Name = "Far", Distance = 999999 } });
        TestGame.Start();
        // Waiting for the initial sync ensures the leaderboard holds the server's players before
        // they are logged.
        FramesUntil(() => App.Instance && App.Instance.Profile != null && App.Instance.Network.HaveDoneInitialSync);
        // NoBoss places the boss distanceToBoss ahead on the app's profile, and the new session is
        // built from that profile.
        var session = new GameSessionModel(NoBoss(distanceToBoss), GameConfigHandler.Instance.Data, new PlayerInputController(), null, null);
        Assert.Equal(new[] { "Near", "Far" }, App.Instance.GlobalLeaderboard.Entries.Select(e => e.Name));
        // Logging the participants lets the session later report which rivals were passed, as
        // RivalsBeaten.
        session.LogParticipants(App.Instance.GlobalLeaderboard.Entries);
        session.Start();
        Tick(session, 5);
        Assert.True(session.PlayerVehicle.IsActive);
        return session;
    }

    /// <summary>
    /// Each call advances the session by frames/60 seconds; for example, 150 ticks is 2.5 s.
    /// </summary>
    static void Tick(GameSessionModel session, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            session.Tick(1f / 60f);
        }
    }

    [Fact]
    public void HeldInputFiresProjectilesThatKillAnNpc()
    {
        GameSessionModel session = NewRace(1000000);
        var npc = session.AddVehicle(new VehicleModel(session, session.Config.GetNpcVehicleDatabaseById("raider"), Teams.Enemy), new NpcVehicleController());
        npc.Runner.Distance = 700;
        long kills = session.Player.Stats.Get(StatType.VehiclesDestroyed);
        int hits = 0;

        // The pointer sits at the horizontal centre, so by the steering formula below the player
        // stays in the middle of the road.
        Input.mousePosition = new Vector3(Screen.width / 2f, 100, 0);
        Input.SetMouseButton(0, true);
        // As the projectile views' trigger relay would; a repeated hit report is ignored.
        for (int i = 0; i < 600 && session.Vehicles.Contains(npc); i++)
        {
            Tick(session, 1);
            foreach (ProjectileModel shot in session.Projectiles.FindAll(p => p.Team == Teams.Friendly && (p.Runner.Location - npc.Runner.Location).magnitude < 60f))
            {
                float before = npc.Health.Current;
                // Each hit is reported twice, and health must drop by only one shot's damage,
                // floored at 0, so the repeat has no effect.
                shot.Controller.CollisionEventFromView(npc, npc.Runner.Location);
                shot.Controller.CollisionEventFromView(npc, npc.Runner.Location);
                Assert.Equal(Math.Max(0f, before - shot.Definition.damage), npc.Health.Current, 3);
                hits++;
            }
        }
        Input.SetMouseButton(0, false);

        Assert.True(hits >= 3);
        Assert.DoesNotContain(npc, session.Vehicles);
        // Destroying the NPC must give a score of exactly 100.
        Assert.Equal(100, session.Score);
        Assert.Equal(kills + 1, session.Player.Stats.Get(StatType.VehiclesDestroyed));
    }

    // The options' sensitivity (0..1) scales the held pointer's offset from the centre, x1 at 0.5.
    [Fact]
    public void SensitivityScalesThePointersSteeringWithinTheRoad()
    {
        Engine.Reset();
        Application.persistentDataPath = TempDir();
        var input = new PlayerInputController();
        Input.SetMouseButton(0, true);
        // Steer sets the pointer's x and the sensitivity preference, runs one input tick and
        // returns the resulting road position.
        float Steer(float x, float sensitivity)
        {
            Input.mousePosition = new Vector3(x, 500, 0);
            PlayerPrefKeys.ControlSensitivityValue = sensitivity;
            input.Tick(1f / 60f);
            return input.Runner.Position;
        }
        // At sensitivity 0.5 the position is the pointer's offset from the screen centre as a
        // fraction of the width, times RoadWidth.
        Assert.Equal((250f / Screen.width - 0.5f) * PlayerInputController.RoadWidth, Steer(250, 0.5f), 3);
        // At x=250 the position falls as the sensitivity rises.
        Assert.True(Steer(250, 0f) > Steer(250, 0.5f) && Steer(250, 0.5f) > Steer(250, 1f));
        // At x=50 with full sensitivity the position is clamped to the road's left edge.
        Assert.Equal(-PlayerInputController.RoadWidth / 2f, Steer(50, 1f));
        Input.SetMouseButton(0, false);
    }

    [Fact]
    public void ObstacleHitCostsHealthAndCancelsItsDodgeAndPickupsAreCollected()
    {
        GameSessionModel session = NewRace(1000000);
        BaseVehicleController player = session.PlayerVehicle.Controller;
        long dodges = session.Player.Stats.Get(StatType.ObstaclesDodged);
        var dodged = new ObstacleModel(1000, session.Config.GetObstacleDatabaseById("barrier"));
        var spiked = new ObstacleModel(1001, session.Config.GetObstacleDatabaseById("spiked_barrier"));

        // Two dodges are reported, but colliding with the spiked barrier must cancel its dodge, so
        // the dodge stat rises by only one.
        player.HandleDodge(dodged, Vector3.zero);
        player.HandleDodge(spiked, Vector3.zero);
        player.HandleCollision(spiked);
        Tick(session, 40);

        // The hit leaves health at 70, and one power_shot stack remains from a dodge.
        Assert.Equal(70f, session.PlayerVehicle.Health.Current, 3);
        Assert.Equal(1, session.PlayerVehicle.Buffs.GetStackCount(session.Config.GetBuffDatabaseById("power_shot")));
        Assert.Equal(dodges + 1, session.Player.Stats.Get(StatType.ObstaclesDodged));

        PickupModel pickup = session.Pickups[0];
        // Colliding with the same pickup twice must credit its amount only once and remove it from
        // Pickups.
        player.HandleCollision(pickup);
        player.HandleCollision(pickup);
        Assert.DoesNotContain(pickup, session.Pickups);
        Assert.Equal(pickup.Template.amount, session.SessionResources.Get(pickup.Template.resourceType));
    }

    [Fact]
    public void BossSpawnsWhenItsDistanceRunsOutAndItsDefeatCompletesTheStage()
    {
        GameSessionModel session = NewRace(2000);
        VehicleModel boss = null;
        session.OnBossSpawned.AddListener(b => boss = b);
        // The boss has not spawned after 1 s, but has by 3.5 s.
        Tick(session, 60);
        Assert.Null(boss);
        Tick(session, 150);
        Assert.Equal("boss_tank", boss.Template.id);
        Tick(session, 150);
        // With a tolerance of 1 decimal place, the boss's runner distance is expected to be 1200,
        // and the boss must have fired enemy projectiles.
        Assert.Equal(1200f, boss.Runner.Distance, 1);
        Assert.Contains(session.Projectiles, p => p.Team == Teams.Enemy);

        boss.Health.TakeDamage(10000, new DamageSource(), true);
        Tick(session, 1);
        // Killing the boss completes the stage on the next tick and sets a new DistanceToBoss
        // between 6000 and 9000.
        Assert.Equal(GameSessionModel.GameState.StageComplete, session.State);
        Assert.InRange(session.Player.Stats.Get(StatType.DistanceToBoss), 6000, 9000);
        // After a further 130 ticks the session returns to Playing.
        Tick(session, 130);
        Assert.Equal(GameSessionModel.GameState.Playing, session.State);
    }

    [Fact]
    public void RaceEndsWhenThePlayersVehicleDiesWithXpForRivalsPassed()
    {
        GameSessionModel session = NewRace(1000000);
        Tick(session, 60);
        session.PlayerVehicle.Health.TakeDamage(1000, new DamageSource(), true);
        Tick(session, 1);

        // The player's death switches the session to GameOver on the next tick.
        Assert.Equal(GameSessionModel.GameState.GameOver, session.State);
        // Exactly one of the two logged rivals counts as passed, and its 3 xp go into the
        // session's resources.
        Assert.Equal(3, Assert.Single(session.RivalsBeaten).XP);
        Assert.Equal(3, session.SessionResources.Get(ResourceType.Xp));
    }
}
