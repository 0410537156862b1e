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
            // The two enums are compared by their integer values, so they must share the same
            // numbering.
            return (int)Lang.CurrentLanguage == (int)this._requirement.Language;
        }
    }
}
