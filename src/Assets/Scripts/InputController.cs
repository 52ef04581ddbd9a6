/*
 * Turns touch, mouse and editor keyboard input into football actions for the current play:
 * throwing passes, hot-routing receivers, QB scrambles, and steering the ball carrier with a
 * virtual joystick or directional swipes. A coroutine state machine runs the coroutine whose
 * method name matches CurrentState. Messenger event overrides (Snapped, Catch, Passed, PlayEnd and
 * others) change CurrentState, and each state coroutine loops until the state moves on. In Pass,
 * PassRush, Runner and BallInAir, UpdateSwipe runs each frame: it starts a gesture on a fresh
 * touch and routes it to pass handling, runner control or in-air receiver control. Gesture points
 * live in one shared history list in adjusted unit coordinates, which these paths fill, read and
 * reset.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputController : MessengerEnabledBehavior
{
	/// <summary>
	/// Copied into _specialMoveThreshold by RunnerControlUsesJoystick. A per-frame finger move
	/// shorter than this, in adjusted unit coordinates, keeps the runner in joystick mode.
	/// </summary>
	private const float _swipeDistThreshold = 0.1f;
	private const float _swipeTimeThreshold = 1f;
	/// <summary>
	/// Seconds after a runner touch ends during which a new touch near the last point continues the
	/// old gesture instead of starting a new one.
	/// </summary>
	private const float _offsetThumbstickTimerReset = 0.35f;
	private const int _runControlStationaryTurboThreshold = 1;
	/// <summary>
	/// Cache behind the Instance property; filled from the scene or by creating a component on
	/// demand.
	/// </summary>
	private static InputController _instance;

	public UISprite touchMarker;
	public Transform passorigina;// marker referenced by the player to know where the "pass" position is...the ball is spawned at this point
	public Transform swipeMarker;
	public UILabel stateLabel;
	/// <summary>
	/// When false, a pass touch that is not a scramble ends pass handling without throwing.
	/// GameStartedFromSS turns it back on.
	/// </summary>
	public bool touchPassEnabled = true;
	/// <summary>
	/// Gates both scramble paths: a touch inside _scrambleQBRect, and a swipe that lands on the QB
	/// during the pass window.
	/// </summary>
	public bool qbScrambleEnabled = true;
	public float CatchHeight = 1f;
	public GameObject passFootball;
	public GameObject landingPointPrefab;
	public UILabel reportPassState;
	public UILabel reportSwipeActive;
	/// <summary>
	/// When set, touches over UI are ignored by pass handling and ThrowBall, UpdateSwipe clears the
	/// gesture while the state is None, and the first joystick frame reports a tutorial event.
	/// </summary>
	public bool tutorialInputMode = false;

	/// <summary>
	/// Last touch read by any method. Several methods read its phase or position later, so it can
	/// hold a touch from an earlier frame.
	/// </summary>
	private int _touchFingerId;
	private float _throwingPower;
	private UnityEngine.Touch _currentTouch;
	private SwipeTypes _swipeType;
	private FP_Controller_QB _qb;
	private ControlStates _currentState;
	private ControlStates _prevState;
	private FP_Controller_Base _player;
	/// <summary>
	/// True while a Runner or BallInAir gesture is being tracked. Pass gestures never set it; they
	/// run in HandlePassModeInput_CR instead.
	/// </summary>
	private bool _swipeIsActive;
	private bool _mousePass;
	/// <summary>
	/// Set while HandlePassModeInput_CR runs its gesture window. UpdateSwipe refuses to start
	/// another pass while it is set.
	/// </summary>
	private bool isExecutingPass;
	/// <summary>
	/// Set by a double tap, or by a right click in mouse mode, during the pass window. ThrowBall
	/// then boosts power, pushes the landing point back further and picks the other trail setup.
	/// Cleared after each throw attempt.
	/// </summary>
	private bool _isBulletPass;
	private bool isEngagingTurbo;
	/// <summary>
	/// True for 0.5 s after the snap. A pass touch during that time is dropped.
	/// </summary>
	private bool _postSnapPassDelay;
	/// <summary>
	/// Together with _minThrowingPower, the band that a QB's ThrowPower attribute is mapped into.
	/// _throwingPowerRangeModifier sets how far distance can move power around that value.
	/// </summary>
	private float _maxThrowingPower = 18.5f;
	private float _minThrowingPower = 15.5f;
	private float _throwingPowerRangeModifier = 0.25f;
	private float _throwTolerance = 0.15f;
	private bool _touchBegan;
	private Vector2 _swipeStartPos = Vector2.zero;
	private Vector2 _swipeEndPos = Vector2.zero;
	/// <summary>
	/// Gesture points in GT_Helpers.AdjustedUnitPos space. In runner mode, index 0 is the joystick
	/// centre; in pass mode, index 0 is where the pass touch started.
	/// </summary>
	private List<Vector2> _swipePointHistory;
	private GameObject _landingPointMarker;
	protected bool _fsmRunning;
	private Camera _uiCamera;
	/// <summary>
	/// Normalized rectangle: x from 0.3 to 0.7 and y from 0 to 0.3 in GT_Helpers.UnitPos
	/// coordinates. Touches inside it scramble the QB, and a pass whose first point is inside it is
	/// not thrown.
	/// </summary>
	private static Rect _scrambleQBRect = new Rect(0.3f, 0f, 0.4f, 0.3f);
	private GUIStyle _inputFeedbackStyle;
	private string _inputFeedbackGUI;
	private float _inputFeedbackTimer;
	public string debugText = string.Empty;
	private Texture _touchIndicator;
	/// <summary>
	/// Set once in Awake from the current resolution.
	/// </summary>
	private static float screenAspectRatio = 1f;
	private float _stationaryResetTimer;
	/// <summary>
	/// Counts down from _offsetThumbstickTimerReset after a runner touch ends. While above zero, a
	/// new touch may resume the previous joystick.
	/// </summary>
	private float _offsetThumbstickTimer;
	private int _doubleTapCount;
	/// <summary>
	/// Allows one turbo TapStart per touch. Set on Began, cleared once turbo fires, on Moved, or on
	/// Ended.
	/// </summary>
	private bool _turboAvailble;
	/// <summary>
	/// RunnerControlUsesJoystick overwrites this with _swipeDistThreshold before each comparison.
	/// </summary>
	private float _specialMoveThreshold = 50f;
	/// <summary>
	/// Once more than this many joystick frames have passed since the touch began, even long
	/// per-frame moves stay in joystick mode.
	/// </summary>
	private int _swipeLockThreshold = 3;
	private int _specialMoveSwipeLockCount;
	private bool _snapStart;
	private GT_JoystickController Joystick;
	/// <summary>
	/// Counts the frames of a runner touch without movement. Set to 1 on Began, and turbo fires
	/// when it is above 1 on a Stationary frame.
	/// </summary>
	private int _runControlStationaryTurboCount = 0;
	
	protected void Awake()
	{
		// FindObjectsOfType includes this object, so a length above one means another controller
		// already exists.
		InputController[] instances = FindObjectsOfType(typeof(InputController)) as InputController[];
		
		if (instances.Length > 1)
		{
			Debug.LogError("There are multiple Input Controllers!");
			Destroy(this.gameObject);
		}
		
		if (this != null)
		{
			GT_Helpers.AttachToRootController(gameObject);
		}
		
		// Computed once; a later resolution change does not update it.
		screenAspectRatio = (float)Screen.width / (float)Screen.height;
	}
	
	// Use this for initialization
	protected IEnumerator Start ()
	{
		// Preloads the pass football prefab into the object pool before play starts.
		ObjectPoolController.Preload(passFootball);
		
		// The state is set, and ResetSwipe allocates _swipePointHistory, before StartFSM. The
		// first state coroutine (None) and any later UpdateSwipe call therefore find a valid list.
		CurrentState = ControlStates.None;
		
		ResetSwipe();
		
		StartFSM();
		
		InitFeedbackStyle();
		
		yield return null;
	}
	
	public override void OnEnable()
	{
		base.OnEnable();
		if (_touchIndicator == null)
		{
			_touchIndicator = Resources.Load("Input/TouchIndicator") as Texture;
		}
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
	}

	// Update is called once per frame
	void Update ()
	{
		// Optional debug labels that show the controller state and the gesture flag each frame.
		if (reportPassState != null)
		{
			reportPassState.text = CurrentState.ToString();
		}
		
		if (reportSwipeActive != null)
		{
			reportSwipeActive.text = "SwipeActive: " + _swipeIsActive;
		}
		
		// Shows the touch marker for the first finger unless it is already visible. A missing
		// marker returns early and also skips the editor checks below for that frame.
		if (Input.touchCount > 0)
		{
			if (touchMarker == null)
			{
				return;
			}
			
			if (!touchMarker.gameObject.activeSelf)
			{
				StartCoroutine(DelayTouchMarkerDisplay(Input.touches[0].position));
			}
		}
		
		// Editor only: right-click release acts as a pass touch, and keyboard hot keys send
		// swipes.
		if (Application.isEditor)
		{
			CheckForMousePass();
			CheckHotKeys();
		}
	}

	private void OnGUI()
	{
		// Counts down the feedback message timer before the label is drawn, so an expired message
		// disappears on the same pass.
		CheckClearTime();
		GUI.Label(new Rect(10f, 10f, 200f, 100f), _inputFeedbackGUI, _inputFeedbackStyle);
	}
	
	private void InitFeedbackStyle()
	{
		_inputFeedbackStyle = new GUIStyle();
		_inputFeedbackStyle.normal.textColor = Color.red;
		_inputFeedbackStyle.fontSize = 20;
	}
	
	private void CheckClearTime()
	{
		if (_inputFeedbackGUI == null)
		{
			return;
		}
			
		// SetInputFeedback sets the timer to 3. Each call takes away Time.deltaTime, and the
		// message is cleared once the timer reaches zero.
		_inputFeedbackTimer = (_inputFeedbackTimer) <= 0 ? 0 : _inputFeedbackTimer - Time.deltaTime;

		if (_inputFeedbackTimer <= 0)
		{
			_inputFeedbackGUI = null;
		}
	}
	
	private void SetInputFeedback(string message)
	{
		_inputFeedbackTimer = 3f;
		_inputFeedbackGUI = message;
			
		// Alternates red and yellow with each message, so two messages in a row have different
		// colours.
		if (_inputFeedbackStyle.normal.textColor == Color.red)
			_inputFeedbackStyle.normal.textColor = Color.yellow;
		else
			_inputFeedbackStyle.normal.textColor = Color.red;
	}

	private void DrawQBRect()
	{
		// Converts the normalized rect to GUI pixels, centred horizontally and anchored to the
		// screen bottom, because GUI y grows downward. On 1000x800 this gives x0 = 500 − 200 =
		// 300, width 400, y0 = 800 − 240 = 560, height 240.
		float realRectX0 = (Screen.width * 0.5f) - (_scrambleQBRect.width * Screen.width * 0.5f);
		float realRectY0 = Screen.height - (_scrambleQBRect.height * Screen.height);
		float realRectWidth = Screen.width * _scrambleQBRect.width;
		float realRectHeight = Screen.height * _scrambleQBRect.height;
		
		GUI.Box(new Rect(realRectX0, realRectY0, realRectWidth, realRectHeight), string.Empty, GUI.skin.box);
	}
	
	
	protected virtual void StartFSM()
	{
		// Started by string name, so it can be found by that same name.
		StartCoroutine("UpdateStates");
	}
	
	protected virtual IEnumerator UpdateStates()
	{
		_fsmRunning = true;

		do
		{
			// Runs the coroutine named after the current state and waits for it to return, so
			// every ControlStates value needs an IEnumerator method of the same name. _prevState
			// then receives the state that will run next.
			yield return StartCoroutine(CurrentState.ToString());
			_prevState = CurrentState;
		} while(_fsmRunning);
		
		yield return null;
	}

	protected virtual IEnumerator PassDelay()
	{
		// Holds the machine idle while HandlePassModeInput_CR owns the pass window. Leaving Pass
		// for this state also stops UpdateSwipe from starting a second pass.
		while (CurrentState == ControlStates.PassDelay)
		{
			yield return null;
		}
	}
	
	protected virtual IEnumerator None()
	{
		_touchBegan = false;

		while (CurrentState == ControlStates.None)
		{
			// Clears _touchBegan once no finger is down, so the next touch is treated as fresh.
			if (Input.touchCount < 1)
			{
				//make sure we don't think we pressed down on the screen while we
				//were dragging a control earlier
				_touchBegan = false;
			}
			
			yield return null;
		}
	}
	
	protected virtual IEnumerator Pass()
	{
		// Cleared on entry so a Runner or BallInAir gesture left over from the last play does not
		// carry into pass input.
		_swipeIsActive = false;

		while (CurrentState == ControlStates.Pass)
		{
			UpdateSwipe();
			yield return null;
		}
	}
	
	protected virtual IEnumerator PassRush()
	{
		while (CurrentState == ControlStates.PassRush)
		{
			UpdateSwipe();
			yield return null;
		}
	}
	
	protected virtual IEnumerator PreSnap()
	{
		// Single-touch input from the pre-snap state onward, so Input.touches[0] is the only
		// finger the handlers read.
		Input.multiTouchEnabled = false;

		yield return StartCoroutine(WaitForSnap());

		// A snap is reported only if the wait ended with the state still PreSnap. If quitting or
		// another event changed the state, nothing is reported. The Snapped override moves the
		// state to Pass.
		if (CurrentState == ControlStates.PreSnap)
		{
			//snapFired
			Messenger.ReportBallEvent(Messenger.BallEvents.Snapped, null);
		}

	}
	
	protected virtual IEnumerator Runner()
	{
		while (CurrentState == ControlStates.Runner)
		{
			UpdateSwipe();
			yield return null;
		}
	}
	
	protected virtual IEnumerator BallInAir()
	{
		while (CurrentState == ControlStates.BallInAir)
		{
			UpdateSwipe();
			yield return null;
		}
	}
	
	protected virtual IEnumerator SelectingPlayer()
	{
		// Shows the selection panel and polls each frame until a tap or click on a player starts a
		// solo boost, then returns to PreSnap.
		PanelController.Instance.ShowSubPanel("Panel-SelectPlayer");

		while (!CheckForSelectedPlayer())
		{
			yield return null;
		}

		PanelController.Instance.DismissPanel("Panel-SelectPlayer");
		CurrentState = ControlStates.PreSnap;
		
	}
	
	public void SnapPressed()
	{
		// Hook for the on-screen snap button; WaitForSnap polls the flag.
		_snapStart = true;
	}

	private IEnumerator WaitForSnap()
	{
		// Cleared on entry, so a press made before this wait does not count as a snap.
		_snapStart = false;

		yield return null; //skip the frame where the PanelController will redefine buttons
		
		PanelController2.Instance.ShowPanel("SnapStart", false);
		// Ends on the snap button, a state change, or, in the editor only, the up arrow.
		while (!_snapStart && CurrentState == ControlStates.PreSnap && !KeySnapDown()) 
		{
			yield return null;
		}

		PanelController2.Instance.HidePanel("SnapStart", false);

		// The post-snap pass delay starts whenever this wait ends, including when it ended because
		// the state changed.
		StartCoroutine("PostSnapPassDelay");

		
	}
	
	private IEnumerator PostSnapPassDelay()
	{
		// MiniGame1 has no post-snap delay, so a pass can start right after the snap.
		if (GT_GameModeController.Instance.CurrentGameMode == GT_GameModeController.GameModes.MiniGame1)
			yield break;
		
		_postSnapPassDelay = true;
		
		float delayTime = 0.5f;
		
		while (delayTime > 0)
		{
			delayTime -= Time.deltaTime;
			yield return null;
		}

		_postSnapPassDelay = false;
	}
	
	
	private void UpdateSwipe()
	{
		// In tutorial mode, a None state wipes the gesture so tutorial steps start clean.
		if (tutorialInputMode)
		{
			if(CurrentState == ControlStates.None)
			{
				_touchBegan = false;
				_swipeIsActive = false;
				_swipePointHistory.Clear();
				_swipeType = SwipeTypes.None;	

				return;
			}
		}
		// Keyboard axes are polled every frame before any touch handling.
		TestingNewInputs();
		
		if (!_swipeIsActive)
		{			
			if (Input.touchCount == 1)
			{				
				_currentTouch = Input.touches[0];
				
				if (CheckHitUI(_currentTouch.position))
				{
					return;
				}

				// After a touch has begun, only a new Began touch is handled. A held finger in
				// Pass mode therefore does not restart HandlePassModeInput each frame, because
				// pass gestures never set _swipeIsActive.
				if (_currentTouch.phase != TouchPhase.Began && _touchBegan)
				{
					return;
				}
				
				if (isExecutingPass)
				{
					Debug.LogError("THIS IS EXECUTING!!!");
					return;
				}
				
				// Pass and PassRush both hand the touch to the pass coroutine. The shared
				// _swipeIsActive flag stays false for them.
				if (CurrentState == ControlStates.Pass)
				{
					_touchBegan = true;
					_swipeType = SwipeTypes.TouchPass;
					HandlePassModeInput();
				}
				
				if (CurrentState == ControlStates.PassRush)
				{
					_touchBegan = true;
					_swipeType = SwipeTypes.TouchPass;
					HandlePassModeInput();
				}
				
				// StartNewSwipe sets _swipeIsActive, so the block below runs HandleRunnerControl
				// for this same touch in the same call.
				if (CurrentState == ControlStates.Runner)
				{
					_touchBegan = true;
					StartNewSwipe();
					_swipeType = SwipeTypes.RunnerControlSwipe;	
				}
				
				if (CurrentState == ControlStates.BallInAir)
				{
					_touchBegan = true;
					StartNewSwipe();
					_swipeType = SwipeTypes.BallInAirSwipe;
				}
				
				if (CurrentState == ControlStates.None)
				{
					_touchBegan = false;
					_swipeType = SwipeTypes.None;
				}
			}
			
			
			else if (Input.touchCount < 1)
			{
				//make sure we don't think we pressed down on the screen while we
				//were dragging a control earlier
				_touchBegan = false;
			}
		}
		
		if (_swipeIsActive)
		{
			switch (_swipeType)
			{
				// Runner and in-air gestures are processed every frame while active. QB and
				// touch-pass types do nothing here.
				case SwipeTypes.RunnerControlSwipe:
				
					HandleRunnerControl();

					break;
				
				case SwipeTypes.QBControlSwipe:
					//swipe is handled constantly in the player

					break;
				
				case SwipeTypes.TouchPass:				
					break;
				
				case SwipeTypes.BallInAirSwipe:
					HandlePassInAirSwipe();
					break;
				
				default:
					break;
			}
		}
	}

	private void TestingNewInputs()
	{
		// Vertical and Horizontal come from the Input Manager axes; Vertical takes priority when
		// both are held. Up in Pass scrambles the QB, up in Runner sends MoveUp, and down sends
		// MoveDown in any state.
		if (Input.GetButton("Vertical"))
		{
			if (Input.GetAxis("Vertical") > 0)
			{
				if (CurrentState == InputController.ControlStates.Pass)
				{
					Messenger.ReportBallCarrierEvent(Messenger.BallCarrierEvents.QBScramble, Team_Offense.Instance.QB);
					
					if (Team_Offense.Instance.QB != null)
					{
						Team_Offense.Instance.QB.CurrentState = FP_Controller_Base.PlayerStates.RunToEndzone;
					}
				}
				
				
				if (CurrentState == InputController.ControlStates.Runner)
				{
					SendSwipeInputToPlayer(InputController.ControllerInputs.MoveUp);
				}
			}
			else
			{
				SendSwipeInputToPlayer(InputController.ControllerInputs.MoveDown);
			}
		}
		else 
		if (Input.GetButton("Horizontal"))
		{
			if (Input.GetAxis("Horizontal") > 0)
			{
				SendSwipeInputToPlayer(ControllerInputs.MoveRight);
			}
			else
			{
				SendSwipeInputToPlayer(ControllerInputs.MoveLeft);
			}
		}
	}

	private void StartNewSwipe()
	{
		// Marks the gesture active and records its start. The first history point is added by
		// HandleRunnerControl.
		_swipeIsActive = true;
		_swipeStartPos = GT_Helpers.AdjustedUnitPos(_currentTouch.position);
	}
	
	private void ResetSwipe()
	{
		_swipeEndPos = Vector2.zero;
		_swipeStartPos = Vector2.zero;		

		// Replaces the list with a new one rather than clearing it.
		_swipePointHistory = new List<Vector2>();
	}
	
	/// <summary>
	/// Runs every frame of an active runner gesture. It returns early if there is no controlled
	/// player or no finger down.
	/// </summary>
	private void HandleRunnerControl()
	{
		if (_player == null)
		{
			return;
		}

		if (Input.touchCount < 1)
		{
			return;	
		}

		_currentTouch = Input.GetTouch(0);			
		
		Vector2 currentTouchUnitPosAdjusted = GT_Helpers.AdjustedUnitPos(_currentTouch.position); //gets a normalized position of the contact point
		
		// Turbo handling comes before the point is stored, because on a Began touch it may clear
		// or shift the history and offset the point that is then added.
		currentTouchUnitPosAdjusted = RunnerControlTurbo(currentTouchUnitPosAdjusted);

		AddPointToSwipeHistory(currentTouchUnitPosAdjusted);

		// Joystick and swipe checks need at least two points: the first is the stick centre and
		// the last is compared with the current point.
		if (_swipePointHistory.Count > 1)
		{
			if (RunnerControlUsesJoystick(currentTouchUnitPosAdjusted))
			{
				// After a history reset on Began, the count is exactly two on the swipe's second
				// frame, so the tutorial joystick event fires once per fresh touch.
				if (tutorialInputMode && _swipePointHistory.Count == 2)
				{
					Messenger.ReportTutorialEvent(Messenger.TutorialEvents.Joystick, null, null);
				}
				return;
			}
			else
			{
				RunnerControlProcessSwipe(currentTouchUnitPosAdjusted);
			}
		}
	}

	private Vector2 RunnerControlTurbo(Vector2 currentTouchUnitPosAdjusted)
	{
		// Always uses the phase-based turbo rules; the pressure variant below is a separate
		// method.
		return RunnerControlTurboStandard(currentTouchUnitPosAdjusted);
		
	}
	
	/// <summary>
	/// Pressure-based turbo: a press harder than 3.5 starts turbo unless BoostController reports it
	/// already in use, and a lighter press ends it.
	/// </summary>
	private Vector2 RunnerControlTurboForceTouch(Vector2 currentTouchUnitPosAdjusted)
	{
		Debug.Log("Current Touch Pressure: " + _currentTouch.pressure);

		if (_currentTouch.pressure > 3.5f)
		{
			if (!BoostController.Instance.TurboInUse)
			{
				SendSwipeInputToPlayer(InputController.ControllerInputs.TapStart);
			}
			
		}
		else
		{
			SendSwipeInputToPlayer(InputController.ControllerInputs.TapFinished);
		}
		
		// Shifts the point 0.05 units back along the player's facing, as on Began in the standard
		// variant.
		currentTouchUnitPosAdjusted -= PlayerFacingDirectionFromAngle(_player.FacingAngle()) * 0.05f;

		return currentTouchUnitPosAdjusted;
	}
	
	private Vector2 RunnerControlTurboStandard(Vector2 currentTouchUnitPosAdjusted)
	{
		// On Began within the resume window, a touch closer than 0.5 units to the last point
		// shifts the history onto the finger (ResetSwipeQueue) and keeps the joystick. Otherwise
		// the history restarts.
		if(_currentTouch.phase == TouchPhase.Began)
		{
			if (_offsetThumbstickTimer > 0)
			{
					float threshold = 0.5f;
					float dist = Vector2.Distance(_swipePointHistory[_swipePointHistory.Count - 1], currentTouchUnitPosAdjusted);

					if (dist < threshold)//pressed again close to the previous point
					{
						ResetSwipeQueue();
					}
					else
					{
						ResetSwipe();
					}
			}
			else
			{
				ResetSwipe();
				_runControlStationaryTurboCount = 0;
			}

			_turboAvailble = true;
			_runControlStationaryTurboCount = 1;
			// Moves the stored point 0.05 units behind the finger along the facing direction,
			// making it the joystick centre. Facing 90 gives (1, 0), so the centre sits 0.05 to
			// the left and the stick starts out pushed toward the facing.
			currentTouchUnitPosAdjusted -= PlayerFacingDirectionFromAngle(_player.FacingAngle()) * 0.05f;
			_specialMoveSwipeLockCount = 0;
		}
		else if (_currentTouch.phase == TouchPhase.Stationary )
		{
			// Began sets the count to 1. The first Stationary frame raises it to 2, and the second
			// fires TapStart once. Any Moved frame resets the count and blocks turbo until the
			// next touch.
			if (_turboAvailble)
			{
				if (_runControlStationaryTurboCount > 1)
				{
					SendSwipeInputToPlayer(InputController.ControllerInputs.TapStart);

					_turboAvailble = false;
				}
				else
				{
					_runControlStationaryTurboCount++;
				}
			}
			

		}
		else if (_currentTouch.phase == TouchPhase.Moved )
		{
			_runControlStationaryTurboCount = 0;
			_turboAvailble = false;
		}
		else if (_currentTouch.phase == TouchPhase.Ended)
		{
			// Releasing the finger recentres the joystick, ends turbo and opens the resume window
			// if one is not already running.
			GT_JoystickController.Instance.Recoil();
			SendSwipeInputToPlayer(InputController.ControllerInputs.TapFinished);

			if (_offsetThumbstickTimer <= 0)
			{
				StartCoroutine(OffsetThumbstickTimer_CR());
				_offsetThumbstickTimer = _offsetThumbstickTimerReset;
			}

			_runControlStationaryTurboCount = 0;
			_swipeIsActive = false;
			_turboAvailble = false;
		}

		return currentTouchUnitPosAdjusted;
	}

	private bool RunnerControlUsesJoystick(Vector2 currentTouchUnitPosAdjusted)
	{
		// Draws the stick from the centre (history index 0) to the current point. dist is how far
		// the finger moved since the previous frame.
		GT_JoystickController.Instance.UpdateJoystickPosition(_swipePointHistory[0], currentTouchUnitPosAdjusted);

		float dist = Vector2.Distance(_swipePointHistory[_swipePointHistory.Count - 2], currentTouchUnitPosAdjusted);

		// A finger held still sends a zero vector and skips swipe detection.
		if (dist < 0.01f && _currentTouch.phase == TouchPhase.Stationary)
		{
			SendJoystickInfoToPlayer(Vector2.zero);
			
			return true; //skip calculating a swipe angle for the special moves
		}
		
		_specialMoveThreshold = _swipeDistThreshold;
		
		// Slow moves, or any move after more than _swipeLockThreshold joystick frames, steer by
		// joystick. The direction is the normalized vector from the centre: centre (0,0) and
		// finger (0.06, 0.08) give (0.6, 0.8).
		if ( dist < _specialMoveThreshold || _specialMoveSwipeLockCount > _swipeLockThreshold) //joystick was used
		{
			SwipeAngle(_swipePointHistory[0], GT_Helpers.AdjustedUnitPos(_currentTouch.position));
			Vector2 normV = (currentTouchUnitPosAdjusted - _swipePointHistory[0]).normalized;
			SendJoystickInfoToPlayer(normV);
			_specialMoveSwipeLockCount++;
			return true;
			
		}
		else
		{
			// A move of 0.1 units or more in one frame early in the touch counts as a swipe. The
			// stick recentres and RunnerControlProcessSwipe takes over.
			GT_JoystickController.Instance.Recoil();
			return false;
		}
		
	}

	private void RunnerControlProcessSwipe(Vector2 currentTouchUnitPosAdjusted)
	{
		
		// Uses only the last step (previous point to current point) to find the direction of the
		// flick.
		float swipeAngle = SwipeAngle(_swipePointHistory[_swipePointHistory.Count - 2], currentTouchUnitPosAdjusted);
		float standardAngle = 0;	
		ControllerInputs swipeDirection = ControllerInputs.None;


		if (_player != null)
		{
			// A new swipe is sent only while no special move is running. It maps to one of six 60°
			// sectors, so there is no pure left or right.
			if (_player.Motor.SpecialMove == FP_Motor.SpecialMoves.None)
			{
				standardAngle = GT_Helpers.StandardAngle(swipeAngle);
				swipeDirection = SwipeDirection(standardAngle, SwipeDiagnolMode.SixDirections);
				_player.SetTargetStraightAhead();
				SendSwipeInputToPlayer(swipeDirection);
			}
		}
	}
	
	private Vector2 PlayerFacingDirectionFromAngle(float angle)
	{
		// Facing angles are measured clockwise from +y: 0 gives (0, 1) and 90 gives (1, 0).
		Vector2 angleDir = new Vector2(Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad));
		
		return angleDir;
	}
	
	private void HandlePassInAirSwipe()
	{
		if (Input.touchCount > 0)
		{
			_currentTouch = Input.GetTouch(0);
			
			// Only moving touches add points. With no finger down, the last stored touch position
			// is used below.
			if (_currentTouch.phase != TouchPhase.Stationary)
			{
				AddPointToSwipeHistory(GT_Helpers.AdjustedUnitPos(_currentTouch.position)); //gets a normalized position of the contact point
			}
		}
				
		ControllerInputs swipeDirection = ControllerInputs.None;
		
		// After more than three points, each frame sends the direction from the first point to the
		// current touch. In BallInAir, SendSwipeInputToPlayer routes it to the receiver closest to
		// the ball.
		if (_swipePointHistory.Count > 3)
		{
			float swipeAngle = SwipeAngle(_swipePointHistory[0], GT_Helpers.AdjustedUnitPos(_currentTouch.position));
			
			swipeDirection = SwipeDirection(swipeAngle, SwipeDiagnolMode.SixDirections);
			
			SendSwipeInputToPlayer(swipeDirection);
		}
	}

	public void EngageSpecial(Football.FootballType footballType)
	{
		// Forwards the special type to the active ball, if there is one.
		Football FB = GameBallController_Base.Instance.ActiveBall;

		if (FB != null)
		{
			FB.EngageSpecial(footballType);
		}
	}

	public static float SwipeAngleToFacingAngle(float swipeAngle)
	{
		// Subtracts 90, normalizes with GT_Helpers.StandardAngle, then mirrors by subtracting from
		// 360. FacingAngleToSwipeAngle undoes these steps in reverse order.
		return 360.0f - GT_Helpers.StandardAngle(swipeAngle - 90.0f);
	}
	
	public static float FacingAngleToSwipeAngle(float facingAngle)
	{
		return GT_Helpers.StandardAngle(360f - facingAngle + 90f);

	}
	
	private void HandlePassModeInput()
	{
		StartCoroutine(HandlePassModeInput_CR());
	}
	
	//This function determines if a player is tapping on the QB, redirecting a receiver, making a regular pass, or a "bullet" pass
	private IEnumerator HandlePassModeInput_CR()
	{
		bool passAnimationStarted = false;
		
		Vector3 touchOrClickPos;
		
		// Mouse mode starts the QB throw animation straight away and uses the mouse for every
		// later position.
		if (_mousePass)
		{
			_swipeEndPos = GT_Helpers.AdjustedUnitPos(Input.mousePosition);
			
			if (Team_Offense.Instance.QB != null)
			{
				Team_Offense.Instance.QB.PassIt();
			}
			
			touchOrClickPos = _swipeEndPos;
		}
		else
		{		
			// The finger may already be gone when the coroutine starts; nothing happens then.
			if (Input.touchCount < 1)
			{
				yield break;
			}
			
			_currentTouch = Input.touches[0];
			
			touchOrClickPos = _currentTouch.position;
		}

		//prevent controls from registering is player clicks/touches a UI
		if (tutorialInputMode)
		{
			if (CheckHitUI(touchOrClickPos))
			{
				yield break;
			}
		}
		
		// The state may have changed between the touch and this coroutine starting.
		if (CurrentState != ControlStates.Pass && CurrentState != ControlStates.PassRush)
			yield break;
		
		isExecutingPass = true;
		
		if (_postSnapPassDelay)
		{
			isExecutingPass = false;
			yield break;
		}
		
		 // A touch inside the QB rectangle scrambles instead of passing, except in MiniGame1.
		 if (ShouldScramble(GT_Helpers.UnitPos(_currentTouch.position)))
		{
			Scramble();
			yield break;
		}
		
		if (!touchPassEnabled)
		{
			isExecutingPass = false;
			yield break;			
		}
		
		// The 0.2 s window below decides the gesture. Dragging onto a receiver hot-routes it, and
		// dragging onto the QB scrambles. Lifting the finger and touching again gives a bullet
		// pass. Holding still starts the throw animation from the fifth still frame on, calling
		// PassIt on each such frame; lifting the finger calls it once.
		CurrentState = ControlStates.PassDelay; //Runs the timer to see if the player starts dragging down quickly

		float waitForDoubleClickTimer = 0.2f;
		bool firstTouchHasEnded = false;
		
		if (Input.touchCount < 1)
		{
			firstTouchHasEnded = true;
		}
		
		int stationaryCounter = 0;
		
		FP_Controller_Base swipedPlayer = null;
		
		_swipePointHistory.Clear();
		
		while (waitForDoubleClickTimer > 0)
		{	
			if (_mousePass)
			{
				_swipePointHistory.Add(GT_Helpers.AdjustedUnitPos(Input.mousePosition));
				
				// In mouse mode, a right-button press during the window makes it a bullet pass.
				if (Input.GetMouseButtonDown(1))
				{
					_isBulletPass = true;
				}	
			}
			else
			if (Input.touchCount > 0 && !_isBulletPass)
			{
				_currentTouch = Input.touches[0];

				//set up touch data
				if (_swipePointHistory.Count < 1)
				{
					_swipePointHistory.Add(GT_Helpers.AdjustedUnitPos(_currentTouch.position)); //start gesture here
					_swipeEndPos = GT_Helpers.AdjustedUnitPos(_currentTouch.position);
				}
				else
				if (_currentTouch.phase == TouchPhase.Moved)
				{
					_swipePointHistory.Add(GT_Helpers.AdjustedUnitPos(_currentTouch.position));
					_swipeEndPos = GT_Helpers.AdjustedUnitPos(_currentTouch.position);
				}

				//check if we've got a target
				if (swipedPlayer == null)
				{
					swipedPlayer = DetectPlayerDuringSwipe(_currentTouch.position);
				}
				
				// Stops the window early once a player is under the gesture and it has at least
				// two points.
				if (swipedPlayer != null && _swipePointHistory.Count > 1)
				{
					break;
				}
				
				if (firstTouchHasEnded)
				{
					_isBulletPass = true;
				}
				else if (_currentTouch.phase != TouchPhase.Moved)
				{
					stationaryCounter++;
					
					if (stationaryCounter > 4 && Team_Offense.Instance.QB != null)
					{
						passAnimationStarted = true;
						Team_Offense.Instance.QB.PassIt();
					}
				}
			}
			else
			{
				if (!firstTouchHasEnded)
				{
					firstTouchHasEnded = true;

					if (Team_Offense.Instance.QB != null)
					{
						passAnimationStarted = true;
						Team_Offense.Instance.QB.PassIt();
					}
				}
			}
			
			waitForDoubleClickTimer -= Time.deltaTime;
			yield return null;
		}
		
		//execute ball pass
		isExecutingPass = false;
		
		// A gesture on the QB scrambles only if scrambling is enabled; otherwise it falls through
		// to a normal throw. A gesture on any other player redirects that player's route.
		if (swipedPlayer != null && _swipePointHistory.Count > 1)
		{
			if (swipedPlayer.Attributes.Position == FP_PlayerAttributes.Positions.QB)
			{
				if (qbScrambleEnabled)
				{
					Scramble();
					yield break;
				}
			}
			else
			{
				RedirectReceiver(swipedPlayer);
				yield break;
			}
		}
		
		//a pass that started inside the QB area is not thrown
		if (_scrambleQBRect.Contains(GT_Helpers.UnitPos(GT_Helpers.AdjustedScreenPos(_swipePointHistory[0]))))
		{
			CurrentState = ControlStates.Pass;
			isExecutingPass = false;
			_postSnapPassDelay = false;
			
			ResetMousePassItems();
			
			yield break;
		}

		// The ball in the QB's hand is removed before ThrowBall spawns the flying ball.
		if (Team_Offense.Instance.QB != null)
		{
			Team_Offense.Instance.QB.DespawnFootballInHand();
		}
		
		// The window may have changed the state through an event. PassRush still throws; any state
		// other than PassDelay or PassRush aborts.
		if (CurrentState != ControlStates.PassDelay && CurrentState != ControlStates.PassRush)
			yield break;
		
		// None stops all gesture handling until the Passed event switches the state to BallInAir.
		CurrentState = ControlStates.None;
		
		StartCoroutine(ThrowBall());
		
		// Starts the throw animation if the window did not already start it.
		if (!passAnimationStarted)
		{
			Team_Offense.Instance.QB.PassIt();
		}
	}
	
	private void RedirectReceiver(FP_Controller_Base receiver)
	{
		// The direction runs from the first to the last gesture point in eight 45° sectors, so a
		// hot route can go straight left or right.
		ControllerInputs swipeDirection = SwipeDirectionFromSwipeHistory(true);	
		
		receiver.RedirectRoute(swipeDirection);

		Messenger.ReportBallCarrierEvent(Messenger.BallCarrierEvents.HotRoute, receiver);

		//reset the pass input so that it can be registered again
		CurrentState = ControlStates.Pass;
		isExecutingPass = false;
		_postSnapPassDelay = false;
		
		ResetMousePassItems();
	}

	private void CheckForMousePass()
	{
		if (CurrentState != ControlStates.None)
		{
			// Right-button release in any active state stands in for a pass touch. The gesture
			// starts from the bottom centre of the screen, and the release point is stored.
			if  (Input.GetMouseButtonUp(1))//custom right click detection
			{
				StartCoroutine(DelayTouchMarkerDisplay(Input.mousePosition));

				_swipeStartPos = GT_Helpers.AdjustedUnitPos(new Vector2(Screen.width * 0.5f, 0));
				_swipePointHistory.Add(GT_Helpers.AdjustedUnitPos(Input.mousePosition));
				_mousePass = true;
				
				HandlePassModeInput();
			}
		}
	}
	
	private void ResetMousePassItems()
	{
		_mousePass = false;
		
		ResetSwipe();
		
	}
	
	private bool ShouldScramble(Vector2 touchPoint)
	{
		if (GT_GameModeController.Instance.CurrentGameMode == GT_GameModeController.GameModes.MiniGame1)
			return false;
		
		// Needs both the touch inside the QB rectangle and scrambling enabled.
		if (_scrambleQBRect.Contains(touchPoint) && qbScrambleEnabled)
		{
			return true;
		}	
		
		return false;
	}
	
	private void Scramble()
	{
		// The QB becomes a runner. The QBScramble event override then makes it the controlled
		// player and switches to Runner.
		if (Team_Offense.Instance.QB != null)
		{
			Team_Offense.Instance.QB.CurrentState = FP_Controller_Base.PlayerStates.RunToEndzone;
		}
		
		CurrentState = ControlStates.None;
		
		isExecutingPass = false;
		
		ResetMousePassItems();
		
		Messenger.ReportBallCarrierEvent(Messenger.BallCarrierEvents.QBScramble, Team_Offense.Instance.QB);
		
		ResetSwipe();
		
		_swipeIsActive = false;
	}
	
	private IEnumerator ThrowBall()
	{
		if (_isBulletPass) 
		{
			AudioController.Play("BulletPass");
		}
		
		// The throw is aimed at the latest touch position, or at the mouse in mouse mode.
		Vector3 touchOrClickPos = _currentTouch.position;
		
		if (_mousePass)
		{
			touchOrClickPos = Input.mousePosition;
		}

		if (tutorialInputMode)
		{
			if (CheckHitUI(touchOrClickPos))
			{
				yield break;
			}
		}
		
		Ray ray = Camera.main.ScreenPointToRay(touchOrClickPos);
		int finalMask = 8192;
		Vector3 landingPoint = Vector3.zero;
		
		RaycastHit hit;
		
		// Looks for a landing point within 100 units on the layers in finalMask. A miss clears the
		// pass flags and throws nothing.
		if (Physics.Raycast(ray, out hit, 100f, finalMask)) 
		{
			landingPoint = hit.point;
		}
		else
		{
			_isBulletPass = false;
			isExecutingPass = false;
			_postSnapPassDelay = false;
			ResetMousePassItems();
			yield break;
		}		
		
		//spawns quickly-recycled indicator marker for where the ball is going to land
		_landingPointMarker = ObjectPoolController.Instantiate(landingPointPrefab);
		// The landing marker comes from the pool and sits just above the ground. Incomplete,
		// TargetHit, PlayEnd and Catch return it to the pool.
		_landingPointMarker.transform.position = new Vector3(landingPoint.x, 0.03f, landingPoint.z);

		// The landing point is pulled back toward the QB by 1 unit, or by 4 units for a bullet
		// pass.
		float landingPointOffsetAdj = 1f;

		if (_isBulletPass)
		{
			landingPointOffsetAdj *= 4f;
		}
		
		if (passorigina == null)
		{
			_isBulletPass = false;
			isExecutingPass = false;
			_postSnapPassDelay = false;
			ResetMousePassItems();
			yield break;
		}

		//keeps the landing point in front of the pass origin so the pass always goes forward
		landingPoint.z = Mathf.Max(landingPoint.z, passorigina.position.z + 1);
		
		// For an origin at (0, y, 0) and a hit at (3, 0, −2), z is clamped to 1, toQb is (−3, 0,
		// −1), and a 1-unit pull gives about (2.05, 0, 0.68).
		Vector3 toQb = new Vector3(passorigina.position.x, 0, passorigina.position.z) - landingPoint;
		
		landingPoint += (toQb.normalized * landingPointOffsetAdj);
		
		FP_Controller_Base qb = Team_Offense.Instance.QB;

		// Ground distance from the pass origin to the adjusted landing point; the origin's height
		// is dropped.
		float dist = Vector3.Distance(new Vector3(passorigina.position.x, 0, passorigina.position.z), landingPoint);
		
		float playerThrowingPower = 0;
		
		if (qb != null)
		{
			float modMaxThrowingPower = _maxThrowingPower;
			
			// Throws longer than 30 units cap the top of the QB's power band at 18.
			if (dist > 30)
			{
				modMaxThrowingPower = Mathf.Min(18, _maxThrowingPower);
			}
			
			playerThrowingPower = GT_Helpers.RangeValue(_minThrowingPower, modMaxThrowingPower, qb.Attributes.ThrowPower);
		}
		else
		{
			// Without a QB, power is the middle of the band: 17.
			playerThrowingPower = (_maxThrowingPower - _minThrowingPower) * 0.5f + _minThrowingPower;
		}
		
		// Power 17 gives a range of 8.5 and a minimum of 12.75. A 20-unit throw gives 20 / 50 =
		// 0.4, so 12.75 + 0.4 × 8.5 = 16.15. Distance is clamped to 3–40, so the factor stays
		// between 0.06 and 0.8.
		float playerThrowingPowerRange = playerThrowingPower * _throwingPowerRangeModifier * 2f;
		float DistanceRange = 50;// endzone distance	
		float distPowerModifier = Mathf.Clamp(dist, 3, 40) / DistanceRange;
		float playerThrowingPowerMin = playerThrowingPower - playerThrowingPowerRange * 0.5f;
		float throwingPower = playerThrowingPowerMin + distPowerModifier * playerThrowingPowerRange;
		
		// The 45° range for this speed, (sin45·v)² / 4.9 = v² / 9.8. For 16.15 that is about 26.6.
		// It is computed before the bullet boost.
		float maxDistance = Mathf.Pow(Mathf.Sin(45 * Mathf.Deg2Rad) * throwingPower, 2) / 4.9f;
		float launchAngle = 0;
		if (_isBulletPass)
		{
			throwingPower *= 1.15f;//boost bullet
		}
		
		// Past that range the ball leaves at 45°; otherwise the angle is the low solution of d =
		// v²·sin2θ / g. At d = 20 and v = 16.15, asin(−196 / 260.8) = −48.7°, halved to −24.4°.
		// The negative x-rotation pitches the nose up.
		if (dist > maxDistance)
		{
			launchAngle = -45;
		}
		else
		{
			launchAngle = Mathf.Asin((-9.8f * dist) / Mathf.Pow(throwingPower, 2)) / 2 * Mathf.Rad2Deg;					
		}
		
		// Points the origin at the landing point in the horizontal plane, then tilts it by the
		// launch angle.
		passorigina.LookAt(new Vector3(landingPoint.x, passorigina.position.y, landingPoint.z));
		
		passorigina.Rotate(new Vector3(launchAngle, 0, 0));

		GameObject footballGO = SpawnFootball();
		
		Rigidbody football = footballGO.GetComponent<Rigidbody>();
		
		// The pooled ball is placed and turned to match the aimed origin before force is applied.
		football.MovePosition(passorigina.position);
		football.MoveRotation(passorigina.rotation);
		
		// Force along the aimed direction, scaled by the throwing power and a factor of 50.
		football.AddForce(passorigina.forward * throwingPower * 50);
		
		Football fb = football.GetComponent<Football>();
		
		if (fb)
		{
			// Passes the launch rotation, position, power and time to the ball.
			fb.setInitialValues(passorigina.rotation.eulerAngles, passorigina.position, throwingPower, Time.time);

			if (_isBulletPass)
			{
				fb.SetTrailRenderActive(false, true);
				fb.SetTrailRenderActive(true, false);
			}
			else
			{
				fb.SetTrailRenderActive(true, true);
				fb.SetTrailRenderActive(false, false);
			}
		}
		
		if (_isBulletPass)
		{
			Messenger.ReportTutorialEvent(Messenger.TutorialEvents.BulletPass, fb, null);
		}
		
		Messenger.ReportBallEvent(Messenger.BallEvents.Passed, fb);
		
		// The state stays None until the Passed event, and the flags are cleared one frame later.
		CurrentState = ControlStates.None;
		
		yield return null;
		
		_isBulletPass = false;
		isExecutingPass = false;
		_postSnapPassDelay = false;
		ResetMousePassItems();
		yield return null;	
	}
	
	private GameObject SpawnFootball()
	{
		string FB_Type = "Football_Standard";
		
		Transform FB_Transform = null;
		
		// MiniGame1 spawns a different ball prefab from the same pool.
		if (GT_GameModeController.Instance.CurrentGameMode == GT_GameModeController.GameModes.MiniGame1)
		FB_Type = "Football_MiniGameRoot";
		
		// Looks up the prefab in the PoolManager pool "FootballSpawnPool" and spawns an instance.
		Transform nextFB = PathologicalGames.PoolManager.Pools["FootballSpawnPool"].prefabs[FB_Type];
		FB_Transform = PathologicalGames.PoolManager.Pools["FootballSpawnPool"].Spawn(nextFB);
		
		return FB_Transform.gameObject;
	}

	
	
	private void DebugSwipeHistory()
	{
		// Logs every history point, numbered from 1.
		string sss = string.Empty;
		
		int iii = 1;
		
		foreach (var p in _swipePointHistory)
		{
			sss += iii + ") " + p + " ";
			iii++;
		}
		
		Debug.Log(sss);
	}
	
	private void DebugSwipeHistoryEnd()
	{
		string sss = string.Empty;
		
		int iii = 1;
		
		foreach (var p in _swipePointHistory)
		{
			// Only the last three points are logged: for ten points, numbers 8 to 10.
			if (iii > _swipePointHistory.Count - 3)
				sss += iii + ") " + p + " ";
			
			iii++;
		}
		
		Debug.Log(sss);
	}

	//when the player presses again near the last point, the points in the history are shifted to the new touch position instead of clearing the history
	private void ResetSwipeQueue()
	{
		if (_swipePointHistory.Count <= 0)
			return;
		
		// The shift moves the second-to-last point onto the new touch. History (0,0), (0.2,0),
		// (0.3,0) with a touch at (0.5,0.1) gives adj (−0.3,−0.1), points (0.3,0.1), (0.5,0.1),
		// (0.6,0.1), and then the touch is appended.
		Vector2 adj = _swipePointHistory[_swipePointHistory.Count - 2] - GT_Helpers.AdjustedUnitPos(_currentTouch.position);
		
		for (int i = 0; i < _swipePointHistory.Count; i++)
		{
			_swipePointHistory[i] = _swipePointHistory[i] - adj;
		}
		
		_swipePointHistory.Add(GT_Helpers.AdjustedUnitPos(_currentTouch.position));
	}
	
	private void AddPointToSwipeHistory(Vector2 swipePoint)
	{
		// Caps the history. At 51 points, indices 1 to 45 are removed, keeping the first point
		// (the joystick centre) and the newest five, and the new point makes seven.
		if (_swipePointHistory.Count > 50)
		{
			_swipePointHistory.RemoveRange(1, 45);
		}
		
		_swipePointHistory.Add(swipePoint);
	}
	
	private bool CheckHitUI(Vector3 pos)
	{
		// Raycasts the screen position against everything the current EventSystem reports. Any hit
		// counts as UI, and an active EventSystem is required.
		PointerEventData pData = new PointerEventData(EventSystem.current);
		pData.position = pos;
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pData, results);
		
		if (results.Count > 0)
			return true;

		return false;
	}

	protected override IEnumerator GameStartedFromSS()
	{
		// A game started from the start screen leaves tutorial input mode and turns touch passing
		// back on.
		tutorialInputMode = false;
		touchPassEnabled = true;
		yield return null;
	}

	protected override IEnumerator GameQuit()
	{
		// The event overrides below change CurrentState. The running state coroutine notices on
		// its next check, and UpdateStates then starts the new one.
		CurrentState = ControlStates.None;
		yield return null;	
	}

	protected override IEnumerator PreSnapStart()
	{
		// A new play clears the controlled player, so runner input has no target until Catch or
		// QBScramble sets one.
		CurrentState = ControlStates.PreSnap;
		_swipeIsActive = false;
		_player = null;
		yield return null;
	}
	
	protected override IEnumerator GameOver()
	{
		CurrentState = ControlStates.None;
		// Sets None, then returns the GameEndedFromSS enumerator instead of running a body of its
		// own.
		return GameEndedFromSS();
	}

	protected override IEnumerator Incomplete(Football football)
	{
		CurrentState = ControlStates.None;

		// Returns the landing marker to the pool, if one was spawned.
		if (_landingPointMarker != null)
		{
			ObjectPoolController.Destroy(_landingPointMarker);
		}

		yield return null;
	}

	protected override IEnumerator PlaySelection()
	{
		CurrentState = ControlStates.None;
		yield return null;
	}

	protected override IEnumerator TargetHit(Football football)
	{
		CurrentState = ControlStates.None;
		
		if (_landingPointMarker != null)
		{
			ObjectPoolController.Destroy(_landingPointMarker);
		}

		yield return null;
	}

	protected override IEnumerator PlayEnd()
	{
		if (_landingPointMarker != null)
		{
			ObjectPoolController.Destroy(_landingPointMarker);
		}

		CurrentState = ControlStates.None;
		_swipeIsActive =  false;

		yield return null;
	}

	protected override IEnumerator Catch(FP_Controller_Base ballCarrier)
	{
		if (_landingPointMarker != null)
		{
			ObjectPoolController.Destroy(_landingPointMarker);
		}

		// The catcher becomes the steered player, and all gesture state is reset so the next touch
		// starts a fresh runner gesture.
		_player = ballCarrier;
		CurrentState = ControlStates.Runner;

		//INPUT
		_swipeIsActive = false;
		_touchBegan = false;
		ResetSwipe();

		_touchBegan = false;
		yield return null;
	}
	
	protected override IEnumerator Tipped(Football football)
	{
		// A tipped ball goes back to BallInAir, so swipes steer the receiver closest to the ball.
		CurrentState = ControlStates.BallInAir;

		yield return null;
	}
	
	protected override IEnumerator Snapped(Football football)
	{
		CurrentState = ControlStates.Pass;
		yield return null;
	}
	
	protected override IEnumerator PassRushStarted()
	{
		// During a pass rush, the QB becomes the controlled player.
		CurrentState = ControlStates.PassRush;
		
		if (Team_Offense.Instance.QB != null)
		{
			_player = Team_Offense.Instance.QB;
		}
		
		yield return null;
	}
	
	protected override IEnumerator QBScramble(FP_Controller_Base ballCarrier)
	{
		_player = ballCarrier;
		CurrentState = ControlStates.Runner;

		yield return null;
	}
	
	protected override IEnumerator Passed(Football football)
	{
		// ThrowBall sets None just after reporting Passed. Assigning BallInAir again a frame later
		// keeps BallInAir in place if that None came after the first assignment.
		CurrentState = ControlStates.BallInAir;
		
		yield return null;
		
		CurrentState = ControlStates.BallInAir;
	}

	private ControllerInputs SwipeDirectionFromSwipeHistory(bool handleDiags)
	{
		// Measures from the first to the last history point, so there must be at least one point.
		float swipeAngle = SwipeAngle(_swipePointHistory[0], _swipePointHistory[_swipePointHistory.Count - 1]);
		
		ControllerInputs swipeDirection = SwipeDirection(swipeAngle, SwipeDiagnolMode.AllDirections);
		
		return swipeDirection;
	}
	
	private ControllerInputs SwipeDirection(float swipeAngle, SwipeDiagnolMode diagnolMode)
	{		
		// Angles run counterclockwise from +x, 0 to 360. Six mode uses 60° sectors with no pure
		// left or right: 75 gives SwipeUp and 200 gives SwipeDownLeft.
		if (diagnolMode == SwipeDiagnolMode.SixDirections)
		{
			if (swipeAngle < 60f)
				return ControllerInputs.SwipeUpRight;
			else
			if (swipeAngle < 120f)
				return ControllerInputs.SwipeUp;
			else
			if (swipeAngle < 180f)
				return ControllerInputs.SwipeUpLeft;
			else
			if (swipeAngle < 240f)
				return ControllerInputs.SwipeDownLeft;
			else
			if (swipeAngle < 300f)
				return ControllerInputs.SwipeDown;
			else
			if (swipeAngle <= 360f)
				return ControllerInputs.SwipeDownRight;
				
			// Reached only for angles above 360, or for NaN.
			Debug.LogError("Should never be here!!!");
			return ControllerInputs.SwipeUpRight;
		}
		
		if (diagnolMode == SwipeDiagnolMode.AllDirections)
		{
			// Eight mode uses 45° sectors centred on the axes, and 337.5 and up wraps to
			// SwipeRight: 350 gives SwipeRight and 100 gives SwipeUp.
			if (swipeAngle < 22.5)
				return ControllerInputs.SwipeRight;
			else
			if (swipeAngle < 67.5)
				return ControllerInputs.SwipeUpRight;
			else
			if (swipeAngle < 112.5)
				return ControllerInputs.SwipeUp;
			else 
			if (swipeAngle < 157.5)
				return ControllerInputs.SwipeUpLeft;
			else 
			if (swipeAngle < 202.5)
				return ControllerInputs.SwipeLeft;
			else 
			if (swipeAngle < 247.5)
				return ControllerInputs.SwipeDownLeft;
			else 
			if (swipeAngle < 292.5)
				return ControllerInputs.SwipeDown;
			else 
			if (swipeAngle < 337.5)
				return ControllerInputs.SwipeDownRight;

			return ControllerInputs.SwipeRight;
		}
		
		// NoDiagnols and OnlyDiagnols are not handled and return SwipeLeft.
		return ControllerInputs.SwipeLeft;
	}
	
	private ControllerInputs SwipeDirectionOld(float swipeAngle, bool handleDiags)
	{		
		if (!handleDiags)//assume conversion to standard angle, where East is 0 degrees and north is 90
		{
			// Up and down get 90° sectors, each left or right diagonal gets 45°, and 0–45 falls to
			// SwipeUpRight. With handleDiags set, the result is SwipeLeft.
			if (swipeAngle >= 45 && swipeAngle < 135)
				return ControllerInputs.SwipeUp;
			else
			if (swipeAngle >= 135 && swipeAngle < 180)
				return ControllerInputs.SwipeUpLeft;
			else
			if (swipeAngle >= 180 && swipeAngle < 225)
				return ControllerInputs.SwipeDownLeft;
			else
			if (swipeAngle >= 225 && swipeAngle < 315)
				return ControllerInputs.SwipeDown;
			else
			if (swipeAngle >= 315 && swipeAngle < 360)
				return ControllerInputs.SwipeDownRight;
		
			return ControllerInputs.SwipeUpRight;
		}
		
		return ControllerInputs.SwipeLeft;
	}

	IEnumerator OffsetThumbstickTimer_CR()
	{
		// Runs the resume window down, then clears the double-tap count.
		// RunnerControlTurboStandard only starts it once the previous window has finished.
		_offsetThumbstickTimer = _offsetThumbstickTimerReset;
		
		while (_offsetThumbstickTimer > 0)
		{
			_offsetThumbstickTimer -= Time.deltaTime;
			yield return null;
		}

		_offsetThumbstickTimer = 0;
		_doubleTapCount = 0;
	}

	private float SwipeSpeedRatio(float swipeStartTime, float swipeEndTime, Vector2 swipeStartPos, Vector2 swipeEndPos)
	{
		// Equal times return 0 rather than dividing by zero.
		if (swipeStartTime == swipeEndTime)
		{
			return 0;
		}
		
		// Distance per second: (0,0) to (0.3,0.4) over 0.25 s gives 2.
		float ratio = (Vector2.Distance(swipeEndPos, swipeStartPos) / (swipeEndTime - swipeStartTime));
		
		return ratio;	
	}
	
	//gets the speed as a percentage of the maximum swipe speed
	private float SwipeSpeedPercentage(float speedRatio)
	{
		float playerMaxSwipeSpeed = 6;
		
		// A fraction of a top speed of 6, not clamped: 2 gives about 0.33, and anything above 6
		// exceeds 1.
		float mp = speedRatio / (playerMaxSwipeSpeed);
		
		return mp;
	}
	
	//returns the swipe angle between two vectors.
	public float SwipeAngle(Vector2 start, Vector2 end)
	{
		Vector2 v = new Vector2(1f, 0f);
		
		Vector2 vec = end - start;
		
		// Vector2.Angle is unsigned (0 to 180). The cross product's z has the sign of the vector's
		// y, so a vector below the x axis becomes 360 minus the angle: (0, −1) gives 270.
		float baseAngle = Vector2.Angle(v, vec.normalized);
		
		Vector3 xx = Vector3.Cross(v, vec.normalized);
		
		if (xx.z < 0)
		{
			baseAngle = 360 - baseAngle;
		}
		
		return baseAngle;
	}
	
	
	private FP_Controller_Base GetClosestReceiver()
	{
		// Without a ball transform carrying a Football component, there is no receiver to return.
		if (DownAndDistanceController.Instance.BallLocationTransform == null)
			return null;
		
		Football ball = DownAndDistanceController.Instance.BallLocationTransform.GetComponent<Football>();
		
		if (ball == null)
			return null;
		
		FP_Controller_Base closestPlayerToBall = null;
		
		List<FP_Controller_Base> defenders = new List<FP_Controller_Base>();

		// X is the first candidate, and Y and Z replace it only when closer to the ball by squared
		// distance.
		if (Team_Offense.Instance.X_Receiver != null)
		{
			closestPlayerToBall = Team_Offense.Instance.X_Receiver;
		}
		
		if (Team_Offense.Instance.Y_Receiver != null)
		{
			defenders.Add(Team_Offense.Instance.Y_Receiver);
		}
		
		if (Team_Offense.Instance.Z_Receiver != null)
		{
			defenders.Add(Team_Offense.Instance.Z_Receiver);
		}

		Vector3 ballPos = ball.transform.position;
		
		foreach (var guy in defenders)
		{
			if (closestPlayerToBall == null || Dist(ballPos, guy.transform.position) < Dist(ballPos, closestPlayerToBall.transform.position))
			{
				closestPlayerToBall = guy;
			}
		}
		
		return closestPlayerToBall;
	}
	
	//convenience funciton for dist between two vector3s
	private float Dist(Transform pursuer)
	{
		// Squared distance from this controller's own transform.
		return Dist(pursuer.position, transform.position);
	}
	
	private float Dist(Vector3 targetPos, Vector3 pursuerPos)
	{
		// Squared distance, enough for comparisons and no square root needed.
		return Vector3.SqrMagnitude(pursuerPos - targetPos);	
	}
	
	virtual public void SelectPlayer()
	{
		// The state machine runs the SelectingPlayer coroutine once the current state coroutine
		// returns.
		CurrentState = ControlStates.SelectingPlayer;
	}

	private FP_Controller_Base DetectPlayerDuringSwipe(Vector2 screenContactPos)
	{

		// Builds a one-bit mask for the CatchCollider layer and casts up to 60 units.
		LayerMask myLayer = LayerMask.NameToLayer("CatchCollider");
		
		int layerMask = 1 << myLayer.value;
		
		RaycastHit hit;
		
		Ray ray = Camera.main.ScreenPointToRay(screenContactPos);
		
		if (Physics.Raycast(ray, out hit, 60, layerMask))
		{
			
			// The catch collider's grandparent carries the OffensivePlayer tag, so the collider
			// must sit two levels under the tagged object.
			if (hit.transform.parent.parent.tag == "OffensivePlayer")
			{
				FP_Controller_Base selectedPlayer = GT_Helpers.FindInParents<FP_Controller_Base>(hit.transform.gameObject);

				if (selectedPlayer != null)
				{
					return selectedPlayer;
				}
				
			}
		}
		
		return null;
	}
	
	private FP_Controller_Base DetectPlayerDuringSwipeOlfCanDelete(Vector2 screenContactPos)
	{
		// Casts against the Player layer, checks the tag on the hit object itself, and never
		// returns the QB.
		LayerMask myLayer = LayerMask.NameToLayer("Player");
		int layerMask = 1 << myLayer.value;
		
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(screenContactPos);
		
		if (Physics.Raycast(ray, out hit, 60, layerMask))
		{
			
			if (hit.transform.tag == "OffensivePlayer")
			{
				FP_Controller_Base selectedPlayer =  GT_Helpers.FindInParents<FP_Controller_Base>(hit.transform.gameObject);
				
				if (selectedPlayer != null)
				{
					if (selectedPlayer.Attributes.Position != FP_PlayerAttributes.Positions.QB)
					return selectedPlayer;
				}
				
			}
		}
		
		return null;
	}
	
	private bool CheckForSelectedPlayer()
	{
		Vector2 pressLocation = new Vector2();
		
		// Takes a single touch or a left mouse press. Anything else returns false for this frame.
		if (Input.touchCount == 1)
		{
			_currentTouch = Input.GetTouch(0);
			pressLocation = Input.GetTouch(0).position;
		}
		else
		if ( Input.GetMouseButtonDown(0) )
		{
			
			pressLocation = Input.mousePosition;
		}
		else
		{
			return false;
		}
		
		// Touches count only when the finger lifts. A mouse press skips this test, since
		// _currentTouch may be stale then.
		if  (_currentTouch.phase != TouchPhase.Ended && !Input.GetMouseButtonDown(0))
		{
			return false;
		}

		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(pressLocation);
		
		// Casts on all layers with no length limit. The player counts as selected only if
		// BoostController starts a solo boost on the hit root.
		if (Physics.Raycast(ray, out hit))
		{
			if (BoostController.Instance.StartSoloBoost(hit.transform.root))
			{
				return true;	
			}
			
		}
		
		return false;
	}

	//singleton method
	public static InputController Instance
	{
		get
		{
			// Unity's bool conversion treats a destroyed instance as missing, so a new one is
			// looked up.
			if (!_instance)
			{
				// check if an InputController is already available in the scene graph
				InputController[] instances = FindObjectsOfType(typeof(InputController)) as InputController[];
				
				if (instances.Length > 0)
				{
					// set _instance to it
					_instance = instances[0];
				}
			}
			
			// if we still don't have an InputController then create one
			if (_instance == null)
			{
				// Reuses a "__Input" object if one exists, otherwise creates it, and adds the
				// controller there.
				GameObject gameControllersGO = GameObject.Find("__Input");
                
                if (gameControllersGO == null)
                {
                    gameControllersGO = new GameObject();
					gameControllersGO.name = "__Input";
                }			
							
				_instance = gameControllersGO.AddComponent<InputController>();
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Plain storage: setting it starts nothing by itself. A value set and then restored before the
	/// running coroutine checks it goes unnoticed.
	/// </summary>
	public ControlStates CurrentState
	{
		get
		{
			return _currentState;
		}
		set
		{
			_currentState = value;
		}
	}
	
	public delegate void BallThrown(Football football);
	/// <summary>
	/// Every value must have an IEnumerator method of the same name, because UpdateStates starts
	/// state coroutines by name.
	/// </summary>
	public enum ControlStates
	{
		None,
		PreSnap,
		Pass,
		BallInAir,
		PassRush,
		Runner,
		SelectingPlayer,
		PassDelay
	}
	
	public enum SwipeTypes
	{
		None,
		PassSwipe,
		RunnerControlSwipe,
		QBControlSwipe,
		TouchPass,
		BallInAirSwipe
	}
	
	public enum SwipeDiagnolMode
	{
		NoDiagnols,
		SixDirections,
		OnlyDiagnols,
		AllDirections
	}
	
	/// <summary>
	/// Swipe values come from gestures and hot keys, TapStart and TapFinished start and stop turbo,
	/// and Move values come from the keyboard axes.
	/// </summary>
	public enum ControllerInputs
	{
		None,
		SwipeLeft,	
		SwipeRight,	
		SwipeUp,	
		SwipeDown,
		SwipeUpLeft,	
		SwipeUpRight,	
		SwipeDownLeft,	
		SwipeDownRight,
		TapStart,
		TapFinished,
		MoveLeft,
		MoveRight,
		MoveUp,
		MoveDown
	}
	
	private void SendJoystickInfoToPlayer(Vector2 normV)
	{
		// Joystick vectors go only to the controlled player, if there is one.
		if (_player != null)
		{
			_player.HandleInput(normV);
		}
	}

	private void SendSwipeInputToPlayer(ControllerInputs swipeDirection)
	{
		// While the ball is in the air, input goes to the receiver closest to the ball; otherwise
		// it goes to the controlled player only if it carries the OffensivePlayer tag.
		if (CurrentState == ControlStates.BallInAir)
		{
			FP_Controller_Base closestReceiver = GetClosestReceiver();
			
			if (closestReceiver != null)
			{
				closestReceiver.HandleInput(swipeDirection);	
			}
		}
		else
		if (_player != null)
		{
			if (_player.transform.tag == "OffensivePlayer")
			{
				_player.HandleInput(swipeDirection);
			}
		}
	}

	public void StartVibratePhone(VibrateDurations duration)
	{
		StartCoroutine(VibratePhone(duration));
	}

	private IEnumerator VibratePhone(VibrateDurations duration)
	{
		float buzzLength;

		// Short, Medium and Long last 0.05, 0.1 and 0.2 s; None, Double and any other value use
		// 0.1 s.
		switch (duration)
		{
			case VibrateDurations.Short:
				buzzLength = 0.05f;
				break;
			case VibrateDurations.Medium:
				buzzLength = 0.1f;
				break;
			case VibrateDurations.Long:
				buzzLength = 0.2f;
				break;
			default:
				buzzLength = 0.1f;
				break;
		}
		
		float endTime = Time.time + buzzLength;

		// Calls Handheld.Vibrate each frame until the time is up, never in the editor, and only
		// while the encrypted DisableVibrate preference is 0. A Medium buzz at 60 fps makes about
		// six calls.
		while (Time.time < endTime)
		{
			if (!Application.isEditor)
			{
				if (RCPrefs.GetEncryptedInt("DisableVibrate") == 0)
				{
					Handheld.Vibrate();
				}
			}

			yield return null;
		}
	}
	
	public enum VibrateDurations
	{	None,
		Short,
		Medium,
		Long,
		Double
	}

	private void CheckHotKeys()
	{
		// Editor hot keys: a, d, z, c, w and x send swipes on release. Holding s works like a
		// turbo press, and ";" clears the log.
		if (Input.GetKeyUp("a"))
		{
			SendSwipeInputToPlayer(ControllerInputs.SwipeUpLeft);
		}
		
		if (Input.GetKeyUp("d"))
		{
			SendSwipeInputToPlayer(ControllerInputs.SwipeUpRight);
		}
		
		if (Input.GetKeyUp("z"))
		{
			SendSwipeInputToPlayer(ControllerInputs.SwipeDownLeft);
		}
		
		if (Input.GetKeyUp("c"))
		{
			SendSwipeInputToPlayer(ControllerInputs.SwipeDownRight);
		}

		if (Input.GetKeyDown("s"))
		{
			SendSwipeInputToPlayer(ControllerInputs.TapStart);
		}

		if (Input.GetKeyUp("s"))
		{
			SendSwipeInputToPlayer(ControllerInputs.TapFinished);
		}
		
		if (Input.GetKeyUp("w"))
		{
			SendSwipeInputToPlayer(ControllerInputs.SwipeUp);
		}
		
		if (Input.GetKeyUp("x"))
		{
			SendSwipeInputToPlayer(ControllerInputs.SwipeDown);
		}

		if (Input.GetKeyUp(";"))
		{
			GT_Helpers.ClearLog();
		}
	}

	private bool KeySnapDown()
	{
		if (!Application.isEditor)
		{
			return false;
		}
		
		// Editor only: releasing the up arrow snaps the ball.
		if (Input.GetKeyUp("up"))
		{
			return true;
		}
		
		return false;
	}

	private bool HotKeyStateTest()
	{
		return false;
	}
	
	IEnumerator DelayTouchMarkerDisplay(Vector2 screenPos)
	{
		if (touchMarker == null)
		{
			yield break;
		}
		
		touchMarker.gameObject.SetActive(true);
		// Converts screen pixels to offsets from the screen centre. A touch at (1200, 300) on
		// 1920x1080 gives (240, −240).
		float posX = screenPos.x - Screen.width/2;
		float posY = screenPos.y - Screen.height/2;
		touchMarker.transform.localPosition = new Vector3(posX, posY, 0f);
		
		float delayTime = 0.5f;
		
		// The marker stays for 2 s in Pass and 0.5 s otherwise. Update starts this only while the
		// marker is hidden, but the mouse pass path does not check that.
		if (CurrentState == ControlStates.Pass)
		{
			delayTime = 2f;
		}
		
		yield return new WaitForSeconds(delayTime);
		
		touchMarker.gameObject.SetActive(false);
	}
	
}
