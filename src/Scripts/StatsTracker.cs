/*
 * Keeps per-game stats for the quarterback and the X, Y and Z receivers, driven by play-lifecycle
 * overrides from the messenger base class. PlayStart clears the per-play fields and records the
 * line of scrimmage. Passed, RecordCatch, Intercepted, Incomplete, Down and Score then set flags,
 * the carrier and field positions. PlayEnd waits one frame, and RecordPlayData turns those fields
 * into yards, receptions and touchdowns on the matching PlayerGameStats. When a non-tutorial game
 * ends, the stats feed career records, team totals and, after a delay, achievement progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class StatsTracker : MessengerEnabledBehavior
{	
	#region Variables
	/// <summary>
	/// Cached instance, resolved lazily by Instance.
	/// </summary>
	private static StatsTracker _instance;
	/// <summary>
	/// The QB entry also holds attempts, completions, interceptions and rushing attempts, which
	/// QBRating and the team career update read.
	/// </summary>
	public PlayerGameStats QB;
	public PlayerGameStats xWR;
	public PlayerGameStats yWR;
	public PlayerGameStats zWR;
	/// <summary>
	/// The play positions are Z coordinates and stay NaN until this play sets them.
	/// </summary>
	private float _playStartLOS;
	private float _playEndFieldPosition;
	private float _playCatchFieldPos;
	private FP_Controller_Base _playBallCarrier;
	private	bool _passPlay;
	private bool _passComplete;
	private	bool _score;
	private float _teamYards;
	public int StatsGameID;
	#endregion
	

	void Update()
	{
	}

	/// <summary>
	/// Called at each PlayStart so flags and positions from the previous play cannot leak into
	/// RecordPlayData.
	/// </summary>
	private void InitPlayVariables()
	{
		_playBallCarrier = null;
		_playCatchFieldPos = float.NaN;
		_playStartLOS = float.NaN;
		_playEndFieldPosition = float.NaN;
		_passPlay = false;
		_passComplete = false;
		_score = false;
	}
	
	/// <summary>
	/// Fresh stats objects are created each game, so nothing carries over between games; a stats
	/// entry's player stays null when its roster slot is empty.
	/// </summary>
	protected override IEnumerator GameStartedFromSS()
	{
		QB = new PlayerGameStats();
		QB.player = (Team_Offense.Instance.QB!=null)?Team_Offense.Instance.QB:null;		
		xWR = new PlayerGameStats();
		xWR.player = (Team_Offense.Instance.X_Receiver!=null)?Team_Offense.Instance.X_Receiver:null;
		yWR = new PlayerGameStats();
		yWR.player = (Team_Offense.Instance.Y_Receiver!=null)?Team_Offense.Instance.Y_Receiver:null;
		zWR = new PlayerGameStats();
		zWR.player = (Team_Offense.Instance.Z_Receiver!=null)?Team_Offense.Instance.Z_Receiver:null;

		StatsGameID = SceneScript_Base.Instance.ActiveGame.GameID;
		
		yield return base.GameStartedFromSS();
	}
	
	/// <summary>
	/// Tutorial games skip every career and achievement update. Achievements run as a coroutine
	/// started by name.
	/// </summary>
	protected override IEnumerator GameEndedFromSS ()
	{
		if(SceneScript_Base.Instance.ActiveGame.GameType != (int)GT_Game.GameTypes.Tutorial)
		{
			UpdatePlayerCareerStats();
			UpdateTeamCareerStats();
			StartCoroutine("UpdateAchievements");
		}
		yield return null;
	}

	/// <summary>
	/// A win needs CurrentScore strictly above ScoreToBeat, so a tie is not counted. Yard and
	/// touchdown totals are read only from the QB entry.
	/// </summary>
	private void UpdateTeamCareerStats()
	{
		GT_Team Team = new GT_Team(Career.Instance.CareerTeamID);
		Team.GamesPlayed++;
		if(ScoreKeeper_Base.Instance.CurrentScore > ScoreKeeper_Base.Instance.ScoreToBeat)
			Team.Wins++;
		Team.PointsTotal += ScoreKeeper_Base.Instance.CurrentScore;
		Team.YardTotal += (int)(QB.passingYards+QB.rushingYards);
		Team.TDTotal += (int)(QB.passingTDs+QB.rushingTDs);
	}
	
	/// <summary>
	/// Builds one PlayerCareerStats from each player ID and game stats, and keeps none of the
	/// results. This needs all four players to be non-null.
	/// </summary>
	private void UpdatePlayerCareerStats()
	{
		new PlayerCareerStats(QB.player.Attributes.PlayerID, QB);
		new PlayerCareerStats(xWR.player.Attributes.PlayerID, xWR);
		new PlayerCareerStats(yWR.player.Attributes.PlayerID, yWR);
		new PlayerCareerStats(zWR.player.Attributes.PlayerID, zWR);

	}

	private IEnumerator UpdateAchievements()
	{
		yield return new WaitForSeconds(1.5f);
		QBAchievement();
		PassingYardsGameAchievement();
		WinsAchievement();
		RushingYardsAchievement();
		ScorerAchievement();
	}
	
	/// <summary>
	/// Progress is floored at 0, and any positive value under 5 is raised to 5. Each report is
	/// yards / threshold * 10000. For example, 1250 yards reports 5000 to rookie, 1250 to pro, 500
	/// to all-star and 250 to hall of fame.
	/// </summary>
	private void QBAchievement()
	{
		float currentProgress = QB.passingYards;
		
		if(currentProgress<0f)
			currentProgress = 0f;
		
		if (currentProgress < 5 && currentProgress>0f)
			currentProgress = 5f;
		
		float newPercentComplete = 0;
		newPercentComplete = (currentProgress / 2500) * 10000;
		GT_Achievements.ReportAchievement("gt2_ac_qb_rookie", newPercentComplete);
		newPercentComplete = (currentProgress / 10000) * 10000;
		GT_Achievements.ReportAchievement("gt2_ac_qb_pro", newPercentComplete);
		newPercentComplete = (currentProgress / 25000) * 10000;
		GT_Achievements.ReportAchievement("gt2_ac_qb_allstar", newPercentComplete);
		newPercentComplete = (currentProgress / 50000) * 10000;
		GT_Achievements.ReportAchievement("gt2_ac_qb_halloffame", newPercentComplete);	
	}

	/// <summary>
	/// These are single-game thresholds, each checked on its own, so 300 or more yards reports all
	/// three.
	/// </summary>
	private void PassingYardsGameAchievement()
	{
		if (QB.passingYards >= 100)
			GT_Achievements.ReportAchievement("gt2_ac_passing_100");
		
		if (QB.passingYards >= 200)
			GT_Achievements.ReportAchievement("gt2_ac_passing_200");
		
		if (QB.passingYards >= 300)
			GT_Achievements.ReportAchievement("gt2_ac_passing_300");
	}

	/// <summary>
	/// Reports only after a win, sending 1 to each of the four win achievements.
	/// </summary>
	private void WinsAchievement()
	{
		if (ScoreKeeper_Base.Instance.CurrentScore > ScoreKeeper_Base.Instance.ScoreToBeat)
		{
			float newPercentComplete = 1;
			
			GT_Achievements.ReportAchievement("gt2_ac_wins_rookie", newPercentComplete);
			GT_Achievements.ReportAchievement("gt2_ac_wins_pro", newPercentComplete);
			GT_Achievements.ReportAchievement("gt2_ac_wins_allstar", newPercentComplete);
			GT_Achievements.ReportAchievement("gt2_ac_wins_halloffame", newPercentComplete);		
		}
	}

	private void RushingYardsAchievement()
	{
		// The QB's rushing yards are reported unscaled to every tier.
		float newPercentComplete = QB.rushingYards;
		
		GT_Achievements.ReportAchievement("gt2_ac_rusher_rookie", newPercentComplete);
		GT_Achievements.ReportAchievement("gt2_ac_rusher_pro", newPercentComplete);
		GT_Achievements.ReportAchievement("gt2_ac_rusher_allstar", newPercentComplete);		
		GT_Achievements.ReportAchievement("gt2_ac_rusher_halloffamer", newPercentComplete);		
	}

	private void ScorerAchievement()
	{
		// Passing and rushing touchdowns are summed, so 2 passing plus 1 rushing reports 3.
		int TDs = (int)(QB.passingTDs + QB.rushingTDs);
		
		GT_Achievements.ReportAchievement("gt2_ac_scorer_rookie", TDs);
		GT_Achievements.ReportAchievement("gt2_ac_scorer_pro", TDs);
		GT_Achievements.ReportAchievement("gt2_ac_scorer_allpro", TDs);
		GT_Achievements.ReportAchievement("gt2_ac_scorer_halloffame", TDs);
	}

	/// <summary>
	/// The yield comes before RecordPlayData, which reads the carrier and end position that Down or
	/// Score stored.
	/// </summary>
	protected override IEnumerator PlayEnd ()
	{
		yield return null;
		
		RecordPlayData ();
	}
	
	protected override IEnumerator PlayStart()
	{
		InitPlayVariables();
		// Captured after the reset. Gains are measured from it as a Z difference.
		_playStartLOS = DownAndDistanceController.Instance.LineOfScrimmage;
		return base.PlayStart();
	}
	
	protected override IEnumerator Snapped (Football football)
	{
		yield return base.Snapped(football);
	}
	
	protected override IEnumerator Passed (Football football)
	{
		// The attempt is counted at the throw, whatever the outcome of the pass.
		_passPlay = true;
		QB.attempts++;
      
		yield return base.Passed(football);
	}
	
	protected override IEnumerator Intercepted (Football football)
	{
		_passComplete = false;
		QB.interceptions++;
		return base.Intercepted(football);
	}
	
	protected override IEnumerator Incomplete (Football football)
	{
		_passComplete = false;
		yield return base.Incomplete(football);
	}
	
	/// <summary>
	/// Only a carrier tagged OffensivePlayer counts as a completion. Otherwise _passComplete stays
	/// false and RecordPlayData records nothing for the pass.
	/// </summary>
	public void RecordCatch(FP_Controller_Base ballCarrier)
	{
		if(ballCarrier.tag == "OffensivePlayer")
		{
			_passComplete = true;
			QB.completions++;
			_playCatchFieldPos = ballCarrier.transform.position.z;
		}
	}
	
	protected override IEnumerator Catch (FP_Controller_Base ballCarrier)
	{
		yield return base.Catch(ballCarrier);
	}
	
	protected override IEnumerator Down (FP_Controller_Base ballCarrier)
	{
		// The carrier comes from the ball controller, while the end position comes from the
		// argument's Z.
		_playBallCarrier = GameBallController_Base.Instance.BallCarrier;
		_playEndFieldPosition = ballCarrier.transform.position.z;
		yield return base.Down(ballCarrier);
	}
	
	protected override IEnumerator Score ()
	{
		_score = true;

		// For example, with the line of scrimmage at 20, the gain is 30.
		_playEndFieldPosition = 50f; // Z coordinate 50f is endzone start
		 _playBallCarrier = GameBallController_Base.Instance.BallCarrier; //There will always be a Ball Carrier when a player scores on the field!
		yield return base.Score();
	}
	

	/// <summary>
	/// Incomplete or intercepted passes add nothing here beyond counts already taken. A missing
	/// carrier logs an error and drops the play.
	/// </summary>
	private void RecordPlayData()
	{
		float yardsGained = 0;
		float yardsAfterCatch = 0;
		float rushYards = 0;
		int receptions = 0;



		if (_passPlay)
		{
			if (_passComplete)
			{
				if (_playBallCarrier == null)
				{
					Debug.LogError("No Ball Carrier");
					return;
				}
				else
				{
					// The receiver is picked from the carrier's object name through StatsByName.
					PlayerGameStats wrTarget = StatsByName(_playBallCarrier.transform.name);
					//check only this yardage for longest reception
					yardsGained = _playEndFieldPosition - _playStartLOS;
					
					// Floored at 0. A catch at 15 that is downed at 12 gives 0, not -3.
					yardsAfterCatch = Mathf.Max(_playEndFieldPosition - _playCatchFieldPos, 0);
					receptions++;
					// Longest reception compares the full gain from the line of scrimmage, not
					// yards after catch.
					if (yardsGained > wrTarget.longestReception)
						wrTarget.longestReception = yardsGained;
					
					QB.passingYards += yardsGained;
					wrTarget.receivingYards += yardsGained;
					

					
					wrTarget.receptions += receptions;
					wrTarget.yardsAfterCatch += yardsAfterCatch;

					if (_score)
					{
						QB.passingTDs++;
						wrTarget.receivingTDs++;
					}	
				}
			}
		}
		else
		{
			if (_playBallCarrier == null)
			{
				Debug.LogError("No Ball Carrier");
				return;
			}
			else
			{
				PlayerGameStats wrTarget = StatsByName(_playBallCarrier.transform.name);
				
				// The rushing attempt always goes to the QB, while yards and touchdowns go to
				// whichever entry the carrier's name maps to.
				QB.rushingAttempts++;
				rushYards = _playEndFieldPosition - _playStartLOS;
				if (rushYards > wrTarget.longestRush)
					wrTarget.longestRush = rushYards;
				
				wrTarget.rushingYards += rushYards;
				if (_score)
				{
					wrTarget.rushingTDs++;
				}
				
			}
		}
	}
	
	public float QBRating()
	{
		return QBRating(QB.completions, QB.attempts, QB.passingTDs, QB.interceptions, QB.passingYards);
	}
	
	/// <summary>
	/// Four parts, each capped at 2.375, are summed, divided by 6 and multiplied by 100. Example:
	/// 10/20 completions, 150 yards, 1 TD and 1 INT give 1.0 + 1.125 + 1.0 + 1.125 = 4.25, which
	/// yields 70.83. The largest possible sum is 9.5, which gives 158.33 before the final clamp.
	/// </summary>
	public static float QBRating( float completions, float attempts, float touchdowns, float interceptions, float yards )
	{
		if( attempts == 0f ) //If no passes thrown. Dont calculate (div by 0).
			return 0f;
			
		float numberOfCompletionsPerAttempt = Mathf.Clamp( ( completions / attempts - 0.3f ) * 5f, 0f, 2.375f );
		float numberOfYardsPerAttempt = Mathf.Clamp( ( yards / attempts - 3 ) * 0.25f, 0f, 2.375f );
		float numberOfTouchdownsPerAttempt = Mathf.Clamp( touchdowns / attempts * 20, 0f, 2.375f );
		float interceptionsPerAttempt = Mathf.Max( 2.375f - ( interceptions / attempts * 25 ), 0f );
		// Throw interceptionsPerAttempt out if it is over the cap (because that is what we are supposed to do)
		if ( interceptionsPerAttempt > 9.5f )
		{
			interceptionsPerAttempt = 0f;
		}
			
		// combine and normalize
		float calculatedQBRating = ( numberOfCompletionsPerAttempt + numberOfYardsPerAttempt + numberOfTouchdownsPerAttempt + interceptionsPerAttempt ) / 6f * 100;
		
		// lastly make sure it is not over 158.3
		calculatedQBRating = Mathf.Clamp( calculatedQBRating, 0f, 158.3f );
		
		return calculatedQBRating;		
	}
	
	/// <summary>
	/// Names are matched by substring in the order QB, X, Y, Z, and the first match wins. An
	/// unmatched name falls back to the QB entry.
	/// </summary>
	private PlayerGameStats StatsByName(string name)
	{
		if (name.Contains("QB"))
		{
			return QB;
		}
		else if (name.Contains("X"))
		{
			return xWR;
		}
		else if (name.Contains("Y"))
		{
			return yWR;
		}
		else if (name.Contains("Z"))
		{
			return zWR;
		}
		else
		{
			Debug.LogWarning("This is a mistake, should always be one of the players");
			return QB;
		}
	}

	/// <summary>
	/// Sums the receivers' touchdowns rather than QB.passingTDs, so a receiving touchdown recorded
	/// on the QB entry is left out.
	/// </summary>
	public int PassingTouchDowns
	{
		get{return xWR.receivingTDs + yWR.receivingTDs + zWR.receivingTDs;}
	}
	
	public int RushingTouchdowns
	{
		get{return (int)QB.rushingTDs;}
	}
	
	#region Getters/Setters
	/// <summary>
	/// Returns the cached instance, or else the first one found in the scene, or else a new one
	/// added to a new GameObject named __GameplayControllers.
	/// </summary>
	public static StatsTracker Instance 
	{
		get
		{
			if(!_instance)
			{
				StatsTracker[] StatsTrackerControllers = (StatsTracker[])FindObjectsOfType(typeof(StatsTracker));
				
				if(StatsTrackerControllers.Length>0)
				{
					_instance = StatsTrackerControllers[0];
				}
			}
			
			if(_instance==null)
			{
				GameObject GameplayControllerContainer = new GameObject();
				_instance = GameplayControllerContainer.AddComponent<StatsTracker>();
				GameplayControllerContainer.name = "__GameplayControllers";
			}
			return _instance;
		}
	}

	#endregion Getters/Setters
}
