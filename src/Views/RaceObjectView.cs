/*
 * MakeView takes a pooled copy of the cached prefab, binds the model, runner and pool, scales the
 * sprite to the world size and places it with Tick(0). Each Tick moves the view to its runner's
 * location and turns projectiles to their angle. Trigger hits with vehicles go one of three ways:
 * dodge sensors report obstacles only, projectiles go to their own controller, and any other model
 * goes to the vehicle's controller as a collision.
 */
using UnityEngine;
using com.torvinex.utils;

// View of an obstacle, pickup, projectile or drone following its runner; its trigger collider (drones
// have none) hands hits with vehicles on as VehicleCollisionEvent does.
public class RaceObjectView : MonoBehaviour, ITickable
{
    // Used when the model gives no world size.
    [SerializeField]
    private float WorldSize = 20f;
    // Projectiles play this where they hit.
    [SerializeField]
    private GameObject HitEffect;

    private Runner runner;
    private GameObjectPool pool;

    public object Model { get; private set; }

    public static RaceObjectView MakeView(object model, Runner runner, string prefabPath, float worldSize, GameObject parent, GameObjectPool pool)
    {
        RaceObjectView prefab = ResourceCache.Load<RaceObjectView>(prefabPath);
        if (prefab == null)
        {
            Debug.LogWarning("FAILED to load " + prefabPath);
            return null;
        }

        RaceObjectView view = pool.TryGetC(prefab, parent.transform);
        view.Model = model;
        view.runner = runner;
        view.pool = pool;
        SpriteRenderer sprite = view.GetComponent<SpriteRenderer>();
        // A world size of 0 falls back to the prefab's: a prefab size of 20 over a sprite 0.4
        // units high gives a scale of 50.
        float scale = ViewManager.CalculateWorldScale(worldSize > 0f ? worldSize : prefab.WorldSize, sprite.sprite.bounds.size.y);
        view.transform.localScale = new Vector3(scale, scale, 1);
        view.Tick(0f);
        return view;
    }

    public void Tick(float deltaTime)
    {
        transform.position = runner.Location;
        if (Model is ProjectileModel projectile)
        {
            transform.rotation = Quaternion.Euler(0, 0, projectile.Angle);
        }
    }

    protected void OnTriggerEnter2D(Collider2D other)
    {
        var vehicleEvent = other.transform.GetComponent<VehicleCollisionEvent>();
        // Colliders without the event component, without a parent vehicle, or whose vehicle model
        // is not valid are ignored.
        if (vehicleEvent == null || vehicleEvent.ParentVehicle == null || !vehicleEvent.ParentVehicle.ModelValid)
        {
            return;
        }

        VehicleModel vehicle = vehicleEvent.ParentVehicle.Model;
        var center = Vector3.Lerp(other.transform.position, transform.position, 0.5f);
        if (vehicleEvent.OnlySendDodgeEvent)
        {
            // Only obstacles can be dodged.
            if (Model is ObstacleModel obstacle)
            {
                vehicle.OnDodge(obstacle, center);
            }
        }
        else if (Model is ProjectileModel projectile)
        {
            // Comparing the hit count before and after the call shows whether the controller
            // counted this hit; only then is the effect spawned.
            int hits = projectile.HitsRegistered;
            projectile.Controller.CollisionEventFromView(vehicle, center);
            if (projectile.HitsRegistered > hits && HitEffect != null)
            {
                pool.TryGet(HitEffect, transform.parent).transform.position = center;
            }
        }
        else if (vehicle.Controller != null)
        {
            vehicle.Controller.HandleCollision((ICollidable)Model);
        }
    }
}
