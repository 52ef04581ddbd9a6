/*
 * Switches the game between top-level modes by swapping controller prefabs. On the first Start,
 * and on each later re-enable, it launches either the inspector's test mode or Menu with the main
 * menu. ChangeMode ignores a request for the current mode. Menu is handled at once: existing
 * controllers are destroyed, and in test mode a chosen panel is shown. Any other mode loads its
 * two prefabs from Resources, removes the old controllers, waits, and instantiates the new ones.
 * Panels go to the old or the new panel controller depending on `useOldUI`.
 */
using UnityEngine;
using System.Collections;

public class GT_GameModeController : MessengerEnabledBehavior {
	
	public enum GameModes
	{
		None,
		Menu,
		StandardGame,
		Tutorial,
		MiniGame1,
		MiniGame2
	}
	
	/// <summary>
	/// In the test path these names are used directly as panel names through ToString.
	/// </summary>
	public enum MenuModes
	{
		None,
		MainMenu,
		TeamManager,
		FreeAgency,
		Cash,
		GameSummary,
		ProStore,
		GameLoading,
		TestAds,
		Customize,
		Uniforms,
		TeamConfig,
		GameModes,
		Playbook
	}

	protected static GT_GameModeController _instance;

	private GameModes _currentGameMode = GameModes.None;
	
	public GameModes CurrentGameMode
	{
		get { return _currentGameMode; }
		set { _currentGameMode = value; }
	}
	
	public bool useTestGameMode;
	public GameModes testGameMode = GameModes.Menu;
	public MenuModes testMenuMode = MenuModes.None;
	public bool useOldUI = false;

	/// <summary>
	/// OnEnable runs before Start on the first activation, so this flag leaves the first launch to
	/// Start and only re-enables relaunch.
	/// </summary>
	private bool _started;
	
	void Start()
	{
		StartOrEnable();
	}
	
	void OnEnable()
	{
		if(_started)
		{
			StartOrEnable();
		}
	}
	
	private void StartOrEnable()
	{
		_started = true;
		
		InitialLaunchMode();
	}
	
	private void InitialLaunchMode()
	{
		if(useTestGameMode)
		{
			// `useTestGameMode` is still true during this call, so a Menu test mode can open
			// `testMenuMode`. Clearing it afterwards makes later re-enables go to the main menu.
			ChangeMode(testGameMode);
			useTestGameMode = false;
		}
		else
		{
			ChangeMode(GameModes.Menu);
			// Runs even when ChangeMode returned early because Menu was already current, so a
			// re-enable still shows the main menu.
			ShowMainMenu();
		}
	}
	
	IEnumerator ReportGameMode()
	{
		yield return new WaitForSeconds(1f);
		Debug.Log("Current Game Mode: " + CurrentGameMode.ToString());	
	}
	
	public void ChangeMode(GameModes mode)
	{
		Debug.Log("Current Game Mode from Change: " + CurrentGameMode.ToString() + " New Mode: " + mode.ToString());
		if(mode == CurrentGameMode) {
			return;
		}
		if(mode == GameModes.Menu) {
			RemoveExistingControllers();
			CurrentGameMode = GameModes.Menu;
			// Example: with test mode on, `testMenuMode` = Playbook shows the "Playbook" panel,
			// while None or MainMenu show the main menu and top bar.
			if(useTestGameMode) {
				if(testMenuMode == MenuModes.None || testMenuMode == MenuModes.MainMenu) {
					ShowMainMenu();
				} else {
					ShowPanel(testMenuMode.ToString(), true);
				}
			}
			return;
		}
		StartCoroutine(ChangeMode_CR(mode));
	}
	
	public void ShowMainMenu()
	{
		ShowPanel("MainMenu", true);
		ShowPanel("TopMenuBar", true);
	}

	public void ShowPanel(string panelName, bool animate)
	{
		if(useOldUI) {
			// The old UI expects the name with a "Panel-" prefix; the new one takes it as given.
			PanelController.Instance.ShowPanel("Panel-"+panelName, false);
		} else {
			PanelController2.Instance.ShowPanel(panelName, false);
		}
	}

	IEnumerator ChangeMode_CR(GameModes mode)
	{
		// Example: StandardGame loads "__GamePlayControllers_StandardGame" and
		// "__SceneScriptController_StandardGame".
		GameObject gameplayControllersPrefab = Resources.Load("__GamePlayControllers_"+mode.ToString()) as GameObject;
		GameObject sceneScriptControllerPrefab = Resources.Load("__SceneScriptController_"+mode.ToString()) as GameObject;
		
		Debug.Log("GP: " + (gameplayControllersPrefab ? gameplayControllersPrefab.name : "null"));
		Debug.Log("SS: " + (sceneScriptControllerPrefab ? sceneScriptControllerPrefab.name : "null"));
		
		// If either prefab is missing, the existing controllers and the current mode stay
		// untouched.
		if(!gameplayControllersPrefab || !sceneScriptControllerPrefab)
		{
			Debug.Log("Uhm, we are screwing up here!!!!");
			yield break;
		}
		
		RemoveExistingControllers();
		
		yield return null;
		
		yield return new WaitForSeconds(0.5f);
		
		// The mode changes only after the wait, so during it CurrentGameMode still reports the old
		// mode.
		CurrentGameMode = mode;
		
		Instantiate(gameplayControllersPrefab);
		Instantiate(sceneScriptControllerPrefab);
		
	}
	
	
	/// <summary>
	/// Asks each scene script and gameplay controller to run its own CleanUpAndDestroy through
	/// SendMessage.
	/// </summary>
	private void RemoveExistingControllers()
	{
		//destroying children doesn't destroy all of the scripts we want
		SceneScript_Base[] sceneScripts = FindObjectsOfType<SceneScript_Base>();
		if(sceneScripts != null)
		{
			foreach(SceneScript_Base script in sceneScripts)
			{
				script.SendMessage("CleanUpAndDestroy");
			}
		}
		
		GameplayController_Base[] gameScripts = FindObjectsOfType<GameplayController_Base>();
		if(gameScripts != null)
		{
			foreach(GameplayController_Base script in gameScripts)
			{
				script.SendMessage("CleanUpAndDestroy");
			}
		}
	}
	
	
	 
 	
	public static GT_GameModeController Instance {
		get {
			if (!_instance)
			{
				// check if a GT_GameModeController is already available in the scene graph
				GT_GameModeController[] instanceArray = FindObjectsOfType(typeof(GT_GameModeController)) as GT_GameModeController[];
				if (instanceArray.Length > 0 )
				{
					// set _instance to the found object
					_instance = instanceArray[0];
				}
				
			}
			// if it is not available, create it (there is no GT_GameModeController in the scene)
			if (_instance == null)
			{
				GameObject g = new GameObject();
				_instance = g.AddComponent<GT_GameModeController>() as GT_GameModeController;
				g.name = "__GameModeController";
			}
			return _instance;
		}	
	}
}
