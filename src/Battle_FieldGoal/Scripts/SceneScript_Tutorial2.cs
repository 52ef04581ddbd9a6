/*
 * Runs a football tutorial scene as two nested coroutine state machines. UpdateStates keeps
 * starting the coroutine named after the current SceneStates value, and the Tutorial state in turn
 * starts the coroutine named after the current TutorialStates value. Each lesson loads the team,
 * sets up the instruction panel and waits for the try button. It then polls _tutorialAttempts and
 * _tutorialSuccesses every frame and refreshes the text and finger hints whenever they grow. Those
 * counters are raised by the overridden gameplay callbacks (Passed, Catch, Incomplete, Snapped,
 * HotRoute and others), which also schedule the ball and player resets. Public button handlers end
 * a lesson by setting _advanceToNextState or changing the tutorial state; the lesson then moves on
 * or cleans up. An encrypted "TutorialCompleted" preference decides whether the intro dialog or
 * the lesson menu comes first.
 */
using System.Collections;

using PathologicalGames;

using UnityEngine;


/// <summary>
/// Scene controller for the tutorial. Instance (at the bottom) finds an existing component in the
/// scene, or creates one on a new GameObject.
/// </summary>
public class SceneScript_Tutorial2 : SceneScript_Base
{
	// TUTORIAL-SPECIFIC VARIABLES
	private bool _advanceToNextState;
	/// <summary>
	/// Component of the "TutorialInstructions" panel, looked up in StartOrEnable. All instruction
	/// text, finger hints, arrows and the advance button are driven through it.
	/// </summary>
	private TutorialInstructions _tutorialInstructions;
	/// <summary>
	/// Tutorial sub-state. Tutorial() starts a coroutine with exactly this enum value's name, and
	/// each lesson loop exits as soon as this changes.
	/// </summary>
	protected TutorialStates _currentTutorialState;
	/// <summary>
	/// Starting lesson used when testStateOverride is set. ResetFromButton also jumps to it.
	/// </summary>
	public TutorialStates tutorialTestingState;
	/// <summary>
	/// When true, Tutorial() skips the preference check and starts at tutorialTestingState.
	/// </summary>
	public bool testStateOverride = false;
	/// <summary>
	/// Misses and throws counted by the gameplay callbacks during the current lesson. Each lesson
	/// resets this to 0 after the try button is pressed, and CleanUpAll sets it to -99.
	/// </summary>
	private int _tutorialAttempts;
	/// <summary>
	/// Progress counter for the current lesson, raised by the callbacks. Most lessons start it at
	/// 0, but RunGame1 starts it at -2 so that the snap and the scramble become its first two
	/// steps.
	/// </summary>
	private int _tutorialSuccesses;
	/// <summary>
	/// Last success count already shown by BasicPass and BulletPass. The later lessons keep this
	/// value in locals instead.
	/// </summary>
	private int _lastSuccess;
	/// <summary>
	/// Last attempt count already shown by BasicPass and BulletPass. It is compared with
	/// _tutorialAttempts each frame to detect a new throw.
	/// </summary>
	private int _lastAttempt;
	/// <summary>
	/// Run-control step currently being taught. RunControls and Joystick only count input that
	/// matches it.
	/// </summary>
	private Messenger.TutorialEvents _runTutorialEvent;
	/// <summary>
	/// Optional defender for the run lesson. SetDefenderInitialPosition and Down touch it only when
	/// it is non-null.
	/// </summary>
	private FP_Controller_Base _defender;
	/// <summary>
	/// Handshake flag. WaitForTryButton and the Delay coroutines set it and spin while it stays
	/// true; TryButtonPressed, MenuFromButton and CleanUpAll clear it.
	/// </summary>
	private bool _waitForTry;
	// Instructions Info
	private int _routeFingerID = -1;
	/// <summary>
	/// Delay for the queued route finger, used when EngageRouteFinger fires at the snap.
	/// </summary>
	private float _routeFingerDelay;
	/// <summary>
	/// Finger hint queued by SetSwipeFinger and shown by EngageSwipeFinger when the ball is thrown.
	/// -1 means none is pending.
	/// </summary>
	private int _swipeFingerID = -1;
	/// <summary>
	/// Delay for the queued swipe finger.
	/// </summary>
	private float _swipeFingerDelay;
	/// <summary>
	/// Set once the first setup has run, so that later OnEnable calls redo the setup but the first
	/// enable leaves it to Start.
	/// </summary>
	private bool _started;
	/// <summary>
	/// Makes BasicPass's loop refresh through UpdateBulletPassMessage instead of
	/// UpdateBasicPassMessage. BasicPass sets it to false before its loop.
	/// </summary>
	private bool _bulletPassCheckMode;
	//===============================*
	//                                *
	// STATE MANAGEMENT               *
	//                                *
	//===============================*	
	#region STATE MANAGEMENT
	public enum TutorialStates
	{
		/// <summary>
		/// Each value must match a coroutine method of the same name, because Tutorial() starts it
		/// by string through ToString().
		/// </summary>
		TutorialMenu,
		BasicPass,
		BulletPass,
		ReceiverPass1,
		RunGame1,
		HotRoutes,
		EndTutorial
	}
	
	/// <summary>
	/// Writing this copies the old value into _prevState before replacing it. The scene FSM picks
	/// up the change when the running state coroutine returns.
	/// </summary>
	public SceneStates CurrentState
	{
		get { return _currentState; }
		set
		{
			_prevState = _currentState;
			_currentState = value;
		}
	}
	
	/// <summary>
	/// Setting this does not stop the running lesson coroutine. The lesson notices the change in
	/// its loop test on the next frame and exits through its cleanup branch.
	/// </summary>
	public TutorialStates CurrentTutorialState
	{
		get { return _currentTutorialState; }
		set
		{
			_currentTutorialState = value;
		}
	}

	#endregion

	//===============================*
	//                                *
	// AWAKE and START                *
	//                                *
	//===============================*		
	#region AWAKE and START

    private void Awake()
    {
		// Force tutorialMode;
		tutorialMode = true;
    }

	/// <summary>
	/// The first activation goes through Start rather than OnEnable, because _started is still
	/// false when OnEnable first runs.
	/// </summary>
	private void Start ()
	{
		StartOrEnable();
	}

	/// <summary>
	/// On later re-enables, the whole setup runs again, including a new FSM coroutine and a new
	/// event subscription.
	/// </summary>
	private void OnEnable()
	{
		// Called when main game control script is enabled and started first time...
		base.OnEnable();
		
		if (_started) StartOrEnable();
	}

	/// <summary>
	/// Removes the handler that StartOrEnable adds, so re-enabling does not leave two
	/// subscriptions.
	/// </summary>
	private void OnDisable()
	{
		base.OnDisable();
		Messenger.TutorialEvenOccurred -= HandleTutorialEventOccurred;
	}
	
	/// <summary>
	/// Full scene setup. It turns on tutorial input, enters Intro, hides the menu bar, HUD and
	/// turbo panel, subscribes to tutorial events, and starts the FSM. The Intro state is assigned
	/// before StartFSM so the first coroutine started is Intro.
	/// </summary>
	private void StartOrEnable ()
	{					
		InputController.Instance.tutorialInputMode = true;
		_started = true;
		_advanceToNextState = false;
		
		// Start out in SceneScript that way you can work from there...
		CurrentState = SceneStates.Intro;

		// Get a ref to the string manager
		GameObject tutObj = PanelController2.Instance.FetchPanelGameObject("TutorialInstructions");
		// Needed before any state runs, because every lesson and CleanUpAll call into this
		// component.
		_tutorialInstructions = tutObj.GetComponent<TutorialInstructions>();

		// Setup vars
		Reset();

		// Start the FSM
		StartFSM();

		// Deactivate stuff that you don't really want going on...
		PanelController2.Instance.SetMenuBarVisible(false);
		// HUD, menu bar and turbo panel stay hidden until a lesson turns pieces back on; for
		// example, DelayTurboEvent shows the turbo panel.
		PanelController2.Instance.SetHUDVisible(false, false);
		PanelController2.Instance.DisplayTurboPanel(false);
		Analytics.PassCheckpoint("TuotrialStart");

		// Subscribed here and removed in OnDisable. This call runs on every enable after the first
		// start.
		Messenger.TutorialEvenOccurred += HandleTutorialEventOccurred;
		
		// Refreshes the audio listener setup once the scene objects are in place.
		AudioController.Instance.GetComponent<FP_ManageListeners>().ManageListeners();

	}

	#endregion

	/// <summary>
	/// Reset() - place to reset things
	/// </summary>
	private void Reset()
	{
		
	}
	
	//===============================*
	//                                *
	// UPDATE                         *
	//                                *
	//===============================*		
	#region UPDATE

	/// <summary>
	/// Starts the FSM
	/// </summary>
	///
	protected virtual void StartFSM()
	{
		// The FSM runs as a coroutine started by method name on this component.
		StartCoroutine("UpdateStates");
	}
	
	/// <summary>
	/// Each pass waits for the current state's coroutine to finish, then starts whichever state is
	/// current. A state coroutine that returns without changing CurrentState is therefore restarted
	/// at once, so states that must hold loop until the state changes.
	/// </summary>
	protected virtual IEnumerator UpdateStates()
	{
		// _fsmRunning comes from the base class. Clearing it ends the loop after the current state
		// coroutine returns.
		_fsmRunning = true;		
		while(_fsmRunning)
		{			
			// Call current state;						
			yield return StartCoroutine(_currentState.ToString());			
		}	
		
		yield return null;
	}	

	#endregion
	
	//===============================*
	//                                *
	// FSM STATES                     *
	//                                *
	//===============================* 	
	#region FSM STATES

	public void ResetToDefaultTestingState()
	{
		// The advance flag makes the running lesson leave its loop. Because the tutorial state is
		// then RunGame1 rather than the lesson's own, that lesson takes its CleanUpAll branch, and
		// Tutorial() starts RunGame1 next.
		TutorialAdvance();
		_currentTutorialState = TutorialStates.RunGame1;
		Debug.Log("whaty the hell");
	}
	
