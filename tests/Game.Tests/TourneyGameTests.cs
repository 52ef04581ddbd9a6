// The tournament and the standard game, played from the menu through the Player's scene.
using System;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;
using States = GameplayController_Base.GameplayStates;

/// <summary>
/// Each game test starts from a career with a bought fourth receiver. It launches the first
/// bracket's game and steers downs by moving the QB and reporting him down, reading state through
/// the controller singletons.
/// </summary>
public class TourneyGameTests
{
    // A career with the fourth receiver a game needs, at the first bracket of the tournament menu.
    static Host Bracket(int seed)
    {
        Host h = Play.Career();
        // Reseeds after the career start so each test's draws come from its own seed.
        UnityEngine.Random.InitState(seed);
        h.Run("send __GameData FreeAgency", "wait 3", "send Panel-FreeAgency BuyPlayer", "send Panel-Confirm ConfirmPressed", "wait 3",
            "send Panel-FreeAgency BackButtonPushed", "wait 3", "send Panel-TeamManager GoPlayButtonPressed", "wait 2", "send Panel-GameModes ChangeBracket 1", "wait 1");
        return h;
    }

    // The bracket's game launched (difficulty set first when given), its intro skipped, waiting for a play.
    static Host InGame(int seed, int gameLength = 0, int scoreToBeat = 0)
    {
        Host h = Bracket(seed);
        if (gameLength > 0) Difficulty(gameLength, scoreToBeat);
        h.Run("send tourneyController LaunchTournament", "wait 8", "send Panel-Skip Skip Scene");
        // After the skip, the helper polls until play selection; the extra 1.5 seconds matches the
        // wait Snap allows after picking a play.
        Until(h, () => State == States.PlaySelection);
        h.Run("wait 1.5");
        return h;
    }

    // What the tournament's difficulty row would set, for a short game.
    static void Difficulty(int gameLength, int scoreToBeat)
    {
        // The override flag makes the controller use the given length and score to beat; a length
        // of 3 shows as a clock of 3.0 in the sudden-death test.
        DifficultyController.Instance.overrideDifficultySettings = true;
        DifficultyController.Instance.gameLength = gameLength;
        DifficultyController.Instance.scoreToBeat = scoreToBeat;
    }

    static States State { get { return GameplayController_Base.Instance.CurrentState; } }
    static DownAndDistanceController DD { get { return DownAndDistanceController.Instance; } }
    static ScoreKeeper_Base Score { get { return ScoreKeeper_Base.Instance; } }

    /// <summary>
    /// Polls in steps of 0.1 seconds of game time, counted rather than measured; once the budget is
    /// spent it fails with the current show output, so a hang reports the screen it stopped on.
    /// </summary>
    static void Until(Host h, Func<bool> done, float seconds = 30f)
    {
        for (float t = 0f; !done(); t += 0.1f)
        {
            Assert.True(t < seconds, "timed out: " + h.Command("show"));
            h.Command("wait 0.1");
        }
    }

    /// <summary>
    /// The next play is ready once the state has left both PlayRunning and EndPlay.
    /// </summary>
    static void UntilNextPlay(Host h) { Until(h, () => State != States.PlayRunning && State != States.EndPlay); }

    // Picks a play from the playbook and snaps it.
    static void Snap(Host h)
    {
        h.Run("send Play1 PlaySelected", "wait 1.5", "send __Input SnapPressed", "wait 1");
        // Fails here if the snap did not start a play, before any carry is tried.
        Assert.Equal(States.PlayRunning, State);
    }

    // The quarterback runs with the ball to (x, z) and goes down there unless the line there ended the play.
    static void CarryTo(Host h, float x, float z)
    {
        FP_Controller_Base qb = Team_Offense.Instance.QB;
        // Only x and z change; keeping y leaves the QB at his height on the field.
        qb.transform.position = new Vector3(x, qb.transform.position.y, z);
        // The wait lets the game react to the new spot first; a crossed sideline or goal line may
        // already have ended the play, and in that case no down is reported.
        h.Run("wait 0.1");
        if (State == States.PlayRunning) Messenger.ReportBallCarrierEvent(Messenger.BallCarrierEvents.Down, qb);
        UntilNextPlay(h);
    }

    static void Line(int down, float lineOfScrimmage)
    {
        Assert.Equal(down, DD.Down);
        // A tolerance of 0.2 allows for where the carrier's down is marked.
        Assert.Equal(lineOfScrimmage, DD.LineOfScrimmage, 0.2f);
    }

