/*
 * Runs a standard match as a coroutine state machine. Each GameplayStates value has a coroutine
 * override that does its entry work and then usually waits until CurrentState changes. Ball and
 * player callbacks (Snapped, Passed, Catch, Down, Score and the rest) move CurrentState and
 * PlayRunningState forward, so a normal loop goes KickOff, PlaySelection, PreSnap, PlayRunning,
 * EndPlay and back to PlaySelection or ConversionAttempt. EndPlay uses the game clock, the score
 * and ScoreKeeper's ConvertMode to choose whether to go on, start sudden death or end the game,
 * and TimeExpired and GameEnded share the _delayEndGame flag to time the end.
 */
using UnityEngine;
using System.Collections;

public class GameplayController_StandardGame : GameplayController_Base 
{
	/// <summary>
	/// Checked in QBScramble: in the editor only, a scramble waits half a second and then sets
	/// Time.timeScale to 0.2. PlayRunning puts it back to 1 once the play leaves PlayRunning.
	/// </summary>
	public bool UseSlowMo = false;
	/// <summary>
	/// When true, ToggleTestPlayers hides the three defensive backs and three receivers after
	/// PreSnap has set positions; when false ToggleTestPlayers returns at once.
	/// </summary>
	public bool IsolateLinebacker = false;
	
	public override void Start()
	{
        // The in-play sub-state starts empty; PreSnap and EndPlay clear it again for every play.
        PlayRunningState = PlayRunningStates.None;
		if (AutoStart)
		{
			StartGamePlay();
		}
	}
	
    protected override void Reset()
    {
		// If the Playbook panel is found, it is flagged for reset; if it is not found, nothing
		// happens.
		GameObject playBookGo = PanelController2.Instance.FetchPanelGameObject("Playbook");
		
		if (playBookGo)
		{
			UIMenuController_Plays2 playbook = playBookGo.GetComponent<UIMenuController_Plays2>();
			
			playbook.playbookNeedsToBeReset = true;
		}
    }

    public override void CleanUpAndDestroy()
    {
        // Teardown needs a frame between CleanUp and Destroy, so it runs as a coroutine.
        StartCoroutine(CleanUpAndDestroy_CR());
    }

    protected override IEnumerator CleanUpAndDestroy_CR()
    {
        // Setting None first makes every state loop that compares CurrentState to its own state
        // stop. EndPlay's delay loop also checks for None and cuts its wait short.
        CurrentState = GameplayStates.None;
        // SendMessage calls CleanUp on each component of this GameObject, and the one-frame yield
        // after it pushes Destroy to the next frame.
        gameObject.SendMessage("CleanUp");
        yield return null;
        Destroy(gameObject);
    }
	
	public override void StartGamePlay()
	{
        // Order matters: the playbook is flagged, any running state coroutines are stopped, and
        // the state is set to KickOff before StartFSM, so the machine starts from kickoff.
        Reset();
        StopAllCoroutines();
        CurrentState = GameplayStates.KickOff;
        // A game end is delayed by default; TimeExpired clears this when time runs out outside a
        // running play.
        _delayEndGame = true;
		StartFSM();
	}

	protected override IEnumerator GameQuit()
	{
        SceneScript_Base.Instance.ShutOffFireworks();

		while (CurrentState == GameplayStates.GameQuit)
		{
			yield return null;
		}
	}

    protected override IEnumerator KickOff()
    {
        Messenger.ReportGameplayEvent(Messenger.GameplayEvents.KickOff);

		yield return new WaitForSeconds(0.5f);

		// The state changes before the loop, so the loop below normally exits at once, half a
		// second after the kickoff event.
		CurrentState = GameplayStates.PlaySelection;
        while (CurrentState == GameplayStates.KickOff)
        {
            yield return null;
        }
    }

