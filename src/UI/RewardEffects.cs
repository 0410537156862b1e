/*
 * Each played reward waits in a list with its start time. Every frame, Update drops those whose
 * duration has run out and shows the most recently added one that has started, hiding the label
 * when none has.
 */
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

// Shows "+amount type" on Label for each played reward, from its delay for its duration.
public class RewardEffects : MonoBehaviour
{
    public class RewardEffectParameters
    {
        public ResourceType Type;
        public int Amount;
        public float Delay, Duration, Start;

        public RewardEffectParameters(ResourceType type, int amount, int startAmount, float delay, float duration)
        {
            Type = type;
            Amount = amount;
            Delay = delay;
            Duration = duration;
        }
    }

    public Text Label;
    readonly List<RewardEffectParameters> active = new List<RewardEffectParameters>();

    public void Play(RewardEffectParameters parameters)
    {
        // Start is absolute game time: played at 10 s with a 0.5 s delay and a 0.65 s duration,
        // the effect shows from 10.5 s until 11.15 s.
        parameters.Start = Time.time + parameters.Delay;
        active.Add(parameters);
    }

    public void StopAllActiveEffects()
    {
        active.Clear();
    }

    void Update()
    {
        active.RemoveAll(e => Time.time >= e.Start + e.Duration);
        RewardEffectParameters shown = active.FindLast(e => Time.time >= e.Start);
        Label.gameObject.SetActive(shown != null);
        if (shown != null)
        {
            Label.text = "+" + StringUtils.AddCommasToInt(shown.Amount) + " " + shown.Type;
        }
    }
}
