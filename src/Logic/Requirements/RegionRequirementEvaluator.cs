/*
 * Passes only when the region reported by PreciseLocale equals the requirement's region. The
 * region is read on every check, and the profile and shop item are ignored.
 */
namespace Logic.Requirements
{
    public class RegionRequirementEvaluator : IRequirementEvaluator
    {
        private readonly com.torvinex.pangolin.config.RegionRequirement _requirement;

        public RegionRequirementEvaluator(com.torvinex.pangolin.config.RegionRequirement requirement)
        {
            _requirement = requirement;
        }

        public bool IsValid(PlayerProfile profile, com.torvinex.pangolin.config.ShopItemTemplate shopItem)
        {
            return PreciseLocale.GetRegion() == this._requirement.Region;
        }
    }
}
