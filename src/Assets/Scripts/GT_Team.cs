/*
 * Keeps only a team ID; every property runs its own query against that row of Teams, so nothing is
 * cached and each read sees the current row. A missing row reads as 0 for numbers and as empty
 * text for strings. TeamOverall averages the nOverall of the team's rows in Players.
 */
using UnityEngine;

// A row of the Teams table, read and written live by TeamID.
public class GT_Team
{
	public int TeamID;

	/// <summary>
	/// TeamID stays 0 until it is assigned.
	/// </summary>
	public GT_Team()
	{
	}

	public GT_Team(int teamID)
	{
		TeamID = teamID;
	}

	public string TeamName
	{
		get { return GetTeamString("sTeamName", TeamID); }
		// Single quotes are doubled so a name containing an apostrophe stays inside the SQL string
		// literal; null is stored as empty text.
		set { DB.UpdateQuery("UPDATE Teams SET sTeamName = '" + (value ?? string.Empty).Replace("'", "''") + "' WHERE nTeamID = " + TeamID); }
	}

	public int Uniform { get { return GetTeamInt("nUniform"); } set { SetTeamInt("nUniform", value); } }
	// 0: a career (offensive) team, 1: a generated defence.
	public int TeamType { get { return GetTeamInt("nTeamType"); } }
	/// <summary>
	/// Takes two steps: it reads the uniform ID from Teams, then loads that uniform to get its
	/// colour ID.
	/// </summary>
	public int UniformColor { get { return GT_Uniform.LoadUniform(Uniform).ColorID; } }

	public int GamesPlayed { get { return GetTeamInt("nGamesPlayed"); } set { SetTeamInt("nGamesPlayed", value); } }
	public int Wins { get { return GetTeamInt("nWins"); } set { SetTeamInt("nWins", value); } }
	public int PointsTotal { get { return GetTeamInt("nPointsTotal"); } set { SetTeamInt("nPointsTotal", value); } }
	public int YardTotal { get { return GetTeamInt("nYardTotal"); } set { SetTeamInt("nYardTotal", value); } }
	public int TDTotal { get { return GetTeamInt("nTDTotal"); } set { SetTeamInt("nTDTotal", value); } }

	private int GetTeamInt(string field)
	{
		SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, "SELECT " + field + " FROM Teams WHERE nTeamID = " + TeamID);
		// When no row matches, the result is 0.
		int value = qr.Step() ? qr.GetInteger(field) : 0;
		qr.Release();
		return value;
	}

	private void SetTeamInt(string field, int value)
	{
		DB.UpdateQuery("UPDATE Teams SET " + field + " = " + value + " WHERE nTeamID = " + TeamID);
	}

	public static string GetTeamString(string field, int teamID)
	{
		SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, "SELECT " + field + " FROM Teams WHERE nTeamID = " + teamID);
		string value = qr.Step() ? qr.GetString(field) : null;
		qr.Release();
		// A missing row gives null here, which is returned as empty text.
		return value ?? string.Empty;
	}

	// The average overall rating of the team's players.
	public static int TeamOverall(int teamID)
	{
		SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, "SELECT AVG(nOverall) AS nTeamOverall FROM Players WHERE nTeamID = " + teamID);
		double overall = qr.Step() ? qr.GetDouble("nTeamOverall") : 0;
		qr.Release();
		// The average is rounded to the nearest whole number: 73.6 becomes 74.
		return Mathf.RoundToInt((float)overall);
	}
}
