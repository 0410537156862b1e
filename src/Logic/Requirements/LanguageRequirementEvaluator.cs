/*
 * Passes only when the game's current language equals the requirement's language. The language is
 * read on each check, and the profile and shop item play no part.
 */
namespace Logic.Requirements
{
    public class LanguageRequirementEvaluator : IRequirementEvaluator
    {
        private readonly com.torvinex.pangolin.config.LanguageRequirement _requirement;

        public LanguageRequirementEvaluator(com.torvinex.pangolin.config.LanguageRequirement requirement)
        {
            this._requirement = requirement;
        }

        public bool IsValid(PlayerProfile profile, com.torvinex.pangolin.config.ShopItemTemplate shopItem)
        {
            return Lang.CurrentLanguage == this._requirement.Language;
        }
    }
}