    static Football LiveBall()
    {
        // Draws a ball from the pool and starts it from the origin toward a point two up over the
        // line of scrimmage, so the catch tests have a live ball without a throw.
        SpawnPool pool = PoolManager.Pools["FootballSpawnPool"];
        Football ball = pool.Spawn(pool.prefabs["Football_Standard"]).GetComponent<Football>();
        ball.setInitialValues(Vector3.zero, new Vector3(0f, 2f, DD.LineOfScrimmage), 15f, Time.time);
        return ball;
    }

    static GT_Game BracketGame(int level, int slot)
    {
        // Finds the game in the given slot of that level's tournament, or returns null when the
        // slot holds no game yet.
        var ids = DB.GetIntegerListWithStringQuery("SELECT nGameID FROM Games WHERE nTourneyID = " + TourneyFileManager.TourneyID(level) + " AND nTourneyBracketSlot = " + slot, "nGameID");
        return ids.Count == 0 ? null : new GT_Game(ids[0]);
    }

    [Fact]
    public void BracketGameIsPlayedToTheClockSavedAndTheWinnerMovesOnToRoundTwo()
    {
        Host h = Bracket(3);
        string show = h.Command("show");
        Assert.Contains("tourneyLevelAndRound: \"Level 1/Round 1\"", show);
        Assert.Contains("energy: 1.00", show);
        // A short game with 6 to beat: two presses of the score key make 8, shown as 8 - 6.
        Difficulty(6, 6);

        show = h.Run("send tourneyController LaunchTournament", "wait 3.5", "show");
        Assert.Contains("mode: StandardGame", show);
        // Launching costs 0.20 energy, from 1.00 to 0.80.
        Assert.Contains("energy: 0.80", show);
        Assert.Contains("panel Panel-GameLoading | teamOneLabel: ", show);
        GT_Game game = SceneScript_Base.Instance.ActiveGame;
        Assert.Equal(GT_Game.GameTypes.Tourney, game.GameType);
        h.Run("wait 4.5", "send Panel-Skip Skip Scene", "wait 3", "key I", "key I"); // the game's score key: a touchdown and its two points
        Snap(h);
        Until(h, () => SceneScript_Base.Instance.CurrentState == SceneScript_Base.SceneStates.GameSummary, 60f);
        Assert.Contains("scoreLabel: \"8 - 6\"", h.Run("wait 4", "show"));

        game = new GT_Game(game.GameID);
        int team = Career.Instance.CareerTeamID;
        // Status 2 marks a finished game, the same value the bracket search in the final test
        // treats as done.
        Assert.Equal(2, game.GameStatus);
        Assert.Equal(8, game.Team1 == team ? game.Team1Score : game.Team2Score);
        // Slots pair into the next round: slot/2 + 4 sends slots 0 and 1 to slot 4 and slots 2 and
        // 3 to slot 5, where the winner must now appear.
        GT_Game next = BracketGame(1, game.TourneyBracketSlot / 2 + 4);
        Assert.True(next.Team1 == team || next.Team2 == team);
        show = h.Run("send Panel-GameSummary ContinuePressed", "wait 3", "show"); // the coach's post-game comment on the team manager
        Assert.Contains("panel Panel-TeamManager", show);
        Assert.Matches("headerLabel: \"(GREAT WIN, COACH!|THAT'S HOW YOU RUN AN OFFENSE!)\"", show);
        show = h.Run("send Panel-TeamManager GoPlayButtonPressed", "wait 2",
            "send Panel-GameModes ChangeBracket 1", "wait 1", "show");
        Assert.Contains("mode: Menu", show);
        // The menu has moved on to round 2 of level 1.
        Assert.Contains("tourneyLevelAndRound: \"Level 1/Round 2\"", show);
        Assert.Contains("startButton: \"PLAY NOW!\"", show);
    }

