using UnityEngine;
using System.Collections.Generic;

// Which team of a game plays offence, and the tutorial game's setup.
public class GameplayFileManagement
{
	// The offence is the career side (team type 0); the other team defends.
	public static int GetOffensiveTeam(GT_Game game)
	{
		return new GT_Team(game.Team1).TeamType == 0 ? game.Team1 : game.Team2;
	}

	public static int GetDefensiveTeam(GT_Game game)
	{
		return GetOffensiveTeam(game) == game.Team1 ? game.Team2 : game.Team1;
	}

	// A fresh tutorial game made active and loaded: a full offence of its own (a new career's team lacks the third
	// receiver a game needs, and a first start has no career yet) against the defence of the last one, or a new one.
	public static void LaunchTutorialGame()
	{
		int careerID = Career.Instance.CareerID;
		string previous = " FROM Games WHERE nGameType = " + GT_Game.GameTypes.Tutorial + " AND nCareerID = " + careerID;
		List<int> defence = DB.GetIntegerListWithStringQuery("SELECT nTeam2" + previous, "nTeam2");
		DB.UpdateQuery("DELETE" + previous);

		GT_Game game = GT_Game.GT_InsertNewGameInDB();
		game.GameType = GT_Game.GameTypes.Tutorial;
		game.CareerID = careerID;
		game.Team1 = PlayerFileManagement.GenerateTeam(1, 2, 0);
		game.Team2 = defence.Count > 0 ? defence[0] : 0;
		if (game.Team2 <= 0)
		{
			game.Team2 = PlayerFileManagement.GenerateTeam(1, 2, 1);
			List<int> uniforms = TourneyFileManager.AvailableTeamUniforms();
			if (uniforms.Count > 0)
				new GT_Team(game.Team2).Uniform = uniforms[Random.Range(0, uniforms.Count)];
		}
		game.Difficulty = TourneyFileManager.SetTourneyGameDifficulty(game, TourneyFileManager.TourneyID(1));
		TourneyFileManager.DeactivateAllGames();
		game.GameStatus = (int)GT_GameManager.GameStates.ActiveGame;
		game.DBSave();

		PanelController2.Instance.ShowPanel("GameLoading");
	}
}
