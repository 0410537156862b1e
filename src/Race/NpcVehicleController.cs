/*
 * Drives one non-player vehicle each tick. After the base tick, it removes the vehicle once it is
 * dead or has fallen behind. It then moves the vehicle's runner and fires its weapons. moveIndex,
 * moveTime and moveFrom carry a boss's progress through its sequence across ticks.
 */
using UnityEngine;
using com.torvinex.pangolin.config;

// A vehicle with a move sequence (a boss) follows its moves; others drive up the road at their own
// speed while the world scrolls past. Both fire every hardpoint once within range.
public class NpcVehicleController : BaseVehicleController
{
    public float FollowPlayerSpeed;

    private int moveIndex;
    private float moveTime;
    private Vector2 moveFrom;

    public override void Tick(float deltaTime)
    {
        base.Tick(deltaTime);
        Runner runner = Model.Runner;
        // Returning here keeps a destroyed model from being moved or firing.
        if (!Health.IsAlive || runner.Distance < GameSessionModel.DespawnDistance)
        {
            GameSession.DestroyVehicleModel(Model);
            return;
        }

        MoveSequenceTemplate sequence = Model.Template.moveSequence;
        if (sequence != null && sequence.moves.Length > 0)
        {
            MoveSequenceItem move = sequence.moves[moveIndex];
            // A zero moveTime marks the start of a move. The current spot is captured so the lerp
            // starts where the vehicle actually is.
            if (moveTime == 0f)
            {
                moveFrom = new Vector2(runner.Position, runner.Distance);
            }
            moveTime += deltaTime;
            // With travelDuration 2 and moveTime 0.5, t is 0.25. A zero duration jumps straight to
            // the target.
            float t = move.travelDuration > 0f ? Mathf.Clamp01(moveTime / move.travelDuration) : 1f;
            runner.Position = Mathf.Lerp(moveFrom.x, move.position, t);
            runner.Distance = Mathf.Lerp(moveFrom.y, move.distance, t);
            // The vehicle holds at the target for stayDuration, then the index wraps. With 3
            // moves, index 2 goes to 0.
            if (moveTime >= move.travelDuration + move.stayDuration)
            {
                moveTime = 0f;
                moveIndex = (moveIndex + 1) % sequence.moves.Length;
            }
        }
        else
        {
            float step = FollowPlayerSpeed * deltaTime;
            // Own speed, scaled by difficulty, minus the world scroll gives the net movement along
            // the road.
            runner.Distance += FinalMoveSpeed * GameSession.FinalDifficultyModifier * deltaTime - GameSession.ScrollDelta;
            // Sideways movement is capped per tick. At speed 2 and deltaTime 0.5, it moves at most
            // 1 toward the player's Position.
            runner.Position += Mathf.Clamp(GameSession.ActiveVehicle.Runner.Position - runner.Position, -step, step);
        }

        float activation = sequence != null ? sequence.activationDistance : WorldBuilderStrategy.SpawnDistance;
        if (GameSession.State == GameSessionModel.GameState.Playing && runner.Distance <= activation && Model.Template.weaponSystem != null)
        {
            WeaponHardpointItem[] hardpoints = Model.Template.weaponSystem.weaponHardpoints;
            for (int i = 0; i < hardpoints.Length; i++)
            {
                // Hardpoint i always fires weapon slot (i, 0).
                Model.Weapons.TryShoot(GameSession, hardpoints[i], Model.Weapons.GetWeapon(i, 0), Model.Buffs, runner.Distance, runner.Position);
            }
        }
    }
}
