// Upgrades, energy, bonuses and prizes, character dialogues, notifications, run from the Player's scene.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Prime31;
using UnityEngine;
using Xunit;

public class CareerSystemsTests
{
    /// <summary>
    /// The query must name its column "n"; every row returned counts.
    /// </summary>
    static int Count(string sql) { return DB.GetIntegerListWithStringQuery(sql, "n").Count; }
    /// <summary>
    /// Single throws unless the query returns exactly one row.
    /// </summary>
    static int Int(string sql) { return DB.GetIntegerListWithStringQuery(sql, "n").Single(); }

    static float Energy(Host h)
    {
        // Reads the "energy: <value>" field of the show dump. The invariant culture keeps "0.8"
        // from being misread where the comma is the decimal mark.
        return float.Parse(Regex.Match(h.Command("show"), @"energy: ([\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
    }

    static string PanelText(string panel)
    {
        // Passing true includes inactive labels, so text on hidden children is matched as well.
        return string.Join(" ", PanelController2.Instance.FetchPanelGameObject(panel).GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).Select(t => t.text));
    }

    [Fact]
    public void TrainingUpgradeRaisesAttributesWhenItsTimeIsUp()
    {
        Host h = Play.Career();
        // Kept so the same upgrade class can be reopened after the restart below.
        string[] open = { "send __GameData TrainSpecific 8", "send Panel-ProStore SelectUpgradeClass 6" };
        h.Run(open);
        h.Run("send Panel-ProStore BuyUpgrade", "send Panel-Confirm ConfirmPressed", "wait 10");
        // Only a 3 to 5 percent range is checked, not the exact figure.
        Assert.Matches("costLabel: \"TRAINING [3-5]%\"", h.Command("show"));
        Assert.Contains("cash: 4600", h.Command("show"));
        // a receiver in the same training: each row keeps its own player
        h.Run("send __GameData TrainSpecific 6", "send Panel-ProStore SelectUpgradeClass 6", "send Panel-ProStore BuyUpgrade", "send Panel-Confirm ConfirmPressed", "wait 1");
        int[] players = DB.GetIntegerListWithStringQuery("SELECT nPlayer AS n FROM Upgrades WHERE nTypeID = 16", "n").ToArray();
        int[] speed = players.Select(p => PlayerFileManagement.GetPlayerInt("nSpeed", p)).ToArray();
        // The expected raise is the gap from nSpeed up to nSpeedP, at most 3 per level.
        int[] gain = players.Select((p, i) => Math.Min(PlayerFileManagement.GetPlayerInt("nSpeedP", p) - speed[i], 3)).ToArray();

        // the app closed for 200 s: the saved rows go on from their time stamps (234 s in all)
        DB.UpdateQuery("UPDATE Upgrades SET sTimestamp = datetime('now', '-200 seconds')");
        h = Host.Start();
        h.Run(open);
        // Right after the restart nothing is applied yet; the rows only finish once the scene runs
        // on.
        Assert.Equal(speed[0], PlayerFileManagement.GetPlayerInt("nSpeed", players[0]));
        h.Run("wait 40");
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(speed[i] + gain[i], PlayerFileManagement.GetPlayerInt("nSpeed", players[i]));
            Assert.Equal("16", PlayerFileManagement.GetPlayerString("sUpgrades", players[i]));
        }
        // Finished upgrades leave no row behind.
        Assert.Equal(0, Count("SELECT nTypeID AS n FROM Upgrades"));
        Assert.Contains("UPGRADED LEVEL 1 SPEED TRAINING", PanelText("Notifications"));
        // Reopening the class now offers level 2 and shows the raised speed.
        string show = h.Run(open.Concat(new[] { "show" }).ToArray());
        Assert.Contains("SPEED TRAINING LEVEL 2", show);
        Assert.Contains("SPD " + (speed[0] + gain[0]), show);
    }

