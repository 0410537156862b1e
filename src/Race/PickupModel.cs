/*
 * A pickup that WorldBuilderStrategy places on the road, holding its template and a session-issued
 * id.
 */
using com.torvinex.pangolin.config;

public class PickupModel : ICollidable
{
    public readonly Runner Runner = new Runner();
    public readonly PickupTemplate Template;

    public PickupModel(uint instanceId, PickupTemplate template)
    {
        InstanceId = instanceId;
        Template = template;
    }

    public uint InstanceId { get; private set; }
}
