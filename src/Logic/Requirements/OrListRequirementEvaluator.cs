/*
 * Treats the wrapped requirement's children as alternatives: the first child that holds makes the
 * whole list pass, and an empty list fails.
 */
using com.torvinex.pangolin.config;

namespace Logic.Requirements
{
    public class OrListRequirementEvaluator : IRequirementEvaluator
    {
        private readonly com.torvinex.pangolin.config.OrListRequirement _requirement;

        public OrListRequirementEvaluator(com.torvinex.pangolin.config.OrListRequirement requirement)
        {
            _requirement = requirement;
        }

        public bool IsValid(PlayerProfile profile, com.torvinex.pangolin.config.ShopItemTemplate shopItem)
        {
            for (int i = 0; i < _requirement.Requirements.Length; i++)
            {
                Requirement requirement = _requirement.Requirements[i];
                // Each child goes through AreValid in a one-element array so that nested lists
                // recurse. A null child is skipped there and therefore counts as passing.
                if (Requirements.AreValid(new Requirement[] { requirement }, profile, shopItem))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
