using UnityEngine;
using TMPro;

// the end-of-game summary, also the in-game stats view opened from the playbook
public class UIMenuController_GameSummary2 : MonoBehaviour
{
	public enum ControllerModes {GameSummary, InGameStats};

	public ControllerModes currentControllerMode;
	// shown from the test menu, with no game behind it
	public bool testPanelMode;

	public TextMeshProUGUI titleLabel;
	public TextMeshProUGUI scoreLabel;
	public TextMeshProUGUI passingLabel;
	public TextMeshProUGUI receivingLabel;

	void OnEnable()
	{
		titleLabel.text = currentControllerMode == ControllerModes.GameSummary ? "GAME SUMMARY" : "GAME STATS";
		scoreLabel.text = passingLabel.text = receivingLabel.text = string.Empty;
		if(testPanelMode)
		{
			return;
		}

		scoreLabel.text = ScoreKeeper_Base.Instance.CurrentScore.ToString() + " - " + ScoreKeeper_Base.Instance.ScoreToBeat.ToString();

		StatsTracker stats = StatsTracker.Instance;
		PlayerGameStats qb = stats.QB;
		if(qb != null)
		{
			passingLabel.text = qb.completions + "/" + qb.attempts + "  " + Mathf.RoundToInt(qb.passingYards) + " YDS  " + qb.passingTDs + " TD  "
				+ qb.interceptions + " INT  RATING " + stats.QBRating().ToString("0.0");
		}
		receivingLabel.text = ReceiverLine(stats.xWR) + ReceiverLine(stats.yWR) + ReceiverLine(stats.zWR);
	}

	string ReceiverLine(PlayerGameStats wr)
	{
		if(wr == null || wr.player == null)
		{
			return string.Empty;
		}
		return wr.player.Attributes.LastName.ToUpper() + "  " + wr.receptions + " REC  " + Mathf.RoundToInt(wr.receivingYards) + " YDS  " + wr.receivingTDs + " TD\n";
	}

	public void ContinuePressed()
	{
		GetComponent<Panel_Base>().HidePanel();

		if(currentControllerMode == ControllerModes.InGameStats)
		{
			// the playbook stopped the game to show the stats
			Time.timeScale = 1f;
		}
		else if(!testPanelMode && SceneScript_Base.Instance.CurrentState == SceneScript_Base.SceneStates.GameSummary)
		{
			// the scene script waits in GameSummary until the player moves on; a post-game comment by the result, then the team
			SceneScript_Base.Instance.CurrentState = SceneScript_Base.SceneStates.Menus;
			if(ScoreKeeper_Base.Instance.CurrentScore > ScoreKeeper_Base.Instance.ScoreToBeat)
				EventController.Instance.ShowRandomWin();
			else
				EventController.Instance.ShowRandomLoss();
		}
	}
}
