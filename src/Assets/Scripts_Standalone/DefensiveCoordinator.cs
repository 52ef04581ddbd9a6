/*
 * Chooses a defensive play from the loaded playbook. Down, distance, field position and game time
 * from the game singletons are turned into a randomly weighted distance category, and the playbook
 * is asked for a random play of that category with cover type All. A test play can be requested
 * instead. If no play comes back, the first playbook play is duplicated.
 */
using UnityEngine;

public class DefensiveCoordinator : MonoBehaviour
{
	//Enum for different defensive plays
	public enum DefensivePlays {
		Base,
		RotateLeft,
		RotateRight,
		DoubleRandom,
		DoubleBest,
		DoubleDeepest,
		DoubleFastest,
		DoubleTopScorer,
		UnderShadow,
		CenterField,
		DeepCenterField
	};
	
	public static DefensivePlay GetDefensivePlay(bool useTestPlay) {
		GT2_DefensivePlaybook playbook = GT2_DefensivePlaybook.LoadPlaybook();
		DefensivePlay play = null;
		
		// The distance type is rolled even when the test play is used, so Random.value is consumed
		// either way.
		DefensivePlay.DistanceTypes distanceType = DetermineDistanceType();
		DefensivePlay.CoverTypes coverType = CoverType();
		
		if(useTestPlay) {
			play = playbook.GetTestPlay();
		}
		else {
			play = playbook.GetRandom(distanceType, coverType, true);
		}
		
		// Falls back to a copy of the first play, so playbook.Plays must hold at least one play.
		if (play == null)
			play = playbook.Plays[0].Duplicate<DefensivePlay>();
		
		return play;
	}
	
	public static DefensivePlay.DistanceTypes DetermineDistanceType() {
		return DetermineDistanceType(DownAndDistanceController.Instance.Down, 
			DownAndDistanceController.Instance.Distance, 
			DownAndDistanceController.Instance.BallFieldPosition,
			Clocks.Instance.GameTime,
			ScoreKeeper_Base.Instance.ScoreToBeat - ScoreKeeper_Base.Instance.CurrentScore);
	}
	
	public static DefensivePlay.DistanceTypes DetermineDistanceType(int down, float firstDownDistance, float fieldPos, float time, int scoreDifference) {
		float distance = firstDownDistance;
		float shortDistance = 3.0f;
		
		// Example: fieldPos 42, distance 2, time 30, down 4 gives CalcDistType(0, 0.75, 1.0). Long
		// can't occur, because Random.value never exceeds 1. val above 0.75 gives Medium,
		// otherwise Short.
		if (fieldPos > 45.0f) {
			return CalcDistType(0.0f, 0.75f, 1.0f);
		}
		else if (fieldPos > 40.0f) {
			if (distance < shortDistance) {
				// Under 3 yards to go with time below 12 uses the same odds in every band.
				if (time < 12.0f) {
					return CalcDistType(0.0f, 0.3f, 0.5f);
				}
				else if (down == 4) {
					return CalcDistType(0.0f, 0.75f, 1.0f);
				}
			}
			return CalcDistType(0.0f, 0.55f, 0.95f);
		}
		else if (fieldPos > 30.0f) {
			if (distance < shortDistance) {
				if (time < 12.0f) {
					return CalcDistType(0.0f, 0.3f, 0.5f);
				}
				else if (down == 4) {
					return CalcDistType(0.0f, 0.5f, 0.8f);
				}
			}
			
			return CalcDistType(0.0f, 0.55f, 0.95f);
		}
		else {
			if (distance < shortDistance) {
				if (time < 12.0f) {
					return CalcDistType(0.0f, 0.3f, 0.5f);
				}
				else if (down == 4) {
					return CalcDistType(0.0f, 0.6f, 0.8f);
				}
			}
			
			return CalcDistType(0.0f, 0.3f, 0.6f);
		}
	}
	
	/// <summary>
	/// Thresholds are tested from longPct down: above longPct is Long, above medPct is Medium,
	/// above shortPct is Short. With shortPct 0, the combined Short|Medium|Long flags are returned
	/// only when Random.value is exactly 0.
	/// </summary>
	public static DefensivePlay.DistanceTypes CalcDistType(float shortPct, float medPct, float longPct) {
		float val = Random.value;
		
		if (val > longPct) {
			return DefensivePlay.DistanceTypes.Long;
		}
		else if (val > medPct) {
			return DefensivePlay.DistanceTypes.Medium;
		}
		else if (val > shortPct) {
			return DefensivePlay.DistanceTypes.Short;
		}
		else {
			return DefensivePlay.DistanceTypes.Short | DefensivePlay.DistanceTypes.Medium | DefensivePlay.DistanceTypes.Long;
		}
	}
	
	public static DefensivePlay.CoverTypes CoverType() {
		// Always All, so the cover type never narrows the random pick.
		return DefensivePlay.CoverTypes.All;
	}
}
