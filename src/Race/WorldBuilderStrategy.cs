/*
 * Builds the road and its contents ahead of the player on each session tick. Tick scrolls chunks,
 * obstacles and pickups back by the session's ScrollDelta, and lays new chunks until the road
 * reaches SpawnDistance. It runs one obstacle sequence at a time and counts the boss and
 * transformation distances down in whole units. OnZoneChanged retargets building to another zone,
 * but that zone becomes the session's active one only once its first chunk scrolls to 0.
 */
using UnityEngine;
using com.torvinex.pangolin.config;

// Lays the zone's chunks ahead (a transition first after a zone change) with a pickup on each,
// plays its obstacle sequences and counts DistanceToBoss/DistanceToTransformation down.
public class WorldBuilderStrategy
{
    public enum ZoneNotifyTypes
    {
        Vehicle,
        Obstacle
    }

    /// <summary>
    /// The road is built out to this distance, and new obstacles, enemies and bosses appear here.
    /// </summary>
    public const float SpawnDistance = 1800f;

    public readonly Listener<RoadChunkModel> OnRoadChunkPassed = new Listener<RoadChunkModel>();
    public readonly Listener<ZoneTemplate, ZoneNotifyTypes> OnZoneChanged = new Listener<ZoneTemplate, ZoneNotifyTypes>();

    private readonly GameSessionModel session;
    /// <summary>
    /// The zone new chunks come from. It can run ahead of the session's ActiveZoneTemplate until
    /// its chunks are reached.
    /// </summary>
    private ZoneTemplate buildZone;
    private bool pendingTransition;
    private int chunkIndex;
    /// <summary>
    /// The far edge of the laid road, relative to the player. Scrolling pulls it back.
    /// </summary>
    private float builtTo;
    private RoadChunkTemplate lastLaid;
    /// <summary>
    /// The total scroll so far, which serves as the distance clock for sequences and their
    /// cooldowns.
    /// </summary>
    private float scrolled;
    /// <summary>
    /// Holds the fraction of scroll not yet counted, so the whole-unit countdowns lose nothing.
    /// </summary>
    private float countdownCarry;
    private ObstacleSequenceTemplate sequence;
    private int itemIndex;
    private float sequenceStart;
    private float sequenceTime;
    /// <summary>
    /// Either 1 or -1. It mirrors a flippable sequence's lanes.
    /// </summary>
    private float flip;
    /// <summary>
    /// Starts at 0, so the first sequence starts on the first tick.
    /// </summary>
    private float nextSequenceAt;

    public WorldBuilderStrategy(GameSessionModel session)
    {
        this.session = session;
        buildZone = session.ActiveZoneTemplate;
        OnZoneChanged.AddListener((zone, notify) =>
        {
            // Only a different zone requests a transition chunk and restarts chunk cycling at 0.
            // Refiring the current zone changes neither, though a transition already pending stays
            // pending.
            pendingTransition |= zone != buildZone;
            chunkIndex = zone != buildZone ? 0 : chunkIndex;
            buildZone = zone;
        });
    }

