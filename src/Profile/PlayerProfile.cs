/*
 * Holds one player's saved state: identity, chosen vehicle, upgrades, onboarding progress,
 * redeemed deep link refs and a set of part objects such as resources, missions and events. Attach
 * gives every part a back-reference to this profile. It runs from the constructor and again after
 * JSON deserialization, so parts loaded from a save point back here too. Changes set the Dirty
 * flag, which is kept out of JSON along with the other runtime-only fields. Config and time come
 * from static singletons. AwardDeepLinkReward only validates and grants; the ref is recorded by
 * SetDeeplinkRef, so callers need both to block a second award.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using com.torvinex.pangolin.config;
using com.torvinex.resources;
using Newtonsoft.Json;

public class PlayerProfile
{
    public enum AwardDeepLinkRewardResult
    {
        Failed_InvalidRefID,
        Failed_InvalidDeepLink,
        Failed_InvalidDeepLinkReward,
        Failed_DeepLinkAlreadyAwarded,
        Success
    }

    internal static GameConfig Config { get { return GameConfigHandler.Instance.Data; } }
    internal static long NowMs { get { return ServerTime.Instance.GetCurrentTimeLongMs(); } }

    public string Name;
    /// <summary>
    /// Each new instance gets a fresh 32-hex-digit id ("N" format has no dashes); when a saved
    /// profile is loaded, Json.NET overwrites it with the stored value.
    /// </summary>
    public string LocalClide = Guid.NewGuid().ToString("N");
    public string ServerClide;
    public string ProfileImage = "UI/Portraits/Player";
    public string SelectedVehicleId;
    public Dictionary<string, int> Upgrades = new Dictionary<string, int>();
    public int LeagueTier;
    public HashSet<string> CompletedOnboardingFlows = new HashSet<string>();
    public HashSet<string> SavedTutorialPhases = new HashSet<string>();
    public HashSet<string> DeeplinkRefs = new HashSet<string>();

    public PlayerStats Stats = new PlayerStats();
    public PlayerResources Resources = new PlayerResources();
    public PlayerMissions Missions = new PlayerMissions();
    public PlayerEvents Events = new PlayerEvents();
    public PlayerVideos Videos = new PlayerVideos();
    public PlayerBuffs Buffs = new PlayerBuffs();
    public PlayerShop Shop = new PlayerShop();
    public PlayerSubscriptions Subscriptions = new PlayerSubscriptions();
    public PlayerRaceBoosts RaceBoosts = new PlayerRaceBoosts();

    /// <summary>
    /// These fields stay out of the save file and start at their defaults on every load.
    /// </summary>
    [JsonIgnore] public bool IsInMaintenanceMode;
    [JsonIgnore] public bool Dirty;
    [JsonIgnore] public EventBus EventBus = new EventBus();

    public PlayerProfile()
    {
        Attach();
    }

    public static PlayerProfile CreateNew()
    {
        // The new profile is marked Dirty so it gets saved even if the player changes nothing.
        var profile = new PlayerProfile();
        foreach (Resource resource in Config.GlobalConfig.StartingResources)
        {
            profile.Resources.Balance.Add(resource.type, resource.amount);
        }
        // Keys are set directly to the maximum, replacing whatever the starting resources gave.
        profile.Resources.Balance.Amounts[PlayerResources.KeyType] = Config.GlobalConfig.MaxKeys;
        profile.Dirty = true;
        return profile;
    }

    /// <summary>
    /// The optional context lets the constructor call Attach too. Deserialization can replace the
    /// part objects after construction, so the back-references must be set again here.
    /// </summary>
    [OnDeserialized]
    void Attach(StreamingContext context = default)
    {
        foreach (PlayerProfilePart part in new PlayerProfilePart[] { Stats, Resources, Missions, Events, Videos, Buffs, Shop, Subscriptions, RaceBoosts })
        {
            part.Profile = this;
        }
    }

    public string GetServerOrLocalClide()
    {
        // An empty server id counts as missing, so the local id is used until the server assigns
        // one.
        return string.IsNullOrEmpty(ServerClide) ? LocalClide : ServerClide;
    }

    // Mends what a profile from an older client or config may lack or still reference.
    public void PostLoadProfileChecks()
    {
        if (Config.GetPlayerVehicleDatabaseById(SelectedVehicleId) == null)
        {
            // If the vehicle database is empty, FirstOrDefault leaves SelectedVehicleId null.
            SelectedVehicleId = Config.PlayerVehicleDatabase.FirstOrDefault()?.id;
            Dirty = true;
        }
        // Drops missions whose template no longer resolves, so later code can assume Template is
        // set.
        Missions.ActiveMissions.RemoveAll(m => m.Template == null);
        Events.CheckEvents();
    }

    internal void RecordTutorialPhase(OnboardingFlowTemplate flow, TutorialPhaseTemplate phase)
    {
        SavedTutorialPhases.Add(phase.id);
        // The flow counts as complete only when the recorded phase is the last in its list. An
        // empty tutorialPhases list makes Last throw.
        if (phase.id == flow.tutorialPhases.Last().id)
        {
            CompletedOnboardingFlows.Add(flow.id);
        }
        Dirty = true;
    }

    public AwardDeepLinkRewardResult AwardDeepLinkReward(string refId, OpTypes opType)
    {
        // Only letters, digits, underscore, hyphen, dot and slash pass. "open/shop" is accepted;
        // "a b" is rejected. The cheap checks run before the config lookup.
        if (string.IsNullOrEmpty(refId) || !Regex.IsMatch(refId, @"^[A-Za-z0-9_\-./]+$"))
        {
            return AwardDeepLinkRewardResult.Failed_InvalidRefID;
        }
        if (DeeplinkRefs.Contains(refId))
        {
            return AwardDeepLinkRewardResult.Failed_DeepLinkAlreadyAwarded;
        }
        DeepLinkTemplate link = Config.GetDeepLinkDatabaseById(refId);
        if (link == null)
        {
            return AwardDeepLinkRewardResult.Failed_InvalidDeepLink;
        }
        if (link.reward == null || link.reward.Contents.Length == 0)
        {
            return AwardDeepLinkRewardResult.Failed_InvalidDeepLinkReward;
        }
        // A Simulated call runs every check and returns Success without granting, so it can
        // preview whether a link would pay out.
        if (opType == OpTypes.Real)
        {
            Resources.Grant(link.reward.Contents);
        }
        return AwardDeepLinkRewardResult.Success;
    }

    public void SetDeeplinkRef(string refId)
    {
        DeeplinkRefs.Add(refId);
        Dirty = true;
    }

    public void ApplyResources(ResourcesCollection resources, bool triggerEvents, bool allowNegative, bool save)
    {
        Resources.Apply(resources, triggerEvents, allowNegative, save);
    }

    // The reward itself is already on the profile (missions, session resources); this plays it.
    public void ProcessReward(RewardEffects effects, RewardEffects.RewardEffectParameters parameters)
    {
        // Nothing plays when no effects object is given.
        if (effects)
        {
            effects.Play(parameters);
        }
    }
}
