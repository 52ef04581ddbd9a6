/*
 * A MonoBehaviour singleton whose public methods serve as targets for menu and demo UI buttons.
 * They drive scene and gameplay state, load scenes, adjust boost levels, catch height, energy and
 * uniform indices, and update matching on-screen labels. The Instance getter reuses a controller
 * found in the scene or creates one on a new GameObject. OnEnable destroys any extra copy. Event
 * subscriptions follow the component's enabled state. The SelectPlayer override records which
 * player is active once the base selection has finished.
 */
using System.Collections;

using UnityEngine;

public class MenuScriptsController : MessengerEnabledBehavior 
{
	/// <summary>
	/// Cached singleton, filled lazily by the Instance getter rather than by Awake.
	/// </summary>
	private static MenuScriptsController _instance;

    private int	activePlayerID;

	public static MenuScriptsController Instance 
	{
		get 
		{
			// The implicit Unity bool check also treats a destroyed component as missing, so a
			// stale reference triggers a fresh scene search.
			if( !_instance) 
			{
				MenuScriptsController[] controllers = FindObjectsOfType( typeof(MenuScriptsController)) as MenuScriptsController[];

				if( controllers.Length > 0) 
				{
					// With several controllers present, the first element FindObjectsOfType
					// returns wins.
					_instance = controllers[0];
				} 
			}
			
			if( _instance == null) 
			{	
				// Only reached when the scene holds no controller at all.
				GameObject go = new GameObject();
			
				_instance = go.AddComponent<MenuScriptsController>();
				
				// RefillEnergy looks this name up with GameObject.Find, so renaming it breaks that
				// lookup.
				go.name = "__MenuControllers";
			}
			
			return _instance;
		}
	}

    /// <summary>
    /// Written by the setter and by SelectPlayer once the base coroutine finishes.
    /// </summary>
    public int ActivePlayerID
    {
        get
        {
            return activePlayerID;
        }

        set
        {
            activePlayerID = value;
        }
    }
	
	void Awake()
    {
	    // Awake runs before OnEnable, so the object is attached before the duplicate check below.
	    GT_Helpers.AttachToRootController( gameObject);
    }

	void OnEnable()
	{
		MenuScriptsController[] controllers = FindObjectsOfType( typeof(MenuScriptsController)) as MenuScriptsController[];

		// More than one controller means this object is scheduled for destruction. Subscriptions
		// are still enabled here and are removed again by OnDisable when it goes.
		if( controllers.Length > 1) 
		{
			DestroyObject( gameObject);
		}

		EnableEventSubscriptions();
	}
    
    void OnDisable()
    {
        DisableEventSubscriptions();
    }

	// Use this for initialization
	void Start () 
	{
	}

    protected override IEnumerator    SelectPlayer( int playerID, int upgradeType)
    {
        // Waits for the base coroutine to finish, so ActivePlayerID changes only after the base
        // selection completes.
        yield return base.SelectPlayer( playerID, upgradeType);

        activePlayerID = playerID;
    }
	
	// Update is called once per frame
	void Update () 
	{
		// Debug keys: R reports a snap with a null payload, and Q ends the play and selects a
		// pass, as ResetPlay does.
		if( Input.GetKeyUp("r")) 
		{
			Messenger.ReportBallEvent( Messenger.BallEvents.Snapped, null);
		}
	
		if( Input.GetKeyUp("q")) 
		{
			Messenger.ReportGameplayEvent( Messenger.GameplayEvents.PlayEnd);
			GameplayController_Base.Instance.PassSelected();
		}
	}
	
	void ResetPlay() 
	{
		Messenger.ReportGameplayEvent( Messenger.GameplayEvents.PlayEnd);
		GameplayController_Base.Instance.PassSelected();
	}
	
	public void StartGamePlayDemo() 
	{
		Application.LoadLevel("MV_Gameplay_Demo3");
		// Removes the "__Controllers" object by name once the scene load has been requested.
		Destroy( GameObject.Find("__Controllers"));
	}

