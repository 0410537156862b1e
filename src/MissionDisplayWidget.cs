/*
 * Builds one display element per mission under Content: an optional event job first, then the
 * profile's active missions, then empty placeholders up to the configured slot count. Init runs
 * once, from Start when AutoInit is set or by an outside call, and subscribes to the profile's
 * mission refresh and resolve events before the first Rebuild. Rebuild destroys and recreates
 * every element with staggered animation delays, while Refresh keeps existing elements and
 * reinitialises only those whose mission is no longer active. Elements records what was built so
 * lookups, progress refreshes and the Complete animation can find an element by its mission.
 */
using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using UnityEngine;

public class MissionDisplayWidget : MonoBehaviour
{
    public Transform Content;

    /// <summary>
    /// Rebuild clones ElementPrefab for each active mission, EmptyElementPrefab for each unused
    /// slot and EventJobPrefab for the event mission.
    /// </summary>
    public MissionDisplayElement ElementPrefab,
        EmptyElementPrefab,
        EventJobPrefab;

    public PlayerProfile Profile;
    /// <summary>
    /// AutoInit makes Start call Init with the app profile; ShowEventJob puts the event mission
    /// element ahead of the standard ones.
    /// </summary>
    public bool AutoInit, ShowEventJob;

    public RewardEffects RewardEffects;

    public CanvasGroup CanvasGroup;

    /// <summary>
    /// Makes Init run once, so listeners are not added twice; nothing shown sets it back to false.
    /// </summary>
    private bool IsInitialised;
    public bool ShowEmptyJobs = true;
    public bool ShowStandardJobs = true;
    /// <summary>
    /// Elements from the last Rebuild, in display order; GetElement, onMissionResolved and Refresh
    /// search it by mission reference.
    /// </summary>
    private List<MissionDisplayElement> Elements = new List<MissionDisplayElement>();

    protected void Start()
    {
        if (AutoInit)
        {
            Init(App.Instance.Profile);
        }
    }

    /// <summary>
    /// A repeat call returns at once, so a later call with a different profile is ignored.
    /// </summary>
    public void Init(PlayerProfile profile)
    {
        if (IsInitialised)
        {
            return;
        }

        IsInitialised = true;

        Profile = profile;

        if (Profile != null)
        {
            Profile.EventBus.AddListener<MissionRefreshFinished>(onMissionRefreshFinished, gameObject);

            Profile.EventBus.AddListener<MissionResolved>(onMissionResolved, gameObject);
        }

        Rebuild();
    }

    private void onMissionRefreshFinished(MissionRefreshFinished missionRefreshFinished)
    {
        Rebuild();
    }

    void onMissionResolved(MissionResolved missionResolved)
    {
        // Matches by reference, so if no current element shows the resolved mission, no animation
        // plays.
        MissionDisplayElement element = Elements.Find(s => s.Mission == missionResolved.mission);
        if (element != null)
        {
            UIAnimSequence.OnTriggerSequence(element.gameObject, "Complete");
        }
    }

