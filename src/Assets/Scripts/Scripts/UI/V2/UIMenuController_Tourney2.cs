/*
 * Tournament bracket view for one level, which must be set through TourneyLevel before the panel
 * is enabled. UpdateTourneyDisplay loads the level's games from the SQLite database, checks them,
 * and fills seven bracket slots with team names, helmet colours, scores and winners. It also sets
 * the round prizes, the start button and the round highlight. Bad data starts a coroutine that
 * resets the tournament through TourneyFileManager and redraws. Launching goes through
 * CheckForActiveGame, which marks the player's active game as status 1 and saves it; an energy
 * check then picks the loading or recharge panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using PlayerData;
using LitJson;
using Evolution;
using UnityEngine.UI;

public class UIMenuController_Tourney2: MonoBehaviour {
	/// <summary>
	/// Found in children once in Awake. UpdateTourneyDisplay indexes seven of them, so at least
	/// seven must exist.
	/// </summary>
	UI_TourneySlot2[] _tourneySlots;
	protected int _tourneyLevel;
	protected int _tourneyID;
	protected int _tourneyRound;
	public TextMeshProUGUI RoundLabel_1;
	public TextMeshProUGUI RoundValueLabel_1;
	public TextMeshProUGUI RoundLabel_2;
	public TextMeshProUGUI RoundValueLabel_2;
	public TextMeshProUGUI RoundLabel_3;
	public TextMeshProUGUI RoundValueLabel_3;
	public TextMeshProUGUI tourneyLevelLabel;
	public TextMeshProUGUI tourneyLevelLabelDesc;
	public TextMeshProUGUI tourneyLevelAndRound;
	public TextMeshProUGUI tourneyGameValue;
	public Button startButton;
	public GameObject roundHighlight1;
	public GameObject roundHighlight2;
	public GameObject roundHighlight3;
	
	List<GT_Game> tourneyGameList;

	public GameObject debugAdvanceButton;
	public GameObject debugResetButton;

public GameObject GameModesController;
public bool ShowDebugButtons;

	public GameObject NextBracketButton;
	public GameObject PreviousBracketButton;
	
	void Awake(){
		tourneyGameList = new List<GT_Game>();
		CheckAndSpawnTourneySlots();
	}
	
	/// <summary>
	/// Debug buttons stay visible in the editor, and in builds only when ShowDebugButtons is set.
	/// </summary>
	IEnumerator Start(){

		if (!Application.isEditor && !ShowDebugButtons){
			debugAdvanceButton.SetActive(false);
			debugResetButton.SetActive(false);
		}
		
		yield return null;
	}

	/// <summary>
	/// A level of 0 means no level has been set yet, so nothing is drawn.
	/// </summary>
	void OnEnable(){
		if (TourneyLevel != 0){
			UpdateTourneyDisplay();
		}
	}
	
	void CheckAndSpawnTourneySlots(){
		if (_tourneySlots == null){
			_tourneySlots = GetComponentsInChildren<UI_TourneySlot2>();
		}
	}
	
	void OnDisable(){


	}

	void UpdateTourneyIDAndRound(){
		_tourneyID = TourneyFileManager.TourneyID (_tourneyLevel);
		_tourneyRound = TourneyFileManager.DetermineTourneyRound(_tourneyID);
	}
	
	/// <summary>
	/// Uses the tournament ID from the Tourneys table for this career and level (0 when no row
	/// exists). Adds one game per matching row, in the order the query returns them.
	/// </summary>
	void LoadTourneyGames(){
		//check for initialization	
		if (tourneyGameList == null){
			tourneyGameList = new List<GT_Game>();
		}
		tourneyGameList.Clear();

		//get the active games list
		_tourneyID = GetTourneyIDFromDB();
		_tourneyRound = TourneyFileManager.DetermineTourneyRound(_tourneyID);

		string query = "SELECT nGameID FROM Games WHERE nTourneyID = " + _tourneyID.ToString();
		SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, query);
		while(qr.Step()){
			int gameID = qr.GetInteger("nGameID");
			GT_Game currGame = new GT_Game(gameID);
			tourneyGameList.Add(currGame);
		}
		qr.Release();
	}

	/// <summary>
	/// An empty list fails only when the level is at or below the career level. Otherwise the last
	/// game's bracket slot gives the round being played: slots below 4 mean round 1, slots 4 and 5
	/// round 2, and slot 6 round 3. Round 1 needs at least 4 games, round 2 at least 6, and round 3
	/// all 7. For example, 5 games ending with slot 4 fail, since round 2 needs 6. Every game also
	/// needs positive team, tourney, career and game type values.
	/// </summary>
	bool GamesAndBracketsAreValid(){
		if ((_tourneyLevel <= Career.Instance.CareerLevel) && tourneyGameList.Count == 0){
			Debug.LogError("The tournament was zero:" + "" + _tourneyLevel.ToString() + " Career Level: " + Career.Instance.CareerLevel.ToString());
			return false;
		}

		int gameNum = 0;
		int expectingRound = 0;
		int size = tourneyGameList.Count;

		if (size > 0){
			gameNum = tourneyGameList[size-1].TourneyBracketSlot;
			if (gameNum < 4){
				expectingRound = 1;
			}else if (gameNum == 4 || gameNum == 5){
				expectingRound=2;
			}else if (gameNum == 6){
				expectingRound= 3;
			}
		
			if (expectingRound == 0){
				Debug.LogError(" Expecting Round is 0 = " + size.ToString());
				return false;
			}
		}
		
		if (expectingRound == 1 && size < 4){
			Debug.LogError(" There aren't Enough Games...Num = " + size.ToString());
			return false;
		}else if (expectingRound == 2 && size < 6){
			Debug.LogError(" There aren't Enough Games...Num = " + size.ToString());
			return false;
		}else if (expectingRound == 3 && size < 7){
			Debug.LogError(" There aren't Enough Games...Num = " + size.ToString());
			return false;
		}
		
		//check that both teams are present
		for(int i = 0; i < tourneyGameList.Count; i++){
			if ((tourneyGameList[i].Team1 <= 0)  || (tourneyGameList[i].Team2 <= 0) ){
				Debug.LogError ("One of the Teams was  not initialized");
				return false;
			}
			if (tourneyGameList[i].TourneyID <= 0){
				Debug.LogError ("Tourney Not Initialized");
				return false;
			}
			if (tourneyGameList[i].CareerID <= 0){
				Debug.LogError ("Career Not Initialized");
				return false;
			}
			if (tourneyGameList[i].GameType <= 0){
				Debug.LogError ("GameType Not Initialized");
				return false;
			}
		}
		return true;
	}
	
	IEnumerator ResetAndReloadTourney(){
		Debug.Log("Reloading the Tournament due to error");
		yield return StartCoroutine("ResetTourney_CR");
	}
	
	/// <summary>
	/// If validation fails, the reset coroutine runs and the rest of the display is left as it was.
	/// </summary>
	public void UpdateTourneyDisplay(){
		LoadTourneyGames();

		//error check and handle error
		if (!GamesAndBracketsAreValid()){
			Debug.Log ("Tourney Bracket Transform Name: " + transform.name);
			Debug.Log ("This Bracket is Visible: " + gameObject.activeSelf.ToString());
			StartCoroutine("ResetAndReloadTourney");
			return;
		}

		int activeGameID = TourneyFileManager.DetermineActiveGame(TourneyLevel,Career.Instance.CareerID,Career.Instance.CareerTeamID);
		
		//set the title level
		tourneyLevelLabel.text = (TourneyFileManager.GetLevelName(TourneyLevel) + string.Empty).ToUpper();
		
		tourneyLevelAndRound.text = "Level " + _tourneyLevel + "/Round " + _tourneyRound;
		
		//set Game Values
		int timesWon = TourneyFileManager.GetTourneyInt("nTimesWon",TourneyLevel);
		// Prizes are shown only while the level has never been won. The first three Bonuses rows
		// for the level become the round 1 to 3 prizes, and the current round's prize is copied
		// without the dollar sign. After a win, every prize shows as zero.
		if (timesWon < 1){
		string query = "SELECT * FROM Bonuses WHERE nLevel = " + TourneyLevel.ToString();
		SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, query);
		qr.Step();
		RoundValueLabel_1.text = "$" + qr.GetInteger("nWinBonus").ToString();
		qr.Step();
		RoundValueLabel_2.text = "$" + qr.GetInteger("nWinBonus").ToString();
		qr.Step();
		RoundValueLabel_3.text = "$" + qr.GetInteger("nWinBonus").ToString();
		qr.Release();
		
		//display the appropriate Value
		if (TourneyRound == 1){
			tourneyGameValue.text = RoundValueLabel_1.text.Replace("$",string.Empty);
		}
		if (TourneyRound == 2){
			tourneyGameValue.text = RoundValueLabel_2.text.Replace("$",string.Empty);
		}
		if (TourneyRound == 3){
			tourneyGameValue.text = RoundValueLabel_3.text.Replace("$",string.Empty);
		}
		
		}else{
			RoundValueLabel_1.text = "$0";
			RoundValueLabel_2.text = "$0";
			RoundValueLabel_3.text = "$0";
			tourneyGameValue.text = "0";
		}
		//update start button
		UpdateStartButton(TourneyStatus);
		

		bool playerIsHome = false;
		GT_Team currTeam= new GT_Team();

		// Games map to slots by list index. Slots with no game have their content hidden.
		for (int i = 0; i<7;i++){
			if (i < tourneyGameList.Count){
				_tourneySlots[i].DisplaySlotContent(true);

				//set the slot team names
				currTeam.TeamID = tourneyGameList[i].Team1;
				_tourneySlots[i].SetTeamName(UI_TourneySlot2.SlotTypes.Top, currTeam.TeamName);
				playerIsHome = (currTeam.TeamType == 0) ? true : false;
				GT_Uniform toluni = GT_Uniform.LoadUniform(currTeam.Uniform);
				_tourneySlots[i].SetHelmetColor(UI_TourneySlot2.SlotTypes.Top, toluni);

				currTeam.TeamID = tourneyGameList[i].Team2;
				_tourneySlots[i].SetTeamName(UI_TourneySlot2.SlotTypes.Bottom, currTeam.TeamName);
				playerIsHome = (currTeam.TeamType == 0) ? true : false;
				toluni = GT_Uniform.LoadUniform(currTeam.Uniform);
				_tourneySlots[i].SetHelmetColor(UI_TourneySlot2.SlotTypes.Bottom, toluni);

				//is this game at an ongoing game?
				if (tourneyGameList[i].GameWinner == 0){
					//check active game
					if (tourneyGameList[i].GameID == activeGameID){
						// An unplayed game (GameWinner 0) is highlighted only if it is the active
						// game. Other unplayed games are reset to no winner and no score.
						_tourneySlots[i].SetActiveGameMode();
					}else{
						_tourneySlots[i].SetNormalMode();
						_tourneySlots[i].SetWinner(UI_TourneySlot2.SlotTypes.None);
						_tourneySlots[i].SetScore(UI_TourneySlot2.SlotTypes.None,0);
					}
				}else{
					//set scores
					_tourneySlots[i].SetScore(UI_TourneySlot2.SlotTypes.Top, tourneyGameList[i].Team1Score);
					_tourneySlots[i].SetScore(UI_TourneySlot2.SlotTypes.Bottom, tourneyGameList[i].Team2Score);

					// For played games, a GameWinner of 1 marks the top team and 2 the bottom
					// team. Other values mark neither.
					if (tourneyGameList[i].GameWinner == 1){
						_tourneySlots[i].SetWinner(UI_TourneySlot2.SlotTypes.Top);

					}else if (tourneyGameList[i].GameWinner == 2){
						_tourneySlots[i].SetWinner(UI_TourneySlot2.SlotTypes.Bottom);
					}
				}	
			}else{
				_tourneySlots[i].DisplaySlotContent(false);

			}
		}

		UpdateBracketButtons();
		
		UpdateHighlightBackground();
	}
	
	/// <summary>
	/// The round comes from the game count, not from the stored round.
	/// </summary>
	void UpdateHighlightBackground(){
		int round = DetermineTourneyRound();

		roundHighlight1.SetActive(false);
		roundHighlight2.SetActive(false);
		roundHighlight3.SetActive(false);

		switch(round){
			case 1:
			roundHighlight1.SetActive(true);
			break;
			case 2:
			roundHighlight2.SetActive(true);
			break;
			case 3:
			roundHighlight3.SetActive(true);
			break;
			default:
			break;
		}
	}
	
	/// <summary>
	/// Status 0 hides the button, 1 shows PLAY NOW! and 2 shows TRY AGAIN!. Other values leave the
	/// button unchanged.
	/// </summary>
	void UpdateStartButton(int tourneyStatus){
		if (tourneyStatus == 0){
			startButton.gameObject.SetActive (false);
		}
		if (tourneyStatus == 1){
			startButton.gameObject.SetActive (true);

			startButton.GetComponentInChildren<TextMeshProUGUI>().text = "PLAY NOW!";
		}
		if (tourneyStatus == 2){
			startButton.gameObject.SetActive (true);
			startButton.GetComponentInChildren<TextMeshProUGUI>().text = "TRY AGAIN!";
		}
		
	}
	
	public void UpdateBracketButtons(){
			//don't do anything. This isn't necessary right now
	}
	
	public int TourneyLevel{
		get{
			return _tourneyLevel;
		}
		set{
			_tourneyLevel = value;
		}
	}
	
	public int TourneyStatus{
		get{
			return TourneyFileManager.GetTourneyInt("nTourneyStatus",TourneyLevel);
		}
		set{
			TourneyFileManager.SetTourneyInt("nTourneyStatus",value,TourneyLevel);
		}
	}
	
	public void LaunchTournament(){
		CheckAndLaunchTournament();

	}
	
	
	public void CheckAndLaunchTournament(){
		if (!CheckForActiveGame()){
			return;
		}

		if (EnergyController.Instance.CanPlay()){
			//play the game
			PanelController2.Instance.ShowPanel("GameLoading");
			PanelController2.Instance.HidePanel("GameModes");
			AudioController.Play ("play_now");
		}else{
			PanelController2.Instance.ShowPanel ("Recharge");
		}
	}
	
	/// <summary>
	/// Returns true only when the status is 1 and an active game was found and saved with status 1.
	/// An empty list starts a reset. A missing active game (-1) updates the tournament status,
	/// redraws and asks GameModesController to check the bracket. Status 2 resets the tournament.
	/// </summary>
	bool CheckForActiveGame(){
		if (tourneyGameList.Count == 0){
			StartCoroutine("ResetAndReloadTourney");
			return false;
		}

		// Clears every active game before marking the new one, so only one game has status 1.
		if (TourneyStatus == 1){
			//reset all previous active games
			TourneyFileManager.DeactivateAllGames();
			
			//update the active game
			int tempGameID = TourneyFileManager.DetermineActiveGame(_tourneyLevel);
			
			//error check that there's an active game, if not, create one
			if (tempGameID == -1){
				//something went wrong
				Debug.LogError("No Active Game - Attempt to update tournament");
				TourneyFileManager.UpdateTourneyStatus(TourneyLevel,Career.Instance.CareerID,Career.Instance.CareerTeamID);
	
				UpdateTourneyDisplay();

				if (GameModesController != null){
					GameModesController.SendMessage("CheckCorrectTourneyBracket");
				}
				return false;
			}
			
			GT_Game currGame = new GT_Game(tempGameID);
			currGame.GameStatus = 1;
			
			currGame.DBSave();
			return true;
		}
		
		//reset
		if (TourneyStatus == 2){
			ResetTourney();
		}
		return false;
	}
	
	/// <summary>
	/// Sets status 0 on every status-1 game of the current career.
	/// </summary>
	void DeactivateAllGames(){
		//reset all previous active games
		string query = "Update Games SET nGameStatus = 0 WHERE nGameStatus = 1 AND nCareerID = " + Career.Instance.CareerID.ToString();
		SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, query);
		qr.Step();
		qr.Release();
	}
	
	/// <summary>
	/// Simulates the player's game for this level, updates the tournament status, then redraws.
	/// </summary>
	public void  AdvanceRound(){
		TourneyFileManager.SimulatePlayerGame(TourneyLevel,Career.Instance.CareerTeamID);
		TourneyFileManager.UpdateTourneyStatus(TourneyLevel,Career.Instance.CareerID,Career.Instance.CareerTeamID);

		//force an update
		Transform slotContainer = (transform.parent);
		
		//rebuild bracket		
		UpdateTourneyDisplay();
	}
	
	public void ResetTourney(){
		StartCoroutine(ResetTourney_CR());
	}
	
	/// <summary>
	/// Input is blocked while resetting. Each yield lets a frame pass, so the activity view appears
	/// before the reset, and the redraw's checks run before the view is hidden and input is
	/// restored.
	/// </summary>
	public IEnumerator ResetTourney_CR(){
		//disabling all clicking and drag capabilities
			
		PanelController2.Instance.DisableAllInteractivity(true);
		yield return null;
		GT_ActivityView.ShowBezelActivityViewWithLabel ("Resetting Brackets");
		yield return null;

		//reset the tournament
		Debug.Log ("Trying to Reset TourneyLeval: " + TourneyLevel.ToString());
		TourneyFileManager.ResetTourney(TourneyLevel);

		//refresh display
		UpdateTourneyDisplay();
		transform.root.gameObject.GetComponentInChildren<UIMenuController_GameModes2>().SetLevelRoundLabel();

		//wait for error checking to take place
		yield return null;
		GT_ActivityView.HideActivityView();
		
		PanelController2.Instance.DisableAllInteractivity(false);
	}
	
	/// <summary>
	/// Under 5 games is round 1, 5 or 6 games is round 2, and 7 or more is round 3. For example, 6
	/// games give round 2.
	/// </summary>
	int DetermineTourneyRound(){
		if (tourneyGameList.Count < 5){
			return 1;
		}else if (tourneyGameList.Count < 7){
			return 2;
		}else{
			return 3;
		}
	}
	
	public int TourneyRound{
		get{
			return DetermineTourneyRound();
		}
	}
	
	/// <summary>
	/// Returns 0 when the career has no tournament at this level.
	/// </summary>
	public int GetTourneyIDFromDB(){
		int tourneyID = 0;
		string query = "SELECT nTourneyID FROM Tourneys WHERE nCareerID = " + Career.Instance.CareerID.ToString() + " AND nTourneyLevel = " + TourneyLevel.ToString();
		SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, query);
		if (qr.Step()){
			tourneyID = qr.GetInteger("nTourneyID");
		}
		qr.Release();
		return tourneyID;
	}

}
