/*
 * Relays 2D trigger contacts between vehicle colliders to the vehicle models. When another
 * collider with this component enters, both sides must accept each other. The midpoint of the two
 * transforms is then sent either as a dodge event or as a collision to the owning model's
 * controller.
 */
using UnityEngine;

public class VehicleCollisionEvent : MonoBehaviour
{
    [SerializeField]
    //the top level vehicle gameobject containing this collider
    public VehicleView ParentVehicle;

    public bool OnlyCollideWithPlayer = false;
    public bool OnlySendDodgeEvent = false;

    protected void OnTriggerEnter2D(Collider2D other)
    {
        // ModelValid rejects views whose model was swapped or cleared since Init, so a reused
        // pooled vehicle does not report for an old model.
        if(other == null || ParentVehicle == null || !ParentVehicle.ModelValid)
        {
            return;
        }

        var otherEvent = other.transform.GetComponent<VehicleCollisionEvent>();
        // Dodge-only colliders are never accepted as the other party, so two dodge-only colliders
        // never report each other.
        if (otherEvent == null || otherEvent.ParentVehicle == null || otherEvent.OnlySendDodgeEvent)
        {
            return;
        }

        bool rejectedByThis = !CanCollideWith(otherEvent.ParentVehicle);
        bool rejectedByOther = !otherEvent.CanCollideWith(ParentVehicle);
        if (rejectedByThis || rejectedByOther)
        {
            return;
        }

        var center = Vector3.Lerp(other.transform.position, transform.position, 0.5f);
        if (OnlySendDodgeEvent)
        {
            ParentVehicle.Model.OnDodge(otherEvent.ParentVehicle.Model, center);
        }
        else
        {
            ParentVehicle.Model.Controller.CollisionEventFromView(otherEvent.ParentVehicle.Model, center);
        }
    }

    public bool CanCollideWith(VehicleView other)
    {
        // With OnlyCollideWithPlayer set, only Friendly-team vehicles are accepted; otherwise any
        // vehicle is.
        return OnlyCollideWithPlayer == false || other.Model.Team == Teams.Friendly;
    }
}
