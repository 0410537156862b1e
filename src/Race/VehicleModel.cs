/*
 * Holds one vehicle's state: its team, runner, health, weapons, buffs, drones and upgrade levels.
 * A BaseVehicleController, set through GameSessionModel.AddVehicle, drives it, and OnActiveChanged
 * reports when it becomes active.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.pangolin.config;

public class VehicleModel : ICollidable, IDodgeable
{
    public class VehicleDefinition
    {
        public string CurrentSkin = string.Empty;
        public LiveryItem CurrentLivery;
    }

    public readonly Listener<bool> OnActiveChanged = new Listener<bool>();
    public readonly Runner Runner = new Runner();
    public readonly Buffable Buffs = new Buffable();
    public readonly VehicleDefinition Definition = new VehicleDefinition();
    public readonly GameSessionModel GameSession;
    public readonly VehicleTemplate Template;
    public readonly Health Health;
    public readonly VehicleWeapons Weapons;

    public Teams Team;
    public bool IsPlayer;
    public bool IsTransformation;
    public ZoneTemplate HomeZoneTemplate;
    public DroneModel[] Drones = new DroneModel[0];
    public Dictionary<string, int> Upgrades;
    public BaseVehicleController Controller;

    /// <summary>
    /// Starts true. IsActive fires OnActiveChanged only on a real change, so setting it to true
    /// while it is already true fires nothing.
    /// </summary>
    private bool isActive = true;

    // Enemies get more health as the race's difficulty rises.
    public VehicleModel(GameSessionModel gameSession, VehicleTemplate template, Teams team)
    {
        GameSession = gameSession;
        Template = template;
        Team = team;
        InstanceId = gameSession.NextId();
        // Scaled once, at construction. For example, an enemy with 100 health spawned at
        // difficulty 1.5 gets 150, while friendly vehicles keep the template value.
        Health = new Health(template.health * (team == Teams.Enemy ? gameSession.FinalDifficultyModifier : 1f));
        // A template without a weapon system gives VehicleWeapons no hardpoints, so it never
        // fires.
        Weapons = new VehicleWeapons(this, template.weaponSystem != null ? template.weaponSystem.weaponHardpoints : null);
    }

    public uint InstanceId { get; private set; }

    public bool IsActive
    {
        get { return isActive; }
        set
        {
            if (isActive != value)
            {
                isActive = value;
                OnActiveChanged.Fire(value);
            }
        }
    }

    public int GetDroneCount()
    {
        // Counts only the non-null drone entries.
        return System.Array.FindAll(Drones, d => d != null).Length;
    }

    // An empty upgrade ref is always unlocked.
    public bool IsUpgradeUnlocked(string upgradeRef)
    {
        return string.IsNullOrEmpty(upgradeRef) || GetUpgradeLevel(upgradeRef) > 0;
    }

    public int GetUpgradeLevel(string upgradeRef)
    {
        int level;
        // A null dictionary, a null ref or a missing key all give level 0.
        return Upgrades != null && upgradeRef != null && Upgrades.TryGetValue(upgradeRef, out level) ? level : 0;
    }

    public void OnDodge(IDodgeable other, Vector3 position)
    {
        // Dodge handling belongs to the controller.
        Controller.HandleDodge(other, position);
    }
}
