/*
 * Settable culture for locale lookups, starting as the current culture.
 */
using System.Globalization;

public static class SALang
{
    public static CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;
}
