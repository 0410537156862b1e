using UnityEngine;
using com.torvinex.pangolin.config;
using com.torvinex.utils;

// A weapon mounted on a vehicle; its muzzle flash shows for a moment after each shot of its hardpoint.
public class WeaponView : MonoBehaviour, IPoolableGameObject
{
    [SerializeField]
    private GameObject MuzzleFlash;
    [SerializeField]
    private float FlashDuration = 0.1f;

    private VehicleWeapons weapons;
    private WeaponHardpointItem hardpoint;
    private int shots;
    private readonly Timer flashTimer = new Timer();

    public PooledGameObject PooledObject { get; private set; }
    public WeaponTemplate Weapon { get; private set; }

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
        view.Weapon = weapon;
        view.shots = weapons.ShotCount(hardpoint);
        view.MuzzleFlash.SetActive(false);
        return view;
    }

    public void Tick(float deltaTime)
    {
        int count = weapons.ShotCount(hardpoint);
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

    public void OnPoolAwake()
    {
        if (PooledObject == null)
        {
            PooledObject = GetComponent<PooledGameObject>();
        }
    }

    public void OnPoolSleep()
    {
        weapons = null;
        hardpoint = null;
        Weapon = null;
    }
}
