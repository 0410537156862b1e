/*
 * Passes a requirement only while the server clock in milliseconds lies strictly between its start
 * and end times.
 */
namespace Logic.Requirements
{
    class DateTimeRequirementEvaluator : IRequirementEvaluator
    {
        private readonly com.torvinex.pangolin.config.DateTimeRequirement _requirement;

        public DateTimeRequirementEvaluator(com.torvinex.pangolin.config.DateTimeRequirement requirement)
        {
            this._requirement = requirement;
        }

        public bool IsValid(PlayerProfile profile, com.torvinex.pangolin.config.ShopItemTemplate shopItem)
        {
            long now = ServerTime.Instance.GetCurrentTimeLongMs();
            bool started = now > _requirement.StartDateMsecs;
            bool notEnded = now < _requirement.EndDateMsecs;
            // Both bounds are exclusive: with start 1000 and end 2000, the times 1000 and 2000
            // both fail.
            return started && notEnded;
        }
    }
}
