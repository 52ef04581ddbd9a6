// Settings and info, share, store, replays and ads, audio, update and wipe, developer tools.
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Most tests start from Play.Fresh, drive panels with send commands and read back saved prefs,
/// database rows, the captured console log or the recorded email composer.
/// </summary>
public class SettingsTests
{
    // What the game logs while `a` runs.
    static string Log(Action a)
    {
        // Redirects Console.Out into a buffer; the finally puts the old writer back even when the
        // action throws, so later output still reaches the console.
        var w = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(w);
        try { a(); } finally { Console.SetOut(old); }
        return w.ToString();
    }

    /// <summary>
    /// Unlike the roster helper, this wraps its argument in SELECT COUNT(*) FROM, so callers pass a
    /// table name and an optional WHERE clause.
    /// </summary>
    static int Count(string sql) { return DB.GetIntegerListWithStringQuery("SELECT COUNT(*) AS n FROM " + sql, "n")[0]; }
    static int Cash() { return AccountController.Instance.Cash; }
    /// <summary>
    /// The second line of the show output holds the energy reading.
    /// </summary>
    static string Energy(Host h) { return h.Command("show").Split('\n')[1]; }

    [Fact]
    public void SettingsSaveAndApplyAndInfoScrolls()
    {
        Host h = Play.Fresh();
        // The vibrate count is read before the settings change, so turning vibration on can be
        // seen to add a buzz.
        int buzz = Handheld.VibrateCount;
        string shown = h.Run("send __MenuControllers ShowPanel Settings", "send Panel-Settings MusicVolumeChange 0.3",
            "send Panel-Settings GamePlaySFXVolumeChanged 0.6", "send Panel-Settings QualitySettingsChanged 2", "send Panel-Settings ShadowToggle false",
            "send Panel-Settings VibrateToggle true", "wait 0.5", "send Panel-Settings ReplayToggle false", "show");
        Assert.DoesNotContain("REPLAYS UNAVAILABLE", shown); // the replay recorder's stand-in runs
        Assert.Equal(0.3f, AudioController.GetCategoryVolume("Music"));
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Assert.True(Handheld.VibrateCount > buzz);
        // The saved values match the choices made: quality 2, shadows off stored as 1 and replays
        // off stored as 1.
        Assert.Equal(new[] { 2, 1, 1 }, new[] { RCPrefs.GetEncryptedInt("QualitySettings"), RCPrefs.GetEncryptedInt("DisableShadows"), RCPrefs.GetEncryptedInt("DisableReplaysLocally") });

        GT_Achievements.ReportAchievement("gt2_ac_qb_rookie");
        // NewCareer runs first; confirming the reset clears the reported achievement's pref key,
        // and the support email attaches the database file.
        h.Run("send __MenuControllers NewCareer", "send Panel-Settings ResetAchievements", "send Panel-Confirm ConfirmPressed", "send Panel-Settings EmailSupport");
        Assert.False(PlayerPrefs.HasKey("Achievements_gt2_ac_qb_rookie"));
        // Entry 3 of the composer record is the attachment path, the same slot the share test
        // checks.
        Assert.Equal(Application.persistentDataPath + "/GameDB.sqlite", Prime31.EtceteraAndroid.lastEmailComposer[3]);

        Transform credits = GameObject.Find("UI Root").GetComponentInChildren<UIMenuController_Info>(true).creditsPanel.transform;
        Assert.Contains("panel Panel-Info", h.Run("send __MenuControllers ShowPanel Panel-Info", "wait 1", "show"));
        // One second after the panel opens, the credits sit between 5 and 7 on y.
        Assert.InRange(credits.localPosition.y, 5f, 7f);
        Assert.DoesNotContain("panel Panel-Info", h.Run("send Panel-Info CloseInfoPanel", "show"));
    }

    [Fact]
    public void BracketResetRunsOnceAndRestoreRestoresNothing()
    {
        Host h = Play.Fresh();
        h.Run("send __MenuControllers NewCareer", "send __MenuControllers ShowPanel Settings", "send Panel-Settings EmergencyBracketReset", "send Panel-Confirm ConfirmPressed", "wait 0.5");
        // The pref flag set to 1 records that the reset ran; pressing the button again shows the
        // already-reset message instead.
        Assert.Equal(1, PlayerPrefs.GetInt("EmergencyBracketReset"));
        Assert.Contains("BRACKETS ALREADY RESET!", h.Run("send Panel-Settings EmergencyBracketReset", "show"));

        string log = Log(() => h.Run("send Panel-Confirm CancelPressed", "send Panel-Settings RestorePurchases", "send Panel-Confirm ConfirmPressed"));
        // A restore with no purchases logs nothing to restore and leaves all three products at
        // zero purchases.
        Assert.Contains("[Billing] nothing to restore", log);
        Assert.Equal(0, Unibiller.GetPurchaseCount("gt2_playbook_all") + Unibiller.GetPurchaseCount("gt2_uniform_pack_all") + Unibiller.GetPurchaseCount("gt2_unlimited_energy"));
    }

