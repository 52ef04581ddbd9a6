/*
 * Drives a mini game with targets on the coroutine state machine inherited from
 * GameplayController_Base. Start parks the machine in None, and the GameStartedFromSS handler
 * moves it to GameSetup. GameSetup loads the QB, spawns the first targets, fetches the rules
 * component and jumps straight to PreSnap, which arms the offense and reports a snap. After each
 * incomplete pass it waits, runs the rules check and loops back to PreSnap unless the state is
 * already GameEnded. Every state change is also pushed to StateReporter for display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameplayController_MiniGame1 : GameplayController_Base
{

    private PlayerLoader_Base _playerLoader;
    private GameRules_Base _gameRules;
    public GameplayController_MiniGame1()
    {

    }

    // Use this for initialization
    public override void Start()
    {
        // Starting in None leaves the inherited None coroutine waiting; nothing advances until
        // GameStartedFromSS sets GameSetup.
        CurrentState = GameplayStates.None;
        StartFSM();
    }

    //-----------------------------------
    // Overrides
    //-----------------------------------

    public PlayerLoader_Base PlayerLoader {
        get {
            return _playerLoader;
        }

        set {
            _playerLoader = value;
        }
    }

    /// <summary>
    /// Keeps the base bookkeeping, with the old value going to _prevState, and adds a display
    /// update with the state name on every assignment, even when the same value is assigned again.
    /// </summary>
    public override GameplayStates CurrentState
    {
        get { return _currentState; }
        set
        {
            _prevState = _currentState;
            _currentState = value;
            StateReporter.UpdateStateDisplay(this.gameObject, value.ToString());
        }
    }

    // GameSetup
    protected override IEnumerator GameSetup()
    {
        LoadPlayers (); // base framework

        SetInitialTargets ();
        // Must be found here, before the first Incomplete, which calls CheckRuleConditions on it
        // without a null check.
        _gameRules = gameObject.GetComponent<GameRules_Base> ();
    
        // The state is already PreSnap when the loop below is reached, so the loop ends at once
        // and the machine goes straight to PreSnap, skipping KickOff.
        CurrentState = GameplayStates.PreSnap;

        while (CurrentState == GameplayStates.GameSetup)
        {
            yield return null;
        }
    }

    // KickOff / GameSetup
    protected override IEnumerator KickOff()
    {
        Messenger.ReportGameplayEvent (Messenger.GameplayEvents.KickOff);
        PanelController2.Instance.ShowPanel ("GameplaySkipper");
        // The wait comes before the loop; if the state changes during these 0.7 s, the loop is
        // skipped and the last line still forces PreSnap.
        yield return new WaitForSeconds (0.7f);

        while (CurrentState == GameplayStates.KickOff)
        {
            yield return null;
        }

        CurrentState = GameplayStates.PreSnap;
    }
 
    // PRESNAP 3/3
    // Last chance for player to make a pre-snap change on the field (Audible)  
    protected override IEnumerator PreSnap ()
    {
        // Cleared at every PreSnap so each throw starts from None; the inherited Snapped override
        // is where PlayRunning and QBPass get set.
        PlayRunningState = PlayRunningStates.None;
        Team_Offense.Instance.SetPlayAndPositions ();

        Messenger.ReportGameplayEvent (Messenger.GameplayEvents.PreSnapStart);
        // The single-frame yield puts one frame between the PreSnapStart report and the Snapped
        // report.
        yield return null;

        Messenger.ReportBallEvent (Messenger.BallEvents.Snapped, null);
        
        while (CurrentState == GameplayStates.PreSnap)
        {
            yield return null;
        }
    }
    
    // PLAY RUNNING 4/4
    // Play is running, check for Play changes
    protected override IEnumerator PlayRunning ()
    {
        Messenger.ReportGameplayEvent (Messenger.GameplayEvents.PlayStart);

        while (CurrentState == GameplayStates.PlayRunning)
        {
            yield return null;
        }
    }
    
    // END PLAY 5
    // Either point of interception or actual TD
    protected override IEnumerator EndPlay ()
    {
        // Reports GameOver on entering EndPlay, the same event GameEnded reports after its
        // one-second delay.
        Messenger.ReportGameplayEvent (Messenger.GameplayEvents.GameOver);

        while (CurrentState == GameplayStates.EndPlay)
        {
            yield return null;
        }
    }
    
    // Game Ended
    protected override IEnumerator GameEnded() {
        yield return new WaitForSeconds (1f);
        Messenger.ReportGameplayEvent (Messenger.GameplayEvents.GameOver);
        // Relies on the PlayerLoader set in LoadPlayers during GameSetup.
        PlayerLoader.UnloadPlayers();

        while (CurrentState == GameplayStates.GameEnded) {
            yield return null;
        }
    }

//-----------------------------------
// Private Methods
//-----------------------------------
    private void LoadPlayers(){

        // A loader assigned through the PlayerLoader property beforehand is kept; otherwise a
        // PlayerLoader_MiniGame1 is added to this object.
        if (PlayerLoader == null) {
            PlayerLoader = gameObject.AddComponent<PlayerLoader_MiniGame1> ();
        }

        GameObject playerObject = PlayerLoader.Load_QB ();
        // On a failed load the method returns without assigning a QB, but GameSetup still goes on
        // to spawn targets and enter PreSnap.
        if (playerObject == null) {
            Debug.LogError ("The Player is null");
            return;
        }
        FP_Controller_Base _playerController = playerObject.GetComponent<FP_Controller_Base>();
        Team_Offense.Instance.AssignPlayerFromExternalSource (_playerController, FP_PlayerAttributes.Positions.QB);
    }

    protected virtual void SetInitialTargets()
    {
        TargetController_Base.Instance.SpawnNextTargets ();
    }
 
//-----------------------------------
// Events
//-----------------------------------

    protected override IEnumerator TimeExpired(){
        yield return null;
    }


//-----------------------------------
// Overrides
//-----------------------------------

    protected override IEnumerator GameStartedFromSS()
    {
        yield return null;
        // The way out of None: after one frame the state becomes GameSetup, which the running None
        // coroutine notices on its next frame.
        CurrentState = GameplayStates.GameSetup;
    }

    protected override IEnumerator GameEndedFromSS()
    {
        yield return null;
    }

    protected override IEnumerator Incomplete(Football football) {
        yield return new WaitForSeconds (0.7f);
        // If the state is GameEnded after the rules check, it is left alone; any other state is
        // replaced by PreSnap so the next throw begins.
        _gameRules.CheckRuleConditions ();
        if (CurrentState != GameplayStates.GameEnded) {
            CurrentState = GameplayStates.PreSnap;
        }
        yield return null;
    }

    protected override IEnumerator TargetHit(Football football) {
        yield return null;
    }

    protected override IEnumerator Passed(Football football){
        PlayRunningState = PlayRunningStates.BallInAir;
        yield return null;
    }
}
