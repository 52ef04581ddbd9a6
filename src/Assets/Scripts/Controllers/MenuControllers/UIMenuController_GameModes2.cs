/*
 * Drives the tournaments menu. On first start it cleans up stored games and defaults to the level
 * map. On every enable it shows the menu bar, sets the career progress label and picks the level
 * map or a tournament bracket. A pending level-advance animation forces the map view. The debug
 * buttons are hidden on each enable, and a flag shows their toggle button and logs an error.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using TMPro;

public class UIMenuController_GameModes2 : MonoBehaviour 
{
	public enum 		GameModeMenuTypes
	{	
		None,
		Tourney,
		LevelMap
	};

	public UIMenuController_LevelMap 	mapController;
	public UIMenuController_Tourney2 	tourneyController;
	
	public Transform		mapAnimator;
	
	public TMPro.TextMeshProUGUI 		roundLevelLabel;
	
	public TMPro.TextMeshProUGUI		advanceLevelLabel;

	
	public GameModeMenuTypes				gameMenuMode;
	
	int 				_activeBracketID;

	/// <summary>
	/// Caps the career levels counted in the progress label and in the advance check.
	/// </summary>
	int 				_maxBrackets = 16;
		
	bool				_inAdvanceSequence;
	
			
	bool				_started = false;
	
	public bool		testAdvanceSequence;		
	
	public bool 	enableToggleTestElementsButton;
	public UnityEngine.UI.Button 	toggleTestElementsButton; 
	public GameObject			debugAdvanceButton;
	public GameObject			debugResetButton;
	public GameObject 			debugLevelAdvanceButton;

	private void Awake()
	{
	}
	
	/// <summary>
	/// OnEnable is skipped while _started is false, so the first show runs StartOrEnable once from
	/// here, and each later re-enable runs it again.
	/// </summary>
	private IEnumerator Start() 
	{		
		DB.CleanUpGames();
		gameMenuMode 		= GameModeMenuTypes.LevelMap;		
		
		StartOrEnable();
		
		yield return null;
	}
	
	private void OnEnable()
	{
		if(_started)
			StartOrEnable();
	}
	
	private void StartOrEnable()
	{
		_started = true;
		StartCoroutine(EnableWithDelay());
		
		SetTestUIActive(false);
		
		if(enableToggleTestElementsButton)
		{
			toggleTestElementsButton.gameObject.SetActive(true);
			Debug.LogError("Hey, This is enabled and needs to be shut off for shiping");
		}
		else
		{
			toggleTestElementsButton.gameObject.SetActive(false);
		}
	}
	
		
	/// <summary>
	/// All work happens before the single yield, so it finishes in the frame it starts.
	/// </summary>
	private IEnumerator EnableWithDelay()
	{	
		PanelController2.Instance.SetMenuBarVisible(true);
		UIMenuController_TopMenuBar2.FindAndSetMenuBarTitle("TOURNAMENTS");
		
		SetLevelRoundLabel();
		
		_activeBracketID = Career.Instance.CareerLevel;
		
		SetGameMode(gameMenuMode);
		
		yield return null;
	}

	private void OnDisable()
	{
	}

	void 	Update()
	{			
		HandleAndroidNavigation();
	}
	
	private void 	HandleAndroidNavigation()
	{
		if(GT_Helpers.CheckForAndroidBackKey())
		{
			GetComponent<Panel_Base>().HideAndShowRight("TeamManager");
		}
	}
	
	public void SetLevelRoundLabel()
	{
		int tourneyID = TourneyFileManager.TourneyID(Career.Instance.CareerLevel);
		int tourneyRoundID = (int)TourneyFileManager.DetermineTourneyRound(tourneyID);
		
		// Example: career level 3 gives "Career Progress - Level 3 of 16".
		roundLevelLabel.text = "Career Progress - Level " + Career.Instance.CareerLevel.ToString() + " of " + _maxBrackets.ToString();
	}
		
	private void SetGameMode(GameModeMenuTypes menuMode)
	{
		gameMenuMode = menuMode;
		
		// A pending advance animation overrides the requested mode, so the map is shown.
		if(ShouldShowAdvanceSequence())
			gameMenuMode = GameModeMenuTypes.LevelMap;
		
		if(gameMenuMode == GameModeMenuTypes.Tourney)
		{
			PopulateBracket(_activeBracketID);	
		}
		
		if(gameMenuMode == GameModeMenuTypes.LevelMap)
		{
			mapController.gameObject.SetActive(true);
			mapController.ResetLevelMapPosition();		
		}
		
	}
	
	/// <summary>
	/// Returns true when the test flag is set and false on level 1. Otherwise it returns true only
	/// while LevelAdvanceAnimationShown is 0.
	/// </summary>
	private bool ShouldShowAdvanceSequence()
	{
		if(testAdvanceSequence)
		{
			Debug.Log("Testing Advance Sequence");
			return true;
		}
		
		if(Career.Instance.CareerLevel == 1)
		{
			return false;
		}
		
		if(Career.Instance.LevelAdvanceAnimationShown == 0)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Starts the map advance animation only for levels 2 to _maxBrackets while the flag is 0.
	/// Level 1 just prints a message and returns false.
	/// </summary>
	private bool CheckAndBeginLevelAdvanceSequence()
	{
		if(Career.Instance.LevelAdvanceAnimationShown == 0)
		{
			print ("Unlock Level Status == 1");
			
			if(Career.Instance.CareerLevel == 1)
			{
				print ("------INTRO LEVEL 1--------");
			}
			else if(Career.Instance.CareerLevel <= _maxBrackets)
			{
				mapController.ShowAdvanceAnimation();
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Clearing the flag and moving the career level to the map's current level makes
	/// ShouldShowAdvanceSequence true unless that level is 1. The map is switched off first so that
	/// SetGameMode turns it on again.
	/// </summary>
	public void 	TestAdvanceAnimation()
	{
		Career.Instance.LevelAdvanceAnimationShown = 0;
		Career.Instance.CareerLevel = mapController.CurrentMapLevel;
		mapController.gameObject.SetActive(false);
		StartOrEnable();
	}

	public void 	ChangeBracket(int levelID)
	{		
		_activeBracketID = levelID;
		PopulateBracket(_activeBracketID);
	}
	
	private void 	PopulateBracket(int level)
	{
		tourneyController.TourneyLevel = level;
		tourneyController.UpdateTourneyDisplay();
	}
	
	public void 	ToggleTestUI()
	{
		// The reset button's state stands for all three debug buttons.
		SetTestUIActive(!debugResetButton.activeSelf);
	}
	
	private void	SetTestUIActive(bool isActive)
	{
		debugResetButton.SetActive(isActive);
		debugAdvanceButton.SetActive(isActive);
		debugLevelAdvanceButton.SetActive(isActive);
	}
}
