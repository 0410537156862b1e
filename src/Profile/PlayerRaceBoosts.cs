/*
 * Keeps the set of selected race boost ids; ToggleBoost flips one, marks the profile dirty and
 * fires RaceBoostSelected with the new state.
 */
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;

public class PlayerRaceBoosts : PlayerProfilePart
{
    public HashSet<string> Selected = new HashSet<string>();

    public bool IsSelected(RaceBoostTemplate template)
    {
        return Selected.Contains(template.id);
    }

    public void ToggleBoost(RaceBoostTemplate template)
    {
        // Add returns false when the id is already present, which is the deselect case.
        bool isSelected = Selected.Add(template.id);
        if (!isSelected)
        {
            Selected.Remove(template.id);
        }
        Profile.Dirty = true;
        Profile.EventBus.Fire(new RaceBoostSelected { template = template, isSelected = isSelected });
    }
}
