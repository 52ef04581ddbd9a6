/*
 * Runs the game's settings panel. Each time it opens, it records whether menu music was already
 * playing and starts it if not, then copies stored prefs, audio volumes and the quality level into
 * the slot toggles and sliders; on close it stops the music only if it started it. The public
 * handlers write user changes back to encrypted prefs, the audio controller and Unity's quality
 * settings. Purchase restore, achievement reset and emergency bracket reset share one confirm
 * dialogue: each sets _confirmMode before showing it, and Confirm dispatches on that mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;



public class UIMenuController_Settings2 : MonoBehaviour
{
    public Transform vibrateSlot;
    public Transform shadowsSlot;
    public Transform recordReplaysSlot;
    public Transform replayFaceCamSlot;
    public Transform musicSlot;
    public Transform soundFXSlot;
    public Transform restorePurchasesSlot;
    public Transform resetAchievementsSlot;
    public Transform bracketResetSlot;
    public Transform emailSupportSlot;
    public Transform creditsSlot;
    public Transform creditRoot;
    public Transform qualitySlot;

    private ConfirmationModes _confirmMode;
    public TMPro.TextMeshProUGUI versionDisplayTMP;
    public TMPro.TextMeshProUGUI qualityLevelTMP;
    /// <summary>
    /// _started stays false until Start runs. OnEnable fires before Start on first activation, so
    /// this guard keeps StartOrEnable from running twice then.
    /// </summary>
    private bool _started = false;
    private bool _musicWasPlayingOnEntrance; //If false, then stop music on exit
    private bool _suppressSoundFXOnStart = true; //triggers the slider which initiates the hike.  We need to suppress this when we enter the panel.

    private void Start()
    {
        //We need to do this for initilization but can't use this method for entrance/dismissal.
        StartOrEnable();
    }

    private void OnEnable()
    {
        if (_started)
        {
            StartOrEnable();
        }
    }

    private void OnDisable()
    {
        // Music is stopped on exit only when StartOrEnable started it.
        if (!_musicWasPlayingOnEntrance)
        {
            AudioController.StopMusic(1f);
        }
    }

    private void StartOrEnable()
    {
        _started = true;
        if (AudioController.IsPlaying("MenuMusic"))
        {
            _musicWasPlayingOnEntrance = true;
        }
        else
        {
            _musicWasPlayingOnEntrance = false;
            AudioController.PlayMusic("MenuMusic");
        }

        // Re-arming the flag on every entry lets the slider update made by UpdateSoundFXUI pass
        // without the hike sound.
        _suppressSoundFXOnStart = true;
        UpdateEntranceUI();
    }

    /// <summary>
    /// Runs on every entry so the controls match stored prefs and current volumes rather than
    /// whatever state they were left in.
    /// </summary>
    private void UpdateEntranceUI()
    {
        UpdateVibrateUI();
        UpdateQualitySettingsUI();
        UpdateReplaysUI();
        UpdateReplayFaceCamUI();
        UpdateMusicUI();
        UpdateSoundFXUI();
        UpdateResetAchievementsUI();
        UpdateBracketResetUI();
        UpdateVersionUI();
    }

    void UpdateVibrateUI()
    {
        // Stored as a disable flag: any value above 0 means vibrate off, and anything else means
        // on.
        bool isVibrateOn = RCPrefs.GetEncryptedInt("DisableVibrate") > 0 ? false : true;
        SetChildToggle(vibrateSlot, isVibrateOn);
    }

    void UpdateShadowsUI()
    {
        bool isShadowOn = (RCPrefs.GetEncryptedInt("DisableShadows")) > 0 ? false : true;
        SetChildToggle(shadowsSlot, isShadowOn);
    }

    void UpdateReplaysUI()
    {
        bool isReplaysOn = (RCPrefs.GetEncryptedInt("DisableReplaysLocally")) > 0 ? false : true;
        bool toggleInteractivity = true;

        // Without Everyplay the toggle is forced off, locked and relabelled regardless of the
        // stored pref, which is left unchanged.
        if(!GT_EveryplayController.IsEveryplayAvailable())
        {
            isReplaysOn = false;
            toggleInteractivity = false;
            SetSlotText(recordReplaysSlot, "REPLAYS UNAVAILABLE");
        }


        SetChildToggle(recordReplaysSlot, isReplaysOn);
        SetSlotToggleInteractable(recordReplaysSlot, toggleInteractivity);
    }

    void UpdateReplayFaceCamUI()
    {
        // Unlike the other toggles, this pref is an enable flag: only a value above 0 turns
        // facecam on.
        bool isFacecamOn = (RCPrefs.GetEncryptedInt("EnableReplayFacecam")) > 0 ? true : false;
        bool toggleInteractivity = true;

        if(!GT_EveryplayController.IsFaceCamAvailable())
        {
            isFacecamOn = false;
            SetSlotText(replayFaceCamSlot, "FACECAM UNAVAILABLE");
            toggleInteractivity = false;
        }

        SetChildToggle(replayFaceCamSlot, isFacecamOn);
        SetSlotToggleInteractable(replayFaceCamSlot, toggleInteractivity);
    }

    void UpdateMusicUI()
    {
        float music = AudioController.GetCategoryVolume("Music");
        SetSliderValue(musicSlot, music);
    }

    void UpdateSoundFXUI()
    {
        float soundFX = AudioController.GetCategoryVolume("GameplaySFX");
        SetSliderValue(soundFXSlot, soundFX);
    }

    /// <summary>
    /// Only iOS enables the button and only the macOS editor disables it; on any other platform it
    /// keeps its current interactable state.
    /// </summary>
    void UpdateResetAchievementsUI()
    {

        //iOS
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            SetSlotButtonInteractable(resetAchievementsSlot, true);
        }

        //OSX Editor
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            SetSlotButtonInteractable(resetAchievementsSlot, false);
        }
    }

    void UpdateBracketResetUI()
    {
        // The bracket reset button is disabled in the standard game mode and enabled in every
        // other mode.
        if (GT_GameModeController.Instance.CurrentGameMode == GT_GameModeController.GameModes.StandardGame)
        {
            SetSlotButtonInteractable(bracketResetSlot, false);
        }
        else
        {
            SetSlotButtonInteractable(bracketResetSlot, true);
        }
    }

    void UpdateVersionUI()
    {
        // Example: "GT_2_6_1" becomes "2_6_1", then "(Version: 2.6.1)".
        string version = FirstRunController.currentVersionString.Replace("GT_", string.Empty);
        version = "(Version: " + version.Replace("_",".") + ")";
        versionDisplayTMP.text = version;
    }

    void UpdateQualitySettingsUI()
    {
        Debug.Log("Updating the Quality Settings");
        // The stored level, 1 when unset, indexes QualitySettings.names for the label and also
        // sets the slider.
        int qualityLevel = RCPrefs.GetEncryptedInt("QualitySettings",1);
        string[] names = QualitySettings.names;
        qualityLevelTMP.text = "(" + names[qualityLevel] + ")";

        SetSliderValue(qualitySlot, qualityLevel);
    }

    #region UI_INPUT_HANDLING

    public void VibrateToggle(bool isOn)
    {
        // Turning vibrate on gives a long vibration as feedback; turning it off stores 1 without
        // vibrating.
        if (isOn)
        {
            RCPrefs.SetEncryptedInt("DisableVibrate", 0);
            InputController.Instance.StartVibratePhone(InputController.VibrateDurations.Long);
        }
        else
        {
            RCPrefs.SetEncryptedInt("DisableVibrate", 1);
        }
        
    }

    public void ShadowToggle(bool isOn)
    {
        if (isOn)
        {
            RCPrefs.SetEncryptedInt("DisableShadows", 0);
        }
        else
        {
            RCPrefs.SetEncryptedInt("DisableShadows", 1);
        }

        // The pref is stored first, then Settings applies the change.
        Settings.ShadowToggle(isOn);
    }

    public void ReplayToggle(bool isOn)
    {
        if (isOn)
        {
            RCPrefs.SetEncryptedInt("DisableReplaysLocally", 0);
        }
        else
        {
            RCPrefs.SetEncryptedInt("DisableReplaysLocally", 1);
        }
    }

    public void ReplayFaceCamToggle(bool isOn)
    {
        if (isOn)
        {
            // If permission is already granted, the pref is stored at once; otherwise nothing is
            // stored until HandleFaceCamRecordingPermission receives the answer.
            if (Everyplay.FaceCamIsRecordingPermissionGranted())
            {
                RCPrefs.SetEncryptedInt("EnableReplayFacecam", 1);
            }
            else
            {
                Everyplay.FaceCamRecordingPermission += HandleFaceCamRecordingPermission;
                Everyplay.FaceCamRequestRecordingPermission();
            }

        }
        else
        {
            RCPrefs.SetEncryptedInt("EnableReplayFacecam", 0);
        }


    }

    /// <summary>
    /// Stores the permission outcome and sets the toggle to match, then unsubscribes so each
    /// request is handled once.
    /// </summary>
    void HandleFaceCamRecordingPermission(bool granted){
        if(granted)
        {
              RCPrefs.SetEncryptedInt("EnableReplayFacecam", 1);
            SetChildToggle(replayFaceCamSlot, true);
        }
        else
        {
            RCPrefs.SetEncryptedInt("EnableReplayFacecam", 0);
            SetChildToggle(replayFaceCamSlot, false);
        }

        Everyplay.FaceCamRecordingPermission -= HandleFaceCamRecordingPermission;
    }

    /// <summary>
    /// Applies the volume live and saves it with a custom-volume flag. It also starts menu music if
    /// none is playing, so the new level can be heard.
    /// </summary>
    public void MusicVolumeChange(float vol)
    {
        AudioController.SetCategoryVolume("Music", vol);

        RCPrefs.SetEncryptedFloat("MusicVolume", vol);
        RCPrefs.SetEncryptedInt("UsingCusomMusicVolume", 1);

        if (!AudioController.IsPlaying("MenuMusic"))
        {
            AudioController.PlayMusic("MenuMusic");
        }
    }

    /// <summary>
    /// One slider drives the gameplay SFX, menu sound FX and voice-over volumes together; only the
    /// gameplay value is saved.
    /// </summary>
    public void GamePlaySFXVolumeChanged(float vol)
    {  

        AudioController.SetCategoryVolume("GameplaySFX", vol);
        AudioController.SetCategoryVolume("MenuSoundFX", vol);
        AudioController.SetCategoryVolume("VO", vol);

        RCPrefs.SetEncryptedInt("UsingCusomGameplaySFX", 1);
        RCPrefs.SetEncryptedFloat("GameplaySFXVolume", vol);

        // First call after entry: the flag is true, so the volumes change silently and the flag
        // clears. Later calls play Hike unless it is still playing.
        if (!_suppressSoundFXOnStart && !AudioController.IsPlaying("Hike"))
        {
            AudioController.Play("Hike");
        }
        _suppressSoundFXOnStart = false;
    }

    public void QualitySettingsChanged(float qualityLevel)
    {
        // The slider value is truncated, so 2.9 selects level 2; the level is then applied and
        // saved.
        int settingLevel = (int)qualityLevel;
        Debug.Log("Quality Level Changed!!!");

        string[] names = QualitySettings.names;
        qualityLevelTMP.text = names[settingLevel];

        QualitySettings.SetQualityLevel(settingLevel);
        RCPrefs.SetEncryptedInt("QualitySettings", settingLevel);
    }

    public void RestorePurchases()
    {
        // Each dialogue sets _confirmMode before showing, so Confirm knows which action to run.
        _confirmMode = ConfirmationModes.RestoreIAP;
        string header = "ATTEMPT TO RESTORE";
        string message = "Purchased Playbook\nPurchased Uniforms\nUnlimited Energy/Ad-Free) ";
        PanelController2.Instance.ShowConfirmDialogue(gameObject, header, message);
    }

    public void ResetAchievements()
    {
        _confirmMode = ConfirmationModes.ResetAchievements;
        PanelController2.Instance.ShowConfirmDialogue(gameObject, "RESET ACHIEVEMENTS", "Are you sure you want to reset your achievements?This cannot be undone.");
    }

    public void EmailSupport()
    {
        DB.EmailDatabase();
    }

    public void Credits()
    {
        creditRoot.gameObject.SetActive(true);
    }

    #endregion

    #region CONFIRM/CANCEL

    /// <summary>
    /// Runs the action for the mode set by the last dialogue, then resets to None so a second
    /// confirm does nothing. The already-reset notice only clears the mode.
    /// </summary>
    void Confirm()
    {
        if (_confirmMode == ConfirmationModes.ResetAchievements)
        {
            Debug.Log("RESET ACHIEVEMENTS");
            GT_Achievements.ResetAchievements();
        }

        if (_confirmMode == ConfirmationModes.RestoreIAP)
        {
            SIS.IAPManager.RestoreTransactions();
        }

        if (_confirmMode == ConfirmationModes.EmergencyBracketReset)
        {
            EmergencyBracketResetConfirm();
        }

        _confirmMode = ConfirmationModes.None;
    }

    void Cancel()
    {
    }

    #endregion

    #region MISC_METHODS

    public void EmergencyBracketReset()
    {
        // Once this PlayerPrefs flag is 1, only the already-reset notice is shown.
        if (PlayerPrefs.GetInt("EmergencyBracketReset") == 1)
        {
            EmergencyBracketResetUsed();
            return;
        }

        _confirmMode = ConfirmationModes.EmergencyBracketReset;
        string title = "RESET ALL ACTIVE BRACKETS";
        string message = "Resets all your brackets to the first round.  Use ONLY if brackets are stuck, or you experience difficulties loading a game. Will not effect your progress, players or cash.";
        PanelController2.Instance.ShowConfirmDialogue(gameObject, title, message);
    }

    public void EmergencyBracketResetUsed()
    {
        _confirmMode = ConfirmationModes.EmergencyResetUsed;
        string title = "BRACKETS ALREADY RESET!";
        string message = "Brackets can only be reset once per launch.";
        PanelController2.Instance.ShowConfirmDialogue(gameObject, title, message);
    }

    public void EmergencyBracketResetConfirm()
    {
        StartCoroutine("EmergencyBracketResetConfirm_CR");
    }

    IEnumerator EmergencyBracketResetConfirm_CR()
    {
        // Yielding one frame lets the activity view appear before the blocking reset loop runs.
        GT_ActivityView.ShowBezelActivityViewWithLabel("RESETTING ALL BRACKETS. BE PATIENT");
        yield return null;
        
        PanelController2.Instance.Blocker(true);
        // Resets every tourney level from 1 up to the career level inclusive; a career level below
        // 1 resets none. The flag is set afterwards, so later requests only show the notice.
        for (int level = 1; level <= Career.Instance.CareerLevel; level++)
        {
            TourneyFileManager.ResetTourney(level);
        }

        PlayerPrefs.SetInt("EmergencyBracketReset", 1);

        GT_ActivityView.HideActivityView();
        PanelController2.Instance.Blocker(false);
    }

    public enum ConfirmationModes
    {
        None,
        RestoreIAP,
        ResetAchievements,
        EmergencyBracketReset,
        EmergencyResetUsed,
        ToggleReplays,
        ReplaysRemotelyDeactivated
    }

    #endregion

    #region UI_UPDATE_UTILITIES

    void SetSlotText(Transform parentSlot, string slotText)
    {

        // Writes to the first TextMeshPro label under the slot and does nothing if there is none.
        TMPro.TextMeshProUGUI label = parentSlot.GetComponentInChildren<TMPro.TextMeshProUGUI>();
        if (label != null)
        {
            label.text = slotText;
        }
    }

    void SetChildToggle(Transform parentSlot, bool isOn)
    {

        // These helpers use the first matching component under the slot and, unlike SetSlotText,
        // throw if none exists. Setting isOn or a slider value raises the control's value-changed
        // event when the value actually changes.
        Toggle t = parentSlot.GetComponentInChildren<Toggle>();
        t.isOn = isOn;
    }

    Toggle GetChildToggle(Transform slot)
    {
        Toggle t = slot.GetComponentInChildren<Toggle>();
        return t;
    }

    float GetSliderValue(Transform slot)
    {

        Slider s = slot.GetComponentInChildren<Slider>();
        return s.value;

    }

    void SetSliderValue(Transform slot, float value)
    {
        Slider s = slot.GetComponentInChildren<Slider>();
        s.value = value;
    }


    void SetSlotToggleInteractable(Transform parentSlot, bool isInteractable)
    {
        Toggle toggle = parentSlot.GetComponentInChildren<Toggle>();
        toggle.interactable = isInteractable;
    }

    void SetSlotButtonInteractable(Transform parentSlot, bool isInteractable)
    {
        Button button = parentSlot.GetComponentInChildren<Button>();
        button.interactable = isInteractable;
    }

    #endregion

}
