/// <summary>
/// Process-wide feature switches. All of them are on by default, and any can be set at runtime.
/// </summary>
public static class FeatureFlags
{
    public static bool MonotonicClock = true;
    public static bool VideoAds = true;
    public static bool RandomLoadingScreens = true;
    public static bool ExternalPromotedIAP = true;
    public static bool RecoveryCodes = true;
}
