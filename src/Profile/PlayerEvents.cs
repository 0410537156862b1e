/*
 * Tracks which configured event is live for the player and the progress of that event's single
 * mission, saved in the profile. CheckEvents compares the config's current event with the saved
 * one and, on a change, replaces the saved state, starting its mission from zero.
 * GetEventPrefabPath looks up the saved event's template for player and NPC prefab overrides.
 */
using System;
using com.torvinex.pangolin.config;
using Newtonsoft.Json;

public class PlayerEvents : PlayerProfilePart
{
    public class EventState
    {
        public string ActiveEvent;
        public PlayerMissions.MissionEntry Mission;
    }

    // Saved while the event runs, with its mission's progress.
    public EventState ActiveEvent;

    [JsonIgnore] public PlayerMissions.MissionEntry ActiveMission { get { return ActiveEvent?.Mission; } }

    // The first config event whose window (server time, ends exclusive) holds now is the active one.
    public void CheckEvents()
    {
        long now = PlayerProfile.NowMs;
        EventTemplate current = Array.Find(PlayerProfile.Config.EventDatabase, e => now > e.StartDateMsecs && now < e.EndDateMsecs);
        // The same id keeps the saved state and its progress; any switch, including to no event,
        // discards the old mission progress.
        if (current?.id != ActiveEvent?.ActiveEvent)
        {
            if (current == null)
            {
                ActiveEvent = null;
            }
            else
            {
                ActiveEvent = new EventState
                {
                    ActiveEvent = current.id,
                    Mission = current.Mission == null ? null : PlayerMissions.MissionEntry.Of(current.Mission)
                };
            }
            Profile.Dirty = true;
        }
    }

    public string GetEventPrefabPath(EventPrefabOverrideType type)
    {
        // An id missing from the config reads like no event.
        EventTemplate current = ActiveEvent == null ? null : PlayerProfile.Config.GetEventDatabaseById(ActiveEvent.ActiveEvent);
        if (current == null)
        {
            return null;
        }
        if (type == EventPrefabOverrideType.Player)
        {
            return current.PlayerPrefab;
        }
        if (type == EventPrefabOverrideType.Npc)
        {
            return current.NpcPrefab;
        }
        return null;
    }
}
