using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static helpers over the SQLite tables Tourneys and Games. Every method opens an SQLiteQuery on
/// DB.Instance.db, steps it and releases it, so no state is kept on the component. A tourney always
/// has seven games. Slots 0 to 3 are round 1, slots 4 and 5 are round 2, and slot 6 is the final.
/// </summary>
public class TourneyFileManager : MonoBehaviour
{
	public TourneyFileManager ()
	{
	}
	
	// Taking the single table route instead of having single table for each tournament

	/// <summary>
	/// Gets the tournament.  Always returns 0.
	/// </summary>
	/// <returns>
	/// The tournament.
	/// </returns>
	public static int GetTournament ()
	{
		return 0;
	}

	/// <summary>
	/// Creates the new tourney.  Requires tourney level.  returns id so that you can use user afterwards
	/// </summary>
	/// <returns>
	/// The new tourney.
	/// </returns>
	/// <param name='tourneyLevel'>
	/// Tourney level.
	/// </param>
	public static int CreateNewTourney (int tourneyLevel)
	{
		// Only the upper end is checked. Levels are taken to be numbered 1 up to the row count of
		// LevelLookUp.
		if (tourneyLevel > GetNumberOfTourneyLevels()) {
			Debug.LogWarning ("The tourney Level is out of range");
			return -1;
		}
		int status = 1;
		// The career comes from the global setting here, while the other overloads use
		// Career.Instance.CareerID.
		int careerID = DB.GetGlobalSettingInt ("nActiveCareer");
		string query = "INSERT INTO Tourneys (nTourneyLevel, nTourneyStatus, nCareerID) VALUES(" + tourneyLevel + ", " + status + ", " + careerID + ")";
		SQLiteQuery insert = new SQLiteQuery (DB.Instance.db, query);
		insert.Step ();		
		// This must be read before AssignRnd1Games, because that call inserts game rows and
		// LastInsertRowId would then return a game id.
		int newTourneyID = (int)DB.Instance.db.LastInsertRowId ();
		
		// fill in first round and create the starter round
		AssignRnd1Games (newTourneyID);
		
		insert.Release ();
		return newTourneyID;
	}
	
	/// <summary>
	/// Makes sure every level has a Tourneys row for the current career. Only level 1 gets round 1
	/// games here. Later levels get theirs from ResetTourney when the previous level is first won.
	/// </summary>
	public static void ConfigureCareerTournaments ()
	{
		int totalTourneys = GetNumberOfTourneyLevels ();
		for (int iTourney = 1; iTourney <= totalTourneys; iTourney++) {
			if (!CheckIfTourneyExists (iTourney)) {
				InitiateTourneyLevel (iTourney);
				// Only a level-1 row that was just created is reset. An existing level 1 is left
				// as it stands.
				if (iTourney == 1) {
					ResetTourney (1);
				}
			}
		}
	}
	
	/// <summary>
	/// Initiates the tourney level if tourney doesn't exist in the DB
	/// </summary>
	/// <returns>
	/// The tourney level.
	/// </returns>
	/// <param name='tourneyLevel'>
	/// Tourney level.
	/// </param>
	public static int InitiateTourneyLevel (int tourneyLevel)
	{
		return InitiateTourneyLevel (tourneyLevel, Career.Instance.CareerID);
	}

	/// <summary>
	/// Initiates the tourney level if tourney doesn't exist in the DB
	/// </summary>
	/// <returns>
	/// The tourney level.
	/// </returns>
	/// <param name='tourneyLevel'>
	/// Tourney level.
	/// </param>
	public static int InitiateTourneyLevel (int tourneyLevel, int careerID)
	{
		
		if (tourneyLevel > GetNumberOfTourneyLevels()) {
			Debug.LogWarning ("The tourney Level is out of range");
			return -1;
		}
		// check to see if the Tourney is initiated
		string query = "SELECT nTourneyLevel, nTourneyID FROM Tourneys WHERE nCareerID = " + careerID;
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		// This stays 0 when no row matches. Inserted rowids are positive, so the check below tells
		// "found" from "not found".
		int newTourneyID = 0;
		while (select.Step()) {
			// Every row of the career is scanned. If a level has duplicate rows, the last one read
			// wins.
			if (tourneyLevel == select.GetInteger ("nTourneyLevel")) {
				newTourneyID = select.GetInteger ("nTourneyID");
			}
		}	
		select.Release();
		if (newTourneyID > 0) {
			return newTourneyID;
		} 
		
		// nTourneyStatus and nRound take their column defaults, and no games are created for this
		// row.
		query = "INSERT INTO Tourneys (nTourneyLevel, nCareerID) VALUES(" + tourneyLevel + ", " + careerID + ")";
		select = new SQLiteQuery (DB.Instance.db, query);
		select.Step ();		
		newTourneyID = (int)DB.Instance.db.LastInsertRowId ();
		select.Release();
		return newTourneyID;
	}

	// Used for testing.  deletes and resets the current career Tourney
	/// <summary>
	/// Resets the default career tournament.  Doesn't touch the careerteamID so that you can start a new game.  super useful for testing
	/// </summary>
	public static void ResetTourney (int tourneyLevel)
	{
		ResetTourney (tourneyLevel, Career.Instance.CareerID);
	}
	
	/// <summary>
	/// Resets the default career tournament.  Doesn't touch the careerteamID so that you can start a new game.  super useful for testing
	/// </summary>
	public static void ResetTourney (int tourneyLevel, int careerID)
	{
		// The Tourneys row is updated rather than deleted, so its nTourneyID stays the same and
		// can be looked up next.
		string query = "UPDATE Tourneys SET nTourneyStatus = 1, nRound = 1 WHERE nTourneyLevel = " + tourneyLevel + " AND nCareerID = " + careerID;
		DB.UpdateQuery (query);
		int tourneyID = GetTourneyInt ("nTourneyID", tourneyLevel, careerID);
		// Order matters. Players and teams are both found through the round 1 games, so the games
		// must be deleted last. AssignRnd1Games then builds seven new teams and four new games.
		RemoveTourneyPlayers (tourneyID, careerID);
		RemoveTourneyTeams (tourneyID);
		RemoveTourneyGames (tourneyID, careerID);
		AssignRnd1Games (tourneyID, careerID);
	}
	
	/// <summary>
	/// Checks if tourney exists.  Just checks the tourney and doesn't return the tourney id.
	/// </summary>
	/// <returns>
	/// The if tourney exists.
	/// </returns>
	/// <param name='tourneyLevel'>
	/// Tourney level.
	/// </param>
	public static bool CheckIfTourneyExists (int tourneyLevel)
	{
		return CheckIfTourneyExists (tourneyLevel, Career.Instance.CareerID);
	}
	
