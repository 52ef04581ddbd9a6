/*
 * Runs the tutorial scene as a coroutine state machine built on SceneScript_Base. UpdateStates
 * starts the coroutine named after CurrentState, and the Tutorial state starts the coroutine named
 * after CurrentTutorialState, so enum member names must match method names. Gameplay hooks such as
 * Passed, Catch, Incomplete, Dive, Snapped and QBScramble raise the shared _tutorialAttempts and
 * _tutorialSuccesses counters. Each stage coroutine polls those counters every frame and rewrites
 * the instruction label when one rises. TutorialAdvance ends the current stage loop, and each
 * stage then hands over to the next: BasicPass, BulletPass, ReceiverPass1, RunGame1, and finally
 * the Menus scene state.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using Team3;

/// <summary>
/// Uses state fields it does not declare here (_currentState, _prevState, _fsmRunning, _instance,
/// tutorialMode), so these come from SceneScript_Base.
/// </summary>
public class SceneScript_Tutorial : SceneScript_Base {
	#region Variables

	/// <summary>
	/// Stage loops poll this every frame and exit when it is true. Each stage sets it back to false
	/// on entry and on exit, so a press during one stage does not skip the next stage.
	/// </summary>
	private bool _advanceToNextState;
	/// <summary>
	/// Assigned in Start before StartFSM runs, because every stage coroutine and hook reads the
	/// label, buttons and swipe finger through it.
	/// </summary>
	private UITutorialInstructions _tutorialInstructions;
	
	#endregion
	
	#region MyVariables

	/// <summary>
	/// The Tutorial coroutine passes ToString() of this value to StartCoroutine, so renaming an
	/// enum member without renaming its coroutine breaks the stage.
	/// </summary>
	protected TutorialStates _currentTutorialState;

	// various counters to keep track of user progress
	private int _tutorialAttempts;
	/// <summary>
	/// Both counters are zeroed when a stage begins, and their meaning differs per stage. In
	/// ReceiverPass1, attempts counts misses on the current route. In RunGame1, successes starts at
	/// -2.
	/// </summary>
	private int _tutorialSuccesses;
	/// <summary>
	/// RunControls counts a success only when the reported event equals this value. RunGame1 sets
	/// it to BulletPass, and DelayTurboEvent switches it to Turbo.
	/// </summary>
	private Messenger.TutorialEvents _runTutorialEvent;

	/// <summary>
	/// Nothing in this file assigns it, so every use is null-checked. That lets RunGame1 and Down
	/// run when no defender exists.
	/// </summary>
	private FP_Controller_Base _defender;

	/// <summary>
	/// Declaration order matches the order in which the stage coroutines hand over to one another.
	/// </summary>
	public enum TutorialStates
	{
		BasicPass,
		BulletPass,
		ReceiverPass1,
		RunGame1,
	}
	
	#endregion

	#region Unity Functions
	
	void Awake() 
	{
		// Set in Awake so the flag is already true before this object's Start runs, including when
		// Instance creates the component with AddComponent.
		tutorialMode = true;
	}
	
	// Use this for initialization
	void Start ()
	{
		_advanceToNextState = false;
		// Setting Tutorial here means UpdateStates first starts the Tutorial coroutine, and Intro
		// is not entered from Start.
		CurrentState = SceneStates.Tutorial;
		_tutorialInstructions = GT_Helpers.FindInactiveObject("UI Root", "Panel-TutorialInstructions").GetComponent<UITutorialInstructions>();
		// StartFSM must come after the instructions lookup above, because its first state
		// coroutine uses _tutorialInstructions.
		Reset();
		StartFSM();

		// The menu bar, HUD and turbo panel stay hidden during the tutorial.
		// UpdateRunGame1SuccessMessage later shows the turbo panel again through BoostController.
		PanelController2.Instance.SetMenuBarVisible (false);
		PanelController2.Instance.SetHUDVisible (false, false);
		PanelController2.Instance.DisplayTurboPanel (false);
		
		// The checkpoint strings passed here and in each stage are the names the analytics service
		// records.
		Analytics.PassCheckpoint("TuotrialStart");
	}
	
	
	
	private void Reset()
	{
	}
	
	
	
	private void OnEnable()
	{
		// Subscribing on enable and removing the handler in OnDisable keeps one subscription per
		// enable cycle.
		base.OnEnable();
		Messenger.TutorialEvenOccurred += HandleTutorialEventOccurred;

		FP_ManageListeners listeners = SingletonMonoBehaviour<AudioController>.Instance.GetComponent<FP_ManageListeners>();
		listeners.ManageListeners();
	}
	
	
	
	private void OnDisable()
	{
		base.OnDisable();
		Messenger.TutorialEvenOccurred -= HandleTutorialEventOccurred;
	}
	
	#endregion 
	
	#region StateChanging
	
	/// <summary>
	/// Starting by string name means Unity can also stop this coroutine by the same name.
	/// </summary>
	protected virtual void StartFSM()
	{
//		Start the FSM
		StartCoroutine("UpdateStates");
	}

	/// <summary>
	/// Runs the coroutine named after the current scene state for as long as the FSM is running.
	/// </summary>
	/// <returns>The states.</returns>
	protected virtual IEnumerator UpdateStates()
	{
		// Each pass waits for the whole state coroutine to finish and then reads _currentState
		// again. A state coroutine that returns while the state is unchanged is started again. For
		// example, GameEnd restarts with a fresh one-second timer while the state stays GameEnd.
		_fsmRunning = true;
		while (_fsmRunning)
		{
			yield return StartCoroutine(_currentState.ToString());
		}
		yield return null;
	}
	
	#endregion


	/// <summary>
	/// Setting the advance flag ends the running stage loop. That stage moves on only if
	/// CurrentTutorialState still equals itself, so the RunGame1 set here wins, and the Tutorial
	/// loop starts RunGame1 next.
	/// </summary>
	public void ResetToDefaultTestingState()
	{
		TutorialAdvance();
		CurrentTutorialState = TutorialStates.RunGame1;
		Debug.Log("whaty the hell");
	}
	
	#region SceneFunctions

	protected virtual IEnumerator GameLoading() {
		yield return null;
	}
	
	/// <summary>
	/// The coach panel's button calls AdvanceToTutorial on this gameObject by name. The loop below
	/// ends when CurrentState leaves Intro, either through that call or through the advance flag.
	/// </summary>
	protected virtual IEnumerator Intro() {
		_advanceToNextState = false;
		GT_ActivityView.HideActivityView();
		PanelController.Instance.ShowCharacterPanel(UIMenuController_Characters2.DialogueType.Coach, "We all hate tutorials... ", "Just take the darn 30 seconds to patiently learn the game...You'll have fun.", "hide", "SHOW ME", "AdvanceToTutorial",gameObject);
		
		while (CurrentState == SceneStates.Intro)
		{
			if (_advanceToNextState) {
				CurrentState = SceneStates.Tutorial;
			}
			yield return null;
		}
		// Runs only after the state has changed, so the instruction panel appears once the intro
		// dialogue is finished.
		_tutorialInstructions.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Changes only the scene state. The Intro loop then exits, and UpdateStates starts the
	/// Tutorial coroutine.
	/// </summary>
	public void AdvanceToTutorial()
	{
		CurrentState = SceneStates.Tutorial;
	}

	public void TutorialAdvance()
	{
		// Only sets the flag. The stage coroutine that is polling it performs the actual
		// transition on its next frame.
		_advanceToNextState = true;
	}

	/// <summary>
	/// Called by name from the Menus coach panel's PLAY button.
	/// </summary>
	public void LaunchTutorialGame()
	{
		StartCoroutine("LaunchTutorialGame_CR");
	}

	public IEnumerator LaunchTutorialGame_CR()
	{
		GT_ActivityView.ShowBezelActivityViewWithLabel("Loading Tutorial Game");
		// The one-frame yield gives the loading label a frame to appear before LaunchTutorialGame
		// runs.
		yield return null;
		GameplayFileManagement.LaunchTutorialGame(); 
	}
		
	private void DisplayInstructions(bool isVisible, bool animate) {
	
		PanelController.Instance.ShowPanel("Panel-TutorialInstructions", false);
		

	}
	
	/// <summary>
	/// Entering this state always starts at RunGame1. Each stage coroutine sets the following stage
	/// before returning, and this loop starts that stage. The loop ends when RunGame1 switches the
	/// scene state to Menus.
	/// </summary>
	protected virtual IEnumerator Tutorial() {
		_advanceToNextState = false;		
		CurrentTutorialState = TutorialStates.RunGame1;
		while (CurrentState == SceneStates.Tutorial)
		{
			yield return StartCoroutine(CurrentTutorialState.ToString());
		}
	}
	
	protected virtual IEnumerator BasicPass() {
		Analytics.PassCheckpoint("BasicPassStart");


		GT_Helpers.FindInactiveObject("UI Root", "Panel-TutorialInstructions").SetActive(true);
		_tutorialInstructions.gameObject.SetActive(true);

		// The half-second wait happens after the panel is activated but before its contents are
		// set.
		yield return new WaitForSeconds(0.5f);
		_tutorialInstructions.SnapBallInstructions.SetActive(false);
		_tutorialInstructions.tutorialAdvanceButton.SetActive(false);
		
		string instructions = "Alright Rookie.   Passing is simple.  Tap the field Where you want to throw the ball.";

		// ToUpper runs before Replace, so any "*n" line-break marker has already become "*N",
		// which is the form the Replace looks for.
		instructions = instructions.ToUpper();
		instructions = instructions.Replace("*N", "\n");
		_tutorialInstructions.instructionsLabel.text = instructions;
		
		InputController.Instance.touchPassEnabled = true;
		
		// Zero receivers leaves only the QB. The QB is then placed 3 units behind the line of
		// scrimmage, and the camera is snapped to its pre-snap view.
		Team_Offense.Instance.NumReceivers = 0;
		Team_Offense.Instance.LoadTeam();
		Team_Offense.Instance.QB.transform.position = new Vector3(0, 0.1f, DownAndDistanceController.Instance.LineOfScrimmage - 3);
		GameplayCamera.GetComponent<SmoothBlend>().ForcePresnapStart();

		// Pass input, a running play and disabled scrambling together keep the QB in the pocket so
		// that every tap becomes a throw.
		InputController.Instance.CurrentState = InputController.ControlStates.Pass;
		GameplayController_Base.Instance.CurrentState = GameplayController_Base.GameplayStates.PlayRunning;
		InputController.Instance.qbScrambleEnabled = false;
		
		QBReadyToPass();
		
		// These hold the counter values last shown, so the message updates once per increase
		// rather than every frame. In this stage, Passed raises the attempt count for each throw.
		int lastSuccess = 0;
		int lastAttempt = 0;
		
		_tutorialAttempts = 0;
		_tutorialSuccesses = 0;
		_advanceToNextState = false;

		while (_advanceToNextState == false)
		{
			if (_tutorialAttempts > lastAttempt) {
				UpdateBasicPassMessage();
				lastAttempt = _tutorialAttempts;
			}
			
			if (_tutorialSuccesses > lastSuccess) {
				UpdateBasicPassMessage();
				lastSuccess = _tutorialSuccesses;
			}
			yield return null;
		}

		// The stage advances only if no other caller has already changed the stage, such as
		// ResetToDefaultTestingState setting RunGame1.
		_advanceToNextState = false;
		if (CurrentTutorialState == TutorialStates.BasicPass)
		{
			CurrentTutorialState = TutorialStates.BulletPass;
		}
	}

	/// <summary>
	/// The message is chosen by attempt count. Counts 1, 2, 3, 5, 7 and 10 replace the text and
	/// swap its color, and the advance button appears from the third throw. Any other count, such
	/// as 4, keeps the current label text, which is already uppercase.
	/// </summary>
	private void UpdateBasicPassMessage()
	{
		string message = this._tutorialInstructions.instructionsLabel.text;

		switch (_tutorialAttempts)
		{
				case 1:
					message = "[FFFFFF]The ball goes where you [88FF00]tap.";
					SwapInstructionColor();
					this._tutorialInstructions.tutorialAdvanceButton.SetActive(false);
					break;
				case 2:
					message = "Pretty Easy huh?  Give me one more.";
					SwapInstructionColor();
					this._tutorialInstructions.tutorialAdvanceButton.SetActive(false);
					break;
				case 3:
					message = "[FFFFFF]The ball arrives [88FF00]where you tap [FFFFFF]chest high.   Right on the numbers.";
					SwapInstructionColor();
					this._tutorialInstructions.tutorialAdvanceButton.SetActive(true);
					break;

				case 5:
					message = "OK, You're really getting the hang of it.";
					SwapInstructionColor();
					break;

				case 7:
					message = "Try a long pass.";
					SwapInstructionColor();
					break;

				case 10:
					message = "Great.   Click next to learn how to throw a bullet pass";
					SwapInstructionColor();
					break;

				default:
				break;


		}

		// The color tags such as [88FF00] use uppercase hex, so ToUpper leaves them intact.
		_tutorialInstructions.instructionsLabel.text = message.ToUpper();
	}


	/// <summary>
	/// Started by Incomplete for both pass stages. It runs alongside Incomplete's own waits.
	/// </summary>
	private IEnumerator ResetBasicPass(Football football)
	{
		yield return new WaitForSeconds(1);
		
		if (football != null) 
		{
			// The football returns through ObjectPoolController rather than Unity's Destroy, so it
			// goes back into the pool.
			ObjectPoolController.Destroy(football.gameObject);
		}
		
		QBReadyToPass();
		GameplayCamera.GetComponent<SmoothBlend>().ForcePresnapStart();




		yield return null;
		yield return new WaitForSeconds(0.5f);
		// Pass input is restored only after the extra frame and half second, once the new ball and
		// camera reset are in place.
		InputController.Instance.CurrentState = InputController.ControlStates.Pass;
	}



	private void QBReadyToPass()
	{
		// The cast throws InvalidCastException if the offense QB is not an FP_Controller_QB.
		FP_Controller_QB teamPlayer = (FP_Controller_QB)Team_Offense.Instance.QB;
		teamPlayer.SpawnFootballInHand();
		teamPlayer.CurrentState = FP_Controller_Base.PlayerStates.QBPass;
	}


	/// <summary>
	/// Same loop as BasicPass, but it reuses the QB already on the field instead of reloading the
	/// team. Successes come from the BulletPass(Football, ...) hook while this stage is active, and
	/// attempts come from Passed.
	/// </summary>
	protected virtual IEnumerator BulletPass() {

		Analytics.PassCheckpoint("BulletPassStart");

		yield return new WaitForSeconds(0.5f);
		DisplayInstructions(true, true);
		_tutorialInstructions.SnapBallInstructions.SetActive(false);
		_tutorialInstructions.tutorialAdvanceButton.SetActive(false);
		
		// After ToUpper, the "*n" marker becomes "*N", and the Replace below turns it into a
		// newline.
		string instructions = "Throw a Bullet Pass...[88FF00]Double-tap quickly[FFFFFF]...*nBring the heat! ";
		instructions = instructions.ToUpper();
		instructions = instructions.Replace("*N", "\n");
		_tutorialInstructions.instructionsLabel.text = instructions;
		
		Team_Offense.Instance.QB.transform.position = new Vector3(0, 0.1f, DownAndDistanceController.Instance.LineOfScrimmage - 3);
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
		
		while (!_advanceToNextState)
		{
			if (_tutorialAttempts > lastAttempt) {
				UpdateBulletPassMessage();
				lastAttempt = _tutorialAttempts;
			}

			if (_tutorialSuccesses > lastSuccess) {
				UpdateBulletPassMessage();
				lastSuccess = _tutorialSuccesses;
			}
			
			yield return null;
		}
		_advanceToNextState = false;
		if (CurrentTutorialState == TutorialStates.BulletPass)
		{
			CurrentTutorialState = TutorialStates.ReceiverPass1;
		}
	}

	/// <summary>
	/// The first switch gives hints on attempts 2, 4 and 6, but only while there is no success yet.
	/// The second switch runs afterwards and overrides the text by success count. For example, 2
	/// attempts with 1 success skips the hint and shows "That's it!". The advance button appears
	/// after the first success or after six misses.
	/// </summary>
	private void UpdateBulletPassMessage()
	{
		string message = this._tutorialInstructions.instructionsLabel.text;
		
		switch (_tutorialAttempts)
		{
			case 2:
				if (_tutorialSuccesses < 1) {
					SwapInstructionColor();
					message = "You need to tap quicker for a Bullet Pass.   Try again.";
				}
				break;
				
			case 4:
				if (_tutorialSuccesses < 1) {
					message = "Just a little faster for the Bullet Pass.";
					SwapInstructionColor();
				}
				break;
				
			case 6:
				if (_tutorialSuccesses < 1) {
					message = "Well I didn't think it was going to be that hard.   You can also increase your throwing power by training";
					this._tutorialInstructions.tutorialAdvanceButton.SetActive(true);
					SwapInstructionColor();
				}
				break;
			
			default:
  				break;
		}
		
		switch (_tutorialSuccesses)
		{
			case 1:
  				message = "That's it!   Feels good huh?";
				SwapInstructionColor();
				this._tutorialInstructions.tutorialAdvanceButton.SetActive(true);
  				break;
  			
  			case 3:
				message = "You can also increase your throwing power by training";
				SwapInstructionColor(); 
  				break;
			
			default:
  				break;
		}

		_tutorialInstructions.instructionsLabel.text = message.ToUpper();
	}


	/// <summary>
	/// The QB is destroyed and the team is reloaded with one receiver, so LoadTeam is relied on to
	/// rebuild the QB along with the X receiver that ResetReceiver1 positions.
	/// </summary>
	protected virtual IEnumerator ReceiverPass1() {

		Analytics.PassCheckpoint("Receiver1PassStart");

		yield return new WaitForSeconds(0.5f);
		this.DisplayInstructions(true, true);
		_tutorialInstructions.SnapBallInstructions.SetActive(false);
		_tutorialInstructions.tutorialAdvanceButton.SetActive(false);
		
		string instructions = "OK. Let's get a receiver out there.   Pay attention to the route line. "; 
		instructions = instructions.ToUpper();
		instructions = instructions.Replace("*N", "\n");
		_tutorialInstructions.instructionsLabel.text = instructions;
		
		if (Team_Offense.Instance.QB != null)
		{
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
		
		// Places both players and assigns the first route, chosen by the success count that was
		// just zeroed.
		ResetReceiver1 (null);

		_advanceToNextState = false;
		while (_advanceToNextState == false)
		{
			// Success takes priority. lastAttempt is not updated in that branch, so an attempt
			// increase from the same frame is still shown on a later frame.
			if (_tutorialSuccesses > lastSuccess) {
				UpdateReceiver1SuccessMessage();
				lastSuccess = _tutorialSuccesses;
			}
			else if (_tutorialAttempts > lastAttempt) {
				UpdateReceiver1AttemptMessage();
				lastAttempt = _tutorialAttempts;
			}
			yield return null;
		}
		
		_advanceToNextState = false;

		// Hides the route line before moving on. RunGame1 also destroys any remaining RageSpline
		// objects.
		Team_Offense.Instance.X_Receiver.GetComponent<FP_Routes>().HideRoute();

		if (CurrentTutorialState == TutorialStates.ReceiverPass1)
		{
			CurrentTutorialState = TutorialStates.RunGame1;
		}
	}

	/// <summary>
	/// Called at stage start and after every catch or incomplete pass. It reports PreSnapStart,
	/// pools the old ball, and puts the receiver 5 units to the left and half a unit behind the
	/// line of scrimmage. The route is picked from the current success count.
	/// </summary>
	private void ResetReceiver1(Football football)
	{
		Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PreSnapStart);
		
		if (football != null) 
		{
			ObjectPoolController.Destroy(football.gameObject);
		}
		GameplayCamera.GetComponent<SmoothBlend>().ForcePresnapStart();
		
		if (Team_Offense.Instance.QB != null)
		{
			Team_Offense.Instance.QB.transform.position = new Vector3(0, 0.1f, DownAndDistanceController.Instance.LineOfScrimmage - 3);
		}

		if (Team_Offense.Instance.X_Receiver != null) 
		{
			Team_Offense.Instance.X_Receiver.IsTutorialPlayer = true;
			Team_Offense.Instance.X_Receiver.transform.position = new Vector3(-5, 0.1f, DownAndDistanceController.Instance.LineOfScrimmage - 0.5f) ;
			SetReceiver1Route();
			
			_tutorialInstructions.SnapBallInstructions.SetActive(true);
			DimPanel(false);
		}
	}


	/// <summary>
	/// The route id follows successes: 0 gives -2, 1 gives 1, 2 gives 6, 3 gives 8 and 4 gives 5.
	/// Five or more picks a random route and shows the advance button, so the player can leave at
	/// any time after the fifth success.
	/// </summary>
	private void SetReceiver1Route() 
	{
		int routeSelection =-2;

		switch (_tutorialSuccesses)
		{
	        case 0:
	          	routeSelection =-2; // Pitch
	        	break;

	        case 1:
	            routeSelection = 1;   // curl
	            break;

	        case 2:
	            routeSelection =  6;   // Post
	            break;

	        case 3:
	            routeSelection =   8;   // Corner
	            break;

	        case 4:
	            routeSelection =   5;   // Fly
	            break;

	        case 5:
	            routeSelection = RandomRoute();
				this._tutorialInstructions.tutorialAdvanceButton.SetActive(true);
	            break;
	        
	        default:
	            routeSelection = RandomRoute();
				this._tutorialInstructions.tutorialAdvanceButton.SetActive(true);
	            break;
	    }

		Team_Offense.Instance.X_Receiver.GetComponent<FP_Routes>().SetRoute(routeSelection, true);
	}

	private int RandomRoute()
	{

		int[] routes = {-4, -2, -1, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10,  11, 12, 14, 15, 16, 17, 18, 20};
		// The integer overload of Range excludes its maximum, so the index runs from 0 to 21 and
		// covers all 22 route ids.
		int rand = UnityEngine.Random.Range(0,routes.Length);
		return routes[rand];

	}
	
	
	/// <summary>
	/// Catch resets attempts to zero after each success below 4, so here attempts counts misses on
	/// the current route. The text is picked by the pair (successes, attempts); for example, 2
	/// successes with 1 miss shows the patience hint.
	/// </summary>
	private void UpdateReceiver1AttemptMessage()
	{

		string instructions = this._tutorialInstructions.instructionsLabel.text;
		
		if (_tutorialSuccesses == 0)
		{
			switch (_tutorialAttempts)
			{
				case 1:
					instructions = "Lead the receiver. ";
					SwapInstructionColor();
					break;
				case 2:
					instructions = "Wait for him to make his cut.";
					SwapInstructionColor();
					break;
				
				default:
					break;
			}
		}

		if (_tutorialSuccesses == 1)
		{
			switch (_tutorialAttempts)
			{
				case 1:
					instructions = "Wait for him to make his cut.";
					SwapInstructionColor();
					break;
				case 2:
					instructions = "Throw the ball to where he's going to be.";
					SwapInstructionColor();
					break;
				default:
					break;
			}
		}

		if (_tutorialSuccesses == 2)
		{
			switch (_tutorialAttempts)
			{
				case 1:
					instructions = "Have some patience while until he makes a cut";
					SwapInstructionColor();
					break;
				
				case 2:
					instructions = "Timing is essential.";
					SwapInstructionColor();
					break;
				
				default:
					break;
			}
		}
		
		if (_tutorialSuccesses == 3)
		{
			switch (_tutorialAttempts)
			{
				case 1:
					instructions = "Keep trying";
					SwapInstructionColor(); 
					break;
				
				case 2:
					instructions = "Give him some air to catch up to the ball.";
					SwapInstructionColor();
					break;
				
				default:
					break;
			}
		}

		if (_tutorialSuccesses == 4)
		{
			switch (_tutorialAttempts)
			{
				case 1:
					instructions = "Throw Deep.  Then swipe in any direction.";
					SwapInstructionColor();
					break;
					
				case 2:
					instructions = "Give him some air to catch up to the ball...   Then swipe";
					SwapInstructionColor();
					break;
				case 3:
					instructions = "Keep trying.  You'll get it.";
					SwapInstructionColor();
					this._tutorialInstructions.tutorialAdvanceButton.SetActive(true);
					break;

        		case 4:

					// A fourth miss on the diving step raises successes to 5 without changing the
					// text. On the next frame, the stage loop sees the rise and shows the fifth
					// success message, and the next reset assigns random routes.
					_tutorialSuccesses++;
					break;
				
				default:
					break;
			}
		}
		
		_tutorialInstructions.instructionsLabel.text = instructions.ToUpper();
	}

	/// <summary>
	/// Successes 1 to 5 each get their own message. Success 4 asks for a diving catch, which
	/// matches Passed showing the swipe finger when successes equal 4.
	/// </summary>
	private void UpdateReceiver1SuccessMessage()
	{
		string instructions = this._tutorialInstructions.instructionsLabel.text;



		switch (_tutorialSuccesses)
		{
			case 1:
				SwapInstructionColor();
				instructions = "[FFFFFF]Nice Pass.   The 'Out' route can be tricky.   *n[88FF00]Throw to where he's going to be."; 
				break;
				
			case 2:
				SwapInstructionColor();
				instructions = "[FFFFFF]Nice job.   Put the ball [88FF00]in front [FFFFFF]of your receivers. [88FF00]Let them catch up to it.";
				break;

			case 3:
				SwapInstructionColor();
				instructions = "Great.   Throw deep.  Let him catch up to the ball. "; 
				break;

			case 4:
				SwapInstructionColor();
				instructions = "Make a diving catch!   *nSwipe the screen while the ball is in the air"; 
				break;

			
			case 5:
				SwapInstructionColor();
				instructions = "Nice work.   I'll keep giving you random routes.   Just press next when you're ready";
				this._tutorialInstructions.tutorialAdvanceButton.SetActive(true);
				break;
			
			default:
				break;
		}

		DimPanel(false);

		instructions = instructions.ToUpper();
		// Same order as in the other stages: uppercase first, then the "*N" markers become
		// newlines.
		instructions = instructions.Replace("*N", "\n");
		_tutorialInstructions.instructionsLabel.text = instructions.ToUpper();
	}

	private void PlaySwipeAnim(string animName) 
	{
		// Plays a clip by name on the legacy Animation component of the swipe finger.
		this._tutorialInstructions.swipeFinger.GetComponent<Animation>().Play(animName);
	}



	protected virtual IEnumerator RunGame1() {
		
		// remove routes from last sequence.
		UnityEngine.Object[] routes = FindObjectsOfType(typeof (RageSpline));
		
		// Removes every RageSpline in the scene, which includes route lines left over from the
		// receiver stage.
		foreach (RageSpline rs in routes) 
		{
			if (rs.gameObject != null)
			{
				GameObject.Destroy(rs.gameObject);
			}
		}
		
		// The finished milestone is recorded when this stage starts, not when it ends. Menus sets
		// it again.
		MilestonesController.SetMileStoneInt("nStatus", 1, "TutorialFinished");
		
		Analytics.PassCheckpoint("RunGameStart");
		
		yield return new WaitForSeconds(0.5f);
		this.DisplayInstructions(true, true);
		_tutorialInstructions.SnapBallInstructions.SetActive(false);
		_tutorialInstructions.tutorialAdvanceButton.SetActive(false);
		
		string instructions = "Let me show you the Run Controls.";
		
		_tutorialInstructions.instructionsLabel.text = instructions.ToUpper();
		
		// ClearTeam runs only when a QB exists. The team is then reloaded with no receivers, so
		// only the QB runs.
		if (Team_Offense.Instance.QB != null)
		{
			Team_Offense.Instance.ClearTeam();
		}
		
		Team_Offense.Instance.NumReceivers = 0;
		Team_Offense.Instance.LoadTeam();
		
		yield return new WaitForSeconds(0.5f);

		InputController.Instance.qbScrambleEnabled = true;
		InputController.Instance.touchPassEnabled = false;
		
		// Successes start at -2, so the snap and the first scramble bring it up to 0. Each further
		// rise, including those from matching RunControls events, calls
		// UpdateRunGame1SuccessMessage.
		int lastSuccess = -2;
		int lastAttempt = 0;
		_tutorialAttempts = 0;
		_tutorialSuccesses = -2;
		_runTutorialEvent = Messenger.TutorialEvents.BulletPass;
		
		ResetRunGame1 (null);
		
		_advanceToNextState = false;
		while (_advanceToNextState == false)
		{
			// Checks the bounds before reading the counters each frame, so the runner is moved
			// back before the next check.
			MonitorRunGame();
			if (_tutorialSuccesses > lastSuccess) {
				UpdateRunGame1SuccessMessage();
				lastSuccess = _tutorialSuccesses;
			}
			else if (_tutorialAttempts > lastAttempt) {
				lastAttempt = _tutorialAttempts;

			}
			yield return null;
		}
		
		_advanceToNextState = false;

		// Switching to Menus ends the Tutorial loop once this coroutine returns. The clean-up
		// below still runs first, one frame apart.
		if (CurrentTutorialState == TutorialStates.RunGame1)
		{
			CurrentState = SceneStates.Menus;
		}
		
		StopCoroutine("SpawnDefenderDelay");

		yield return null;
		if (_defender != null) 
		{
			_defender.StopAllCoroutines();
			Destroy(_defender.gameObject);
		}

		yield return null;
		Team_Offense.Instance.ClearTeam();

	}
	

	/// <summary>
	/// Waits 2.5 seconds, then dims the panel and calls SpawnDefender.
	/// </summary>
	private IEnumerator SpawnDefenderDelay()
	{
		
		// Give the player some time to setup to make blocks
		yield return new WaitForSeconds(2.5f);
		
		DimPanel(true);
		
		SpawnDefender();
	}
	
	
	
	private void SpawnDefender()
	{
		
		Debug.LogError("We are not spawning a defender right now!!!");
		
	}
	
	/// <summary>
	/// Does nothing without a defender. The integer Range gives an x value from -15 to 14, and the
	/// defender starts 25 units upfield of the QB.
	/// </summary>
	private void SetDefenderInitialPosition()
	{


		if (_defender == null)
		{
			return;
		}

		//  choose initial Position
		_defender.transform.position = new Vector3(UnityEngine.Random.Range(-15, 15), 0, Team_Offense.Instance.QB.transform.position.z + 25);
		_defender.CurrentState = FP_Controller_Base.PlayerStates.ChaseBallCarrier;
		

	}
	
	private void UpdateRunGame1SuccessMessage()
	{
		// Runs on every success increase in RunGame1.
		BoostController.Instance.DisplayTurboPanel(true);
	}
	
	
	
	private IEnumerator DelayTurboEvent()
	{
		yield return new WaitForSeconds(1.0f);
		// After one second, only Turbo events count as run successes in RunControls.
		_runTutorialEvent = Messenger.TutorialEvents.Turbo;
	}
	
	
	private void MonitorRunGame()
	{
		// The position is read once, so the two checks below both use the position from before any
		// reset. A runner at (18, 0, 50) therefore triggers both resets in the same frame.
		Vector3 runnerPos = Team_Offense.Instance.QB.transform.position;
		
		// If  you reach the end zone, reset position
		if (runnerPos.z > 45)  
		{
			// The speed trail is turned off before the teleport, so the trail does not draw a
			// streak across the field.
			Team_Offense.Instance.QB.transform.FindChild("SpeedParticles").GetComponent<TrailRenderer>().enabled = false;
			ResetRunnerPos(Team_Offense.Instance.QB);
			// SpawnDefender is called only after more than seven run successes.
			if (_tutorialSuccesses > 7) {

				SpawnDefender();

			}
		}
		
		// If you reach the sideline, reset position
		if (runnerPos.x > 17.5f || runnerPos.x < -17.5f)  
		{
			Team_Offense.Instance.QB.transform.FindChild("SpeedParticles").GetComponent<TrailRenderer>().enabled = false;
			ResetRunnerPos(Team_Offense.Instance.QB);
			if (_tutorialSuccesses > 7) {

				SpawnDefender();

			}
		}
	}
	
	
	
	private void ResetRunnerPos(FP_Controller_Base runner)
	{
		runner.transform.position = new Vector3(0, 0, -49);
	}

	/// <summary>
	/// Same reset as ResetReceiver1 without the receiver. It does not check the QB for null, so a
	/// QB must exist when this runs.
	/// </summary>
	private void ResetRunGame1(Football football)
	{
		Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PreSnapStart);
		
		if (football != null) 
		{
			ObjectPoolController.Destroy(football.gameObject);
		}
		GameplayCamera.GetComponent<SmoothBlend>().ForcePresnapStart();
	
		Team_Offense.Instance.QB.transform.position = new Vector3(0, 0.1f, DownAndDistanceController.Instance.LineOfScrimmage - 3);
		_tutorialInstructions.SnapBallInstructions.SetActive(true);
		DimPanel(false);

	}
	
	
	
	/// <summary>
	/// In the two pass stages, the ball reset runs in parallel. After 0.4 seconds, the receiver
	/// stage counts a miss, ends the play and waits 0.8 seconds. It resets only if the stage has
	/// not changed during that wait.
	/// </summary>
	protected override IEnumerator Incomplete(Football football) {
		
		_tutorialInstructions.swipeFinger.gameObject.SetActive(false);

		if ((CurrentTutorialState == TutorialStates.BasicPass) || CurrentTutorialState == TutorialStates.BulletPass)
		{
			StartCoroutine(ResetBasicPass(football));
		}
			
		yield return new WaitForSeconds(0.4f);
		
		if (CurrentTutorialState == TutorialStates.ReceiverPass1) 
		{
			_tutorialAttempts++;
			Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PlayEnd);
			
			yield return new WaitForSeconds(0.8f);
			if (CurrentTutorialState == TutorialStates.ReceiverPass1)
			{
				ResetReceiver1(football);
			}
		}
		yield return null;
	}
	
	protected override IEnumerator RunControls (Messenger.TutorialEvents tutorialRunEvent, FP_Controller_Base player){
		
		// Only the event currently set in _runTutorialEvent counts as a success.
		if (tutorialRunEvent == _runTutorialEvent)
		{
			_tutorialSuccesses++;
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Catches by anyone not tagged OffensivePlayer are ignored. In the receiver stage, successes
	/// below 4 count a success and zero the misses. At 4, a plain catch counts only as an attempt,
	/// because that step requires a dive, which Dive counts.
	/// </summary>
	protected override IEnumerator Catch (FP_Controller_Base ballCarrier) {
		
		if (!ballCarrier.tag.Equals("OffensivePlayer"))
		{
			yield break;
		}
		
		if (CurrentTutorialState == TutorialStates.ReceiverPass1) 
		{
			_tutorialInstructions.swipeFinger.gameObject.SetActive(false);
			if (_tutorialSuccesses < 4) {
				_tutorialSuccesses++;
				_tutorialAttempts = 0;
			}
			else if (_tutorialSuccesses == 4)
			{
				_tutorialAttempts++;
			}
			// WaitForSeconds(0) still waits until at least the next frame before the play is
			// ended.
			yield return new WaitForSeconds(0);		
			
			Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PlayEnd);
			
			yield return new WaitForSeconds(1.3f);
			ResetReceiver1 (null);

		}
		yield return null;
	}
	
	/// <summary>
	/// In RunGame1, the defender is idled, and after 2 seconds the QB is marked tackled and stopped
	/// every frame until the avatar is standing. Control returns to running only if the scene is
	/// still in the Tutorial state, so a switch to Menus during the wait skips that step.
	/// </summary>
	protected override IEnumerator Down(FP_Controller_Base ballCarrier)
	{
		if (CurrentTutorialState == TutorialStates.RunGame1)
		{
			if (_defender != null) 
			{
				_defender.CurrentState = FP_Controller_Base.PlayerStates.Idle;
			}
			
			yield return new WaitForSeconds(2.0f);
			
			Team_Offense.Instance.QB.Motor.MyArrivalType = FP_Motor.ArrivalType.Tackled;
			
			// wait till the qb stops
			while (Team_Offense.Instance.QB.Avatar.isStanding == false)
			{
				Team_Offense.Instance.QB.Motor.StopMotion();
				yield return null;
			}
			
			if (CurrentState == SceneStates.Tutorial)
			{
				SpawnDefender();
				Team_Offense.Instance.QB.CurrentState = FP_Controller_Base.PlayerStates.RunToEndzone;
				InputController.Instance.CurrentState = InputController.ControlStates.Runner;
				SpawnDefender();
				yield return new WaitForSeconds(1.0f);
			}
			
		}

		else if (CurrentTutorialState == TutorialStates.ReceiverPass1) 
		{
			_tutorialInstructions.swipeFinger.gameObject.SetActive(false);
		}
		

		yield return null;
		
	}
	
	
	protected override IEnumerator Dive (Football football, FP_Controller_Base player){
		
		if (CurrentTutorialState == TutorialStates.ReceiverPass1) 
		{
			// A dive moves success 4 to 5 and zeroes attempts, which completes the diving-catch
			// step.
			if (_tutorialSuccesses == 4) {
				_tutorialSuccesses++;
				_tutorialAttempts = 0;
			}
		}
		_tutorialInstructions.swipeFinger.gameObject.SetActive(false);
		yield return null;
		
	}
	
	protected override IEnumerator Passed(Football football) {
		
		// Each throw counts as an attempt in the two pass stages. In the receiver stage at 4
		// successes, the throw shows the swipe hint instead.
		if ((CurrentTutorialState == TutorialStates.BasicPass) || (CurrentTutorialState == TutorialStates.BulletPass))
		{
			_tutorialAttempts++;
		}
		
		else if (CurrentTutorialState == TutorialStates.ReceiverPass1) 
		{
			if (_tutorialSuccesses == 4)
			{
				_tutorialInstructions.swipeFinger.gameObject.SetActive(true);
				PlaySwipeAnim("SwipeJump");
			}
		}
		
		// Yielding the base IEnumerator runs the base Passed as a nested coroutine after the
		// tutorial bookkeeping above.
		yield return base.Passed(football); 
	}
	
	/// <summary>
	/// Counts a success only during the BulletPass stage. Bullet passes thrown in other stages are
	/// ignored.
	/// </summary>
	protected override IEnumerator BulletPass(Football football, FP_Controller_Base player){
		if (CurrentTutorialState == TutorialStates.BulletPass)
		{
			_tutorialSuccesses++;
		}
		yield return null; 
	}
	
	protected override IEnumerator Snapped(Football football) {
		// In the run stage, the snap counts as a success. In the other stages, the panel is dimmed
		// during the play and brought back to full alpha by the reset methods.
		if (CurrentTutorialState == TutorialStates.RunGame1)
		{
			_tutorialSuccesses++;
		}
		else
		{
			DimPanel(true);
		}
		
		if (_tutorialInstructions.SnapBallInstructions.activeSelf == true) {
			_tutorialInstructions.SnapBallInstructions.SetActive(false);
		}

		yield return null; 
	}
	
	protected override IEnumerator QBScramble(FP_Controller_Base ballCarrier) {
		if (CurrentTutorialState == TutorialStates.RunGame1)
		{
			_tutorialSuccesses++;
		}
		
		yield return null;
	}
	
	
	/// <summary>
	/// Also brings the panel back to full alpha. A label with red below 1 becomes white, and a
	/// label with full red becomes GTMenuGreen, so each call flips between the two colors.
	/// </summary>
	private void SwapInstructionColor()
	{
		DimPanel(false);
		
		if (_tutorialInstructions.instructionsLabel.color.r < 1f)
		{
			_tutorialInstructions.instructionsLabel.color = Color.white;
		}
		else
		{
			_tutorialInstructions.instructionsLabel.color = GT_Colors.GTMenuGreen;
		}
	}	
	
	/// <summary>
	/// Sets the alpha of the UIPanelAlpha on the label's parent: 0.4 when dimmed and 1 otherwise.
	/// </summary>
	private void DimPanel(bool shouldDim)
	{
		if (shouldDim)
		{
			_tutorialInstructions.instructionsLabel.transform.parent.GetComponent<UIPanelAlpha>().alpha = 0.4f;
		}
		else
		{
			_tutorialInstructions.instructionsLabel.transform.parent.GetComponent<UIPanelAlpha>().alpha = 1f;
		}
	}
	

	
	protected override void LoadTeams()
	{
		// Only the offense is loaded. The defense check has no effect.
		Team_Offense.Instance.LoadTeam();
		if (Team_Defense.Instance.enabled)
		{
		}
	}
	
	protected virtual IEnumerator Instructions() {
		yield return null;
	}
	
	protected virtual IEnumerator GameRunning() {
		
		GameplayController_Base.Instance.StartGamePlay();
		
		while (CurrentState == SceneStates.GameRunning) {
			yield return null;
		}
	}
	
	protected virtual IEnumerator GameEnd() {
		float modeTimer = 1.0f;
		
		// Ends after about one second of frame time or as soon as the state changes, whichever
		// comes first.
		while (CurrentState == SceneStates.GameEnd && modeTimer > 0) {
			modeTimer -= Time.deltaTime;
			yield return null;
		}
	}
	
	protected virtual IEnumerator QuitGame() {
		yield return null;
	}
	
	protected virtual IEnumerator GameSummary() {
		yield return null;
	}
	
	protected virtual void ReturnToMainMenu() {
		
		// Called by name from the Menus panel's OK button, and loads the scene named in
		// Settings.MainMenu.
		Application.LoadLevel( Settings.MainMenu );
	}
	
	protected virtual IEnumerator Menus() {
		// Input is switched off and a pending defender spawn is stopped before the closing
		// dialogue appears.
		InputController.Instance.CurrentState = InputController.ControlStates.None;
		
		StopCoroutine("SpawnDefenderDelay");
		
		yield return null;
		
		// Play the post tutorial message
		AudioController.Stop("BreathingLoop");
		
		Analytics.PassCheckpoint("FinishedTutorial");
		
		MilestonesController.SetMileStoneInt("nStatus", 1, "TutorialFinished");
		GT_Achievements.ReportAchievement("gt_ac_trainingcamp");


		// A status of 0 offers the tutorial game through LaunchTutorialGame. Any other value
		// offers a return to the main menu.
		int tutorialGamePlayed = MilestonesController.GetMilestoneStatus ("TutorialGamePlayed");
		
		if (tutorialGamePlayed == 0) {
			PanelController.Instance.ShowCharacterPanel(UIMenuController_Characters2.DialogueType.Coach, "Nice Job!", "Run controls work for Receivers too.   Now try it in a real game", "hide", "PLAY", "LaunchTutorialGame",gameObject);
		} else {
			PanelController.Instance.ShowCharacterPanel(UIMenuController_Characters2.DialogueType.Coach, "Good Work!", "Come back anytime to practice.   Now back in there for a real game.", "hide", "OK", "ReturnToMainMenu",gameObject);
		}
		
		yield return new WaitForSeconds(0.25f);
		// The short wait lets the coach panel open before the instruction panel is dismissed
		// without animation.
		PanelController.Instance.DismissPanelNoAnimation ("Panel-TutorialInstructions");
		
		// Holds in Menus until a button handler changes the state or loads another scene.
		while (CurrentState == SceneStates.Menus)
		{
			yield return null;
		}
	}
	
	protected override IEnumerator GameQuit() {
		// Only changes the state. UpdateStates then starts the QuitGame coroutine once the current
		// state coroutine has finished.
		CurrentState = SceneStates.QuitGame;
		yield return null;
	}
	
	protected override IEnumerator GameOver()
	{
		CurrentState = SceneStates.GameEnd;
		
		yield return base.GameOver(); 
	}

	public void ShowIntroObjects()
	{
	}

	public void IntroLineUpPlayers()
	{
	}
	
		



#endregion
	
	
	#region Properties

	// FSM States
	public SceneStates CurrentState
	{
		get { 
			return _currentState; 
		}
		// Every assignment overwrites _prevState, even with the same value. For example, setting
		// Tutorial twice leaves _prevState as Tutorial.
		set { 
			_prevState = _currentState;
			_currentState = value; 
		}
	}
	
	public TutorialStates CurrentTutorialState {
		get {
			return _currentTutorialState;
		}
		set { 
			_currentTutorialState = value; 
		}
	}
	
	/// <summary>
	/// Hides the base Instance. Unity's null check also treats a destroyed component as missing.
	/// The first scene object found is reused, and otherwise a new GameObject is created with this
	/// component. The final cast throws if _instance holds a different subclass.
	/// </summary>
	public static new SceneScript_Tutorial Instance{
				get
				{
						if(!_instance)
						{
								// check if an instance is already available in the scene graph
								SceneScript_Tutorial[] instances = FindObjectsOfType(typeof(SceneScript_Tutorial)) as SceneScript_Tutorial[];
								if( instances.Length > 0)
										_instance=instances[0];
						}
		
						// nope create one
						if(_instance==null)
						{
								GameObject go = new GameObject();
								_instance=go.AddComponent<SceneScript_Tutorial>();
							go.name="__SceneScriptController";
						}
		
						return (SceneScript_Tutorial)_instance;
				}
				}
	
	#endregion

}
