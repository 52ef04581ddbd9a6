using UnityEngine;

// The mini game's rules: after each pass and when the clock runs out, is the objective met, is the game over?
public class GameRules_Base : MonoBehaviour
{
	private static GameRules_Base _instance;

	public const float EndzoneStart = 50f;

	public static GameRules_Base Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = GT_Helpers.GameplayController<GameRules_Base>();
			}
			return _instance;
		}
	}

	// The mini game's clock reports no expiry of its own (Clocks_MiniGame1): the rules watch its ticks.
	void OnEnable()
	{
		Clocks.UpdateClockDisplay += HandleUpdateClockDisplay;
	}

	void OnDisable()
	{
		Clocks.UpdateClockDisplay -= HandleUpdateClockDisplay;
	}

	void HandleUpdateClockDisplay(float gameTime)
	{
		if (gameTime <= 0f)
		{
			CheckRuleConditions();
		}
	}

	public bool CheckTargetInEndzone(GameObject target)
	{
		return target != null && target.transform.position.z >= EndzoneStart;
	}

	// Survival is won by lasting the time; the other games by clearing every target.
	// The game ends when the objective is met or the limiter (time, balls, accuracy) runs out.
	public virtual void CheckRuleConditions()
	{
		LevelSettings_Base level = LevelController_Base.Instance.CurrentLevel;
		bool outOfTime = Clocks.Instance.GameTime <= 0f;
		bool cleared = !TargetController_Base.Instance.TargetsRemainInLevel();
		bool objective = level.gameType == LevelSettings_Base.GameTypes.TimedSurvival ? outOfTime : cleared;

		bool limitReached = outOfTime;
		if (level.gameLimiter == LevelSettings_Base.GameLimiters.BallLimit)
		{
			limitReached |= GameBallController_Base.Instance.BallsRemaining <= 0;
		}
		else if (level.gameLimiter == LevelSettings_Base.GameLimiters.AccuracyLimit)
		{
			MG_StatsTracker stats = MG_StatsTracker.Instance;
			limitReached |= stats.PassesThrown > 0 && stats.AccuracyPercentage() < level.GetLimiterVal();
		}

		if (objective)
		{
			Messenger.ReportGameplayEvent(Messenger.GameplayEvents.ObjectiveCompleted);
		}
		if (objective || cleared || limitReached)
		{
			GameplayController_Base.Instance.CurrentState = GameplayController_Base.GameplayStates.GameEnded;
			Clocks.Instance.ClockRunning = false;
		}
	}
}