    protected override IEnumerator StartSuddenDeath()
    {
        SceneScript_Base.Instance.ShutOffFireworks();

        Messenger.ReportGameplayEvent(Messenger.GameplayEvents.SuddenDeathStarted);

        // The intro lasts 2 seconds of scaled time. At 60 fps each frame subtracts about 0.0167,
        // so after about 120 frames the state becomes PlaySelection and the loop ends.
        float timer = 2.0f;

        while (CurrentState == GameplayStates.StartSuddenDeath)
        {
            timer -= Time.deltaTime;

            if(timer < 0)
            {
                CurrentState = GameplayStates.PlaySelection;
            }

            yield return null;
        }

        PanelController2.Instance.HidePanel("OnScreenText");
        // Whatever ended the loop, the state is forced to PlaySelection here.
        CurrentState = GameplayStates.PlaySelection;
    }

	protected override IEnumerator ConversionAttempt()
	{
		// One frame passes before the PAT panel appears and the state moves on to PlaySelection.
		yield return null;

		PanelController2.Instance.ShowPanel("PAT", false);
	
		CurrentState = GameplayStates.PlaySelection;
	}
	
	protected override IEnumerator PlaySelection()
	{
		// The local helper hides the Skip panel in either the old or the new UI.
		HidePanel("Skip", false);
	
		SceneScript_Base.Instance.ShutOffFireworks();
	
		Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PlaySelection);
		
		PanelController2.Instance.ShowPanel("Playbook", false);
		PanelController2.Instance.DisplayTurboPanel(false);
		PanelController2.Instance.SetHUDVisible(true, false);

        // After one second the top bar is hidden and the gameplay camera replaces the intro
        // camera.
        yield return new WaitForSeconds(1.0f);

		PanelController2.Instance.HidePanel("TopMenuBar", false);

		SceneScript_Base.Instance.GameplayCamera.enabled = true;
		SceneScript_Base.Instance.IntroCamera.gameObject.SetActive(false);
        
        while (CurrentState == GameplayStates.PlaySelection)
        {
            yield return null;
        }

        // One frame after PlaySelection ends, the top bar and playbook are hidden.
        yield return null;