    // A chunk is passed, and its zone becomes active, when its near edge reaches 0.
    public void Tick(float deltaTime)
    {
        float delta = session.ScrollDelta;
        scrolled += delta;
        builtTo -= delta;
        foreach (RoadChunkModel chunk in session.RoadChunks.ToArray())
        {
            // Every chunk moves back by delta each tick. The first tick its near edge reaches 0
            // marks it passed and makes its zone the active one.
            if ((chunk.Runner.Distance -= delta) <= 0f && !chunk.Passed)
            {
                chunk.Passed = true;
                session.ActiveZoneTemplate = chunk.Zone;
                OnRoadChunkPassed.Fire(chunk);
            }
        }
        // A chunk is dropped once its far edge is behind DespawnDistance. For example, a chunk 500
        // long goes when its near edge drops below -900.
        session.RoadChunks.RemoveAll(c => c.Runner.Distance + c.Length < GameSessionModel.DespawnDistance);
        // May lay several chunks in one tick. On the first tick builtTo is 0, so the road from 0
        // out to 1800 is filled at once.
        while (builtTo < SpawnDistance)
        {
            LayChunk();
        }

        // Obstacles also move by their own speed per second. For example, speed 100 over 0.02 s
        // with a delta of 10 leaves them 8 units closer.
        session.Obstacles.ForEach(o => o.Runner.Distance += o.Definition.movementSpeed * deltaTime - delta);
        session.Obstacles.RemoveAll(o => o.Runner.Distance < GameSessionModel.DespawnDistance);
        session.Pickups.ForEach(p => p.Runner.Distance -= delta);
        session.Pickups.RemoveAll(p => p.Runner.Distance < GameSessionModel.DespawnDistance);

        TickSequence(deltaTime);
        // Example: deltas of 0.6 count 0 on the first tick, then 1 on the second (1.2 counts 1,
        // with 0.2 carried).
        countdownCarry += delta;
        int whole = (int)countdownCarry;
        countdownCarry -= whole;
        // Outside Playing, such as during StageComplete, the whole units already taken from the
        // carry are not counted down. So nothing spawns then, and that scroll is lost to the
        // countdowns.
        if (session.State != GameSessionModel.GameState.Playing)
        {
            return;
        }

        // Because the check short-circuits, the boss countdown does not advance while a boss is
        // alive, or in zones without a boss.
        if (session.Boss == null && session.ActiveZoneTemplate.boss != null && CountDown(StatType.DistanceToBoss, whole))
        {
            session.SpawnBoss(session.ActiveZoneTemplate.boss);
        }
        // The player's vehicle is always built from a PlayerVehicleTemplate in GameSessionModel,
        // so this cast holds.
        VehicleTemplate transformation = ((PlayerVehicleTemplate)session.PlayerVehicle.Template).transformation;
        // The countdown pauses while a transformation is the active vehicle.
        if (!session.ActiveVehicle.IsTransformation && transformation != null && CountDown(StatType.DistanceToTransformation, whole))
        {
            session.SpawnTransformation(transformation);
        }
    }

    private bool CountDown(StatType stat, int amount)
    {
        long left = session.Player.Stats.Get(stat) - amount;
        session.Player.Stats.Set(stat, left, current => true, triggerEvents: false);
        // Spawns once the stat reaches 0 or below. For example, 3 left with 5 counted gives -2 and
        // a spawn.
        return left <= 0;
    }

    private void LayChunk()
    {
        // Cycles through the zone's chunk list in order: with 3 chunks, it lays 0, 1, 2, 0 and so
        // on.
        RoadChunkTemplate template = buildZone.roadChunks[chunkIndex++ % buildZone.roadChunks.Length];
        RoadChunkModel chunk = new RoadChunkModel { GameSession = session, Zone = buildZone, Template = template };
        // A zone without a transition chunk gets no transition, but the pending flag is still
        // cleared below.
        chunk.IsTransition = pendingTransition && buildZone.transitionChunk != null;
        if (lastLaid == null || chunk.IsTransition)
        {
            // Records the first template ever laid, then, at each transition, the template laid
            // just before it.
            session.LastRoadChunkTemplate = lastLaid ?? template;
        }
        pendingTransition = false;
        lastLaid = template;
        // Placed flush against the previous chunk's far edge.
        chunk.Runner.Distance = builtTo;
        builtTo += chunk.Length;
        session.RoadChunks.Add(chunk);

        // A chunk starting at or behind 0, such as the very first one, gets no pickup.
        if (chunk.Runner.Distance > 0f && buildZone.pickupIds.Length > 0)
        {
            PickupModel pickup = new PickupModel(session.NextId(), session.Config.GetPickupDatabaseById(buildZone.pickupIds[Random.Range(0, buildZone.pickupIds.Length)]));
            // The integer Random.Range excludes its maximum, so the pickup lands on a whole lane
            // from -2 to 2.
            pickup.Runner.Position = Random.Range(-2, 3) * Runner.LaneWidth;
            // Centred along the chunk.
            pickup.Runner.Distance = chunk.Runner.Distance + chunk.Length * 0.5f;
            session.Pickups.Add(pickup);
        }
    }

