/*
 * Supplies the shared football gameplay state machine that concrete controllers extend.
 * UpdateStates keeps starting the coroutine whose method name equals the current GameplayStates
 * value and waits for it to end. Each state coroutine spins until something assigns CurrentState,
 * and the loop then starts the coroutine for the new state. Gameplay event handlers overridden
 * from MessengerEnabledBehavior set CurrentState and PlayRunningState, and that is how a play
 * moves on. Pause, resume and quit flows toggle Time.timeScale and show panels, and the static
 * Instance finds or creates the controller in the scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class GameplayController_Base : MessengerEnabledBehavior
{
    /// <summary>
    /// Declaration order matters: UpdateStates starts a coroutine named after each value, and
    /// AdvanceToNextState steps through the values numerically, from GameSetup as 0 to
    /// ConversionAttempt as 12.
    /// </summary>
    public enum GameplayStates
    {
        GameSetup,
        KickOff,
        PlaySelection,
        PreSnap,
        PlayRunning,
        EndPlay,
        PlayerReact,
        GamePaused,
        GameEnded,
        StartSuddenDeath,
        None,
        GameQuit,
        ConversionAttempt
    }

    /// <summary>
    /// Sub-phase within a live play, written by the event handlers; None means no play is in
    /// progress.
    /// </summary>
    public enum PlayRunningStates
    {
        None,
        QBPass,
        BallInAir,
        PassRush,
        RunToEndzone
    }

    //---------------------------------
    // External
    //---------------------------------

    public bool GoToSelectPlay;
    public bool AutoStart;

    // Singleton
    protected static GameplayController_Base _instance;

    //---------------------------------
    // Internal
    //---------------------------------

    protected Clocks _gameClock;

    /// <summary>
    /// The CurrentState setter writes _prevState, so it holds the value from before the latest
    /// assignment even when the same value was assigned twice.
    /// </summary>
    protected GameplayStates _currentState;
    protected GameplayStates _prevState;

    protected bool _fsmRunning;
    protected bool _delayEndGame = true;

    protected GameObject _instantiatedObjectsRoot;
    protected PlayRunningStates _playRunningState;

    //----------------------------------
    // Setters Getters Accessors Mutators
    //----------------------------------

    #region Setters Getters

    /// <summary>
    /// Say if game is active or not for taking input
    /// </summary>
    public virtual bool IsGameplayActive {
        // True in every state except GameEnded, including None and GameQuit.
        get { return (CurrentState != GameplayStates.GameEnded) ? true : false; }
    }

    public virtual GameplayStates CurrentState {
        get { return _currentState; }
        set {
            _prevState = _currentState;
            _currentState = value;
        }
    }

    public virtual GameObject InstantiatedObjectsRoot {
        get 
        {
            // The object is looked up by name once and cached; if no such object exists, an empty
            // one with that name is created, so the getter never returns null.
            if (_instantiatedObjectsRoot == null) {
                _instantiatedObjectsRoot = GameObject.Find(Settings.InstancesRootGameObjectName);
                if (_instantiatedObjectsRoot == null) {
                    _instantiatedObjectsRoot = new GameObject (Settings.InstancesRootGameObjectName);
                }
            }
            return _instantiatedObjectsRoot; 
        }
    }

    public virtual PlayRunningStates PlayRunningState {
        get { return _playRunningState; }
        set { _playRunningState = value; }
    }
    #endregion

    //----------------------------------
    // Initialization
    //----------------------------------

    //--------------------------------------
    //  Get / Set
    //--------------------------------------

    // Singleton Accessor
    static public GameplayController_Base Instance {
        get 
        {
            // Unity's implicit bool check also treats a destroyed controller as missing, so a
            // stale reference triggers a fresh search.
            if (!_instance)
            {
                var controllers = FindObjectsOfType (typeof(GameplayController_Base)) as GameplayController_Base[];
                if (controllers.Length > 0)
                {
                    // With several controllers in the scene, the first one the search returns is
                    // used; the call does not specify that order.
                    _instance = controllers[0];
                }
            }
            if (_instance == null) {
                // Falls back to creating a standard game controller on a new object, so Instance
                // yields a controller even in a scene with none.
                var container = new GameObject ();
                _instance = container.AddComponent<GameplayController_StandardGame> ();
                container.name = "__GameplayControllers";
            }
            return _instance;
        }
    }

    //--------------------------------------
    //  Singleton
    //--------------------------------------
    static public bool DoesExist()
    {
        // Same search as Instance but without creating anything, so callers can test for a
        // controller without side effects.
        var controllers = FindObjectsOfType (typeof(GameplayController_Base)) as GameplayController_Base[];
        if (controllers.Length > 0) {
            return true;
        }
        return false;
    }
    
    // Use this for initialization
    public virtual void Start () {
    }

    public virtual void Awake()
    {
        _gameClock = GetComponent<Clocks> ();
    }

    private void Test2()
    {
        CurrentState = GameplayStates.KickOff;
        CurrentState = GameplayStates.PlaySelection;
        Instance.CurrentState = GameplayStates.KickOff;
    }

    //--------------------------------------
    // Private Methods
    //--------------------------------------

    protected virtual void Reset()
    {

    }

    public override void OnEnable()
    {
        base.OnEnable();
    }
    
    public override void OnDisable()
    {
        Debug.Log ("Game Controller Being Disabled!!!!!I am being disabled");
        base.OnDisable ();
    }

    public virtual void CleanUpAndDestroy()
    {
        StartCoroutine (CleanUpAndDestroy_CR ());
    }

    protected virtual IEnumerator CleanUpAndDestroy_CR()
    {
        // Setting None first makes the running state coroutine exit; UpdateStates then starts
        // None, which waits until the object is destroyed.
        CurrentState = GameplayStates.None;
        // SendMessage calls CleanUp on every component of this GameObject that has one; with the
        // default options Unity logs an error if none does.
        gameObject.SendMessage ("CleanUp");
        yield return null;
        // Destroy runs one frame after the CleanUp calls.
        Destroy (gameObject);
    }

    
    //--------------------------------------
    //  Public Events
    //--------------------------------------
    public virtual void StartGamePlay()
    {
        Reset();
        // Stops the running UpdateStates loop and the current state coroutine, so a restart does
        // not leave two state machines running at once.
        StopAllCoroutines();
        StartFSM();
    }

    protected virtual void StartFSM()
    {
        // Started by string name, so UpdateStates must stay a coroutine method with exactly that
        // name.
        StartCoroutine ("UpdateStates");
    }

    //-----------------------------------
    // Driving IEnumerators
    //-----------------------------------
    protected virtual IEnumerator UpdateStates()
    {
        _fsmRunning = true;
        while (_fsmRunning){
            // Starting by name needs a method whose name matches the enum value, and yielding on
            // it waits until that coroutine ends, which happens when its loop sees CurrentState
            // change. Example: PreSnap runs until Snapped sets PlayRunning; the next pass of this
            // loop then starts PlayRunning.
            yield return StartCoroutine (CurrentState.ToString());
        }
        yield return null;
    }    

    //-----------------------------------
    // public Methods
    //-----------------------------------

    //-----------------------------------
    // IEnumerators
    //-----------------------------------
    public virtual void AdvanceToNextState()
    {
        Array gameStates = Enum.GetNames (typeof(GameplayStates));
        int num = gameStates.Length;
        // Relies on the enum values running 0 to 12 with no gaps. Example: EndPlay (5) becomes
        // PlayerReact (6), while ConversionAttempt (12) is not below 12 and wraps to GameSetup.
        if ((int)CurrentState < num - 1) {
            _prevState = CurrentState;
            CurrentState = CurrentState + 1;
        } else {
            CurrentState = GameplayStates.GameSetup;
        }
    }

    public virtual void ChangeState(GameplayStates state)
    {
        CurrentState = state;
    }    
    
    //-----------------------------------
    // Runtime IEnumerators
    //-----------------------------------

    // Game Setup
    protected virtual IEnumerator GameSetup() {
        while (CurrentState == GameplayStates.GameSetup) {
            yield return null;
        }
    }

    // None
    protected virtual IEnumerator None(){
        while (CurrentState == GameplayStates.None)
        {
            yield return null;
        }
    }

    //GameQuit
    protected virtual IEnumerator GameQuit(){
        while (CurrentState == GameplayStates.GameQuit)
        {
            yield return null;
        }
    }

    // KickOff
    protected virtual IEnumerator KickOff() {
        while (CurrentState == GameplayStates.KickOff) {
            yield return null;
        }
    }

    // StartSuddenDeath
    protected virtual IEnumerator StartSuddenDeath() {
        while (CurrentState == GameplayStates.StartSuddenDeath) {
            yield return null;
        }
    }

    //ConversionAttempt
    protected virtual IEnumerator ConversionAttempt() {
        while (CurrentState == GameplayStates.ConversionAttempt) {
            yield return null;
        }
    }

        
    // Display playbook, track selectedIndex changes
    protected virtual IEnumerator PlaySelection() {
        while (CurrentState == GameplayStates.PlaySelection) {
            yield return null;
        }
        // One extra frame passes after leaving PlaySelection before the playbook panel is
        // dismissed.
        yield return null;
        PanelController.Instance.DismissPanel ("Panel-Playbook",true);
    }

    protected virtual IEnumerator PreSnap() {
        while (CurrentState == GameplayStates.PreSnap) {
            yield return null;
        }
    }

    // Play is running, check for Play changes
    protected virtual IEnumerator PlayRunning() {
        while (CurrentState == GameplayStates.PlayRunning) {
            yield return null;
        }
    }

    // point of interception
    protected virtual IEnumerator EndPlay() {
        while (CurrentState == GameplayStates.EndPlay) {
            yield return null;
        }
    }

    // Wait while game is ended
    protected virtual IEnumerator GameEnded() {
        Debug.Log ("In Game Ended GameController_Base");
        while (CurrentState == GameplayStates.GameEnded) {
            yield return null;
        }
    }

    //----------------------------------------
    // Gameplay Events
    //----------------------------------------

    protected override IEnumerator TimeExpired() {
        yield return null;
    }

    protected override IEnumerator TimeOut() {
        yield return null;
    }

    protected override IEnumerator KickOffStarted() {
        yield return StartCoroutine (base.KickOffStarted ());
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
        // The snap is what moves PreSnap to PlayRunning; the state is set before the base handler
        // runs, so the PreSnap coroutine ends on its next frame.
        CurrentState = GameplayStates.PlayRunning;
        PlayRunningState = PlayRunningStates.QBPass;
        // Yielding an IEnumerator makes Unity run the base handler to completion inside this
        // coroutine.
        yield return base.Snapped (football);
    }

    protected override IEnumerator Incomplete(Football football) {
        // The state changes only after this delay, so PlayRunning stays active for 0.1 s of scaled
        // time after an incomplete pass.
        yield return new WaitForSeconds (0.1f);
        PlayRunningState = PlayRunningStates.None;
        CurrentState = GameplayStates.EndPlay;
        yield return null;
    }

    protected override IEnumerator Intercepted(Football football) {
        PlayRunningState = PlayRunningStates.None;
        CurrentState = GameplayStates.EndPlay;
        yield return null;
    }

    protected override IEnumerator Score() {
        PlayRunningState = PlayRunningStates.None;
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
        // Down waits one frame before ending the play, while Intercepted and Score end it at once.
        yield return null;

        PlayRunningState = PlayRunningStates.None;
        CurrentState = GameplayStates.EndPlay;
    }

    //----------------------------------------
    // External Communication
    //----------------------------------------

    // Pause the game ProtoManager.Instance.GameController.PauseGame()
    public virtual void PauseGame()
    {
        PanelController2.Instance.ShowPauseDialogue (this.gameObject);
        // Time.timeScale is global, so this halts scaled time, physics steps and WaitForSeconds
        // everywhere until something sets it back to 1.
        Time.timeScale = 0f;
    }

    public virtual void ResumeFromPause()
    {
        StartCoroutine (ResumeFromPauseWithDelay_CR ());
    }

    protected virtual IEnumerator ResumeFromPauseWithDelay_CR()
    {
        Time.timeScale = 1f;
        yield return null;
    }
    
    public virtual void Cancel()
    {
        StartCoroutine (ResumeFromPauseWithDelay_CR ());
    }

    public virtual void Confirm()
    {
        Debug.Log("GOING THROUGH THIS CONFIRM");
       StartCoroutine(ConfirmWithDelay_CR());
    }

    protected virtual IEnumerator ConfirmWithDelay_CR(){

        // Time scale must be restored before the wait: at timeScale 0 a scaled 0.25 s
        // WaitForSeconds would never finish.
        Time.timeScale = 1f;
        yield return new WaitForSeconds (0.25f);
        // The score is cleared before GameQuit is set and the GameQuit scene event is reported.
        ScoreKeeper_Base.Instance.CurrentScore = 0;

        PlayRunningState = PlayRunningStates.None;
        CurrentState = GameplayStates.GameQuit;
        Messenger.ReportSceneEvent (Messenger.SceneEvents.GameQuit);

    }

    public virtual void QuitFromPause(){
        Debug.Log("In Quit From Pause!!!!");
        string info = string.Empty;
        // Tournament games get the forfeit warning; every other game type gets the tutorial text.
        if (SceneScript_Base.Instance.ActiveGame.GameType == SoloGame.GameTypes.Tournament) {
            info = "QUITTING THIS GAME WILL ALSO FORFEIT THE CURRENT TOURNAMENT BRACKET";
        } else {
            info = "YOU WILL NOT BE ABLE TO REPLAY THIS TUTORIAL GAME";
        }
        PanelController2.Instance.ShowConfirmDialogue(this.gameObject, "SURE YOU WANT TO QUIT?", info, "NO", "YES, QUIT", "cancel");
    }

    public virtual void PassSelected()
    {
        // Jumps straight to PreSnap, whatever the current state is.
        CurrentState = GameplayStates.PreSnap;
    }

    //----------------------------------------
    // Messaging
    //----------------------------------------

    //-----------------------------------
    // Implementation
    //-----------------------------------

    protected override void EnableEventSubscriptions() {
        Messenger.GameplayEventOccurred += new Messenger.GameplayEvent (HandleGameplayEventOccurred);
        Messenger.BallCarrierEventOccurred += new Messenger.BallCarrierEvent (HandleBallCarrierEventOccurred);
        Messenger.BallEventOccurred += new Messenger.BallEvent (HandleBallEventOccurred);
        Messenger.SceneEventOccurred += new Messenger.SceneEvent (HandleSceneEventOccurred);
    }

    protected override void DisableEventSubscriptions(){
        // Removing a newly built delegate works because delegate equality compares target and
        // method, so this removes the handler added in EnableEventSubscriptions.
        Messenger.GameplayEventOccurred -= new Messenger.GameplayEvent (HandleGameplayEventOccurred);
        Messenger.BallCarrierEventOccurred -= new Messenger.BallCarrierEvent (HandleBallCarrierEventOccurred);
        Messenger.BallEventOccurred -= new Messenger.BallEvent (HandleBallEventOccurred);
        Messenger.SceneEventOccurred -= new Messenger.SceneEvent (HandleSceneEventOccurred);
    }
}