        PanelController2.Instance.HidePanel("TopMenuBar", false);
        PanelController2.Instance.HidePanel("Playbook");
    }
    
    protected override IEnumerator PreSnap()
	{
        // Test players are switched on before positions are set and off afterwards, so
        // SetPlayAndPositions places all players before six of them are hidden. Both calls do
        // nothing unless IsolateLinebacker is set.
        ToggleTestPlayers(true);
        PanelController2.Instance.DisplayTurboPanel(true);
        PlayRunningState = PlayRunningStates.None;

		//  Reset the players
		Team_Offense.Instance.SetPlayAndPositions();
		Team_Defense.Instance.SetPlayAndPositions();
	
		//  Show the player field labels
		PanelController2.Instance.ShowPanel("PlayerFieldLabels", false);

        ToggleTestPlayers(false);

        Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PreSnapStart);

        // This loop is left through the Snapped callback, which sets PlayRunning.
        while (CurrentState == GameplayStates.PreSnap)
        {
            yield return null;
        }
    }
    	
	protected override IEnumerator PlayRunning()
	{
        Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PlayStart);

        while (CurrentState == GameplayStates.PlayRunning)
        {
            yield return null;
        }

        // Undoes any slow motion from QBScramble once the play ends.
        Time.timeScale = 1f;
	}
	
	protected override IEnumerator GameEnded()
	{
        // TimeExpired clears _delayEndGame when time ran out between plays, so the end shows at
        // once; otherwise a half-second pause comes first.
        if (_delayEndGame)
        {
            yield return new WaitForSeconds(0.5f);
        }

        // A tie turns on sudden death on the clock and returns to play selection instead of
        // reporting game over.
        if (ScoreKeeper_Base.Instance.CurrentScore == ScoreKeeper_Base.Instance.ScoreToBeat)
        {
            Clocks.Instance.suddenDeath = true;
            CurrentState = GameplayStates.PlaySelection;
        }
        else
        {
            Messenger.ReportGameplayEvent(Messenger.GameplayEvents.GameOver);
        }

        while (_currentState == GameplayStates.GameEnded)
        {
            yield return null;
        }
    }

    protected override IEnumerator EndPlay()
    {
        Debug.Log("***********EndPlay***********");

        PanelController2.Instance.DisplayTurboPanel(false);
        
        Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PlayEnd);
        
        PlayRunningState = PlayRunningStates.None;
        
        yield return null;

		// At most one of these flags becomes true; when neither does, the game goes on to another
		// play.
		bool gameEnded = false;
		bool suddenDeathStarted = false;

        // Default wait before the next state: a touchdown makes it 6.5 or 7 seconds, and a first
        // down in regulation makes it 4 seconds.
        float endPlayDelay = 2.5f;

        // In sudden death, any score other than a tie ends the game.
        if (_gameClock.suddenDeath)
        {
            if (ScoreKeeper_Base.Instance.CurrentScore != ScoreKeeper_Base.Instance.ScoreToBeat)
            {
                gameEnded = true;

                if (ReactionController.Instance.PlayResult == ReactionController.PlayResults.Touchdown)
                    endPlayDelay = 6.5f;
            }
        }
        else if (_gameClock.GameTime <= 0.0f)
        {
            // Regulation time is up: a tie starts sudden death and a lead ends the game. A deficit
            // also ends it unless ConvertMode is Start; for example, 14 against 20 with
            // ConvertMode Start sets neither flag, and the state becomes ConversionAttempt.
            float currentScore = ScoreKeeper_Base.Instance.CurrentScore;
            float scoreToBeat = ScoreKeeper_Base.Instance.ScoreToBeat;

			//	Trigger Sudden Death
            if(currentScore == scoreToBeat)
            {
                suddenDeathStarted = true;
            }
            else
            {
                if (currentScore > scoreToBeat)
                {
                    gameEnded = true;
                }
                else if (ScoreKeeper_Base.Instance.ConvertMode == ScoreKeeper_Base.ConvertModes.Start)
                {
                    gameEnded = false;
                }
                else
                {
                    gameEnded = true;
                }

                if (ReactionController.Instance.PlayResult == ReactionController.PlayResults.Touchdown)
                    endPlayDelay = 7.0f;
            }
        }
        else
        {
            if (ReactionController.Instance.PlayResult == ReactionController.PlayResults.Touchdown)
            {
                endPlayDelay = 7.0f;
            }
            else
            {
                // Waits one frame before reading PlayResult for a first down.
                yield return null;

                if (ReactionController.Instance.PlayResult == ReactionController.PlayResults.FirstDown)
                    endPlayDelay = 4.0f;
            }
        }

        // Counts the delay down in scaled time. If the state is set to None, as
        // CleanUpAndDestroy_CR does, the delay drops below zero and the loop ends after this
        // frame.
        while (endPlayDelay > 0.0f)
        {
            if (CurrentState == GameplayStates.None)
            {
                endPlayDelay = -1.0f;
            }

            endPlayDelay -= Time.deltaTime;
            yield return null;
        }

        GT_EveryplayController.StopEveryplayRecording();

        if(suddenDeathStarted)
        {
            // Sudden death and game end are applied only after the delay has run out.
            CurrentState = GameplayStates.StartSuddenDeath;
        }

        if(gameEnded)
        {
            CurrentState = GameplayStates.GameEnded;
        }
        if(!suddenDeathStarted && !gameEnded)
        {
            GoToSelectPlay = true;
            // The next state is chosen only if nothing else moved the state away from EndPlay
            // during the delay.
            if (CurrentState == GameplayStates.EndPlay)
            {
                if (GoToSelectPlay)
                {
					if (ScoreKeeper_Base.Instance.ConvertMode == ScoreKeeper_Base.ConvertModes.Start)
					{
						CurrentState = GameplayStates.ConversionAttempt;
					}
					else
					{
						CurrentState = GameplayStates.PlaySelection;
					}
                }
                else
                {
                    CurrentState = GameplayStates.PreSnap;
                }
            }
        }

        while (CurrentState == GameplayStates.EndPlay)
        {
            yield return null;
        }

        // -- fix the graphic when screen flashes and scoreboard cameras are activated
        ScoreBoardCameraController.Instance.DisableAllCameras();

        PanelController2.Instance.HidePanel("OnScreenText", false);
    }

    protected override IEnumerator TimeExpired()
    {
        // Time ran out between plays: a tie starts sudden death, and any other score ends the game
        // with no extra delay. During a running play only the delay flag is set, and EndPlay
        // checks the clock when the play finishes.
        if(CurrentState != GameplayStates.PlayRunning)
        {
            if(ScoreKeeper_Base.Instance.CurrentScore == ScoreKeeper_Base.Instance.ScoreToBeat)
            {
                CurrentState = GameplayStates.StartSuddenDeath;
            }
            else
            {
                _delayEndGame = false;
                CurrentState = GameplayStates.GameEnded;
            }
        }
        else
        {
            _delayEndGame = true;
        }

        yield return null;
    }

    protected override IEnumerator TimeOut()
    {
        AudioController.Play("WhistlePlayeEnd", 0.65f, 0f, 0f);

        PanelController2.Instance.ShowTimeOutText();
        // The input blocker stays up through both half-second waits and is removed after the state
        // returns to PlaySelection.
        PanelController2.Instance.Blocker(true);

        yield return new WaitForSeconds(0.5f);

        yield return new WaitForSeconds(0.5f);

        CurrentState = GameplayStates.PlaySelection;

        if (CurrentState != GameplayStates.PlaySelection)
        {
            Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PlaySelection);
        }

        PanelController2.Instance.Blocker(false);
    }

    protected override IEnumerator KickOffStarted()
    {
        // Runs the base kickoff handling to completion before this coroutine ends.
        yield return StartCoroutine(base.KickOffStarted());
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
        // A snap starts the play in pass mode; Passed, Catch or QBScramble then move
        // PlayRunningState on.
        CurrentState = GameplayStates.PlayRunning;
        PlayRunningState = PlayRunningStates.QBPass;

        yield return base.Snapped(football);
	}

	protected override IEnumerator Incomplete(Football football) 
	{
        // A 0.1-second pause comes before the incompletion ends the play.
        yield return new WaitForSeconds(0.1f);

        PlayRunningState = PlayRunningStates.None;
        CurrentState = GameplayStates.EndPlay;

		yield return null;
	}
	
	protected override IEnumerator Intercepted(Football football) 
	{
        PlayRunningState = PlayRunningStates.None;
        // Intercepted, Score and Down end the play at once by handing over to EndPlay, which
        // decides what follows.
        CurrentState = GameplayStates.EndPlay;
    
		yield return null;
	}

	protected override IEnumerator Score() 
	{
        PlayRunningState = PlayRunningStates.None;
        CurrentState = GameplayStates.EndPlay;

        yield return null;
	}

	protected override IEnumerator QBScramble(FP_Controller_Base ballCarrier) 
	{
        PlayRunningState = PlayRunningStates.RunToEndzone;
        // Slow motion runs only in the editor and only when UseSlowMo is set. A timeScale of 0.2
        // runs play at one fifth speed until PlayRunning ends.
        if(UseSlowMo && Application.isEditor)
        {
            yield return new WaitForSeconds(0.5f);
            Time.timeScale = 0.2f;
        }
		yield return null;
	}

	protected override IEnumerator Tackled(FP_Controller_Base ballCarrier) 
	{
		yield return null;
	}
	
	protected override IEnumerator Down(FP_Controller_Base ballCarrier)
	{
		yield return null;

        PlayRunningState = PlayRunningStates.None;
        CurrentState = GameplayStates.EndPlay;
	}	

	public override void QuitFromPause()
	{
		UnityEngine.Debug.Log("In Quit From Pause!!!!");

		string modeString = string.Empty;

		SceneScript_Base scene = SceneScript_Base.Instance;

		// GameType 1 gets the tournament warning; any other value gets the tutorial wording.
		if (scene.ActiveGame.GameType == 1)
		{
			modeString = "QUITTING THIS GAME WILL ALSO FORFEIT THE CURRENT TOURNAMENT BRACKET";
		}
		else
		{
			modeString = "YOU WILL NOT BE ABLE TO REPLAY THIS TUTORIAL GAME";
		}

		PanelController2.Instance.ShowConfirmDialogue(gameObject, "SURE YOU WANT TO QUIT?", modeString, "NO", "YES, QUIT", "cancel");
	}

	public void ShowPanel(string panelName, bool animate)
	{
		// Old UI panels carry a Panel- prefix, so Skip becomes Panel-Skip; the new UI takes the
		// plain name.
		if (GT_GameModeController.Instance.useOldUI)
		{
			if (animate)
				PanelController.Instance.ShowPanel("Panel-" + panelName);
			else
				PanelController.Instance.ShowPanelNoAnimation("Panel-" + panelName, false, Vector3.zero);
		}
		else
		{
			PanelController2.Instance.ShowPanel(panelName, animate);
		}
	}
	
	private void HidePanel(string panelName, bool animate)
	{
		if (GT_GameModeController.Instance.useOldUI)
		{
			if (animate)
				PanelController.Instance.DismissPanel("Panel-" + panelName);
			else
				PanelController.Instance.DismissPanelNoAnimation("Panel-" + panelName);
		}
		else
		{
			PanelController2.Instance.HidePanel(panelName, animate);
		}
	}
	
    public void ToggleTestPlayers(bool playersAreActive)
    {
        if (IsolateLinebacker == false)
        {
            return;
        }

        // Messenger subscriptions follow the test players: on when they are shown, off when they
        // are hidden.
        if (playersAreActive)
        {
            EnableEventSubscriptions();
        }
        else
        {
            DisableEventSubscriptions();
        }

        Team_Defense.Instance.X_DB.gameObject.SetActive(playersAreActive);
        Team_Defense.Instance.Y_DB.gameObject.SetActive(playersAreActive);
        Team_Defense.Instance.Z_DB.gameObject.SetActive(playersAreActive);
        
        Team_Offense.Instance.X_Receiver.gameObject.SetActive(playersAreActive);
        Team_Offense.Instance.Y_Receiver.gameObject.SetActive(playersAreActive);
        Team_Offense.Instance.Z_Receiver.gameObject.SetActive(playersAreActive);
        
    }

    protected override void EnableEventSubscriptions()
    {
        Messenger.GameplayEventOccurred += HandleGameplayEventOccurred;
        Messenger.BallCarrierEventOccurred += HandleBallCarrierEventOccurred;
        Messenger.BallEventOccurred += HandleBallEventOccurred;
    }

    protected override void DisableEventSubscriptions()
    {
        Messenger.GameplayEventOccurred -= HandleGameplayEventOccurred;
        Messenger.BallCarrierEventOccurred -= HandleBallCarrierEventOccurred;
        Messenger.BallEventOccurred -= HandleBallEventOccurred;
    }

    #region Singelton
    public static GameplayController_StandardGame Instance
    {
        get
        {
            // Lazy lookup: the first GameplayController_Base in the scene is cast to this type. If
            // none exists, a new GameObject named __GameplayControllers gets this component.
            if (!_instance)
            {
                var masters = FindObjectsOfType(typeof(GameplayController_Base)) as GameplayController_Base[];
                if (masters.Length > 0) _instance = (GameplayController_StandardGame)masters[0];
            }
            if (_instance == null)
            {
                GameObject go = new GameObject();
                _instance = go.AddComponent<GameplayController_StandardGame>();
                go.name = "__GameplayControllers";
            }

            return (GameplayController_StandardGame)_instance;
        }
    }
    #endregion
}
