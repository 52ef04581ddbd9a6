/*
 * Runs a tutorial running-play mode on the shared state machine, starting directly at PreSnap
 * instead of GameSetup and without calling Reset. Its state coroutines only wait for CurrentState
 * to change, so progress comes from the event handlers: a snap moves to PlayRunning and a score
 * moves to EndPlay. Incomplete, intercepted, tackled and down events leave the state as it is.
 * StartPassRush lets outside code switch the play to PassRush. Pause and quit use PanelController
 * dialogs, and a confirmed quit loads the main menu scene.
 */
using UnityEngine;
using System.Collections;


public class GameplayController_GT2Running : GameplayController_Base {

    public GameplayController_GT2Running()
    {
    }

    //-----------------------------------
    // Overrides
    //-----------------------------------
    
    public override void Start()
    {
        // Cleared before the optional auto start; without AutoStart the state machine stays idle
        // until StartGamePlay is called.
        PlayRunningState = PlayRunningStates.None;

        if (AutoStart) {
            StartGamePlay ();
        }
        
    }

    public override void Awake()
    {
        // Does the same as the base Awake, but without calling it.
        _gameClock = GetComponent<Clocks> ();
    }

    public override void StartGamePlay()
    {
        // Stopping every coroutine before StartFSM keeps a second UpdateStates loop from running
        // next to the first; unlike the base version, Reset is not called.
        StopAllCoroutines();
        // The state is set before the loop starts, so the first coroutine UpdateStates starts is
        // PreSnap.
        CurrentState = GameplayStates.PreSnap;
        StartFSM();
    }

    //-----------------------------------
    // Protected Methods
    //-----------------------------------

    protected override void Reset()
    {
    }

    protected override IEnumerator KickOff() {
        while (CurrentState == GameplayStates.KickOff) {
            yield return null;
        }
    }

    // PLAY SELECT 1/3
    // IEnumerators get called like this to run to complete and then return
    // Selection state has potentialy limited time to choose a play
    protected override IEnumerator PlaySelection ()
    {
        while (CurrentState == GameplayStates.PlaySelection)
        {
            yield return null;
        }
        yield return null;
    }
        
    // PRESNAP 3/3
    // Last chance for player to make a pre-snap change on the field (Audible)
    protected override IEnumerator PreSnap ()
    {
        while (CurrentState == GameplayStates.PreSnap)
        {
            yield return null;
        }
    }

    // PLAY RUNNING 4/4
    // Play is running, check for Play changes
    protected override IEnumerator PlayRunning ()
    {
        while (CurrentState == GameplayStates.PlayRunning)
        {
            yield return null;
        }
    }

    // END PLAY 5
    // Either point of interception or actual TD
    protected override IEnumerator EndPlay ()
    {
        while (CurrentState == GameplayStates.EndPlay)
        {
            yield return null;
        }
    }

    // Game Ended
    protected override IEnumerator GameEndedFromSS() {
        // Waits only while the state is GameEnded; in any other state the coroutine ends after its
        // first check.
        while (CurrentState == GameplayStates.GameEnded) {
            yield return null;
        }
    }
    //-----------------------------------
    // Events
    //-----------------------------------

    protected override IEnumerator TimeExpired(){
        // Returns the base enumerator directly instead of yielding through it, so the caller runs
        // the base coroutine itself.
        return base.TimeExpired();
    }

    protected override IEnumerator KickOffStarted () {
        yield return null;
    }

    protected override IEnumerator Passed(Football football){
        PlayRunningState = PlayRunningStates.BallInAir;
        yield return null;
    }

    protected override IEnumerator Catch(FP_Controller_Base ballCarrier){
        PlayRunningState = PlayRunningStates.RunToEndzone;
        yield return null;
    }

    protected override IEnumerator Snapped(Football football) {

        CurrentState = GameplayStates.PlayRunning;
        PlayRunningState = PlayRunningStates.QBPass;

        yield return base.Snapped(football);
    }

    protected override IEnumerator Incomplete(Football football) {

        // Waits 0.1 s and then ends without touching either state, so an incomplete pass leaves
        // PlayRunning active.
        yield return new WaitForSeconds (0.1f);

        yield return null;
    }

    protected override IEnumerator Intercepted(Football football) {

        yield return null;
    }

    protected override IEnumerator Score() {

        // The only handler here that ends the play; PlayRunningState is left as it was.
        CurrentState = GameplayStates.EndPlay;
        yield return null;
    }
        
    protected override IEnumerator QBScramble(FP_Controller_Base ballCarrier){
        PlayRunningState = PlayRunningStates.RunToEndzone;
        yield return null;
    }

    protected override IEnumerator Tackled(FP_Controller_Base ballCarrier) {

        yield return null;
    }    

    protected override IEnumerator Down(FP_Controller_Base ballCarrier) {
        yield return null;
    }

    //----------------------------------------
    // External Communication
    //----------------------------------------

    public override void PauseGame()
    {
        // Pause the game ProtoManager.Instance.GameController.PauseGame()
        Time.timeScale = 0f;
        // Time is stopped before the pause dialog is shown, the reverse of the base order, and the
        // dialog comes from PanelController, not PanelController2.
        PanelController.Instance.ShowPauseDialogue (this.gameObject);
    }

    public void Resume()
    {
        Time.timeScale = 1f;
    }

    public override void Confirm()
    {
        Time.timeScale = 1f;
        GT_ActivityView.ShowBezelActivityViewWithLabel ("Returning to Game");
        // Time scale is restored first because it is global and would otherwise stay at 0 in the
        // loaded menu scene.
        Application.LoadLevel (Settings.MainMenu);
    }

    public override void Cancel()
    {
        Time.timeScale = 1f; //real time
    }

    public override void QuitFromPause()
    {
        // Unlike the base version, no callback name is passed to the dialog and no tournament
        // check is made.
        PanelController.Instance.ShowConfirmDialogue(this.gameObject, "Quit Tutorial".ToUpper(), "You can always come back and train more.","NO", "YES, QUIT");
    }
                  
    public override void ChangeState(GameplayStates state)
    {
        CurrentState = state;
    }

    public override void PassSelected()
    {
    }

    public void StartPassRush()
    {
        // PassRush is set before the event is reported, so listeners that read PlayRunningState
        // already see it.
        PlayRunningState = PlayRunningStates.PassRush;
        Messenger.ReportGameplayEvent (Messenger.GameplayEvents.PassRushStarted);
    }
}
