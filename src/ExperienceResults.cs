/*
 * Plays the post-race results as a queue of coroutine steps. Activate snapshots the player's XP
 * and level, then queues a currency tally, one step per rival beaten with positive XP, a bonus-XP
 * step and a closing step, and missions reported through the event bus are queued as they arrive.
 * The queue only starts once the intro sequence finishes. Each step animates labels and the XP bar
 * with tweens kept in ActiveTweens; a left-click sets IsSkipped and finishes them, and the rest of
 * that step jumps to its end state. Complete removes the mission listener before the base
 * completion wait.
 */
using System.Collections;
using System.Collections.Generic;
using com;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using com.torvinex.pangolin.util;
using UnityEngine.Events;

public class ExperienceResults : BaseResults {

	[Header("Rival Vars")]
	public UIAnimSequence RivalSequence;
	public Image RivalImage;
	public Text RivalName;

	[Header("BonusXP Vars")]
	public UIAnimSequence BonusXPSequence;
	public Image BonusXPImage;
	public Text BonusXPAmount;

	[Header("Mission Vars")]
	public UIAnimSequence MissionSequence;
	public Text MissionName;

	[Header("XP Vars")]
	public Image ProfilePic, XPFillImage;
	public Text XPLevel, XPAmount;
	public UIAnimSequence XPSequence;
	public RewardEffects RewardEffects;

	[Header("Currency Vars")]
	public Text SoftCurrency1Label;
	public Text PremiumCurrencyLabel;
	public UIAnimSequence SoftCurrencySequence, PremiumCurrencySequence;

	public readonly SequenceRunner SequenceRunner = new SequenceRunner();

	/// <summary>
	/// Tweens that a click should finish at once; Update completes and clears them, and Tally and
	/// the XP steps add to it only while not skipped.
	/// </summary>
	private List<Tween> ActiveTweens = new List<Tween>();

	/// <summary>
	/// Set by a left-click in Update; every queued step except EndSequence resets it to false at
	/// its start, so a skip only fast-forwards the step that is running.
	/// </summary>
	private bool IsSkipped;

	/// <summary>
	/// Running display values that advance as tallies and XP gains play; they start from the
	/// player's stored values in Activate.
	/// </summary>
	private int CurrentSoftCurrency1;
	private int CurrentPremiumCurrency;
	private int CurrentXP;
	private int CurrentLevel;
	private PlayerLevelTemplate CurrentLevelTemplate;
	private PlayerLevelTemplate NextLevelTemplate;
	
	private int NextXP
	{
		// Past the last level there is no next template, so int.MaxValue keeps any gain below it
		// and the level-up branch does not run.
		get { return NextLevelTemplate != null ? NextLevelTemplate.XpRequired : int.MaxValue; }
	}

	private float CurrentXPProgress
	{
		// Fraction of the way from the current level's threshold to the next, e.g. thresholds 100
		// and 300 with CurrentXP 150 give 50/200 = 0.25.
		get { return (float)(CurrentXP - CurrentLevelTemplate.XpRequired) / (NextXP - CurrentLevelTemplate.XpRequired); }
	}

