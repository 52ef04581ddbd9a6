using UnityEngine;

// A row of the Games table: loaded by id, changed in memory, written back with DBSave.
public class GT_Game
{
	// The values stored in Games.nGameType.
	public static class GameTypes
	{
		public const int Tourney = 1;
		public const int Tutorial = 2;
	}

	private static readonly string[] Columns = { "nTourneyID", "nGameStatus", "nGameType", "nGameStatsID", "nCareerID", "nTourneyBracketSlot",
		"nDifficulty", "nTeam1", "nTeam2", "nTeam1Score", "nTeam2Score", "nGameWinner" };
	private readonly int[] _values = new int[Columns.Length];
	private int _gameID;

	public int GameID { get { return _gameID; } }
	public int TourneyID { get { return _values[0]; } set { _values[0] = value; } }
	public int GameStatus { get { return _values[1]; } set { _values[1] = value; } }
	public int GameType { get { return _values[2]; } set { _values[2] = value; } }
	public int GameStatsID { get { return _values[3]; } set { _values[3] = value; } }
	public int CareerID { get { return _values[4]; } set { _values[4] = value; } }
	public int TourneyBracketSlot { get { return _values[5]; } set { _values[5] = value; } }
	public int Difficulty { get { return _values[6]; } set { _values[6] = value; } }
	public int Team1 { get { return _values[7]; } set { _values[7] = value; } }
	public int Team2 { get { return _values[8]; } set { _values[8] = value; } }
	public int Team1Score { get { return _values[9]; } set { _values[9] = value; } }
	public int Team2Score { get { return _values[10]; } set { _values[10] = value; } }
	// 0 while unplayed, 1 when Team1 won, 2 when Team2 won.
	public int GameWinner { get { return _values[11]; } }

	public GT_Game(int gameID)
	{
		SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, "SELECT * FROM Games WHERE nGameID = " + gameID);
		if (qr.Step())
		{
			_gameID = gameID;
			for (int i = 0; i < Columns.Length; i++)
				_values[i] = qr.GetInteger(Columns[i]);
		}
		qr.Release();
	}

	public static GT_Game GT_InsertNewGameInDB()
	{
		DB.UpdateQuery("INSERT INTO Games (nGameStatus) VALUES (0)");
		return new GT_Game((int)DB.Instance.db.LastInsertRowId());
	}

	public void DBSave()
	{
		string query = "UPDATE Games SET ";
		for (int i = 0; i < Columns.Length; i++)
			query += (i > 0 ? ", " : string.Empty) + Columns[i] + " = " + _values[i];
		DB.UpdateQuery(query + " WHERE nGameID = " + _gameID);
	}

	// Marks the game played and decides the winner from the scores; a tie goes to the defending team.
	public void GameOver()
	{
		GameStatus = 2;
		bool team1Won = Team1Score > Team2Score || (Team1Score == Team2Score && Team1 == GameplayFileManagement.GetDefensiveTeam(this));
		_values[11] = team1Won ? 1 : 2;
	}

	// Plays the game out of sight: touchdowns and field goals drawn by team strength, the stronger team breaking a tie.
	public void SimulateGame()
	{
		int overall1 = GT_Team.TeamOverall(Team1);
		int overall2 = GT_Team.TeamOverall(Team2);
		Team1Score = 7 * Random.Range(0, 3 + overall1 / 3) + 3 * Random.Range(0, 2);
		Team2Score = 7 * Random.Range(0, 3 + overall2 / 3) + 3 * Random.Range(0, 2);
		if (Team1Score == Team2Score)
		{
			if (overall1 >= overall2)
				Team1Score += 3;
			else
				Team2Score += 3;
		}
		GameOver();
		DBSave();
	}
}
