// The directed tutorial: SceneScript_Tutorial2's drills played from the Player, and the stage rules they rest on.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    static Host Start(int completed)
    {
        Host host = Play.Fresh();
        UnityEngine.Random.InitState(7);
        RCPrefs.SetEncryptedInt("TutorialCompleted", completed);
        host.Run("send __GameModeController ChangeMode Tutorial", "wait 3");
        return host;
    }

    /// <summary>
    /// Returns the first line of the "show" output that begins with the given prefix, or an empty
    /// string when there is none, so a later regex fails to match instead of meeting a null.
    /// </summary>
    static string Shown(Host host, string start) { return host.Command("show").Split('\n').FirstOrDefault(l => l.StartsWith(start)) ?? ""; }
    /// <summary>
    /// Reads the integer after "name: " on the tutorial status line: "tutorial: BulletPass
    /// attempts: 3  successes: 1" with "successes" gives 1. If the field is missing, the group is
    /// empty and int.Parse throws, which fails the test.
    /// </summary>
    static int Count(Host host, string name) { return int.Parse(Regex.Match(Shown(host, "tutorial:"), name + @": (-?\d+)").Groups[1].Value); }
    /// <summary>
    /// The advance button becomes active once a drill's goal is met, as both tests assert.
    /// </summary>
    static bool AdvanceShown() { return UnityEngine.Object.FindObjectOfType<TutorialInstructions>().advanceButton.gameObject.activeSelf; }
    static void Try(Host host) { host.Run("send Panel-TutorialInstructions TryButtonPressed", "wait 1"); }

    // Snap, wait for the receiver to settle on his route, throw to him (a little past him); the deep ball (after the
    // coach's call to try a diving catch) with a swipe while it flies.
    static void ThrowToReceiver(Host host)
    {
        // Four successes means the next throw is the fifth and deep one, so Try is pressed again
        // first.
        bool dive = Count(host, "successes") == 4;
        if (dive) Try(host);
        host.Run("send __Input SnapPressed", "wait 1");
        string last = "";
        // Polls every 0.25 s, at most 30 times (7.5 s). It stops when the receiver line shows
        // SlowToStop or has not changed since the last poll, which means he is standing still.
        for (int i = 0; i < 30 && !last.Contains("SlowToStop"); i++)
        {
            string now = Shown(host, "player X_Receiver");
            if (now == last) break;
            last = now;
            host.Command("wait 0.25");
        }
        Match at = Regex.Match(Shown(host, "player X_Receiver"), @"screen \((-?\d+),(-?\d+)\)");
        int x = int.Parse(at.Groups[1].Value);
        // Taps 30 px further from the screen centre (x 640) than the receiver and 10 px lower in
        // y. A receiver at (800,400) gives "tap 830 390"; one at x 500 gives 470. At exactly 640,
        // Math.Sign is 0 and the tap lands on him.
        host.Command("tap " + (x + Math.Sign(x - 640) * 30) + " " + (int.Parse(at.Groups[2].Value) - 10));
        // The dive swipe goes 200 px down in 0.1 s, starting 0.3 s after the throw so it happens
        // while the ball flies.
        if (dive) host.Run("wait 0.3", "swipe 640 300 640 500 0.1");
        host.Command("wait 4");
    }

    [Fact]
    public void FirstTutorialRunsFromIntroToEnd()
    {
        Host host = Start(0);
        Assert.Contains("WE ALL HATE TUTORIALS", host.Command("show"));
        host.Run("send Panel-Characters ConfirmPressed", "wait 2");
        Assert.Contains("tutorial: BasicPass", Shown(host, "tutorial:"));
        Try(host);
        // Three plain throws to different points, each given 5 s to finish. The third throw
        // advances the drill.
        foreach (string tap in new[] { "tap 640 500", "tap 500 480", "tap 760 520" }) host.Run(tap, "wait 5");

        Assert.Contains("tutorial: BulletPass", Shown(host, "tutorial:"));
        Try(host);
        host.Run("tap 640 500", "wait 5");
        Assert.Equal(0, Count(host, "successes"));
        // Two taps with no wait between them make the bullet. A single tap left successes at 0.
        host.Run("tap 640 500", "tap 640 500", "wait 5");
        Assert.Contains("That's it!", Shown(host, "panel Panel-TutorialInstructions"));
        host.Run("send Panel-TutorialInstructions Advance", "wait 2");

        Assert.Contains("tutorial: ReceiverPass1", Shown(host, "tutorial:"));
        Try(host);
        // At most 15 throws, stopping once the advance button shows. Exactly five successes are
        // expected by then.
        for (int i = 0; i < 15 && !AdvanceShown(); i++) ThrowToReceiver(host);
        Assert.Equal(5, Count(host, "successes"));
        host.Run("send Panel-TutorialInstructions Advance", "wait 2");

        Assert.Contains("tutorial: HotRoutes", Shown(host, "tutorial:"));
        Try(host);
        host.Run("send __Input SnapPressed", "wait 0.6");
        Match at = Regex.Match(Shown(host, "player X_Receiver"), @"screen \((-?\d+),(-?\d+)\)");
        // Swipes from the receiver's own screen point 100 px along y in 0.2 s, 0.6 s after the
        // snap.
        host.Run("swipe " + at.Groups[1] + " " + at.Groups[2] + " " + at.Groups[1] + " " + (int.Parse(at.Groups[2].Value) + 100) + " 0.2", "wait 1");
        Assert.Equal(1, Count(host, "successes"));
        host.Run("wait 2", "send Panel-TutorialInstructions Advance", "wait 2");

        Assert.Contains("tutorial: RunGame1", Shown(host, "tutorial:"));
        Try(host);
        // The tap comes after the snap, and the panel then moves on to the joystick, turbo and
        // move steps, each started by Try.
        host.Run("send __Input SnapPressed", "wait 1", "tap 640 150", "wait 1");
        Assert.Contains("joystick", Shown(host, "panel Panel-TutorialInstructions"));
        Try(host);
        host.Run("swipe 640 300 700 300 1.0", "wait 1");
        Assert.Contains("turbo", Shown(host, "panel Panel-TutorialInstructions"));
        Try(host);
        host.Run("swipe 640 300 640 300 1.0", "wait 1");
        Assert.Contains("jump, spin and truck", Shown(host, "panel Panel-TutorialInstructions"));
        host.Run("send Panel-TutorialInstructions TryButtonPressed", "wait 1.5", "swipe 640 200 640 400 0.1", "wait 1");
        Assert.Equal(3, Count(host, "successes"));
        Assert.True(AdvanceShown());
        host.Run("send Panel-TutorialInstructions Advance", "wait 3");

        string shown = host.Command("show");
        Assert.Contains("tutorial: EndTutorial", shown);
        Assert.Contains("COME BACK ANYTIME TO PRACTICE", shown);
        // Finishing saves the completion flags and sets the training camp achievement to 100.
        Assert.Equal(1, RCPrefs.GetEncryptedInt("TutorialCompleted"));
        Assert.Equal(1, RCPrefs.GetEncryptedInt("TutorialGamePlayed"));
        Assert.Equal(100f, PlayerPrefs.GetFloat("Achievements_gt2_ac_trainingcamp"));

        // The coach's PLAY: the tutorial game (a first start has no career yet) is fielded and runs its downs.
        host.Run("send Panel-Characters ConfirmPressed", "wait 8", "send Panel-Skip Skip Scene", "wait 3");
        shown = host.Run("send Play1 PlaySelected", "wait 1.5", "send __Input SnapPressed", "wait 8", "show");
        Assert.Contains("mode: StandardGame  scene: GameRunning", shown);
        // A second down in the status shows the snapped play was run through.
        Assert.Contains("down: 2 &", shown);
    }

    // A returning player starts in the menu; passing basics advance on the third throw, the bullet pass only on a bullet.
    [Fact]
    public void MenuJumpAndPassingAdvanceRules()
    {
        // TutorialCompleted 1 skips the character intro and opens the menu.
        Host host = Start(1);
        string shown = host.Command("show");
        Assert.Contains("tutorial: TutorialMenu", shown);
        Assert.DoesNotContain("Panel-Characters", shown);
        host.Run("send Panel-TutorialMenu PasingBasicsPressed", "wait 2");
        Try(host);
        host.Run("tap 640 500", "wait 5", "tap 640 500", "wait 5");
        // Two plain throws keep the drill on BasicPass, and the third moves it to BulletPass.
        Assert.Contains("tutorial: BasicPass  attempts: 2", Shown(host, "tutorial:"));
        host.Run("tap 640 500", "wait 5");
        Assert.Contains("tutorial: BulletPass", Shown(host, "tutorial:"));

        Try(host);
        host.Run("tap 640 500", "wait 5", "tap 640 500", "wait 5");
        // Slow single taps count as attempts without success, and the panel asks for quicker taps.
        Assert.Contains("tutorial: BulletPass  attempts: 2  successes: 0", Shown(host, "tutorial:"));
        Assert.Contains("tap quicker", Shown(host, "panel Panel-TutorialInstructions"));
        Assert.False(AdvanceShown());
        // The quick double tap is the first success, and it alone brings up the advance button.
        host.Run("tap 640 500", "tap 640 500", "wait 5");
        Assert.Contains("attempts: 3  successes: 1", Shown(host, "tutorial:"));
        Assert.True(AdvanceShown());
    }
}
