/*
 * Drives one vehicle in a race session. Init stores the session and model, sets the model's
 * controller back-reference and subscribes to buff events that add and remove shields; CleanUp
 * unsubscribes. Tick advances drones, rams by other-team vehicles deal damage, NPC-side dodges are
 * forwarded to the player's controller, and pickups move into the session's resources and the
 * player's stats.
 */
using UnityEngine;
using com.torvinex.pangolin.config;

public class BaseVehicleController : IController
{
    public GameSessionModel GameSession { get; private set; }
    public VehicleModel Model { get; private set; }
    public Health Health { get { return Model.Health; } }
    public Buffable Buffs { get { return Model.Buffs; } }
    public float FinalMoveSpeed { get { return Model.Template.moveSpeed; } }

    public virtual void Init(GameSessionModel gameSession, VehicleModel vehicle)
    {
        GameSession = gameSession;
        Model = vehicle;
        vehicle.Controller = this;
        Buffs.OnBuffActivatedEvent.AddListener(OnBuffActivated);
        Buffs.OnBuffDeactivatedEvent.AddListener(OnBuffDeactivated);
    }

    public virtual void CleanUp()
    {
        Buffs.OnBuffActivatedEvent.RemoveListener(OnBuffActivated);
        Buffs.OnBuffDeactivatedEvent.RemoveListener(OnBuffDeactivated);
    }

    public virtual void Tick(float deltaTime)
    {
        foreach (DroneModel drone in Model.Drones)
        {
            // Null drone entries are skipped.
            drone?.Tick();
        }
    }

    protected virtual void OnBuffActivated(BuffTemplate buff)
    {
        Health.AddShield(buff.shield);
    }

    protected virtual void OnBuffDeactivated(BuffTemplate buff)
    {
        Health.RemoveShield(buff.shield);
    }

    // A dodge seen by an NPC's dodge collider is the player's dodge of that NPC.
    public virtual void HandleDodge(IDodgeable other, Vector3 position)
    {
        VehicleModel player = other as VehicleModel;
        // An NPC forwards its own model, so the player's controller gets it as other and, being
        // the player's, forwards nothing.
        if (!Model.IsPlayer && player != null && player.IsPlayer)
        {
            player.Controller.HandleDodge(Model, position);
        }
    }

    // A rammed enemy deals its full health as damage.
    public virtual void HandleCollision(ICollidable other)
    {
        VehicleModel vehicle = other as VehicleModel;
        // Inactive vehicles, ones gone from the session, and same-team hits take no damage.
        if (Model.IsActive && GameSession.Vehicles.Contains(Model) && vehicle != null && vehicle.Team != Model.Team)
        {
            Health.TakeDamage(vehicle.Health.Max, new DamageSource { type = "vehicle", id = vehicle.Template.id }, false);
        }
    }

    public void CollisionEventFromView(VehicleModel vehicle, Vector3 point)
    {
        HandleCollision(vehicle);
    }

    public void CollectPickup(PickupModel pickup)
    {
        // Removal gates the reward, so a pickup collected twice pays once.
        if (GameSession.Pickups.Remove(pickup))
        {
            GameSession.SessionResources.Add(pickup.Template.resourceType, pickup.Template.amount);
            GameSession.Player.Stats.Add(StatType.PickupsCollected, 1);
        }
    }
}
