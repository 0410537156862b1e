/*
 * Options dialog that loads control sensitivity, music and sound settings from PlayerPrefKeys into
 * its controls and writes changes back, and switches between tab panels listed in ToggleOptions.
 * Start wires each tab button, decides from player stats whether the bug report button shows, and
 * activates the first tab once the opening transition ends. It also builds a mailto bug report and
 * runs account recovery from a typed code. Confirming recovery starts RecoverAccount, which
 * subscribes OnRecoverLogin for the length of the network call so the result is shown in
 * RecoveryCodeOutput; Close removes that subscription as well.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.logger;
using com.torvinex.logger.logstash;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using SAStereoNS;
using UnityEngine;
using UnityEngine.UI;
using EqualityType = com.torvinex.pangolin.config.EqualityType;
using StatType = com.torvinex.pangolin.config.StatType;

public class OptionsDialog : BaseDialog
{
    public Slider ControlSlider;
    public Toggle MusicToggle, SoundToggle;
    public GameObject BugButton;
    public GameObject RestorePurchasesButton;
    public InputField RecoveryCodeInput;
    public Text RecoveryCodeOutput;
    /// <summary>
    /// True while RecoverAccount runs; EnterRecoveryCode ignores requests while it is set.
    /// </summary>
    bool recoveryInProgress;
    public PlayerStats.TestTypes TestType;
    /// <summary>
    /// Converted in Start into config StatCondition values; TestType tells CheckConditions how to
    /// combine them.
    /// </summary>
    public StatCondition[] BugStatConditions;
    public UIAnimSequence CharacterAnim;

    /// <summary>
    /// Serializable so it can be edited in the inspector; its fields match the config StatCondition
    /// it is copied into.
    /// </summary>
    [Serializable]
    public class StatCondition
    {
        public StatScopeType Scope;
        public StatType Stat;
        public EqualityType Test;
        public long Amount;
    }

    /// <summary>
    /// One tab: Button selects it and Root is the panel shown while it is active.
    /// </summary>
    [Serializable]
    public class ToggleOption
    {
        public Button Button;
        public GameObject Root;
    }

    public List<ToggleOption> ToggleOptions;

    /// <summary>
    /// The tab currently shown; null until SetActivetoggle first runs.
    /// </summary>
    public OptionsDialog.ToggleOption ActiveToggle
    {
        get;
        private set;
    }

    protected override void Start()
    {
        base.Start();

        // The stored sensitivity is a 0 to 1 fraction mapped onto the slider range: with min 1,
        // max 5 and a stored 0.5 the slider reads 3.
        ControlSlider.value = ControlSlider.minValue +
                              (PlayerPrefKeys.ControlSensitivityValue * (ControlSlider.maxValue - ControlSlider.minValue));
        MusicToggle.isOn = PlayerPrefKeys.MusicEnabledValue;
        SoundToggle.isOn = PlayerPrefKeys.SoundEnabledValue;

        foreach (var toggleOption in ToggleOptions)
        {
            // Copied into a local so that each click handler captures its own tab.
            var thisToggle = toggleOption;
            // Every panel starts hidden until one tab is selected.
            thisToggle.Root.SetActive(false);
            thisToggle.Button.onClick.AddListener(() => SetActivetoggle(thisToggle));
        }

        var bugStatConditions = Array.ConvertAll(BugStatConditions, s => new com.torvinex.pangolin.config.StatCondition
        {
            Scope = s.Scope,
            Stat = s.Stat,
            Amount = s.Amount,
            Test = s.Test
        });
        bool checkConditions = App.Instance.Profile.Stats.CheckConditions(bugStatConditions, TestType);
        // The bug report button shows only when the player's stats pass the configured conditions.
        BugButton.gameObject.SetActive(checkConditions);

        RestorePurchasesButton.gameObject.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);
        RecoveryCodeInput.characterLimit = GameConfigHandler.Instance.Data.GlobalConfig.RecoveryCodeFieldMaxCharacters;

        // Tab activation waits in a coroutine for the opening transition to finish.
        StartCoroutine(OnStart());
    }

    IEnumerator OnStart()
    {
        while (IsTransitionActive())
            yield return null;

        // Needs at least one entry in ToggleOptions.
        SetActivetoggle(ToggleOptions[0]);
    }

    /// <summary>
    /// Selecting the active tab does nothing. Otherwise the old panel is hidden and its button
    /// re-enabled, and the new panel is shown with its button disabled so it cannot be pressed
    /// again; then the character animation plays.
    /// </summary>
    private void SetActivetoggle(OptionsDialog.ToggleOption thisToggle)
    {
        if (ActiveToggle != thisToggle)
        {
            if (ActiveToggle != null)
            {
                ActiveToggle.Root.SetActive(false);
                ActiveToggle.Button.interactable = true;
            }

            ActiveToggle = thisToggle;
            ActiveToggle.Root.SetActive(true);
            ActiveToggle.Button.interactable = false;

            this.CharacterAnim.OnTriggerSequence();
        }
    }

    public void SliderValueChanged(float value)
    {
        // Reverses the mapping in Start: a value of 3 on a 1 to 5 slider is stored as 0.5.
        PlayerPrefKeys.ControlSensitivityValue = (value - ControlSlider.minValue) /
                                                 (ControlSlider.maxValue - ControlSlider.minValue);
    }

    public void MusicToggleChanged(bool value)
    {
        PlayerPrefKeys.MusicEnabledValue = value;

        // On iOS music is switched through SAStereo in both directions; elsewhere only turning it
        // off acts at once, and turning it on just stores the setting.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (SAStereo.Instance != null)
            {
                SAStereo.Instance.SetOn(value);
            }
        }
        else
        {
            if (!value)
            {
                App.Instance.Sound.StopMusic();
            }
        }
    }

    public void SoundToggleChanged(bool value)
    {
        PlayerPrefKeys.SoundEnabledValue = value;
    }

    public void ReportBug()
    {
        PlayerProfile Profile = App.Instance.Profile;

        LogstashLogger.Instance.SendWithStandardFields("bug report");

        // The subject's [Clide] placeholder takes the player's clide; the dictionary keys below
        // match the bracketed placeholders in the default body text, such as [Name] and
        // [AppVersion].
        string subject = Lang.Tran("bug-report-subject2", "Clide", Profile.GetServerOrLocalClide(), "Bug Report: [Clide]");
        string body = Lang.Tran(
            "bug-report-body2", new Dictionary<string, string>()
            {
                {"Name", Profile.Name},
                {"ServerClide", Profile.ServerClide},
                {"LocalClide", Profile.LocalClide},
                {"DeviceModel", SystemInfo.deviceModel},
                {"AppVersion", AppConfig.Version},
                {"Language", DeviceSettings.Language},
                {"LeagueTier", Profile.LeagueTier.ToString()}
            }, "Hi!\nWhile playing the game, I found the following bug:\n\n\n\nSincerely,\n[Name].\n\nPlease do not write below this line\n________________________________________________________________________\nClide: [ServerClide] [LocalClide]\nDevice: [DeviceModel]\nVersion: [AppVersion]\nLanguage: [Language]\nLeague: [LeagueTier]\n");

        SendMail(subject, body);
    }


    public void EnterRecoveryCode()
    {
        if (!FeatureFlags.RecoveryCodes)
        {
            return;
        }

        // Ignored while a recovery is running or when no code has been typed.
        if (recoveryInProgress || RecoveryCodeInput == null || String.IsNullOrEmpty(RecoveryCodeInput.text))
        {
            return;
        }
     
        // The lambda reads RecoveryCodeInput.text when OK is pressed, not when the confirm dialog
        // opens.
        ConfirmDialog.AppendSequence(
            new ConfirmDialog.Parameters(
                Lang.Tran("help-recoverycodesconfirm", "Recover your account to this device.\n\nNo other device will be able to access the recovered account.\n\nThe account on this device will be removed."),
                Lang.Tran("CallToAction_OK", "OK"),
                () => { StartCoroutine(RecoverAccount(RecoveryCodeInput.text)); }, 
                null, "UIPrefabs/RecoveryCodeConfirm"));
    }

    public void RestorePurchases()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            PangolinIAP.RestorePurchases();
        }
    }

    /// <summary>
    /// Sets the busy flag and subscribes before waiting on the network call, then unsubscribes and
    /// clears the flag once it finishes; OnRecoverLogin shows the outcome meanwhile.
    /// </summary>
    IEnumerator RecoverAccount(string recoveryCode)
    {
        recoveryInProgress = true;
        App.Instance.Network.OnRecoverLogin += OnRecoverLogin;
        RecoveryCodeOutput.color = Color.white;
        RecoveryCodeOutput.text = Lang.Tran("help-recoverycodesprogress", "Recovering account...");

        yield return App.Instance.Network.RecoverAccount(recoveryCode);

        App.Instance.Network.OnRecoverLogin -= OnRecoverLogin;
        recoveryInProgress = false;
    }

    public override void Close()
    {
        base.Close();
        
        // Also unsubscribes here so a recovery that finishes after the dialog closes does not run
        // the handler on this dialog.
        App.Instance.Network.OnRecoverLogin -= OnRecoverLogin;
    }

    void OnRecoverLogin(string recoveredClide)
    {
        // A null or empty clide means the recovery failed.
        if (String.IsNullOrEmpty(recoveredClide))
        {
            RecoveryCodeOutput.color = Color.red;
            RecoveryCodeOutput.text = Lang.Tran("help-recoverycodeserror", "Recovery failed.");
        }
        else
        {
            RecoveryCodeOutput.color = Color.white;
            RecoveryCodeOutput.text = Lang.Tran("help-recoverycodessuccess", "Recovery success.");
        }
    }


    public static void SendMail(string subject, string body)
    {
        // Produces "mailto:" plus the configured address, then "?subject=…&body=…"; an empty
        // subject or body adds nothing for that part.
        string s = "mailto:" + To() + "?" + URLPart("subject=", subject) + URLPart("&body=", body);
        Debug.Log(s);
        Application.OpenURL(s);
    }

    static string To()
    {
        return GameConfigHandler.Instance.Data.SystemConfig.CCSEmailAddress;
    }

    static string URLPart(string prefix, string body)
    {
        if (String.IsNullOrEmpty(body))
        {
            return String.Empty;
        }
        // EscapeURL turns spaces into "+", which a mailto link does not read as a space, so they
        // are rewritten to "%20"; literal plus signs are already escaped and are unaffected.
        return prefix + WWW.EscapeURL(body).Replace("+", "%20");
    }

    /// <summary>
    /// Lets the Escape key close this dialog.
    /// </summary>
    protected override bool CanCloseFromEscKey
    {
        get { return true; }
    }
}
