/*
 * An obstacle on the road with its own Buffable, seeded from the template's active buff. Its
 * damage source is tagged "obstacle" with the template id.
 */
using com.torvinex.pangolin.config;

public class ObstacleModel : ICollidable, IDodgeable
{
    public readonly Runner Runner = new Runner();
    public readonly Buffable Buffs = new Buffable();
    public readonly ObstacleTemplate Definition;

    public ObstacleModel(uint instanceId, ObstacleTemplate definition)
    {
        InstanceId = instanceId;
        Definition = definition;
        // AddBuff ignores null, so a template without an active buff leaves the Buffable empty.
        Buffs.AddBuff(definition.activeBuff);
    }

    public uint InstanceId { get; private set; }

    public DamageSource GetDamageSource()
    {
        return new DamageSource { type = "obstacle", id = Definition.id };
    }
}
