/*
 * Decides whether a shop item's requirement holds for a player profile.
 */
namespace Logic.Requirements
{
    public interface IRequirementEvaluator
    {
        bool IsValid(PlayerProfile profile, com.torvinex.pangolin.config.ShopItemTemplate shopItem);
    }
}
