/*
 * Rate-limits video prompts per event type: a stored trigger time blocks the prompt until
 * CheckAllEventDurations removes it once VideoEventCooldownSeconds have passed.
 */
using System.Collections.Generic;
using System.Linq;

public enum VideoEventType
{
    OnMainMenu
}

public class PlayerVideos : PlayerProfilePart
{
    public Dictionary<VideoEventType, long> LastTriggeredMs = new Dictionary<VideoEventType, long>();

    public void CheckAllEventDurations()
    {
        long expired = PlayerProfile.NowMs - PlayerProfile.Config.GlobalConfig.VideoEventCooldownSeconds * 1000L;
        // Keys are copied first, since the dictionary cannot change while enumerated.
        foreach (var type in LastTriggeredMs.Where(p => p.Value <= expired).Select(p => p.Key).ToArray())
        {
            LastTriggeredMs.Remove(type);
        }
    }

    // True when the prompt for this event is due (its cooldown has run out).
    public bool TriggerVideoEvent(VideoEventType type)
    {
        // TryAdd fails while an entry remains.
        if (!LastTriggeredMs.TryAdd(type, PlayerProfile.NowMs))
        {
            return false;
        }
        Profile.Dirty = true;
        return true;
    }
}