	public override void Activate(bool playOut = true)
	{
		base.Activate(playOut);
		XPSequence.PreloadSequence(false);
		BonusXPSequence.PreloadSequence(true);
		RivalSequence.PreloadSequence(true);
		MissionSequence.PreloadSequence(true);
		SoftCurrencySequence.PreloadSequence(false);
		PremiumCurrencySequence.PreloadSequence(false);
		// The runner is started from OnIntroComplete, so the steps queued below wait for the intro
		// to end.
		IntroSequence.Events.OnSequenceComplete.AddListener(OnIntroComplete);
		// Subscribed before the ResolveMissions calls below, so MissionResolved events raised by
		// them reach OnMissionResolved and queue mission steps.
		GameSession.Player.EventBus.AddListener<MissionResolved>(OnMissionResolved);

		SoftCurrency1Label.text = PremiumCurrencyLabel.text = "0";

        if(ProfilePic)
        {
            ResourceCache.LoadSpriteIntoImage(GameSession.Player.ProfileImage, ProfilePic);
        }

		CurrentXP = GameSession.Player.Resources.Get(ResourceType.Xp);
		CurrentLevel = GameSession.Player.Resources.Level;
		CurrentLevelTemplate = GameSession.Player.Resources.GetLevel(CurrentLevel);
		NextLevelTemplate = GameSession.Player.Resources.GetLevel(CurrentLevel+1);
		// Without a next level the bar is shown empty with no count, because CurrentXPProgress
		// would divide by a span near int.MaxValue.
		if (NextLevelTemplate != null)
		{
			XPFillImage.fillAmount = CurrentXPProgress;
			XPAmount.text = string.Format("{0}/{1}", CurrentXP - CurrentLevelTemplate.XpRequired, NextXP - CurrentLevelTemplate.XpRequired);
		}
		else
		{
			XPFillImage.fillAmount = 0f;
			XPAmount.text = string.Empty;
		}

		XPLevel.text = string.Format("{0}", CurrentLevel);

		SequenceRunner.QueueAppend(StartSequence);

		foreach(GameSessionModel.RivalBeaten rival in GameSession.RivalsBeaten)
		{
			// Rivals that give no XP get no step.
			if (rival.XP <= 0) 
			{
				continue;
			}

			SequenceRunner.QueueAppend<GameSessionModel.RivalBeaten>(RivalBeatenSequence, rival);
		}

		List<PlayerMissions.MissionEntry> missions = new List<PlayerMissions.MissionEntry>();
		GameSession.Player.Missions.ResolveMissions(ref missions, MissionCategoryType.Legacy, false, OpTypes.Real);
		GameSession.Player.Missions.ResolveMissions(ref missions, MissionCategoryType.Tutorial, true, OpTypes.Real);

		if (GameSession.XPRival.XP > 0) 
		{
			SequenceRunner.QueueAppend<GameSessionModel.RivalBeaten>(BonusXPGainedSequence,
				GameSession.XPRival);
		}
		
		// Appended last of the steps queued here; it sets the bar and calls Complete.
		SequenceRunner.QueueAppend(EndSequence);
	}

	private void OnIntroComplete()
	{
		SequenceRunner.Activate(App.Instance.CoroutineRunner);
	}

	public Tween TallySoftCurrency1()
	{
		// Counts the label up from zero to this session's total and keeps that total as the base
		// that mission rewards add to.
		CurrentSoftCurrency1 = GameSession.SessionResources.Get(ResourceType.SoftCurrency1);
		return Tally(SoftCurrency1Label, 0, CurrentSoftCurrency1).OnStart(() => { SoftCurrencySequence.OnTriggerSequence(); });
	}

	public Tween TallyPremiumCurrency1()
	{
		CurrentPremiumCurrency = GameSession.SessionResources.Get(ResourceType.PremiumCurrency);
		return Tally(PremiumCurrencyLabel, 0, CurrentPremiumCurrency).OnStart(() => { PremiumCurrencySequence.OnTriggerSequence(); });
	}

	private Tween Tally(Text label, int from, int to, string format = "{0:0}")
	{
		// Counts the label over 0.45 seconds; if already skipped the tween is completed at once,
		// otherwise it is kept so a click can finish it.
		Tweener tween = label.DoCountText(from, to, 0.45f, format);
		if (IsSkipped)
		{
			tween.Complete(true);
		}
		else
		{
			ActiveTweens.Add(tween);
		}
		return tween;
	}
	
	private IEnumerator StartSequence()
	{
		IsSkipped = false;

		TallySoftCurrency1();

        TallyPremiumCurrency1();

		// Holds 0.6 seconds after starting both tallies, ending early on a click; the tallies
		// themselves are not awaited.
		yield return StartCoroutine(PredicateWait(0.6f, () => !IsSkipped));
	}

	private IEnumerator EndSequence()
	{
		// Sets the fill directly, one frame before Complete, so the bar shows the final progress
		// whatever tweens were cut short.
		XPFillImage.fillAmount = CurrentXPProgress;
		yield return null;
		Complete();
	}