	/// <summary>
	/// Checks if tourney exists.  Just checks the tourney and doesn't return the tourney id.
	/// </summary>
	/// <returns>
	/// The if tourney exists.
	/// </returns>
	/// <param name='tourneyLevel'>
	/// Tourney level.
	/// </param>
	public static bool CheckIfTourneyExists (int tourneyLevel, int careerID)
	{
		string query = "SELECT nTourneyLevel, nTourneyID FROM Tourneys WHERE nCareerID = " + careerID;
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		bool flag = false;
		// The level is matched in code rather than in the WHERE clause. The result is the same:
		// true if any row of the career has this level.
		while (select.Step()) {
			if (tourneyLevel == select.GetInteger ("nTourneyLevel")) {
				flag = true;
			}
		}		
		select.Release();
		return flag;
	}

	/// <summary>
	/// Creates the tourney teams.  Assumes 7 teams for the tournament because of a double elimination setup.  Also checks generation levels for tournaments
	/// </summary>
	/// <returns>
	/// The tourney teams.
	/// </returns>
	/// <param name='numberOfTeams'>
	/// Number of teams.
	/// </param>
	/// <param name='tourneyLevel'>
	/// Tourney level.
	/// </param>
	public static List<int> CreateTourneyTeams (int numberOfTeams, int tourneyLevel) 
	{
		// Only the first TourneyGeneration row for the level is read.
		string query = "SELECT * FROM TourneyGeneration WHERE nTourneyLevel = " + tourneyLevel;
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		select.Step ();
		int round1 = select.GetInteger ("nRound1Level");
		int round2 = select.GetInteger ("nRound2Level");
		int round3 = select.GetInteger ("nRound3Level");
		int fTeam = select.GetInteger ("nFinalsTeam");
		select.Release ();		
		
		List<int> genTeams = new List<int> ();
		// Each band is the configured level plus or minus one, clamped to 1..10. For example,
		// round1 = 1 gives 1..2 and round1 = 10 gives 9..10.
		for (int i = 0; i < 4; i++) {
			genTeams.Add (PlayerFileManagement.GenerateTeam (Mathf.Clamp (round1 - 1, 1, 10), Mathf.Clamp (round1 + 1, 1, 10), 1));
		}		
		for (int i = 0; i < 2; i++) {
			genTeams.Add (PlayerFileManagement.GenerateTeam (Mathf.Clamp (round2 - 1, 1, 10), Mathf.Clamp (round2 + 1, 1, 10), 1));
		}		
		// A positive nFinalsTeam is used as an existing team id instead of generating a seventh
		// team.
		if (fTeam > 0) {
			genTeams.Add (fTeam);
		} else {
			genTeams.Add (PlayerFileManagement.GenerateTeam (Mathf.Clamp (round3 - 1, 1, 10), Mathf.Clamp (round3 + 1, 1, 10), 1));
		}
		
		// Order is fixed. Indices 0-3 are round-1-level teams, 4-5 are round-2-level teams and 6
		// is the finals team. AssignRnd1Games depends on these indices.
		return genTeams;
	}

	/// <summary>
	/// Removes the tourney teams and players and games.  Uses the selecttourneteams from games to make it easier.
	/// </summary>
	/// <param name='tourneyID'>
	/// Tourney I.
	/// </param>
	public static void RemoveTourneyPlayersANDTeamsANDGames(int tourneyID)
	{
		// Games must go last, since the first two calls find their teams through the games.
		RemoveTourneyPlayers(tourneyID);
		RemoveTourneyTeams(tourneyID);
		RemoveTourneyGames(tourneyID);
	}
	
	/// <summary>
	/// Removes the tourney from the database.  Not doing anything with the Teams and Games
	/// </summary>
	public static void RemoveTourney (int tourneyID)
	{
		RemoveTourney (tourneyID, Career.Instance.CareerID);
	}
	
	/// <summary>
	/// Removes the tourney from the database.  Not doing anything with the Teams and Games
	/// </summary>
	public static void RemoveTourney (int tourneyID, int careerID)
	{
		// Only the Tourneys row is deleted. Games, teams and players stay unless
		// RemoveTourneyPlayersANDTeamsANDGames is called first.
		string query = "DELETE FROM Tourneys WHERE nTourneyID = " + tourneyID + " AND nCareerID = " + careerID;
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		select.Step ();
		select.Release ();
	}	
	
	/// <summary>
	/// Removes the tourney players.  Goes out and removes tourney players, instead of removing players last created
	/// </summary>
	/// <param name='tourneyID'>
	/// Tourney I.
	/// </param>
	public static void RemoveTourneyPlayers (int tourneyID)
	{
		RemoveTourneyPlayers (tourneyID, Career.Instance.CareerID);
	}
	
	/// <summary>
	/// Removes the tourney players.  Goes out and removes tourney players.  For selecting the players it uses the selecttourneyteamsfromgames function
	/// </summary>
	/// <param name='tourneyID'>
	/// Tourney I.
	/// </param>
	public static void RemoveTourneyPlayers (int tourneyID, int careerID)
	{
		// Round 1 holds all eight entrants, so this list covers every team of the tourney,
		// including the career team.
		List <int> teams = SelectTourneyTeamsFromGames (tourneyID);
		// avoid deleting your career team by checking again your career team.  Should never occur but just in case a mistake is made..  don't want to destibilize the app.
		if (teams.Contains (Career.Instance.CareerTeamID)) {
			teams.Remove (Career.Instance.CareerTeamID);
		}
		// One DELETE is run per team id appended to this prefix.
		string query = "DELETE FROM Players WHERE nCareerID = " + careerID + " AND nTeamID = ";
		SQLiteQuery select = null;
		foreach (int team in teams) {
			string fQuery = query + team;
			select = new SQLiteQuery (DB.Instance.db, fQuery);
			select.Step ();
			select.Release ();
		}
		
	}
	
	/// <summary>
	/// Removes the tourney teams.  obtains a list of teams to remove and then removes them from the db
	/// </summary>
	/// <param name='tourneyID'>
	/// Tourney I.
	/// </param>
	public static void RemoveTourneyTeams (int tourneyID)
	{
		// The team list comes from the current career's games, whatever career the players were
		// removed for.
		List<int> teams = SelectTourneyTeamsFromGames (tourneyID);
		// avoid deleting your career team by checking again your career team.  2nd incase the one in the remove players function isn't removal
		if (teams.Contains (Career.Instance.CareerTeamID)) {
			teams.Remove (Career.Instance.CareerTeamID);
		}
		string query = "";
		SQLiteQuery select = null;
		foreach (int team in teams) {
			query = "DELETE FROM Teams WHERE nTeamID = " + team;
			select = new SQLiteQuery (DB.Instance.db, query);
			select.Step ();
			select.Release ();
		
		}
	}
	
	/// <summary>
	/// Removes the tourney games of the tourney for the career.
	/// </summary>
	/// <param name='tourneyID'>
	/// Tourney I.
	/// </param>
	public static void RemoveTourneyGames (int tourneyID)
	{
		RemoveTourneyGames (tourneyID, Career.Instance.CareerID);
	}
	
