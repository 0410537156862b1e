/*
 * Stores statistics per scope, always in Lifetime and also in every active scope, with login
 * times, purchase records and race-time mission tags. Add and Set go through Change, which writes
 * each of those scopes, marks the profile dirty and passes the lifetime delta to
 * PlayerMissions.OnStatAdded. Config conditions test a stat in a chosen scope, and tags decide
 * which stat changes count toward missions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using Newtonsoft.Json;

public class PlayerStats : PlayerProfilePart
{
    public enum TestTypes
    {
        And,
        Or
    }

    /// <summary>
    /// A removed scope's values stay here but receive no further changes.
    /// </summary>
    public Dictionary<StatScopeType, Dictionary<StatType, long>> Scopes = new Dictionary<StatScopeType, Dictionary<StatType, long>>();
    public HashSet<StatScopeType> ActiveScopes = new HashSet<StatScopeType>();
    public DateTime LastLoginTime, PreviousLoginTime;
    public List<PurchaseRecord> Purchases = new List<PurchaseRecord>();

    // Mission tags are race state, counted (buffs may share one) and not saved.
    readonly Dictionary<MissionTagType, int> tags = new Dictionary<MissionTagType, int>();

    [JsonIgnore]
    public PurchaseRecord LastPurchaseStat { get { return Purchases.Where(p => p.Type == PurchaseRecordType.ShopItemId).OrderBy(p => p.LastPurchaseMs).LastOrDefault(); } }

    [JsonIgnore]
    public DateTime LastPurchaseDay { get { return DateTimeOffset.FromUnixTimeMilliseconds(LastPurchaseStat?.LastPurchaseMs ?? 0).UtcDateTime.Date; } }

    public long Get(StatType stat, StatScopeType scope = StatScopeType.Lifetime)
    {
        // A missing scope or stat reads as 0.
        return Scopes.TryGetValue(scope, out var values) ? values.GetValueOrDefault(stat) : 0;
    }

    // Changes count in the lifetime scope and every active scope; condition tests the lifetime value.
    void Change(StatType stat, Func<long, long> change, Func<long, bool> condition, bool triggerEvents)
    {
        long before = Get(stat);
        // A failed condition skips everything: no write, dirty flag or mission update.
        if (condition != null && !condition(before))
        {
            return;
        }
        // Distinct keeps Lifetime from changing twice if it is also active; e.g. Add 5 with one
        // other scope active raises both by 5.
        foreach (StatScopeType scope in ActiveScopes.Append(StatScopeType.Lifetime).Distinct())
        {
            if (!Scopes.TryGetValue(scope, out var values))
            {
                values = new Dictionary<StatType, long>();
                Scopes[scope] = values;
            }
            values[stat] = change(values.GetValueOrDefault(stat));
        }
        Profile.Dirty = true;
        if (triggerEvents)
        {
            // The delta comes from Lifetime, so a Set below the old value gives a negative delta
            // that missions ignore.
            Profile.Missions.OnStatAdded(stat, Get(stat) - before);
        }
    }

    public void Add(StatType stat, long amount, Func<long, bool> condition = null)
    {
        Change(stat, value => value + amount, condition, true);
    }

    public void Set(StatType stat, long value, Func<long, bool> condition = null, bool triggerEvents = true)
    {
        Change(stat, _ => value, condition, triggerEvents);
    }

    // Adding a scope starts its values from zero.
    public void AddScope(StatScopeType scope)
    {
        // Re-adding an already active scope also resets it.
        Scopes[scope] = new Dictionary<StatType, long>();
        ActiveScopes.Add(scope);
    }

    public void RemoveScope(StatScopeType scope)
    {
        ActiveScopes.Remove(scope);
    }

    public bool CheckCondition(StatCondition condition)
    {
        long value = Get(condition.Stat, condition.Scope);
        switch (condition.Test)
        {
            case EqualityType.Equal: return value == condition.Amount;
            case EqualityType.NotEqual: return value != condition.Amount;
            case EqualityType.Greater: return value > condition.Amount;
            case EqualityType.GreaterOrEqual: return value >= condition.Amount;
            case EqualityType.Less: return value < condition.Amount;
            // Any other test value acts as less-or-equal.
            default: return value <= condition.Amount;
        }
    }

    public bool CheckConditions(StatCondition[] conditions, TestTypes test)
    {
        // A null or empty list passes under both And and Or.
        return conditions == null || conditions.Length == 0
            || (test == TestTypes.And ? conditions.All(CheckCondition) : conditions.Any(CheckCondition));
    }

    public void RegisterLoginTime(DateTime now)
    {
        // The first login sets both times to now.
        PreviousLoginTime = LastLoginTime == default(DateTime) ? now : LastLoginTime;
        LastLoginTime = now;
        Profile.Dirty = true;
    }

    public PurchaseRecord GetPurchaseRecord(string id, PurchaseRecordType type)
    {
        return Purchases.Find(p => p.Id == id && p.Type == type);
    }

    internal void RecordPurchase(string id, PurchaseRecordType type)
    {
        if (!string.IsNullOrEmpty(id))
        {
            PurchaseRecord record = GetPurchaseRecord(id, type);
            if (record == null)
            {
                Purchases.Add(record = new PurchaseRecord { Id = id, Type = type });
            }
            // e.g. a second purchase of one id sets the count to 2 and the time to now.
            record.PurchaseCount++;
            record.LastPurchaseMs = PlayerProfile.NowMs;
            Profile.Dirty = true;
        }
    }

    public void AddTag(MissionTagType tag)
    {
        tags[tag] = tags.GetValueOrDefault(tag) + 1;
    }

    public void RemoveTag(MissionTagType tag)
    {
        // Decrements, dropping the key at a count of 1 or when absent.
        if (tags.TryGetValue(tag, out int count) && count > 1)
        {
            tags[tag] = count - 1;
        }
        else
        {
            tags.Remove(tag);
        }
    }

    public void SetTag(MissionTagType tag, bool on)
    {
        if (!on)
        {
            tags.Remove(tag);
        }
        else
        {
            // Ignores the count: off clears every holder, and on keeps an existing count.
            tags.TryAdd(tag, 1);
        }
    }

    public bool HasTag(MissionTagType tag)
    {
        // None always passes, so untagged missions count at any time.
        return tag == MissionTagType.None || tags.ContainsKey(tag);
    }
}
