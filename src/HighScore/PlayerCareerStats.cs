/*
 * Keeps a player's running career totals in the PlayerStats database table. The constructors load
 * the row tied to the player, AddGameStats folds one PlayerGameStats into the totals, and
 * SavePlayerCareerStats writes every column back. statsID is read during loading and links the
 * three steps: AddGameStats and SavePlayerCareerStats only log an error until a load has found a
 * stats ID above zero. The per-game and per-attempt averages are worked out from the totals on
 * demand, and return 0 when a 0/0 division gives NaN.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using UnityEngine;


[Serializable()]
public class PlayerCareerStats
{
	
	/// <summary>
	/// Zero means no player; LoadPlayerCareerStats logs an error and stops when it sees it.
	/// </summary>
	public int playerID = 0;
	/// <summary>
	/// Key of the PlayerStats row. It stays 0 until LoadPlayerCareerStats reads it, and adding or
	/// saving needs it above 0.
	/// </summary>
	public int statsID = 0;
	
	//Basic Stats
	[XmlAttribute("gamesPlayed")]
	public int gamesPlayed;
	
	//Pass and Reception
	[XmlAttribute("completions")]
	public int completions;
	[XmlAttribute("attempts")]
	public int attempts;
	[XmlAttribute("interceptions")]
	public int interceptions;
	[XmlAttribute("passingYards")]
	public float passingYards;
	[XmlAttribute("passingTDs")]
	public int passingTDs;
	
	//Reception
	[XmlAttribute("receptions")]
	public int receptions;
	[XmlAttribute("receivingYards")]
	public float receivingYards;
	[XmlAttribute("receivingTDs")]
	public int receivingTDs;
	[XmlAttribute("longestReception")]
	public float longestReception;
	[XmlAttribute("yardsAfterCatch")]
	public float yardsAfterCatch;
	
	//Rushing
	[XmlAttribute("rushingAttempts")]
	public int rushingAttempts;
	[XmlAttribute("longestRush")]
	public float longestRush;
	[XmlAttribute("rushingYards")]
	public float rushingYards;
	[XmlAttribute("rushingTDs")]
	public float rushingTDs;
	
	
	
	public PlayerCareerStats() { }
	
	public PlayerCareerStats(int nPlayerID)
	{
		playerID = nPlayerID;
		LoadPlayerCareerStats();
	}
	
	/// <summary>
	/// Loads the stored totals first, so the game's stats are added to them rather than to zeros;
	/// AddGameStats then saves the result straight away.
	/// </summary>
	public PlayerCareerStats(int nPlayerID, PlayerGameStats gs)
	{
		playerID = nPlayerID;
		LoadPlayerCareerStats();
		
		//add on the stats from the gameStats
		AddGameStats(gs);
	}
	
	/// <summary>
	/// Returns 0 when there are fewer than one attempt instead of dividing; 45 rushing yards on 9
	/// attempts gives 5.
	/// </summary>
	public float YPC { 
		get { 
			return rushingAttempts < 1 ? 0 : rushingYards / rushingAttempts;
		}
	}
	
	/// <summary>
	/// Loads the player career stats.
	/// </summary>
	public void LoadPlayerCareerStats()
	{
		//look in the database for the player stats, and populate all the stats vars
		
		if(playerID == 0)
		{
			Debug.LogError("Player Not Here");
			return;
		}
		
		statsID = PlayerFileManagement.GetPlayerInt("nPlayerStatsID", playerID);
		
		if(statsID == 0) {
			Debug.LogError("Stats Record Not Here");
			return;
		}
		
		string query = "Select * FROM PlayerStats WHERE nPlayerStatsID = " + statsID;

		SQLiteQuery statsRow = new SQLiteQuery(DB.Instance.db, query);
		// Only one row is read; if the ID matches none, every stat keeps its current value.
		if(statsRow.Step())
		{
			gamesPlayed = statsRow.GetInteger("nGamesPlayed");
			
			completions = statsRow.GetInteger("nCompletions");
			attempts = statsRow.GetInteger("nAttempts");
			interceptions = statsRow.GetInteger("nInterceptions");
			passingYards = (float)statsRow.GetDouble("rPassingYards");
			passingTDs = statsRow.GetInteger("nPassingTDs");
			
			receptions = statsRow.GetInteger("nReceptions");
			receivingYards = (float)statsRow.GetDouble("rReceivingYards");
			receivingTDs = statsRow.GetInteger("nReceivingTDs");
			longestReception = (float)statsRow.GetDouble("rLongestReception");
			yardsAfterCatch = (float)statsRow.GetDouble("rYardsAfterCatch");
			
			rushingAttempts = statsRow.GetInteger("nRushingAttempts");
			longestRush = (float)statsRow.GetDouble("rLongestRush");
			rushingYards = (float)statsRow.GetDouble("rRushingYards");
			rushingTDs = statsRow.GetInteger("nRushingTDs");
			
		}
		// Runs whether or not a row was found, so the query is always released.
		statsRow.Release();
	}
	
	
	public void SavePlayerCareerStats()
	{
		if(statsID <= 0)
		{
			Debug.LogError("No Stats Record");
			return;
		}
		
		// Each column is appended as "name = value, " so the columns chain into one SET list.
		string query = "UPDATE PlayerStats SET ";
		query += BuildStrNum(gamesPlayed, "nGamesPlayed");
		query += BuildStrNum(completions, "nCompletions");
		query += BuildStrNum(attempts, "nAttempts");
		query += BuildStrNum(interceptions, "nInterceptions");
		query += BuildStrNum(passingYards, "rPassingYards");
		query += BuildStrNum(passingTDs, "nPassingTDs");
		query += BuildStrNum(receptions, "nReceptions");
		query += BuildStrNum(receivingYards, "rReceivingYards");
		query += BuildStrNum(receivingTDs, "nReceivingTDs");
		query += BuildStrNum(longestReception, "rLongestReception");
		query += BuildStrNum(yardsAfterCatch, "rYardsAfterCatch");
		query += BuildStrNum(rushingAttempts, "nRushingAttempts");
		query += BuildStrNum(longestRush, "rLongestRush");
		query += BuildStrNum(rushingYards, "rRushingYards");
		
		// Written without BuildStrNum so that no trailing comma comes before the WHERE clause.
		query += "nRushingTDs = " + rushingTDs.ToString(CultureInfo.InvariantCulture);
		query += " WHERE nPlayerStatsID = " + statsID;
		
		SQLiteQuery updateQuery = new SQLiteQuery(DB.Instance.db, query);
		updateQuery.Step();
		updateQuery.Release();
	}
	
	public void AddGameStats(PlayerGameStats gs)
	{
		if(statsID <= 0)
		{
			Debug.LogError("No Stats Record");
			return;
		}
		
		// Each call counts as one more game, so adding the same game twice counts it twice.
		gamesPlayed++;
		completions += gs.completions;
		attempts += gs.attempts;
		interceptions += gs.interceptions;
		passingYards += gs.passingYards;
		passingTDs += gs.passingTDs;
		
		receptions += gs.receptions;
		receivingYards += gs.receivingYards;
		receivingTDs += gs.receivingTDs;
		// Longest values keep the larger of the career and game figures instead of summing; career
		// 40 and game 25 keeps 40.
		longestReception = gs.longestReception > longestReception ? gs.longestReception : longestReception;
		yardsAfterCatch += gs.yardsAfterCatch;


		rushingAttempts += gs.rushingAttempts;

		longestRush = gs.longestRush > longestRush ? gs.longestRush : longestRush;

		rushingYards += gs.rushingYards;

		rushingTDs += gs.rushingTDs;
		
		// Every addition is saved to the database at once.
		SavePlayerCareerStats();
	}
	
	
	public float PassingYardsPerGame()
	{
		// A float divided by an int; only 0/0 gives NaN, so a player with no games and no yards
		// gets 0.
		float yds = passingYards / gamesPlayed;
		
		return float.IsNaN(yds) ? 0 : yds;
	}
	
	public float ReceivingYardsPerGame()
	{
		float yds = receivingYards / gamesPlayed;
		
		return float.IsNaN(yds) ? 0 : yds;
	}
	
	public float RushingYardsPerGame()
	{
		float yds = rushingYards / gamesPlayed;
		
		return float.IsNaN(yds) ? 0 : yds;
	}
	
	public float RushingYardsPerCarry()
	{
		float avg = rushingYards / rushingAttempts;
		
		return float.IsNaN(avg) ? 0 : avg;
	}
	
	public float AvgReceivingYards()
	{
		float avgYPR = receivingYards / receptions;
		
		return float.IsNaN(avgYPR) ? 0 : avgYPR;
	}
	
	/// <summary>
	/// The invariant culture keeps a '.' decimal point whatever the device locale;
	/// BuildStrNum(12.5f, "rPassingYards") yields "rPassingYards = 12.5, ".
	/// </summary>
	public static string BuildStrNum(float fieldValue, string field)
	{
		return field + " = " + fieldValue.ToString(CultureInfo.InvariantCulture) + ", ";
	}
}
