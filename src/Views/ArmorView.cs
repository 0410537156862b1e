using UnityEngine;
using com.torvinex.utils;

// Armour over a vehicle; its plates drop off one by one as the vehicle's health falls.
public class ArmorView : MonoBehaviour
{
    [SerializeField]
    private GameObject[] Plates = new GameObject[0];

    private VehicleModel model;

    public static ArmorView MakeView(VehicleModel model, GameObject parent, GameObjectPool pool)
    {
        ArmorView prefab = ResourceCache.Load<ArmorView>(model.Template.armorPrefab);
        if (prefab == null)
        {
            Debug.LogError("FAILED to load " + model.Template.armorPrefab);
            return null;
        }

        // A reused vehicle still carries the armour of its previous model.
        foreach (ArmorView old in parent.GetComponentsInChildren<ArmorView>(true))
        {
            GameObjectPool.Release(old);
        }

        ArmorView view = pool.TryGetC(prefab, parent.transform);
        view.model = model;
        view.Update();
        return view;
    }

    protected void Update()
    {
        // With 3 plates: above 2/3 health all show, above 1/3 two, above 0 one.
        for (int i = 0; i < Plates.Length; i++)
        {
            Plates[i].SetActive(model.Health.HealthPercentage > (float)i / Plates.Length);
        }
    }
}
