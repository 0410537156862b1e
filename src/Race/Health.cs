/*
 * Tracks a vehicle's hit points and a separate shield pool. It raises events when the shield comes
 * up or empties, when health drops, and on death.
 */
using UnityEngine;

public class Health
{
    public readonly Listener<float, float> OnHealthChanged = new Listener<float, float>();
    public readonly Listener<DamageSource> OnDeath = new Listener<DamageSource>();
    public readonly Listener OnShieldActivated = new Listener();
    public readonly Listener OnShieldDepleted = new Listener();

    public readonly float Max;
    public float Current;
    public float Shield;

    public Health(float max)
    {
        Max = Current = max;
    }

    public bool IsAlive { get { return Current > 0f; } }
    public float HealthPercentage { get { return Max > 0f ? Current / Max : 0f; } }

    public void AddShield(float amount)
    {
        // Activation fires only when the shield was at 0 before this call: adding 5 to 0 fires,
        // adding 5 to 3 does not.
        if (amount > 0f && (Shield += amount) == amount)
        {
            OnShieldActivated.Fire();
        }
    }

    public void RemoveShield(float amount)
    {
        // Clamped at 0, and depletion fires only on the call that empties a positive shield.
        if (amount > 0f && Shield > 0f && (Shield = Mathf.Max(0f, Shield - amount)) == 0f)
        {
            OnShieldDepleted.Fire();
        }
    }

    // The shield soaks damage first unless the hit is piercing; OnHealthChanged gets the new
    // health and the damage taken.
    public void TakeDamage(float amount, DamageSource source, bool piercing)
    {
        if (!piercing)
        {
            // Example: a shield of 30 and a hit of 50 absorb 30, the shield depletes, and 20
            // reaches health.
            float absorbed = Mathf.Min(Shield, amount);
            RemoveShield(absorbed);
            amount -= absorbed;
        }

        // Damage is ignored once health reaches 0, so OnDeath fires only on the hit that brings
        // Current to 0.
        if (IsAlive && amount > 0f)
        {
            float before = Current;
            Current = Mathf.Max(0f, Current - amount);
            OnHealthChanged.Fire(Current, before - Current);
            if (!IsAlive)
            {
                OnDeath.Fire(source);
            }
        }
    }
}
