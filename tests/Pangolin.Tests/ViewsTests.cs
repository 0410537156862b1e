/*
 * View-layer tests. StartViewedRace builds a session with views and ticks it until the player is
 * active. The other tests check effect pooling, obstacle hits, decals and drones, and the player's
 * turn at a stage end.
 */
using com.torvinex.pangolin.config;
using com.torvinex.utils;
using UnityEngine;
using Xunit;
using static TestGame;

public class ViewsTests
{
    [Fact]
    public void ExplosionReturnsItselfToThePoolWhenDone()
    {
        Engine.Reset();
        var pool = new GameObjectPool(new GameObject("Root").transform);
        var prefab = Resources.Load<GameObject>("Effects/Explosion");
        PooledGameObject explosion = pool.TryGet(prefab, null);
        Engine.Frames(10);
        Assert.True(explosion.gameObject.activeInHierarchy);
        // After 30 frames the explosion has finished and deactivated itself.
        Engine.Frames(20);
        Assert.False(explosion.gameObject.activeInHierarchy);
        // The second request must reuse the returned instance, not create a new one.
        Assert.Same(explosion, pool.TryGet(prefab, null));
        // The reused instance shows its first sprite frame again.
        Assert.Equal("Explosion1", explosion.GetComponent<SpriteRenderer>().sprite.name);
    }

    static GameSessionModel StartViewedRace()
    {
        var session = new GameSessionModel(StartAtMenu(), GameConfigHandler.Instance.Data, new PlayerInputController(), null, null);
        session.Start();
        ViewManager.Create(session);
        VehicleModel player = session.PlayerVehicle;
        // At 1/60 per tick, this allows up to 5 seconds; the assert catches a timeout.
        for (int i = 0; i < 300 && !player.IsActive; i++)
        {
            session.Tick(1f / 60f);
            Engine.Frame();
        }
        Assert.True(player.IsActive);
        Assert.Contains("Player [Player]", Engine.Screen());
        return session;
    }

    [Fact]
    public void ObstacleOverlappingThePlayerReachesItsController()
    {
        GameSessionModel session = StartViewedRace();
        VehicleModel player = session.PlayerVehicle;
        var obstacle = new ObstacleModel(session.NextId(), session.Config.GetObstacleDatabaseById("barrier"));
        // Copying the player's runner coordinates makes the obstacle overlap the player.
        obstacle.Runner.Position = player.Runner.Position;
        obstacle.Runner.Distance = player.Runner.Distance;
        session.Obstacles.Add(obstacle);
        float health = player.Health.Current;
        // Two frames are enough for the overlap to reach the controller and cost health.
        Engine.Frames(2);
        Assert.True(player.Health.Current < health);
    }

    // The shipped event (event_season) is active today: raiders take its prefab and decal.
    [Fact]
    public void VehiclesShowLeagueAndEventDecalsAndDronesHideWithTheirVehicle()
    {
        GameSessionModel session = StartViewedRace();
        session.AddVehicle(new VehicleModel(session, session.Config.GetNpcVehicleDatabaseById("raider"), Teams.Enemy), new NpcVehicleController());
        Engine.Frames(2);
        string screen = Engine.Screen();
        Assert.Contains("    LeagueDecal [Bronze]", screen);
        Assert.Contains("EventNpc [EventNpc]", screen);
        Assert.Contains("    LeagueDecal [Season]", screen);
        Assert.Contains("Drone [Drone]", screen);

        // The transformation deactivates the player's vehicle; the loop waits for that.
        session.SpawnTransformation(session.Config.GetNpcVehicleDatabaseById("mech"));
        for (int i = 0; i < 300 && session.PlayerVehicle.IsActive; i++)
        {
            session.Tick(1f / 60f);
            Engine.Frame();
        }
        Engine.Frames(2);
        Assert.DoesNotContain("Drone [Drone]", Engine.Screen());
    }

    // The boss's defeat turns the player's vehicle aside; the next stage turns it back.
    [Fact]
    public void PlayerTurnsAsideWhenAStageEndsAndBackForTheNext()
    {
        GameSessionModel session = StartViewedRace();
        Transform player = Engine.Find("ViewManager/Player").transform;
        session.SpawnBoss(session.Config.GetNpcVehicleDatabaseById("boss_tank"));
        // The damage is far above any boss's health, so the boss dies at once.
        session.Boss.Health.TakeDamage(100000, new DamageSource(), true);
        for (int i = 0; i < 100; i++)
        {
            session.Tick(1f / 60f);
            Engine.Frame();
        }
        Assert.Equal(GameSessionModel.GameState.StageComplete, session.State);
        Assert.Equal(Quaternion.Euler(0, 0, -50), player.rotation);
        // Another half second of ticks moves the session on to the next stage.
        for (int i = 0; i < 30; i++)
        {
            session.Tick(1f / 60f);
            Engine.Frame();
        }
        Assert.Equal(GameSessionModel.GameState.Playing, session.State);
        Assert.NotEqual(Quaternion.Euler(0, 0, -50), player.rotation);
    }
}
