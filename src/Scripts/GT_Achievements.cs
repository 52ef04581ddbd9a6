/*
 * ReportAchievement stores each id's progress under "Achievements_<id>" and appends new ids to a
 * semicolon-separated list. ShowAchievements and ResetAchievements walk that list.
 */
using UnityEngine;

// The game's achievements, kept in PlayerPrefs: the best progress reported for each id (100 = unlocked).
public class GT_Achievements
{
	private const string ListKey = "Achievements";

	public static void ReportAchievement(string achievementID, float progress = 100f)
	{
		string key = ListKey + "_" + achievementID;
		// Progress only rises: reporting 40 and then 30 leaves 40 stored.
		if (PlayerPrefs.HasKey(key) && progress <= PlayerPrefs.GetFloat(key))
			return;
		// Only an id's first report adds it to the list, so the list holds no duplicates.
		if (!PlayerPrefs.HasKey(key))
			PlayerPrefs.SetString(ListKey, PlayerPrefs.GetString(ListKey) + achievementID + ";");
		PlayerPrefs.SetFloat(key, progress);
		if (progress >= 100f)
			Debug.Log("Achievement unlocked: " + achievementID);
	}

	public static string FormatTournamentAchievement(int tourneyLevel)
	{
		// The "00" format pads to two digits: level 3 gives "gt2_ac_tourney_03", while level 123
		// keeps all three digits.
		return "gt2_ac_tourney_" + tourneyLevel.ToString("00");
	}

	public static void ShowAchievements()
	{
		// Displayed progress is capped at 100.
		foreach (string id in PlayerPrefs.GetString(ListKey).Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
			Debug.Log("Achievement " + id + ": " + Mathf.Min(PlayerPrefs.GetFloat(ListKey + "_" + id), 100f) + "%");
	}

	public static void ShowLeaderboard()
	{
		// This counts the current career's tournaments that have been won at least once.
		Debug.Log("Leaderboard: tournaments won " + DB.GetIntegerListWithStringQuery("SELECT nTourneyID FROM Tourneys WHERE nTimesWon > 0 AND nCareerID = " + Career.Instance.CareerID, "nTourneyID").Count);
	}

	public static void ResetAchievements()
	{
		foreach (string id in PlayerPrefs.GetString(ListKey).Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
			PlayerPrefs.DeleteKey(ListKey + "_" + id);
		PlayerPrefs.DeleteKey(ListKey);
	}
}