    [Fact]
    public void TrainingPausesDuringAGameWhosePrizeIsPaidAtGameOver()
    {
        Host h = Play.Career();
        // The free agent bought here is the fourth receiver a game needs.
        h.Run("send __GameData TrainSpecific 1", "send Panel-ProStore SelectUpgradeClass 6", "send Panel-ProStore BuyUpgrade", "send Panel-Confirm ConfirmPressed", "wait 1",
              "send __GameData FreeAgency", "wait 3", "send Panel-FreeAgency BuyPlayer", "send Panel-Confirm ConfirmPressed", "wait 3",
              "send Panel-FreeAgency BackButtonPushed", "wait 3", "send Panel-TeamManager GoPlayButtonPressed", "wait 2", "send Panel-GameModes ChangeBracket 1", "wait 1");
        // A short game lets the summary be reached within the polling loop below.
        DifficultyController.Instance.overrideDifficultySettings = true;
        DifficultyController.Instance.gameLength = 6;
        h.Run("send tourneyController LaunchTournament", "wait 8", "send Panel-Skip Skip Scene", "wait 3");
        // nActive = 0 picks the paused row. Casting to an integer ignores sub-second drift in the
        // saved time.
        string elapsed = "SELECT CAST(fElapsedTime AS INTEGER) AS n FROM Upgrades WHERE nActive = 0";
        int paused = Int(elapsed);
        h.Run("wait 20");
        // Twenty seconds of play leave the elapsed time unchanged, so the training is paused.
        Assert.Equal(paused, Int(elapsed));

        int cash = AccountController.Instance.Cash;
        h.Run("key I", "key I", "send Play1 PlaySelected", "wait 1.5", "send __Input SnapPressed");
        // Polls at most 600 × 0.1 s = 60 s and stops early once the game summary is up.
        for (int i = 0; i < 600 && SceneScript_Base.Instance.CurrentState != SceneScript_Base.SceneStates.GameSummary; i++) h.Command("wait 0.1");
        h.Run("wait 1");
        Assert.Equal(250, GamePrizes.Instance.PostGameCashBonus()); // the win bonus of level 1, round 1
        // The whole bonus, not only the win bonus, reaches the account by this point.
        Assert.Equal(cash + GamePrizes.Instance.TotalBonus(), AccountController.Instance.Cash);
    }

    [Fact]
    public void AGameDrainsEnergyWhichRechargesWithTimeAndAcrossARestart()
    {
        Host h = Play.Career();
        Assert.Equal(1f, Energy(h));
        h.Run("send __MenuControllers ShowPanel GameLoading", "wait 1");
        // Showing the loading panel costs 0.2: 1 → 0.8.
        Assert.Equal(0.8f, Energy(h), 3);
        Assert.Equal(0.8f, Scene.Named["Meter"].GetComponent<UnityEngine.UI.Slider>().value, 3); // the top bar's meter follows
        // Two minutes paused recharge about 0.05 (0.025 a minute): 0.8 → about 0.85.
        h.Run("pause", "wait 120", "resume", "wait 2");
        Assert.InRange(Energy(h), 0.85f, 0.86f);
        h.Run("quit");
        // Backdating the saved stamp by 4 minutes acts as 4 minutes closed: 0.85 + 4 × 0.025 ≈
        // 0.95.
        RCPrefs.SetEncryptedString("energy_time_stamp", DateTime.Now.AddMinutes(-4).ToString());
        h = Host.Start();
        Assert.InRange(Energy(h), 0.95f, 0.96f);
    }

    [Fact]
    public void NoGameWithoutEnergyAndNoUnlimitedEnergyWithoutItsPurchase()
    {
        Host h = Play.Career();
        // The purchase is only started here, so energy still drains.
        h.Run("send __MenuControllers ShowPanel Store", "send gt2_unlimited_energy Purchase", "send __MenuControllers HidePanel Store");
        // Five drops of 0.2 take a full meter to 0.
        for (int i = 0; i < 5; i++) h.Run("send __MenuControllers DecreaseEnergy");
        Assert.Equal(0f, Energy(h));
        string show = h.Run("send __MenuControllers ShowPanel GameModes", "wait 2", "send Panel-GameModes ChangeBracket 1", "wait 1",
                            "send tourneyController LaunchTournament", "wait 1", "show");
        // With no energy the recharge panel opens in place of the game.
        Assert.Contains("panel Panel-Recharge", show);
        Assert.DoesNotContain("Panel-GameLoading", show);

        // Only now does the purchase succeed. The restart shows it is kept, and the later drop
        // leaves the meter full.
        SIS.IAPManager.SucceedPurchaseForTest("gt2_unlimited_energy");
        h.Run("quit");
        h = Host.Start();
        h.Run("send __MenuControllers DecreaseEnergy");
        Assert.Equal(1f, Energy(h));
    }

