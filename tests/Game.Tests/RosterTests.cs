// Team manager, free agency, playbook and uniforms, run from the Player's scene on a career the start made.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests the roster, playbook and uniform menus of a freshly started career. Each test drives the
/// menus through Host.Run with "send object method" and "wait" commands, reads the "show" dump of
/// visible panels and labels, and checks it against direct reads of the database and the player
/// files.
/// </summary>
public class RosterTests
{
    /// <summary>
    /// The query must name its column n. The result is the number of rows; for example "SELECT
    /// nUniformID AS n FROM Uniforms" counts the uniforms.
    /// </summary>
    static int Count(string sql) { return DB.GetIntegerListWithStringQuery(sql, "n").Count; }
    /// <summary>
    /// The swap test expects a bench player moved into the team to read 1 here and the player moved
    /// out to read 2.
    /// </summary>
    static int Status(int player) { return PlayerFileManagement.GetPlayerInt("nStatus", player); }
    /// <summary>
    /// Indexes the first row, so an id with no Playbook row throws. The tests expect 2 once a play
    /// is bought and 0 while it is still locked.
    /// </summary>
    static int PlayStatus(int play) { return DB.GetIntegerListWithStringQuery("SELECT nPlayStatus FROM Playbook WHERE nPlayID = " + play, "nPlayStatus")[0]; }

    /// <summary>
    /// The free agency panel must already be showing. The purchase asks for confirmation, so the
    /// Confirm panel is answered before the wait.
    /// </summary>
    static string Buy(Host h) { return h.Run("send Panel-FreeAgency BuyPlayer", "send Panel-Confirm ConfirmPressed", "wait 3", "show"); }

    [Fact]
    public void FreeAgentFromTheCoachsDialogueIsBoughtIntoTheEmptyReceiverRole()
    {
        Host h = Play.Career();
        string show = h.Run("send __MenuControllers ShowPanel TeamManager", "wait 3", "send Panel-TeamManager GoPlayButtonPressed", "wait 1", "show");
        Assert.Contains("YOU NEED TO GET YOURSELF ANOTHER RECEIVER", show);
        // Split gives one more piece than there are matches, so the 4 counts the free agents
        // listed after the coach's dialogue is confirmed.
        Assert.Equal(4, h.Run("send Anchor/Panel-Characters ConfirmPressed", "wait 3", "show").Split("playerNameLabel").Length - 1);

        show = Buy(h);
        // One of the four agents is bought: cash reads 2050, three agents remain, and the buy
        // fills position 4, the last active slot.
        Assert.Contains("cash: 2050", show);
        Assert.Equal(3, FreeAgency.RetrieveCombinedFreeAgents().Count);
        var active = PlayerFileManagement.GetTeamActivePlayerIDs();
        Assert.Equal(new[] { 1, 2, 3, 4 }, active.Select(p => PlayerFileManagement.GetPlayerInt("nPosition", p)));
        string bought = PlayerFileManagement.GetPlayerString("sFirstName", active[3]) + " " + PlayerFileManagement.GetPlayerString("sLastName", active[3]);
        Assert.Contains("notificationLabel: \"" + bought.ToUpper() + " ADDED TO YOUR ACTIVE ROSTER\"", show);
    }

    [Fact]
    public void TeamManagerSwapsABenchPlayerInAndOutAndSavesTheTeamName()
    {
        Host h = Play.Career();
        // The test button only shows after ShowTestUButton true; AddCash funds a second buy, which
        // lands on the bench because the four active slots are full.
        h.Run("send __MenuControllers ShowTestUButton true", "send TestPanelButton AddCash", "send __GameData FreeAgency", "wait 3");
        Buy(h);
        Assert.Contains("ADDED TO YOUR BENCH", Buy(h));
        int bench = PlayerFileManagement.GetTeamBenchPlayerIDs().Single(), wr2 = PlayerFileManagement.GetTeamActivePlayerIDs()[2];

        // Swapping into slot 2 exchanges the bench player with the second receiver. Doing it a
        // second time at 431 swaps them back.
        h.Run("send Panel-FreeAgency BackButtonPushed", "wait 3", "send Panel-TeamManager ShowSwapPanel 2", "wait 1", "send scrollSlotPrefab(Clone) SlotPressed", "wait 2");
        Assert.Equal(new[] { 1, 2 }, new[] { Status(bench), Status(wr2) });
        Assert.Equal(3, PlayerFileManagement.GetPlayerInt("nPosition", bench));
        Assert.Contains(PlayerFileManagement.GetPlayerString("sLastName", bench).ToUpper() + "\" | playerPosition: \"WR 2\"", h.Command("show"));
        h.Run("send Panel-TeamManager ShowSwapPanel 2", "wait 1", "send scrollSlotPrefab(Clone) SlotPressed", "wait 2");
        Assert.Equal(new[] { 2, 1 }, new[] { Status(bench), Status(wr2) });

        string show = h.Run("send Panel-TeamManager UpdateTeamNameFromTeamEdit ROSTER KINGS", "send Panel-TeamManager ToggleTeamEdit",
            "send teamEditPanelRoot TeamSlotSelected", "wait 3", "show");
        Assert.Equal("ROSTER KINGS", new GT_Team(Career.Instance.CareerTeamID).TeamName);
        Assert.Contains("teamName: \"ROSTER KINGS\" | levelValue: \"1\"", show);
        Assert.Contains("panel Panel-GameModes", h.Run("send Panel-TeamManager GoPlayButtonPressed", "wait 2", "show"));
    }

