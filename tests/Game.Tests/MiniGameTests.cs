// Mini game 1: levels played from the Player, and the scoring, tier and rule checks they rest on.
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MiniGameTests
{
    // The mini game reached as the code offers it, a level chosen and started: targets out, the QB ready to throw.
    static Host Start(int level)
    {
        Host host = Play.Fresh();
        host.Run("send __GameModeController ChangeMode MiniGame1", "wait 3");
        // The level index starts at 0, and each press raises it by one.
        for (int i = 0; i < level; i++) host.Run("send Panel-MiniGame1_LevelSelect IncreaseLevel", "wait 0.2");
        host.Run("send Panel-MiniGame1_LevelSelect CloseAndAdvance", "wait 1", "send Panel-MiniGame1_Instructions CloseAndAdvance", "wait 3");
        return host;
    }

    [Fact]
    public void WarmUpPlayedThroughReachesTopTier()
    {
        Host host = Start(0);
        string shown = host.Command("show");
        // At most 10 throws; the loop stops once the scene leaves GameRunning.
        for (int i = 0; i < 10 && shown.Contains("scene: GameRunning"); i++)
        {
            // Each throw swipes from the QB's screen point to the ground spot of a live target.
            Match aim = Regex.Match(shown, @"target \S+ live at \S+ screen \S+ ground \((\d+),(\d+)\)");
            shown = host.Run("swipe 640 380 " + aim.Groups[1] + " " + aim.Groups[2] + " 0.15", "wait 4", "show");
        }
        shown = host.Run("wait 4", "show");
        // 102 from targets plus a 20 bonus gives 122. All 7 throws hit, so the streak is 7 as
        // well.
        Assert.Contains("finalScore: \"122\" | targetScore: \"102\" | bonusScore: \"20\" | completions: \"100.0% ( 7/7 )\"", shown);
        Assert.Contains("longestStreak: \"7\"", shown);
        Assert.Contains("tier: 3", shown);
        Assert.Contains("scene: LevelSelect", host.Run("send Panel-MiniGame1_GameSummary CloseAndAdvance", "wait 1", "show"));
    }

    [Fact]
    public void DriveMissingEveryTargetEndsOnBallsWithNoTier()
    {
        Host host = Start(1);
        // Twelve throws aimed wide of every target use up the balls.
        for (int i = 0; i < 12; i++) host.Run("swipe 640 380 150 420 0.15", "wait 3.5");
        string shown = host.Run("wait 4", "show");
        Assert.Contains("scene: GameSummary", shown);
        Assert.Contains("targetScore: \"0\" | bonusScore: \"0\" | completions: \"0.0% ( 0/12 )\"", shown);
        // With no tier reached, no final score is shown.
        Assert.DoesNotContain("finalScore", shown);
        Assert.Contains("balls left: 0  tier: 0", shown);
    }

    // Points grow with the yards past the line; a rig counts flat; a non-positive value counts as it is; bonuses add balls or time.
    [Fact]
    public void ScoringRules()
    {
        Start(0);
        ScoreKeeper_Base keeper = ScoreKeeper_Base.Instance;
        var target = new GameObject("probe").transform;
        target.position = new Vector3(0f, 1.5f, DownAndDistanceController.Instance.LineOfScrimmage + 12f);
        // Target 12 yards past the line: 1 × 2 × 12 = 24.
        Assert.Equal(24, keeper.CalculateScore(1, 2f, TargetRigNode.TargetTypes.Target, target));
        // A rig ignores distance: 5 × 2 = 10.
        Assert.Equal(10, keeper.CalculateScore(5, 2f, TargetRigNode.TargetTypes.ScoreableRig, target));
        Assert.Equal(-3, keeper.CalculateScore(-3, 1f, TargetRigNode.TargetTypes.Target, target));

        int balls = GameBallController_Base.Instance.BallsRemaining;
        keeper.ReportBonus(2, TargetRigNode.TargetTypes.BonusBalls, target);
        Assert.Equal(balls + 2, GameBallController_Base.Instance.BallsRemaining);
        float time = Clocks.Instance.GameTime;
        keeper.ReportBonus(5, TargetRigNode.TargetTypes.BonusTime, target);
        // Two frames let the time bonus land. The range allows for the clock running meanwhile.
        EngineLoop.Step();
        EngineLoop.Step();
        Assert.InRange(Clocks.Instance.GameTime - time, 4.8f, 5.01f);
    }

    // A drive counts nothing until its objective is met; tiers need more than their score; survival is won when time runs out
    // (the level ends by itself, its clock stopped).
    [Fact]
    public void TierAndObjectiveRules()
    {
        Host host = Start(1);
        ScoreKeeper_Base keeper = ScoreKeeper_Base.Instance;
        keeper.CurrentScore = 200;
        // Before the objective is met, even 200 points give no tier and no combined score.
        Assert.Equal(0, keeper.FinalScoreTierLevel());
        Assert.Equal(0, keeper.FinalCombinedScore);
        Messenger.ReportGameplayEvent(Messenger.GameplayEvents.ObjectiveCompleted);
        host.Command("wait 0.05");
        int bonus = keeper.TimeBonus;
        // The tiers need more than 40 and more than 80 combined points; 121 reaches tier 3.
        int[] expected = { 0, 1, 1, 2, 3 };
        int[] combined = { 40, 41, 80, 81, 121 };
        for (int i = 0; i < combined.Length; i++)
        {
            // The time bonus is subtracted so that the combined score equals the value tested.
            keeper.CurrentScore = combined[i] - bonus;
            Assert.Equal(expected[i], keeper.FinalScoreTierLevel());
        }

        host = Start(2);
        // Level index 2 is a survival level. Leaving 0.05 s on the clock lets it run out within
        // the wait.
        Clocks.Instance.GameTime = 0.05f;
        host.Command("wait 0.2");
        Assert.Equal(GameplayController_Base.GameplayStates.GameEnded, GameplayController_Base.Instance.CurrentState);
        Assert.False(Clocks.Instance.ClockRunning);
        EngineLoop.Step();
        EngineLoop.Step();
        Assert.True(ScoreKeeper_Base.Instance.CheckObjectiveCompleted());
    }
}
