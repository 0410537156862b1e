using System.Collections.Generic;
using Logger = com.torvinex.logger.LogMessage;

// Keeps what is playing: sound effects while sound is on, one music track while music is on.
public class Sound
{
    static Sound instance;

    public readonly List<string> Playing = new List<string>();
    public string Music { get; private set; }

    public static Sound EnsureInitialized()
    {
        return instance ?? (instance = new Sound());
    }

    public void Play(string id)
    {
        if (!string.IsNullOrEmpty(id) && PlayerPrefKeys.SoundEnabledValue)
        {
            Playing.Add(id);
            Logger.LogCh("sound", "Play", id);
        }
    }

    public void Stop(string id)
    {
        Playing.Remove(id);
    }

    public void PlayMusic(string track)
    {
        Music = track;
        Logger.LogCh("sound", "Music", track);
    }

    public void StopMusic()
    {
        Music = null;
    }
}
