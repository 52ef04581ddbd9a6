using UnityEngine;
using System.Collections.Generic;

// One mini-game level (a Resources asset): what kind of game, what limits it, the score tiers and the targets to spawn.
public class LevelSettings_Base : ScriptableObject
{
	public enum GameTypes
	{
		TheDrive,
		TimedSurvival,
		Waves
	}

	public enum GameLimiters
	{
		BallLimit,
		TimeLimit,
		AccuracyLimit
	}

	public string levelName;
	public GameTypes gameType;
	public GameLimiters gameLimiter;
	public float limiterValue;

	public int Tier1Score;
	public int Tier2Score;
	public int Tier3Score;

	public float timeLimit;
	public int timeBonusMax;
	public float timeBonusMaxPercentage;
	public float timeBonusMinPercentage;
	public float levelScoreMultiplier = 1f;
	public float startingFieldPosition;

	public List<TargetSpawnGroup> sequenceSpawnGroups;
	public List<TargetSpawnGroup> randomSpawnGroups;
	public List<TargetSpawnGroup> indieSpawnGroups;
	public int loopSequenceSpawnGroups;

	// Balls, seconds or hit ratio, as the limiter says.
	public float GetLimiterVal()
	{
		return limiterValue;
	}

	public int TotalTargetCount()
	{
		int count = 0;
		foreach (TargetSpawnGroup group in sequenceSpawnGroups)
		{
			foreach (TargetSpawnItem item in group.spawnList)
			{
				if (item.spawnType == TargetSpawnItem.SpawnTypes.Target)
				{
					count++;
				}
			}
		}
		return count;
	}
}
