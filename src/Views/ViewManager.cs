using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.utils;

// Each frame: views for the session's new models, pooled back once their model has gone, ticks.
public class ViewManager : MonoBehaviour
{
    // A model whose prefab failed to load keeps a null view (no retry).
    private readonly Dictionary<object, ITickable> views = new Dictionary<object, ITickable>();
    private readonly HashSet<object> live = new HashSet<object>();

    public GameSessionModel Session { get; private set; }
    public GameObjectPool Pool { get; private set; }

    public static ViewManager Create(GameSessionModel session)
    {
        ViewManager manager = new GameObject("ViewManager").AddComponent<ViewManager>();
        manager.Session = session;
        manager.Pool = new GameObjectPool(manager.transform);
        return manager;
    }

    // For example, a vehicle of world size 80 drawn with a 0.8-unit sprite is scaled by 100.
    public static float CalculateWorldScale(float worldSize, float spriteHeight)
    {
        return worldSize / spriteHeight;
    }

    protected void LateUpdate()
    {
        live.Clear();
        foreach (RoadChunkModel m in Session.RoadChunks)
        {
            Show(m, () => RoadChunkView.MakeView(m, gameObject, Pool));
        }
        foreach (VehicleModel m in Session.Vehicles)
        {
            Show(m, () => VehicleView.MakeView(m, gameObject, Pool));
            // A drone shows only while its vehicle does (not while a transformation hides it).
            foreach (DroneModel d in m.Drones.Where(d => d != null && m.IsActive))
            {
                Show(d, () => RaceObjectView.MakeView(d, d.runner, d.Template.prefab, 0f, gameObject, Pool));
            }
        }
        foreach (ObstacleModel m in Session.Obstacles)
        {
            Show(m, () => RaceObjectView.MakeView(m, m.Runner, m.Definition.prefab, m.Definition.worldSize, gameObject, Pool));
        }
        foreach (PickupModel m in Session.Pickups)
        {
            Show(m, () => RaceObjectView.MakeView(m, m.Runner, m.Template.prefab, m.Template.worldSize, gameObject, Pool));
        }
        foreach (ProjectileModel m in Session.Projectiles)
        {
            Show(m, () => RaceObjectView.MakeView(m, m.Runner, m.Definition.projectilePrefab, 0f, gameObject, Pool));
        }

        foreach (object model in views.Keys.Where(m => !live.Contains(m)).ToList())
        {
            Component view = (Component)views[model];
            views.Remove(model);
            if (view is VehicleView vehicle && !((VehicleModel)model).Health.IsAlive)
            {
                vehicle.Explode();
            }
            if (view != null)
            {
                GameObjectPool.Release(view);
            }
        }

        foreach (ITickable view in views.Values.Where(v => v != null))
        {
            view.Tick(Time.deltaTime);
        }
    }

    private void Show(object model, Func<ITickable> make)
    {
        live.Add(model);
        if (!views.ContainsKey(model))
        {
            views[model] = make();
        }
    }
}