    /// <summary>
    /// Each element's delay grows by animDelayIncrement in build order: with the defaults the event
    /// job starts at 0, the first mission at 0.1, the second at 0.2, so they appear one after
    /// another.
    /// </summary>
    public void Rebuild(float animDuration = 0.45f, float animDelayIncrement = 0.1f)
    {
        Profile.Missions.RefreshDailyMissions(true, true);

        // The list and the children are both emptied so that stale elements are neither shown nor
        // found by later lookups.
        Elements.Clear();
        Content.gameObject.DestroyChildren();

        var tutorialPrefabCount = 0;

        var animDelay = 0f;

        if (ShowEventJob && Profile.Events.ActiveMission != null)
        {
            MissionDisplayElement element = Instantiate(EventJobPrefab);

            if (element != null)
            {
                element.transform.SetParent(Content, false);
                element.Init(Profile, this, Profile.Events.ActiveMission, animDuration, animDelay);
                Elements.Add(element);
                animDelay += animDelayIncrement;
            }
        }

        if (ShowStandardJobs)
        {
            for (var i = 0; i < Profile.Missions.ActiveMissionCount; i++)
            {
                PlayerMissions.MissionEntry entry = Profile.Missions.ActiveMissions[i];

                var element = Instantiate(ElementPrefab);

                // A null clone skips the entry without advancing animDelay, so the following
                // elements keep an even stagger.
                if (element == null)
                {
                    continue;
                }

                element.transform.SetParent(Content, false);

                element.Init(Profile, this, entry, animDuration, animDelay);

                Elements.Add(element);

                animDelay += animDelayIncrement;

                // Only complete but unresolved missions get tutorial IDs, numbered from 1 in
                // display order: if the second and third missions are complete they become
                // MissionComplete1 and MissionComplete2.
                if (entry != null
                    && entry.Entry != null
                    && entry.Entry.Complete
                    && !entry.Entry.Resolved)
                {
                    // set the tutorial ID of the complete button since we dont know what the mission will be
                    TutorialObject tutorialObject = element.gameObject.GetComponent<TutorialObject>();
                    if (tutorialObject != null)
                    {
                        tutorialPrefabCount++;

                        tutorialObject.TutorialObjectID = "MissionComplete" + tutorialPrefabCount;
                    }
                }
            }

            // Empty slots are only built inside the ShowStandardJobs branch, so hiding standard
            // jobs hides them too.
            if (ShowEmptyJobs)
            {
                var displayOffset = 0;

                if (EmptyElementPrefab != null)
                {
                    // Fills the slots between the active count and the configured count: with 2
                    // active missions and a configured count of 3 there is one empty element; with
                    // as many active as configured there are none.
                    for (var i = Profile.Missions.ActiveMissionCount;
                        i < GameConfigHandler.Instance.GlobalConfig.ActiveMissionCount;
                        i++)
                    {
                        MissionDisplayElement element = Instantiate(EmptyElementPrefab);

                        if (element == null)
                        {
                            continue;
                        }

                        element.transform.SetParent(Content, false);
                        element.Init(Profile, this, null, animDuration, animDelay);
                        // Each empty element gets its position among the empty slots, counting 0,
                        // 1, 2 in order.
                        element.SetRechargeOffset(displayOffset++);

                        animDelay += animDelayIncrement;

                        Elements.Add(element);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns null when no element currently shows the entry.
    /// </summary>
    public MissionDisplayElement GetElement(PlayerMissions.MissionEntry entry)
    {
        return Elements.Find(s => s.Mission == entry);
    }

    public void RefreshProgress()
    {
        foreach (MissionDisplayElement element in Elements)
        {
            element.RefreshProgress();
        }
    }

    /// <summary>
    /// Reuses the existing elements instead of destroying them, reinitialising only those that no
    /// longer match an active mission.
    /// </summary>
    public void Refresh()
    {
        Profile.Missions.RefreshDailyMissions(true, true);

        List<PlayerMissions.MissionEntry> missions =
            new List<PlayerMissions.MissionEntry>(Profile.Missions.ActiveMissions);

        List<MissionDisplayElement> elements = new List<MissionDisplayElement>(Elements);

        List<PlayerMissions.MissionEntry> preservedMissions =
            missions.FindAll(mission => elements.Find(element => element.Mission == mission) != null);

        List<MissionDisplayElement> preservedElements =
            elements.FindAll(element => missions.Find(mission => mission == element.Mission) != null);

        // After these removals, missions holds the active missions not yet shown and elements
        // holds the elements whose mission is no longer active.
        preservedMissions.ForEach(mission => missions.Remove(mission));
        preservedElements.ForEach(element => elements.Remove(element));

        // New missions and freed elements are paired in order and any extras on either side are
        // left as they are: with 1 new mission and 2 freed elements, only the first element is
        // reinitialised.
        var displayCount = Mathf.Min(missions.Count, elements.Count);

        for (var i = 0; i < displayCount; i++)
        {
            // Delays here are 0, 0.2, 0.4 and so on, with a fixed 0.6 duration.
            elements[i].Init(Profile, this, missions[i], 0.6f, i * 0.2f);
        }
    }
}