	/// <summary>
	/// Yields one frame and returns, so while the scene is in GameLoading the FSM restarts it every
	/// frame.
	/// </summary>
	protected virtual IEnumerator GameLoading()
	{		
		yield return null;	
	}

	/// <summary>
	/// First scene state. If the tutorial has never been completed, it shows a coach dialog;
	/// otherwise it moves straight to Tutorial. It then waits until the state changes.
	/// </summary>
	protected virtual IEnumerator Intro()
	{				
		_advanceToNextState = false;
		// The gameplay camera is switched on here, before any lesson positions players.
		SceneScript_Base.Instance.GameplayCamera.enabled = true;
		Messenger.ReportSceneEvent(Messenger.SceneEvents.IntroStarted);
		
		// If tutorial not completed, show that tutorial dialog - this could possibly be moved to PanelController
		if (RCPrefs.GetEncryptedInt("TutorialCompleted") == 0)
		{
			// Hides the activity indicator before the coach dialog appears over the scene.
			GT_ActivityView.HideActivityView();
			GameObject cPanelGO = PanelController2.Instance.FetchPanelGameObject("Characters");
			UIMenuController_Characters2 cPanel = cPanelGO.GetComponent<UIMenuController_Characters2>();
			cPanel.GetComponent<Panel_Base>().ShowPanel(false);
			// The "SHOW ME" button is wired by method name to AdvanceToTutorial on this object, so
			// that string must stay in step with the method name.
			cPanel.SetCharacterDialogue(UIMenuController_Characters2.DialogueType.Coach, 
				"We all hate tutorials... ", 
				"Just take the darn 30 seconds to patiently learn the game...You'll have fun.", 
				"hide", "SHOW ME", "AdvanceToTutorial", 
				0, this.gameObject);
		}
		else
		{
			// A returning player skips the dialog, and the loop below is skipped because the state
			// is no longer Intro.
			CurrentState = SceneStates.Tutorial;			
		}
		
		// Runs in both branches, so the intro starts with no team, no route splines and no
		// leftover instruction widgets.
		CleanUpAll();

		// Hang out in this state until you advance
		while(CurrentState == SceneStates.Intro)
		{
			// Besides AdvanceToTutorial changing the state directly, setting the advance flag also
			// leaves the intro.
			if (_advanceToNextState) CurrentState = SceneStates.Tutorial;
			yield return null;
		}
	}

	//===============================*
	//                                *
	// FSM Tutorial STATES            *
	//                                *
	//===============================* 	
	#region FSM Tutorial STATES
	protected virtual IEnumerator Tutorial()
	{
        // Scene state that hosts the lessons. It shows the instruction panel, picks the first
        // lesson, then keeps starting the lesson coroutine named by the tutorial state until the
        // scene state changes.
        PanelController2.Instance.ShowPanel("TutorialInstructions");
		_advanceToNextState = false;
		
		// Without the test override, a completed tutorial (preference above 0) opens the lesson
		// menu, and a first run starts at BasicPass.
		if (!testStateOverride)
		{
			if (RCPrefs.GetEncryptedInt("TutorialCompleted") > 0) CurrentTutorialState = TutorialStates.TutorialMenu;
			else CurrentTutorialState = TutorialStates.BasicPass;
		}
		else
		{
			// Test path: starts directly at the lesson chosen in tutorialTestingState.
			CurrentTutorialState = tutorialTestingState;
		}
		// Each lesson sets the next tutorial state before returning, and this loop then starts
		// that lesson. If a lesson returns without changing the state, the same lesson is started
		// again.
		while (CurrentState == SceneStates.Tutorial)
		{
			yield return StartCoroutine(_currentTutorialState.ToString());
		}
	}	
	
	/// <summary>
	/// Shows the lesson menu and waits until SelectStateFromMenu or another handler changes the
	/// tutorial state, then hides the menu.
	/// </summary>
	protected virtual IEnumerator TutorialMenu()
	{
		PanelController2.Instance.ShowPanel("TutorialMenu");
		while (_currentTutorialState == TutorialStates.TutorialMenu) yield return null;
		PanelController2.Instance.HidePanel("TutorialMenu");
		
	}

	/// <summary>
	/// Called by the menu items. It forces the Tutorial scene state as well, so a selection also
	/// works from Intro.
	/// </summary>
	public void SelectStateFromMenu(TutorialStates selectedTutorialState)
	{
        // This is called from the menu items...
		CurrentState = SceneStates.Tutorial;
		CurrentTutorialState = selectedTutorialState;
	}
		
	// BASIC PASS STATE
	protected virtual IEnumerator BasicPass()
	{		
		// First lesson: a plain throw with no receivers. Three throws move the player on to
		// BulletPass.
		_tutorialInstructions.CheckAndShowMenuButton();
		// Checkpoint name reported to Analytics when this lesson starts.
		Analytics.PassCheckpoint("BasicPassStart");

		// Setup the menu 
		InitializeTutorialInstructions();
		// Half-second pause after resetting the panel, before the lesson text appears.
		yield return new WaitForSeconds(0.5f);
		
		// Setup special Labels
		_tutorialInstructions.SetInstructionsText(TutorialStrings.basicPass_0);
		// The false argument passes no centering request, unlike the later lessons, which pass
		// true.
		_tutorialInstructions.InstructionsToCenter(false);
		
		// Load Team
		Team_Offense.Instance.NumReceivers = 0;
		// Zero receivers are set first, so LoadTeam spawns only the QB.
		Team_Offense.Instance.LoadTeam();
			
		// Place QB in a position where it is easy to see...
		Team_Offense.Instance.QB.transform.position = new Vector3(0f, 0.1f, 
			DownAndDistanceController.Instance.LineOfScrimmage - 3.0f);		

		//Camera
		GameplayCamera.GetComponent<SmoothBlend>().ForcePresnapStart();
		// Puts gameplay into the running state so the QB can throw without a snap.
		GameplayController_Base.Instance.CurrentState = GameplayController_Base.GameplayStates.PlayRunning;
		
		// Set Flags
		InputController.Instance.qbScrambleEnabled = false;
		
		// Hang out until the try button is pressed...
		yield return StartCoroutine(WaitForTryButton());
		
		// Shows finger hint 0 once the try button has been pressed.
		_tutorialInstructions.SetFingerActive(0, true);
		// Game is in progress...
		InputController.Instance.qbScrambleEnabled = false;
		InputController.Instance.touchPassEnabled = true;
		InputController.Instance.CurrentState = InputController.ControlStates.Pass;
		// Puts a ball in the QB's hand and the QB into the pass pose, so the first throw is ready
		// immediately.
		QBReadyToPass();

		// Represents number of successful throws...
		_lastSuccess = 0;
		// Counters restart at 0 here, after the try press, so throws made during the intro text do
		// not count.
		_lastAttempt = 0;
		_tutorialAttempts = 0;
		_tutorialSuccesses = 0;

		//Set Flags
		_bulletPassCheckMode = false;
		// Cleared again because a button press during setup may have set it, which would end the
		// lesson before it starts.
		_advanceToNextState = false;
		
		// Passed raises _tutorialAttempts on each throw, and UpdateBasicPassMessage sets the
		// advance flag on the third throw. If an attempt and a success both grow in the same
		// frame, the message refresh runs twice.
		while (_advanceToNextState == false && CurrentTutorialState == TutorialStates.BasicPass)
		{
			if (!_bulletPassCheckMode)
			{
				// Check for a change in associated values
				if (_tutorialAttempts > _lastAttempt)
				{
					// Refreshes the lesson text for the new attempt count, then records that count
					// as shown.
					UpdateBasicPassMessage();
					_lastAttempt = _tutorialAttempts;
				}
			
				if (_tutorialSuccesses > _lastSuccess)
				{
					UpdateBasicPassMessage();
					_lastSuccess = _tutorialSuccesses;				
				}
			}
			else
			{
				// Check for a change in associated values
				if (_tutorialAttempts > _lastAttempt)
				{
					// Same polling as above, but routed through the bullet-pass messages.
					UpdateBulletPassMessage();
					_lastAttempt = _tutorialAttempts;
				}
			
				if (_tutorialSuccesses > _lastSuccess)
				{
					UpdateBulletPassMessage();
					_lastSuccess = _tutorialSuccesses;				
				}
				
			}
			
			yield return null;
		}
		// Cleared so that the flag which ended this lesson does not end the next one on its first
		// frame.
		_advanceToNextState = false;
		
		// Normal completion moves on to BulletPass. If the state was changed from outside (menu,
		// reset), everything is cleaned up instead.
		if (CurrentTutorialState == TutorialStates.BasicPass) CurrentTutorialState = TutorialStates.BulletPass;
		else
		{
			CleanUpAll();
		}
		
	}
	