	public void NextSceneState() 
	{
		// At GameEnd a press restarts the game and stops there.
		if( SceneScript_Base.Instance.CurrentState == SceneScript_Base.SceneStates.GameEnd) 
		{
			SceneScript_Base.Instance.RestartGame();
			
			return;
		}
		
		// Outside GameRunning the scene state advances. During GameRunning only the gameplay state
		// advances, and only while no play is running, so a press mid-play does nothing.
		if( SceneScript_Base.Instance.CurrentState != SceneScript_Base.SceneStates.GameRunning) 
		{
			SceneScript_Base.Instance.AdvanceToNextState();
		} 
		else if ( GameplayController_Base.Instance.CurrentState != GameplayController_Base.GameplayStates.PlayRunning)
		{
			GameplayController_Base.Instance.AdvanceToNextState();
		}
	}
	
	public void RestartGame() 
	{
		SceneScript_Base.Instance.RestartGame();
	}
	
	public void BallSnapped() 
	{
		print("Button Pressed and Nothing");
	}
	
	public void StartGameplay() 
	{
		SceneScript_Base.Instance.CurrentState = SceneScript_Base.SceneStates.GameRunning;
	}
	
	public void StartInstructions() 
	{
		SceneScript_Base.Instance.CurrentState = SceneScript_Base.SceneStates.Instructions;
	}
	
	void PassSelected() 
	{
		GameplayController_Base.Instance.PassSelected();
	}
	
	public void TouchPassToggle() 
	{
		// Flips the flag, so each call inverts the current touch-pass setting.
		if( InputController.Instance.touchPassEnabled) 
		{
			InputController.Instance.touchPassEnabled = false;
		} 
		else 
		{
			InputController.Instance.touchPassEnabled = true;
		}
	}
	
	public void IncreaseOffense() 
	{
		// The label shows whatever OverrideOffense returns after applying +1, not a locally
		// computed level.
		GameObject.Find("OffenseLevel").GetComponent<UILabel>().text = BoostController.Instance.OverrideOffense(1).ToString();
	}
	
	public void IncreaseDefense() 
	{
		GameObject.Find("DefenseLevel").GetComponent<UILabel>().text = BoostController.Instance.OverrideDefense(1).ToString();
	}
	
	public void DecreaseOffense() 
	{
		GameObject.Find("OffenseLevel").GetComponent<UILabel>().text = BoostController.Instance.OverrideOffense(-1).ToString();
	}
	
	public void DecreaseDefense() 
	{
		GameObject.Find("DefenseLevel").GetComponent<UILabel>().text = BoostController.Instance.OverrideDefense(-1).ToString();
	}
	
	public void IncreaseHeight() 
	{
		// Each press moves CatchHeight by 0.1. The "__Input" object is looked up again to refresh
		// the label text.
		GameObject.Find("__Input").GetComponent<InputController>().CatchHeight += 0.1f;
		GameObject.Find("HeightLabel").GetComponent<UILabel>().text = GameObject.Find("__Input").GetComponent<InputController>().CatchHeight.ToString();
	}
	
	public void DecreaseHeight()  
	{
		GameObject.Find("__Input").GetComponent<InputController>().CatchHeight -= 0.1f;
		GameObject.Find("HeightLabel").GetComponent<UILabel>().text = GameObject.Find("__Input").GetComponent<InputController>().CatchHeight.ToString();
	}
	
	public void PlaySelectCheckbox() 
	{
	}

	public void ExitScene() 
	{
		Application.LoadLevel("GT_MainMenu");
		Destroy( GameObject.Find("__Controllers"));
	}
	
	public void BoostEnabled() 
	{
		BoostController.Instance.BoostActivated();
	}
	
	public void LaunchTournament() 
	{		
		StartCoroutine( LaunchTournament_CR());
	}
	
	public IEnumerator LaunchTournament_CR()
	{
		yield return null;
	}
	
	public void NewCareer() 
	{
		Career.Instance.CreateNewCareer();
	}
	
	public void GameModesMenu() 
	{
	}
	
