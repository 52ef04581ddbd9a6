/*
 * Drives the football tutorial scene with a two-level coroutine state machine. UpdateStates
 * repeatedly starts the coroutine named after the current scene state. The Tutorial coroutine in
 * turn repeatedly starts the coroutine named after the current tutorial step: basic pass, bullet
 * pass, receiver pass, run controls, or a free-running test mode. Overridden gameplay event
 * handlers (catch, incomplete, dive, snap, swipe moves) raise two shared counters, attempts and
 * successes. Each step's loop polls those counters every frame and rewrites the instruction label
 * when either rises. A step ends when _advanceToNextState is set, and it moves to the next step
 * only if nothing else changed the step meanwhile.
 */
using UnityEngine;
using System.Collections;

public class SceneScript_GT2Running : SceneScript_Base {
	/// <summary>
	/// Each value's name is also the name of a coroutine that Tutorial starts by string, so a value
	/// and its coroutine must be renamed together.
	/// </summary>
	public enum TutorialStates {
		BasicPass = 0,
		BulletPass = 1,
		ReceiverPass1= 2,
		RunGame1=3,
		RunningTests=4,

	}

	/// <summary>
	/// Exit flag for whichever step loop is running; TutorialAdvance sets it, and each step clears
	/// it both before its loop and after the loop ends.
	/// </summary>
	private bool _advanceToNextState;

	/// <summary>
	/// The setter copies the old state into _prevState before overwriting. UpdateStates reads
	/// _currentState only after the running state coroutine finishes, so a new value takes effect
	/// once that coroutine returns.
	/// </summary>
	public SceneScript_Base.SceneStates CurrentState{
		get{ return _currentState;}
		set{ _prevState = _currentState; _currentState = value;}
	}
	

	//TUTORIAL
	private UITutorialInstructions _tutorialInstructions;
	protected TutorialStates _currentTutorialState;
	public TutorialStates CurrentTutorialState {
		get{ return _currentTutorialState;}
		set{ _currentTutorialState = value;}
	}
	/// <summary>
	/// Attempts and successes are written by the event handlers below and read by the step loops.
	/// What counts as an attempt or a success depends on the step, and each step resets both
	/// counters when it begins.
	/// </summary>
	private int _tutorialAttempts;
	private int _tutorialSuccesses;

	/// <summary>
	/// The only run move RunControls counts as a success; UpdateRunGame1SuccessMessage swaps it as
	/// each move is learned.
	/// </summary>
	private Messenger.TutorialEvents _runTutorialEvent;
	/// <summary>
	/// Tutorial defender for the run step; SpawnDefender loads it once and later calls only
	/// reposition it.
	/// </summary>
	private FP_Controller_Base _defender;
	//SINGLETON
	public new static SceneScript_GT2Running Instance{
		// If the shared base _instance is empty, an existing SceneScript_GT2Running in the scene
		// is reused. Otherwise a new GameObject is created to host one, so the getter returns a
		// component whenever it is read.
		get{ 
			if(!SceneScript_Base._instance){
				SceneScript_GT2Running[] _managers = FindObjectsOfType(typeof(SceneScript_GT2Running)) as SceneScript_GT2Running[];
				if(_managers.Length > 0)
					SceneScript_Base._instance = _managers[0];
			}//end if
			if(SceneScript_Base._instance == null){
				GameObject _managerObject = new GameObject();
				SceneScript_Base._instance = _managerObject.AddComponent<SceneScript_GT2Running>();
				_managerObject.name = "__SceneScriptController";
				
			}//end if
			return (SceneScript_GT2Running)SceneScript_Base._instance;
		}//end get
	}//end get Instance

	
	void Awake(){
		// Sets the base-class tutorial flag in Awake, before any Start runs.
		tutorialMode = true;
	}
	
	// Use this for initialization
	void Start () {
		_advanceToNextState = false;
		// Starts directly in Tutorial, so the Intro state is not entered from here.
		CurrentState = SceneScript_Base.SceneStates.Tutorial;
		Reset();
		// Unity runs a started coroutine up to its first yield inside this call. The first step
		// only touches _tutorialInstructions after a WaitForSeconds, which is why the lookup can
		// come after StartFSM.
		StartFSM();
		_tutorialInstructions = GT_Helpers.FindInactiveObject("UI Root", "Panel-TutorialInstructions").GetComponent<UITutorialInstructions>();
		
		PanelController.Instance.SetMenuBarVisible(false);
		PanelController2.Instance.SetHUDVisible(false, false);
		PanelController2.Instance.DisplayTurboPanel(false);
		Analytics.PassCheckpoint("TuotrialStart");
		// Players who have already finished the tutorial also get the pause button.
		if ( MilestonesController.GetMilestoneStatus("TutorialFinished") > 0)
			PanelController.Instance.ShowPanelNoAnimation("Panel-PauseButton", true, Vector3.zero);

	}//end Start
	
	
	// *** BASIC GAME FLOW ***
	private void Reset(){
		
	}//end Reset
	


	void Update(){
		// Key press that jumps straight to the RunningTests step (see ResetToDefaultTestingState).
		if(Input.GetKeyUp("y")){
			ResetToDefaultTestingState();
		}

	}


	
	void OnEnable(){
		// Subscriptions made here are removed in OnDisable; the pairs must stay matched or a
		// re-enabled object would handle each tutorial event twice.
		EnableEventSubscriptions();
		Messenger.TutorialEvenOccurred += HandleTutorialEventOccurred;
		//Gets the AudioChannel FP_ManageListeners and has it enable the very connected Listener
		SingletonMonoBehaviour<AudioController>.Instance.GetComponent<FP_ManageListeners>().ManageListeners ();
	}
	
	void OnDisable(){
		DisableEventSubscriptions();
		Messenger.TutorialEvenOccurred -= HandleTutorialEventOccurred;
	}
	
	// *****FINITE STATE MACHINE (FSM) *****
	protected virtual void StartFSM(){
		StartCoroutine("UpdateStates");
	}
	
	protected virtual IEnumerator UpdateStates(){
		// Each pass starts the coroutine named after _currentState and waits for it to finish. A
		// state that changes CurrentState and returns therefore hands control to the next state on
		// the following pass.
		_fsmRunning=true;
		while( _fsmRunning){
			yield return (StartCoroutine(_currentState.ToString()));
		}
		yield return null;
	}//end UpdateStates
	