    [Fact]
    public void DailyBonusAndSmsInviteRewardAreAddedToCash()
    {
        Host h = Play.Career();
        int before = AccountController.Instance.Cash;
        h.Run("send __MenuControllers ShowCollectBonusPanel Daily", "wait 1", "send Panel-BonusPrize CollectPressed", "wait 4");
        int cash = AccountController.Instance.Cash;
        // The daily bonus lies between 100 and 500 and is a multiple of 5.
        Assert.InRange(cash - before, 100, 500);
        Assert.Equal(0, cash % 5);

        // The reward is paid across pause and resume cycles, as when the player returns from the
        // messaging app.
        h.Run("send __GameData StartSMSReward", "pause", "resume", "wait 1", "pause", "resume", "wait 1");
        Assert.Equal(cash + 500, AccountController.Instance.Cash);
        // One invite is recorded and the flag is set, so the reward is paid once.
        Assert.Equal(1, Count("SELECT nID AS n FROM SMSMessagesSent"));
        Assert.Equal(1, PlayerPrefs.GetInt("SMSUsed"));
    }

    [Fact]
    public void CareerEventAndCoachMessageSendTheirFunctionBack()
    {
        Host h = Play.Fresh();
        string show = h.Run("send __MenuControllers ShowPanel TeamManager", "wait 2", "show");
        Assert.Contains("headerLabel: \"WELCOME, COACH!\"", show);
        show = h.Run("send Panel-Characters ConfirmPressed", "wait 1", "send __MenuControllers HidePanel TeamManager", "wait 1",
                     "send __MenuControllers ShowPanel TeamManager", "wait 2", "show");
        Assert.Contains("panel Panel-TeamManager", show);
        Assert.DoesNotContain("Panel-Characters", show);
        // Status 2 marks the welcome event as done, so reopening the team manager shows no
        // dialogue.
        Assert.Equal(2, Int("SELECT nEventStatus AS n FROM CareerEvents WHERE nEventID = 1"));

        show = h.Run("send __MenuControllers ShowRandomCoach", "wait 1", "show");
        Assert.Matches("headerLabel: \"(GREAT WIN, COACH!|THAT'S HOW YOU RUN AN OFFENSE!)\"", show);
        string button = Regex.Match(show, "rightButton: \"([^\"]+)\"").Groups[1].Value;
        // The coach's right button names the panel it must open.
        string panel = button == "TEAM" ? "TeamManager" : button == "PLAYBOOK" ? "Playbook" : "ProStore";
        Assert.Contains("panel Panel-" + panel, h.Run("send Panel-Characters ConfirmPressed", "wait 1", "show"));
    }

    [Fact]
    public void ReportedNotificationIsShownAndRemovedAndPauseSchedulesLocalNotifications()
    {
        Host h = Play.Career();
        Messenger.ReportNotification("TEST NOTIFICATION");
        Messenger.ReportNotification("SECOND NOTIFICATION");
        // Both notifications are stored before the first one is shown.
        h.Run("wait 0.1");
        Assert.Equal(2, Count("SELECT nNotificationID AS n FROM Notifications"));
        Assert.Contains("notificationLabel: \"TEST NOTIFICATION\"", h.Run("wait 2.5", "show"));
        // Both rows are gone while the second notification is still waiting to be shown.
        Assert.Equal(0, Count("SELECT nNotificationID AS n FROM Notifications"));
        Assert.Contains("notificationLabel: \"SECOND NOTIFICATION\"", h.Run("wait 3", "show")); // one after the other
        Assert.DoesNotContain("Panel-Notifications", h.Run("wait 4", "show"));

        h.Run("pause");
        string[] ids = PlayerPrefs.GetString("PendingNotificationIDs").Split(',');
        // Pausing schedules 18 local notifications and saves their IDs.
        Assert.Equal(18, ids.Length);
        Assert.All(ids, id => Assert.Contains(EtceteraAndroid.scheduledNotifications, n => n.id.ToString() == id));
        h.Run("resume");
        // Resuming cancels every one of them and clears the saved list.
        Assert.DoesNotContain(EtceteraAndroid.scheduledNotifications, n => ids.Contains(n.id.ToString()));
        Assert.Equal("", PlayerPrefs.GetString("PendingNotificationIDs"));
        h.Run("quit"); // scheduled at quit, cancelled by the next launch
        Assert.Equal(18, PlayerPrefs.GetString("PendingNotificationIDs").Split(',').Length);
        Host.Start();
        Assert.Equal("", PlayerPrefs.GetString("PendingNotificationIDs"));
    }
}
