/*
 * Fires the hardpoints of a vehicle or drone. GetWeapon picks the weapon for a slot and upgrade
 * level. TryShoot spawns a projectile through the session once that hardpoint's cooldown has
 * passed. The next-shot time and shot count are kept per hardpoint.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.pangolin.config;

// A hardpoint lists one weapon id per upgrade level and fires from its offset at its weapon's rate.
public class VehicleWeapons
{
    private readonly VehicleModel owner;
    private readonly WeaponHardpointItem[] hardpoints;
    private readonly Dictionary<WeaponHardpointItem, float> nextShot = new Dictionary<WeaponHardpointItem, float>();
    private readonly Dictionary<WeaponHardpointItem, int> shots = new Dictionary<WeaponHardpointItem, int>();

    public VehicleWeapons(VehicleModel owner, WeaponHardpointItem[] hardpoints)
    {
        this.owner = owner;
        this.hardpoints = hardpoints ?? new WeaponHardpointItem[0];
    }

    public WeaponTemplate GetWeapon(int slot, int upgradeLevel)
    {
        string[] ids = slot < hardpoints.Length ? hardpoints[slot].weaponIds : new string[0];
        // Example: with ids [a, b, c], level 0 or 1 gives a, level 2 gives b, and level 5 gives c.
        // An empty list or a slot out of range gives null.
        return ids.Length > 0 ? owner.GameSession.Config.GetWeaponDatabaseById(ids[Mathf.Clamp(upgradeLevel - 1, 0, ids.Length - 1)]) : null;
    }

    public int ShotCount(WeaponHardpointItem hardpoint)
    {
        int count;
        return shots.TryGetValue(hardpoint, out count) ? count : 0;
    }

    public void TryShoot(GameSessionModel gameSession, WeaponHardpointItem hardpoint, WeaponTemplate weapon, Buffable buffs, float distance, float position)
    {
        float next;
        // A hardpoint with no entry has never fired, so its first call shoots at once.
        if (weapon != null && !(nextShot.TryGetValue(hardpoint, out next) && gameSession.Time < next))
        {
            // The cooldown is the inverse of the fire rate: a fireRate of 4 allows a shot every
            // 0.25 s of session time.
            nextShot[hardpoint] = gameSession.Time + 1f / weapon.fireRate;
            shots[hardpoint] = ShotCount(hardpoint) + 1;
            // The shot starts offset from the given point by the hardpoint's own position and
            // distance.
            gameSession.SpawnProjectile(weapon, owner.Team, buffs, position + hardpoint.position, distance + hardpoint.distance);
        }
    }
}
