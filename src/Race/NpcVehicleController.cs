using UnityEngine;
using com.torvinex.pangolin.config;

// Drives NPCs and bosses: a vehicle with a move sequence follows its moves, others drive up the
// road at their own speed while the world scrolls past. Both fire all hardpoints once on screen.
public class NpcVehicleController : BaseVehicleController
{
    public float FollowPlayerSpeed;

    private int moveIndex;
    private float moveTime;
    private Vector2 moveFrom;

    public override void Init(GameSessionModel gameSession, VehicleModel vehicle)
    {
        base.Init(gameSession, vehicle);
        moveFrom = new Vector2(vehicle.Runner.Position, vehicle.Runner.Distance);
    }

    public override void Tick(float deltaTime)
    {
        base.Tick(deltaTime);

        if (!Health.IsAlive || Model.Runner.Distance < GameSessionModel.DespawnDistance)
        {
            GameSession.DestroyVehicleModel(Model);
            return;
        }

        MoveSequenceTemplate sequence = Model.Template.moveSequence;
        Runner runner = Model.Runner;
        if (sequence != null && sequence.moves.Length > 0)
        {
            MoveSequenceItem move = sequence.moves[moveIndex];
            moveTime += deltaTime;
            float t = move.travelDuration > 0f ? Mathf.Clamp01(moveTime / move.travelDuration) : 1f;
            runner.Position = Mathf.Lerp(moveFrom.x, move.position, t);
            runner.Distance = Mathf.Lerp(moveFrom.y, move.distance, t);
            if (moveTime >= move.travelDuration + move.stayDuration)
            {
                moveFrom = new Vector2(runner.Position, runner.Distance);
                moveTime = 0f;
                moveIndex = (moveIndex + 1) % sequence.moves.Length;
            }
        }
        else
        {
            runner.Distance += FinalMoveSpeed * GameSession.FinalDifficultyModifier * deltaTime - GameSession.ScrollDelta;
            float target = GameSession.ActiveVehicle.Runner.Position;
            runner.Position += Mathf.Clamp(target - runner.Position, -FollowPlayerSpeed * deltaTime, FollowPlayerSpeed * deltaTime);
        }

        float activation = sequence != null ? sequence.activationDistance : WorldBuilderStrategy.SpawnDistance;
        if (GameSession.State != GameSessionModel.GameState.Playing || runner.Distance > activation)
        {
            return;
        }

        WeaponHardpointItem[] hardpoints = Model.Template.weaponSystem != null ? Model.Template.weaponSystem.weaponHardpoints : new WeaponHardpointItem[0];
        for (int i = 0; i < hardpoints.Length; i++)
        {
            Model.Weapons.TryShoot(GameSession, hardpoints[i], Model.Weapons.GetWeapon(i, 0), Model.Buffs, runner.Distance, runner.Position);
        }
    }
}
