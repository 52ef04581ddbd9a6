/*
 * Runs the tutorial on the same coroutine state machine in a thinner form: starting goes straight
 * to PreSnap, and most state coroutines only wait until the state changes. State changes come from
 * ChangeState, from Snapped (to PlayRunning) and from Score (to EndPlay); the other play callbacks
 * only set PlayRunningState or yield. Messenger subscriptions follow enable and disable, and the
 * pause, resume, confirm and cancel handlers set Time.timeScale around the old UI's dialogues.
 */
using UnityEngine;
using System.Collections;

public class GameplayController_Tutorial : GameplayController_Base 
{
	private void Start()
	{
        PlayRunningState = PlayRunningStates.None;
        if (AutoStart)
        {
            StartGamePlay();
        }
	}

    private void Awake()
    {
        // The clock comes from a Clocks component on the same GameObject; Awake runs before Start,
        // so it is set before any state coroutine starts.
        _gameClock = GetComponent<Clocks>();
    }

    public override void StartGamePlay()
    {
        StopAllCoroutines();
        // There is no kickoff or playbook reset here; the tutorial starts at PreSnap.
        CurrentState = GameplayStates.PreSnap;
        StartFSM();
    }
	protected virtual void Reset()
	{
		
	}
	
	protected override IEnumerator KickOff()
	{
        while (_currentState == GameplayStates.KickOff)
        {
            yield return null;
        }
	}
	
	protected override IEnumerator PlaySelection()
	{
        while (_currentState == GameplayStates.PlaySelection)
        {
            yield return null;
        }

        yield return null;
    }

    protected override IEnumerator PreSnap()
    {
        while (_currentState == GameplayStates.PreSnap)
        {
            yield return null;
        }
    }

    protected override IEnumerator PlayRunning()
    {
        while (_currentState == GameplayStates.PlayRunning)
        {
            yield return null;
        }
    }

    protected override IEnumerator EndPlay()
    {
        while (_currentState == GameplayStates.EndPlay)
        {
            yield return null;
        }
    }

    protected override IEnumerator GameEndedFromSS()
    {
        while (_currentState == GameplayStates.GameEnded)
        {
            yield return null;
        }
    }

    protected override IEnumerator TimeExpired()
    {
        // Hands time expiry to the base handling unchanged.
        return base.TimeExpired();
    }

    protected override IEnumerator KickOffStarted()
    {
        yield return null;
    }

    protected override IEnumerator Passed(Football football) 
    {
        PlayRunningState = PlayRunningStates.BallInAir;
    	
        yield return null;
    }
    
    protected override IEnumerator Catch(FP_Controller_Base ballCarrier)
    {
		PlayRunningState = PlayRunningStates.RunToEndzone;

        yield return null;
    }

    protected override IEnumerator Snapped(Football football)
    {
        CurrentState = GameplayStates.PlayRunning;

        yield return base.Snapped(football);
    }

    protected override IEnumerator Incomplete(Football football) 
    {
        yield return new WaitForSeconds(0.1f);

        yield return null;
    }
    
    protected override IEnumerator Intercepted(Football football) 
    {
        yield return null;
    }

    protected override IEnumerator Score() 
    {
        _currentState = GameplayStates.EndPlay;

        yield return null;
    }

    protected override IEnumerator QBScramble(FP_Controller_Base ballCarrier) 
    {
		PlayRunningState = PlayRunningStates.RunToEndzone;

        yield return null;
    }

    protected override IEnumerator Tackled(FP_Controller_Base ballCarrier) 
    {
        yield return null;
    }
    
    protected override IEnumerator Down(FP_Controller_Base ballCarrier)
    {
        yield return null;
    }

    public void PauseGame()
    {
        // A timeScale of 0 halts WaitForSeconds and deltaTime-based movement until Resume, Confirm
        // or Cancel sets it back to 1.
        Time.timeScale = 0f;
        PanelController.Instance.ShowPauseDialogue(gameObject);
    }
    
    public void Resume()
    {
        Time.timeScale = 1f;
    }
    
    public void Confirm()
    {
        // timeScale is restored before the main menu loads, so the next scene does not start
        // frozen.
        Time.timeScale = 1f;

        GT_ActivityView.ShowBezelActivityViewWithLabel("Returning to Game");

        Application.LoadLevel(Settings.MainMenu);
    }
    
    public void Cancel()
    {
        Time.timeScale = 1f;
    }

    public void QuitFromPause()
    {
		// The title is upper-cased at run time to match the capitalised wording of the other
		// dialogues.
		PanelController.Instance.ShowConfirmDialogue(gameObject, "Quit Tutorial".ToUpper(), "You can always come back and train more.", "NO", "YES, QUIT");
    }

	public void ChangeState(GameplayStates state)
	{
		CurrentState = state;
	}

	public void PassSelected()
	{
	}
	
	public void StartPassRush()
	{
		// The sub-state is set before the event is reported, so listeners already see PassRush.
		PlayRunningState = PlayRunningStates.PassRush;
        Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PassRushStarted);
	}

    #region Singelton
    public static GameplayController_Base Instance
    {
        get
        {
            // Lazy lookup of the first GameplayController_Tutorial in the scene; if none exists, a
            // new __GameplayControllers GameObject gets this component. It is returned as the base
            // type.
            if (!_instance)
            {
                var masters = FindObjectsOfType(typeof(GameplayController_Tutorial)) as GameplayController_Tutorial[];
                if (masters.Length > 0) _instance = masters[0];
            }
            if (_instance == null)
            {
                GameObject go = new GameObject();
                _instance = go.AddComponent<GameplayController_Tutorial>();
                go.name = "__GameplayControllers";
            }

            return _instance;
        }
    }
    #endregion

    private void OnEnable()
    {
        // Subscriptions are added on enable and removed on disable, so a disabled tutorial
        // controller receives no Messenger events.
        EnableEventSubscriptions();
    }

    private void OnDisable()
    {
        DisableEventSubscriptions();
    }
}
