/*
 * Builds the level list once, on first use, then serves levels by index; CurrentLevel falls back
 * to level 0 when nothing was loaded.
 */
using UnityEngine;
using System.Collections.Generic;

// Loads the mini game's levels from Resources (Level0, Level1, ... until one is missing) and holds the one being played.
public class LevelController_Base : MonoBehaviour
{
	private static LevelController_Base _instance;

	private List<LevelSettings_Base> _levels;
	private LevelSettings_Base _currentLevel;

	public static LevelController_Base Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = GT_Helpers.GameplayController<LevelController_Base>();
			}
			return _instance;
		}
	}

	private List<LevelSettings_Base> Levels
	{
		get
		{
			if (_levels == null)
			{
				_levels = new List<LevelSettings_Base>();
				// Each next index is the list's count, so loading stops at the first gap: with
				// Level0, Level1 and Level3 only two levels load.
				LevelSettings_Base level = Resources.Load<LevelSettings_Base>(GameSettings_Base.levelResourcePath + "0");
				while (level != null)
				{
					_levels.Add(level);
					level = Resources.Load<LevelSettings_Base>(GameSettings_Base.levelResourcePath + _levels.Count);
				}
			}
			return _levels;
		}
	}

	public int LevelCount
	{
		get { return Levels.Count; }
	}

	public LevelSettings_Base CurrentLevel
	{
		get
		{
			if (_currentLevel == null)
			{
				// Reading the level before any LoadLevelData call selects level 0.
				LoadLevelData(0);
			}
			return _currentLevel;
		}
	}

	// With no ball limit the game ends on time or targets, never on balls.
	public int InitialBallCount
	{
		// Example: a ball limit of 5 gives 5 balls; a time or accuracy limiter gives 999.
		get { return CurrentLevel.gameLimiter == LevelSettings_Base.GameLimiters.BallLimit ? (int)CurrentLevel.GetLimiterVal() : 999; }
	}

	public int LevelTime
	{
		get { return (int)CurrentLevel.timeLimit; }
	}

	public LevelSettings_Base GetLevel(int levelNum)
	{
		// Indexes outside the loaded range give null instead of throwing.
		if (levelNum < 0 || levelNum >= Levels.Count)
		{
			return null;
		}
		return Levels[levelNum];
	}

	public string LevelName(int levelNum)
	{
		LevelSettings_Base level = GetLevel(levelNum);
		return level == null ? string.Empty : level.levelName;
	}

	public void LoadLevelData(int levelNum)
	{
		LevelSettings_Base level = GetLevel(levelNum);
		if (level == null)
		{
			// A bad index keeps the level that was loaded before.
			Debug.LogError("No mini game level " + levelNum);
			return;
		}
		_currentLevel = level;
	}
}
