/*
 * MakeView places a pooled weapon prefab at its hardpoint and records the hardpoint's current shot
 * count, so shots fired before the view existed do not flash. Tick compares the count on each
 * call: any change shows the muzzle flash and starts its timer, and the flash hides once the timer
 * has finished.
 */
using UnityEngine;
using com.torvinex.pangolin.config;
using com.torvinex.utils;

// A vehicle's weapon; its muzzle flash shows for a moment after each shot of its hardpoint.
public class WeaponView : MonoBehaviour
{
    [SerializeField]
    private GameObject MuzzleFlash;
    private const float FlashDuration = 0.1f;

    private VehicleWeapons weapons;
    private WeaponHardpointItem hardpoint;
    private int shots;
    private readonly Timer flashTimer = new Timer();

    public PooledGameObject PooledObject
    {
        // The component is looked up on every read.
        get { return GetComponent<PooledGameObject>(); }
    }

    public static WeaponView MakeView(VehicleWeapons weapons, WeaponHardpointItem hardpoint, WeaponTemplate weapon, GameObject parent, GameObjectPool pool)
    {
        WeaponView prefab = ResourceCache.Load<WeaponView>(weapon.prefab);
        if (prefab == null)
        {
            Debug.LogError("FAILED to load " + weapon.prefab);
            return null;
        }

        WeaponView view = pool.TryGetC(prefab, parent.transform);
        // Hardpoint offsets are in the same units as the vehicle's weapon mount.
        view.transform.localPosition = new Vector3(hardpoint.position, hardpoint.distance) / 100;
        view.weapons = weapons;
        view.hardpoint = hardpoint;
        view.shots = weapons.ShotCount(hardpoint);
        view.MuzzleFlash.SetActive(false);
        return view;
    }

    public void Tick(float deltaTime)
    {
        int count = weapons.ShotCount(hardpoint);
        // Any difference counts as a shot, so several shots between ticks show as a single flash.
        if (count != shots)
        {
            shots = count;
            MuzzleFlash.SetActive(true);
            flashTimer.Start(FlashDuration);
        }
        else if (MuzzleFlash.activeSelf && flashTimer.Finished)
        {
            MuzzleFlash.SetActive(false);
        }
    }
}
