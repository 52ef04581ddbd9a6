/*
 * Runs a mini-game scene as a coroutine state machine. After a one-second start delay it enters
 * LevelSelect, then moves through Instructions, GameRunning, GameEnd and GameSummary and back to
 * LevelSelect. Each state method shows its panel and then polls CurrentState every frame until
 * other code changes it. GameEnd is the exception: it schedules its own move into GameSummary.
 */
using UnityEngine;
using System.Collections;

public class SceneScript_MiniGame1 : SceneScript_Base
{
    
    #region State Functions

    public override IEnumerator Start()
    {
        yield return null;
        
        // Waits one frame and then one second before picking a state. CheckTestingState runs after
        // LevelSelect is assigned, so it sees that default.
        yield return new WaitForSeconds(1.0f);
        CurrentState = SceneStates.LevelSelect;
        CheckTestingState();
        StartFSM();
    }

    protected override IEnumerator LevelSelect()
    {
        PanelController.Instance.SetMenuBarVisible(false);
        PanelController2.Instance.ShowPanel("MiniGame1_LevelSelect");

        while (CurrentState == SceneStates.LevelSelect)
        {
            yield return null;
        }

        Debug.Log("Current State FROM SSC: " + CurrentState.ToString());

        // Any exit other than QuitGame goes on to Instructions, even if the panel set a different
        // state. QuitGame parks the machine in None.
        if (CurrentState != SceneStates.QuitGame)
            CurrentState = SceneStates.Instructions;
        else
            CurrentState = SceneStates.None;
    }

  

    protected override IEnumerator Instructions()
    {
        // The level data for MiniGameLevel is loaded before the instructions panel appears.
        LevelController_Base.Instance.LoadLevelData(MiniGameLevel);
        PanelController2.Instance.ShowPanel("MiniGame1_Instructions");

        while (CurrentState == SceneStates.Instructions)
        {
            yield return null;
        }
    }


    protected override IEnumerator GameRunning()
    {
        PanelController2.Instance.ShowPanel("MiniGame1_HUD");

        yield return new WaitForSeconds(1.0f);

        Messenger.ReportSceneEvent(Messenger.SceneEvents.GameStartedFromSS);

        while (CurrentState == SceneStates.GameRunning)
        {
            yield return null;
        }
    }


    protected override IEnumerator GameEnd()
    {
        PanelController2.Instance.HidePanel("MiniGame1_HUD");
        Messenger.ReportSceneEvent(Messenger.SceneEvents.GameEndedFromSS);
       
        PanelController2.Instance.ShowPanel("MiniGame1_GameOver");
        // Two one-second pauses separate three steps: showing the game-over panel, disengaging the
        // targets and hiding the panel.
        yield return new WaitForSeconds(1.0f);
        
        TargetController_Base.Instance.DisengageAllTargets();
        yield return new WaitForSeconds(1.0f);

        PanelController2.Instance.HidePanel("MiniGame1_GameOver");
        CurrentState = SceneStates.GameSummary;
    }

    protected override IEnumerator GameSummary()
    {
        PanelController2.Instance.ShowPanel("MiniGame1_GameSummary");
       
        while (CurrentState == SceneStates.GameSummary)
        {
            yield return null;
        }

        // The offense team and targets are cleared only once the summary is dismissed, so the
        // field stays populated while the summary shows.
        CleanUpFieldElements();
        CurrentState = SceneStates.LevelSelect;
    }

    protected void CleanUpFieldElements()
    {
      
        Team_Offense.Instance.ClearTeam();
        TargetController_Base.Instance.CleanUpAllTargets();
    }

    #endregion

    #region Event Listeners
    protected override IEnumerator GameEndedFromSS()
    {
        CurrentState = SceneStates.GameEnd;
        yield return null;
    }

    protected override IEnumerator GameOver()
    {
        CurrentState = SceneStates.GameEnd;
        yield return null;
    }
    #endregion
}
