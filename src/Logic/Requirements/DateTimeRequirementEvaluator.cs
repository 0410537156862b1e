namespace Logic.Requirements
{
    class DateTimeRequirementEvaluator : IRequirementEvaluator
    {
        private readonly com.torvinex.pangolin.config.DateTimeRequirement _requirement;

        public DateTimeRequirementEvaluator(com.torvinex.pangolin.config.DateTimeRequirement requirement)
        {
            this._requirement = requirement;
        }

        /// <summary>
        /// Both ends are exclusive, using server time in milliseconds. A time exactly equal to the
        /// start or end date fails.
        /// </summary>
        public bool IsValid(PlayerProfile profile, com.torvinex.pangolin.config.ShopItemTemplate shopItem)
        {
            long now = ServerTime.Instance.GetCurrentTimeLongMs();
            bool valid1 = now > _requirement.StartDateMsecs;
            bool valid2 = now < _requirement.EndDateMsecs;
            return valid1 && valid2;
        }
    }
}