	/// <summary>
	/// Removes the tourney games of the tourney for the career.
	/// </summary>
	/// <param name='tourneyID'>
	/// Tourney I.
	/// </param>
	public static void RemoveTourneyGames (int tourneyID, int careerID)
	{
		// SQLite table names are case-insensitive, so "games" and "Games" name the same table.
		string query = "DELETE FROM games WHERE nTourneyID = " + tourneyID + " AND nCareerID = " + careerID;
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		select.Step ();
		select.Release ();
	}
	

	/// <summary>
	/// Selects the tourney teams from games.  Returns the teams of the first round games.
	/// </summary>
	/// <returns>
	/// The tourney teams from games.
	/// </returns>
	/// <param name='tourneyID'>
	/// Tourney I.
	/// </param>
	public static List<int> SelectTourneyTeamsFromGames (int tourneyID)
	{
		return SelectTourneyTeamsFromGames (tourneyID, Career.Instance.CareerID);
	}
	
	/// <summary>
	/// Selects the tourney teams from games.  Returns the teams of the first round games.
	/// </summary>
	/// <returns>
	/// The tourney teams from games.
	/// </returns>
	/// <param name='tourneyID'>
	/// Tourney I.
	/// </param>
	public static List<int> SelectTourneyTeamsFromGames (int tourneyID, int careerID)
	{
		string query = "SELECT * FROM Games WHERE nTourneyID = " + tourneyID + " AND nCareerId = " + careerID;
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		List<int> teams = new List<int> ();
		while (select.Step()) {
			// Later rounds only repeat round 1 entrants, so slots 0 to 3 are enough.
			if (select.GetInteger ("nTourneyBracketSlot") < 4) {
				teams.Add (select.GetInteger ("nTeam1"));
				teams.Add (select.GetInteger ("nTeam2"));
			}
		}
		select.Release ();
		return teams;
	}

	/// <summary>
	/// Selects the tourney players from teams.  Returns a list of players in tournament from multiple teams.
	/// </summary>
	/// <returns>
	/// The tourney players from teams.
	/// </returns>
	/// <param name='tourneyID'>
	/// Tourney I.
	/// </param>
	public static List<int> SelectTourneyPlayersFromTeams (int tourneyID)
	{
		List<int> fTeams = SelectTourneyTeamsFromGames (tourneyID);
		List<int> players = new List<int> ();
		foreach (int team in fTeams) {
			List<int> pp = SelectPlayersFromTeam (team);
			foreach (int p in pp) {
				players.Add (p);
			}
		}
		return players;
	}
	
	/// <summary>
	/// Selects the players from team.  Gets the players and returns a list of players from a single team
	/// </summary>
	/// <returns>
	/// The players from team.
	/// </returns>
	/// <param name='teamID'>
	/// Team I.
	/// </param>
	public static List<int> SelectPlayersFromTeam (int teamID)
	{
		return SelectPlayersFromTeam (teamID, Career.Instance.CareerID);
	}
	
	/// <summary>
	/// Selects the players from team.  Gets the players and returns a list of players from a single team
	/// </summary>
	/// <returns>
	/// The players from team.
	/// </returns>
	/// <param name='teamID'>
	/// Team I.
	/// </param>
	public static List<int> SelectPlayersFromTeam (int teamID, int careerID)
	{
		string query = "SELECT nPlayerID FROM Players WHERE nTeamID = " + teamID + " AND nCareerId = " + careerID;
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		List<int> players = new List<int> ();
		while (select.Step()) {
			players.Add (select.GetInteger ("nPlayerID"));
		}
		select.Release ();
		return players;
	}
	
	// this function assigns round 1 of the double elimination bracket.
	/// <summary>
	/// Assigns the rnd1 games. Finags everything for the first round of games including, assiginng the team to the bracket, uniform color, difficulty, team name, where he is going in the games list
	/// </summary>
	/// <param name='tourneyID'>
	/// Tourney I.
	/// </param>
	public static void AssignRnd1Games (int tourneyID)
	{
		AssignRnd1Games (tourneyID, Career.Instance.CareerID);
	}
	
	/// <summary>
	/// Assigns the rnd1 games. Finags everything for the first round of games including, assiginng the team to the bracket, uniform color, difficulty, team name, where he is going in the games list
	/// </summary>
	/// <param name='tourneyID'>
	/// Tourney I.
	/// </param>
	public static void AssignRnd1Games (int tourneyID, int careerID)
	{
		
		// The Tourneys row must already exist, because the level that drives team generation is
		// read from it.
		string query = "SELECT nTourneyLevel FROM Tourneys where nTourneyID = " + tourneyID;
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		// tourney level and difficulty that needs to be used
		select.Step ();
		int tourneyLevel = select.GetInteger ("nTourneyLevel");
		select.Release ();
		
		// See CreateTourneyTeams for the index layout used in the assignments below.
		List<int> fTeams = CreateTourneyTeams (7, tourneyLevel);
		
		
		// This pool already excludes the career team's uniform and uniforms of the same lightness.
		List<int> availUniforms = AvailableTeamUniforms ();

		int randIndex;
		int bracketSlot;
		bracketSlot = 0;
		
		List<GT_Game> roundOne = new List <GT_Game>();

		GT_Game nGame;
		
		for (int i = 0; i < 4; i++) {
			nGame = GT_Game.GT_InsertNewGameInDB ();
			nGame.TourneyID = tourneyID;
			nGame.GameStatus = 0;
			nGame.GameType = 1;
			nGame.GameStatsID = 0; // not required
			nGame.CareerID = careerID;
			// The slot is set before the difficulty because SetTourneyGameDifficulty derives the
			// round from it. Slots 0, 1, 2 and 3 are used in turn.
			nGame.TourneyBracketSlot = bracketSlot++;
			nGame.Difficulty = SetTourneyGameDifficulty (nGame, tourneyID);
			roundOne.Add (nGame);
		}
		
		// Slots 0 and 1 feed round 2 slot 4, and slots 2 and 3 feed slot 5. Each pair is one half
		// of the bracket.
		List <GT_Game> upperBracket = new List <GT_Game> ();
		upperBracket.Add (roundOne [0]);
		upperBracket.Add (roundOne [1]);
		
		List <GT_Game> lowerBracket = new List <GT_Game> ();
		lowerBracket.Add (roundOne [2]);
		lowerBracket.Add (roundOne [3]);
		
		List <GT_Game> subBracket = null;
		List <GT_Game> masterBracket = null;
		GT_Game selectedGame = null;
		// An integer Random.Range excludes the maximum, so this gives 1 to 4. The career team
		// lands in either half with equal chance.
		int bracketPicker = Random.Range(1,5);
		if (bracketPicker <=2) {
			subBracket = upperBracket;
			masterBracket = lowerBracket;
		} else {
			subBracket = lowerBracket;
			masterBracket = upperBracket;
		}
		
		
		// Team 1...  put in your career team.  assing him to the not bye game
		randIndex = Random.Range(0, subBracket.Count);
		selectedGame = subBracket[randIndex];
		
		// Removing the chosen game leaves the other game of the half at index 0.
		subBracket.Remove (selectedGame);
		AssignTeamsToGame (selectedGame, Career.Instance.CareerTeamID, fTeams[0]);
		
		// team 2 automatically gets assigned to the other game
		selectedGame = subBracket[0];
		
		AssignTeamsToGame (selectedGame, fTeams[4], fTeams[5]);

		
		// the other bracket gets the remaining teams
		randIndex = Random.Range(0, masterBracket.Count);
		selectedGame = masterBracket[randIndex];
		
		masterBracket.Remove (selectedGame);
		// fTeams[6] goes into the opposite half, so the career team can meet it only in the final.
		AssignTeamsToGame (selectedGame, fTeams[1], fTeams[6]);
				
		selectedGame = masterBracket[0];
		
		AssignTeamsToGame (selectedGame, fTeams[2], fTeams[3]);
		
		
		List<string> availableTeamNames = PlayerFileManagement.PossibleTeamNames ();
		// to avoid collusion...  remove the players team name from the available team names.
		// the other players will get a team name randomly chosen from the list.

		string careTeamName = GT_Team.GetTeamString ("sTeamName", Career.Instance.CareerTeamID);
		// The break is required. Removing from the list inside the foreach would make the next
		// iteration throw.
		foreach (string tTeamName in availableTeamNames) {
			if (tTeamName.Equals (careTeamName)) {
				availableTeamNames.Remove (tTeamName);
				break;
			}
		}
		
		GT_Team fTeam = new GT_Team ();
		// Each team draws a uniform and a name, and both are removed from their pools, so no two
		// teams repeat either. Both pools need at least seven entries. Random.Range(0, 0) returns
		// 0, and indexing an empty list then throws.
		foreach (int teamID in fTeams) {
			// give the teams a unique uniform and a unique name
			randIndex = Random.Range (0, availUniforms.Count);
			fTeam.TeamID = teamID;
			fTeam.Uniform = availUniforms [randIndex];
			availUniforms.RemoveAt (randIndex);
			randIndex = Random.Range (0, availableTeamNames.Count);
			fTeam.TeamName = availableTeamNames [randIndex];
			availableTeamNames.RemoveAt (randIndex);
		}
		
	}
	
