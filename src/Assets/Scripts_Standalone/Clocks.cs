/*
 * Runs the countdown game clock, timeouts, time bonuses and a delay before the pass rush, driven
 * by gameplay events from its base class. The game clock is a coroutine that subtracts 0.1 seconds
 * per tick while ClockRunning is true, so most stops just clear that flag. Bonuses and timeouts
 * change _gameTime and the timeout count, and each change is pushed to UI listeners through static
 * events that may have no subscribers. The clock is set up on the first PlaySelection after
 * GameStartedFromSS.
 */
using UnityEngine;
using System.Collections;

public class Clocks
	: MessengerEnabledBehavior
{
	#region Variables
	
	private const int _fistDownTimeBonus = 5;
	private const int _touchDownTimeBonus = 10;
	
	protected float _gameTime;
	protected float _passRushClock;
	
	public bool ClockRunning;
	public bool overrideDifficulty;
	public bool suddenDeath;
	public int GameLength;
	
	private bool _gameClockUIInitialized;
	private static Clocks _instance;
	
	private int _timeOuts;
	
	public delegate void ClockUpdated(float GameTime);
	public delegate void TimeOutsUpdated(int numTimeOuts);
	public delegate void TimeBonusUpdated(int timeBonus);
	public delegate void AnimateTimeout(bool shouldAnimate);
	
	public static event ClockUpdated UpdateClockDisplay;
	public static event TimeOutsUpdated UpdateTimeOutsDisplay;
	public static event TimeBonusUpdated UpdateTimeBonusDisplay;
	public static event AnimateTimeout AnimateTimeOutDisplay;
	
	#endregion
	
	#region Setup
	
	public virtual void Start() { }
	
	/// <summary>
	/// Starts _gameTime from the GameLength field, not the parameter, which only goes to the
	/// display; PlaySelection overwrites _gameTime when difficulty supplies the length. Each game
	/// begins with two timeouts.
	/// </summary>
	protected virtual void InitializeClock(int gameLength) {
		suddenDeath = false;
		
		_gameTime = GameLength;
		
		if (UpdateClockDisplay != null)
			UpdateClockDisplay(gameLength);
		
		TimeOuts = 2;
		
		if (UpdateTimeOutsDisplay != null)
			UpdateTimeOutsDisplay(2);
	}
	
	/// <summary>
	/// Stopping by name before starting keeps a single RunGameClock alive, so repeated calls never
	/// make time run faster.
	/// </summary>
	public virtual void RunTheClock() {
		StopCoroutine("RunGameClock");
		StartCoroutine("RunGameClock");
	}
	
	/// <summary>
	/// No timeout in the last 0.15 seconds; with none left the call does nothing.
	/// </summary>
	public virtual void CallTimeout() {
		if (_gameTime <= 0.15f) return;
		
		if (_timeOuts > 0) {
			_timeOuts--;
			
			if (UpdateTimeOutsDisplay != null)
				UpdateTimeOutsDisplay(_timeOuts);
			
			ClockRunning = false;
			Messenger.ReportGameplayEvent(Messenger.GameplayEvents.TimeOut);
		}
	}
	
	public void TouchDownTimeBonus() {
		StartCoroutine(TimeBonus(_touchDownTimeBonus));
	}
	
	/// <summary>
	/// Sudden death, or a score above ScoreToBeat, gives no bonus and leaves the clock's running
	/// state unchanged.
	/// </summary>
	public void FirstDownTimeBonus(bool clockShouldKeepRunning) {
		if(Instance.suddenDeath) {
			return;
		}
		
		if (ScoreKeeper_Base.Instance.CurrentScore <= ScoreKeeper_Base.Instance.ScoreToBeat) {
			StartCoroutine(TimeBonus(_fistDownTimeBonus));
			
			if (clockShouldKeepRunning) {
				RunTheClock();
			}
			else {
				ClockRunning = false;
			}
		}
	}
	
	public void FailedConversion() {
		ClockRunning = false;
	}
	
	public void AddBonusTime(float bonusTime) {
		// The cast truncates, so 2.9 seconds adds 2.
		StartCoroutine(TimeBonus((int)bonusTime));
	}
	
	#endregion
	
	#region Private Timers
	
	/// <summary>
	/// Each tick waits 0.1 seconds, then subtracts 0.1; clearing ClockRunning during a wait still
	/// lets that tick's subtraction and checks run before the loop ends.
	/// </summary>
	protected IEnumerator RunGameClock() {
		ClockRunning = true;
		
		while (ClockRunning) {
			yield return new WaitForSeconds(.1f);
			_gameTime -= .1f;
			
			if (UpdateClockDisplay != null)
				UpdateClockDisplay(GameTime);
			
			CheckTimeExpire();
			CheckAnimateTimeout();
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Counts passRushDelay down frame by frame. Passed, QBScramble and PlayEnd stop it by name, so
	/// PassRushStarted is reported only if none comes first and passRushEnabled is set.
	/// </summary>
	protected IEnumerator RunPassRushClock() {
		if (SceneScript_Base.Instance.tutorialMode) {
			yield break;
		}
		
		_passRushClock = DifficultyController.Instance.passRushDelay;
		
		while (_passRushClock > 0.0f) {
			yield return null;
			_passRushClock -= Time.deltaTime;
		}
		
		if (DifficultyController.Instance.passRushEnabled)
			Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PassRushStarted);
	}
	
	#endregion
	
	#region Internal
	
	/// <summary>
	/// Only inside the last 10 seconds with a timeout left: pulses the timeout display while the
	/// clock runs outside a live play, and stops the pulse otherwise.
	/// </summary>
	protected virtual void CheckAnimateTimeout() {
		if (_gameTime <= 10.0f && _timeOuts > 0) {
			if (ClockRunning && GameplayController_Base.Instance.CurrentState != GameplayController_Base.GameplayStates.PlayRunning) { 
				if (AnimateTimeOutDisplay != null)
					AnimateTimeOutDisplay(true);
			}
			else {
				if (AnimateTimeOutDisplay != null)
					AnimateTimeOutDisplay(false);
			}
		}
	}
	
	protected virtual void CheckTimeExpire() {
		if (SceneScript_Base.Instance.tutorialMode) {
			return;
		}
		if (_gameTime <= 0.0f) {
			ClockRunning = false;
			
			if (UpdateClockDisplay != null)
				UpdateClockDisplay(0.0f);
			
			Messenger.ReportGameplayEvent(Messenger.GameplayEvents.TimeExpired);
		}
	}
	
	/// <summary>
	/// Pads values below 10 with a leading zero, e.g. 7 becomes "07".
	/// </summary>
	private string FormatTimeForDisplay(int currentTime) {
		if (currentTime < _touchDownTimeBonus) {
			return "0" + currentTime.ToString();
		}
		else {
			return currentTime.ToString();
		}
	}
	
	#endregion
	
	#region Properties
	
	public float GameTime {
		get {
			return _gameTime;
		}
		
		set {
			_gameTime = value;
		}
	}
	
	public int TimeOuts {
		get {
			return _timeOuts;
		}
		set {
			_timeOuts = value;
		}
	}
	#endregion
	
	#region Events
	
	/// <summary>
	/// Waits a frame, then adds the bonus only outside a conversion attempt and while the score has
	/// not passed ScoreToBeat.
	/// </summary>
	protected virtual IEnumerator TimeBonus(int bonusTime) {
		yield return null;
		
		if(ScoreKeeper_Base.Instance.ConvertMode == ScoreKeeper_Base.ConvertModes.Fail || ScoreKeeper_Base.Instance.ConvertMode == ScoreKeeper_Base.ConvertModes.Success) {
			yield break;
		}
		
		if (ScoreKeeper_Base.Instance.CurrentScore <= ScoreKeeper_Base.Instance.ScoreToBeat) {
			GameTime += bonusTime;
			
			if (UpdateTimeBonusDisplay != null)
				UpdateTimeBonusDisplay(bonusTime);
		}
		
		yield return null;
	}
	
	protected override IEnumerator Snapped(Football football) {	
	    // The clock stays stopped in sudden death or a conversion attempt, but the pass rush
	    // countdown starts on every snap.
	    if (!suddenDeath && (ScoreKeeper_Base.Instance.ConvertMode == ScoreKeeper_Base.ConvertModes.None)) {
	        RunTheClock();
	    }
		
		StartCoroutine("RunPassRushClock");
		
		yield return null;
	}
	
	protected override IEnumerator Passed(Football football) {
		yield return null;
		
		StopCoroutine("RunPassRushClock");
	}
	
	protected override IEnumerator QBScramble(FP_Controller_Base ballCarrier) {
		yield return null;
		
		StopCoroutine("RunPassRushClock");
	}
	
	/// <summary>
	/// A touchdown adds ten seconds, applied a frame later by TimeBonus, and stops the clock.
	/// </summary>
	protected override IEnumerator Score() {
		TouchDownTimeBonus();
		ClockRunning = false;
		
		yield return null;
	}
	
	protected override IEnumerator Incomplete(Football football) {
		ClockRunning = false;
		
		yield return null;
	}
	
	protected override IEnumerator Intercepted(Football football) {
		ClockRunning = false;
		
		yield return base.Intercepted(football);
	}
	
	protected override IEnumerator PlayEnd() {
		StopCoroutine("RunPassRushClock");
		
		return base.PlayEnd();
	}
	
	protected override IEnumerator Tackled(FP_Controller_Base ballCarrier) {
		return base.Tackled(ballCarrier);
	}
	
	protected override IEnumerator SuddenDeathStarted() {
		suddenDeath = true;
		ClockRunning = false;
		
		if (UpdateClockDisplay != null)
			UpdateClockDisplay(0.0f);
		
		yield return base.SuddenDeathStarted();
	}
	
	protected override IEnumerator GameStartedFromSS() {
		_gameClockUIInitialized = false;
		
		yield return null;
	}
	
	/// <summary>
	/// Runs once per game: GameStartedFromSS clears the flag and this sets it.
	/// </summary>
	protected override IEnumerator PlaySelection() {
		yield return null;
		
		if (!_gameClockUIInitialized) {
			if (overrideDifficulty == true)
				InitializeClock(GameLength);
			else {
				InitializeClock(DifficultyController.Instance.gameLength);
				_gameTime = DifficultyController.Instance.gameLength;
			}
			
			_gameClockUIInitialized = true;
		}
	}
	
	protected override IEnumerator IntroStarted() {
		return base.IntroStarted();
	}
	
	protected override IEnumerator GameQuit() {
		yield return null;
		
		StopAll();
	}
	
	#endregion
	
	#region Instance
	
	/// <summary>
	/// Lazily finds the scene's Clocks, or creates a new object named "__GameplayControllers"
	/// holding one.
	/// </summary>
	public static Clocks Instance {
		get {
			if(!_instance) {
				_instance = (Clocks) FindObjectOfType(typeof(Clocks));
				
				if(!_instance) {
					GameObject gameControllerObject = new GameObject();
					_instance = gameControllerObject.AddComponent<Clocks>();
					gameControllerObject.name = "__GameplayControllers";
				}
			}
			return _instance;
		}
	}
	
	#endregion
}
