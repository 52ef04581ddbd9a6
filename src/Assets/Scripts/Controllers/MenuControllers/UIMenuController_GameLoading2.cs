/*
 * Fills the loading screen with both team names, helmet colours and a gameplay tip, then runs a
 * timed coroutine that switches to the standard game mode and sets the scene to its GameLoading
 * state. Team data comes from the first Games row with the active status. A tip ID that the main
 * menu leaves in PlayerPrefs under "GameTip" is shown once and then cleared, so both screens show
 * the same tip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class UIMenuController_GameLoading2 : UIMenuController_Base
{
	public TMPro.TextMeshProUGUI 		teamOneLabel;
	public TMPro.TextMeshProUGUI 		teamTwoLabel;
	public TMPro.TextMeshProUGUI		gamePlayTipLabel;
	public Helmet2				teamHelmet1;
	public Helmet2				teamHelmet2;
	
	bool _started;
	
	private void Start() 
	{
		StartOrEnable();
	}
	
	/// <summary>
	/// Unity calls OnEnable before Start on first activation, so _started leaves the first run to
	/// Start and lets only later re-enables run again from here.
	/// </summary>
	private void OnEnable(){
		
		if(_started)
			StartOrEnable();
		
	}
	
	private void StartOrEnable()
	{
		_started = true;
		LaunchTournament();
	}
	
	public void LaunchTournament()
	{
		UpdateUI();
		StartCoroutine(LaunchTournament_CR());
	}
	
	/// <summary>
	/// Takes about three seconds in all: one before the game mode changes, and two more after the
	/// menu bar is hidden and the music is stopped, before the scene state is set.
	/// </summary>
	public IEnumerator LaunchTournament_CR()
	{
        EnergyController.Instance.IncrementDrain();

        yield return new WaitForSeconds(1.0f);
		
		GT_GameModeController.Instance.ChangeMode(GT_GameModeController.GameModes.StandardGame);
		
		PanelController2.Instance.SetMenuBarVisible(false);
		AudioController.StopMusic(3f);
		yield return new WaitForSeconds(2.0f);
		
		SceneScript_Base.Instance.CurrentState = SceneScript_Base.SceneStates.GameLoading;
		yield return null;
	}
	
	private void UpdateUI()
	{
		UpdateTeamAndHelmetUI();
		UpdateTipUI();
	}
	
	private void UpdateTeamAndHelmetUI()
	{
		int gameID = GetActiveGame();
		
		if(gameID == -1)
			return;
		
		GT_Game game = new GT_Game(gameID);
		
		if(game.GameID < 1)
			return;
		
		GT_Team 		team1 = new GT_Team(game.Team1);
		
		GT_Uniform uniform = null;
		
		teamOneLabel.text = team1.TeamName.ToUpper();
		uniform = GT_Uniform.LoadUniform(team1.Uniform);
		teamHelmet1.SetHelmetColorsFromUniform(uniform);
		
		// The same GT_Team object is reused for the second team by setting its TeamID, and the
		// second label and uniform are read after this assignment.
		team1.TeamID = game.Team2;
		
		uniform = GT_Uniform.LoadUniform(team1.Uniform);
		teamTwoLabel.text = team1.TeamName.ToUpper();
		teamHelmet2.SetHelmetColorsFromUniform(uniform);
	}
	
	private void UpdateTipUI()
	{
		// A nonzero value is a tip ID stored by the main menu; it is shown once and reset to 0, so
		// the next load picks a random tip again.
		if(PlayerPrefs.GetInt("GameTip") == 0)
		{
			gamePlayTipLabel.text = GetRandomTip();
		}else{
			gamePlayTipLabel.text = GetGameTipByID(PlayerPrefs.GetInt("GameTip"));
			PlayerPrefs.SetInt("GameTip" ,0);
		}
	}
	
	private string GetRandomTip()
	{
		string sql = "SELECT * FROM GameTips";
		SQLiteQuery query = new SQLiteQuery(DB.Instance.db, sql);
		
		List<int> tipIDs = new List<int>();
		
		while(query.Step()){
			tipIDs.Add(query.GetInteger("nGameTipID"));
		}
		query.Release();
		
		// If the table has no rows, the ID stays 1 and GetGameTipByID still looks it up.
		int chosenID = 1;
		if(tipIDs.Count > 0)
			chosenID = tipIDs[Random.Range(0, tipIDs.Count)];

		string gameTip = "LEAD YOUR RECEIVERS WITH THE PASS";
		
		gameTip = GetGameTipByID(chosenID);

        // IF THIS IS THE MAIN MENU, STORE THE RANDOM TIP FOR THE LOADING SCENE:
        if (Application.loadedLevelName == Settings.MainMenu)
        {
            PlayerPrefs.SetInt("GameTip", chosenID);
        }
		
		return gameTip;
	}
	
	/// <summary>
	/// Example: "Run deep*nthen cut" becomes "RUN DEEP" and "THEN CUT" on two lines.
	/// </summary>
	private string AddReturnToCapitalizedTip(string gameTipString)
	{
        // Replace '*n' with '!REPLACETHIS!'
        // Capitalize
        // Replace '!REPLACETHIS!' with a line break.
		
		// Replace Return Chars with something that can't be capitalized
		gameTipString = gameTipString.Replace("*n", "!REPLACETHIS!");
		gameTipString = gameTipString.ToUpper();
		// Put them back
		gameTipString = gameTipString.Replace("!REPLACETHIS!", "\n");
		
		return gameTipString;
	}
	
	private string GetGameTipByID(int gameTipID)
	{
		string sql = "SELECT * FROM Gametips WHERE nGameTipID = " + gameTipID.ToString();
		SQLiteQuery query = new SQLiteQuery(DB.Instance.db, sql);
		
		// This text is kept when no row matches, and it is still capitalized below.
		string gameTip = "LEAD YOUR RECEIVERS WITH THE PASS";
		
		if(query.Step())
		{
			gameTip = query.GetString("sGameTip");
		}
		query.Release();
		
		gameTip = AddReturnToCapitalizedTip(gameTip);
		
		return gameTip;
	}
	
	private int GetActiveGame()
	{
		// Only the first matching row is read. -1 means there is no active game, and
		// UpdateTeamAndHelmetUI then leaves the labels unchanged.
		string sql = "SELECT nGameID FROM Games WHERE nGameStatus = " + ((int)GT_GameManager.GameStates.ActiveGame);
		SQLiteQuery query = new SQLiteQuery(DB.Instance.db, sql);
		int gameID = -1;
		if(query.Step())
		{
			gameID = query.GetInteger("nGameID");
		}
		query.Release();
		return gameID;
	}
}
