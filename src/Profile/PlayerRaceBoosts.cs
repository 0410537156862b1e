using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;

public class PlayerRaceBoosts : PlayerProfilePart
{
    public List<string> Selected = new List<string>();

    public bool IsSelected(RaceBoostTemplate template) => Selected.Contains(template.id);

    public void ToggleBoost(RaceBoostTemplate template)
    {
        bool isSelected = !Selected.Remove(template.id);
        if (isSelected)
        {
            Selected.Add(template.id);
        }
        Profile.Dirty = true;
        Profile.EventBus.Fire(new RaceBoostSelected { template = template, isSelected = isSelected });
    }
}
