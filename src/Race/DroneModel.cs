/*
 * Places a drone beside its owner on every tick and gives it its own weapons, built from the drone
 * template's hardpoints. Upgrade levels are read from the owner.
 */
using com.torvinex.pangolin.config;

// A drone flies beside its owner, alternating sides by slot.
public class DroneModel
{
    public readonly Runner runner = new Runner();
    public readonly DroneTemplate Template;
    public readonly VehicleWeapons Weapons;

    private readonly VehicleModel owner;
    private readonly int slot;

    public DroneModel(VehicleModel owner, DroneTemplate template, int slot)
    {
        this.owner = owner;
        this.slot = slot;
        Template = template;
        Weapons = new VehicleWeapons(owner, template.weaponHardpoints);
    }

    public int GetUpgradeLevel(string upgradeRef)
    {
        return owner.GetUpgradeLevel(upgradeRef);
    }

    public void Tick()
    {
        // Example: slot 0 sits at the owner's position -90, slot 1 at +90, slot 2 at -180 and slot
        // 3 at +180. Every drone sits 40 units behind the owner in Distance.
        runner.Position = owner.Runner.Position + (slot % 2 == 0 ? -90f : 90f) * (slot / 2 + 1);
        runner.Distance = owner.Runner.Distance - 40f;
    }
}
