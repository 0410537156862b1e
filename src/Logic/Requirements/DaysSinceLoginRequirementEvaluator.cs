/*
 * Compares the days passed since the player's previous login with a minimum and an optional
 * maximum. Elapsed time is measured against the local DateTime.Now.
 */
using System;
using com.torvinex.pangolin.config;

namespace Logic.Requirements
{
    public class DaysSinceLoginRequirementEvaluator : IRequirementEvaluator
    {
        private readonly DaysSinceLoginRequirement _requirement;

        public DaysSinceLoginRequirementEvaluator(DaysSinceLoginRequirement requirement)
        {
            this._requirement = requirement;
        }

        public bool IsValid(PlayerProfile profile, com.torvinex.pangolin.config.ShopItemTemplate shopItem)
        {
            DateTime currentTime = System.DateTime.Now;
            DateTime previousLoginTime = profile.Stats.PreviousLoginTime;
            TimeSpan elapsed = currentTime - previousLoginTime;

            float durationDays = (float)elapsed.TotalDays;
            // MinDays is inclusive, and a MaxDays of zero or less means no upper bound. With 2.5
            // elapsed days and MinDays 1, MaxDays 2 fails while MaxDays 0 passes.
            if (durationDays < this._requirement.MinDays)
            {
                return false;
            }
            if (this._requirement.MaxDays > 0f)
            {
                return durationDays <= this._requirement.MaxDays;
            }
            return true;
        }
    }
}
