/*
 * Shared race vocabulary: the two teams, a damage source tag, and interfaces for ticking, session
 * ids, collision and dodge markers, pooling and player input.
 */
using UnityEngine;

public enum Teams
{
    Friendly,
    Enemy
}

public class DamageSource
{
    /// <summary>
    /// Values set in the race code include "obstacle" and "screenwipe".
    /// </summary>
    public string type;
    public string id;
}

public interface ITickable
{
    void Tick(float deltaTime);
}

public interface IIdentifiable
{
    uint InstanceId { get; }
}

public interface ICollidable : IIdentifiable
{
}

public interface IDodgeable : IIdentifiable
{
}

public interface IController
{
    void CollisionEventFromView(VehicleModel vehicle, Vector3 point);
}

public interface IPoolableModel
{
    void PoolReset();
}

public interface IInputController : ITickable
{
    Runner Runner { get; }
    PlayerInputController.InputStates InputState { get; }
    void CleanTimescale();
}
