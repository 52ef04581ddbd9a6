/*
 * Fills the pre-game instructions each time the panel is enabled, reading the current level's
 * settings from LevelController_Base. The body text depends on the game type and the limiter line
 * on the limiter type, with fallback text for types that aren't handled. CloseAndAdvance hides the
 * panel and moves the scene script to its next state.
 */
using UnityEngine;
using UnityEngine.UI;

public class Panel_Instructions : Panel_Base 
{

	public Text instructionsBodyText;
	public Text gameTypeText;
	public Text limiterText;
	public Text tier1ScoreText;
	public Text tier2ScoreText;
	public Text tier3ScoreText;

	void OnEnable()
	{
		UpdatePanelText();
	}

	void UpdatePanelText()
	{
		LevelSettings_Base args = LevelController_Base.Instance.CurrentLevel;

		gameTypeText.text = args.gameType.ToString();

		UpdateChallengeTargetScores();
		
		instructionsBodyText.text = InstructionsBody();
		limiterText.text = LimiterInfo();
	}

	void UpdateChallengeTargetScores()
	{
		LevelSettings_Base args = LevelController_Base.Instance.CurrentLevel;
		tier1ScoreText.text = args.Tier1Score.ToString();
		tier2ScoreText.text = args.Tier2Score.ToString();
		tier3ScoreText.text = args.Tier3Score.ToString();
	}

	/// <summary>
	/// Waves levels show their total target count, and TheDrive shows a fixed goal. Any other game
	/// type gets a placeholder that includes the type name.
	/// </summary>
	string InstructionsBody()
	{
		LevelSettings_Base args = LevelController_Base.Instance.CurrentLevel;
		switch(args.gameType)
		{
			case LevelSettings_Base.GameTypes.Waves:
			{
				return "Total Targets to hit - " + args.TotalTargetCount();
			}
			case LevelSettings_Base.GameTypes.TheDrive:
			{
				return "Advance until you hit a target in the endzone." ;
			}
			default:
			{
				return "INSTRUCTIONS UNDEFINED FOR " + args.gameType.ToString();
			}
		}
	}

	string LimiterInfo()
	{
		LevelSettings_Base args = LevelController_Base.Instance.CurrentLevel;
		switch(args.gameLimiter)
		{
			case LevelSettings_Base.GameLimiters.BallLimit:
			{
				// For example, a ball limit with a limiter value of 10 reads "You have 10 balls".
				return "You have " + args.GetLimiterVal() + " balls";
			}
			case LevelSettings_Base.GameLimiters.TimeLimit:
			{
				return "You have " + args.GetLimiterVal() + " seconds";
			}
			case LevelSettings_Base.GameLimiters.AccuracyLimit:
			{
				return "ACURACY HASBN:T BEENENCDNDNDN " + args.GetLimiterVal() + " seconds";
			}
			default:
			{
				return "SHOULD NOT HAVE RETURNED THIS";
			}
		}
	} // limiter description

	public void CloseAndAdvance()
	{
		HidePanel();
		SceneScript_Base.Instance.AdvanceToNextState();
	}

} // class
