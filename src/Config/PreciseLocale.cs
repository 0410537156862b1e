/*
 * Resolves the player's region to a RegionType, from PANGOLIN_REGION or else the part of
 * SALang.Culture's name after its last hyphen, with Other when it does not parse.
 */
using System;
using com.torvinex.pangolin.config;

public static class PreciseLocale
{
    // The device's region: PANGOLIN_REGION (e.g. "GB") or the culture's region.
    public static RegionType GetRegion()
    {
        string region = Environment.GetEnvironmentVariable("PANGOLIN_REGION");
        if (string.IsNullOrEmpty(region))
        {
            string culture = SALang.Culture.Name;
            region = culture.Substring(culture.LastIndexOf('-') + 1);
        }
        return Enum.TryParse(region, true, out RegionType result) ? result : RegionType.Other;
    }
}
