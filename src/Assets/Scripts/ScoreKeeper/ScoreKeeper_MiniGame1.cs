using UnityEngine;
using System.Collections;

public class ScoreKeeper_MiniGame1 : ScoreKeeper_Base
{
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}
	
	
	#region Properties
	private bool updateBonusDisplay = false;  //score keeper tells the hud that the bonus has changed
	
	#region public properties
	public override int FinalTimeBonus 
	{
		get
		{
			if (CheckObjectiveCompleted ())
				return _currentBonus;
			else
				return 0;
		}
	}
	
	public override int FinalTargetScore 
	{
		get
		{
			if (CheckObjectiveCompleted ())
				return _currentScore;
			else
				return 0;	
		}
	}
	
	public override int FinalCombinedScore 
	{
		get
		{
			if (CheckObjectiveCompleted ())
				return _currentBonus + _currentScore;
			else
				return 0;
		}
	}
	#endregion public properties
	
	#endregion Properties
	
	
	#region OVERRIDES
	
	public override void OnEnable ()
	{
		base.OnEnable();
		Clocks.UpdateClockDisplay += HandleUpdateClockDisplay;
	}
	
	public override void OnDisable ()
	{
		base.OnDisable();
		Clocks.UpdateClockDisplay -= HandleUpdateClockDisplay;
	}
		
	public override int FinalScoreTierLevel ()
	{
		if (!CheckObjectiveCompleted ())
			return 0;
			

		LevelSettings_Base levelSettings = LevelController_Base.Instance.CurrentLevel;
		
		if (FinalCombinedScore > levelSettings.Tier3Score)
			return 3;
		else if (FinalCombinedScore > levelSettings.Tier2Score)
			return 2;
		else if (FinalCombinedScore > levelSettings.Tier1Score)
			return 1;
		else
			return 0;

	}
	
	public override int CalculateScore (int baseHitValue, float scoreMultiplier, TargetRigNode.TargetTypes targetType, Transform target)
	{
		float fixedScore = 0;

		if (baseHitValue > 0)
		{
			if (targetType == TargetRigNode.TargetTypes.ScoreableRig)
			{	
				//NOTE: Score is calculated based on percentage of initial value
				fixedScore = (baseHitValue * scoreMultiplier) * _levelScoreMultiplier * GlobalScoreMultiplier;
			}
			else
			{
				//NOTE: Score is calculated based on distance away from player
				fixedScore = (DistBasedScore (target.position.z) * baseHitValue * scoreMultiplier) * _levelScoreMultiplier * GlobalScoreMultiplier;
			}
		}
		else
		{
			//NOTE: 0 value for scoring items counter act the distance difficulty
			fixedScore = (baseHitValue * scoreMultiplier);
		}
		
		

		return (int)fixedScore;	
	}
	
	public override void ReportScore (int score, Transform scoreLoc)
	{
		CurrentScore += score;
		
		UpdateScoreDisplayEvent( true, CurrentScore, false);
		
		//NOTE: As scoreable items animate onto the target rig inorder to be scored - sound is played as feedback
		string audioSource = (score>0) ? "TargetHitGood" : "TargetHitBad";
		if (scoreLoc == null)
		{
			AudioController.Play(audioSource);
		}
		else
		{
			AudioController.Play(audioSource, scoreLoc.position);
		}

	}
	
	public override void ReportBonus (Scoreable scoreable)
	{
		ReportBonus(scoreable.BonusValue, scoreable.TargetType, scoreable.transform);
	}
	
	public override void ReportBonus (int Bonus, TargetRigNode.TargetTypes targetType, Transform scoreLocation)
	{
		Debug.Log ("Reporting Bonus from miniGame");
		
		if (targetType == TargetRigNode.TargetTypes.BonusTime)
		{
			Clocks.Instance.AddBonusTime (Bonus);
		}
		else 
		{
			GameBallController_Base.Instance.ReportBonusBalls(Bonus);
		}
	}
	
	/// <summary>
	/// Make the check for an objective completed.
	/// </summary>
	/// <returns>
	/// The objective completed.
	/// </returns>
	public override bool CheckObjectiveCompleted ()
	{
		if (LevelController_Base.Instance.CurrentLevel.gameType == LevelSettings_Base.GameTypes.TheDrive)
			return _objectiveCompleted;
		else if (LevelController_Base.Instance.CurrentLevel.gameType == LevelSettings_Base.GameTypes.TimedSurvival)
			return _objectiveCompleted;
		else // Default
			return true;
		
	}

	#endregion OVERRIDES

	
	#region INTERNALS
	
	/// <summary>
	/// Handle UI request to update bonus time.
	/// </summary>
	/// <param name='gameTime'>
	/// Game time.
	/// </param>
	void HandleUpdateClockDisplay (float gameTime)
	{
		if (GameplayController_Base.Instance.CurrentState == GameplayController_Base.GameplayStates.PlayRunning)
		{
			UpdateBonusDisplayEvent (CalculateTimeBonus (), true);
		}
	}
	
	/// <summary>
	/// Calculates the time bonus (from the current game time).
	/// </summary>
	/// <returns>
	/// The time bonus.
	/// </returns>
	private int CalculateTimeBonus()
	{
		float gameTimeLimit = LevelController_Base.Instance.CurrentLevel.timeLimit;
		int timeBonusMax = LevelController_Base.Instance.CurrentLevel.timeBonusMax;
		float timePercentageForMaxBonus = LevelController_Base.Instance.CurrentLevel.timeBonusMaxPercentage;
		float timePercentageForMinBonus = LevelController_Base.Instance.CurrentLevel.timeBonusMinPercentage;
		float remainingGameTime = Clocks.Instance.GameTime;
		
		float maxBonusTime = timePercentageForMaxBonus * gameTimeLimit;
		float minBonusTime = timePercentageForMinBonus * gameTimeLimit;
		float maxBonusWindowSize = gameTimeLimit * (timePercentageForMaxBonus - timePercentageForMinBonus);
		float tempBonus = 0f;
		
		if (remainingGameTime > maxBonusTime)
		{
			tempBonus = timeBonusMax;
		}
		else if (remainingGameTime < minBonusTime)
		{
			tempBonus = 0.0f;
		}
		else
		{
			float tempBonusWindow = remainingGameTime - minBonusTime;
			tempBonus = (maxBonusWindowSize - (maxBonusWindowSize - tempBonusWindow)) / maxBonusWindowSize * timeBonusMax;
		}
		
		_currentBonus = (int)tempBonus;
		
		return _currentBonus;
	}

	/// <summary>
	/// Game Start Handler.
	/// </summary>
	/// <returns>
	/// The started from SS.
	/// </returns>
	protected override IEnumerator GameStartedFromSS ()
	{
		yield return null;

		_objectiveCompleted = false;
		CurrentScore = 0;
		_levelScoreMultiplier = LevelController_Base.Instance.CurrentLevel.levelScoreMultiplier;
		
		yield return null;

		UpdateScoreDisplayEvent( true, CurrentScore, false);
	}
	
	/// <summary>
	/// Mission Complete Handler.
	/// </summary>
	/// <returns>
	/// The complete from SS.
	/// </returns>
	protected override IEnumerator ObjectiveCompleted ()
	{
		Debug.Log ("Received Objective Completed");
		_objectiveCompleted = true;
	
		yield return null;
		
	}

	#endregion INTERNALS
}
