// Launch to the main menu, menu navigation, the career made on the first run.
using System.Text.RegularExpressions;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void FirstStartReachesMainMenuAndSecondStartFindsTheCareer()
    {
        Host host = Play.Fresh();
        string menu = host.Command("show");
        Assert.Contains("mode: Menu", menu);
        Assert.Contains("panel Panel-MainMenu", menu);
        // A new career starts with 5,000, shown with a thousands separator.
        Assert.Contains("panel Panel-TopMenuBar | balanceDisplayLabel2: \"5,000\"", menu);

        Assert.Contains("panel Panel-FreeAgency | playerName: \"", host.Run("send Panel-MainMenu HideAndShowRight FreeAgency", "wait 2", "show"));
        string team = host.Run("send __MenuControllers ShowPanel TeamManager", "wait 2", "show");
        Assert.Contains("panel Panel-Guide | Guide_AddReceiver: ", team);
        // The quarterback's name is kept to check that the next start loads the same career.
        string quarterback = Regex.Match(team, "playerName: \"([^\"]+)\" \\| playerPosition: \"QB\"").Groups[1].Value;
        Assert.NotEqual("", quarterback);

        // The environment variable still points at the same data folder, so this is a plain
        // relaunch.
        host = Host.Start();
        team = host.Run("send __MenuControllers ShowPanel TeamManager", "wait 2", "show");
        Assert.Contains("playerName: \"" + quarterback + "\" | playerPosition: \"QB\"", team);
    }

    [Fact]
    public void PanelsFollowTheButtonsTheTitleAndTheBackKey()
    {
        Host host = Play.Fresh();
        string shown = host.Run("send __MenuControllers ShowPanel TeamManager", "wait 2", "show");
        Assert.Contains("menuBarTitleLabel: \"TEAM MANAGER\"", shown);
        Assert.Contains("panel Panel-TeamManager", shown);

        // Escape acts as the back key.
        shown = host.Run("key Escape", "wait 1", "show");
        Assert.DoesNotContain("panel Panel-TeamManager", shown);
        Assert.Contains("panel Panel-MainMenu", shown);

        shown = host.Run("send Panel-MainMenu HideAndShowRight FreeAgency", "wait 2", "show");
        Assert.Contains("menuBarTitleLabel: \"FREE AGENCY\"", shown);
        Assert.DoesNotContain("panel Panel-MainMenu", shown);
    }

    [Fact]
    public void OldPanelShownAgainWhileItIsBeingDismissedStaysShown()
    {
        Host host = Play.Fresh();
        // Cash is shown again while it is still being dismissed in favour of Balance. The later
        // call must win.
        foreach (string panel in new[] { "Panel-Cash", "Panel-Balance", "Panel-Cash" }) PanelController.Instance.ShowPanel(panel);
        host.Run("wait 1");
        Assert.True(GT_Helpers.FindInactiveObject(Settings.UIRoot, "Panel-Cash").activeSelf);
        Assert.False(GT_Helpers.FindInactiveObject(Settings.UIRoot, "Panel-Balance").activeSelf);

        // Going backwards follows the same rule.
        foreach (string panel in new[] { "Panel-Balance", "Panel-Cash" }) PanelController.Instance.ShowPanelBackwards(panel);
        host.Run("wait 1");
        Assert.True(GT_Helpers.FindInactiveObject(Settings.UIRoot, "Panel-Cash").activeSelf);
    }

    [Fact]
    public void NewCareerHasTheStartingTeamAndFreeAgents()
    {
        Host host = Play.Fresh();
        string team = host.Run("send __MenuControllers ShowPanel TeamManager", "wait 2", "show");
        Assert.Contains("teamName: \"YOUR TEAM\"", team);
        Assert.Contains("levelLabel: \"SANDLOT\"", team);
        Assert.Contains("messageBodyLabel: \"THIS IS YOUR TEAM", team);
        string career = " WHERE nCareerID = " + Career.Instance.CareerID;
        // A new career owns three players.
        Assert.Equal(3, DB.GetIntegerListWithStringQuery("SELECT nPlayerID FROM Players" + career + " AND nTeamID = " + Career.Instance.CareerTeamID, "nPlayerID").Count);
        // Four free agents are on sale at levels 1 to 2.
        Assert.Equal(4, DB.GetIntegerListWithStringQuery("SELECT nFreeAgentID FROM FreeAgents WHERE nMinAvailForSale = 1 AND nMaxAvailForSale = 2", "nFreeAgentID").Count);

        string agents = host.Run("send Panel-TeamManager HideAndShowRight FreeAgency", "wait 2", "show");
        string list = agents.Substring(agents.IndexOf("panel Panel-FreeAgency"));
        // Only the panel's own first line is counted, so labels of other panels are left out.
        Assert.Equal(4, Regex.Matches(list.Split('\n')[0], "playerNameLabel: ").Count);
        Assert.Contains("balanceDisplayLabel2: \"5,000\"", agents);
    }
}