    [Fact]
    public void BuyingTheLastFreeAgentListsTheNewAgentsOnce()
    {
        Host h = Play.Career();
        h.Run("send __MenuControllers ShowTestUButton true");
        for (int i = 0; i < 6; i++) h.Run("send TestPanelButton AddCash");
        h.Run("send __GameData FreeAgency", "wait 3");
        // Three buys leave one agent. Buying that last one refills the list, and the panel must
        // then show exactly as many names as there are agents, with none listed twice.
        for (int i = 0; i < 3; i++) Buy(h);
        string show = h.Run("send Panel-FreeAgency BuyPlayer", "send Panel-Confirm ConfirmPressed", "wait 6", "show");
        string panel = show.Split('\n').Single(l => l.StartsWith("panel Panel-FreeAgency"));
        Assert.Equal(FreeAgency.RetrieveCombinedFreeAgents().Count, panel.Split("playerNameLabel").Length - 1);
        Assert.Contains("panel Panel-TeamManager", h.Run("send Panel-FreeAgency BackButtonPushed", "wait 3", "show"));
    }

    [Fact]
    public void PlaybookPagesDrawTheirPlaysFlipALockedPlayIsBoughtAndTheCoachsChoiceInAGameCostsItsFee()
    {
        Host h = Play.Career();
        h.Run("send __GameData FreeAgency", "wait 3");
        Buy(h); // the fourth receiver a game needs
        string show = h.Run("send __GameData Playbook", "wait 2", "show");
        Assert.Contains("\"QUICK SLANTS\" | playNameLabel: \"HITCHES\" | priceText: \"1,100\" | playNameLabel: \"FLOOD FLAT\"", show);
        Transform scrimmage = GameObject.Find("Play2").GetComponent<PlayPreview2>().lineOfScrimmage;
        // Sums the x of the formation's visible markers. Flipping mirrors the play, so the sum
        // must change sign; it is compared to 2 decimal places, and it must not start at 0.
        System.Func<float> drawn = () => scrimmage.Cast<Transform>().Where(t => t.gameObject.activeSelf).Sum(t => t.localPosition.x);
        float x = drawn();
        h.Run("send Panel-Playbook FlipTogglePressed", "wait 1");
        Assert.NotEqual(0f, x);
        Assert.Equal(-x, drawn(), 2);

        show = h.Run("send Play3 PlaySelected", "send Panel-Confirm ConfirmPressed", "wait 1", "show");
        // After the 1,100 play is bought, 2050 − 1,100 leaves 950; choosing play 0 in the tutorial
        // game then costs 25, leaving 925.
        Assert.Contains("cash: 950", show);
        Assert.Contains("\"HITCHES\" | playNameLabel: \"FLOOD FLAT\" | priceText: \"1,150\"", show);
        Assert.Equal(2, PlayStatus(3));
        Assert.Contains("\"CURL DIG\" | playNameLabel: \"INS AND OUTS\" | priceText: \"2,100\"", h.Run("send Panel-Playbook ShowMediumPlaybook true", "wait 1", "show"));
        Assert.Contains("\"THREE VERTICALS\" | priceText: \"3,050\"", h.Run("send Panel-Playbook ShowLongPlaybook true", "wait 1", "show"));
        Assert.Contains("playNameLabel: \"BOMB\"", h.Run("send Play11 NextPlay", "wait 1", "show")); // paged on from play 35 to the last, 36

        Assert.Contains("play: PlaySelection", h.Run("send __GameModeController ChangeMode Tutorial", "wait 2",
            "send __SceneScriptController_Tutorial(Clone) LaunchTutorialGame", "wait 8", "send Panel-Skip Skip Scene", "wait 4", "show"));
        show = h.Run("send Play0 PlaySelected", "wait 2", "show");
        Assert.Contains("cash: 925", show);
        Assert.Contains("play: PreSnap", show);
    }

