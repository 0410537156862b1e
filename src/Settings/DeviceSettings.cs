using System.Globalization;
using UnityEngine;

public static class DeviceSettings
{
    public static bool AppsFlyerEnabled = true;
    public static bool KinesisFirehoseEnabled = true;

    public static string Language { get { return SALang.Culture.TwoLetterISOLanguageName; } }

    // The "Language" setting (a culture name) when there is one, else the device's culture.
    public static void UpdateCulture()
    {
        string setting = PlayerPrefs.GetString("Language", "");
        SALang.Culture = setting != "" ? new CultureInfo(setting) : CultureInfo.CurrentCulture;
    }

    // Kept once per install in PlayerPrefs (as a string: prefs hold no longs).
    public static long RegistrationTimestamp
    {
        get { return long.TryParse(PlayerPrefs.GetString("RegistrationTimestamp", "0"), out long value) ? value : 0; }
        set
        {
            PlayerPrefs.SetString("RegistrationTimestamp", value.ToString());
            PlayerPrefs.Save();
        }
    }
}