    [Fact]
    public void ShareWritesScreenshotAndHandsItToTheComposer()
    {
        Host h = Play.Fresh();
        h.Run("send __MenuControllers ShowPanel TeamManager", "wait 1", "send Panel-TeamManager SharePressed", "wait 0.5");
        // The share button writes the screenshot into the data folder before the email step reads
        // it.
        string pic = Application.persistentDataPath + "/GameScreenShot.png";
        Assert.True(File.Exists(pic));
        h.Run("send sharePanel EmailScreenshot", "wait 1");
        Assert.Equal(pic, Prime31.EtceteraAndroid.lastEmailComposer[3]);
        // Entry 2 of the composer record carries the message text.
        Assert.Contains("Check out the stats!", Prime31.EtceteraAndroid.lastEmailComposer[2]);
    }

    [Fact]
    public void PurchasesStartedFromTheMenusChangeNothing()
    {
        Host h = Play.Fresh();
        h.Run("send __MenuControllers ShowPanel TeamManager", "wait 1");
        // The energy reading and the unlocked play count are taken first, to show afterwards that
        // the failed purchases changed neither.
        string before = Energy(h);
        int unlocked = Count("Playbook WHERE nPlayStatus = 2");
        string log = Log(() => h.Run("send __MenuControllers ShowPanel Store", "send gt2_starter_cash Purchase", "send gt2_platinum_cash Purchase",
            "send gt2_unlimited_energy Purchase", "send __MenuControllers ShowPanel Recharge", "wait 0.5",
            "send __MenuControllers ShowPanel Playbook", "wait 0.5", "send Panel-Playbook PurchasePlaybook",
            "send __MenuControllers ShowPanel Uniforms", "wait 0.5", "send Panel-Uniforms UnlockAllUniformPacks", "send Panel-Uniforms UnlockPackButtonPressed", "wait 1"));
        // Each purchase attempt logs one line, so splitting on it and subtracting one counts seven
        // attempts.
        Assert.Equal(7, log.Split("[Billing] purchase of").Length - 1);
        Assert.Contains("notificationLabel: \"Purchase failed", h.Run("wait 2", "show"));
        Assert.Equal(before, Energy(h));
        Assert.Equal(unlocked, Count("Playbook WHERE nPlayStatus = 2"));
        // None of these products records a purchase after the failed attempts.
        foreach (string id in new[] { "gt2_playbook_all", "gt2_uniform_pack_all", "gt2_uniform_pack_0", "gt2_unlimited_energy" })
            Assert.Equal(0, Unibiller.GetPurchaseCount(id));
        // A decrease still drops energy to 0.80, so the failed unlimited-energy purchase did not
        // take effect.
        h.Run("send __MenuControllers DecreaseEnergy");
        Assert.Contains("energy: 0.80", Energy(h));
    }

    [Fact]
    public void ThePlayerRefusesPurchaseHandlersEditedPurchasesAndHiddenOrDisabledButtons()
    {
        Host h = Play.Career();
        // A purchase record is written straight into prefs, and the restart makes the Player load
        // it.
        PlayerPrefs.SetInt("unibill.purchases.gt2_uniform_pack_all", 1); // a purchase written into the data folder
        h.Run("quit");
        h = Host.Start();
        int uniform = new GT_Team(Career.Instance.CareerTeamID).Uniform;
        // The host answers "refused" for commands it will not run; cash stays at the career's
        // 5000.
        Assert.StartsWith("refused", h.Command("send __GameData HandleSuccessfulPurchase gt2_platinum_cash"));
        Assert.StartsWith("refused", h.Command("send __MenuControllers SetUnlimitedPurchase true"));
        Assert.Equal(5000, Cash());
        // The written purchase record does not unlock the pack, and equipping it is refused, so
        // the team's uniform is unchanged.
        Assert.Contains("previewText: \"LOCKED\"", h.Run("send __GameData Uniforms", "wait 2", "send Panel-Uniforms NextPack", "send Thumb1 ThumbnailPressed", "wait 1", "show"));
        Assert.StartsWith("refused", h.Command("send Panel-Uniforms EquipUniform"));
        Assert.Equal(uniform, new GT_Team(Career.Instance.CareerTeamID).Uniform);
        // The upgrade bought through the confirm panel costs 400 (5000 to 4600); the direct
        // Confirm afterwards is refused and takes nothing more.
        h.Run("send __GameData TrainSpecific 1", "send Panel-ProStore SelectUpgradeClass 6", "send Panel-ProStore BuyUpgrade", "send Panel-Confirm ConfirmPressed");
        Assert.StartsWith("refused", h.Command("send Panel-ProStore Confirm"));
        Assert.Equal(4600, Cash());
    }

