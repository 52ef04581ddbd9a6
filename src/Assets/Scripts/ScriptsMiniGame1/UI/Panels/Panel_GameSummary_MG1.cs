/*
 * Fills the end-of-game summary each time the panel is enabled, reading from the ScoreKeeper_Base,
 * LevelController_Base and MG_StatsTracker singletons, so those must hold the finished game's data
 * before the panel is shown. Stars, star goals, scores, stats and the objective result are
 * refreshed in that order. CloseAndAdvance hides the panel and resets the scene state to None.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic; // list

public class Panel_GameSummary_MG1 : Panel_Base 
{
	// stars images
	public Image star1;
	public Image star2;
	public Image star3;

	public Text starGoal1;
	public Text starGoal2;
	public Text starGoal3;

	public Text finalScore;
	public Text targetScore;
	public Text bonusScore;
	public Text completions;
	public Text longestCompletion;
	public Text averageCompletion;
	public Text longestStreak;

	public Text failedObjective;
	
	void Start () 
	{
	}

	void OnEnable()
	{
		UpdatePanelInfo();

	} // enable


	void UpdatePanelInfo()
	{
		UpdateStars();
		UpdateScores();
		UpdateStats();
		UpdateObjective(ScoreKeeper_Base.Instance.CheckObjectiveCompleted());
	}


	/// <summary>
	/// Exactly one of the two texts ends up visible: the final score when the objective was
	/// completed, the failure text otherwise.
	/// </summary>
	void UpdateObjective(bool objectiveCompleted)
	{
		// deactivate both
		failedObjective.gameObject.SetActive(false);
		finalScore.gameObject.SetActive(false);

		if(objectiveCompleted)
		{
			finalScore.gameObject.SetActive(true);
		}
		else
		{
			// show "failed"
			failedObjective.gameObject.SetActive(true);
		}
	}
	void UpdateStars()
	{
		// start off deactivated
		star1.gameObject.SetActive(false);
		star2.gameObject.SetActive(false);
		star3.gameObject.SetActive(false);

		// The stars are cumulative. For example, tier 2 lights star1 and star2, zero or less
		// lights none, and 3 or more lights all three.
		int tierLevel = ScoreKeeper_Base.Instance.FinalScoreTierLevel();
		if(tierLevel > 0)
		{
			star1.gameObject.SetActive(true);
		}

		if(tierLevel > 1)
		{
			star2.gameObject.SetActive(true);
		}

		if(tierLevel > 2)
		{
			star3.gameObject.SetActive(true);
		}

		UpdateStarGoals();
	}


	void UpdateStarGoals()
	{
		LevelSettings_Base settings = LevelController_Base.Instance.CurrentLevel;
		starGoal1.text = settings.Tier1Score.ToString();
		starGoal2.text = settings.Tier2Score.ToString();
		starGoal3.text = settings.Tier3Score.ToString();
	}

	void UpdateScores()
	{
		// score final/display
		finalScore.text = ScoreKeeper_Base.Instance.FinalCombinedScore.ToString();
		targetScore.text = ScoreKeeper_Base.Instance.FinalTargetScore.ToString();
		Debug.Log ("Final BONUS!!!: " + ScoreKeeper_Base.Instance.FinalTimeBonus.ToString());
		bonusScore.text = ScoreKeeper_Base.Instance.FinalTimeBonus.ToString();
	}

	void UpdateStats()
	{
		// stats
		MG_StatsTracker stats = MG_StatsTracker.Instance;
		completions.text = CompletionText();
		// The "0.0" format keeps one decimal. For example, 12.34 becomes "12.3 Yards".
		longestCompletion.text = stats.LongestCompletion().ToString("0.0") + " Yards";
		averageCompletion.text = stats.AverageCompletion().ToString("0.0") + " Yards";
		longestStreak.text = stats.LongestStreak.ToString();

	}

	string CompletionText()
	{
		MG_StatsTracker stats = MG_StatsTracker.Instance;
		// AccuracyPercentage is scaled by 100. For example, 0.75 with 6 hits out of 8 throws gives
		// "75.0% ( 6/8 )".
		return (stats.AccuracyPercentage() * 100f).ToString("0.0") + "% " + "" + "( " + stats.TargetsHit + "/" + stats.PassesThrown + " )";
	}

	public void CloseAndAdvance()
	{
		HidePanel();
		SceneScript_Base.Instance.CurrentState = SceneScript_Base.SceneStates.None;
	}

} // class
