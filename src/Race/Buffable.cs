using System.Collections.Generic;
using com.torvinex.pangolin.config;

// One entry per stack; buffs last the race, single-use ones until UseSingleUse.
public class Buffable
{
    public readonly Listener<BuffTemplate> OnBuffActivatedEvent = new Listener<BuffTemplate>();
    public readonly Listener<BuffTemplate> OnBuffDeactivatedEvent = new Listener<BuffTemplate>();

    private readonly List<BuffTemplate> stacks = new List<BuffTemplate>();

    public bool Piercing { get { return stacks.Exists(b => b.piercing); } }
    public float DamageModifier { get { return Sum(b => b.damageModifier); } }
    public float ScoreModifier { get { return Sum(b => b.scoreModifier); } }
    public float CollisionScaleModifier { get { return Sum(b => b.collisionScaleModifier); } }

    // A kill scores critical while a score buff is active.
    public bool Critical { get { return ScoreModifier > 1f; } }

    public int GetStackCount(BuffTemplate buff)
    {
        return stacks.FindAll(b => b == buff).Count;
    }

    public void AddBuff(BuffTemplate buff)
    {
        if (buff != null)
        {
            stacks.Add(buff);
            OnBuffActivatedEvent.Fire(buff);
        }
    }

    // The event fires while the stack is still counted.
    public void UseSingleUse()
    {
        foreach (BuffTemplate buff in stacks.FindAll(b => b.lifeTimeType == BuffLifetimeType.SingleUse))
        {
            OnBuffDeactivatedEvent.Fire(buff);
            stacks.Remove(buff);
        }
    }

    private float Sum(System.Func<BuffTemplate, float> modifier)
    {
        float sum = 1f;
        stacks.ForEach(b => sum += modifier(b));
        return sum;
    }
}