	private void OnMissionResolved(MissionResolved missionResolved)
	{
		// Appends after whatever is already queued, so a mission resolved while the runner plays
		// is shown after the steps ahead of it.
		SequenceRunner.QueueAppend<PlayerMissions.MissionEntry>(MissionCompleteSequence, missionResolved.mission);
	}
	
	/// <summary>
	/// Waits up to duration seconds, stopping on the first frame pred returns false; a null pred
	/// waits the full time.
	/// </summary>
	private IEnumerator PredicateWait(float duration, System.Func<bool> pred = null)
	{
		float timer = 0;

		while (timer < duration && (pred == null || pred()))
		{
			timer += Time.deltaTime;
			yield return null;
		}
	}

	private IEnumerator BonusXPGainedSequence(GameSessionModel.RivalBeaten rivalProfile)
	{
		IsSkipped = false;

		ResourceCache.LoadSpriteIntoImage(rivalProfile.EntryModel.PortraitSprite, BonusXPImage);
		BonusXPAmount.text = rivalProfile.XP.ToString();

		BonusXPSequence.OnTriggerSequence();

		// When not skipped the XP step is awaited. When skipped it is only started, and it then
		// runs to its end within that call because its level-up branch does not yield.
		if(!IsSkipped)
		{
			yield return StartCoroutine(StartXPSequence(rivalProfile.XP));
		}
		else
		{
			StartCoroutine(StartXPSequence(rivalProfile.XP));
		}

		if(!IsSkipped)
		{
			yield return StartCoroutine(PredicateWait(0.6f, () => !IsSkipped));
		}

		// Skip fast-forwards the panel animation when a click came during this step.
		if(IsSkipped)
		{
			BonusXPSequence.Skip();
		}
	}

	private IEnumerator RivalBeatenSequence(GameSessionModel.RivalBeaten rivalProfile)
	{
		IsSkipped = false;

		ResourceCache.LoadSpriteIntoImage(rivalProfile.EntryModel.PortraitSprite, RivalImage);
		RivalName.text = LeaderboardUtil.GetName(rivalProfile.EntryModel);

		RivalSequence.OnTriggerSequence();

		// Same await-or-start pattern as BonusXPGainedSequence.
		if(!IsSkipped)
		{
			yield return StartCoroutine(StartXPSequence(rivalProfile.XP));
		}
		else
		{
			StartCoroutine(StartXPSequence(rivalProfile.XP));
		}

		if(!IsSkipped)
		{
			yield return StartCoroutine(PredicateWait(0.6f, () => !IsSkipped));
		}

		if(IsSkipped)
		{
			RivalSequence.Skip();
		}
	}

	private IEnumerator MissionCompleteSequence(PlayerMissions.MissionEntry missionEntry)
	{
		IsSkipped = false;

		MissionName.text = Lang.Tran(missionEntry.Template.Name);

		MissionSequence.OnTriggerSequence();

		// Each currency reward tallies from the running total to the new one after a 1.5-second
		// delay, e.g. a total of 200 and a reward of 50 counts from 200 to 250.
		foreach(Resource s in missionEntry.Template.Rewards)
		{
			if (s.type == ResourceType.SoftCurrency1)
			{
				var prevAmount = CurrentSoftCurrency1;
				Tally(SoftCurrency1Label, prevAmount, CurrentSoftCurrency1 += s.amount).SetDelay(1.5f).OnStart(() => { SoftCurrencySequence.OnTriggerSequence(); });
			}

			if (s.type == ResourceType.PremiumCurrency)
			{
				var prevAmount = CurrentPremiumCurrency;
				Tally(PremiumCurrencyLabel, prevAmount, CurrentPremiumCurrency += s.amount).SetDelay(1.5f).OnStart(() => { PremiumCurrencySequence.OnTriggerSequence(); });
			}
		}

		// XP goes through the XP bar instead of a tally; a missing or zero XP reward skips that
		// part.
		Resource xpReward = ArrayUtils.Find(missionEntry.Template.Rewards, s => s.type == ResourceType.Xp);
		if(xpReward != null && xpReward.amount > 0)
		{
			if(!IsSkipped)
			{
				yield return StartCoroutine(StartXPSequence(xpReward.amount));
			}
			else
			{
				StartCoroutine(StartXPSequence(xpReward.amount));
			}
		}

		if(!IsSkipped)
		{
			yield return StartCoroutine(PredicateWait(0.6f, () => !IsSkipped));
		}

		if(IsSkipped)
		{
			MissionSequence.Skip();
		}
	}

