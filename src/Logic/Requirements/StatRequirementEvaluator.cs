/*
 * Passes a requirement when the player's stats satisfy its stat condition. The comparison itself
 * is done by the profile's stats object, and the shop item is not used.
 */
namespace Logic.Requirements
{
    class StatRequirementEvaluator : IRequirementEvaluator
    {
        private readonly com.torvinex.pangolin.config.StatRequirement _requirement;

        public StatRequirementEvaluator(com.torvinex.pangolin.config.StatRequirement requirement)
        {
            _requirement = requirement;
        }

        public bool IsValid(PlayerProfile profile, com.torvinex.pangolin.config.ShopItemTemplate shopItem)
        {
            return profile.Stats.CheckCondition(_requirement.StatCondition);
        }
    }
}