	//Jump to the running tests state
	public void ResetToDefaultTestingState(){
		// Raising the advance flag ends the running step's loop. Because that step only moves on
		// when CurrentTutorialState still equals itself, the RunningTests value set here wins, and
		// Tutorial starts RunningTests next.
		TutorialAdvance();
		CurrentTutorialState = TutorialStates.RunningTests;
		Debug.Log("whaty the hell");
	}
		
	protected virtual IEnumerator GameLoading(){
		yield return null;

	}//end GameLoading
	
	protected virtual IEnumerator Intro(){
		_advanceToNextState = false;
		// Clears any loading indicator left from a previous screen before the coach dialogue
		// appears.
		GT_ActivityView.HideActivityView ();

		
		// The dialogue's button calls AdvanceToTutorial on this GameObject by method name, so that
		// method must keep its name.
		PanelController.Instance.ShowCharacterPanel (UIMenuController_Characters2.DialogueType.Coach,
		                                                   "We all hate tutorials... ",
		                                                   "Just take the darn 30 seconds to patiently learn the game...You'll have fun.",
		                                                   "hide", "SHOW ME", "AdvanceToTutorial", this.gameObject);

		// Leaves Intro either when the button changes CurrentState or when TutorialAdvance raises
		// the flag.
		while(CurrentState == SceneScript_Base.SceneStates.Intro){
			if( _advanceToNextState) CurrentState = SceneScript_Base.SceneStates.Tutorial;
			yield return null;
		}
		
		//Turn on Tutorial Instructions
		
		_tutorialInstructions.gameObject.SetActive(true);
	}//end Intro
	
	public void AdvanceToTutorial(){
		// Invoked by name from the Intro dialogue button.
		CurrentState = SceneScript_Base.SceneStates.Tutorial;
	}

	public void TutorialAdvance(){
		// Invoked to finish the current step; the step loops poll this flag each frame.
		_advanceToNextState = true;
	}

	public void LaunchTutorialGame(){
		// Invoked by name from the Menus dialogue's PLAY button.
		StartCoroutine("LaunchTutorialGame_CR");
	}
	public IEnumerator LaunchTutorialGame_CR(){
		GT_ActivityView.ShowBezelActivityViewWithLabel("Loading Tutorial Game");
		// Waits one frame so the loading indicator is shown before the tutorial game is launched.
		yield return null;
		GameplayFileManagement.LaunchTutorialGame();
	}
	
	
	private void DisplayInstructions(bool isVisible, bool animate){
		PanelController.Instance.ShowPanel("Panel-TutorialInstructions", false);
	}
	
	
	
	/// <summary>
	/// Runs tutorial steps back to back for as long as the scene state stays Tutorial. A step that
	/// sets another scene state (RunGame1 sets Menus) ends this loop after that step returns.
	/// </summary>
	protected virtual IEnumerator Tutorial(){
		_advanceToNextState = false;
		// Always begins at RunningTests; the pass steps are only reached if something sets
		// CurrentTutorialState to them.
		CurrentTutorialState = TutorialStates.RunningTests;
		while(CurrentState == SceneScript_Base.SceneStates.Tutorial){
			yield return StartCoroutine( CurrentTutorialState.ToString() );
		}//end _state Tutorial
	}
	

	protected virtual IEnumerator BasicPass(){
		Analytics.PassCheckpoint("BasicPassStart");
		GT_Helpers.FindInactiveObject("UI Root", "Panel-TutorialInstructions").SetActive(true);
		// Both the found object and the cached component are activated, so the panel shows even if
		// the cached reference points to an inactive child.
		_tutorialInstructions.gameObject.SetActive(true);
			
		yield return new WaitForSeconds(0.5f);
		_tutorialInstructions.SnapBallInstructions.SetActive(false);
		_tutorialInstructions.tutorialAdvanceButton.SetActive(false);
		
		string instructions = "Alright Rookie.   Passing is simple.  Tap the field Where you want to throw the ball.";
		instructions=instructions.ToUpper();
		// The replace runs after ToUpper because the text marks line breaks with a lowercase "*n",
		// which becomes "*N" once upper-cased.
		instructions = instructions.Replace("*N", "\n");
		_tutorialInstructions.instructionsLabel.text = instructions;
		
		InputController.Instance.touchPassEnabled = true;
		
		// With zero receivers LoadTeam spawns only the quarterback for plain passing practice.
		Team_Offense.Instance.NumReceivers = 0;
		Team_Offense.Instance.LoadTeam();
		
		// Places the QB three units behind the line of scrimmage; the later steps reuse this spot.
		Team_Offense.Instance.QB.transform.position = new Vector3(0f, 0.1f, DownAndDistanceController.Instance.LineOfScrimmage-3);
		
		GameplayCamera.GetComponent<SmoothBlend>().ForcePresnapStart();
		
		InputController.Instance.CurrentState = InputController.ControlStates.Pass;
		GameplayController_Base.Instance.CurrentState = GameplayController_Base.GameplayStates.PlayRunning;
		
		InputController.Instance.qbScrambleEnabled = false;
		
		// Arms the QB with a ball so the first tap can throw.
		QBReadyToPass();
		
		int lastSuccess = 0;
		int lastAttempt = 0;
		
		_tutorialAttempts = 0;
		_tutorialSuccesses = 0;
		_advanceToNextState = false;
		
		// Only increases trigger a message, so an event updates the text once. In this step Passed
		// raises the attempt count and nothing raises successes.
		while(!_advanceToNextState){
			if( _tutorialAttempts > lastAttempt){
				UpdateBasicPassMessage();
				lastAttempt = _tutorialAttempts;
			}
			if( _tutorialSuccesses > lastSuccess){
				UpdateBasicPassMessage();
				lastSuccess = _tutorialSuccesses;
			}
			yield return null;
		}
		_advanceToNextState = false;
		// Moves on only if the step was not changed from outside during the loop (for example by
		// ResetToDefaultTestingState).
		if( CurrentTutorialState == TutorialStates.BasicPass) CurrentTutorialState = TutorialStates.BulletPass;
	}
	
