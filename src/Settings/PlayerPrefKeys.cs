/*
 * Caches player settings from PlayerPrefs in static fields. Each setter updates the cache and
 * writes the value through with an immediate save. Getters return only the cache, so RefreshCaches
 * must run first; otherwise they return 0 and false. The defaults are 0.5 sensitivity, with music,
 * sound and precaching enabled.
 */
using UnityEngine;

public static class PlayerPrefKeys
{
    static float controlSensitivity;
    static bool musicEnabled, soundEnabled;

    public static bool PrecachingValueCached { get; private set; }

    // Reads the stored settings into the cached values.
    public static void RefreshCaches()
    {
        controlSensitivity = PlayerPrefs.GetFloat("ControlSensitivity", 0.5f);
        // Flags are stored as ints, and any nonzero value counts as on.
        musicEnabled = PlayerPrefs.GetInt("MusicEnabled", 1) != 0;
        soundEnabled = PlayerPrefs.GetInt("SoundEnabled", 1) != 0;
        PrecachingValueCached = PlayerPrefs.GetInt("Precaching", 1) != 0;
    }

    public static float ControlSensitivityValue
    {
        get { return controlSensitivity; }
        set
        {
            controlSensitivity = value;
            PlayerPrefs.SetFloat("ControlSensitivity", value);
            PlayerPrefs.Save();
        }
    }

    public static bool MusicEnabledValue
    {
        get { return musicEnabled; }
        // The assignment updates the cache and passes the new value on to Store.
        set { Store("MusicEnabled", musicEnabled = value); }
    }

    public static bool SoundEnabledValue
    {
        get { return soundEnabled; }
        set { Store("SoundEnabled", soundEnabled = value); }
    }

    static void Store(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        PlayerPrefs.Save();
    }
}
