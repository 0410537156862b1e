/*
 * Fills a mission card from its entry and template. With no mission, the card instead shows the
 * time until the slot refills, redrawn every frame from Update. Init must run first: it sets the
 * profile that the countdown reads and starts the intro animation with the given delay and
 * duration. Resolve pays out a finished mission once and plays one reward effect per reward on the
 * widget.
 */
using System;
using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

// A mission card; with no mission it is an empty slot counting down to its refill.
public class MissionDisplayElement : MonoBehaviour
{
    public Text NameText, ProgressText, RewardText, RechargeText;
    public GameObject ResolveButton;
    public UIAnimSequence IntroSequence;

    public PlayerMissions.MissionEntry Mission { get; private set; }
    PlayerProfile profile;
    MissionDisplayWidget widget;
    int rechargeOffset;

    public void Init(PlayerProfile profile, MissionDisplayWidget widget, PlayerMissions.MissionEntry mission, float animDuration, float animDelay)
    {
        this.profile = profile;
        this.widget = widget;
        Mission = mission;
        RefreshProgress();
        IntroSequence.Delay = animDelay;
        IntroSequence.Duration = animDuration;
        IntroSequence.OnTriggerSequence();
    }

    public void SetRechargeOffset(int offset)
    {
        rechargeOffset = offset;
        RefreshProgress();
    }

    public void RefreshProgress()
    {
        if (Mission == null)
        {
            // Seconds are rounded up and shown as a TimeSpan, so 65.2 seconds left reads 00:01:06.
            RechargeText.text = TimeSpan.FromSeconds(Mathf.CeilToInt(profile.Missions.GetRechargeSecondsLeft(rechargeOffset))).ToString();
            return;
        }
        MissionTemplate template = Mission.Template;
        NameText.text = Lang.Tran(template.Name);
        // Progress is capped at the target, so 12 against a target of 10 shows 10/10.
        ProgressText.text = Mathf.Min(Mission.Entry.Progress, template.Target) + "/" + template.Target;
        RewardText.text = string.Join(" ", Array.ConvertAll(template.Rewards, r => "+" + r.amount + " " + r.type));
        ResolveButton.SetActive(Mission.Entry.Complete && !Mission.Entry.Resolved);
    }

    void Update()
    {
        if (Mission == null && profile != null)
        {
            RefreshProgress();
        }
    }

    public void Resolve()
    {
        // Only a complete, unresolved mission pays out, so a second tap does nothing.
        if (Mission.Entry.Complete && !Mission.Entry.Resolved)
        {
            profile.Missions.Resolve(Mission);
            foreach (Resource reward in Mission.Template.Rewards)
            {
                widget.RewardEffects.Play(new RewardEffects.RewardEffectParameters(reward.type, reward.amount, 0, 0f, 0.65f));
            }
            RefreshProgress();
        }
    }
}