	private void UpdateBasicPassMessage(){
		string newMessage = _tutorialInstructions.instructionsLabel.text;
		// Keyed on attempt count. Unlisted counts keep the current text; it is only
		// re-upper-cased. The advance button appears at the third attempt and stays visible
		// afterwards, because the later cases leave it alone.
		switch(_tutorialAttempts){

		case 1:
			newMessage = "[FFFFFF]The ball goes where you [88FF00]tap.";
			SwapInstructionColor();
			_tutorialInstructions.tutorialAdvanceButton.SetActive(false);
			break;
		case 2:
			newMessage = "Pretty Easy huh?  Give me one more.";
			SwapInstructionColor();
			_tutorialInstructions.tutorialAdvanceButton.SetActive(false);
			break;
		case 3:
			newMessage = "[FFFFFF]The ball arrives [88FF00]where you tap [FFFFFF]chest high.   Right on the numbers.";
			SwapInstructionColor();
			_tutorialInstructions.tutorialAdvanceButton.SetActive(true);
			break;
		case 5:
			newMessage = "OK, You're really getting the hang of it.";
			SwapInstructionColor();
			break;
		case 7:
			newMessage = "Try a long pass.";
			SwapInstructionColor();
			break;
		case 10:
			newMessage = "Great.   Click next to learn how to throw a bullet pass";
			SwapInstructionColor();
			break;

		default: break;
		}
		
		_tutorialInstructions.instructionsLabel.text = newMessage.ToUpper();
			                                               
	}//end UpdateBasicPassMessage
	
	private IEnumerator ResetBasicPass(Football football){
		// Lets the thrown ball finish before it is returned to the pool and a fresh one is spawned
		// in the QB's hand.
		yield return new WaitForSeconds(1f);
		if( football != null)  ObjectPoolController.Destroy(football.gameObject);
		QBReadyToPass();
		GameplayCamera.GetComponent<SmoothBlend>().ForcePresnapStart();
		yield return null;
		yield return new WaitForSeconds(0.5f);
		// Passing input is only re-enabled after the camera blend and QB reset have had a frame
		// plus half a second.
		InputController.Instance.CurrentState = InputController.ControlStates.Pass;
	}
	
	
	private void QBReadyToPass(){
		// The offense QB must be an FP_Controller_QB; the cast throws otherwise.
		FP_Controller_QB qb = (FP_Controller_QB)Team_Offense.Instance.QB;
		qb.SpawnFootballInHand();
		qb.CurrentState = FP_Controller_Base.PlayerStates.QBPass;
	}
	
	/// <summary>
	/// Keeps the QB spawned by BasicPass, since no team is reloaded here, and only resets its
	/// position, camera and idle pose.
	/// </summary>
	protected virtual IEnumerator BulletPass(){
		Analytics.PassCheckpoint("BulletPassStart");
		yield return new WaitForSeconds(0.5f);
		
		DisplayInstructions(true, true);
		_tutorialInstructions.SnapBallInstructions.SetActive(false);
		_tutorialInstructions.tutorialAdvanceButton.SetActive(false);
		
		string instructions = "Throw a Bullet Pass...[88FF00]Double-tap quickly[FFFFFF]...*nBring the heat! ";
		instructions=instructions.ToUpper();
		// Example: "...*nBring the heat! " becomes "...*NBRING THE HEAT! " after ToUpper, and then
		// the "*N" is replaced by a line break.
		instructions = instructions.Replace("*N", "\n");
		_tutorialInstructions.instructionsLabel.text = instructions;
		
		Team_Offense.Instance.QB.transform.position = new Vector3(0f, 0.1f, DownAndDistanceController.Instance.LineOfScrimmage-3);
		
		GameplayCamera.GetComponent<SmoothBlend>().ForcePresnapStart();
		
		InputController.Instance.CurrentState = InputController.ControlStates.Pass;
		GameplayController_Base.Instance.CurrentState = GameplayController_Base.GameplayStates.PlayRunning;
		
		InputController.Instance.qbScrambleEnabled = false;
		
		Team_Offense.Instance.QB.Avatar.PassIdle();
		
		int lastSuccess = 0;
		int lastAttempt = 0;
		
		_tutorialAttempts = 0;
		_tutorialSuccesses = 0;
		_advanceToNextState = false;
		
		while(!_advanceToNextState){
			if( _tutorialAttempts > lastAttempt){
				UpdateBulletPassMessage();
				lastAttempt = _tutorialAttempts;
			}
			if( _tutorialSuccesses > lastSuccess){
				UpdateBulletPassMessage();
				lastSuccess = _tutorialSuccesses;
			}
			yield return null;
		}
		_advanceToNextState = false;
		if( CurrentTutorialState == TutorialStates.BulletPass) CurrentTutorialState = TutorialStates.ReceiverPass1;
	}
	
	private void UpdateBulletPassMessage(){
		string newMessage = _tutorialInstructions.instructionsLabel.text;
		// Hints keyed on attempts appear only while no bullet pass has succeeded yet; after six
		// misses the advance button is offered anyway.
		switch(_tutorialAttempts){

		case 2:
			if(_tutorialSuccesses < 1){
				SwapInstructionColor();
				newMessage = "You need to tap quicker for a Bullet Pass.   Try again.";
			}
			break;
		case 4:
			if(_tutorialSuccesses < 1){
				newMessage = "Just a little faster for the Bullet Pass.";
				SwapInstructionColor();
			}
			break;
		case 6:
			if(_tutorialSuccesses < 1){
				newMessage = "Well I didn't think it was going to be that hard.   You can also increase your throwing power by training";
				_tutorialInstructions.tutorialAdvanceButton.SetActive(true);
				SwapInstructionColor();
			}
			break;

		default: break;
		}
		// Runs after the attempt switch, so its message replaces any attempt hint. For example,
		// attempts 2 with successes 1 skips the first switch and shows "That's it".
		switch(_tutorialSuccesses){

		case 1:
			newMessage = "That's it!   Feels good huh?";
			SwapInstructionColor();
			_tutorialInstructions.tutorialAdvanceButton.SetActive(true);
			break;
		case 3:
			newMessage = "You can also increase your throwing power by training";
			SwapInstructionColor();
			break;

		default: break;
		}
		
		_tutorialInstructions.instructionsLabel.text = newMessage.ToUpper();
		
	}//end UpdateBulletPassMessage
	

	
	/// <summary>
	/// Swaps the QB-only team for one with a single receiver; catches count as successes and
	/// incompletions as attempts.
	/// </summary>
	protected virtual IEnumerator ReceiverPass1(){
		Analytics.PassCheckpoint("Receiver1PassStart");
		yield return new WaitForSeconds(0.5f);
		DisplayInstructions(true, true);
		_tutorialInstructions.SnapBallInstructions.SetActive(false);
		_tutorialInstructions.tutorialAdvanceButton.SetActive(false);
		
		string instructions = "OK. Let's get a receiver out there.   Pay attention to the route line. ";
		instructions=instructions.ToUpper();
		instructions = instructions.Replace("*N", "\n");
		_tutorialInstructions.instructionsLabel.text = instructions;

		if(Team_Offense.Instance.QB != null){
			// Destroy is deferred to the end of the frame, and the following wait gives LoadTeam's
			// new players time to exist before they are positioned.
			Destroy(Team_Offense.Instance.QB.gameObject);
		}
		Team_Offense.Instance.NumReceivers = 1;
		Team_Offense.Instance.LoadTeam();
		yield return new WaitForSeconds(0.5f);
		
		InputController.Instance.qbScrambleEnabled = false;
		
		int lastSuccess = 0;
		int lastAttempt = 0;
		
		_tutorialAttempts = 0;
		_tutorialSuccesses = 0;
		
		// Sets up the first snap: it places the players and gives the route for zero successes.
		ResetReceiver1(null);
		_advanceToNextState = false;
		while(!_advanceToNextState){
			
			// Successes are checked first, and the else means that an attempt rising in the same
			// frame gets no message of its own.
			if( _tutorialSuccesses > lastSuccess){
				UpdateReceiver1SuccessMessage();
				lastSuccess = _tutorialSuccesses;
			}
			else if( _tutorialAttempts > lastAttempt){
				UpdateReceiver1AttemptMessage();
				lastAttempt = _tutorialAttempts;
			}
			
			
			yield return null;
		}
		_advanceToNextState = false;
		// The route line is hidden before leaving so it does not carry into the run step.
		Team_Offense.Instance.X_Receiver.GetComponent<FP_Routes>().HideRoute();
		if( CurrentTutorialState == TutorialStates.ReceiverPass1) CurrentTutorialState = TutorialStates.RunGame1;
	}//end ReceiverPass1
	