	public void BackToMainMenu()
	{
	}
	
	public void BackToPlayerPS()
	{
	}
	
	public void BackToTeamManagerPS() 
	{
	}
	
	public void BackToPlayerTR()
	{
	}
	
	public void BackToTeamManager()
	{
	}
	
	public void PlayInvestorDemo()
	{
	}
	
	IEnumerator PlayIvestmentDemoDelay()
	{
		yield return new WaitForSeconds(1f);
		Application.LoadLevel("GT_Demo_v12");
	}
	
	public void GoPlay()
	{
	}
	
	public void GoToProStore()
	{}
	
	public void GoToTraining()
	{
	}
	
	public void GoToPlayer()
	{}
	
	public void GoToFreeAgency()
	{
		PanelController2.Instance.FetchPanelByName("TeamManager").HideAndShowBottom("FreeAgency");
	}
	
	public void MainMenu()
	{}
	
	public void LaunchTournamentOLD()
	{
	}
	
	public void RefillEnergy() 
	{
        // Expects an EnergyController on the "__MenuControllers" object.
        GameObject.Find("__MenuControllers").GetComponent< EnergyController>().CheckAndRefill();
	}
	
	public void DecreaseEnergy()
	{
		EnergyController.Instance.IncrementDrain();
	}

	public void TestGameCenterAchievement()
	{}
	
	public void DefenseUniformChangeUp() 
	{	
		// Cycles through 1 to 21: from 21, up gives 1.
		int thenumberagain = DefUniform;
		thenumberagain += 1;
		if(thenumberagain > 21)
		{
			thenumberagain = 1;
		}
		
		DefUniform = thenumberagain;
		
		Team_Defense.Instance.ChangeUniforms(thenumberagain);
	}
	
	public void DefeneseUniformChangeDown() 
	{	
		// From 1, down gives 21; other values just step by one.
		int thenumberagain = DefUniform;
		thenumberagain -= 1;
		if(thenumberagain < 1)
		{
			thenumberagain = 21;
		}
		
		DefUniform = thenumberagain;
		
		Team_Defense.Instance.ChangeUniforms(thenumberagain);
	}
	
	public void OffenseUniformChangeUp() 
	{	
        int     thenumberagain = OffUniform;
		thenumberagain += 1;
		if(thenumberagain > 21)
		{
			thenumberagain = 1;
		}
		
		OffUniform = thenumberagain;
		
		// Offense takes a name rather than a number, e.g. index 4 becomes "PlayerUniform4".
		Team_Offense.Instance.ChangeUniforms("PlayerUniform" + thenumberagain.ToString());
	}
	
	public void OffenseUniformChangeDown() 
	{	
		int thenumberagain = OffUniform;
		thenumberagain -= 1;
		if(thenumberagain < 1)
		{
			thenumberagain = 21;
		}
		
		OffUniform = thenumberagain;
		
		Team_Offense.Instance.ChangeUniforms("PlayerUniform" + thenumberagain.ToString());
	}

	/// <summary>
	/// Public, so the inspector can override these starting indices of 3 and 1.
	/// </summary>
	public int DefUniform = 3;
	public int OffUniform = 1;
	
	public void ToggleTurboUpgradeDrawer() 
	{}
	
	public void ShowRandomCoach() 
	{
		EventController.Instance.RandomCoachPostGame(true);
	}
	
	public void RandomQB() 
	{
		PlayerFileManagement.RandomQB(2, 5, 5);
	}
		
	public void RandomReceiver() 
	{
		int id = PlayerFileManagement.RandomReceiver(2, 5, 5);
	}

    public void SetEnergy( float energy, int charges)
    {
        // Uses whichever UI_Energy2 is found in the scene. When none exists the call changes
        // nothing.
        UI_Energy2  energyUI = Object.FindObjectOfType( typeof( UI_Energy2)) as UI_Energy2;

        if(energyUI != null)
        {
            print( "Setting Energy");
            energyUI.Energy     = energy;
            energyUI.Charges    = charges;
        }
    }
}