    [Fact]
    public void IntroNamesTheTeamsAndEndsByItselfAndDownsRunWithoutExceptions()
    {
        Host h = Bracket(4);
        // Console.Error is captured across the intro and two downs and put back in the finally,
        // even if a wait times out.
        var errors = new System.IO.StringWriter();
        System.IO.TextWriter old = Console.Error;
        Console.SetError(errors);
        try
        {
            h.Run("send tourneyController LaunchTournament");
            // The offence's title shows first and must leave the screen before the defence's,
            // which is named from the active game's defensive team.
            Until(h, () => h.Command("show").Contains("teamTitleLabel: \"YOUR TEAM\"")); // the offence first, in turn
            Until(h, () => !h.Command("show").Contains("teamTitleLabel"));
            string defence = new GT_Team(GameplayFileManagement.GetDefensiveTeam(SceneScript_Base.Instance.ActiveGame)).TeamName;
            Until(h, () => h.Command("show").Contains("teamTitleLabel: \"" + defence + "\""));
            Until(h, () => State == States.PlaySelection);
            for (int play = 0; play < 2; play++)
            {
                h.Run("wait 1.5");
                Snap(h);
                // Each snap is followed by a pass, and the loop waits for the play's outcome
                // before the next one.
                h.Run("swipe 640 380 470 430");
                UntilNextPlay(h);
            }
        }
        finally
        {
            Console.SetError(old);
        }
        Assert.DoesNotContain("Exception", errors.ToString());
    }

    [Fact]
    public void FinalWonRaisesTheCareerLevelAndOpensTheNextTournament()
    {
        Play.Career();
        int team = Career.Instance.CareerTeamID;
        // Three wins are written straight to the database, each in the team's unfinished game
        // among slots 0 to 6, with the team winning 14 to 7.
        for (int round = 1; round <= 3; round++)
        {
            GT_Game game = Enumerable.Range(0, 7).Select(s => BracketGame(1, s)).First(g => g != null && g.GameStatus < 2 && (g.Team1 == team || g.Team2 == team));
            game.Team1Score = game.Team1 == team ? 14 : 7;
            game.Team2Score = game.Team1 == team ? 7 : 14;
            game.GameOver();
            game.DBSave();
            // The level stays 1 after each saved win; only the status update after the third, the
            // final, raises it.
            Assert.Equal(1, Career.Instance.CareerLevel);
            TourneyFileManager.UpdateTourneyStatus(1);
        }
        // Winning the final raises the level to 2, counts one tournament win, leaves the level-up
        // animation unshown and creates level 2's bracket games.
        Assert.Equal(2, Career.Instance.CareerLevel);
        Assert.Equal(1, TourneyFileManager.GetTourneyInt("nTimesWon", 1));
        Assert.Equal(0, Career.Instance.LevelAdvanceAnimationShown);
        Assert.NotNull(BracketGame(2, 3));
    }

    [Fact]
    public void DownIsPlayedFromThePlaybookThroughAPassToTheNextDown()
    {
        Host h = InGame(7);
        // The catch mode is forced to Catch here and set back to Weighted in the finally, because
        // the engine's settings carry over to later tests.
        Settings.Instance.CatchMode = Settings.CatchingModes.Catch;
        try
        {
            FP_Controller_Base carrier = null;
            for (int play = 0; play < 6 && carrier == null; play++) // until a pass is caught: one may fall short or be picked off
            {
                float los = DD.LineOfScrimmage;
                int down = DD.Down;
                Snap(h);
                Assert.Contains("player X_Receiver \"", h.Command("show"));
                h.Run("swipe 640 380 470 430"); // ahead of the slanting X receiver
                Until(h, () => State == States.EndPlay, 15f);
                carrier = GameBallController_Base.Instance.BallCarrier;
                // A ball still held by the QB, or held by a player who is not on offence, is not a
                // completed catch, so the next down tries again.
                if (carrier == Team_Offense.Instance.QB || carrier.tag != "OffensivePlayer") carrier = null;
                else
                {
                    Assert.Contains("ball: CaughtByOffense", h.Command("show"));
                    Assert.Equal(1, StatsTracker.Instance.QB.completions);
                }
                UntilNextPlay(h);
                // The line is checked only after a catch that did not score, since a score moves
                // the line for another reason.
                if (carrier == null || Score.CurrentScore > 0) continue;
                Assert.True(DD.LineOfScrimmage > los, "the catch gained ground");
                // Ten yards or more gives a first down and less gives the next down; for example,
                // a catch from 20 to 27 turns down 1 into down 2, while one from 20 to 31 makes
                // down 1 again.
                Assert.Equal(DD.LineOfScrimmage >= los + 10f ? 1 : down + 1, DD.Down);
            }
            Assert.NotNull(carrier);
        }
        finally
        {
            Settings.Instance.CatchMode = Settings.CatchingModes.Weighted;
        }
    }