	// **** Would Be Lost Event Handlers ****
	private void ResetReceiver1(Football football){
		// Announces a new presnap to the rest of the game before anything is moved.
		Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PreSnapStart);

		if( football != null)  ObjectPoolController.Destroy(football.gameObject);
		GameplayCamera.GetComponent<SmoothBlend>().ForcePresnapStart();
		if(Team_Offense.Instance.QB != null){
			Team_Offense.Instance.QB.transform.position = new Vector3(0f, 0.1f, DownAndDistanceController.Instance.LineOfScrimmage-3);
		}
		if(Team_Offense.Instance.X_Receiver != null){
			Team_Offense.Instance.X_Receiver.IsTutorialPlayer = true;
			// The receiver starts five units to the left, half a unit behind the line, and is
			// marked as the tutorial player.
			Team_Offense.Instance.X_Receiver.transform.position = new Vector3(-5f, 0.1f, DownAndDistanceController.Instance.LineOfScrimmage-0.5f);
			SetReceiver1Route();
			_tutorialInstructions.SnapBallInstructions.SetActive(true);
			DimPanel(false);
		}
		
	}//end ResetReceiver1
	
	private void SetReceiver1Route(){
		int routeNum = -2;
		// Successes zero to four select fixed routes. From five on the route is random and the
		// advance button is shown, so the player may keep practising or move on.
		switch(_tutorialSuccesses){
		case 0:
			routeNum = -2;
			break;
		case 1:
			routeNum = 1; 
			break;
		case 2:
			routeNum = 6;
			break;
		case 3:
			routeNum = 8;
			break;
		case 4: 
			routeNum = 5;
			break;
		case 5:
			routeNum = RandomRoute();
			_tutorialInstructions.tutorialAdvanceButton.SetActive(true);
			break;
		default:
			routeNum = RandomRoute();
			_tutorialInstructions.tutorialAdvanceButton.SetActive(true);
			break;
		}
		Team_Offense.Instance.X_Receiver.GetComponent<FP_Routes>().SetRoute(routeNum, true);
	}//end SetReceiver1Route
	
	private int RandomRoute(){
		int[] magicRoutes = {-4, -2, -1, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 14, 15, 16, 17, 18, 20};
		// The integer Range excludes its upper bound, so the index runs from 0 to 21 and every one
		// of the 22 listed routes is equally likely.
		int magicPicker = UnityEngine.Random.Range(0, magicRoutes.Length);
		return magicRoutes[magicPicker];
	}
	
	private void UpdateReceiver1AttemptMessage(){
		string newMessage = _tutorialInstructions.instructionsLabel.text;
		
		// Catch resets attempts to zero on each counted catch, so these hints are keyed on misses
		// since the last success.
		if(_tutorialSuccesses == 0){
			switch(_tutorialAttempts){
			case 1:
				newMessage = "Lead the receiver. ";
				SwapInstructionColor();
				break;
			case 2:
				newMessage = "Wait for him to make his cut.";
				SwapInstructionColor();
				break;
			}
		}
			
		if(_tutorialSuccesses == 1){	
			switch(_tutorialAttempts){
			case 1:
				newMessage = "Wait for him to make his cut.";
				SwapInstructionColor();
				break;
			case 2:
				newMessage = "Throw the ball to where he's going to be.";
				SwapInstructionColor();
				break;
			}
		}
			
		if(_tutorialSuccesses == 2){	
			switch(_tutorialAttempts){
			case 1:
				newMessage = "Have some patience while until he makes a cut";
				SwapInstructionColor();
				break;
			case 2:
				newMessage = "Timing is essential.";
				SwapInstructionColor();
				break;
			}
		}
		if(_tutorialSuccesses == 3){	
			switch(_tutorialAttempts){
			case 1:
				newMessage = "Keep trying";
				SwapInstructionColor();
				break;
			case 2:
				newMessage = "Give him some air to catch up to the ball.";
				SwapInstructionColor();
				break;

			}
		}
		if(_tutorialSuccesses == 4){	
			switch(_tutorialAttempts){
			case 1:
				newMessage = "Throw Deep.  Then swipe in any direction.";
				SwapInstructionColor();
				break;
			case 2:
				newMessage = "Give him some air to catch up to the ball...   Then swipe";
				SwapInstructionColor();
				break;

			case 3:
				newMessage = "Keep trying.  You'll get it.";
				SwapInstructionColor();
				_tutorialInstructions.tutorialAdvanceButton.SetActive(true);
				break;
			// At four successes, a fourth miss counts as a success. Trace: Incomplete raises
			// attempts to 4, the loop calls this method and successes becomes 5, and the next
			// frame the loop sees the rise and shows the fifth success message. About 0.8 s later
			// ResetReceiver1 picks a random route.
			case 4:
				_tutorialSuccesses++;
				break;
			}
		}
		_tutorialInstructions.instructionsLabel.text = newMessage.ToUpper();
		
	}//end UpdateReceiver1AttemptMessage
	
	private void UpdateReceiver1SuccessMessage(){
		string newMessage = _tutorialInstructions.instructionsLabel.text;
		
		// Success one teaches the out route, two leading the receiver, three the deep ball, and
		// four the diving catch. Five offers the advance button.
		switch(_tutorialSuccesses){
		case 1: 
			SwapInstructionColor();
			newMessage = "[FFFFFF]Nice Pass.   The 'Out' route can be tricky.   *n[88FF00]Throw to where he's going to be.";
			break;

		case 2:
			SwapInstructionColor();
			newMessage = "[FFFFFF]Nice job.   Put the ball [88FF00]in front [FFFFFF]of your receivers. [88FF00]Let them catch up to it.";
			break;
		case 3:
			SwapInstructionColor();
			newMessage = "Great.   Throw deep.  Let him catch up to the ball. ";
			break;
		case 4:
			SwapInstructionColor();
			newMessage = "Make a diving catch!   *nSwipe the screen while the ball is in the air";
			break;
		case 5:
			SwapInstructionColor();
			newMessage = "Nice work.   I'll keep giving you random routes.   Just press next when you're ready";
			_tutorialInstructions.tutorialAdvanceButton.SetActive(true);
			break;
		default: break;
		}
		DimPanel(false);
		newMessage=newMessage.ToUpper();
		// Upper-casing first turns the "*n" markers into "*N" so this replace can find them.
		newMessage = newMessage.Replace("*N", "\n");
		_tutorialInstructions.instructionsLabel.text = newMessage.ToUpper();
		
	}//end UpdateReceiver1SuccessMessage
	
	
	protected virtual IEnumerator RunGame1(){
		// Removes every route spline left in the scene from the receiver step.
		RageSpline[] routes= (RageSpline[])FindObjectsOfType(typeof(RageSpline));
		foreach(RageSpline rs in routes){
			if(rs.gameObject != null){
				Destroy(rs.gameObject);
			}
		}
		// Marks the tutorial finished as soon as the run step starts, so leaving early still
		// counts.
		MilestonesController.SetMileStoneInt("nStatus", 1, "TutorialFinished");
		Analytics.PassCheckpoint("RunGameStart");
		yield return new WaitForSeconds(0.5f);
		DisplayInstructions(true, true);
		_tutorialInstructions.SnapBallInstructions.SetActive(false);
		_tutorialInstructions.tutorialAdvanceButton.SetActive(false);
		
		string instructions = "Let me show you the Run Controls.";
		_tutorialInstructions.instructionsLabel.text = instructions.ToUpper();
		
		if(Team_Offense.Instance.QB != null){
			Team_Offense.Instance.ClearTeam();
		}
		Team_Offense.Instance.NumReceivers = 0;
		Team_Offense.Instance.LoadTeam();
		yield return new WaitForSeconds(0.5f);
		
		InputController.Instance.qbScrambleEnabled = true;
		InputController.Instance.touchPassEnabled = false;
		
		// Both the counter and its tracker start at -2. The snap (Snapped) brings successes to -1
		// and the scramble (QBScramble) to 0, and each of these shows its own message.
		int lastSuccess = -0x000000002;
		int lastAttempt = 0;
		
		_tutorialAttempts = 0;
		_tutorialSuccesses = -2;
		// Until successes reaches 0, the expected move is BulletPass, so no swipe reported to
		// RunControls matches and none counts.
		_runTutorialEvent = Messenger.TutorialEvents.BulletPass;


		ResetRunGame1(null);
		_advanceToNextState = false;
		while(!_advanceToNextState){
			// Each frame, first keeps the runner inside the practice area.
			MonitorRunGame();

			if( _tutorialSuccesses > lastSuccess){
				UpdateRunGame1SuccessMessage();
				lastSuccess = _tutorialSuccesses;
			}
			else if( _tutorialAttempts > lastAttempt){
				// Attempts are tracked but do not show any message in this step.
				lastAttempt = _tutorialAttempts;
			}
			yield return null;
		}
		_advanceToNextState = false;
		// When the step ends normally it sends the scene to Menus. The Tutorial loop then stops,
		// and UpdateStates starts Menus once this coroutine returns.
		if( CurrentTutorialState == TutorialStates.RunGame1) CurrentState = SceneScript_Base.SceneStates.Menus;
		// The pending defender spawn is cancelled before the defender is destroyed, so it cannot
		// spawn again after cleanup.
		StopCoroutine("SpawnDefenderDelay");
		yield return null;
		if(_defender != null){
			_defender.StopAllCoroutines();
			Destroy(_defender.gameObject);
		}
		yield return null;
		Team_Offense.Instance.ClearTeam();
	}//end RunGame1
	
	
	/// <summary>
	/// Same setup as RunGame1 without messages, milestone or analytics; only the bounds checks run
	/// until the advance flag is raised.
	/// </summary>
	protected virtual IEnumerator RunningTests(){
		RageSpline[] routes= (RageSpline[])FindObjectsOfType(typeof(RageSpline));
		foreach(RageSpline rs in routes){
			if(rs.gameObject != null){
				Destroy(rs.gameObject);
			}
		}
		yield return new WaitForSeconds(0.5f);
		
		if(Team_Offense.Instance.QB != null){
			Team_Offense.Instance.ClearTeam();
		}
		Team_Offense.Instance.NumReceivers = 0;
		Team_Offense.Instance.LoadTeam();
		yield return new WaitForSeconds(0.5f);
		
		InputController.Instance.qbScrambleEnabled = true;
		InputController.Instance.touchPassEnabled = false;
		
		_tutorialAttempts = 0;
		_tutorialSuccesses = -2;
		_runTutorialEvent = Messenger.TutorialEvents.BulletPass;
		
		ResetRunGame1(null);
		_advanceToNextState = false;
		while(!_advanceToNextState){
			MonitorRunGameTests();
			
			yield return null;
		}
		_advanceToNextState = false;

		// Keeps the scene in Tutorial, so the Tutorial loop starts the current step again. If that
		// is still RunningTests, this step restarts.
		CurrentState = SceneScript_Base.SceneStates.Tutorial;
		if( CurrentTutorialState == TutorialStates.RunningTests) CurrentState = SceneScript_Base.SceneStates.Tutorial;
		StopCoroutine("SpawnDefenderDelay");
		yield return null;
		if(_defender != null){
			_defender.StopAllCoroutines();
			Destroy(_defender.gameObject);
		}
		yield return null;
		Team_Offense.Instance.ClearTeam();
	}//end RunIngTests

	private void PlaySwipeAnim(string animName){
		_tutorialInstructions.swipeFinger.GetComponent<Animation>().Play ( animName);
	}
	private IEnumerator SpawnDefenderDelay(){
		// Runs from the seventh success message. The delay lets the text be read before the panel
		// dims and the defender appears.
		yield return new WaitForSeconds (2.5f);
		DimPanel (true);
		SpawnDefender ();
	}
	private void SpawnDefender(){
		// The prefab is loaded only once. Later calls reuse the same defender and only reset its
		// position and state.
		if(_defender == null){
			GameObject defenderGO = Instantiate(Resources.Load( "PlayerTypes/FP_TutorialDB")) as GameObject;
			_defender = defenderGO.GetComponent<FP_Controller_Base>();
		}
		SetDefenderInitialPosition();
	}
	private void SetDefenderInitialPosition(){
		if(_defender == null) return;
		// The integer Range gives x from -15 to 14. The defender starts 25 units ahead of the QB
		// and begins chasing the ball carrier.
		_defender.transform.position = new Vector3(Random.Range(-15, 15), 0, Team_Offense.Instance.QB.transform.position.z + 25);
		_defender.CurrentState = FP_Controller_Base.PlayerStates.ChaseBallCarrier;
	}

	private void UpdateRunGame1SuccessMessage(){
		string newMessage = _tutorialInstructions.instructionsLabel.text;
		// Trace: -1 after the snap asks for a scramble. At 0 the expected move becomes jump, and
		// each correct move then advances to juke left, juke right, spin left, spin right and
		// truck. Six introduces turbo and seven brings in the defender.
		switch(_tutorialSuccesses){
		case -1: 
			SwapInstructionColor();
			newMessage = "Touch the QB at anytime to scramble...";
			PlaySwipeAnim("SwipeTouch");
			_tutorialInstructions.swipeFinger.gameObject.SetActive(true);
			break;
		case 0: 
			SwapInstructionColor();
			newMessage = "Jump... Swipe Up";
			_tutorialInstructions.swipeFinger.gameObject.SetActive(true);
			_runTutorialEvent = Messenger.TutorialEvents.SwipeJump;
			PlaySwipeAnim("SwipeJump");
			break;
		case 1:
			PlaySwipeAnim("SwipeJuke_L");
			SwapInstructionColor();
			newMessage = "Juke Left... Swipe Up-Left";
			_runTutorialEvent = Messenger.TutorialEvents.SwipeJukeLeft;
			break;
		case 2:
			PlaySwipeAnim("SwipeJuke_R");
			SwapInstructionColor();
			newMessage = "Juke Right... Swipe Up-Right";
			_runTutorialEvent = Messenger.TutorialEvents.SwipeJukeRight;
			break;
		case 3:
			PlaySwipeAnim("SwipeSpin_L");
			SwapInstructionColor();
			newMessage = "Spin Left... Swipe Down-Left";
			_runTutorialEvent = Messenger.TutorialEvents.SwipeSpinLeft;
			break;
		case 4:
			PlaySwipeAnim("SwipeSpin_R");
			SwapInstructionColor();
			newMessage = "Spin Right... Swipe Down-Right";
			_runTutorialEvent = Messenger.TutorialEvents.SwipeSpinRight;
			break;
		case 5:
			PlaySwipeAnim("SwipeTruck");
			SwapInstructionColor();
			newMessage = "Truck through defenders... Swipe Down";
			_runTutorialEvent = Messenger.TutorialEvents.SwipeTruck;

			break;
		case 6:
			// Turbo becomes the expected move only after a one-second delay, not at once.
			StartCoroutine("DelayTurboEvent");
			_tutorialInstructions.swipeFinger.GetComponent<Animation>().Stop();
			PlaySwipeAnim("TurboTouch");
			SwapInstructionColor();
			newMessage = "Turbo... To use the turbo, tap and hold anywhere on the screen";
			BoostController.Instance.DisplayTurboPanel(true);
			_tutorialInstructions.tutorialAdvanceButton.SetActive(true);
			break;
		case 7:
			_tutorialInstructions.swipeFinger.SetActive(false);
			SwapInstructionColor();
			// The defender appears 2.5 s later through SpawnDefenderDelay, which the end of the
			// step and Menus both stop.
			StartCoroutine("SpawnDefenderDelay");
			newMessage = "OK.  Try your moves on these defenders.  Hit next when you're worn out.";
			BoostController.Instance.DisplayTurboPanel(true);
			_tutorialInstructions.tutorialAdvanceButton.SetActive(true);
			break;
			
		default: break;
		}
		// Past seven successes the panel stays dimmed so it does not cover live play.
		if(_tutorialSuccesses > 7){
			DimPanel(true);
		}else{
			DimPanel(false);
		}
		_tutorialInstructions.instructionsLabel.text = newMessage.ToUpper();
		
	}
	private IEnumerator DelayTurboEvent(){
		yield return new WaitForSeconds(1f);
		// Sets the expected move only after the delay started from the sixth success message.
		_runTutorialEvent = Messenger.TutorialEvents.Turbo;
	}
	private void MonitorRunGame(){
		Vector3 qbPos = Team_Offense.Instance.QB.transform.position;
		// Beyond z 45, or beyond 17.5 either side in x, the runner is sent back to the start. Its
		// speed trail is turned off first.
		if(qbPos.z > 45){
			((TrailRenderer)Team_Offense.Instance.QB.transform.FindChild("SpeedParticles").GetComponent<TrailRenderer>()).enabled = false;
			ResetRunnerPos(Team_Offense.Instance.QB);
			// Once defenders are in play, each reset also repositions the defender ahead of the
			// runner.
			if(_tutorialSuccesses > 7) SpawnDefender();
		}
		if(qbPos.x > 17.5f || qbPos.x < -17.5f){
			((TrailRenderer)Team_Offense.Instance.QB.transform.FindChild("SpeedParticles").GetComponent<TrailRenderer>()).enabled = false;
			ResetRunnerPos(Team_Offense.Instance.QB);
			if(_tutorialSuccesses > 7) SpawnDefender();
		}
	}
	private void MonitorRunGameTests(){
		// Same bounds and reset as MonitorRunGame, without defender handling.
		Vector3 qbPos = Team_Offense.Instance.QB.transform.position;
		if(qbPos.z > 45){
			((TrailRenderer)Team_Offense.Instance.QB.transform.FindChild("SpeedParticles").GetComponent<TrailRenderer>()).enabled = false;
			ResetRunnerPos(Team_Offense.Instance.QB);
		}
		if(qbPos.x > 17.5f || qbPos.x < -17.5f){
			((TrailRenderer)Team_Offense.Instance.QB.transform.FindChild("SpeedParticles").GetComponent<TrailRenderer>()).enabled = false;
			ResetRunnerPos(Team_Offense.Instance.QB);
		}
	}
	
	private void ResetRunnerPos(FP_Controller_Base runner){
		// Puts the runner at ground level near the far end, well behind the 45 limit.
		runner.transform.position = new Vector3(0f, 0f, -49f);
	}
	
	
	// **** Would Be Lost Event Handlers ****
	private void ResetRunGame1(Football football){
		// Signals a fresh presnap, then clears the ball, resets the camera and puts the QB back
		// behind the line.
		Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PreSnapStart);
		
		if( football != null)  ObjectPoolController.Destroy(football.gameObject);
		GameplayCamera.GetComponent<SmoothBlend>().ForcePresnapStart();
		Team_Offense.Instance.QB.transform.position = new Vector3(0f, 0.1f, DownAndDistanceController.Instance.LineOfScrimmage-3);
		_tutorialInstructions.SnapBallInstructions.SetActive(true);
		DimPanel(false);
	}//end ResetRunGame1
	
	protected override IEnumerator Incomplete(Football football){
		// The swipe hint is hidden on every incomplete pass, whatever the step.
		_tutorialInstructions.swipeFinger.gameObject.SetActive(false);
		
		if(_currentTutorialState == TutorialStates.BasicPass || _currentTutorialState == TutorialStates.BulletPass){ 
			// The pass steps reset on their own coroutine, so this handler's waits do not delay
			// that reset.
			StartCoroutine(ResetBasicPass(football));
		}
		yield return new WaitForSeconds(0.4f);
		if(CurrentTutorialState == TutorialStates.ReceiverPass1){
			
			// In the receiver step an incompletion counts as one attempt; the loop turns this into
			// a hint message.
			_tutorialAttempts++;
			
			Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PlayEnd);
			yield return new WaitForSeconds(0.8f);
			
			// The step is checked again after the wait because it may have been advanced
			// meanwhile.
			if(CurrentTutorialState == TutorialStates.ReceiverPass1) ResetReceiver1(football);

		}
		yield return null;

	}//end Incomplete
	
	
	protected override IEnumerator RunControls(Messenger.TutorialEvents tutorialRunEvent, FP_Controller_Base player){
		// Only the move currently being taught counts; any other reported move is ignored.
		if(tutorialRunEvent == _runTutorialEvent){
			_tutorialSuccesses++;
		}
		yield return null;
	}//end RunControls

	//Player caught the ball
	protected override IEnumerator Catch(FP_Controller_Base ballCarrier){


		// Catches by a player without the OffensivePlayer tag are ignored.
		if( !ballCarrier.tag.Equals("OffensivePlayer")) yield break;
		
		if(CurrentTutorialState == TutorialStates.ReceiverPass1){
			_tutorialInstructions.swipeFinger.gameObject.SetActive(false);
			// The first four catches each count as a success and restart the miss count. At four,
			// a plain catch counts only as an attempt, so only a dive (see Dive) can raise
			// successes to five.
			if(_tutorialSuccesses < 4) {
				_tutorialSuccesses ++;
				_tutorialAttempts = 0;
			}
			else if (_tutorialSuccesses == 4){
				_tutorialAttempts ++;
			}
			yield return new WaitForSeconds(0f);
			
			Messenger.ReportGameplayEvent( Messenger.GameplayEvents.PlayEnd );
			
			yield return new WaitForSeconds(1.3f);
			ResetReceiver1(null);
		}
		
		
		yield return null;
	}//end Catch


	protected override IEnumerator Down(FP_Controller_Base ballCarrier){
		// In the run step the defender is stopped and the runner is given two seconds, then held
		// still until the avatar is standing again.
		if(CurrentTutorialState == TutorialStates.RunGame1){
			if(_defender != null) _defender.CurrentState = FP_Controller_QB.PlayerStates.Idle;

			yield return new WaitForSeconds(2f);
			Team_Offense.Instance.QB.Motor.MyArrivalType = FP_Motor.ArrivalType.Tackled;
			while(!Team_Offense.Instance.QB.Avatar.isStanding){
				Team_Offense.Instance.QB.Motor.StopMotion();
				yield return null;
			}
			// The runner is restarted only if the scene is still in Tutorial, since Menus may have
			// taken over during the waits.
			if(CurrentState == SceneScript_Base.SceneStates.Tutorial){
				SpawnDefender();
				Team_Offense.Instance.QB.CurrentState = FP_Controller_QB.PlayerStates.RunToEndzone;

				InputController.Instance.CurrentState = InputController.ControlStates.Runner;
				// SpawnDefender is called twice here; as the defender already exists, each call
				// just resets its position and chase state.
				SpawnDefender();
				yield return new WaitForSeconds(1f);

			}
		}else if(CurrentTutorialState == TutorialStates.ReceiverPass1){
			_tutorialInstructions.swipeFinger.gameObject.SetActive(false);
		}
		yield return null;
	}//end Down	

	protected override IEnumerator Dive(Football football, FP_Controller_Base player){
		// At four receiver successes, a dive completes the fifth success and restarts the miss
		// count.
		if(CurrentTutorialState == TutorialStates.ReceiverPass1 && _tutorialSuccesses == 4){
			
			_tutorialSuccesses ++;
			_tutorialAttempts = 0;
			
		}
		_tutorialInstructions.swipeFinger.gameObject.SetActive(false);
		yield return null;
	}//end Dive

	protected override IEnumerator Passed(Football football){
		if(_currentTutorialState == TutorialStates.BasicPass || _currentTutorialState == TutorialStates.BulletPass){ 
			// In the pass steps each throw counts as an attempt, whether or not it is caught.
			_tutorialAttempts++;
			
			
		}else if(CurrentTutorialState == TutorialStates.ReceiverPass1 && _tutorialSuccesses == 4){
			
			// At four receiver successes, the swipe hint appears while the ball is in the air to
			// prompt a dive.
			_tutorialInstructions.swipeFinger.gameObject.SetActive(true);
			PlaySwipeAnim("SwipeJump");
		}
		// The base class's own pass handling still runs after the tutorial bookkeeping.
		yield return base.Passed(football);
	}

	protected override IEnumerator BulletPass(Football football, FP_Controller_Base player){
		if(CurrentTutorialState == TutorialStates.BulletPass){
			// Bullet passes only count as successes during the BulletPass step.
			_tutorialSuccesses++;
			
		}
		yield return null;
	}//end BulletPass

	protected override IEnumerator Snapped(Football football){
		// In the run step the snap is the first success (-2 to -1). In other steps the snap dims
		// the instruction panel during the play.
		if( CurrentTutorialState == TutorialStates.RunGame1){
			_tutorialSuccesses ++;
		}else{
			DimPanel(true);
		}
		if( _tutorialInstructions.SnapBallInstructions.activeSelf){
			_tutorialInstructions.SnapBallInstructions.SetActive(false);
		}
		yield return null;
	}//end Snapped
	
	protected override IEnumerator QBScramble(FP_Controller_Base ballCarrier){
		// In the run step a scramble advances the count; after the snap this is the move from -1
		// to 0.
		if( CurrentTutorialState == TutorialStates.RunGame1){
			_tutorialSuccesses ++;
		}
		yield return null;
	}
	
	
	private void SwapInstructionColor(){
		// Each new message also restores full panel opacity.
		DimPanel(false);
		// White has a red value of 1, so a white label turns GTMenuGreen. Any colour whose red is
		// below 1 turns white, which makes each new message visibly change colour.
		if(_tutorialInstructions.instructionsLabel.color.r < 1f){
			_tutorialInstructions.instructionsLabel.color = Color.white;
		}else{
			_tutorialInstructions.instructionsLabel.color = GT_Colors.GTMenuGreen;
		}
	}//end SwapInstructionColor
	
	private void DimPanel(bool shouldDim){
		if(shouldDim){
			// Dims the label's parent panel to 40% during play and restores it to fully opaque
			// otherwise.
			_tutorialInstructions.instructionsLabel.transform.parent.GetComponent<UIPanelAlpha>().alpha = 0.4f;
		}else{
			_tutorialInstructions.instructionsLabel.transform.parent.GetComponent<UIPanelAlpha>().alpha = 1f;
		}
	}//end DimPanel

	protected override void LoadTeams(){
		// Only the offense is loaded; the defender is spawned separately by SpawnDefender.
		Team_Offense.Instance.LoadTeam();
		if(Team_Defense.Instance.enabled == true){
		}
	}//end LoadTeams
		
	
	protected virtual IEnumerator Instructions(){
		yield return null;
	}//end Instructions
	
	protected virtual IEnumerator GameRunning(){
		// Starts gameplay and waits until something changes the scene state.
		GameplayController_Base.Instance.StartGamePlay();
		while(CurrentState == SceneScript_Base.SceneStates.GameRunning){
			yield return null;
		}
	}//end GameRunning
	
	protected virtual IEnumerator GameEnd(){
		// Waits about one second, or less if the state changes sooner, before UpdateStates moves
		// on.
		float modeTimer = 1f;
		while( CurrentState == SceneScript_Base.SceneStates.GameEnd && modeTimer > 0){
			modeTimer -= Time.deltaTime;
			yield return null;				
		}//end wait for State to be Post Game
	}//end GameEnd
	
	protected virtual IEnumerator QuitGame(){
		yield return null;
	}//end QuitGame
	
	protected virtual IEnumerator GameSummary(){
		yield return null;
	}//end GameSummary	

	protected virtual void ReturnToMainMenu( ){
		// Invoked by name from the Menus dialogue's OK button.
		Application.LoadLevel(Settings.MainMenu);
	}
	protected virtual IEnumerator Menus(){
		// Player input is turned off before the closing dialogue appears.
		InputController.Instance.CurrentState = InputController.ControlStates.None;
		StopCoroutine("SpawnDefenderDelay");
		yield return null;
		AudioController.Stop("BreathingLoop");
		Analytics.PassCheckpoint("FinishedTutorial");
		MilestonesController.SetMileStoneInt("nStatus", 1, "TutorialFinished");
		int tutorialGamePlayed = MilestonesController.GetMilestoneStatus("TutorialGamePlayed");
		// First-timers are offered a real tutorial game; players who have already played it go
		// back to the main menu. The button targets are called by method name.
		if(tutorialGamePlayed == 0){
			PanelController.Instance.ShowCharacterPanel(UIMenuController_Characters2.DialogueType.Coach, "Nice Job!", "Run controls work for Receivers too.   Now try it in a real game", "hide", "PLAY", "LaunchTutorialGame", this.gameObject);
		}else{
			PanelController.Instance.ShowCharacterPanel(UIMenuController_Characters2.DialogueType.Coach, "Good Work!", "Come back anytime to practice.   Now back in there for a real game.", "hide", "OK", "ReturnToMainMenu", this.gameObject);
		}
		// Waits a quarter second before dismissing the instruction panel without animation.
		yield return new WaitForSeconds(0.25f);
		PanelController.Instance.DismissPanelNoAnimation("Panel-TutorialInstructions");
		// Stays in Menus until a button action or scene change sets another state.
		while(CurrentState == SceneScript_Base.SceneStates.Menus){
			yield return null;
		}
	}//end Menus
	
	protected override IEnumerator GameQuit(){
		// Only changes state; UpdateStates then starts QuitGame.
		CurrentState = SceneScript_Base.SceneStates.QuitGame;
		yield return null;
	}//end GameQuit
	
	protected override IEnumerator GameOver(){
		// The state is set before the base handling runs, so the loop moves to GameEnd afterwards.
		CurrentState = SceneScript_Base.SceneStates.GameEnd; 
		yield return base.GameOver();
	}//end GameOver
	
	public void ShowIntroObjects(){
		//no intro objects in tutorial
	}
	public void IntroLineUpPlayers(){
		//nothing here, the runner is the only "player" in this scene.
	}
}//end SceneScript_GT2Running
