/*
 * One projectile's state, which GameSessionModel reuses from its pool. Reset gives each shot a
 * fresh id, direction and counters, then hands the model to its controller.
 */
using UnityEngine;
using com.torvinex.pangolin.config;

// Pooled by the session; Reset readies a recycled one for its next shot.
public class ProjectileModel
{
    public readonly ProjectileController Controller = new ProjectileController();
    public readonly Runner Runner = new Runner();

    public TargetType TargetType;
    public WeaponTemplate Definition;
    public Teams Team;
    public Buffable Buffs;
    public Vector3 Direction;
    public float Angle;
    public float RandomNumber;
    public float Duration;
    public int HitsRegistered;

    public WeaponTemplate Weapon { get { return Definition; } }

    public void Reset(GameSessionModel gameSession, WeaponTemplate weapon, Teams team, Buffable buffs, float position, float distance)
    {
        // A reused instance takes a new id on every shot.
        Controller.InstanceId = gameSession.NextId();
        Definition = weapon;
        TargetType = weapon.targetType;
        Team = team;
        Buffs = buffs;
        Runner.Position = position;
        Runner.Distance = distance;
        // Friendly shots travel up, towards higher Distance, and enemy shots travel down, which
        // matches Angle 0 or 180.
        Direction = team == Teams.Friendly ? Vector3.up : -Vector3.up;
        Angle = team == Teams.Friendly ? 0f : 180f;
        RandomNumber = Random.Range(-1f, 1f);
        // These are cleared here because a pooled instance keeps the values of its previous shot.
        Duration = 0f;
        HitsRegistered = 0;
        // The controller is reset before it is initialised with the refreshed model.
        Controller.PoolReset();
        Controller.InitModel(gameSession.PlayerInput);
        Controller.Init(gameSession, this);
    }
}