    [Fact]
    public void BulletPassOffTheFieldIsNotThrownAndTheNextDownsPassIs()
    {
        Host h = InGame(7);
        Snap(h);
        h.Run("tap 640 715", "tap 640 715", "wait 1"); // a bullet pass (double tap) into the sky: no landing point on the field
        // The bullet pass into the sky records no attempt, so the QB is reported down to end the
        // play by hand.
        Assert.Equal(0, StatsTracker.Instance.QB.attempts);
        Messenger.ReportBallCarrierEvent(Messenger.BallCarrierEvents.Down, Team_Offense.Instance.QB);
        UntilNextPlay(h);
        Snap(h);
        h.Run("swipe 640 380 470 430", "wait 1");
        // The ordinary swipe on the next down records the first attempt.
        Assert.Equal(1, StatsTracker.Instance.QB.attempts);
    }

    [Fact]
    public void PasserRatingCountsInterceptionsPastTheCapAsNothing()
    {
        // The expected value follows the well-known passer rating formula: completions (1 − 0.3) ×
        // 5 = 3.5, capped at 2.375; yards (10 − 3) × 0.25 = 1.75; interceptions 2.375 − 0.5 × 25
        // is below zero, so 0; and (2.375 + 1.75 + 0 + 0) / 6 × 100 = 68.75.
        Assert.Equal(68.75f, StatsTracker.QBRating(10f, 10f, 0f, 5f, 100f), 2); // completions 2.375, yards 1.75, interceptions 0
    }

    [Fact]
    public void CatchDecisionDropsCatchesOrGivesTheBallToTheDefence()
    {
        Host h = InGame(12);
        try
        {
            Snap(h);
            FP_Controller_Base x = Team_Offense.Instance.X_Receiver;
            Football ball = LiveBall();
            // In Drop mode the receiver's catch is refused: the ball is tipped and still live, the
            // QB stays the carrier and the screen says DROPPED!
            Settings.Instance.CatchMode = Settings.CatchingModes.Drop;
            CatchDecider.Instance.AddPlayerToCompetingPlayers(x, ball);
            h.Run("wait 0.5");
            Assert.True(ball.IsTipped && ball.BallIsLive);
            Assert.Equal(Team_Offense.Instance.QB, GameBallController_Base.Instance.BallCarrier);
            Assert.Contains("labelTMP: \"DROPPED!\"", h.Command("show"));

            // In Catch mode the receiver takes the ball and runs for the end zone, and downing him
            // one past the line ends the play.
            Settings.Instance.CatchMode = Settings.CatchingModes.Catch;
            CatchDecider.Instance.AddPlayerToCompetingPlayers(x, LiveBall());
            h.Run("wait 0.5");
            Assert.Equal(x, GameBallController_Base.Instance.BallCarrier);
            Assert.Equal(FP_Controller_Base.PlayerStates.RunToEndzone, x.CurrentState);
            CarryTo(h, 0f, DD.LineOfScrimmage + 1f);

            Snap(h);
            int toBeat = Score.ScoreToBeat;
            // A defender's catch is an interception: ScoreToBeat rises by 3, and the next drive
            // starts at down 1 from the start spot.
            CatchDecider.Instance.AddPlayerToCompetingPlayers(Team_Defense.Instance.LB, LiveBall());
            Until(h, () => State == States.EndPlay, 2f);
            Assert.Equal(toBeat + 3, Score.ScoreToBeat);
            UntilNextPlay(h);
            Assert.Equal(1, DD.Down);
            Assert.Equal(DifficultyController.Instance.startFieldPos, DD.LineOfScrimmage);
        }
        finally
        {
            Settings.Instance.CatchMode = Settings.CatchingModes.Weighted;
        }
    }

