/*
 * Holds all the state of one race and advances it. GameRunner calls LogParticipants, then Start,
 * then Tick once per frame. Tick drives input, every vehicle and projectile controller, and the
 * WorldBuilderStrategy, which lays road and spawns obstacles, bosses and transformations.
 * Controllers and the world builder change the public lists of vehicles, projectiles, obstacles,
 * pickups and chunks during the tick. Destroying the boss starts a two-second StageComplete.
 * Destroying a transformation hands control back to the player's vehicle. Destroying the player's
 * vehicle pays XP into SessionResources and ends the race.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using com.torvinex.resources;

public class GameSessionModel
{
    public enum GameState
    {
        SetUp,
        LogParticipants,
        Playing,
        StageComplete,
        GameOver
    }

    public class RivalBeaten
    {
        public int XP;
        public GlobalLeaderboardModel.Entry EntryModel;
    }

    /// <summary>
    /// The world builder removes objects once their Distance falls below this, behind the player.
    /// </summary>
    public const float DespawnDistance = -400f;
    /// <summary>
    /// FinalDifficultyModifier grows by 1 over this distance: 50000 travelled gives 1.5, and 100000
    /// gives 2.
    /// </summary>
    public const float DifficultyDoublingDistance = 100000f;

    public readonly Listener<GameState> OnStateChanged = new Listener<GameState>();
    public readonly Listener<VehicleModel> OnBossSpawned = new Listener<VehicleModel>();
    public readonly Listener<VehicleModel> OnTransformationSpawned = new Listener<VehicleModel>();
    public readonly List<VehicleModel> Vehicles = new List<VehicleModel>();
    public readonly List<ProjectileModel> Projectiles = new List<ProjectileModel>();
    public readonly List<ObstacleModel> Obstacles = new List<ObstacleModel>();
    public readonly List<PickupModel> Pickups = new List<PickupModel>();
    public readonly List<RoadChunkModel> RoadChunks = new List<RoadChunkModel>();
    public readonly List<RivalBeaten> RivalsBeaten = new List<RivalBeaten>();
    public readonly ResourcesCollection SessionResources = new ResourcesCollection();
    public readonly PlayerProfile Player;
    public readonly GameConfig Config;
    public readonly IInputController PlayerInput;
    public readonly WorldBuilderStrategy WorldBuilderStrategy;
    public readonly VehicleModel PlayerVehicle;

    public ZoneTemplate ActiveZoneTemplate;
    public RoadChunkTemplate LastRoadChunkTemplate;
    public RivalBeaten XPRival;
    public float DistanceTravelled;
    public float DeltaTravelledAccumulator;
    public long Score;

    /// <summary>
    /// A dodge waits until the session clock reaches 'at' before it counts. It is dropped if
    /// UnawardDodge is called for the same object first.
    /// </summary>
    private struct Dodge
    {
        public IDodgeable other;
        public StatType stat;
        public float at;
    }

    /// <summary>
    /// Projectiles removed with recycle set wait here, and SpawnProjectile reuses them.
    /// </summary>
    private readonly Stack<ProjectileModel> projectilePool = new Stack<ProjectileModel>();
    private readonly PlayerBuffTemplate[] startBuffs;
    private readonly List<Dodge> pendingDodges = new List<Dodge>();
    /// <summary>
    /// Rivals the race can pass. These are filled by LogParticipants and paid in EndRace.
    /// </summary>
    private List<GlobalLeaderboardModel.Entry> participants = new List<GlobalLeaderboardModel.Entry>();
    private float stageCompleteUntil;
    /// <summary>
    /// Pre-incremented, so the first id handed out is 1.
    /// </summary>
    private uint lastId;

    public GameSessionModel(PlayerProfile player, GameConfig config, IInputController playerInput, PlayerBuffTemplate[] buffs, ZoneTemplate zone)
    {
        Player = player;
        Config = config;
        PlayerInput = playerInput;
        // A null zone falls back to the first zone in the database.
        ActiveZoneTemplate = zone ?? config.ZoneDatabase[0];
        // Must follow ActiveZoneTemplate, because the WorldBuilderStrategy constructor reads it as
        // its first build zone.
        WorldBuilderStrategy = new WorldBuilderStrategy(this);

        // If the selected id finds no vehicle, the first vehicle in the database is used.
        PlayerVehicleTemplate template = config.GetPlayerVehicleDatabaseById(player.SelectedVehicleId) ?? config.PlayerVehicleDatabase[0];
        // Upgrades refers to the profile's own dictionary, so level lookups read the profile's
        // live values.
        PlayerVehicle = new VehicleModel(this, template, Teams.Friendly) { IsPlayer = true, Upgrades = player.Upgrades };
        PlayerVehicle.Definition.CurrentLivery = template.liveries.Length > 0 ? template.liveries[0] : null;
        PlayerVehicle.Runner.Distance = playerInput.Runner.Distance;
        PlayerVehicle.Drones = new DroneModel[template.droneIds.Length];
        // Each drone gets its index as its slot, which sets its side and spacing.
        for (int i = 0; i < template.droneIds.Length; i++)
        {
            PlayerVehicle.Drones[i] = new DroneModel(PlayerVehicle, config.GetDroneDatabaseById(template.droneIds[i]), i);
        }

        // ActiveVehicle starts as the player's own vehicle and changes only when a transformation
        // spawns or is destroyed.
        ActiveVehicle = AddVehicle(PlayerVehicle, new PlayerVehicleController(playerInput));
        startBuffs = buffs ?? new PlayerBuffTemplate[0];
    }

    public GameState State { get; private set; }
    public VehicleModel ActiveVehicle { get; private set; }
    public VehicleModel Boss { get; private set; }
    public float Time { get; private set; }
    public float ScrollDelta { get; private set; }
    public bool IsLeaguePromotionBoss { get { return Boss != null && Boss.Template.isLeaguePromotionBoss; } }
    public float FinalDifficultyModifier { get { return 1f + DistanceTravelled / DifficultyDoublingDistance; } }

    public uint NextId()
    {
        return ++lastId;
    }

    // Leaderboard entries ahead at the start are the rivals this race can pass.
    public void LogParticipants(IEnumerable<GlobalLeaderboardModel.Entry> entries)
    {
        SetState(GameState.LogParticipants);
        participants = new List<GlobalLeaderboardModel.Entry>(entries);
        // Drops the player's own entry, matched by name, and entries with no distance. Those left
        // are paid in EndRace if DistanceTravelled reaches them.
        participants.RemoveAll(e => e.Name == Player.Name || e.Distance <= 0);
    }

    public void Start()
    {
        PlayerVehicle.OnActiveChanged.AddListener(StartBuffs);
        SetState(GameState.Playing);
    }

    // The race buffs start when the player's vehicle does, so its view shows them.
    private void StartBuffs(bool active)
    {
        if (active)
        {
            // Removing itself inside the handler works because Listener fires over a copy, so the
            // start buffs are added only on the first activation.
            PlayerVehicle.OnActiveChanged.RemoveListener(StartBuffs);
            foreach (PlayerBuffTemplate buff in startBuffs)
            {
                PlayerVehicle.Buffs.AddBuff(buff.buff);
            }
        }
    }

    // The world scrolls at the active vehicle's speed, even while it is not active yet.
    public void Tick(float deltaTime)
    {
        if (State != GameState.Playing && State != GameState.StageComplete)
        {
            return;
        }

        Time += deltaTime;
        PlayerInput.Tick(deltaTime);
        // Example: speed 500 at modifier 1.2 over 0.016 s scrolls 9.6 units this tick.
        ScrollDelta = ActiveVehicle.Controller.FinalMoveSpeed * FinalDifficultyModifier * deltaTime;
        // Iterates a snapshot because controllers may add or destroy vehicles while ticking.
        // Contains skips those removed earlier in this same tick.
        foreach (VehicleModel vehicle in Vehicles.ToArray())
        {
            if (Vehicles.Contains(vehicle))
            {
                vehicle.Controller.Tick(deltaTime);
            }
        }
        foreach (ProjectileModel projectile in Projectiles.ToArray())
        {
            if (Projectiles.Contains(projectile))
            {
                projectile.Controller.Tick(deltaTime);
            }
        }
        // Runs after the controllers, so the world builder scrolls by this tick's ScrollDelta.
        WorldBuilderStrategy.Tick(deltaTime);

        // FindAll returns a copy, so due dodges can be removed inside the loop.
        foreach (var dodge in pendingDodges.FindAll(d => d.at <= Time))
        {
            pendingDodges.Remove(dodge);
            Player.Stats.Add(dodge.stat, 1);
        }
        // Returns to Playing once the two seconds set when the boss died have passed.
        if (State == GameState.StageComplete && Time >= stageCompleteUntil)
        {
            SetState(GameState.Playing);
        }
    }

    public VehicleModel AddVehicle(VehicleModel vehicle, BaseVehicleController controller)
    {
        Vehicles.Add(vehicle);
        controller.Init(this, vehicle);
        if (vehicle.Team == Teams.Enemy)
        {
            // The score uses the active vehicle's score modifier at the moment of death. For
            // example, pointsValue 100 with a modifier of 1.5 adds 150, truncated to a whole
            // number.
            vehicle.Health.OnDeath.AddListener(source =>
            {
                Score += (long)(vehicle.Template.pointsValue * (double)ActiveVehicle.Buffs.ScoreModifier);
                Player.Stats.Add(StatType.VehiclesDestroyed, 1);
            });
        }
        return vehicle;
    }

    public void SpawnBoss(VehicleTemplate template)
    {
        // Boss is set before AddVehicle, so listeners of OnBossSpawned already see it. It enters
        // at SpawnDistance, ahead of the player.
        Boss = new VehicleModel(this, template, Teams.Enemy);
        Boss.Runner.Distance = WorldBuilderStrategy.SpawnDistance;
        OnBossSpawned.Fire(AddVehicle(Boss, new NpcVehicleController()));
    }

    public void SpawnTransformation(VehicleTemplate template)
    {
        // Starts where the player's vehicle is and becomes the ActiveVehicle, so the world now
        // scrolls at its speed.
        VehicleModel transformation = new VehicleModel(this, template, Teams.Friendly) { IsPlayer = true, IsTransformation = true, Upgrades = Player.Upgrades };
        transformation.Runner.Position = PlayerVehicle.Runner.Position;
        transformation.Runner.Distance = PlayerVehicle.Runner.Distance;
        OnTransformationSpawned.Fire(ActiveVehicle = AddVehicle(transformation, new PlayerVehicleController(PlayerInput)));
        if (template.forcedZoneChange != null)
        {
            // Sends the forced zone through the world builder's zone listener, which makes the
            // next chunks come from that zone.
            WorldBuilderStrategy.OnZoneChanged.Fire(template.forcedZoneChange, WorldBuilderStrategy.ZoneNotifyTypes.Vehicle);
        }
    }

    public void SpawnProjectile(WeaponTemplate weapon, Teams team, Buffable buffs, float position, float distance)
    {
        // Reuses a pooled projectile when one is available, and Reset clears its per-shot state.
        ProjectileModel projectile = projectilePool.Count > 0 ? projectilePool.Pop() : new ProjectileModel();
        projectile.Reset(this, weapon, team, buffs, position, distance);
        Projectiles.Add(projectile);
    }

    public void DestroyProjectileModel(ProjectileModel projectile, bool recycle)
    {
        // Remove succeeds only once per projectile, so CleanUp and pooling happen at most once.
        // With recycle false, the projectile is not pooled.
        if (Projectiles.Remove(projectile))
        {
            projectile.Controller.CleanUp();
            if (recycle)
            {
                projectilePool.Push(projectile);
            }
        }
    }

    public void CollisionBulletHitsVehicle(ProjectileModel projectile, VehicleModel vehicle, Vector3 point)
    {
        // Ignores hits from projectiles or on vehicles already removed, and hits on dead vehicles.
        if (Projectiles.Contains(projectile) && Vehicles.Contains(vehicle) && vehicle.Health.IsAlive)
        {
            // A projectile without buffs uses an empty Buffable, which gives a damage modifier of
            // 1 and no piercing.
            Buffable buffs = projectile.Buffs ?? new Buffable();
            vehicle.Health.TakeDamage(projectile.Definition.damage * buffs.DamageModifier, projectile.Controller.GetDamageSource(), buffs.Piercing);
            // Consumes the single-use stacks of the Buffable the projectile was fired with, which
            // is the shooter's own, after the hit uses them.
            buffs.UseSingleUse();
            projectile.Controller.OnCollision(vehicle);
        }
    }

    public void DestroyVehicleModel(VehicleModel vehicle)
    {
        // A vehicle already removed is ignored, so the end-of-life branches below run only once.
        if (!Vehicles.Remove(vehicle))
        {
            return;
        }

        vehicle.Controller.CleanUp();
        BalanceConstants balance = Config.BalanceConstants;
        if (vehicle == Boss)
        {
            Boss = null;
            Player.Stats.Add(StatType.BossesDefeated, 1);
            RollDistance(StatType.DistanceToBoss, balance.BossMinSpawnInterval, balance.BossMaxSpawnInterval);
            // The stage stays complete for two seconds of session time, and Tick then returns to
            // Playing.
            stageCompleteUntil = Time + 2f;
            SetState(GameState.StageComplete);
        }
        else if (vehicle == ActiveVehicle && vehicle.IsTransformation)
        {
            // Control returns to the player's vehicle, and a new transformation countdown is
            // rolled.
            ActiveVehicle = PlayerVehicle;
            RollDistance(StatType.DistanceToTransformation, balance.TransformationMinSpawnInterval, balance.TransformationMaxSpawnInterval);
        }
        else if (vehicle == PlayerVehicle)
        {
            EndRace();
        }
    }

    public void ScreenWipe(VehicleModel source, bool piercing)
    {
        Obstacles.Clear();
        // Clears every obstacle and deals full health damage to opposing vehicles already closer
        // than SpawnDistance. Without piercing, shields still soak part of the damage.
        foreach (VehicleModel vehicle in Vehicles.FindAll(v => v.Team != source.Team && v.Runner.Distance < WorldBuilderStrategy.SpawnDistance))
        {
            vehicle.Health.TakeDamage(vehicle.Health.Max, new DamageSource { type = "screenwipe", id = source.Template.id }, piercing);
        }
    }

    public void AwardDodge(IDodgeable other, StatType stat, float delay, Vector3 position)
    {
        // The delay counts from the session clock, so the stat is credited later in Tick unless
        // UnawardDodge comes first.
        pendingDodges.Add(new Dodge { other = other, stat = stat, at = Time + delay });
    }

    public void UnawardDodge(IDodgeable other)
    {
        pendingDodges.RemoveAll(d => d.other == other);
    }

    private void RollDistance(StatType stat, float min, float max)
    {
        // The new countdown is a random distance between min and max, truncated to whole units.
        // WorldBuilderStrategy.CountDown reduces it as the road scrolls.
        Player.Stats.Set(stat, (long)Random.Range(min, max), current => current <= 0, triggerEvents: false);
    }

    // Rivals passed pay XP by their distance, the bonus rival by the score.
    private void EndRace()
    {
        // Example: Score 12345 gives 1234 XP, and a passed rival at distance 25000 adds 250 more.
        XPRival = new RivalBeaten { XP = (int)(Score / 10), EntryModel = new GlobalLeaderboardModel.Entry { Name = Player.Name, PortraitSprite = Player.ProfileImage } };
        SessionResources.Add(ResourceType.Xp, XPRival.XP);
        foreach (GlobalLeaderboardModel.Entry entry in participants.FindAll(e => e.Distance <= DistanceTravelled))
        {
            RivalsBeaten.Add(new RivalBeaten { XP = (int)(entry.Distance / 100), EntryModel = entry });
            SessionResources.Add(ResourceType.Xp, (int)(entry.Distance / 100));
        }
        SetState(GameState.GameOver);
    }

    private void SetState(GameState state)
    {
        // Fires even when the state does not change.
        State = state;
        OnStateChanged.Fire(state);
    }
}