    // Items spawn once their distance and time delays have passed.
    private void TickSequence(float deltaTime)
    {
        if (sequence == null)
        {
            if (scrolled >= nextSequenceAt)
            {
                StartSequence();
            }
            return;
        }

        sequenceTime += deltaTime;
        // itemIndex persists across ticks, so an item whose delays have not passed is retried next
        // tick and items always spawn in list order.
        for (; itemIndex < sequence.obstacles.Length; itemIndex++)
        {
            ObstacleSequenceItem item = sequence.obstacles[itemIndex];
            // Both delays count from the sequence start, so an item waits for its distance and its
            // time together.
            if (scrolled - sequenceStart < item.distanceDelay || sequenceTime < item.timeDelay)
            {
                return;
            }
            SpawnItem(item);
        }
        // The cooldown counts scroll from the moment the last item spawns.
        nextSequenceAt = scrolled + Random.Range(sequence.minSpawnCooldownDistance, sequence.maxSpawnCooldownDistance);
        sequence = null;
    }

    private void StartSequence()
    {
        ObstacleSequenceTemplate[] candidates = System.Array.ConvertAll(buildZone.obstacleSequenceIds, id => session.Config.GetObstacleSequenceDatabaseById(id));
        // Keeps only known sequences whose minDistance the race has travelled.
        candidates = System.Array.FindAll(candidates, c => c != null && session.DistanceTravelled >= c.minDistance);
        float pick = 0f;
        System.Array.ForEach(candidates, c => pick += c.weighting);
        pick = Random.Range(0f, pick);
        // A weighted pick. For example, with weights 1 and 3 and a pick of 2.5, the first leaves
        // 1.5 and the second leaves -1.5, so the second is chosen. With no candidates it gives
        // null, and the next tick tries again.
        sequence = System.Array.Find(candidates, c => (pick -= c.weighting) <= 0f);
        itemIndex = 0;
        sequenceStart = scrolled;
        sequenceTime = 0f;
        flip = sequence != null && sequence.flippable && Random.value < 0.5f ? -1f : 1f;
    }

    private void SpawnItem(ObstacleSequenceItem item)
    {
        // The default lane is mirrored for a flipped sequence. PlayerLane and RandomLane replace
        // it.
        float lane = item.spawnLane * flip;
        if (item.spawnPositionType == ObstacleSpawnType.PlayerLane)
        {
            lane = session.ActiveVehicle.Runner.Lane;
        }
        else if (item.spawnPositionType == ObstacleSpawnType.RandomLane)
        {
            lane = Random.Range(-2, 3);
        }
        // clampToLane rounds to a whole lane within -2 to 2. Without it, a fractional or wider
        // lane is kept as is.
        float position = (item.clampToLane ? Mathf.Clamp(Mathf.RoundToInt(lane), -2, 2) : lane) * Runner.LaneWidth;

        if (item.template != null)
        {
            ObstacleModel obstacle = new ObstacleModel(session.NextId(), item.template);
            obstacle.Runner.Position = position;
            // Starts at the spawn edge, pushed further out by the template's startDistance.
            obstacle.Runner.Distance = SpawnDistance + item.template.startDistance;
            session.Obstacles.Add(obstacle);
        }
        if (item.vehicle != null)
        {
            VehicleModel vehicle = new VehicleModel(session, item.vehicle, Teams.Enemy);
            vehicle.Runner.Position = position;
            // Enemy vehicles always enter at the spawn edge, and their NpcVehicleController takes
            // followPlayerSpeed from the item.
            vehicle.Runner.Distance = SpawnDistance;
            session.AddVehicle(vehicle, new NpcVehicleController { FollowPlayerSpeed = item.followPlayerSpeed });
        }
    }
}