	/// <summary>
	/// Text keyed on the attempt count. Example: attempts 1 shows basicPass_01 and finger 1 after
	/// 1.75 s; attempts 2 shows basicPass_02; attempts 3 sets the advance flag. Counts without a
	/// case keep the label's current text.
	/// </summary>
	private void UpdateBasicPassMessage()
	{
		string text = _tutorialInstructions.instructionsLabel.text;
		switch(_tutorialAttempts)
		{
		// First throw: new text, plus finger hint 1 after a 1.75 s delay.
		case 1:
			// Update Message.
			text = TutorialStrings.basicPass_01;
			_tutorialInstructions.SetFingerActive(1, true, 1.75f);		
			_tutorialInstructions.SetAdvanceButtonActive(false);
			break;
		case 2:
			// Update Message.
			text = TutorialStrings.basicPass_02;
			_tutorialInstructions.SetAdvanceButtonActive(false);
			break;
		
		case 3:
			// Go To the Next Step but with Arrows
			_advanceToNextState = true;
			break;
			
		case 5:
			text = TutorialStrings.basicPass_04;
			break;
		case 7:
			text = TutorialStrings.basicPass_05;
			break;
		case 10:
			text = TutorialStrings.basicPass_06;
			break;
		}
		
		_tutorialInstructions.instructionsLabel.text = text;
	}
	
	
	// set timer for 1 sec
	private IEnumerator ResetBasicPass(Football football)
	{
		// Started without waiting from Incomplete. After one second it re-arms the QB, unless the
		// tutorial has left the passing lessons in the meantime.
		yield return new WaitForSeconds(1f);
		// Leaving here avoids respawning a ball and forcing the pass pose in another lesson or the
		// menu.
		if (CurrentTutorialState != TutorialStates.BasicPass && CurrentTutorialState != TutorialStates.BulletPass) yield break;
		
		// throw away ball (my method thinks ball is not lauched)

		if(football != null) PoolManager.Pools["FootballSpawnPool"].Despawn(football.transform);

		//re-pocket qb
		QBReadyToPass();
		
		
		//Camera
		GameplayCamera.GetComponent<SmoothBlend>().ForcePresnapStart();
		
		// One frame and then half a second pass before input returns, giving the camera blend time
		// to start before the next throw.
		yield return null;
		yield return new WaitForSeconds(0.5f);
		
		// Re-enable User Input
		InputController.Instance.CurrentState = InputController.ControlStates.Pass;
	}
	
	
	/// <summary>
	/// The QB must be an FP_Controller_QB; otherwise the as-cast yields null and the next call
	/// throws.
	/// </summary>
	private void QBReadyToPass()
	{
		var qb = Team_Offense.Instance.QB as FP_Controller_QB;
		qb.SpawnFootballInHand();
		qb.Avatar.ForceQBReadyPass();	

		// The QB is put into the QBPass state after the football is spawned in hand and the pass
		// pose is forced.
		qb.CurrentState = FP_Controller_Base.PlayerStates.QBPass;
	}
	
	// BULLET PASS STATE
	protected virtual IEnumerator BulletPass()
	{
		// Second lesson. A success is counted only by the BulletPass(Football, player) callback,
		// while every throw counts as an attempt in Passed. The advance button appears after the
		// first success, or after five tries without one.
		_tutorialInstructions.CheckAndShowMenuButton();
		Debug.Log("Entering Bullet Pass");

		// Override Input Controller Settings...
		InputController.Instance.touchPassEnabled = false;
		// Input is off while the intro text shows, so the player cannot throw before pressing try.
		InputController.Instance.CurrentState = InputController.ControlStates.None;

		// Setup the menu 
		InitializeTutorialInstructions();		
		// Longer pause than BasicPass before the text, with input already off.
		yield return new WaitForSeconds(1.5f);	
		
		// The team is loaded only when no QB exists, for example when this lesson was chosen from
		// the menu. After BasicPass the QB is reused in place.
		if(Team_Offense.Instance.QB == null)
		{
			// Load Team
			Team_Offense.Instance.NumReceivers = 0;
			Team_Offense.Instance.LoadTeam();
		}
			
		_tutorialInstructions.SetInstructionsText(TutorialStrings.bulletPassIntro_01);
		_tutorialInstructions.InstructionsToCenter(true);
		// Input stays off until the try button is pressed.
		yield return StartCoroutine(WaitForTryButton());

		// Start Up Game
		_tutorialInstructions.SetFingerActive(2, true);
		InputController.Instance.qbScrambleEnabled = false;
		InputController.Instance.touchPassEnabled = true;
		InputController.Instance.CurrentState = InputController.ControlStates.Pass;
		
		// Represents number of successful throws...
		_lastSuccess = 0;
		_lastAttempt = 0;
		_tutorialAttempts = 0;
		// Counters restart after the try press, as in BasicPass.
		_tutorialSuccesses = 0;
		
		
		_advanceToNextState = false;
		
		while (_advanceToNextState == false && CurrentTutorialState == TutorialStates.BulletPass)
		{
			// Check for a change in associated values
			if (_tutorialAttempts > _lastAttempt)
			{
				UpdateBulletPassMessage();
				_lastAttempt = _tutorialAttempts;
			}
			
			if (_tutorialSuccesses > _lastSuccess)
			{
				UpdateBulletPassMessage();
				_lastSuccess = _tutorialSuccesses;				
			}
			
			yield return null;
		}
		// Cleared so the next lesson starts with no pending advance.
		_advanceToNextState = false;
		if (CurrentTutorialState == TutorialStates.BulletPass) 
		{
			// Input is switched off before moving to ReceiverPass1, so no throw happens during its
			// setup.
			InputController.Instance.CurrentState = InputController.ControlStates.None;
			CurrentTutorialState = TutorialStates.ReceiverPass1;
		}
		else
		{
			CleanUpAll();
		}
		// Arrows and fingers are switched off whichever way the lesson ended.
		_tutorialInstructions.AllArrowsOff();
		_tutorialInstructions.AllFingersOff();
		Debug.Log("Leaving Bullet Pass State: " + CurrentTutorialState.ToString());
	}
	
	/// <summary>
	/// All fingers are cleared first, and the attempt switch turns finger 2 back on only while
	/// there is no success yet. The success switch runs second and overrides the text. Example:
	/// attempts 5, successes 0 shows bulletPassAttempt_04 and the advance button with its arrow;
	/// attempts 3 matches no case, so the text stays and no finger is shown.
	/// </summary>
	private void UpdateBulletPassMessage()
	{
		string text = _tutorialInstructions.instructionsLabel.text;
		_tutorialInstructions.AllFingersOff();
		switch(_tutorialAttempts)
		{
		case 1:
			if (_tutorialSuccesses < 1)
			{
				_tutorialInstructions.SetFingerActive(2, true, 1.75f);		
			}
			break;
		case 2:
			if (_tutorialSuccesses < 1)
			{
				_tutorialInstructions.SetFingerActive(2, true, 1.75f);	
				text = TutorialStrings.bulletPassAttempt_02;
			}
			break;
		case 4:
			if (_tutorialSuccesses < 1)
			{
				_tutorialInstructions.SetFingerActive(2, true, 1.75f);	
				text = TutorialStrings.bulletPassAttempt_03;
			}
			break;
		// Fifth miss: the advance button appears at once and its arrow after half a second,
		// letting the player move on without a success.
		case 5:
			if (_tutorialSuccesses < 1)
			{
				_tutorialInstructions.SetFingerActive(2, true, 1.75f);	
				text = TutorialStrings.bulletPassAttempt_04;
				_tutorialInstructions.SetAdvanceButtonActive(true, 0f);
				_tutorialInstructions.SetAdvanceButtonArrowActive(true, 0.5f);
			}
			break;
	
		}
		
		switch(_tutorialSuccesses)
		{
		// First bullet pass: the advance button and its arrow appear after 0.5 s.
		case 1:
			text = TutorialStrings.bulletPassSucess_01;
			_tutorialInstructions.SetAdvanceButtonActive(true, 0.5f);
			_tutorialInstructions.SetAdvanceButtonArrowActive(true, 0.5f);
			break;
		case 3:
			text = TutorialStrings.bulletPassSucess_01;
			break;
		}
		
		_tutorialInstructions.instructionsLabel.text = text;
	}
	
	// RECEIVER PASS - 1 STATE
	protected virtual IEnumerator ReceiverPass1()
	{
		// Third lesson: passing to one receiver. Successes 0 to 3 each teach a route, and success
		// 4 teaches the diving catch through a swipe while the ball is in the air. From 5 on,
		// routes are random and the advance button stays on.
		_tutorialInstructions.CheckAndShowMenuButton();
		Analytics.PassCheckpoint("Receiver1PassStart");

		// Setup the menu 
		InitializeTutorialInstructions();	
		_tutorialInstructions.SetInstructionsText(TutorialStrings.receiverPass_0);
		_tutorialInstructions.InstructionsToCenter(true);			

		// Input stays off through the team reload and the intro text.
		InputController.Instance.CurrentState = InputController.ControlStates.None;
						
		//reload team
		if (Team_Offense.Instance.QB != null)
		{
			// Existing players are cleared so the reload below starts from a known team.
			Team_Offense.Instance.ClearTeam();
		}
		
		// One receiver is loaded; the lesson places it through Team_Offense.Instance.X_Receiver.
		Team_Offense.Instance.NumReceivers = 1;
		Team_Offense.Instance.LoadTeam();
		// The snap label stays hidden until ResetReceiver1 turns it on after the try press.
		_tutorialInstructions.SetSnapBallLabelActive(false);
		
		yield return StartCoroutine(WaitForTryButton());
		
		// Locals rather than the _lastSuccess and _lastAttempt fields; they start at 0 after the
		// try press.
		int lastSuccess = 0;
		int lastAttempt = 0;
		_tutorialAttempts = 0;
		_tutorialSuccesses = 0;
		
		InputController.Instance.qbScrambleEnabled = false;
		InputController.Instance.touchPassEnabled = true;
		
		// Places the QB and receiver and assigns the route for zero successes.
		ResetReceiver1(null);	
		// Queues finger hint 3. It is only shown when Snapped calls EngageRouteFinger.
		SetRouteFinger(3);	
		
		// Hang out in this state until you advance
		_advanceToNextState = false;
		while (_advanceToNextState == false && CurrentTutorialState == TutorialStates.ReceiverPass1)
		{
			// Check for a change in associated values
			if (_tutorialSuccesses > lastSuccess)
			{
				// A new success takes priority. The else-if means an attempt change in that same
				// frame is not reported.
				UpdateReceiver1SuccessMessage();
				lastSuccess = _tutorialSuccesses;
			}
			else if (_tutorialAttempts > lastAttempt)
			{
				UpdateReceiver1AttemptMessage();
				lastAttempt = _tutorialAttempts;
			}
			yield return null;
		}
		// PlayEnd is reported and the receiver's route is hidden before the next lesson loads its
		// team.
		_advanceToNextState = false;		
		Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PlayEnd);
		Team_Offense.Instance.X_Receiver.GetComponent<FP_Routes>().HideRoute();
		
