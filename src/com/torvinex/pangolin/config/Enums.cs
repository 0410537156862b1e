/*
 * Enumerations for the config namespace: stats and comparisons, resources, mission categories and
 * tags, targeting and handling, spawning, purchases, regions and languages. Members take values
 * from zero in declared order, so in enums that start with None, default is None.
 */
namespace com.torvinex.pangolin.config
{
    public enum StatType
    {
        None, Sessions, DistanceTravelled, DistanceToBoss, DistanceToTransformation,
        RacesPlayed, VehiclesDestroyed, ObstaclesDodged, BossesDefeated, PickupsCollected
    }

    public enum EqualityType { Equal, NotEqual, Greater, GreaterOrEqual, Less, LessOrEqual }

    public enum StatScopeType { Lifetime, Race }

    public enum ResourceType { SoftCurrency1, SoftCurrency2, PremiumCurrency, Xp, RaceBoost1, RaceBoost2 }

    /// <summary>
    /// PlayerProfile.AwardDeepLinkReward grants resources only for Real.
    /// </summary>
    public enum OpTypes { Real, Simulated }

    public enum MissionCategoryType { Daily, Legacy, Tutorial }

    public enum MissionTagType
    {
        None, NoDroneActive, OneDroneActive, TwoDroneActive,
        InLane01, InLane02, InLane03, InLane04, InLane05, LowHealth, HighHealth
    }

    public enum EventPrefabOverrideType { None, Player, Npc }

    public enum BuffLifetimeType { Race, SingleUse }

    public enum TargetType { Fixed, Input, HomingNearest, HomingFurthest, HomingRandom, Random }

    public enum HandlingDirection { Horizontal, Vertical }

    public enum HandlingType { Fixed, Input }

    public enum ObstacleSpawnType { FixedPosition, PlayerLane, RandomLane }

    public enum ForeshadowType { Screen }

    public enum HealthType { Scaling, Fixed }

    public enum PurchaseRecordType { ShopItemId, IAPChestId }

    public enum RegionType { Other, US, GB, DE, FR, ES, JP }

    public enum LanguageType { English, French, German, Spanish, Italian, Portuguese, Japanese }
}
