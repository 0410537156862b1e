using UnityEngine;

// The in-game radio: while music is on and nothing plays, it plays its next track through Sound.
public class Radio : MonoBehaviour
{
    public string[] tracks = new string[0];
    int next;

    void Update()
    {
        Sound sound = Sound.EnsureInitialized();
        if (sound.Music == null && tracks.Length > 0 && PlayerPrefKeys.MusicEnabledValue)
        {
            sound.PlayMusic(tracks[next++ % tracks.Length]);
        }
    }
}