	/// <summary>
	/// Assigns the teams to the game.  Helper function for round 1 and round 2 (well i guess Round 2) and round 3
	/// </summary>
	/// <param name='game'>
	/// Game.
	/// </param>
	/// <param name='teamA'>
	/// Team a.
	/// </param>
	/// <param name='teamB'>
	/// Team b.
	/// </param>
	public static void AssignTeamsToGame (GT_Game game, int teamA, int teamB) 
	{
		// Switch up home/visitors
		int flip = Random.Range (1, 3);
		if (flip == 1) {
			game.Team1 = teamA;
			game.Team2 = teamB;
		} else {
			game.Team1 = teamB;
			game.Team2 = teamA;
		}
		
		// save 'ole game
		game.DBSave ();
	}

	/// <summary>
	/// Assigns the round 2 of the tournmanet.
	/// </summary>
	/// <param name='tourneyID'>
	/// Tourney I.
	/// </param>
	public static void AssignRound2 (int tourneyID)
	{
		AssignRound2 (tourneyID, Career.Instance.CareerID, Career.Instance.CareerTeamID);
	}
	
	/// <summary>
	/// Assigns the round 2 of the tournmanet.
	/// </summary>
	/// <param name='tourneyID'>
	/// Tourney I.
	/// </param>
	public static void AssignRound2 (int tourneyID, int careerID, int careerTeamID)
	{
		// Unplayed round 1 games are decided first, so every slot 0 to 3 has a winner to read.
		SimulateGames (tourneyID);
		
		string query = "SELECT nGameID FROM Games WHERE nTourneyID = " + tourneyID + " AND nTourneyBracketSlot < 4";
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);

		bool isCareerTeam = false;
		// Both round 2 games are inserted before reading winners. Each is saved once per feeding
		// game, and the second save holds both teams.
		GT_Game game4 = GT_Game.GT_InsertNewGameInDB ();
		game4.TourneyBracketSlot = 4;
		GT_Game game5 = GT_Game.GT_InsertNewGameInDB ();
		game5.TourneyBracketSlot = 5;
		GT_Game game = null;
		while (select.Step()) {
			// get winners from round 1.  Winners of slots 0 and 1 go in 4, winners of slots 2 and 3 go in 5
			int gameID = select.GetInteger ("nGameID");
			game = new GT_Game (gameID);
			GT_Game game45 = null;
			if (game.TourneyBracketSlot == 0) {
				game45 = game4;
				// A GameWinner of 1 picks Team1. Any other value picks Team2.
				game45.Team1 = game.GameWinner == 1 ? game.Team1 : game.Team2;
				if (game45.Team1 == careerTeamID) {
					isCareerTeam = true;
				}
			} 
			if (game.TourneyBracketSlot == 1) {
				game45 = game4;
				game45.Team2 = game.GameWinner == 1 ? game.Team1 : game.Team2;
				if (game45.Team2 == careerTeamID) {
					isCareerTeam = true;
				}
			} 
			if (game.TourneyBracketSlot == 2) {
				game45 = game5;
				game45.Team1 = game.GameWinner == 1 ? game.Team1 : game.Team2;
				if (game45.Team1 == careerTeamID) {
					isCareerTeam = true;
				}
			}
			if (game.TourneyBracketSlot == 3) {
				game45 = game5;
				game45.Team2 = game.GameWinner == 1 ? game.Team1 : game.Team2;
				if (game45.Team2 == careerTeamID) {
					isCareerTeam = true;
				}
			}

			game45.TourneyID = tourneyID;
			game45.GameStatus = 0;
			game45.GameType = 1;
			game45.GameStatsID = 0; // not required
			game45.Difficulty = SetTourneyGameDifficulty (game45, tourneyID);
			game45.CareerID = careerID;
			game45.DBSave ();
		}
	
		// the career team is out of the round.  Select round 3. 
		if (!isCareerTeam) {
			AssignRound3 (tourneyID);
		} 
		
