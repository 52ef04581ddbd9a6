// Components the scene carries (field labels, name plates, scoreboard cameras) running in a standard game.
using UnityEngine;
using Xunit;

/// <summary>
/// Plays one down of a tournament game and checks the field labels, the name plates and the
/// scoreboard camera through the objects they drive.
/// </summary>
public class SceneComponentsTests
{
    /// <summary>
    /// The cast works because UI objects carry a RectTransform; if Find returns null for a missing
    /// name, reading transform throws.
    /// </summary>
    static RectTransform Rect(string name) { return (RectTransform)GameObject.Find(name).transform; }

    [Fact]
    public void LabelsAndPlatesFollowThePlayersUntilTheSnapAndTheScoreboardFilmsTheCarrier()
    {
        Host h = Play.Career();
        // Reseeds after the career start so the game's random draws come out the same on each run.
        Random.InitState(3);
        h.Run("send __GameData FreeAgency", "wait 3", "send Panel-FreeAgency BuyPlayer", "send Panel-Confirm ConfirmPressed", "wait 3",
            "send Panel-FreeAgency BackButtonPushed", "wait 3", "send Panel-TeamManager GoPlayButtonPressed", "wait 2", "send Panel-GameModes ChangeBracket 1", "wait 1",
            "send tourneyController LaunchTournament", "wait 8");
        // The intro camera path is still playing once the game has loaded, before it is skipped.
        Assert.True(GameObject.Find("IntroCam").GetComponent<CameraPathAnimator>().isPlaying);

        string shown = h.Run("send Panel-Skip Skip Scene", "wait 3", "send Play1 PlaySelected", "wait 1.5", "show");
        FP_Controller_Base qb = Team_Offense.Instance.QB;
        // Before the snap, the labels panel shows the QB's overall rating and his plate shows his
        // upper-cased last name.
        Assert.Contains("panel Panel-PlayerFieldLabels | levelVal: \"" + qb.Attributes.Overall + "\"", shown);
        Assert.Equal(qb.Attributes.LastName.ToUpper(), GameObject.Find("NamePlates/QB").GetComponent<UI_NamePlateDisplay>().nameLabel.text);
        Assert.True(Rect("WRXLabel").anchoredPosition.x < 0f && Rect("WRZLabel").anchoredPosition.x > 0f); // the X receiver lines up left, Z right
        Assert.True(Rect("NamePlates/WRX").localPosition.x < 0f && Rect("NamePlates/WRZ").localPosition.x > 0f);

        // After the snap the labels panel is gone and the QB's plate can no longer be found.
        shown = h.Run("send __Input SnapPressed", "wait 1", "show");
        Assert.DoesNotContain("Panel-PlayerFieldLabels", shown);
        Assert.Null(GameObject.Find("NamePlates/QB"));

        // Moving the QB twelve past the line and reporting him down there makes a first down.
        qb.transform.position = new Vector3(0f, qb.transform.position.y, DownAndDistanceController.Instance.LineOfScrimmage + 12f);
        h.Run("wait 0.1");
        Messenger.ReportBallCarrierEvent(Messenger.BallCarrierEvents.Down, qb);
        h.Run("wait 1.5"); // a first down: a scoreboard camera flies along its path, aimed at the carrier
        ScoreBoardPathCam cam = GameObject.Find("FieldCam").GetComponent<ScoreBoardPathCam>();
        Assert.True(cam.camPathAnimator.isPlaying);
        Assert.Equal(qb.GetComponentInChildren<FP_RootBoneLocator>().transform, cam.followTargetTransform);
    }
}
