/*
 * Keeps the player's active missions in GlobalConfig.ActiveMissionCount slots, where a slot
 * emptied by removing a mission recharges for MissionRechargeSeconds before refilling. PlayerStats
 * feeds stat deltas to OnStatAdded, which advances matching missions until Complete; Resolve pays
 * and marks them Resolved, and RefreshDailyMissions later drops resolved ones and fills free slots
 * through NextTemplate. Changes mark the profile dirty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using Newtonsoft.Json;

public class PlayerMissions : PlayerProfilePart
{
    public class MissionState
    {
        public string Id;
        public int Progress;
        /// <summary>
        /// Complete is set once Progress reaches the target; Resolved once Resolve has paid.
        /// </summary>
        public bool Complete, Resolved;
    }

    public class MissionEntry
    {
        public MissionState Entry;

        [JsonIgnore] public MissionTemplate Template { get { return PlayerProfile.Config.GetMissionDatabaseById(Entry.Id); } }

        public static MissionEntry Of(MissionTemplate template)
        {
            return new MissionEntry { Entry = new MissionState { Id = template.id } };
        }
    }

    public List<MissionEntry> ActiveMissions = new List<MissionEntry>();
    // Recharge end times of emptied slots, oldest first.
    public List<long> SlotReadyMs = new List<long>();
    // Resolved tutorial and legacy missions are not offered again.
    public List<string> CompletedIds = new List<string>();

    [JsonIgnore] public int ActiveMissionCount { get { return ActiveMissions.Count; } }

    // forceSlots: recharging slots refilled at once.
    public void RefreshDailyMissions(bool removeResolved, bool triggerEvents, int forceSlots = 0, MissionCategoryType category = MissionCategoryType.Daily)
    {
        long now = PlayerProfile.NowMs;
        GlobalConfig global = PlayerProfile.Config.GlobalConfig;
        // Missions whose id left the config are dropped too, and each removal costs a recharging
        // slot.
        int removed = removeResolved ? ActiveMissions.RemoveAll(m => m.Entry.Resolved || m.Template == null) : 0;
        // e.g. two removed, 600 s recharge, now 1,000,000 ms: two entries at 1,600,000 are
        // appended.
        SlotReadyMs.AddRange(Enumerable.Repeat(now + global.MissionRechargeSeconds * 1000L, removed));
        bool changed = removed + SlotReadyMs.RemoveAll(t => t <= now) > 0;
        while (forceSlots > 0 && SlotReadyMs.Count > 0)
        {
            // Index 0 ends soonest, so forced refills skip the nearest recharges first.
            SlotReadyMs.RemoveAt(0);
            forceSlots--;
            changed = true;
        }
        MissionTemplate next;
        // Recharging slots count as filled; e.g. 3 slots with one active and one recharging adds
        // one mission, or none if no template is free.
        while (ActiveMissions.Count + SlotReadyMs.Count < global.ActiveMissionCount && (next = NextTemplate(category)) != null)
        {
            ActiveMissions.Add(MissionEntry.Of(next));
            changed = true;
        }
        if (changed)
        {
            Profile.Dirty = true;
            if (triggerEvents)
            {
                Profile.EventBus.Fire(new MissionRefreshFinished());
            }
        }
    }

    // One tutorial and one legacy mission at a time (config order) first, then a random one of the category.
    MissionTemplate NextTemplate(MissionCategoryType category)
    {
        GameConfig config = PlayerProfile.Config;
        // Free templates are not active, not in CompletedIds and not the mission of any configured
        // event.
        MissionTemplate[] free = config.MissionDatabase.Where(t => !ActiveMissions.Exists(m => m.Entry.Id == t.id)
            && !CompletedIds.Contains(t.id) && !config.EventDatabase.Any(e => e.Mission_id == t.id)).ToArray();
        foreach (var single in new[] { MissionCategoryType.Tutorial, MissionCategoryType.Legacy })
        {
            MissionTemplate first = free.FirstOrDefault(t => t.Category == single);
            // Tutorial is checked before legacy, so with both free and neither active the tutorial
            // comes first and the legacy one on the next call.
            if (first != null && !ActiveMissions.Exists(m => m.Template?.Category == single))
            {
                return first;
            }
        }
        MissionTemplate[] pool = free.Where(t => t.Category == category).ToArray();
        return pool.Length == 0 ? null : pool[UnityEngine.Random.Range(0, pool.Length)];
    }

    public void CheckForJobRefresh()
    {
        long now = PlayerProfile.NowMs;
        if (SlotReadyMs.Exists(t => t <= now))
        {
            // Only a finished recharge triggers a refresh, and it keeps resolved missions in
            // place.
            RefreshDailyMissions(false, true);
        }
    }

    public float GetRechargeSecondsLeft(int slot)
    {
        // slot indexes recharge entries, not missions; e.g. an end 5,500 ms ahead gives 5.5, and a
        // missing slot gives 0.
        return slot < SlotReadyMs.Count ? Math.Max(0f, (SlotReadyMs[slot] - PlayerProfile.NowMs) / 1000f) : 0f;
    }

    internal void OnStatAdded(StatType stat, long amount)
    {
        foreach (MissionEntry mission in ActiveMissions.Append(Profile.Events.ActiveMission))
        {
            MissionTemplate template = mission?.Template;
            if (amount > 0 && template != null && !mission.Entry.Complete && template.Stat == stat && Profile.Stats.HasTag(template.Tag))
            {
                // Only positive deltas count; e.g. target 10, progress 8, amount 5 gives 10 and
                // Complete.
                mission.Entry.Progress = (int)Math.Min(template.Target, mission.Entry.Progress + amount);
                mission.Entry.Complete = mission.Entry.Progress >= template.Target;
            }
        }
    }

    public bool Resolve(MissionEntry mission)
    {
        if (mission == null || !mission.Entry.Complete || mission.Entry.Resolved)
        {
            return false;
        }
        mission.Entry.Resolved = true;
        // Non-daily ids are remembered, so NextTemplate never offers them again; daily ones stay
        // eligible.
        if (mission.Template.Category != MissionCategoryType.Daily)
        {
            CompletedIds.Add(mission.Entry.Id);
        }
        Profile.Resources.Grant(mission.Template.Rewards);
        Profile.Dirty = true;
        Profile.EventBus.Fire(new MissionResolved { mission = mission });
        return true;
    }

    // Complete missions of the category are resolved (Real) or only listed; refillNow frees their slots without recharge.
    public void ResolveMissions(ref List<MissionEntry> resolved, MissionCategoryType category, bool refillNow, OpTypes opType)
    {
        foreach (MissionEntry mission in ActiveMissions.ToArray())
        {
            if (mission.Template?.Category == category && mission.Entry.Complete && !mission.Entry.Resolved)
            {
                resolved.Add(mission);
                if (opType == OpTypes.Real && Resolve(mission) && refillNow)
                {
                    // Removing here instead of in the refresh adds no recharge entry, so the slot
                    // is free at once.
                    ActiveMissions.Remove(mission);
                }
            }
        }
        if (refillNow && opType == OpTypes.Real)
        {
            RefreshDailyMissions(false, true);
        }
    }
}
