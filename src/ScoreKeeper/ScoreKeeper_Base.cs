/*
 * Provides the base score keeper: a scene-wide singleton that holds the current score, the bonus
 * and an objective flag, plus static events that push score and bonus changes to any display that
 * subscribes. Scoring runs from a target through CalculateScore, which reads values from the
 * target's Scoreable component, and then into ReportScore. The base versions return 0 or do
 * nothing, so subclasses that override them supply the actual scoring rules. Final results add
 * score and bonus together and are graded into tiers against the current level's thresholds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class ScoreKeeper_Base : MessengerEnabledBehavior {

	public static event ScoreUpdated UpdateScoreDisplay;
	public delegate void ScoreUpdated(bool isPlayerTeam, int score, bool animate);
	
	public static event BonusUpdated UpdateBonusDisplay;
	public delegate void BonusUpdated(int bonus, bool animate);
	
	/// <summary>
	/// Static, so one value is shared by every score keeper.
	/// </summary>
	public static float GlobalScoreMultiplier = 1f;
	
	//Active Score Keeper
	private static ScoreKeeper_Base _instance;
	
	protected int _currentScore;
	protected int _currentBonus;
	protected int _scoreToBeat = 2;
	protected float _levelScoreMultiplier = 1f;
	private ConvertModes _convertMode;
	protected bool _objectiveCompleted;

	public virtual int CurrentScore {
		get { return _currentScore; }
		set { _currentScore = value; }
	}
	
    public virtual int ScoreToBeat {
		get { return _scoreToBeat; }
		set { _scoreToBeat = value; }
	}
	
	public virtual int TimeBonus {
		get { return _currentBonus; }
	}
	public virtual int FinalTimeBonus {
		get { return _currentBonus; }
	}	
	public virtual int FinalTargetScore {
		get { return _currentScore; }
	}
    

    public virtual int FinalCombinedScore {
		get { return _currentBonus + _currentScore; }
	}

	public ConvertModes ConvertMode {
		get { return _convertMode;}
		set { _convertMode = value; }
	}
	
	public enum ConvertModes {
		None, Start, Success, Fail
	}
	
	//instance accessors
	public static ScoreKeeper_Base Instance
	{
		get
		{	//If _instance hasn't been set yet, we grab it from the scene!
			
			//This will only happen the first time this reference is used.
			if(!_instance)
			{
				ScoreKeeper_Base[] scoreKeepers = (ScoreKeeper_Base[])GameObject.FindObjectsOfType(typeof (ScoreKeeper_Base));
				if (scoreKeepers.Length > 0) {
					// If the scene holds several keepers, the first one found is used.
					_instance = scoreKeepers[0];
				}
			}
			
			// Make sure we have an instance for our singleton
			if(_instance == null)
			{
				GameObject newGO = new GameObject();
				// If the scene holds none, a standard-game keeper is created on a new object, so
				// Instance does not return null.
				_instance = newGO.AddComponent<ScoreKeeper_StandardGame>();
				newGO.name = "__GameplayControllers";
				
			}
			
			return _instance;
		}
	}
	
	protected virtual string FormatScoreForDisplay(int currentTime) {
		// Pads single digits: 7 shows as "07", while 12 stays "12".
		return currentTime < 10 ? "0" + currentTime.ToString() : currentTime.ToString();
	}
	
	protected virtual void UpdateScoreDisplayEvent (bool isPlayerTeam, int score, bool animate) {
		// An event with no subscribers is null, so it is checked before being raised.
		if(UpdateScoreDisplay != null) {
			UpdateScoreDisplay(isPlayerTeam, score, animate);
      }
	}
	
	protected virtual void UpdateBonusDisplayEvent(int bonus, bool animate) {
		if(UpdateBonusDisplay != null) {
			UpdateBonusDisplay(bonus, animate);
		}
	}	
	
	public virtual void ForceScoreUpdate(){
	
	}
	
	public virtual void FailedFirstDownConversion(){
	
	}
	public virtual void AutomaticConversion(){
	
	}
	
	
	public virtual int FinalScoreTierLevel() {
		LevelSettings_Base currentLevel = LevelController_Base.Instance.CurrentLevel; 
		
		// Tiers are checked highest first with strict greater-than; with thresholds 100, 200 and
		// 300, a combined score of 250 gives 2 and exactly 200 gives 1.
		if (FinalCombinedScore > currentLevel.Tier3Score) {
			return 3;
		}
		 
		if (FinalCombinedScore > currentLevel.Tier2Score) {
			return 2;
		}
		
		if (FinalCombinedScore > currentLevel.Tier1Score) {
			return 1;
		}
		
		return 0;
		
	}

	
	#region CalculateAndReportScore
	public virtual int CalculateAndReportScore(GameObject target) {
		
		// The score is computed first and then reported at the target's position; the caller gets
		// back whatever CalculateScore produced.
		int score = CalculateScore(target);
		ReportScore(score, target.transform);
		return score;
	}
	#endregion
	
	#region CalculateScore
	public virtual int CalculateScore(GameObject target) {
		Scoreable scoreable = target.GetComponent<Scoreable>();
		if (scoreable != null) {
			return CalculateScore(scoreable);
		}
		// Targets without a Scoreable component score nothing.
		return 0;
	}

	public virtual int CalculateScore(Scoreable scoreable)
	{
		return CalculateScore(scoreable.BaseHitValue, scoreable.ScoreMultiplier, scoreable.TargetType, scoreable.transform);
	}	
		
	public virtual int CalculateScore(int baseHitValue, float scoreMultiplier, TargetRigNode.TargetTypes  targetType, Transform target)
	{
	
		return 0;
	}
	#endregion

	#region ReportScore
	/// <summary>
	/// Reports the score.
	/// </summary>
	/// <param name='score'>
	/// Score.
	/// </param>
	public virtual void ReportScore(int score)
	{
		// Passes no location, for scores not tied to a place in the world.
		ReportScore(score, null);
	}
	
	public virtual void ReportScore(int score, Transform scoreLocation) {
		return;
	}
	#endregion
	
	#region ReportBonus
	/// <summary>
	/// Reports the bonus.
	/// </summary>
	/// <param name='bonusTarget'>
	/// Bonus target.
	/// </param>
	public virtual void ReportBonus(GameObject bonusTarget)
	{
		Scoreable scoreable = bonusTarget.GetComponent<Scoreable>();
		if(scoreable != null){
			ReportBonus(scoreable);
		}		
	}
	
	public virtual void ReportBonus(Scoreable scoreable){
		ReportBonus(scoreable.BaseHitValue, scoreable.TargetType, scoreable.transform);
	}
	
	public virtual void ReportBonus(int Bonus, TargetRigNode.TargetTypes targetType, Transform scoreLocation) {
		Debug.Log("Reporting Bonus from Base");
	}
	#endregion
	
	#region CheckObjectiveCompleted
	public virtual bool CheckObjectiveCompleted()
	{
		return false;
	}
	#endregion
	
	protected virtual int DistBasedScore(float targetHitPos)
	{	
		// Distance past the line of scrimmage, truncated toward zero by the int cast: a hit at
		// 37.8 with the line at 25 gives 12.
		return (int) (targetHitPos - DownAndDistanceController.Instance.LineOfScrimmage);
	}
	
	#region Event Handling Functions
	protected override IEnumerator ObjectiveCompleted() {
		Debug.Log("Received Objective Completed from Base Scorekeeper");
		// Sets the flag, then yields one frame before the coroutine ends.
		_objectiveCompleted = true;
		yield return null;
	}
	#endregion

}
