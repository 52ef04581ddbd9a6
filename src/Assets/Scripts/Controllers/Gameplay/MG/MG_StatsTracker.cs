/*
 * Counts the passes of a mini game from the messenger's gameplay events: Passed starts a pass,
 * TargetHit and Incomplete settle it, and GameStartedFromSS sets every count back to zero.
 * GameRules_Base reads AccuracyPercentage to apply an accuracy limit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Mini-game passing stats: passes thrown, targets hit, completion lengths and the longest run of hits.
public class MG_StatsTracker : MessengerEnabledBehavior
{
	private static MG_StatsTracker _instance;

	private int _passesThrown;
	private int _targetsHit;
	private int _streak;
	private int _longestStreak;
	/// <summary>
	/// Set by the first target a pass hits; Passed clears it again for the next throw.
	/// </summary>
	private bool _hitThisPass;
	private float _passLineOfScrimmage;
	private List<float> _completions = new List<float>();

	public static MG_StatsTracker Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = GT_Helpers.GameplayController<MG_StatsTracker>();
			}
			return _instance;
		}
	}

	public int PassesThrown { get { return _passesThrown; } }
	public int TargetsHit { get { return _targetsHit; } }
	public int LongestStreak { get { return _longestStreak; } }

	public float AccuracyPercentage()
	{
		// A ratio, not a percent: 3 hits out of 4 passes give 0.75, and no passes give 0.
		return _passesThrown == 0 ? 0f : (float)_targetsHit / _passesThrown;
	}

	public float LongestCompletion()
	{
		float longest = 0f;
		foreach (float yards in _completions)
		{
			longest = Mathf.Max(longest, yards);
		}
		return longest;
	}

	public float AverageCompletion()
	{
		if (_completions.Count == 0)
		{
			return 0f;
		}
		float total = 0f;
		foreach (float yards in _completions)
		{
			total += yards;
		}
		return total / _completions.Count;
	}

	protected override IEnumerator GameStartedFromSS()
	{
		_passesThrown = 0;
		_targetsHit = 0;
		_streak = 0;
		_longestStreak = 0;
		_completions.Clear();
		yield return null;
	}

	protected override IEnumerator Passed(Football football)
	{
		_passesThrown++;
		_hitThisPass = false;
		// Taken when the ball is thrown, so a completion is measured from where that play began.
		_passLineOfScrimmage = DownAndDistanceController.Instance.LineOfScrimmage;
		yield return null;
	}

	// A pass counts once, however many targets it knocks down.
	protected override IEnumerator TargetHit(Football football)
	{
		if (!_hitThisPass)
		{
			_hitThisPass = true;
			_targetsHit++;
			_streak++;
			_longestStreak = Mathf.Max(_longestStreak, _streak);
			if (football != null)
			{
				// Example: a hit at z 42 after a throw from a line of 30 records 12.
				_completions.Add(football.transform.position.z - _passLineOfScrimmage);
			}
		}
		yield return null;
	}

	protected override IEnumerator Incomplete(Football football)
	{
		// A pass that has already hit a target keeps the streak going.
		if (!_hitThisPass)
		{
			_streak = 0;
		}
		yield return null;
	}
}