    [Fact]
    public void APaidPurchaseGrantsWhatItBuys()
    {
        Host h = Play.Fresh();
        h.Run("send __MenuControllers ShowPanel TeamManager", "wait 1", "send __MenuControllers DecreaseEnergy", "send __MenuControllers ShowPanel Store");
        SIS.IAPManager.SucceedPurchaseForTest("gt2_pro_cash");
        // The pro cash pack adds 20000 to the starting 5000.
        Assert.Equal(5000 + 20000, Cash());
        SIS.IAPManager.SucceedPurchaseForTest("gt2_playbook_all");
        // After the playbook purchase every Playbook row has status 2 and the store item is marked
        // purchased.
        Assert.Equal(Count("Playbook"), Count("Playbook WHERE nPlayStatus = 2"));
        Assert.True(GameObject.Find("gt2_playbook_all").GetComponent<SIS.IAPItem>().purchased);
        SIS.IAPManager.SucceedPurchaseForTest("gt2_uniform_pack_3");
        // The short wait gives the uniform pack's notification row time to be written.
        h.Command("wait 0.1");
        Assert.Equal(1, Count("Notifications WHERE sNotification = 'Uniform Pack 3 Purchased'"));
        SIS.IAPManager.SucceedPurchaseForTest("gt2_unlimited_energy");
        // With unlimited energy, two more decreases still leave energy at 1.00.
        h.Run("send __MenuControllers DecreaseEnergy", "send __MenuControllers DecreaseEnergy");
        Assert.Contains("energy: 1.00", Energy(h));
    }

    [Fact]
    public void AdsAreFetchedAndAReplayIsRecordedFromPreSnapToThePlaysEnd()
    {
        Host h = Play.Career();
        // Launching a tournament game after buying the fourth receiver logs the ad requests that
        // found no ad.
        string log = Log(() => h.Run("send __GameData FreeAgency", "wait 3", "send Panel-FreeAgency BuyPlayer", "send Panel-Confirm ConfirmPressed", "wait 3",
            "send Panel-FreeAgency BackButtonPushed", "wait 3", "send Panel-TeamManager GoPlayButtonPressed", "wait 2", "send Panel-GameModes ChangeBracket 1", "wait 1",
            "send tourneyController LaunchTournament", "wait 8", "send Panel-Skip Skip Scene", "wait 3"));
        Assert.Contains("[Heyzap] no interstitial ad available for game_summary", log);
        Assert.Contains("[Heyzap] no incentivized ad available for bonus_cash", log);
        // Selecting a play starts the recording, with the team name and the down in its metadata.
        Assert.Contains("[Everyplay] recording started", Log(() => h.Run("send Play1 PlaySelected", "wait 1.5")));
        Assert.True(Everyplay.IsRecording());
        Assert.Equal("YOUR TEAM", Everyplay.metadata["team_name"]);
        Assert.Equal(1, Everyplay.metadata["down"]);
        h.Run("send __Input SnapPressed", "wait 1");
        Assert.Equal(GameplayController_Base.GameplayStates.PlayRunning, GameplayController_Base.Instance.CurrentState);
        // Waits up to 30 seconds for the play's end to stop the recording; a replay is then marked
        // available, but playing it logs that there is no video.
        for (int i = 0; i < 30 && Everyplay.IsRecording(); i++) h.Run("wait 1");
        Assert.False(Everyplay.IsRecording());
        Assert.True(GT_EveryplayController.Instance.IsReplayAvailable);
        Assert.Contains("[Everyplay] no video to play", Log(() => h.Run("send Panel-Playbook EveryplayButtonPressed")));
    }

