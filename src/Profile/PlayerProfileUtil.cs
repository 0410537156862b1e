/*
 * Owns the current PlayerProfile: LoadFromDisk reads profile.json under the persistent data path
 * or creates a new profile, and SaveAndSend writes it back and passes it to the network.
 * SetProfile attaches the shared EventBus, so listeners on it, such as the tutorial-phase
 * recorder, stay when the profile is replaced.
 */
using System.IO;
using com.torvinex.pangolin.events;
using Newtonsoft.Json;
using UnityEngine;

public class PlayerProfileUtil
{
    /// <summary>
    /// Replace makes loaded lists and sets overwrite the instances that field initializers create
    /// instead of adding to them.
    /// </summary>
    static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

    public readonly EventBus CurrentProfileBus = new EventBus();

    public PlayerProfile Profile { get; private set; }

    public static string FilePath { get { return Path.Combine(Application.persistentDataPath, "profile.json"); } }

    public bool NeedsSaving
    {
        get { return Profile != null && Profile.Dirty; }
        // The setter needs a profile; the getter reads false without one.
        set { Profile.Dirty = value; }
    }

    public PlayerProfileUtil()
    {
        // Saved tutorial phases are recorded; a flow whose last phase is saved is completed.
        CurrentProfileBus.AddListener<TutorialPhaseEvent>(e =>
        {
            if (e.Save && Profile != null)
            {
                Profile.RecordTutorialPhase(e.OnboardingFlowTemplate, e.TutorialPhaseTemplate);
            }
        });
    }

    public static string Serialize(PlayerProfile profile)
    {
        return JsonConvert.SerializeObject(profile, Formatting.Indented, JsonSettings);
    }

    public static PlayerProfile Deserialize(string json)
    {
        return JsonConvert.DeserializeObject<PlayerProfile>(json, JsonSettings);
    }

    public void LoadFromDisk()
    {
        bool exists = File.Exists(FilePath);
        SetProfile(exists ? Deserialize(File.ReadAllText(FilePath)) : PlayerProfile.CreateNew());
        // Overrides SetProfile's dirty flag: a loaded file needs no save, a new profile does.
        NeedsSaving = !exists;
    }

    public void SetProfile(PlayerProfile profile)
    {
        profile.EventBus = CurrentProfileBus;
        profile.Dirty = true;
        Profile = profile;
    }

    public void SaveAndSend(string reason = null)
    {
        if (Profile != null)
        {
            com.torvinex.logger.LogMessage.InfoCh("profile", "SaveAndSend", reason ?? "change");
            File.WriteAllText(FilePath, Serialize(Profile));
            // Cleared only after the write, so a throwing write leaves the profile dirty.
            NeedsSaving = false;
            App.Instance?.Network?.SendProfile(Profile);
        }
    }
}