		// Normal completion moves on to HotRoutes and removes any leftover route splines. Any
		// other state triggers a full cleanup.
		if (CurrentTutorialState == TutorialStates.ReceiverPass1)
		{
			InputController.Instance.CurrentState = InputController.ControlStates.None;
			CurrentTutorialState = TutorialStates.HotRoutes;
			CleanUpRoutes();			
		}
		else
		{
			CleanUpAll();
		}
	}
	
	/// <summary>
	/// Sets up the next play. It reports PreSnapStart, returns the old ball to the
	/// "FootballSpawnPool" pool if one is given, restarts the camera blend, and places the QB 3
	/// units and the receiver 0.5 units behind the line of scrimmage. Callers pass null when no
	/// ball needs despawning.
	/// </summary>
	private void ResetReceiver1(Football football)
	{
		Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PreSnapStart);				
		
		if (football != null) PoolManager.Pools["FootballSpawnPool"].Despawn(football.transform);
		
		//Camera
		GameplayCamera.GetComponent<SmoothBlend>().ForcePresnapStart();
		
		// Place QB in a position where it is easy to see...
		if(Team_Offense.Instance.QB != null)
		{
			Team_Offense.Instance.QB.transform.position = new Vector3(0f, 0.1f, 
				DownAndDistanceController.Instance.LineOfScrimmage - 3.0f);		
		}
		
		// Force reset receiver position and setup for a new pass tutorial...
		if (Team_Offense.Instance.X_Receiver != null)
		{	
			// Marks the receiver as the tutorial player before its route is assigned.
			Team_Offense.Instance.X_Receiver.IsTutorialPlayer = true;			
			Team_Offense.Instance.X_Receiver.transform.position = new Vector3(-5f, 0.1f, 
				DownAndDistanceController.Instance.LineOfScrimmage - 0.5f);
			
			// The route depends on how many successes the player has so far.
			SetReceiver1Route();
			
			// Shows the snap label and undims the panel, since Snapped hid the label and dimmed
			// the panel during the play.
			_tutorialInstructions.SetSnapBallLabelActive(true);			
			DimPanel(false);
		}
	}
	
	/// <summary>
	/// Maps the success count to a route number passed to FP_Routes.SetRoute: 0→-2, 1→1, 2→6, 3→8,
	/// 4→5. At 5 and above it picks a random route and turns on the advance button.
	/// </summary>
	private void SetReceiver1Route()
	{
		int route = -2;
		switch(_tutorialSuccesses)
		{
		case 0:
			route = -2;
			break;
		case 1:
			route = 1;
			break;
		case 2:
			route = 6;
			break;
		case 3:
			route = 8;
			break;
		case 4:
			route = 5;
			break;
		case 5:
			route = RandomRoute();
			_tutorialInstructions.SetAdvanceButtonActive(true);
			break;
		default:
			route = RandomRoute();
			_tutorialInstructions.SetAdvanceButtonActive(true);
			break;
		}
		
		Team_Offense.Instance.X_Receiver.GetComponent<FP_Routes>().SetRoute(route);
	}
	
	/// <summary>
	/// Returns one of the 22 listed route numbers. UnityEngine.Random.Range with ints excludes the
	/// maximum, so idx lies in 0..21 and is always a valid index.
	/// </summary>
	private int RandomRoute()
	{
		int[] routes = {-4, -2, -1, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 14, 15, 16, 17, 18, 20};
		int idx = Random.Range(0, routes.Length);
		
		return routes[idx];
	}
	
	/// <summary>
	/// Attempt feedback within the current route step. The success count picks the finger hint
	/// queued for the next snap, and the attempt count picks the text. Example: successes 1 and
	/// attempts 2 queue finger 4 and show "Throw the ball to where he's going to be."; other
	/// attempt counts keep the current text.
	/// </summary>
	private void UpdateReceiver1AttemptMessage()
	{			
		string text = _tutorialInstructions.instructionsLabel.text;
		if (_tutorialSuccesses == 0)
		{
			SetRouteFinger(3);				
			switch(_tutorialAttempts)
			{
			case 1:
				text = "Lead the receiver. ";				
				break;
			case 2:
				text = "Wait for him to make his cut.";								
				break;
			}
		}
		// The success checks are separate ifs rather than else-ifs, but only one of them can match
		// a given count.
		if (_tutorialSuccesses == 1)
		{
			SetRouteFinger(4);				
			
			switch(_tutorialAttempts)
			{
			case 1:
				text = "Wait for him to make his cut.";	
				break;
			case 2:
				text = "Throw the ball to where he's going to be.";
				break;
			}
		}
		if (_tutorialSuccesses == 2)
		{
			SetRouteFinger(5);				
			switch(_tutorialAttempts)
			{
			case 1:
				text = "Have some patience while until he makes a cut";
				break;
			case 2:
				text = "Timing is essential.";
				break;
			}
		}
		
		if (_tutorialSuccesses == 3)
		{
			SetRouteFinger(6);				
			switch(_tutorialAttempts)
			{
			case 1:
				text = "Keep trying";
				break;
			case 2:
				text = "Give him some air to catch up to the ball.";
				break;
			}
		}
				
		if (_tutorialSuccesses == 4)
		{
			// Dive step: the swipe finger is queued and shown by Passed once the ball is thrown,
			// not at the snap.
			SetSwipeFinger(7);
			switch(_tutorialAttempts)
			{
			case 1:
				text = "Throw Deep.  Then swipe in any direction.";
				break;
			case 2:
				text = "Give him some air to catch up to the ball...   Then swipe";
				break;
			case 3:
				text = "Keep trying.  You'll get it.";
				// Third miss at the dive step: the label colour is toggled and the advance button
				// is offered.
				SwapInstructionColor();
				_tutorialInstructions.SetAdvanceButtonActive(true);
				break;
			case 4:
				// Fourth attempt at the dive step (a Catch without a dive also counts as one)
				// moves successes to 5. The lesson loop then shows the step-5 message and later
				// resets give random routes.
				_tutorialSuccesses++;
				break;
			}
		}		
		
		_tutorialInstructions.SetInstructionsText(text);
	}
	
	/// <summary>
	/// Message for a new success. It also queues the finger for the next route. Example: successes
	/// 2 queue finger 5 and ask the player to lead the receiver.
	/// </summary>
	private void UpdateReceiver1SuccessMessage()
	{
		string text = _tutorialInstructions.instructionsLabel.text;
		switch(_tutorialSuccesses)
		{
		case 1:
			SetRouteFinger(4);
			text = "Nice Pass. The 'Out' route can be tricky.\n <color=yellow>Throw to where he's going to be.</color>";
			break;
		case 2:
			SetRouteFinger(5);
			text = "Nice job. Put the ball <color=yellow>in front of your receivers. </color>\nLet them catch up to it.";
			break;
		case 3:
			SetRouteFinger(6);
			text = "Great. Throw deep.  Let him catch up to the ball.";
			break;
		case 4:
			// Dive step setup: swipe finger 7 is queued for the next throw, and
			// WaitToResumePassing keeps the snap label hidden until the try button is pressed.
			SetSwipeFinger(7);
			InputController.Instance.touchPassEnabled = true;
			_tutorialInstructions.InstructionsToCenter(true);
			_tutorialInstructions.SetSnapBallLabelActive(false);
			Debug.Log("I made it here!!!AAA");
			StartCoroutine(WaitToResumePassing());
			text = "Make a diving catch!\n <color=yellow>Swipe the screen while the ball is in the air.</color>";
			break;
		case 5:
			// All route steps are done. SetReceiver1Route keeps handing out random routes until
			// the advance button is pressed.
			text = "Nice work.   I'll keep giving you random routes. \nJust press <color=yellow>next</color> when you're ready";
			_tutorialInstructions.SetAdvanceButtonActive(true);			
			break;
		}	

		DimPanel(false);
		_tutorialInstructions.SetInstructionsText(text);
	}
	
	/// <summary>
	/// Holds the snap label hidden until TryButtonPressed clears _waitForTry. The label is switched
	/// off every frame because ResetReceiver1 turns it on after each play.
	/// </summary>
	private IEnumerator WaitToResumePassing()
	{
		_waitForTry = true;
		
		while(_waitForTry)
		{
			_tutorialInstructions.SetSnapBallLabelActive(false);
			yield return null;
		}		
		_tutorialInstructions.SetSnapBallLabelActive(true);
	}
		
	

	
	// HOT ROUTE STATE
	protected virtual IEnumerator HotRoutes()
	{	
		// Fourth lesson: swiping the receiver to change his route. The HotRoute callback counts
		// successes, and Incomplete counts misses.
		_tutorialInstructions.CheckAndShowMenuButton();
		Analytics.PassCheckpoint("HotRouteStart");
	
		InitializeTutorialInstructions();	
		_tutorialInstructions.SetSnapBallLabelActive(false);
		_tutorialInstructions.SetAdvanceButtonActive(false);
		_tutorialInstructions.SetInstructionsText(TutorialStrings.HotRoutes_0);
		_tutorialInstructions.InstructionsToCenter(true);			
		
		// Input stays off during the reload and the intro text.
		InputController.Instance.CurrentState = InputController.ControlStates.None;
						
		if (Team_Offense.Instance.QB != null)
		{
			Team_Offense.Instance.ClearTeam();
		}
		// One receiver again, loaded fresh after clearing any existing team.
		Team_Offense.Instance.NumReceivers = 1;
		Team_Offense.Instance.LoadTeam();
		
		_tutorialInstructions.SetAdvanceButtonActive(false);
		_tutorialInstructions.SetSnapBallLabelActive(false);		
		// The snap label and advance button stay hidden until the try press.
		yield return StartCoroutine(WaitForTryButton());
		
		// Locals track the values already shown, as in ReceiverPass1.
		int lastSuccess = 0;
		int lastAttempt = 0;
		_tutorialAttempts = 0;
		_tutorialSuccesses = 0;
		
		InputController.Instance.qbScrambleEnabled = false;
		InputController.Instance.touchPassEnabled = true;
		
		// Places the players. ResetHotroutes forces route -2 and queues finger 8 each time.
		ResetHotroutes(null);	
		// Finger 8 is shown 0.25 s after the snap.
		SetRouteFinger(8, 0.25f);	
		_advanceToNextState = false;
		while (_advanceToNextState == false && CurrentTutorialState == TutorialStates.HotRoutes)
		{
			// Check for a change in associated values
			if (_tutorialSuccesses > lastSuccess)
			{
				UpdateHotRoutesSuccessMessage();
				lastSuccess = _tutorialSuccesses;
			}
			else if (_tutorialAttempts > lastAttempt)
			{
				UpdateHotRouteAttemptMessage();
				lastAttempt = _tutorialAttempts;
			}
			yield return null;
		}	
		// PlayEnd is reported and the route hidden, then the lesson moves to RunGame1 or cleans
		// up.
		Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PlayEnd);
		_advanceToNextState = false;
		Team_Offense.Instance.X_Receiver.GetComponent<FP_Routes>().HideRoute();
		if (CurrentTutorialState == TutorialStates.HotRoutes)
		{
			InputController.Instance.CurrentState = InputController.ControlStates.None;
			CurrentTutorialState = TutorialStates.RunGame1;	
			CleanUpRoutes();		
		}
		else
		{
			CleanUpAll();
		}
	}
	
	/// <summary>
	/// Feedback only while the player has no success. Each miss re-queues finger 8, and the third
	/// miss offers the advance button.
	/// </summary>
	private void UpdateHotRouteAttemptMessage()
	{			
		string text = _tutorialInstructions.instructionsLabel.text;
		Debug.Log("Tutorial Successes: " + _tutorialSuccesses);
		Debug.Log("Tutorial Attempts: " + _tutorialAttempts);
		if (_tutorialSuccesses == 0)
		{
			SetRouteFinger(8, 0.25f);				
			switch(_tutorialAttempts)
			{
			case 1:
				text = "Try again.  Swipe the receiver in any direction.";				
				break;
			case 2:
				text = "Try a smaller swipe.";								
				break;
		
			case 3:
				text = "You'll get it.";				
				_tutorialInstructions.SetAdvanceButtonActive(true);
				break;
			}
		}
		_tutorialInstructions.SetInstructionsText(text);
	}
	
	/// <summary>
	/// First hot route: text, advance button and arrow, and all fingers off. At five successes the
	/// text changes again; other counts keep the text.
	/// </summary>
	private void UpdateHotRoutesSuccessMessage()
	{
		string text = _tutorialInstructions.instructionsLabel.text;
		switch(_tutorialSuccesses)
		{
		case 1:
			text = "Good work.  You can swipe in 8 directions";
			_tutorialInstructions.DimPanel(false);
			_tutorialInstructions.SetAdvanceButtonActive(true);
			_tutorialInstructions.SetAdvanceButtonArrowActive(true, 0f);
			_tutorialInstructions.AllFingersOff();
			break;
		case 5:
			text = "Use your power wisely!!!";
			break;
		}

		DimPanel(false);
		_tutorialInstructions.SetInstructionsText(text);
	}
	
	/// <summary>
	/// Same play reset as ResetReceiver1, except the route chosen from the success count is then
	/// replaced by route -2 and finger 8 is queued.
	/// </summary>
	private void ResetHotroutes(Football football)
	{
		Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PreSnapStart);				
		
		if (football != null) PoolManager.Pools["FootballSpawnPool"].Despawn(football.transform);
		
		//Camera
		GameplayCamera.GetComponent<SmoothBlend>().ForcePresnapStart();
		
		// Place QB in a position where it is easy to see...
		if(Team_Offense.Instance.QB != null)
		{
			Team_Offense.Instance.QB.transform.position = new Vector3(0f, 0.1f, 
				DownAndDistanceController.Instance.LineOfScrimmage - 3.0f);		
		}
		
		// Force reset receiver position and setup for a new pass tutorial...
		if (Team_Offense.Instance.X_Receiver != null)
		{	
			Team_Offense.Instance.X_Receiver.IsTutorialPlayer = true;		
			Team_Offense.Instance.X_Receiver.transform.position = new Vector3(-5f, 0.1f, 
				DownAndDistanceController.Instance.LineOfScrimmage - 0.5f);
			
			SetReceiver1Route();
			
			_tutorialInstructions.SetSnapBallLabelActive(true);			
			DimPanel(false);
		}
		
		// Unlike the block above, this runs without a null check, so a receiver must be loaded.
		Team_Offense.Instance.X_Receiver.GetComponent<FP_Routes>().SetRoute(-2);
		SetRouteFinger(8, 0.25f);
	}
	
	// RUN GAME - 1 BASIC STATE
	protected virtual IEnumerator RunGame1()
	{
		// Setup the menu 
		InitializeTutorialInstructions();
		// Last lesson: run controls with no receivers. Input is off while the panel and team are
		// prepared.
		InputController.Instance.CurrentState = InputController.ControlStates.None;		
		_tutorialInstructions.CheckAndShowMenuButton();
		// Removes spline paths left by the passing lessons.
		CleanUpRoutes();
		Analytics.PassCheckpoint("RunGameStart");
		
		yield return new WaitForSeconds(0.5f);
		
		_tutorialInstructions.SetSnapBallLabelActive(false);		
		_tutorialInstructions.SetAdvanceButtonActive(false);
		
		// first send the message.
		string instructions = "Let me show you the <color=yellow>Run Controls.</color>";
		_tutorialInstructions.SetInstructionsText(instructions);
		_tutorialInstructions.InstructionsToCenter(true);			
		
		// Then wait for the try command
		
		if (Team_Offense.Instance.QB != null)
		{
			// Clears any existing team before loading the QB alone.
			Team_Offense.Instance.ClearTeam();
		}
		Team_Offense.Instance.NumReceivers = 0;
		Team_Offense.Instance.LoadTeam();
						
		
		yield return StartCoroutine(WaitForTryButton());
		_tutorialInstructions.SetSnapBallLabelActive(true);
		// The QB can scramble but cannot throw in this lesson.
		InputController.Instance.qbScrambleEnabled = true;
		InputController.Instance.touchPassEnabled = false;
		
		// Successes start at -2 and each step raises them by one. The snap gives -1 (scramble
		// prompt), the scramble gives 0 (joystick), releasing the joystick gives 1 (turbo), turbo
		// or an 8 s timeout gives 2 (swipe), and a swipe move gives 3 (advance button).
		// lastSuccess starts at the same -2 so nothing is reported before the snap.
		int lastSuccess = -2;
		int lastAttempt = 0;
		_tutorialAttempts = 0;
		_tutorialSuccesses = -2;
		// Starts on a value that neither RunControls nor Joystick accepts, so no run input is
		// counted until a Delay coroutine picks the step.
		_runTutorialEvent = Messenger.TutorialEvents.BulletPass;
		// Turbo stays off until DelayTurboEvent turns it back on.
		BoostController.Instance.turboDeactivated = true;
		ResetRunGame1(null);
		
		// Hang out in this state until you advance
		_advanceToNextState = false;
		while (_advanceToNextState == false && CurrentTutorialState == TutorialStates.RunGame1)
		{
			// Runs before the counter checks each frame, keeping the QB inside the field area.
			MonitorRunGame();
			// Check for a change in associated values
			if (_tutorialSuccesses > lastSuccess)
			{
				UpdateRunGame1SuccessMessage();
				lastSuccess = _tutorialSuccesses;
			}
			else if (_tutorialAttempts > lastAttempt)
			{
				// Attempts are only tracked here; no message is shown for them in this lesson.
				lastAttempt = _tutorialAttempts;
			}
	
			yield return null;
		}
		Debug.Log("Leaving RUn Game!!!!!! " + CurrentTutorialState.ToString());
		_advanceToNextState = false;
		// Both branches clean up. Only normal completion moves on to EndTutorial.
		if (CurrentTutorialState == TutorialStates.RunGame1)
		{
			CleanUpAll();
			CurrentTutorialState = TutorialStates.EndTutorial;
			
		}
		else
		{
			CleanUpAll();
		}
		
		InputController.Instance.CurrentState = InputController.ControlStates.None;
		Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PlayEnd);

		// Separate frames pass between PlayEnd, stopping the breathing sound and clearing the
		// team.
		yield return null;
		AudioController.Stop("BreathingLoop");
		yield return null;
		Team_Offense.Instance.ClearTeam();
	}
	
	private void PlaySwipeAnim(string animName)
	{
	}
	
	/// <summary>
	/// Waits 2.5 s, dims the panel and calls SpawnDefender.
	/// </summary>
	private IEnumerator SpawnDefenderDelay()
	{
		yield return new WaitForSeconds(2.5f);	
		DimPanel(true);
		SpawnDefender();
	}
	
	private void SpawnDefender()
	{
        Debug.LogError("We are not spawning a defender right now!!!");
		
		if (_defender == null)
		{
		}
	}
	
	/// <summary>
	/// Does nothing without a defender. Otherwise it places the defender at a random whole x from
	/// -15 to 14 (the int Range excludes 15), 25 units ahead of the QB, and sets it to chase the
	/// ball carrier.
	/// </summary>
	private void SetDefenderInitialPosition()
	{
		if (_defender == null) return;
		_defender.transform.position = new Vector3(UnityEngine.Random.Range(-15,15), 0f, 
			Team_Offense.Instance.QB.transform.position.z + 25);		
		_defender.CurrentState = FP_Controller_Base.PlayerStates.ChaseBallCarrier;
	}
	
	/// <summary>
	/// Runs once per new success in RunGame1 and shows the turbo panel each time. Steps 0 to 2 hand
	/// their text to the Delay coroutines, so the label keeps its current text here until those
	/// coroutines update it.
	/// </summary>
	private void UpdateRunGame1SuccessMessage()
	{
		string text = _tutorialInstructions.instructionsLabel.text;
		
		BoostController.Instance.DisplayTurboPanel(true);
		switch(_tutorialSuccesses)
		{
		case -1:
			// The tutorial is marked complete as soon as the run lesson's snap is reached, before
			// EndTutorial records it again.
			RCPrefs.SetEncryptedInt("TutorialCompleted", 1);
			_tutorialInstructions.SetFingerActive(9, true, 0.25f);		
			text = "<color=yellow>Touch the QB</color> at anytime to scramble...";
			break;
		
		case 0:
			_tutorialInstructions.AllFingersOff();	
			StartCoroutine(DelayJoystickMode());	
			break;
			
		case 1:
			_tutorialInstructions.AllFingersOff();
			StartCoroutine(DelayTurboEvent());
			break;
		
		case 2:
			_tutorialInstructions.AllFingersOff();
			StartCoroutine(DelaySwipeEvent());
			break;
		
		case 3:
			_tutorialInstructions.AllFingersOff();
			// Swipe step done: the advance button lets the player finish.
			_tutorialInstructions.SetAdvanceButtonActive(true);
			break;
		
		case 4:
			text = "Nice Job!  Now apply what you've learned in a game";
			break;		

		case 5:
			break;
		}
		
		_tutorialInstructions.SetInstructionsText(text);
	}
	
	/// <summary>
	/// Joystick step. It recentres the joystick, shows the prompt and turns input and turbo off.
	/// After the try press and 0.2 s it gives runner control, sets the Joystick step and shows
	/// finger 10.
	/// </summary>
	private IEnumerator DelayJoystickMode()
	{
		yield return new WaitForSeconds(0.25f);
		GT_JoystickController.Instance.Recoil();
		_tutorialInstructions.SetInstructionsText("Touch anywhere to use the <color=yellow>joystick</color>");
		_tutorialInstructions.InstructionsToCenter(true);
		InputController.Instance.CurrentState = InputController.ControlStates.None;
		BoostController.Instance.DeactivateTurbo();
		_waitForTry = true;
		
		while (_waitForTry) yield return null;
        // MenuFromButton also clears _waitForTry, so this check keeps the coroutine from
        // re-enabling input after the player has gone to the menu.
        if (CurrentTutorialState == TutorialStates.TutorialMenu)
        {
            // Back in the menu meanwhile, so don't resume
            yield break;
        }
		
		yield return new WaitForSeconds(0.2f);
		InputController.Instance.CurrentState = InputController.ControlStates.Runner;		
		_runTutorialEvent = Messenger.TutorialEvents.Joystick;	
		_tutorialInstructions.SetFingerActive(10, true);	
	}
	
	/// <summary>
	/// Turbo step. After the try press it turns turbo and its panel back on, gives runner control
	/// and waits for a Turbo event in RunControls.
	/// </summary>
	private IEnumerator DelayTurboEvent()
	{
		yield return new WaitForSeconds(0.5f);
		_tutorialInstructions.AllFingersOff();
		GT_JoystickController.Instance.Recoil();
		_tutorialInstructions.InstructionsToCenter(true);
		_tutorialInstructions.SetInstructionsText("<color=yellow>Press</color> and <color=yellow>hold</color> anywhere to start <color=yellow>turbo</color>");
		_waitForTry = true;
		InputController.Instance.CurrentState = InputController.ControlStates.None;
		while (_waitForTry) yield return null;
        if (CurrentTutorialState == TutorialStates.TutorialMenu)
        {
            // Back in the menu meanwhile, so don't resume
            yield break;
        }
		
		BoostController.Instance.turboDeactivated = false;
		PanelController2.Instance.DisplayTurboPanel(true);
		yield return new WaitForSeconds(0.3f);
		_tutorialInstructions.SetFingerActive(11, true);		
		InputController.Instance.CurrentState = InputController.ControlStates.Runner;		
		_runTutorialEvent = Messenger.TutorialEvents.Turbo;	
		
		// If no turbo was counted within 8 seconds, one success is added anyway, so the lesson
		// moves on to the swipe step.
		int lastSuccess = _tutorialSuccesses;
		yield return new WaitForSeconds(8.0f);
		if (lastSuccess == _tutorialSuccesses) _tutorialSuccesses++;			
	}	
	
	/// <summary>
	/// Swipe step. After the try press and 0.3 s it accepts jump, juke and truck swipes through
	/// RunControls and shows the swipe hint.
	/// </summary>
	private IEnumerator DelaySwipeEvent()
	{
		yield return new WaitForSeconds(1f);		
		_tutorialInstructions.AllFingersOff();
		GT_JoystickController.Instance.Recoil();
		_tutorialInstructions.InstructionsToCenter(true);
		_tutorialInstructions.SetInstructionsText("<color=yellow>Swipe</color> to jump, spin and truck!");
		_waitForTry = true;
		InputController.Instance.CurrentState = InputController.ControlStates.None;
		while (_waitForTry) yield return null;
        if (CurrentTutorialState == TutorialStates.TutorialMenu)
        {
            // Back in the menu meanwhile, so don't resume
            yield break;
        }
		yield return new WaitForSeconds(0.3f);		
		
		_runTutorialEvent = Messenger.TutorialEvents.SwipeJump;		
		_tutorialInstructions.SetSwipeActive(true, 0f);
		InputController.Instance.CurrentState = InputController.ControlStates.Runner;		
	}

	/// <summary>
	/// Called every frame in RunGame1. It keeps the QB within z -50..45 and x -17.5..17.5 by moving
	/// it back in play, and spawns a defender on each reset once successes exceed 7.
	/// </summary>
	private void MonitorRunGame()
	{
		// Place a check in here that mokes sure QB doesn't lask.  Otherwise spawn a new QB...
		Vector3 pos = Team_Offense.Instance.QB.transform.position;		
		if (pos.z > 45f || pos.z < -50f)
		{
			// The speed trail is turned off before the teleport, so it does not draw a streak
			// across the field.
			Team_Offense.Instance.QB.transform.FindChild("SpeedParticles").GetComponent<TrailRenderer>().enabled = false;
			ResetRunnerPos(Team_Offense.Instance.QB);
			if (_tutorialSuccesses > 7) SpawnDefender();
		}
		
		if (pos.x > 17.5f || pos.x < -17.5f)
		{
			Team_Offense.Instance.QB.transform.FindChild("SpeedParticles").GetComponent<TrailRenderer>().enabled = false;
			ResetRunnerPos(Team_Offense.Instance.QB);
			if (_tutorialSuccesses > 7) SpawnDefender();
		}
	}
	
	/// <summary>
	/// A runner past z -49 wraps to z 40; any other exit, including a side exit, goes to z -40.
	/// Example: leaving at z 46 gives z -40; leaving sideways at z -49.5 gives z 40.
	/// </summary>
	private void ResetRunnerPos(FP_Controller_Base runner)
	{
		if (runner.transform.position.z < -49f) runner.transform.position = new Vector3(0, 0f, 40f);
		else runner.transform.position = new Vector3(0, 0f, -40f);
	}
	
	/// <summary>
	/// Start-of-run reset. It reports PreSnapStart, returns any ball to its pool, restarts the
	/// camera blend, places the QB 3 units behind the line and undims the panel. The QB must exist
	/// here.
	/// </summary>
	private void ResetRunGame1(Football football)
	{
		Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PreSnapStart);				
		
		if (football != null) PoolManager.Pools["FootballSpawnPool"].Despawn(football.transform);
		
		//Camera
		GameplayCamera.GetComponent<SmoothBlend>().ForcePresnapStart();
		
		// Place QB in a position where it is easy to see...
		Team_Offense.Instance.QB.transform.position = new Vector3(0f, 0.1f, 
			DownAndDistanceController.Instance.LineOfScrimmage - 3.0f);		

		DimPanel(false);
	}
	#endregion
	
	// END TUTORIAL STATE
	protected virtual IEnumerator EndTutorial()
	{		
		CleanUpAll();
		
		PanelController2.Instance.HidePanel("TutorialInstructions");
		PanelController2.Instance.HidePanel("TutorialMenu");
		AudioController.Stop("BreathingLoop");
		
		Analytics.PassCheckpoint("FinishedTutorial");
		// Completion is stored again here, for players who reach this state without passing the
		// RunGame1 snap.
		RCPrefs.SetEncryptedInt("TutorialCompleted", 1);			
		GT_Achievements.ReportAchievement("gt2_ac_trainingcamp");
		yield return null;
		yield return null;		
		// First finish only: the coach dialog's "PLAY" button calls LaunchTutorialGame by name,
		// and the flag is set so later finishes skip the dialog.
		if (RCPrefs.GetEncryptedInt("TutorialGamePlayed") == 0)
		{
			RCPrefs.SetEncryptedInt("TutorialGamePlayed", 1);
			GameObject cPanelGO = PanelController2.Instance.FetchPanelGameObject("Characters");
			UIMenuController_Characters2 cPanel = cPanelGO.GetComponent<UIMenuController_Characters2>();
			cPanel.GetComponent<Panel_Base>().ShowPanel(false);
			cPanel.SetCharacterDialogue(UIMenuController_Characters2.DialogueType.Coach, 
				"Nice Job!", 
				"Come back anytime to practice. Now try it in a real game.", 
				"hide", "PLAY", "LaunchTutorialGame", 
				0, this.gameObject);

			PanelController2.Instance.HidePanel("TutorialMenu");
		}
		else 
		{
			// Later finishes switch straight to the menu, so the wait loop below is skipped and
			// Tutorial() starts TutorialMenu.
			CurrentTutorialState = TutorialStates.TutorialMenu;
		}
		
		PanelController2.Instance.HidePanel("TutorialInstructions");
		while (CurrentTutorialState == TutorialStates.EndTutorial) yield return null;

		yield return null;
		
		// Hidden again after the wait, once the tutorial state has moved on.
		PanelController2.Instance.HidePanel("TutorialInstructions");
		
	}	
	
	//===============================*
	//                                *
	// GAME CONTROLLER MESSANGES      *
	//                                *
	//===============================*	
	#region GAME CONTROLLER MESSANGES

	// This is what is called when something fails or passes.
	protected override IEnumerator Incomplete(Football football)
	{
		// Called on an incomplete pass. The basic-pass reset is started in parallel, and the
		// receiver lessons count a miss and reset the play after a further 0.8 s.
		_tutorialInstructions.AllFingersOff();
		if (CurrentTutorialState == TutorialStates.BasicPass ||
		    CurrentTutorialState == TutorialStates.BulletPass)
		{
			// Runs alongside this coroutine. BasicPass and BulletPass count their attempts in
			// Passed, not here.
			StartCoroutine(ResetBasicPass(football));
		}
		yield return new WaitForSeconds(0.4f);
		
		if (CurrentTutorialState == TutorialStates.ReceiverPass1)
		{
			// A miss is counted here only for the receiver lessons.
			_tutorialAttempts++;
			Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PlayEnd);
			
			yield return new WaitForSeconds(0.8f);
			
			// Checked again after the wait, because the player may have left the lesson in the
			// meantime.
			if (CurrentTutorialState == TutorialStates.ReceiverPass1) ResetReceiver1(football);
		}
		
		else if (CurrentTutorialState == TutorialStates.HotRoutes)
		{
			_tutorialAttempts++;
			Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PlayEnd);
			
			yield return new WaitForSeconds(0.8f);
			
			if (CurrentTutorialState == TutorialStates.HotRoutes) ResetHotroutes(football);
		}		
		
		yield return null;	
	}
	
	/// <summary>
	/// Counts run-control input only for the step currently being taught. Any of the four swipe
	/// moves completes the swipe step, and a Turbo event completes the turbo step.
	/// </summary>
	protected override IEnumerator RunControls(Messenger.TutorialEvents tutorialRunEvent, FP_Controller_Base player)
	{
		if (_runTutorialEvent == Messenger.TutorialEvents.SwipeJump)
		{
			if (tutorialRunEvent == Messenger.TutorialEvents.SwipeJukeLeft || 
			    tutorialRunEvent == Messenger.TutorialEvents.SwipeJukeRight ||
			    tutorialRunEvent == Messenger.TutorialEvents.SwipeJump ||
			    tutorialRunEvent == Messenger.TutorialEvents.SwipeTruck)
			{
				_tutorialSuccesses += 1;
			}
		}
		
		if (_runTutorialEvent == Messenger.TutorialEvents.Turbo &&
		    tutorialRunEvent == Messenger.TutorialEvents.Turbo)
			{
				_tutorialSuccesses += 1;
			}
		
		yield return null;
	}

	/// <summary>
	/// Joystick step only. It waits until no finger is touching the screen, then counts one
	/// success, so a full touch and release is needed.
	/// </summary>
	protected override IEnumerator Joystick()
	{
		if (_runTutorialEvent != Messenger.TutorialEvents.Joystick) yield break;
		
		_tutorialInstructions.AllFingersOff();
		bool pressed = true;
		while(pressed)
		{
			if (Input.touchCount == 0) pressed = false;
			yield return null;
		}
		_tutorialSuccesses++;
	}

	// This is what is called when something fails or passes.
	protected override IEnumerator Catch(FP_Controller_Base ballCarrier)
	{
		_tutorialInstructions.AllFingersOff();
		if (!ballCarrier.tag.Equals("OffensivePlayer")) yield break;
		
		if (CurrentTutorialState == TutorialStates.ReceiverPass1)
		{
			// Below four successes, each catch completes a route step and restarts the attempt
			// count for the next step.
			if (_tutorialSuccesses < 4)
			{
				_tutorialSuccesses++;
				_tutorialAttempts = 0;
			}
			else if (_tutorialSuccesses == 4)
			{
				// At the dive step a plain catch counts as an attempt; only Dive completes the
				// step.
				_tutorialAttempts++;
			}
			
			yield return new WaitForSeconds(0f);
			Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PlayEnd);
			yield return new WaitForSeconds(1.3f);
			// The play is reset after 1.3 s, provided the lesson is still ReceiverPass1.
			if (CurrentTutorialState == TutorialStates.ReceiverPass1) ResetReceiver1(null);
		}
		
		else if (CurrentTutorialState == TutorialStates.HotRoutes)
		{
			// A caught hot route does not change the counters here; the HotRoute callback counts
			// success.
			yield return new WaitForSeconds(0f);
			Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PlayEnd);
			yield return new WaitForSeconds(1.3f);
			if (CurrentTutorialState == TutorialStates.HotRoutes) ResetHotroutes(null);
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Run lesson only. It idles the defender, waits 2 s, holds the QB still until it is standing
	/// again, then gives runner control back.
	/// </summary>
	protected override IEnumerator Down(FP_Controller_Base ballCarrier)
	{
		_tutorialInstructions.AllFingersOff();
		if (CurrentTutorialState == TutorialStates.RunGame1)
		{
			if (_defender != null) _defender.CurrentState = FP_Controller_Base.PlayerStates.Idle;
			
			yield return new WaitForSeconds(2.0f);
			// The arrival type is set to Tackled before motion is stopped each frame.
			Team_Offense.Instance.QB.Motor.MyArrivalType = FP_Motor.ArrivalType.Tackled;
			while (!Team_Offense.Instance.QB.Avatar.isStanding) 
			{
				Team_Offense.Instance.QB.Motor.StopMotion();
				yield return null;
			}
			
			// Control is only restored if the scene is still in the Tutorial state after the wait.
			if (CurrentState == SceneStates.Tutorial)
			{			
				SpawnDefender();
				Team_Offense.Instance.QB.CurrentState = FP_Controller_Base.PlayerStates.RunToEndzone;
				InputController.Instance.CurrentState = InputController.ControlStates.Runner;
				SpawnDefender();
				yield return new WaitForSeconds(1.0f);
			}
		}
		
		yield return null;
	}
	
	/// <summary>
	/// A dive at the dive step (four successes) completes it, moving successes to 5 and clearing
	/// attempts.
	/// </summary>
	protected override IEnumerator Dive(Football football, FP_Controller_Base player)
	{
		if (CurrentTutorialState == TutorialStates.ReceiverPass1 && _tutorialSuccesses == 4)
		{
			_tutorialSuccesses++;
			_tutorialAttempts = 0;
		}
		yield return null;
	}
	
	/// <summary>
	/// Called when the ball is thrown. It shows any queued swipe finger, counts a throw for the two
	/// basic passing lessons, then runs the base class's Passed.
	/// </summary>
	protected override IEnumerator Passed(Football football)
	{
		_tutorialInstructions.AllFingersOff();
		// Shows the swipe finger queued at the dive step, now that the ball is in the air.
		EngageSwipeFinger();
		
		if (CurrentTutorialState == TutorialStates.BasicPass ||
		    CurrentTutorialState == TutorialStates.BulletPass)
		{
			_tutorialAttempts++;
		}
		else if (CurrentTutorialState == TutorialStates.ReceiverPass1 && _tutorialSuccesses == 4)
		{
			PlaySwipeAnim("SwipeJump");
		}
		yield return base.Passed(football);
	}

	/// <summary>
	/// Gameplay callback overload, separate from the parameterless BulletPass state coroutine. It
	/// counts a success only while the tutorial is in the BulletPass lesson.
	/// </summary>
	protected override IEnumerator BulletPass(Football football, FP_Controller_Base player)
	{
		if (CurrentTutorialState == TutorialStates.BulletPass)
		{
			_tutorialSuccesses++;
		}
		
		yield return null;
	}


	/// <summary>
	/// Called on the snap. It shows the queued route finger and hides the snap label. In RunGame1
	/// the snap counts as a step (-2 to -1); in other lessons the panel is dimmed for the play.
	/// </summary>
	protected override IEnumerator Snapped(Football football)
	{
		EngageRouteFinger();
		if (CurrentTutorialState == TutorialStates.RunGame1)
		{
			_tutorialSuccesses++;
			Debug.Log("Increased Success count to: " + _tutorialSuccesses);
		}
		else
		{
			DimPanel(true);
		}
		
		_tutorialInstructions.SetSnapBallLabelActive(false);
		yield return null;
	}	
	
	/// <summary>
	/// In RunGame1 the scramble is a step (-1 to 0), which starts the joystick part.
	/// </summary>
	protected override IEnumerator QBScramble(FP_Controller_Base ballCarrier)
	{
		if (CurrentTutorialState == TutorialStates.RunGame1)
		{
			_tutorialSuccesses++;
		}
		yield return null;
	}
	
	/// <summary>
	/// Each hot route made during the HotRoutes lesson counts as one success.
	/// </summary>
	protected override IEnumerator HotRoute(FP_Controller_Base player)
	{
		if (CurrentTutorialState == TutorialStates.HotRoutes)
		{
			_tutorialSuccesses++;
		}
		yield return null;
	}
	
	#endregion

	//===============================*
	//                                *
	// TUTORIAL INSTRUCTIONS          *
	//                                *
	//===============================*	
	#region TUTORIAL INSTRUCTIONS
	
	private void CleanUpAll()
	{
		// Full reset used when a lesson ends or is left. It clears the team, sets all counters to
		// -99, releases any try-button wait, turns input off, and clears the instruction widgets,
		// turbo panel and route splines.
		Debug.Log("In Clean up All from Scene Script");
		Team_Offense.Instance.ClearTeam();
		_tutorialAttempts = -99;
		_tutorialSuccesses = -99;
		_lastSuccess = -99;
		_lastAttempt = -99;
		// Releases any coroutine spinning in WaitForTryButton or a Delay step.
		_waitForTry = false;
		InputController.Instance.CurrentState = InputController.ControlStates.None;
		
		_tutorialInstructions.CleanUpAllInstructions();		
		
		PanelController2.Instance.DisplayTurboPanel(false);
		CleanUpRoutes();
	}
	
	private void CleanUpRoutes()
	{
		// These may have been left around from the drawing of the routes - destroy them if they are around
		Object[] routePaths = FindObjectsOfType(typeof(RageSpline));
		// Every RageSpline object in the scene is destroyed, not only the ones this script drew.
		foreach (RageSpline path in routePaths) 
		{
			if (path.gameObject != null) Destroy(path.gameObject);
		}
	}	
	
	private void InitializeTutorialInstructions()
	{
		// Common lesson start: instructions visible and undimmed, with no fingers, arrows, snap
		// label or advance button.
		_tutorialInstructions.SetInstructionsActive(true);
		_tutorialInstructions.DimPanel(false);
		_tutorialInstructions.AllFingersOff();
		_tutorialInstructions.AllArrowsOff();
		_tutorialInstructions.SetSnapBallLabelActive(false);
		_tutorialInstructions.SetAdvanceButtonActive(false);
	}
	
	private void SwapInstructionColor()
	{
		DimPanel(false);
		// Toggle keyed on the red channel. A label with red below 1 becomes white, and one with
		// full red (such as white) becomes GT_Colors.GTMenuGreen.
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
	/// Wrapper over the panel's dimming. Snapped dims the panel during a play, and the resets undim
	/// it.
	/// </summary>
	private void DimPanel(bool shouldDim)
	{
		_tutorialInstructions.DimPanel(shouldDim);
	}
	
	private void DisplayInstructions(bool isVisible, bool animate)
	{
		// Turn the panel on or off...
		PanelController.Instance.ShowPanel("Panel-TutorialInstructions",false);
	}
	
	/// <summary>
	/// Spins each frame until TryButtonPressed, MenuFromButton or CleanUpAll clears the flag.
	/// </summary>
	private IEnumerator WaitForTryButton()
	{
		_waitForTry = true;
		while (_waitForTry) yield return null;
	}
	
	/// <summary>
	/// Shows the queued route finger once, then clears the queue, so later snaps show nothing until
	/// SetRouteFinger is called again.
	/// </summary>
	private void EngageRouteFinger()
	{
		if (_routeFingerID < 0) return;
		_tutorialInstructions.SetFingerActive(_routeFingerID, true, _routeFingerDelay);
		_routeFingerID = -1;
	}
	
	/// <summary>
	/// Only queues the hint; EngageRouteFinger shows it at the next snap.
	/// </summary>
	private void SetRouteFinger(int fingerID, float fingerDelay = 0)
	{
		_routeFingerID = fingerID;
		_routeFingerDelay = fingerDelay;
	}
	
	/// <summary>
	/// Shows the queued swipe finger once, at the next throw, and clears the queue.
	/// </summary>
	private void EngageSwipeFinger()
	{
		if (_swipeFingerID < 0) return;
		_tutorialInstructions.SetFingerActive(_swipeFingerID, true, _swipeFingerDelay);
		_swipeFingerID = -1;
	}
	
	/// <summary>
	/// Only queues the hint; EngageSwipeFinger shows it from Passed.
	/// </summary>
	private void SetSwipeFinger(int fingerID, float fingerDelay = 0)
	{
		_swipeFingerID = fingerID;
		_swipeFingerDelay = fingerDelay;
	}
	#endregion
	
	//===============================*
	//                                *
	// GAMEPLAY UI MESSANGES          *
	//                                *
	//===============================*	
	#region MESSANGES
	public void AdvanceToTutorial()
	{
		// Target of the intro dialog's "SHOW ME" button, which calls it by name.
		CurrentState = SceneStates.Tutorial;
	}
	
	/// <summary>
	/// Advance button handler. The running lesson sees the flag on its next frame and moves to its
	/// next lesson.
	/// </summary>
	public void TutorialAdvance()
	{
		_advanceToNextState = true;
	}
	
	/// <summary>
	/// Try button handler; it releases whichever wait is pending.
	/// </summary>
	public void TryButtonPressed()
	{
		_waitForTry = false;
	}
	
	/// <summary>
	/// Jumps to tutorialTestingState. The running lesson exits because of the flag and, since its
	/// state no longer matches, cleans up.
	/// </summary>
	public void ResetFromButton()
	{
		_currentTutorialState = tutorialTestingState;
		_advanceToNextState = true;
	}
	
	/// <summary>
	/// Also releases a pending try wait, so a lesson stuck waiting can notice the menu state and
	/// exit. The Delay coroutines check for this state after their wait.
	/// </summary>
	public void MenuFromButton()
	{
		_currentTutorialState = TutorialStates.TutorialMenu;
		_waitForTry = false;
	}

	/// <summary>
	/// Called by name from the end-of-tutorial dialogs.
	/// </summary>
	public void LaunchTutorialGame()
	{
		StartCoroutine(LaunchTutorialGame_CR());
	}

	/// <summary>
	/// Starts the tutorial game, then hides the lesson menu one frame later.
	/// </summary>
	public IEnumerator LaunchTutorialGame_CR()
	{
		GameplayFileManagement.LaunchTutorialGame();
		yield return null;
		PanelController2.Instance.HidePanel("TutorialMenu");		
	}
	#endregion
	
	//===============================*
	//                                *
	// FSM STATES                     *
	//                                *
	//===============================*
	#region FSM STATES	
	protected override IEnumerator IntroStarted()
	{						
		// After one frame, tutorialMode follows the current game mode, replacing the value forced
		// in Awake.
		yield return null;					
		
		if (GT_GameModeController.Instance.CurrentGameMode == GT_GameModeController.GameModes.Tutorial)
		{
			tutorialMode = true;				
		}
		else
		{
			tutorialMode = false;
		}
	}
	
	/// <summary>
	/// Only the offense is loaded for this scene.
	/// </summary>
	protected override void LoadTeams()
	{
		Team_Offense.Instance.LoadTeam();
		
		// Don't care about the defender in this game.
		if (Team_Defense.Instance.enabled) 
		{
			
		}
	}
	
	// INTRO STATE		
	// Called when state is entered...
	protected virtual IEnumerator Instructions()
	{
		yield return null;
	}

	// GAMERUNNING STATE	
	protected virtual IEnumerator GameRunning()
	{
		// Starts gameplay, then holds the state until something changes CurrentState.
		GameplayController_Base.Instance.StartGamePlay();
		
		while (CurrentState == SceneStates.GameRunning)
		{
			yield return null;
		}
	}
	
	// GAMEOVER STATE
	// This is external.  It is called from other story objects...	
	protected virtual IEnumerator GameEnd()
	{
		// Holds the GameEnd state for at most about one second of frame time, then returns;
		// UpdateStates then restarts the current state.
		float modeTimer = 1f;		
		while (CurrentState == SceneStates.GameEnd && modeTimer > 0)
		{
			// Wait for some dialog?
			modeTimer -= Time.deltaTime;
			yield return null;
		}	
	}
	
	protected virtual IEnumerator QuitGame()
	{				
		yield return null;
	}
	
	protected virtual IEnumerator GameSummary()
	{				
		yield return null;
	}
	
	// This is just here for when you have a score in the end of tutorial or game...""
	protected virtual void ReturnToMainMenu()
	{
		// Load the main menu
		Application.LoadLevel(Settings.MainMenu);
	}
	
	// MENUS STATE
	protected virtual IEnumerator Menus()
	{					
		// Input is off and the named SpawnDefenderDelay coroutine is stopped before the end
		// dialog.
		InputController.Instance.CurrentState = InputController.ControlStates.None;
		StopCoroutine("SpawnDefenderDelay");
		yield return null;
		
		AudioController.Stop("BreathingLoop");		
		Analytics.PassCheckpoint("FinishedTutorial");
		GT_Achievements.ReportAchievement("gt_ac_trainingcamp");
		// The choice of dialog uses a milestone status, not the encrypted "TutorialGamePlayed"
		// preference that EndTutorial checks.
		int tutorialGamePlayed = MilestonesController.GetMilestoneStatus("TutorialGamePlayed");		
		if (tutorialGamePlayed  == 0)
		{
			PanelController.Instance.ShowCharacterPanel(UIMenuController_Characters2.DialogueType.Coach, 
				"Nice Job!", 
				"Run controls work for Receivers too.   Now try it in a real game", 
				"hide", 
				"PLAY", "LaunchTutorialGame", this.gameObject);
		}
		
		else
		{
			PanelController.Instance.ShowCharacterPanel(UIMenuController_Characters2.DialogueType.Coach, 
				"Good Work!", 
				"Come back anytime to practice.   Now back in there for a real game.", 
				"hide", 
				"OK", "ReturnToMainMenu", this.gameObject);
			
		}

		yield return new WaitForSeconds(0.25f);
		// After a short delay, the instruction panel is dismissed without animation; the state
		// then holds until it changes.
		PanelController.Instance.DismissPanelNoAnimation("Panel-TutorialInstructions");
		while (CurrentState == SceneStates.Menus) yield return null;
	}
	
	protected override IEnumerator GameQuit()
	{
		// A quit from gameplay becomes the QuitGame scene state.
		CurrentState = SceneStates.QuitGame;
		yield return null;
	}
	
	protected override IEnumerator GameOver()
	{	
		// The scene state is switched to GameEnd before the base class's GameOver runs.
		CurrentState = SceneStates.GameEnd;
		
		yield return base.GameOver();		
	}
	
	#endregion
	
	//===============================*
	//                                *
	// CAMERA MESSAGES                *
	//                                *
	//===============================*
	
	public void ShowIntroObjects()
	{

	}
	
	public void IntroLineUpPlayers()
	{
	}
	
	#endregion
	
	//===============================*
	//                                *
	// SINGLETON ACCESS               *
	//                                *
	//===============================*		
	#region SINGLETON ACCESS
	
	public static SceneScript_Tutorial2 Instance
	{
		get
		{
			
			// Unity's bool conversion treats a destroyed component as missing, so a stale instance
			// is looked up again.
			if(!_instance)
			{
				// check if a SceneScript_Tutorial is already available in the scene graph
				SceneScript_Tutorial2[] controllers = FindObjectsOfType(typeof(SceneScript_Tutorial2)) as SceneScript_Tutorial2[];
				// If several controllers exist, the first one returned by FindObjectsOfType is
				// used.
				if(controllers.Length > 0)
				{
					// set our singleton instance
					_instance = controllers[0];
				}
			}
			
			// if we do not have an instance, create one
			if (_instance == null)
			{
				// Create a new scene script object
				GameObject gameObj = new GameObject();
				// No controller is in the scene, so a new one is created on a fresh GameObject.
				_instance = gameObj.AddComponent<SceneScript_Tutorial2>();
				gameObj.name = "__SceneScriptController";	               
			}
			
			// _instance comes from SceneScript_Base, so it is cast to this type on the way out.
			return (SceneScript_Tutorial2)_instance;	
		}
	}
	#endregion
}