    [Fact]
    public void GameEventsPlayTheirSoundsWithTheSavedVolumes()
    {
        Host h = Play.Fresh();
        h.Run("send __MenuControllers ShowPanel Settings", "send Panel-Settings MusicVolumeChange 0.25", "send Panel-Settings GamePlaySFXVolumeChanged 0.5");
        // Host.Start is assigned to h inside the lambda so its start-up log is captured; the
        // restart reads back the saved volumes, music 0.25 and gameplay effects 0.5.
        string log = Log(() => h = Host.Start());
        Assert.Contains("[Audio] volume Music 0.25", log);
        Assert.Equal(0.5f, AudioController.GetCategoryVolume("GameplaySFX"));
        log = Log(() => h.Run("send __GameModeController ChangeMode MiniGame1", "wait 3", "send Panel-MiniGame1_LevelSelect CloseAndAdvance", "wait 1",
            "send Panel-MiniGame1_Instructions CloseAndAdvance", "wait 3", "swipe 640 380 150 420 0.15", "wait 3"));
        // (?s) lets . match newlines, so the five sounds must appear in this order across the log
        // lines: hike, ball in air, bounce, ball-in-air stop, crowd.
        Assert.Matches("(?s)play Hike.*play BallInAir.*play BallBounce.*stop BallInAir.*play CrowdDissapointed", log);

        // During the mini game the gameplay camera's listener is on and the menu camera's is off;
        // SetAudioListener Menu swaps them.
        AudioListener game = GameObject.Find("GamePlayCamera").GetComponent<AudioListener>(), menu = GameObject.Find("UI2 Screen Camera").GetComponent<AudioListener>();
        Assert.True(game.enabled && !menu.enabled);
        h.Run("send AudioController SetAudioListener Menu");
        Assert.True(menu.enabled && !game.enabled);
        // the scene's AudioManager stops its background music on a pause and starts it again a second after
        Assert.Contains("HARDSTART NOW : Clip Name = MenuMusic True", Log(() => h.Run("pause", "resume", "wait 1.5")));
    }

    [Fact]
    public void AnOlderDatabaseIsBroughtUpOnceAndNukeAllWipes()
    {
        Host h = Play.Fresh();
        h.Run("send __MenuControllers NewCareer");
        // Marks the database as version 1_0_1 and removes a table, a column and the Events rows,
        // so the next start has to restore them.
        DB.UpdateQuery("UPDATE GlobalSettings SET sSoftwareVersion = '1_0_1'");
        DB.UpdateQuery("DROP TABLE SMSMessagesSent");
        DB.UpdateQuery("ALTER TABLE GlobalSettings DROP COLUMN nVideoAdCountdown");
        DB.UpdateQuery("DELETE FROM Events");
        h = Host.Start();
        // After the start the version reads 1_0_6 and the removed parts are back, with cash at
        // 10000.
        Assert.Equal(10000, Cash());
        Assert.Equal("1_0_6", DB.GetGlobalSettingString("sSoftwareVersion"));
        Assert.True(ApplicationUpdate.CheckIfTableExists(DB.Instance.db, "SMSMessagesSent") && Count("Events") > 0);
        Assert.True(ApplicationUpdate.CheckIfColumnExists("nVideoAdCountdown", "GlobalSettings", false));
        // A second start leaves cash at 10000, which shows the update did not run again.
        h = Host.Start();
        Assert.Equal(10000, Cash());

        // NukeAll empties the career, player, team and energy tables and removes the store URL
        // pref.
        ApplicationUpdate.NukeAll();
        Assert.Equal(0, Count("Careers") + Count("Players") + Count("Teams") + Count("Energy"));
        Assert.False(PlayerPrefs.HasKey("AndroidStoreURL"));
    }

    [Fact]
    public void DeveloperToolsDoWhatTheirCodeSays()
    {
        Host h = Play.Fresh();
        // The test button adds cash (5000 to 10000) and drains energy to 0.80; the captured log
        // also records the hike sound.
        string log = Log(() => h.Run("send __MenuControllers ShowTestUButton true", "send TestPanelButton AddCash", "send TestPanelButton DrainEnergy", "send TestPanelButton ShowHezapSuite", "key r", "wait 0.5"));
        Assert.Equal(10000, Cash());
        Assert.Contains("energy: 0.80", Energy(h));
        Assert.Contains("[Heyzap] no ad network available", log);
        Assert.Contains("[Audio] play Hike", log);
        // DecreaseEnergy takes another 0.20, down to 0.60, and NewCareer does not restore it.
        h.Run("send TestPanelButton Close", "send __MenuControllers DecreaseEnergy", "send __MenuControllers NewCareer");
        Assert.Contains("energy: 0.60", Energy(h));

        // The gameplay demo starts an ad session; the offence and height steps appear in the
        // labels, with height at 1.1.
        log = Log(() => h.Run("send __MenuControllers StartGamePlayDemo", "wait 1.5", "tap 100 675", "send __MenuControllers IncreaseOffense", "send __MenuControllers IncreaseHeight"));
        Assert.Contains("[Heyzap] started for", log);
        Assert.Contains("[Heyzap] no ad network available", log);
        string shown = h.Command("show");
        Assert.Matches("nameLabel: \"\\w+ \\w+ OVR: \\d+\"", shown);
        Assert.Contains("OffenseLevel: \"", shown);
        Assert.Contains("HeightLabel: \"1.1\"", shown);
    }
}
