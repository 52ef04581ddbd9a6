/*
 * Lets the player choose a mini-game level by index, stored in SceneScript_Base.MiniGameLevel.
 * Indexes that fall outside the level count wrap around. The displayed name and description are
 * refreshed one frame after each change, once the level data has been updated. Exit marks the
 * scene as quitting and switches the game mode to Menu a frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; // list
using UnityEngine.UI;
using System; // Enum

public class Panel_LevelSelect : Panel_Base 
{

	public int defaultLevel = 0;

	public Text currentLevelNum;
	public Text currentLevelName;
	public Text levelDescription;

	/// <summary>
	/// The currently stored level is shown first, and then the selection is reset to defaultLevel
	/// every time the panel is enabled.
	/// </summary>
	void OnEnable()
	{
		UpdateLevelInfo();

		ChangeLevel(defaultLevel);
	}

	#region LevelInfo
	/// <summary>
	/// Non-numeric input is ignored, and the stored level stays unchanged.
	/// </summary>
	public void InputLevelChanged()
	{
		int newLevel = -1;
		if(int.TryParse(currentLevelNum.text, out newLevel))
		{
			ChangeLevel(newLevel);
		}
	}

	public void IncreaseLevel()
	{
		ChangeLevel(SceneScript_Base.Instance.MiniGameLevel + 1);
	}

	public void DecreaseLevel()
	{
		ChangeLevel(SceneScript_Base.Instance.MiniGameLevel - 1);
	}

	public void ChangeLevel(int levelNum)
	{
		// Any negative index becomes the last level and any index at or above the count becomes 0.
		// With 5 levels, -1 gives 4, and both 5 and 7 give 0. Only wrapped values are written back
		// to the text field immediately.
		int levelCount = LevelController_Base.Instance.LevelCount; // real number like 5 for this is 0-4 for fetching

		int corLevel = levelNum;
		if(levelNum < 0)
		{
			corLevel = levelCount - 1;
			currentLevelNum.text = corLevel.ToString();
		}
		if(levelNum >= levelCount)
		{
			corLevel = 0;
			currentLevelNum.text = corLevel.ToString();
		}
		
		 // update mini game level on scene script
		SceneScript_Base.Instance.MiniGameLevel = corLevel;

		// controllers set time, start args offset
		// but not available immediately
		StartCoroutine(DelayUpdateLevelInfo());

	}

	IEnumerator DelayUpdateLevelInfo()
	{
		yield return null;
		UpdateLevelInfo();
	}

	void UpdateLevelInfo()
	{
		currentLevelNum.text = SceneScript_Base.Instance.MiniGameLevel.ToString();
		currentLevelName.text = LevelController_Base.Instance.LevelName(SceneScript_Base.Instance.MiniGameLevel);

		UpdateLevelDescription();
	}

	void UpdateLevelDescription()
	{
		// A null level leaves the previous description in place.
		LevelSettings_Base levelArgs = LevelController_Base.Instance.GetLevel(SceneScript_Base.Instance.MiniGameLevel);
		if(levelArgs == null)
		{
			return;
		}

		levelDescription.text = "Type: " + levelArgs.gameType.ToString() + "\nLimiter: " + levelArgs.gameLimiter.ToString() + "-" + levelArgs.GetLimiterVal().ToString() + "\n Total Targets : " + levelArgs.TotalTargetCount() ;

		
	}

	bool CheckLevelRange(int levelToCheck)
	{
		return false;
	}


	#endregion

	public void CloseAndAdvance()
	{
		HidePanel();
		SceneScript_Base.Instance.CurrentState = SceneScript_Base.SceneStates.None;
	}

	public void Exit()
	{
		HidePanel();
		SceneScript_Base.Instance.CurrentState = SceneScript_Base.SceneStates.QuitGame;
		// The mode change waits one frame after QuitGame is set.
		StartCoroutine(DelaySwitchToMenu_CR());
	}

	IEnumerator DelaySwitchToMenu_CR()
	{
		yield return null;
		GT_GameModeController.Instance.ChangeMode(GT_GameModeController.GameModes.Menu);
	}

} // class
