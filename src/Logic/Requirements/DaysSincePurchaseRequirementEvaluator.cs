/*
 * Compares the days elapsed since the player's last purchase day, measured against server time,
 * with a minimum and an optional maximum.
 */
using System;
using com.torvinex.pangolin.config;

namespace Logic.Requirements
{
    public class DaysSincePurchaseRequirementEvaluator : IRequirementEvaluator
    {
        private readonly DaysSincePurchaseRequirement _requirement;

        public DaysSincePurchaseRequirementEvaluator(DaysSincePurchaseRequirement requirement)
        {
            this._requirement = requirement;
        }

        public bool IsValid(PlayerProfile profile, com.torvinex.pangolin.config.ShopItemTemplate shopItem)
        {
            // A player with no recorded purchase fails outright, even when MinDays is zero.
            if (profile.Stats.LastPurchaseStat == null)
            {
                return false;
            }
            DateTime currentTime = ServerTime.Instance.GetCurrentTime();
            DateTime lastPurchaseDay = profile.Stats.LastPurchaseDay;
            TimeSpan elapsed = currentTime - lastPurchaseDay;

            float durationDays = (float)elapsed.TotalDays;
            if (durationDays < this._requirement.MinDays)
            {
                return false;
            }
            // A MaxDays above zero caps the range inclusively, so 3.0 elapsed days pass with
            // MaxDays 3. Zero or below leaves the range open.
            if (this._requirement.MaxDays > 0f)
            {
                return durationDays <= this._requirement.MaxDays;
            }
            return true;
        }
    }
}