    [Fact]
    public void UniformIsPreviewedAndAFreeOneEquippedToTheTeam()
    {
        Host h = Play.Career();
        Assert.Equal(Count("SELECT nUniformID AS n FROM Uniforms"), GT2_Uniforms.LoadUniformsSO().uniformsList.Count);
        Assert.True(TourneyFileManager.AvailableTeamUniforms().Count >= 7);
        string show = h.Run("send __GameData Uniforms", "wait 2", "show");
        Assert.Contains("previewText: \"CURRENT UNIFORM\" | packName: \"STARTER PACK\"", show);
        Assert.Equal(new[] { "GT2_Uniform_00", "GT2_Uniform_01", "GT2_Uniform_02", "GT2_Uniform_03" },
            Object.FindObjectsOfType<UI_UniformThumbnail>().Select(t => t.thumbnailImage.sprite.name));

        Assert.Contains("previewText: \"NOTHING\"", h.Run("send Thumb2 ThumbnailPressed", "wait 1", "show"));
        Assert.Contains("previewText: \"CURRENT UNIFORM\"", h.Run("send Panel-Uniforms EquipUniform", "wait 1", "show"));
        Assert.Equal(2, new GT_Team(Career.Instance.CareerTeamID).Uniform);
    }

    [Fact]
    public void WithTooLittleCashNoPlayerOrPlayIsSoldAndWithThreePlayersNoGameIsPlayed()
    {
        Host h = Play.Career();
        // Only 1000 cash remains, less than the 1,100 play, so neither purchase opens a Confirm
        // dialogue and nothing changes.
        AccountController.Instance.CashWithdrawl(4000);
        string show = h.Run("send __GameData FreeAgency", "wait 3", "send Panel-FreeAgency BuyPlayer", "wait 1", "show");
        Assert.DoesNotContain("Panel-Confirm", show);
        Assert.Equal(4, FreeAgency.RetrieveCombinedFreeAgents().Count);
        Assert.Equal(3, PlayerFileManagement.GetTeamActivePlayerIDs().Count + PlayerFileManagement.GetTeamBenchPlayerIDs().Count);

        show = h.Run("send __GameData Playbook", "wait 2", "send Play3 PlaySelected", "wait 1", "show");
        Assert.DoesNotContain("Panel-Confirm", show);
        Assert.Contains("cash: 1000", show);
        Assert.Equal(0, PlayStatus(3));

        // With only three players the coach refuses to start a game, and the game modes panel
        // never opens.
        show = h.Run("send __MenuControllers ShowPanel TeamManager", "wait 3", "send Panel-TeamManager GoPlayButtonPressed", "wait 2", "show");
        Assert.Contains("NOT SO FAST THERE NUMNUTZ", show);
        Assert.DoesNotContain("Panel-GameModes", show);
    }

    [Fact]
    public void AllPlaysAndUniformPacksUnlockOnlyWhenPaid()
    {
        Host h = Play.Career();
        h.Run("send __GameData Playbook", "wait 2", "send Panel-Playbook PurchasePlaybook", "wait 1");
        // Starting the playbook purchase alone leaves the 5 plays already unlocked; only the
        // billing success unlocks all 36.
        Assert.Equal(5, Count("SELECT nPlayID AS n FROM Playbook WHERE nPlayStatus = 2"));
        SIS.IAPManager.SucceedPurchaseForTest("gt2_playbook_all");
        Assert.Equal(36, Count("SELECT nPlayID AS n FROM Playbook WHERE nPlayStatus = 2"));

        string show = h.Run("send __GameData Uniforms", "wait 2", "send Panel-Uniforms NextPack", "send Thumb1 ThumbnailPressed",
            "send Panel-Uniforms UnlockPackButtonPressed", "wait 3", "show");
        Assert.Contains("previewText: \"LOCKED\" | packName: \"UNIFORM PACK #1\"", show);
        // The uniform pack purchase fails first and the pack stays locked. Only the later billing
        // success unlocks it, and thumbnail 1 of pack #1 then equips as uniform 5.
        Assert.Contains("Purchase failed", show);
        SIS.IAPManager.SucceedPurchaseForTest("gt2_uniform_pack_1");
        Assert.Contains("previewText: \"NOTHING\"", h.Run("wait 1", "show"));
        h.Run("send Panel-Uniforms EquipUniform");
        Assert.Equal(5, new GT_Team(Career.Instance.CareerTeamID).Uniform);
    }
}
