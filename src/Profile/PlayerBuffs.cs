/*
 * Caches the race boosts in play in raceBoosts when GetActiveBuffs runs; GetBonusResources and
 * both prune methods read only that cache, so GetActiveBuffs must run first in each race. Pruning
 * spends one unit of each boost it takes and drops that boost from the cache, so a boost is spent
 * at most once per race.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.resources;

// The player's buffs are those of the race boosts selected and held when a race starts.
public class PlayerBuffs : PlayerProfilePart
{
    List<RaceBoostTemplate> raceBoosts = new List<RaceBoostTemplate>();

    public PlayerBuffTemplate[] GetActiveBuffs()
    {
        raceBoosts = PlayerProfile.Config.RaceBoostTemplates
            .Where(b => b.enabled && b.buff != null && Profile.RaceBoosts.IsSelected(b) && Profile.Resources.Get(b.quantityCurrency) > 0)
            .ToList();
        return raceBoosts.Select(b => b.buff).ToArray();
    }

    public ResourcesCollection GetBonusResources(ResourcesCollection session)
    {
        var bonus = new ResourcesCollection();
        foreach (PlayerBuffTemplate buff in raceBoosts.Select(b => b.buff))
        {
            // Each buff adds its percentage of the session amount for its type: a 20% coin buff on
            // a 250-coin session adds 50, and two buffs of the same type each add their own share.
            bonus.Add(buff.BonusType, session.Get(buff.BonusType) * buff.BonusPercent / 100);
        }
        return bonus;
    }

    // Boosts used in the race are used up; one is deselected when none are left.
    public void PruneRaceRewardsBuffs()
    {
        Consume(b => b.buff.BonusPercent > 0);
    }

    public void PruneRaceAmountLimitedBuffs()
    {
        Consume(b => true);
    }

    void Consume(Func<RaceBoostTemplate, bool> which)
    {
        // ToArray takes a snapshot of the matches first, because the loop removes entries from
        // raceBoosts.
        foreach (RaceBoostTemplate boost in raceBoosts.Where(which).ToArray())
        {
            raceBoosts.Remove(boost);
            Profile.Resources.Spend(boost.quantityCurrency, 1);
            if (Profile.Resources.Get(boost.quantityCurrency) == 0 && Profile.RaceBoosts.IsSelected(boost))
            {
                Profile.RaceBoosts.ToggleBoost(boost);
            }
        }
    }
}