    [Fact]
    public void DownAndDistanceMovesTheLineAndEndsDrivesOnDownsOutOfBoundsAndSafeties()
    {
        Host h = InGame(5);
        // From the start, +4 makes 2nd down; +12 reaches the line to gain at start + 10 and makes
        // 1st down; +15 out of bounds is 3 more yards and makes 2nd down.
        float start = DD.LineOfScrimmage;
        Snap(h);
        CarryTo(h, 0f, start + 4f);
        Line(2, start + 4f);
        Assert.Contains("downAndDistanceLabel: \"2ND & ", h.Command("show"));
        Snap(h);
        CarryTo(h, 0f, start + 12f);
        Line(1, start + 12f);

        Snap(h);
        CarryTo(h, 20f, start + 15f); // past the sideline: the line stops the play and the clock
        Line(2, start + 15f);
        Assert.False(Clocks.Instance.ClockRunning);

        // On a forced 4th down a one-yard gain fails: ScoreToBeat rises by 3 and the drive
        // restarts at the start spot on down 1.
        DD.Down = 4;
        int toBeat = Score.ScoreToBeat;
        Snap(h);
        CarryTo(h, 0f, DD.LineOfScrimmage + 1f);
        Assert.Equal(toBeat + 3, Score.ScoreToBeat);
        Line(1, start);

        Snap(h);
        // Carrying to −51 is a safety, which adds 2 more to ScoreToBeat (+5 in all) and again
        // resets the drive.
        CarryTo(h, 0f, -51f);
        Assert.Equal(toBeat + 5, Score.ScoreToBeat);
        Line(1, start);
    }

    [Fact]
    public void TouchdownScoresSixAndTheConversionAddsOneOrAPaidTwo()
    {
        Host h = InGame(9);
        float start = DD.LineOfScrimmage;
        Snap(h);
        // Carrying to 52 scores the touchdown's 6, and the conversion panel offers the two-point
        // try at 500 against the 2,050 balance.
        CarryTo(h, 0f, 52f);
        Assert.Equal(6, Score.CurrentScore);
        Assert.Contains("panel Panel-PAT | twoPointCostTMP: \"500\" | cashBalanceTMP: \"(CASH BALANCE $2,050)\"", h.Command("show"));

        h.Run("send Panel-PAT TwoPointConversionSelected", "wait 1");
        // The paid try costs 500 (2,050 to 1,550) and is spotted at 47.
        Assert.Equal(1550, AccountController.Instance.Cash);
        Assert.Equal(47f, DD.LineOfScrimmage);
        Snap(h);
        CarryTo(h, 0f, 48f); // stopped short: the try fails and the next drive starts over
        Assert.Equal(6, Score.CurrentScore);
        Line(1, start);

        Snap(h);
        CarryTo(h, 0f, 52f);
        // Withdrawing 1,500 leaves 50, below the 500 price, so the two-point choice changes
        // nothing and the panel stays.
        AccountController.Instance.CashWithdrawl(1500);
        h.Run("send Panel-PAT TwoPointConversionSelected", "wait 1"); // too little cash: the panel stays
        Assert.Equal(50, AccountController.Instance.Cash);
        Assert.Contains("panel Panel-PAT", h.Command("show"));
        h.Run("send Panel-PAT OnePointConversionSelected", "wait 1");
        // The one-point try makes 6 + 6 + 1 = 13, and the next touchdown makes 19 before any
        // conversion.
        Assert.Equal(13, Score.CurrentScore);
        Snap(h);
        CarryTo(h, 0f, 52f);
        Assert.Equal(19, Score.CurrentScore);
    }

    [Fact]
    public void ClockRunningOutOnATieGoesToSuddenDeathWhichTheNextScoreEnds()
    {
        // A game length of 3 with nothing to beat means the clock reaches zero with the score tied
        // at 0 to 0.
        Host h = InGame(13, 3, 0);
        Assert.Contains("clock: 3.0", h.Command("show"));
        Snap(h);
        Until(h, () => Clocks.Instance.GameTime <= 0f, 5f);
        // The clock runs out mid-play, but that play runs to its end before sudden death starts.
        Assert.Equal(States.PlayRunning, State); // the play under way goes on
        CarryTo(h, 0f, DD.LineOfScrimmage + 2f);
        Until(h, () => State == States.StartSuddenDeath);
        Assert.Contains("upperText: \"SUDDEN DEATH!!!\"", h.Run("wait 0.5", "show"));
        Until(h, () => State == States.PlaySelection);
        // Sudden death restarts the drive at the start spot and snaps with the clock stopped; the
        // first touchdown ends the game and saves it as finished (status 2).
        Assert.Equal(DifficultyController.Instance.startFieldPos, DD.LineOfScrimmage);

        Snap(h);
        Assert.False(Clocks.Instance.ClockRunning);
        CarryTo(h, 0f, 52f);
        Until(h, () => SceneScript_Base.Instance.CurrentState == SceneScript_Base.SceneStates.GameEnd);
        Assert.Equal(2, new GT_Game(SceneScript_Base.Instance.ActiveGame.GameID).GameStatus);
    }
}