	private IEnumerator StartXPSequence(int amount)
	{
		// When not skipped, waits 1.5 seconds (cut short by a click) and then hands the gain to
		// the reward effects; a skipped run leaves out both.
		if (!IsSkipped)
		{
			yield return StartCoroutine(PredicateWait(1.5f, () => !IsSkipped));
			App.Instance.Profile.ProcessReward(RewardEffects, new RewardEffects.RewardEffectParameters(ResourceType.Xp, amount, 0, 0f, 0.65f));
		}

		if (NextLevelTemplate != null)
		{
			// Each pass either fits the rest of amount inside the current level or fills to the
			// next threshold, levels up and carries the remainder. Example: thresholds 100, 300,
			// 600 with CurrentXP 250 and amount 100. The first pass takes 50 to reach 300 and
			// moves to the 300/600 level; the second adds the remaining 50, giving 350 and a fill
			// of 50/300.
			while (amount > 0)
			{
				XPSequence.OnTriggerSequence();

				if (IsSkipped)
				{
					XPSequence.Skip();
				}

				if (CurrentXP + amount < NextXP)
				{
					int prevAmount = CurrentXP;
					CurrentXP += amount;
					amount = 0;

					// The label shows XP above the current threshold; the level's span is built
					// into the format, so only the first number counts.
					Tally(XPAmount, prevAmount - CurrentLevelTemplate.XpRequired,
						CurrentXP - CurrentLevelTemplate.XpRequired,
						"{0:0}/" + (NextXP - CurrentLevelTemplate.XpRequired));

					var tween = XPFillImage.DOFillAmount(CurrentXPProgress, 0.4f);
					if (IsSkipped)
					{
						tween.Complete(true);
						RewardEffects.StopAllActiveEffects();
					}
					else
					{
						ActiveTweens.Add(tween);
					}
				}
				else
				{
					int toLevel = NextXP - CurrentXP;
					CurrentXP += toLevel;
					CurrentLevel += 1;
					CurrentLevelTemplate = NextLevelTemplate;
					NextLevelTemplate = GameSession.Player.Resources.GetLevel(CurrentLevel+1);
					amount -= toLevel;

					// After filling to full, the callback resets the bar and shows the new level;
					// it reads CurrentLevel and the templates when it runs, not when it is
					// created.
					var fillTween = XPFillImage.DOFillAmount(1f, 0.4f).OnComplete(delegate
					{
						XPFillImage.fillAmount = 0;
						XPLevel.text = string.Format("{0}", CurrentLevel);
						XPAmount.text = string.Format("{0}/{1}", 0, NextXP - CurrentLevelTemplate.XpRequired);
					});
					if (IsSkipped)
					{
						fillTween.Complete(true);
					}
					else
					{
						ActiveTweens.Add(fillTween);
					}

					if (!IsSkipped)
					{
						// Gives each level-up 0.4 seconds, matching the fill tween, unless
						// skipped.
						yield return StartCoroutine(PredicateWait(0.4f, () => !IsSkipped));
					}

					if (IsSkipped)
					{
						RewardEffects.StopAllActiveEffects();
					}
				}
			}
		}
	}

	public override void Complete()
	{
		// Unsubscribed here so no more mission steps are queued once the results finish.
		GameSession.Player.EventBus.RemoveListener<MissionResolved>(OnMissionResolved);
		base.Complete();
	}

	void Update()
	{
		// Only the first click per step counts, since IsSkipped stays true until the next step
		// resets it.
		if (IsActive && !IsSkipped && Input.GetMouseButtonDown(0))
		{
			IsSkipped = true;
			for (int i = 0; i < ActiveTweens.Count; i++)
			{
				if (ActiveTweens[i] != null)
				{
					// Completing with callbacks runs each tween's OnComplete, so level-up resets
					// still happen.
					ActiveTweens[i].Complete(true);
				}
			}
			ActiveTweens.Clear();
		}
	}
}
