/*
 * Holds the player's resource balances and the fuel-key timer. Gains go through Change and raise
 * ResourceAddedEvent, Spend refuses overdrafts, and SpendKey with CheckForKeyRefresh regenerate
 * keys from NextKeyMs; Level is read from Xp against the config's level table.
 */
using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.resources;
using Newtonsoft.Json;

public class PlayerResources : PlayerProfilePart
{
    // Fuel keys: a race costs one.
    public const ResourceType KeyType = ResourceType.SoftCurrency2;

    public ResourcesCollection Balance = new ResourcesCollection();
    // When the next fuel key arrives; 0 while the keys are full.
    public long NextKeyMs;

    static GlobalConfig Global { get { return PlayerProfile.Config.GlobalConfig; } }

    public int Get(ResourceType type)
    {
        return Balance.Get(type);
    }

    public void Add(ResourceType type, int amount)
    {
        Change(type, amount, true);
        Profile.Dirty = true;
    }

    /// <summary>
    /// Zero and negative amounts are ignored here, so Add never lowers a balance.
    /// </summary>
    void Change(ResourceType type, int amount, bool triggerEvents)
    {
        if (amount > 0)
        {
            Balance.Add(type, amount);
            if (triggerEvents)
            {
                Profile.EventBus.Fire(new ResourceAddedEvent { type = type, delta = amount });
            }
        }
    }

    public bool Spend(ResourceType type, int amount)
    {
        if (amount < 0 || Get(type) < amount)
        {
            return false;
        }
        Balance.Add(type, -amount);
        Profile.Dirty = true;
        return true;
    }

    public bool SpendKey()
    {
        bool spent = Spend(KeyType, 1);
        // Starts the timer only when idle, so spending more keys does not reset a running
        // countdown.
        if (spent && NextKeyMs == 0)
        {
            NextKeyMs = PlayerProfile.NowMs + Global.KeyRefreshSeconds * 1000L;
        }
        return spent;
    }

    // One key per KeyRefreshSeconds up to MaxKeys, counting the time the game was closed.
    public void CheckForKeyRefresh()
    {
        int missing = Global.MaxKeys - Get(KeyType);
        long now = PlayerProfile.NowMs, period = Math.Max(1, Global.KeyRefreshSeconds) * 1000L;
        if (missing <= 0 || NextKeyMs == 0)
        {
            // Full keys stop the timer; keys short with no timer start a fresh period.
            long next = missing <= 0 ? 0 : now + period;
            Profile.Dirty |= next != NextKeyMs;
            NextKeyMs = next;
        }
        else if (now >= NextKeyMs)
        {
            // e.g. period 60 s, NextKeyMs 100 s past, 5 missing: due = min(5, 1 + 1) = 2, and
            // NextKeyMs moves 120 s on, to 20 s from now.
            int due = (int)Math.Min(missing, 1 + (now - NextKeyMs) / period);
            NextKeyMs = due == missing ? 0 : NextKeyMs + due * period;
            Add(KeyType, due);
        }
    }

    [JsonIgnore]
    public int Level
    {
        get
        {
            int xp = Get(ResourceType.Xp);
            // e.g. XpRequired 0, 100, 250 and 120 Xp gives index 1, level 2; Xp below every entry
            // gives 1.
            return Math.Max(1, Array.FindLastIndex(PlayerProfile.Config.PlayerLevelDatabase, l => l.XpRequired <= xp) + 1);
        }
    }

    public PlayerLevelTemplate GetLevel(int level)
    {
        PlayerLevelTemplate[] levels = PlayerProfile.Config.PlayerLevelDatabase;
        return level >= 1 && level <= levels.Length ? levels[level - 1] : null;
    }

    public void Add(ResourcesCollection resources, bool triggerEvents, bool save)
    {
        Apply(resources, triggerEvents, false, save);
    }

    // Negative amounts are spent (down to zero) only when allowNegative.
    internal void Apply(ResourcesCollection resources, bool triggerEvents, bool allowNegative, bool save)
    {
        foreach (var pair in resources.Amounts)
        {
            Change(pair.Key, pair.Value, triggerEvents);
            if (allowNegative && pair.Value < 0)
            {
                // Change skipped the negative amount; this subtracts at most the balance, e.g.
                // balance 3 with -5 leaves 0.
                Balance.Add(pair.Key, -Math.Min(-pair.Value, Get(pair.Key)));
            }
        }
        // save can only set the dirty flag, never clear it.
        Profile.Dirty |= save;
    }

    internal void Grant(Resource[] rewards)
    {
        foreach (Resource reward in rewards)
        {
            Add(reward.type, reward.amount);
        }
    }
}