		select.Release ();
	}

	/// <summary>
	/// Assigns the round 3.  
	/// </summary>
	/// <param name='tourneyID'>
	/// Tourney I.
	/// </param>
	public static void AssignRound3 (int tourneyID)
	{
		AssignRound3 (tourneyID, Career.Instance.CareerID, Career.Instance.CareerTeamID);
	}	
	
	/// <summary>
	/// Assigns the round 3.  
	/// </summary>
	/// <param name='tourneyID'>
	/// Tourney I.
	/// </param>
	public static void AssignRound3 (int tourneyID, int careerID, int careerTeamID)
	{
		// Round 2 games still unplayed are decided, so slots 4 and 5 have winners.
		SimulateGames (tourneyID);

		string query = "SELECT nGameID FROM Games WHERE nTourneyID = " + tourneyID + " AND nTourneyBracketSlot BETWEEN 4 AND 5";
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		
		bool isCareerTeam = false;
		GT_Game game6 = GT_Game.GT_InsertNewGameInDB ();
		game6.TourneyBracketSlot = 6;
		GT_Game game = null;
		while (select.Step()) {
			// get winners from round 2.  Both go in 6
			int gameID = select.GetInteger ("nGameID");
			game = new GT_Game (gameID);
			if (game.TourneyBracketSlot == 4) {
				game6.Team1 = game.GameWinner == 1 ? game.Team1 : game.Team2;
				if (game6.Team1 == careerTeamID) {
					isCareerTeam = true;
				}
			} 
			if (game.TourneyBracketSlot == 5) {
				game6.Team2 = game.GameWinner == 1 ? game.Team1 : game.Team2;
				if (game6.Team2 == careerTeamID) {
					isCareerTeam = true;
				}
			} 

			game6.TourneyID = tourneyID;
			game6.GameStatus = 0;
			game6.GameType = 1;
			game6.GameStatsID = 0; // not required
			game6.TourneyID = tourneyID;
			// The slot was set to 6 when the game was created, so the difficulty here is looked up
			// for round 3.
			game6.Difficulty = SetTourneyGameDifficulty (game6, tourneyID);
			game6.CareerID = careerID;
			game6.DBSave ();
		}
	
		// the career team is out of the final.  Simulate it. 
		if (!isCareerTeam) {
			SimulateGames (tourneyID);
		} 
		
		select.Release ();
	}
	
	public static int SetTourneyGameDifficulty (GT_Game g, int tourneyID)
	{
		int level = GetTourneyLevelFromID (tourneyID);
		int bracketSlot = g.TourneyBracketSlot;
			
		// Slots map to rounds as 0-3 to 1, 4-5 to 2 and 6 to 3. For example, slot 5 gives round 2.
		// TourneyRoundFromBracketSlot uses the same mapping.
		int round = 1;
		if (bracketSlot > 3 && bracketSlot < 6) {
			round = 2;
		} else if (bracketSlot == 6) {
			round = 3;
		}
		
		string query = "SELECT nDifficultyID FROM Difficulty WHERE nLevel = " + level + " AND  nRound = " + round;
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		// This stays 0 when the Difficulty table has no row for the level and round.
		int diff = 0;
		if (select.Step ()) {
			diff = select.GetInteger ("nDifficultyID");
		}
		select.Release ();
		return diff;
	}

	/// <summary>
	/// Returns a list of Available Team Uniforms.  excludes the careerTeamUniforms.  the others are selected randomly from this list
	/// </summary>
	/// <returns>
	/// The team uniforms.
	/// </returns>
	public static List<int> AvailableTeamUniforms ()
	{
		GT_Team careerTeam = new GT_Team (Career.Instance.CareerTeamID);
		int careerTeamUniform = careerTeam.Uniform;
		
		GT_Uniform careerUniform = GT_Uniform.LoadUniform (careerTeam.Uniform);
		bool lightUniform = careerUniform.IsLight > 0 ? true : false; 
		
		// get a list of teams of all the opposite color uniform
		List<int> availUniforms = GT2_Uniforms.LightOrDarkUniformIDs (!lightUniform, true);
		// This does nothing if the career uniform is not in the list.
		availUniforms.Remove (careerTeamUniform);
		return availUniforms;
	}

	/// <summary>
	/// Simulates the games that were not played.  Call after saying in the corresponding round
	/// </summary>
	/// <param name='tourneyID'>
	/// Tourney I.
	/// </param>
	public static void SimulateGames (int tourneyID)
	{
		string query = "SELECT nGameID FROM Games WHERE nTourneyID = " + tourneyID;
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		GT_Game game = null;
		while (select.Step ()) {
			int gameID = select.GetInteger ("nGameID");
			game = new GT_Game (gameID);
			// A GameWinner of 0 means undecided. Decided games are left alone, so repeat calls
			// only simulate what remains.
			if (game.GameWinner == 0) {
				game.SimulateGame ();
				
			}
		}
		select.Release ();
		
		return; 
	}
	
	/// <summary>
	/// This function resets the tourney games to unplayed and sets the active game of the level
	/// </summary>
	/// <param name='level'>
	/// Tourney level.
	/// </param>
	public static void SetTourneyGamesToUnplayed (int level)
	{
		SetTourneyGamesToUnplayed (level, Career.Instance.CareerID);
	}
	
	/// <summary>
	/// This function resets the tourney games to unplayed and sets the active game of the level
	/// </summary>
	/// <param name='level'>
	/// Tourney level.
	/// </param>
	public static void SetTourneyGamesToUnplayed (int level, int careerID)
	{
		// First, every active game (status 1) of the career on any level goes back to 0. Then
		// every game of this level, played or not, is reset to 0.
		string query = "UPDATE Games Set nGameStatus = 0 WHERE nGameStatus = 1 AND nCareerID = " + careerID;
		
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		select.Step ();
		select.Release ();
		

		// this fills the whole level in
		query = "UPDATE Games Set nGameStatus = 0 WHERE Games.nTourneyID IN (SELECT Tourneys.nTourneyID FROM Tourneys WHERE Tourneys.nTourneyLevel = " + level + " AND Tourneys.nCareerID = " + careerID + " )";
		select = new SQLiteQuery (DB.Instance.db, query);
		select.Step ();
		select.Release ();
		// reset the active Game
		SetActiveGame (level);
		return;
	}
	
	/// <summary>
	/// Resets all of the these tourney times won
	/// </summary>
	public static void ResetAllTourneyTimesWon ()
	{
		string query = "UPDATE Tourneys SET nTimesWon = 0 WHERE nCareerID = " + Career.Instance.CareerID;
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		select.Step ();
		select.Release ();	
	}
	
	public static void ResetAllTourneyStatuses ()
	{
		// This applies to every level of the current career.
		string query = "UPDATE Tourneys SET nTourneyStatus = 0 WHERE nCareerID = " + Career.Instance.CareerID;
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		select.Step ();		
		select.Release ();
	}

	/// <summary>
	/// Gets the uniform team ids
	/// </summary>
	/// <returns>
	/// The team uniform list.
	/// </returns>
	public static List<int> GetUniformList ()
	{
		// was at one point but then it did the easier solution of putting all the teams in the same table.  easier to find and much cleaner
		List<int> uniform = DB.GetIntegerListWithQuery ("AvailableDefenderUniforms", "nUniformID");
		return uniform;
	}
	
	/// <summary>
	/// Gets the number of tournament levels.  Useful for making sure you don't attempt to go in a level that doesn't exist.
	/// </summary>
	/// <returns>
	/// The number of tourney levels.
	/// </returns>
	public static int GetNumberOfTourneyLevels ()
	{
		// The row count stands in for the highest level number.
		string query = "SELECT nLevelID FROM LevelLookUp";
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		int lvl = 0;
		while (select.Step()) {
			lvl++;
		}
		select.Release ();
		return lvl;
	}
	
	/// <summary>
	/// Gets the level name from the db.  Returns a string.
	/// </summary>
	/// <returns>
	/// The level name.
	/// </returns>
	/// <param name='level'>
	/// Level.
	/// </param>
	public static string GetLevelName (int level)
	{
		// at the moment it is basically a function for the string.
		string query = "SELECT sLevelName FROM LevelLookUp WHERE nLevelID = " + level;
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		select.Step ();
		string levelName = select.GetString ("sLevelName");
		select.Release ();
		return levelName;
	}

	/// <summary>
	/// This is for the tournament scene that is living on the edge for the time being
	/// </summary>
	/// <param name='tourneyLevel'>
	/// Tourney level.
	/// </param>
	public static void UpdateTourneyStatus2 (int tourneyLevel, int careerID) {
		int round = GetTourneyInt ("nRound", tourneyLevel, careerID);
		// The rest runs only when nRound is 3.
		if (round != 3) {
			return;
		}
		string query = "";
		query = "SELECT nGameID, nGameStatus FROM Games JOIN Tourneys ON (Tourneys.nTourneyID = Games.nTourneyID) WHERE Tourneys.nTourneyLevel = " + tourneyLevel + " AND Tourneys.nCareerID = " + careerID + " AND nTourneyBracketSlot = 6";
		SQLiteQuery selectGame = new SQLiteQuery (DB.Instance.db, query);

		selectGame.Step ();
		int status = selectGame.GetInteger ("nGameStatus");
		selectGame.Release ();
		// The tourney status moves from 1 to 2 only when the final's game status is 2. Any other
		// final state writes 4.
		if (status == 2 ) {
			if (GetTourneyInt ("nTourneyStatus", tourneyLevel) == 1) {
				SetTourneyInt ("nTourneyStatus", 2, tourneyLevel);
			}
		} else {
			SetTourneyInt ("nTourneyStatus", 4, tourneyLevel);
		}				
	}

	/// <summary>
	/// Updates the tourney status.  this function checks to see what round you are in and moves you to the right round.  If you don't want this logic then use the advancetourneyround
	/// </summary>
	/// <param name='tourneyLevel'>
	/// Tourney level.
	/// </param>
	public static void UpdateTourneyStatus (int tourneyLevel)
	{
		UpdateTourneyStatus (tourneyLevel, Career.Instance.CareerID, Career.Instance.CareerTeamID);
	}
	
	/// <summary>
	/// Updates the tourney status.  this function checks to see what round you are in and moves you to the right round.  If you don't want this logic then use the advancetourneyround
	/// </summary>
	/// <param name='tourneyLevel'>
	/// Tourney level.
	/// </param>
	public static void UpdateTourneyStatus (int tourneyLevel, int careerID, int careerTeamID)
	{
		int tourneyID = TourneyID (tourneyLevel);
		// The round comes from how many games exist, not from nRound.
		int round = DetermineTourneyRound (tourneyID);
		if (AdvanceTourneyRound (tourneyLevel, round, careerID, careerTeamID)) {
			// Logic state machine.  Determines whether we next round needs to be loaded and if we won the tournament
			if (round == 1) {
				AssignRound2 (tourneyID);
			} 
			if (round == 2) {
				AssignRound3 (tourneyID);
			} 
			if (round == 3) {
				SetTourneyInt ("nTourneyStatus", 2, tourneyLevel);
				// Each call that gets here with a won final counts one more win.
				if (CheckIfTournamentWon (tourneyLevel, careerTeamID)) {
					int timesWon = GetTourneyInt ("nTimesWon", tourneyLevel);
					timesWon++;
					SetTourneyInt ("nTimesWon", timesWon, tourneyLevel);
					// Only the first win reports the achievement and opens the next level.
					if (timesWon == 1) {
						GT_Achievements.ReportAchievement(GT_Achievements.FormatTournamentAchievement(tourneyLevel), 100);
						Debug.Log ("We are advancing to the next level!!!!!!!!!!");
						// On the last level the career level is not raised.
						if (tourneyLevel < GetNumberOfTourneyLevels ()) {
							Career.Instance.CareerLevel++;
							Career.Instance.LevelAdvanceAnimationShown = 0;
							tourneyLevel++;
							// This builds round 1 of the next level for the current career.
							ResetTourney (tourneyLevel);
						} 
					}
				}	
			} 
			// recursively updates tourney status.  If we update a round successfully.  We want to double check if we can move on to a stacked lockin round
			if (round < 3)  {
				UpdateTourneyStatus (tourneyLevel, careerID, careerTeamID);
				
			}
		}
	}
	
	/// <summary>
	/// Advances the tourney round.  Only if player wins will it advance
	/// </summary>
	/// <returns>
	/// The tourney round.
	/// </returns>
	/// <param name='tourneyLevel'>
	/// Tourney level.
	/// </param>
	/// <param name='round'>
	/// Round.
	/// </param>
	public static bool AdvanceTourneyRound (int tourneyLevel, int round) {
		return AdvanceTourneyRound (tourneyLevel, round, Career.Instance.CareerID, Career.Instance.CareerTeamID);
	}
	
	/// <summary>
	/// Advances the tourney round.  Only if player wins will it advance
	/// </summary>
	/// <returns>
	/// The tourney round.
	/// </returns>
	/// <param name='tourneyLevel'>
	/// Tourney level.
	/// </param>
	/// <param name='round'>
	/// Round.
	/// </param>
	public static bool AdvanceTourneyRound (int tourneyLevel, int round, int careerID, int careerTeamID)
	{
		int tourneyID = TourneyID (tourneyLevel, careerID);
		List<int> bracketSlots = RoundBrackets (round);
		string query = "";
		
		// generate a string which creates a list of all slot indexs from the games list
		string indexes = string.Empty;
		// This builds a comma list of slots. For example, round 2 gives "4, 5".
		for (int i = 0; i < bracketSlots.Count; i++) {
			if (i > 0) {
				indexes += ", ";					
			}
			indexes += bracketSlots[i].ToString ();
		}
		// can have two seperate checks but this approach reduces the number of checks needed
		query = "SELECT nGameID From Games JOIN Tourneys ON (Tourneys.nTourneyID = Games.nTourneyID)  WHERE nTourneyBracketSlot IN (" + indexes + ") AND Games.nTourneyID = " + tourneyID;		
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		
		bool teamLost = false;
		bool isCareerTeam = false;
		bool checkTeamWin = false;
		GT_Game game = null;
		while (select.Step ()) {
			int gameID = select.GetInteger ("nGameID");
			game = new GT_Game (gameID);
			// Career-team games are checked for status 2 (played). Other games only need status 2
			// for the round to count as moving on.
			if (game.Team1 == careerTeamID || game.Team2 == careerTeamID) {
				isCareerTeam = true;
				// check if the game has been played
				if (game.GameStatus == 2) {
					checkTeamWin = true;
				}
			} else {
				// it has to be won at this point if it is not the career team
				if (game.GameStatus == 2) {
					teamLost = true;
				}
			}
		}
		// If the career team has no game in the round, it was already knocked out, and the round
		// counts as advanced. A round outside 1..3 matches no games and ends here too.
		if (!isCareerTeam) {
			print ("Round Doens't contain players team?");
			return true;
		}

		if (isCareerTeam && checkTeamWin) {
			return true;
		}

		// Any other game in the round at status 2 is also enough to return true.
		if (teamLost) {
			return true;
		}
			
		// return a false value if none of the conditions are met
		return false;
	}
	
	/// <summary>
	/// Determines the tourney round.  Returns a value between 1..3
	/// </summary>
	/// <returns>
	/// The tourney round.
	/// </returns>
	/// <param name='tourneyID'>
	/// Tourney I.
	/// </param>
	public static int DetermineTourneyRound (int tourneyID)
	{
		string query = "SELECT nGameID FROM Games WHERE nTourneyID = " + tourneyID;
		List<int> games = DB.GetIntegerListWithStringQuery (query, "nGameID");
		// Four games means round 1, five or six means round 2, and seven or more means round 3.
		if (games.Count < 5) {
			return 1;
		} else if (games.Count < 7) {
			return 2;
		} else {
			return 3;
		}
	}


	public static int TourneyRoundFromBracketSlot (int bracketNum)
	{
		if (bracketNum < 4) {
			return 1;
		} else if (bracketNum < 6) {
			return 2;
		} else {
			return 3;
		}
	}
	
	/// <summary>
	/// Checks if tournament won.  Determines if player won the tournament 
	/// </summary>
	/// <returns>
	/// The if tournament won.
	/// </returns>
	/// <param name='tourneyLevel'>
	/// Tourney level.
	/// </param>
	public static bool CheckIfTournamentWon (int tourneyLevel)
	{
		return  CheckIfTournamentWon (tourneyLevel, Career.Instance.CareerTeamID);
	}

	/// <summary>
	/// Checks if tournament won.  Determines if player won the tournament 
	/// </summary>
	/// <returns>
	/// The if tournament won.
	/// </returns>
	/// <param name='tourneyLevel'>
	/// Tourney level.
	/// </param>
	public static bool CheckIfTournamentWon (int tourneyLevel, int careerTeamID)
	{
		int tourneyID = TourneyID (tourneyLevel); 
		string query = "SELECT nGameID From Games JOIN Tourneys ON (Tourneys.nTourneyID = Games.nTourneyID)  WHERE nTourneyBracketSlot = 6 AND Games.nTourneyID = " + tourneyID;		
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		GT_Game game = null;
		// If no final exists yet, the tourney is not won.
		if (select.Step ()) {
			int gameID = select.GetInteger ("nGameID");
			game = new GT_Game (gameID);
		} else {
			select.Release ();
			return false;
		}

		select.Release ();

		// A tied final counts as not won for either side.
		if (game.Team1 == careerTeamID && game.Team1Score > game.Team2Score) {
			return true;
		}
		if (game.Team2 == careerTeamID && game.Team1Score < game.Team2Score) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Takes a round and returns the slots that make up that round
	/// </summary>
	/// <returns>
	/// The brackets.
	/// </returns>
	/// <param name='round'>
	/// Round.
	/// </param>
	public static List<int> RoundBrackets (int round) 
	{
		List<int> brackets = new List<int> ();
		// A round outside 1..3 gives an empty list.
		if (round == 1) {
			for (int i = 0; i < 4; i++) {
				brackets.Add (i);
			}
		} else if (round == 2) {
			brackets.Add (4);
			brackets.Add (5);
		} else if (round == 3) {
			brackets.Add (6);
		}
		return brackets;
	}
	
	/// <summary>
	/// Deactivates all games.  Needs to be done because only one game can be active at a time.  and you need to reset games if a player loses
	/// </summary>
	public static void DeactivateAllGames ()
	{
		// Only active rows (status 1) are touched. Played games keep status 2.
		string query = "Update Games SET nGameStatus = 0 WHERE nGameStatus = 1 AND nCareerID = " + Career.Instance.CareerID;
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		select.Step ();
		select.Release ();
	}

	/// <summary>
	/// Sets a tournament game to active
	/// </summary>
	/// <returns>
	/// The active game.
	/// </returns>
	/// <param name='level'>
	/// Level.
	/// </param>
	public static int SetActiveGame (int level)
	{
		return SetActiveGame (level, Career.Instance.CareerID);
	}
	
	/// <summary>
	/// Sets a tournament game to active
	/// </summary>
	/// <returns>
	/// The active game.
	/// </returns>
	/// <param name='level'>
	/// Level.
	/// </param>
	public static int SetActiveGame (int level, int careerID)
	{
		string query = "SELECT nGameID, nGameStatus FROM Games JOIN Tourneys ON (Tourneys.nTourneyID = Games.nTourneyID) WHERE Tourneys.nTourneyLevel = " + level + " AND Tourneys.nCareerID = " + careerID;
		print (query);
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		
		print ("THIOS IS SELECTING THTE WRONGND GTHINDDGNSD FIDLDIX X S");
		GT_Game game = null;
		int nGame = -1;
		while (select.Step()) {
			int gameID = select.GetInteger ("nGameID");
			game = new GT_Game (gameID);
			// Every career-team game at status 0 on the level becomes 1. The id returned is the
			// last one updated, or -1 if none.
			if (game.Team1 == Career.Instance.CareerTeamID || game.Team2 == Career.Instance.CareerTeamID) {
				if (game.GameStatus == 0) {
					game.GameStatus = 1;
					game.DBSave ();
					nGame = game.GameID;
				}
			} 
		}
		select.Release ();
		return nGame;
	}
	
	/// <summary>
	/// Determines the active game.  meaning the game that the player is about to play.. i mean he will also play in other games hopefully
	/// </summary>
	/// <returns>
	/// The active game.
	/// </returns>
	/// <param name='level'>
	/// Level.
	/// </param>
	public static int DetermineActiveGame (int level)
	{
		return DetermineActiveGame (level, Career.Instance.CareerID, Career.Instance.CareerTeamID);
	}
	
	/// <summary>
	/// Determines the active game.  meaning the game that the player is about to play.. i mean he will also play in other games hopefully
	/// </summary>
	/// <returns>
	/// The active game.
	/// </returns>
	/// <param name='level'>
	/// Level.
	/// </param>
	public static int DetermineActiveGame (int level, int careerID, int teamID)
	{
		// Status 0 or 1 matches unplayed and active games. There is no ORDER BY, so the first row
		// returned decides the result. The result is -1 if there is none.
		string query = "SELECT * FROM Games JOIN Tourneys ON (Tourneys.nTourneyID = Games.nTourneyID) WHERE Tourneys.nTourneyLevel = " + level + " AND Tourneys.nCareerID = " + careerID + " AND nGameStatus <= 1 AND (nTeam2 = " + teamID + " OR nTeam1 = " + teamID + ")";
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		int nGame = -1;
		if (select.Step()) {
			nGame = select.GetInteger ("nGameID");
		}
		select.Release ();
		return nGame;
	}
	
	/// <summary>
	/// Simulates the player game.  Simulates the career team's unplayed games of the level
	/// </summary>
	/// <param name='level'>
	/// Level.
	/// </param>
	/// <param name='careerTeam'>
	/// Career team.
	/// </param>
	public static void SimulatePlayerGame (int level, int careerTeam)
	{
		string query = "SELECT nGameID, nGameStatus FROM Games JOIN Tourneys ON (Tourneys.nTourneyID = Games.nTourneyID) WHERE Tourneys.nTourneyLevel = " + level;
		
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		
		GT_Game game = null;
		while (select.Step()) {
			int gameID = select.GetInteger ("nGameID");
			game = new GT_Game (gameID);
			if (game.Team1 == careerTeam || game.Team2 == careerTeam) {
				// Status 0 and status 1 games are both simulated. Status 2 games are skipped.
				if (game.GameStatus == 0) {
					game.SimulateGame ();
				} else if (game.GameStatus == 1) {
					Debug.Log ("THIS IS NEW AND MIGHT CAUSE PROBLEMS!!!!");
					game.SimulateGame ();
				} else {
					Debug.Log ("Game Already Simulated/Played");
				}
			} 
		}
		select.Release ();
		
		return;		
	}
	
	/// <summary>
	/// Simulates all games to a specified level.  Make sure to catch up and keep up with the active game, so that it will be compatible with the playActiveGame function
	/// </summary>
	public static void SimulateAllGamesToLevel (int finalLevel)
	{
		int level = Career.Instance.CareerLevel;
		for (int i = level; i < finalLevel; i++) {
			// CareerLevel is read on each pass, not i. The level moves forward only when
			// UpdateTourneyStatus raises it on a first win.
			int tID = TourneyID (Career.Instance.CareerLevel);
			int round = DetermineTourneyRound (tID);
			// Each remaining round gets one simulate-and-update pass. For example, a tourney in
			// round 2 runs two passes.
			for (int r = round; r < 4; r++) {
				SimulatePlayerGame (Career.Instance.CareerLevel, Career.Instance.CareerTeamID);
				UpdateTourneyStatus (Career.Instance.CareerLevel);					
			}
		}
		return;
	}

	/// <summary>
	/// Tourneys the I.
	/// </summary>
	/// <returns>
	/// The I.
	/// </returns>
	/// <param name='tourneyLevel'>
	/// Tourney level.
	/// </param>
	public static int TourneyID (int tourneyLevel)
	{
		return TourneyID (tourneyLevel, Career.Instance.CareerID);
	}
	
	/// <summary>
	/// Tourneys the I.
	/// </summary>
	/// <returns>
	/// The I.
	/// </returns>
	/// <param name='tourneyLevel'>
	/// Tourney level.
	/// </param>
	public static int TourneyID (int tourneyLevel, int careerID)
	{
		return GetTourneyInt ("nTourneyID", tourneyLevel);
	}

	/// <summary>
	/// Gets a Tournament Integer from the db.  
	/// </summary>
	/// <returns>
	/// The tourney int.
	/// </returns>
	/// <param name='field'>
	/// Column to pull out of the db
	/// </param>
	/// <param name='tourneyLevel'>
	/// Tourney level.
	/// </param>
	public static int GetTourneyInt (string field, int tourneyLevel)
	{   
		return GetTourneyInt (field, tourneyLevel, Career.Instance.CareerID);
	}

	/// <summary>
	/// Gets a Tournament Integer from the db.  
	/// </summary>
	/// <returns>
	/// The tourney int.
	/// </returns>
	/// <param name='field'>
	/// Column to pull out of the db
	/// </param>
	/// <param name='tourneyLevel'>
	/// Tourney level.
	/// </param>
	public static int GetTourneyInt (string field, int tourneyLevel, int careerID)
	{   
		// Only the first matching row is read. The field must name a column of Tourneys.
		string query = "SELECT * FROM Tourneys Where nTourneyLevel = " + tourneyLevel + " AND nCareerID = " + careerID;
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		select.Step ();
		int element = select.GetInteger (field);
        select.Release ();
		return element;
	}
	
	public static int GetTourneyLevelFromID (int tourneyID)
	{
		string query = "SELECT nTourneyLevel FROM Tourneys WHERE nTourneyID = " + tourneyID;
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		select.Step ();
		int level = select.GetInteger ("nTourneyLevel");
		select.Release ();
		return level;
	}

	/// <summary>
	/// Sets a Tournament Integer from the db.
	/// </summary>
	/// <param name='field'>
	/// Column from the Tournament DB
	/// </param>
	/// <param name='fieldValue'>
	/// Value of the thing you are trying to change
	/// </param>
	/// <param name='tourneyLevel'>
	/// Tourney level.
	/// </param>
	public static void SetTourneyInt (string field, int fieldValue, int tourneyLevel)
	{
		SetTourneyInt (field, fieldValue, tourneyLevel, Career.Instance.CareerID);
	}

	/// <summary>
	/// Sets a Tournament Integer from the db.
	/// </summary>
	/// <param name='field'>
	/// Column from the Tournament DB
	/// </param>
	/// <param name='fieldValue'>
	/// Value of the thing you are trying to change
	/// </param>
	/// <param name='tourneyLevel'>
	/// Tourney level.
	/// </param>
	public static void SetTourneyInt (string field, int fieldValue, int tourneyLevel, int careerID)
	{   
		// The field goes into the SQL text as written, so it must be a column name of Tourneys.
		string query = "UPDATE Tourneys SET " + field.ToString () + " = " + fieldValue + " WHERE nTourneyLevel = " + tourneyLevel + " AND nCareerID = " + careerID;
		DB.UpdateQuery (query);
	}
	
	/// <summary>
	/// just removes the table of tourneys.  doesn't reset anything else at the moment
	/// </summary>
	public static void NukeTourneys ()
	{
		// This deletes the rows of every career, leaving Games, Teams and Players as they are.
		string query = "DELETE FROM Tourneys";
		SQLiteQuery select = new SQLiteQuery (DB.Instance.db, query);
		select.Step ();
		select.Release ();
	}

	

} // end of program man
