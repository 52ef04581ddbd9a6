/*
 * Runs the standard game as a coroutine state machine built on SceneScript_Base. Each state does
 * its setup, waits for CurrentState to change, and often picks the next state itself. The usual
 * path is GameLoading, Intro, Instructions, GameRunning, GameEnd, then GameSummary or
 * FinishEntireGame, and finally Menus. QuitGame returns to Menus directly. GameLoading reads the
 * active game from the SQLite Games table, and ProcessEndGame writes the final scores back through
 * GT_Game. The field, intro and finish roots are looked up by name on first use and cached, and
 * panel calls go to PanelController or PanelController2 depending on the mode controller's old-UI
 * flag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//
//  This is the main Logic for the Standard Game
//


public class SceneScript_StandardGame : SceneScript_Base
{

    #region Variables

        /// <summary>
        /// When set, GameRunning reloads the teams and replaces whatever GameLoading chose with a
        /// GT_Game built from id 500.
        /// </summary>
        public bool UsePracticeGame;
		/// <summary>
		/// Read only by CheckAndEndGameInEditor, and only when jumpToEnd is also set; it then sends
		/// the game to FinishEntireGame instead of GameEnd.
		/// </summary>
		public bool jumpToEndOfHallOfFame;

	    public override GameObject FieldElements
        {
            get 
            {  
			    // GameObject.Find only returns active objects, so FieldElements must be active on
			    // first read. If nothing is found, the search repeats on every read until one
			    // succeeds.
			    if(_fieldElements == null)
                	_fieldElements = GameObject.Find("FieldElements");
                 
                return _fieldElements;
            }
            set  
            {  
                _fieldElements = value; 
            }
        }

         public override GT_Game ActiveGame
        {
            get 
            {  
                return _activeGame;
            }
            set
            {  
                _activeGame = value; 
            }
        }

        public override SceneStates CurrentState
        {
            get 
            { 
                return _currentState; 
            }
            set 
            {   
                // Every assignment copies the old value into _prevState, even when the value is
                // unchanged. Two assignments in a row therefore leave _prevState holding the first
                // one.
                _prevState = _currentState;
                _currentState = value; 
            }
        }
        
        bool OldUI {  get {return GT_GameModeController.Instance.useOldUI;} }
   
   
   
        public override GameObject IntroGameItems
        {
            get 
            { 
                if(_introGameItems == null)
                	_introGameItems = GameObject.Find("Intro-Root");
                
                return _introGameItems;
            }
            set 
            { 
                _introGameItems = value;
            }
        }
        
        public override GameObject FinishGameItems
        {
            get 
            { 
                if(_finishGameitems == null)
                	_finishGameitems = GameObject.Find("FinishGame-Root");
                
                return _finishGameitems;
            }
            set 
            { 
                _finishGameitems = value;
            }
        }
    #endregion




    #region Unity Functions

    public override IEnumerator Start()
    {
		//Reset dynamic vars
		ToggleModeGroups(true);
		_activeGame = null;
		tutorialMode = false;
		InputController.Instance.touchPassEnabled = true;
		InputController.Instance.tutorialInputMode = false;
		// Reset runs after the dynamic fields are cleared. If SceneTestOverride is set,
		// TestingState becomes the state StartFSM begins with; otherwise CurrentState keeps its
		// existing value.
		Reset();
        StartFSM();
        yield return null;
		
    }
	
	void ToggleModeGroups(bool visibility)
	{
		GameObject modeVisibility = GameObject.Find(Settings.ModeVisibility);
		// StandardGameGroups is found beneath the root named by Settings.ModeVisibility, using a
		// helper that reaches inactive children because the group may currently be switched off.
		GameObject standardGameGroups = GT_Helpers.FindInactiveObject(modeVisibility,"StandardGameGroups");
		standardGameGroups.SetActive(visibility);
	}

    protected override void Reset()
    {
        if(SceneTestOverride)
        {
            CurrentState = TestingState;
        }
    }


    public override void OnEnable()
    {
        base.OnEnable();
    }


    public override void OnDisable()
    {
        base.OnDisable();
	}
    #endregion

    //Clean Up Functions
    //This can be moved to the base class.
	public override void CleanUpAndDestroy()
	{
		StartCoroutine(CleanUpAndDestroy_CR());
	}
	
	protected override IEnumerator CleanUpAndDestroy_CR()
	{
		// Setting None first ends the running state's wait loop. The fireworks are cut immediately
		// rather than through the delayed coroutine, because StopAllCoroutines follows one frame
		// later.
		CurrentState = SceneStates.None;
		ShutOffFireworksNow();
		yield return null;
		StopAllCoroutines();
		ToggleModeGroups(false);
		// The calls after StopAllCoroutines run in the same frame, so the mode groups are hidden
		// and the object is destroyed 0.25 seconds later.
		Destroy(gameObject, 0.25f);
		
	}

    #region State Functions
    
    protected override IEnumerator None()
    {
        while(CurrentState == SceneStates.None)
        {
			
            yield return null;
        }
    }

    protected override IEnumerator GameLoading()
    {
        //Load The Active Game 
		UnloadUnusedResources();
		CleanSweepPlayersAndObjectRenderers();
        yield return null;

		PanelController2.Instance.HidePanel("MainMenu",false);
		GameObject loadingGO = PanelController2.Instance.FetchPanelGameObject("GameLoading");
		// The loading panel is shown only if it exists and is not already active in the hierarchy.
		if(loadingGO != null)
			if(loadingGO.activeInHierarchy == false)
				PanelController2.Instance.ShowPanel("GameLoading",false);
    
	   // If no game row has status 1, or the found id is 0, the scene returns to Menus with the
	   // game-modes panel. In that case the teams and endzone are never set up.
	   if(!LoadActiveGame()) //checking to make sure we have a game.
        {
            CurrentState = SceneStates.Menus;
			PanelController2.Instance.ShowPanel("GameModes");
			PanelController2.Instance.HidePanel("GameLoading",false);
            yield break;
        }
		
        LoadTeams();
		SetEndzoneElements();

        PanelController2.Instance.SetHUDVisible(false,false);


        ReportGameStartAnalytics();
		GT_ActivityView.HideActivityView();

        // With jumpToEnd set, the intro is skipped and the finish celebration starts straight
        // away. The one-second wait below still runs on either branch.
        if (jumpToEnd == true) //we do this so that we give a transition time between camera states.
        {
            CurrentState = SceneStates.FinishEntireGame;
            PanelController2.Instance.HidePanel("GameLoading",false);
        }
        else
            CurrentState = SceneStates.Intro;
		
        yield return new WaitForSeconds(1.0f);
		Debug.Log("Leaving GameLoading");
    }

    protected override IEnumerator Intro()
    {
        ShowGameElements();
		GT_AdController.Instance.PreloadGameSummaryAd();
		GT_AdController.Instance.PreloadIncentivizedBonusCashAd();
		PanelController2.Instance.SetMenuBarVisible(false);
        Messenger.ReportSceneEvent(Messenger.SceneEvents.IntroStarted);
        
        //Play the Intro2 camera animation
        IntroCamera.GetComponent<Animation>().Rewind("OpeningAnimation1");
        IntroCamera.gameObject.SetActive(true);

        //Enable Intro Animations
        ScoreBoardCameraController.Instance.ShowRandomIntroCamera();
        if(IntroGameItems != null)
            GT_Helpers.SetChildrenActive(IntroGameItems.transform, true);

        // Players are placed while the intro camera is still disabled. The waits that follow
        // stagger the skip panel, the fireworks and the camera switch.
        IntroLineUpPlayers();
        AudioController.Play("CrowdBackground", IntroCamera.transform);
        yield return new WaitForSeconds(1.0f);
        PanelController2.Instance.ShowPanel("Skip");
        yield return new WaitForSeconds(0.25f);
        StartFireworks();
        IntroCamera.enabled = true;
        GameplayCamera.enabled = false;
        IntroCamera.GetComponent<Animation>().Play("OpeningAnimation1");
        // The speed is set after Play, so this run of the clip plays at 1.3 times normal speed.
        IntroCamera.GetComponent<Animation>()["OpeningAnimation1"].speed = 1.3f;
        AudioController.Play("CrowdLowLoop");
        PanelController2.Instance.HidePanelTop("GameLoading");
        yield return new WaitForSeconds(.25f);
        ShowPanel("Skip", false);
        while (CurrentState == SceneStates.Intro)
        {
        
            yield return null;
        }
        
        // Whatever state other code set to end the intro is overwritten here with Instructions.
        CurrentState = SceneStates.Instructions;

        HidePanel("Skip",false);
        IntroCamera.GetComponent<Animation>().Stop();
        ScoreBoardCameraController.Instance.DisableAllCameras();
        
        Debug.Log("Shutting off fireworks");
        // Fireworks keep going for one more second through DelayShutOffFireworks.
        StartCoroutine(DelayShutOffFireworks());
    }
    

    protected override IEnumerator Instructions()
    {
        Messenger.ReportSceneEvent(Messenger.SceneEvents.InstructionsStarted);

        // The switch to GameRunning happens before the loop, so the loop's first check fails and
        // this state only reports InstructionsStarted.
        CurrentState = SceneStates.GameRunning;

        while (CurrentState == SceneStates.Instructions)
        {
            yield return null;
        }
    }

    protected override IEnumerator GameRunning()
    {
        FP_Routes.RemoveAllRoutesInScene();
        PlayerPrefs.SetInt("ResetPlayPositions",1);
        PanelController2.Instance.DisplayTurboPanel(false);
        PanelController2.Instance.HidePanel("IntroGraphics", false);
        
        if(UsePracticeGame == true)
        {
            LoadTeams();
            GT_Game practiceGame = new GT_Game(500);
            _activeGame = practiceGame;
        }
    
		// The tutorial milestone is recorded when tutorial play begins, before any result is
		// known.
		if(_activeGame.GameType == GT_Game.GameTypes.Tutorial)
			MilestonesController.SetMileStoneInt("nStatus",1,"TutorialGamePlayed");
		
     
        GameplayController_Base gameplayController = null;
        gameplayController = GameplayController_Base.Instance;
        
        Messenger.ReportSceneEvent(Messenger.SceneEvents.GameStartedFromSS);
        AudioController.Stop("CrowdExcited",2f);
        gameplayController.StartGamePlay();
        
        //This allow the developer to fast forward to the end game and end of game intro.
        CheckAndEndGameInEditor();
        
        //This is the main logic for the game part. It just waits until the game changes the state.
        //The Game Can also changed from the gameplay controller.
        while (CurrentState == SceneStates.GameRunning)
        {
            yield return null;
        }

    }

    protected override IEnumerator GameEnd()
    {

        Messenger.ReportSceneEvent(Messenger.SceneEvents.GameEndedFromSS);
        ShutOffFireworks();

        bool finishedEntireGame = false;
        if(_activeGame == null)
        {
            Debug.Log("The Active game is NULL After the game");
            if(Application.isEditor)
            {
                Debug.Break();
            }
        }

        // A tourney run counts as finished only when CurrentScore strictly beats ScoreToBeat and
        // DetermineIfFinalGame agrees. A tie or a loss goes to GameSummary instead.
        if(_activeGame.GameType == GT_Game.GameTypes.Tourney)
        {
            //This is LOGIC to determine if this was the Last Game
            if((ScoreKeeper_Base.Instance.CurrentScore > ScoreKeeper_Base.Instance.ScoreToBeat) && DetermineIfFinalGame())
                finishedEntireGame = true;
        }

        PanelController2.Instance.SetHUDVisible(false, false);
        PanelController2.Instance.HidePanel("TurboMeter", false);
        PanelController2.Instance.ShowPanel("GameOver");
        PanelController2.Instance.HidePanel("Skip");
        AudioController.Play("UIScreenTransition");
        yield return null;

        // Scores are saved one frame after the game-over panel is requested and before the menu
        // audio listener is selected.
        ProcessEndGame();

        yield return new WaitForSeconds(1.0f);
        AudioController.Instance.GetComponent<FP_ManageListeners>().SetAudioListener(FP_ManageListeners.ListenerTypes.Menu);


        // In a test-override run the teams may not have been loaded, so they are loaded here
        // whenever the quarterback is missing.
        if(SceneTestOverride && Team_Offense.Instance.QB == null)
        {
            LoadTeams();
        }

        //The out state is defined by whether the play is complete.
        float modeTimer = 2.5f;
        // Waits up to 2.5 seconds of frame time, about 150 frames at 60 fps. If another state is
        // set during the wait, it is kept and the choice below is skipped.
        while (CurrentState == SceneStates.GameEnd && modeTimer > 0)
        {
            modeTimer -= Time.deltaTime;
            yield return null;
        }
        
        if(CurrentState == SceneStates.GameEnd)
        {
            //LOGIC
            if(finishedEntireGame == true)
                CurrentState = SceneStates.FinishEntireGame;
            else
                CurrentState = SceneStates.GameSummary;
        }
    }


	protected override IEnumerator QuitGame()
    {
		// If a play is still running, a PlayEnd event is sent before the quit is reported as a
		// forfeit.
		if(GameplayController_Base.Instance.CurrentState == GameplayController_Base.GameplayStates.PlayRunning)
		{
			Debug.Log("THE PLAY IS RUNNING WHEN QUITTING: " +this.CurrentState.ToString());
			Messenger.ReportGameplayEvent(Messenger.GameplayEvents.PlayEnd);
		}
		else
			Debug.Log("THE PLAY IS NOT RUNNING WHEN QUITTING: " +this.CurrentState.ToString());

		// Forfeit analytics and ProcessEndGame both use the scores as they stand at the moment of
		// quitting.
		ReportGameFinishAnalytics(true);
        ProcessEndGame();
        HideGameElements();
        PanelController2.Instance.AllPanelsOff();

        // Both branches open the team manager. Tourney games update the tourney status for their
        // level, and the other game types set the encrypted TutorialGamePlayed flag.
        if (_activeGame.GameType == GT_Game.GameTypes.Tourney)
        {
            TourneyFileManager.UpdateTourneyStatus(TourneyFileManager.GetTourneyLevelFromID(ActiveGame.TourneyID));
            Debug.Log("GAME MODES ACTINGNGNGNGNGNGNGNNGNGNG");
            ShowPanel("TeamManager", false);
        }
        else
        {
			ShowPanel("TeamManager", false);
			RCPrefs.SetEncryptedInt("TutorialGamePlayed",1);
        }
        
        //wait until the panels are on screen.
        float modeTimer = .5f;
		AudioController.Stop("CrowdLowLoop");
        // The half-second loop runs only while the state is GameEnd; with the state still at
        // QuitGame it ends on its first check.
        while (CurrentState == SceneStates.GameEnd && modeTimer > 0)
        {
            modeTimer -= Time.deltaTime;
            yield return null;
        }
        

        AudioController.PlayMusic("MenuMusic");

        // The move to Menus happens only if nothing has changed the state away from QuitGame in
        // the meantime.
        if (CurrentState == SceneStates.QuitGame)
        {
            CurrentState = SceneStates.Menus;
            GT_GameModeController.Instance.ChangeMode(GT_GameModeController.GameModes.Menu);
        } 
    }

    protected override IEnumerator GameSummary()
    {
        PanelController2.Instance.ShowGameSummaryPanel(UIMenuController_GameSummary2.ControllerModes.GameSummary, false);
        PanelController2.Instance.HidePanel("GameOver");
        // Both teams are null-checked before clearing, since either singleton may be absent by
        // now.
        if(Team_Offense.Instance != null)
        {
            Team_Offense.Instance.ClearTeam();
        }
        
        if(Team_Defense.Instance != null)
        {
            Team_Defense.Instance.ClearTeam();
        }

        yield return new WaitForSeconds(0.5f);

        ReportGameFinishAnalytics(false);

        UnloadUnusedResources();
        
        // Tourney status or the tutorial flag is written 3.5 seconds after the summary opens,
        // before the player dismisses it.
        yield return new WaitForSeconds(3.0f);
        
         if(_activeGame.GameType == GT_Game.GameTypes.Tourney)
		{
            TourneyFileManager.UpdateTourneyStatus(TourneyFileManager.GetTourneyLevelFromID(ActiveGame.TourneyID));

		}
        else
        {
			RCPrefs.SetEncryptedInt("TutorialGamePlayed",1);
		}

        while (CurrentState == SceneStates.GameSummary)
        {
            yield return null;
        }
       
        
        // Free-agent availability is refreshed after every non-tutorial game, once the summary has
        // been closed.
        if(_activeGame.GameType != GT_Game.GameTypes.Tutorial)
            FreeAgency.ProcessFreeAgentAvailability();

        HideGameElements();
        CurrentState = SceneStates.Menus;
        GT_GameModeController.Instance.ChangeMode(GT_GameModeController.GameModes.Menu);
    }
    
    protected override IEnumerator Menus()
    {
        UnloadUnusedResources();
        while(CurrentState == SceneStates.Menus)
        {
            yield return null;
        }
        print("Leaving Menus State: " + _currentState.ToString());
    }
    
	
	
    protected override IEnumerator FinishEntireGame()
    {
        // The celebration takes 7.25 seconds of fixed waits (0.25 + 1 + 6) plus two frames. It
        // then runs for up to 25 more seconds unless the state changes, and always ends in
        // GameSummary.
        AudioController.Play("CrowdExcited", 0.6f, 0.0f, 0f);
        AudioController.Play("Fireworks", 0.5f, 0.0f, 0f);
        ScoreBoardCameraController.Instance.ShowRandFinishGameCamera();
        
        PanelController2.Instance.HidePanel("GameOver");
        PanelController2.Instance.HidePanel("Gameloading", false);
        PanelController2.Instance.ShowPanel("FinishGameCredits", false);
        PanelController2.Instance.ShowEndGameText();
        // The finish root comes from the cached property. Its fireworks child is enabled here, and
        // the whole root is deactivated when the celebration ends.
        FinishGameItems.transform.FindChild("FinishGame-Fireworks").gameObject.SetActive(true);
        FinishGameLineUpPlayers();
        Team_Defense.Instance.ClearTeam();
        
        yield return new WaitForSeconds(0.25f);
        
        ReactionController.Instance.TurnReactionCameraOff();
        // The finish camera's parent object is activated before the camera is enabled and the
        // gameplay camera is turned off.
        FinishGameCamera.transform.parent.gameObject.SetActive(true);
        FinishGameCamera.enabled = true;
        GameplayCamera.enabled = false;          
        
        yield return new WaitForSeconds(1.0f);	
        ActionEventController.Instance.ShowFinishGameText();
        yield return new WaitForSeconds(6.0f);
        AudioController.StopMusic(5f);
        AudioController.PlayMusic("MenuMusic");
        PanelController2.Instance.ShowPanel("Skip", false);
        yield return null;
        float delayTimer = 25.0f;

        while (delayTimer > 0 && CurrentState == SceneStates.FinishEntireGame)
        {
            delayTimer -= Time.deltaTime;
            yield return null;
        }
        ScoreBoardCameraController.Instance.DisableAllCameras();
        PanelController2.Instance.HidePanel("Skip");
        FinishGameItems.SetActive(false);
        PanelController2.Instance.HidePanel("FinishGameCredits", false);
        CurrentState = SceneStates.GameSummary;
    }

    protected override IEnumerator GameQuit()
    {
        CurrentState = SceneStates.QuitGame;
        yield return null;
    }

    protected override IEnumerator GameOver()
    {
        CurrentState = SceneStates.GameEnd;
        // GameEnd is set before the base GameOver coroutine runs.
        yield return base.GameOver();    
    }
    
    #endregion
    
    #region Events Handler Functions
    
    protected override void  HideGameElements()
    {
        Team_Offense.Instance.ClearTeam();
        Team_Defense.Instance.ClearTeam();

        // This uses the cached _fieldElements rather than the FieldElements property. The field
        // root is therefore toggled only if that cache has already been filled, for example by
        // reading the property.
        if(_fieldElements != null)
        {
            _fieldElements.SetActive(false);
        }
    }
    
    protected override void  ShowGameElements()
    {
		
        if(_fieldElements != null)
        {
            _fieldElements.SetActive(true);
        }
    }

	public override void RestartGame()
	{
		// Jumps back to Intro and skips GameLoading, so the already loaded active game and teams
		// are reused.
		CurrentState = SceneStates.Intro;		
	}
	
    #endregion
	
	//This function turns on the fireworks
    public override void StartFireworks()
    {
        IntroGameItems.transform.Find("Intro-Fireworks").gameObject.SetActive(true);
    }
	//This function holds the fireworks timing and calls DelayShutOffFireworks
    public override void ShutOffFireworks()
    {
        // Started by name through the string overload; DelayShutOffFireworks turns the fireworks
        // off one second later.
        StartCoroutine("DelayShutOffFireworks");
    }
	//This function immediately shuts off the fireworks
	public override void ShutOffFireworksNow()
	{
	    // IntroGameItems must resolve and must contain an Intro-Fireworks child, or this call has
	    // no object to switch off.
	    IntroGameItems.transform.FindChild("Intro-Fireworks").gameObject.SetActive(false);
	}
    protected override IEnumerator DelayShutOffFireworks()
    {
        yield return new WaitForSeconds(1.0f);
        IntroGameItems.transform.Find("Intro-Fireworks").gameObject.SetActive(false);
    }


    protected override void  LoadTeams()
    {
        Team_Offense.Instance.LoadTeam();
        if(Team_Defense.Instance.enabled)
        {
            Team_Defense.Instance.LoadTeam();
        }   
    }

    //This function is a custom hack to show and hide the various panels for the new OLD UI switch. this is necessary since we need a bridge between the two UI.
    public void ShowPanel(string panelName, bool animate)
    {
        // In old-UI mode panel names get a "Panel-" prefix. For example, ShowPanel("Skip", false)
        // opens Panel-Skip without animation at Vector3.zero. Otherwise the unprefixed name goes
        // to PanelController2.
        if(GT_GameModeController.Instance.useOldUI)
        {
            if(animate)
                PanelController.Instance.ShowPanel("Panel-"+ panelName);
            else
                PanelController.Instance.ShowPanelNoAnimation("Panel-"+ panelName,false, Vector3.zero);
            
            return;
        }

        PanelController2.Instance.ShowPanel(panelName, animate);
    }

    //This the other half of the old HACK HUD Methods.
    private void HidePanel(string panelName, bool animate)
    {
        // Mirrors ShowPanel, with the same "Panel-" prefix for the old UI and the plain name for
        // PanelController2.
        if(GT_GameModeController.Instance.useOldUI)
        {
            if(animate)
                PanelController.Instance.DismissPanel("Panel-"+ panelName);
            else
                PanelController.Instance.DismissPanelNoAnimation("Panel-"+ panelName);
            return;
        }

            PanelController2.Instance.HidePanel(panelName, animate);
    }

    private bool LoadActiveGame()
    {
       
            // Steps through every row with nGameStatus 1. When several match, the last row
            // returned becomes ActiveGame; when none match, ActiveGame stays null.
            string stringForQuery = "SELECT nGameID FROM Games WHERE nGameStatus = 1";
            SQLiteQuery queryForActiveGame = new SQLiteQuery(DB.Instance.db, stringForQuery);
            ActiveGame = null;
            int dbCount = 0;
            while (queryForActiveGame.Step())
            {
                dbCount++;
                int intForGameID = queryForActiveGame.GetInteger("nGameID");
                ActiveGame = new GT_Game(intForGameID);
            }

            // The query is released before either early return, so it is freed on every path after
            // stepping.
            queryForActiveGame.Release();
            if(ActiveGame == null)
            {
                Debug.LogError("Active Game is Null");
                return false;
            }

            // A game whose id is 0 is treated the same as finding no game.
            if (ActiveGame.GameID == 0)
            {
                return false;
            }

        return true;
    }

    protected virtual void ProcessEndGame()
    {
        // The result is written to a fresh GT_Game built from the active game's id, not to the
        // ActiveGame object itself.
        GT_Game currentGame = new GT_Game(SceneScript_Base.Instance.ActiveGame.GameID);


        // CurrentScore belongs to whichever team is on offense. For example, if Team2 is on
        // offense and scores 21 against a ScoreToBeat of 14, Team2Score becomes 21 and Team1Score
        // becomes 14.
        if(currentGame.Team1 == GameplayFileManagement.GetOffensiveTeam(currentGame))
        {
            currentGame.Team1Score = ScoreKeeper_Base.Instance.CurrentScore;
            currentGame.Team2Score = ScoreKeeper_Base.Instance.ScoreToBeat;
        }
        else
        {
            currentGame.Team2Score = ScoreKeeper_Base.Instance.CurrentScore;
            currentGame.Team1Score = ScoreKeeper_Base.Instance.ScoreToBeat;
        }
		
        if (currentGame.GameType == GT_Game.GameTypes.Tourney)
        {
            GT_Team WinningTeam = new GT_Team();
            
            WinningTeam.TeamID = currentGame.Team1;
            WinningTeam.TeamID = currentGame.Team2;

        }
		
        currentGame.GameOver();
        currentGame.DBSave();
    }
	
    private bool DetermineIfFinalGame()
    {
        int TourneyLevel = TourneyFileManager.GetTourneyLevelFromID(_activeGame.TourneyID);
        int TourneyRound = TourneyFileManager.TourneyRoundFromBracketSlot(_activeGame.TourneyBracketSlot);

        // Returns true only for the pair level 16 and round 3; every other combination counts as
        // not final.
        if ((TourneyLevel == 16) && (TourneyRound == 3))
            return true;

        return false;
    }

    protected override void ReportGameStartAnalytics()
    {
        if(ActiveGame.GameType == GT_Game.GameTypes.Tourney)
        {
            // Start analytics get the round from DetermineTourneyRound on the tourney id, while
            // finish analytics derive it from the bracket slot.
            int round = TourneyFileManager.DetermineTourneyRound(ActiveGame.TourneyID);
            int level = TourneyFileManager.GetTourneyLevelFromID(ActiveGame.TourneyID);
            Analytics.PassCheckpoint("Tourney Game Start: Lvl " + level.ToString() + " Rnd: " + round.ToString(), AccountController.Instance.Cash);
        }
        else if(ActiveGame.GameType == GT_Game.GameTypes.Tutorial)
        {
            Analytics.PassCheckpoint("Tutorial Game Start");
        }
    }

    protected override void ReportGameFinishAnalytics(bool didForfeit)
    {
        // A tie counts as a loss, because CurrentScore must strictly exceed ScoreToBeat.
        bool didWin = (ScoreKeeper_Base.Instance.CurrentScore > ScoreKeeper_Base.Instance.ScoreToBeat) ? true : false;
        
        int gameID = StatsTracker.Instance.StatsGameID;
        // The game is rebuilt from StatsTracker's game id rather than ActiveGame, so the
        // checkpoints describe the game the tracker recorded.
        GT_Game currentGame = new GT_Game(gameID);

        // Only tourney and tutorial games send checkpoints. Tourney ones carry level and round,
        // and tourney wins and losses also pass the current cash.
        if (currentGame.GameType == GT_Game.GameTypes.Tourney)
        {
            if(didForfeit)
            {
                int round = TourneyFileManager.TourneyRoundFromBracketSlot(currentGame.TourneyBracketSlot);
                int level = TourneyFileManager.GetTourneyLevelFromID(currentGame.TourneyID);
                Analytics.PassCheckpoint("Tourney Game Quit: Lvl " + level.ToString() + " Rnd: " + round.ToString());
            }
            else
            {
                if(didWin)
                {
                    int round = TourneyFileManager.TourneyRoundFromBracketSlot(currentGame.TourneyBracketSlot);
                    int level = TourneyFileManager.GetTourneyLevelFromID(currentGame.TourneyID);
                    Analytics.PassCheckpoint("Tourney Game Won: Lvl " + level.ToString() + " Rnd: " + round.ToString(), AccountController.Instance.Cash);
                }
                else 
                {
                    int round = TourneyFileManager.TourneyRoundFromBracketSlot(currentGame.TourneyBracketSlot);
                    int level = TourneyFileManager.GetTourneyLevelFromID(currentGame.TourneyID);
                    Analytics.PassCheckpoint("Tourney Game Lost: Lvl " + level.ToString() + " Rnd: " + round.ToString(), AccountController.Instance.Cash);
                }
            }
        }
        else if (currentGame.GameType == GT_Game.GameTypes.Tutorial)
        {
            if(didForfeit)
            {
                Analytics.PassCheckpoint("Tutorial Game Quit");
            }
            else 
            {
                if(didWin)
                {
 	                Analytics.PassCheckpoint("Tutorial Game Won"); 
                }
                else 
                {
                    Analytics.PassCheckpoint("Tutorial Game Lost");
                }
            }
        }
    }

    public void IntroLineUpPlayers()
    {
        Transform formations = IntroGameItems.transform.FindChild("Intro-PlayerPositions");
        if(formations == null)
        {
                Debug.Log("klhsdlksdjklfdsljkfsdljk");
        }
        // Positions are read by child index. Offense children 0 to 3 take QB, X, Y and Z, and
        // defense children 0 to 3 take X_DB, Y_DB, Z_DB and LB, so reordering those children moves
        // players to other spots.
        Transform offenseFormation = IntroGameItems.transform.FindChild("Intro-PlayerPositions/IntroPositionsOffense");
        if (Team_Offense.Instance.QB != null)
        {
            Team_Offense.Instance.QB.transform.position = offenseFormation.GetChild(0).position;
        }

        if (Team_Offense.Instance.X_Receiver != null)
        {
            Team_Offense.Instance.X_Receiver.transform.position = offenseFormation.GetChild(1).position;
        }
        
        if (Team_Offense.Instance.Y_Receiver != null)
        {
            Team_Offense.Instance.Y_Receiver.transform.position = offenseFormation.GetChild(2).position;
        }
        
        if (Team_Offense.Instance.Z_Receiver != null)
        {
            Team_Offense.Instance.Z_Receiver.transform.position = offenseFormation.GetChild(3).position;
        }

        Transform defenseFormation = IntroGameItems.transform.FindChild("Intro-PlayerPositions/IntroPositionsDefense");
        if (Team_Defense.Instance.X_DB != null)
        {
            Team_Defense.Instance.X_DB.transform.position = defenseFormation.GetChild(0).position;
        }
        
        if (Team_Defense.Instance.Y_DB != null)
        {
            Team_Defense.Instance.Y_DB.transform.position = defenseFormation.GetChild(1).position;
        }
        
        if (Team_Defense.Instance.Z_DB != null)
        {
            Team_Defense.Instance.Z_DB.transform.position = defenseFormation.GetChild(2).position;
        }
        
        if (Team_Defense.Instance.LB != null)
        {
            Team_Defense.Instance.LB.transform.position = defenseFormation.GetChild(3).position;
        }

        //Randomize the player rotations
        foreach (GameObject g in Team_Defense.Instance.playerList)
        {
            // The integer Random.Range excludes its upper bound. Defense yaw therefore falls in
            // 140 to 189 degrees and offense yaw in 180 to 229.
            g.GetComponent<FP_Controller_Base>().Rotator.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(140, 190), 0);
            g.GetComponent<FP_Controller_Base>().Avatar.IntroIdle();
        }

        foreach (GameObject g in Team_Offense.Instance.playerList)
        {
            g.GetComponent<FP_Controller_Base>().Rotator.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(180, 230), 0);
            g.GetComponent<FP_Controller_Base>().Avatar.IntroIdle();
        }
        // The position markers are hidden once every player has been placed.
        IntroGameItems.transform.FindChild("Intro-PlayerPositions").gameObject.SetActive(false);
    }

    public void FinishGameLineUpPlayers()
    {
        Transform offenseFormation =
            FinishGameItems.transform.FindChild("FinishGame-PlayerPositions/FinishGamePositionsOffense");
        // Unlike the intro lineup, a missing offense group stops here with an error before any
        // player is moved.
        if (offenseFormation == null)
        {
            Debug.LogError("Can't Find It");
            return;
        }

        // Each present offense player is placed by child index, has its state and arrival type set
        // to None, and gets a fixed yaw and celebration number (QB 1, X 3, Y 5, Z 7).
        if (Team_Offense.Instance.QB != null)
        {
            FP_Controller_Base qb = Team_Offense.Instance.QB;
            qb.transform.position = offenseFormation.GetChild(0).position;
            qb.CurrentState = FP_Controller_Base.PlayerStates.None;
            qb.Motor.MyArrivalType = FP_Motor.ArrivalType.None;
            qb.Rotator.rotation = Quaternion.Euler(0, 90, 0);
            qb.Avatar.FinishGameCelebration(1);
        }
        
        if (Team_Offense.Instance.X_Receiver != null)
        {
            FP_Controller_Base receiver = Team_Offense.Instance.X_Receiver;
            receiver.transform.position = offenseFormation.GetChild(1).position;
            receiver.CurrentState = FP_Controller_Base.PlayerStates.None;
            receiver.Motor.MyArrivalType = FP_Motor.ArrivalType.None;
            receiver.Rotator.rotation = Quaternion.Euler(0, 0, 0);
            receiver.Avatar.FinishGameCelebration(3);
        }
        
        if (Team_Offense.Instance.Y_Receiver != null)
        {
            FP_Controller_Base receiver = Team_Offense.Instance.Y_Receiver;
            receiver.CurrentState = FP_Controller_Base.PlayerStates.None;
            receiver.Motor.MyArrivalType = FP_Motor.ArrivalType.None;
            receiver.transform.position = offenseFormation.GetChild(2).position;
            receiver.Rotator.rotation = Quaternion.Euler(0, 180, 0);
            receiver.Avatar.FinishGameCelebration(5);
            
        }
        
        if (Team_Offense.Instance.Z_Receiver != null)
        {
            FP_Controller_Base receiver = Team_Offense.Instance.Z_Receiver;
            receiver.transform.position = offenseFormation.GetChild(3).position;
            receiver.CurrentState = FP_Controller_Base.PlayerStates.None;
            receiver.Motor.MyArrivalType = FP_Motor.ArrivalType.None;
            receiver.Rotator.rotation = Quaternion.Euler(0, -90, 0);
            receiver.Avatar.FinishGameCelebration(7);
        }

    }

    private void SetEndzoneElements()
    {
        
        //Let's find the endzone controller in scene.
        EndzoneController EzController = FindObjectOfType<EndzoneController>();
        if(EzController == null)
        {
            Debug.Log("We have a problem here!!!!");
            return;
        }

        GT_Team TM = new GT_Team(Team_Offense.Instance.teamID);
        GT_Uniform playerUniform = GT_Uniform.LoadUniform(TM.Uniform);

        // The endzone colour comes from the offense team's uniform, using whatever
        // GT_Colors.DarkestColor picks from the upper base and trim colours. Multiplying by 1.0
        // leaves that colour unchanged.
        Color EndZoneColor = ((GT_Colors.DarkestColor(playerUniform.BaseUpperC, playerUniform.TrimUpperC)*1.0f));
        
        EzController.SetEndzoneColor(EndZoneColor);
        EzController.SetEndzoneText(Team_Offense.Instance.TeamName);
    }

    //This method is to be used when skipping to the endgame
    private void CheckAndEndGameInEditor()
    {
        if (jumpToEnd == true)
        {
            // When both flags are set, FinishEntireGame replaces GameEnd, and _prevState ends up
            // holding GameEnd.
            CurrentState = SceneStates.GameEnd;
			if(jumpToEndOfHallOfFame == true)
			{
				CurrentState = SceneStates.FinishEntireGame;
			}
				
        }
    }
	
	public static bool DoesExist()
	{
		// FindObjectsOfType returns only active objects, so this reports whether any active
		// SceneScript_Base or subclass is in the scene.
		SceneScript_Base[] sceneScriptBases = FindObjectsOfType(typeof(SceneScript_Base)) as SceneScript_Base[];
		
		if(sceneScriptBases.Length == 0)
			return false;
		
		return true;
	}
	
}
