/*
 * Finds menu panels under the UI root by name and shows or hides them through their Panel_Base
 * component, with or without animation or an entry direction. Every name-based call goes through
 * FetchPanelByName, which adds the "Panel-" prefix and searches under UiRoot, so UiRoot has to be
 * set (OnEnable looks it up from Settings.UIRoot2) before any panel can be found. Wrapper methods
 * for the HUD, dialogues, notifications and on-screen text fetch a named panel, show it and then
 * configure it, either through a typed component or through SendMessage. Other classes reach it
 * through the lazily resolved Instance singleton.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelController2 : MessengerEnabledBehavior 
{
	// singleton
	public static PanelController2 _instance;
	/// <summary>
	/// The `!_instance` test uses Unity's object truth check, so a destroyed instance also counts
	/// as missing. The first PanelController2 that FindObjectsOfType returns is reused. If none
	/// exists, one is created on a new "__MenuControllers" object, and Unity runs its Awake and
	/// OnEnable during AddComponent, so UiRoot is already looked up when the getter returns.
	/// </summary>
	public static PanelController2 Instance
	{
		get 
		{
			if(!_instance)
			{
				PanelController2 [] PCInstances = FindObjectsOfType(typeof(PanelController2)) as PanelController2[];
				if(PCInstances.Length > 0)
				{
					_instance = PCInstances[0];
				}
			}
			
			if (_instance == null)
			{
				// create one if needed from script.
				GameObject scriptGO = new GameObject();
				_instance = scriptGO.AddComponent<PanelController2>();
				scriptGO.name = "__MenuControllers";
			}
			
			return _instance;
		}
	} // instance getter

	// menu root
	private GameObject _uiRoot;
	/// <summary>
	/// Root transform that FetchPanelByName and ShowTestUButton search under. It stays null until
	/// OnEnable finds Settings.UIRoot2 or a caller assigns it.
	/// </summary>
	public GameObject UiRoot 
	{
		get { return _uiRoot; }
		set { _uiRoot = value; }
	}

	// current panel track
	GameObject _currentPanel;
	public GameObject CurrentPanel 
	{
		get { return _currentPanel; }
		set {_currentPanel = value; }
	}

	GameObject _prevPanel;
	public GameObject PrevPanel
	{
		get { return _prevPanel; }
		set { _prevPanel = value; }
	}

	/// <summary>
	/// When set, OnEnable activates the "TestPanelButton" object under UiRoot.
	/// </summary>
	public bool showTestButton = false;

	/// <summary>
	/// Only in the editor, every child of the UI root is deactivated when this starts, so panels
	/// left active in the scene don't appear at launch.
	/// </summary>
	void Awake() 
	{
		if(Application.isEditor)
		{
			ToggleAllPanels(false);
		}
	}

	public override void OnEnable() 
	{
		// An assigned root is kept. GameObject.Find only returns active objects, so an inactive
		// root leaves this null.
		if(_uiRoot == null)
		{
			_uiRoot = GameObject.Find(Settings.UIRoot2);
		}		
		
		// show test panel button
		if(showTestButton)
		{
			ShowTestUButton(true);
		}

	} // on enable

	#region PanelControls

	public void ShowPanel(string panelName)
	{
		ShowPanel(panelName, true);
	}

	/// <summary>
	/// The animated path goes through the private overload, which logs an error for a missing
	/// panel. The non-animated path skips a missing panel silently, snaps the panel's anchored
	/// position to zero and activates it at once.
	/// </summary>
	public void ShowPanel(string panelName, bool animate)
    {	
        Panel_Base panelToShow = FetchPanelByName(panelName);

        if (animate)
        {
            ShowPanel(panelToShow);
        }
        else
        {
            if (panelToShow) { panelToShow.ShowPanel(false); }
        }
	}

	private void ShowPanel(Panel_Base panel)
	{
		if(panel == null)
		{
			Debug.LogError("Panel is Null");
			return;
		}

		panel.ShowPanel();
	}

	public void ShowPanelLeft(string panelName)
	{
		ShowPanelWithDirection(FetchPanelByName(panelName), "Left");
	}

	public void ShowPanelRight(string panelName)
	{
		ShowPanelWithDirection(FetchPanelByName(panelName), "Right");
	}

	public void ShowPanelTop(string panelName)
	{
		ShowPanelWithDirection(FetchPanelByName(panelName), "Top");
	}

	public void ShowPanelBottom(string panelName)
	{
		ShowPanelWithDirection(FetchPanelByName(panelName), "Bottom");
	}

	public void ShowPanelWithDirection(string panelName, string direction)
	{
		ShowPanelWithDirection(FetchPanelByName(panelName), direction);
	}

	/// <summary>
	/// The direction string is handed unchanged to Panel_Base.ShowPanel(direction), which passes it
	/// to UIRectAnimator.StartEntranceAnimation when the panel has one and otherwise just activates
	/// the panel.
	/// </summary>
	public void ShowPanelWithDirection(Panel_Base panel, string direction)
	{
		if(panel == null)
		{
			Debug.LogError("Panel is Null");
			return;
		}

		panel.ShowPanel(direction);
	}

	public void HideCurrentPanel()
	{
		HideCurrentPanel(false);
	}

	public void HideCurrentPanel(bool animate)
	{
	}

	public void HidePanel(string panelName)
	{
		HidePanel(panelName, true);
	}

	/// <summary>
	/// Mirrors ShowPanel(string, bool). Animated hides leave deactivation to the panel's animator
	/// if it has one. Non-animated hides deactivate the panel immediately.
	/// </summary>
	public void HidePanel(string panelName, bool animate)
    {	
        Panel_Base panelToHide = FetchPanelByName(panelName);

        if (animate)
        {
            HidePanel(panelToHide);
        }
        else
        {
            if (panelToHide) { panelToHide.HidePanel(false); }
        }
    }

	public void HidePanel(Panel_Base panel)
	{
		if(panel == null)
		{
			Debug.Log("Panel is Null");
			return;
		}

		panel.HidePanel();
	}

	public void HidePanelLeft(string panelName)
	{
		HidePanelWithDirection(FetchPanelByName(panelName), "Left");
	}

	public void HidePanelRight(string panelName)
	{
		HidePanelWithDirection(FetchPanelByName(panelName), "Right");
	}

	public void HidePanelTop(string panelName)
	{
		HidePanelWithDirection(FetchPanelByName(panelName), "Top");
	}

	public void HidePanelBottom(string panelName)
	{
		HidePanelWithDirection(FetchPanelByName(panelName), "Bottom");
	}

	public void HidePanelWithDirection(Panel_Base panel, string direction)
	{
		if(panel == null)
		{
			Debug.Log("Panel is Null");
			return;
		}

		panel.HidePanel(direction);
	}

	// used when swapping submenu panels
	public void TogglePanel(string panelName, bool isVisible, bool animate)
	{
		if(isVisible)
		{
			ShowPanel(panelName, animate);
		}
		else
		{
			HidePanel(panelName, animate);
		}
	}

	public void HideAllPanels(bool animate)
	{
		AllPanelsOff();
	}

	// turn all panels off
	public void AllPanelsOff()
	{
		ToggleAllPanels(false);
	}

	// makes all child panels visible/invisible
	public void ToggleAllPanels(bool isActive)
	{
		GameObject uiRoot = GameObject.Find(Settings.UIRoot2);
		if(uiRoot == null)
		{
			return;
		}

		for (int i = 0; i < uiRoot.transform.childCount; i++)
		{
			uiRoot.transform.GetChild(i).gameObject.SetActive(isActive);
		}

	} // toggle all panels

	#endregion

	#region ConvenienceChecks

	public void SetMenuBarVisible(bool isVisible)
	{
		TogglePanel("TopMenuBar", isVisible, false);
	}

	/// <summary>
	/// Names are searched under "UI2" exactly as given, without the "Panel-" prefix, and are set
	/// active or inactive directly, bypassing Panel_Base.
	/// </summary>
	public void SetPanelSetVisible(string[] panelList, bool visibility)
    {
        GameObject panel = null;

        foreach (string panelName in panelList)
        {
            panel = GT_Helpers.FindInactiveObject("UI2", panelName);
            panel.SetActive(visibility);
        }   

    }

	public void ShowConfirmDialogue(GameObject confirmRecipient, string headerText, string messageText)
	{
		// Empty button texts and a "none" highlight mode are passed on to PopulateDialogue.
		ShowConfirmDialogue(confirmRecipient, headerText, messageText, string.Empty, string.Empty, "none");
	}

	public void ShowConfirmDialogue(GameObject confirmRecipient, string headerText, string messageText, string cancelButtonText, string confirmButtonText, string highlightButtonMode)
	{
		// The panel is shown before PopulateDialogue runs, so its content is filled while it is
		// already active.
		Panel_Base confirmPanel = FetchPanelByName("Confirm");

		ShowPanel(confirmPanel);

		DialogueBox_Confirmation2 boxInstance = confirmPanel.GetComponent<DialogueBox_Confirmation2>();
		if(boxInstance == null)
		{
			Debug.LogError("Missing Component");
			return;
		}

		boxInstance.PopulateDialogue(confirmRecipient, headerText, messageText, cancelButtonText, confirmButtonText, highlightButtonMode);
	}
	#endregion

	#region HUDcontrols
	public void DisplayTurboPanel(bool isVisible)
	{
		TogglePanel("TurboMeter", isVisible, false);
	}

	/// <summary>
	/// For example, SetHUDVisible(true, true) toggles "HUD" and then "TurboMeter", both without
	/// animation.
	/// </summary>
	public void SetHUDVisible(bool isVisible, bool includeTurbo = false)
	{
		List<string> panelList = new List<string>() { "HUD" };
		if(includeTurbo)
		{
			panelList.Add("TurboMeter");
		}

		foreach(string currentPanel in panelList)
		{
			TogglePanel(currentPanel, isVisible, false);
		}
	}

	public void SetHUDInteractable(bool interactable)
	{
		GameObject hudPanel = FetchPanelGameObject("HUD");
		// The HUD panel must have a UIMenuController_HUD2 component.
		hudPanel.GetComponent<UIMenuController_HUD2>().SetHUDInteractivity(interactable);
	}

	#endregion

	public void ShowPauseDialogue(GameObject messageRecipient)
	{
		Panel_Base pausePanel = FetchPanelByName("Pause");
		// The object is activated directly before the animated ShowPanel. MessageRecipient is
		// assigned only after the panel is shown.
		pausePanel.gameObject.SetActive(true);

		pausePanel.ShowPanel();

		pausePanel.GetComponent<DialogueBox_Pause2>().MessageRecipient = messageRecipient;
	}

	// player and upgrade id's for passing along from game over to ProStore
	public void SetProStorePlayerAndUpgrade(int pID, int ugID = 1, bool show = true, bool animate = false)
	{
		GameObject ProStorePanel = FetchPanelGameObject("ProStore");
		UIMenuController_ProStore2 proSt = ProStorePanel.GetComponent<UIMenuController_ProStore2>();
		proSt.SetPlayerAndUpgrade(pID, ugID, false);
		if(show)
		{
			ShowPanel("ProStore", animate);
		}
	}

	/// <summary>
	/// Shows or hides the "Blocker" panel with the default animated transition.
	/// </summary>
	public void Blocker(bool isActive)
    {
		if (isActive)
        {
			ShowPanel("Blocker");
		}
        else
        {
			HidePanel("Blocker");
		}

	}

	public void ShowNotifications(string notificatonMessage)
	{
		Panel_Base notificationPanel = FetchPanelByName("Notifications");
		ShowPanel(notificationPanel);

		// SendMessage calls AddNotification on every component of the panel's GameObject that
		// defines it, after the panel has been shown.
		notificationPanel.gameObject.SendMessage("AddNotification", notificatonMessage);
	}

	public void ShowCollectBonusPanel(UIMenuController_CollectBonus.BonusTypes bonusType)
	{
		Panel_Base bonusPrizePanel = FetchPanelByName("BonusPrize");
		// The bonus type is set before the panel is shown, unlike the confirm dialogue, which is
		// filled after showing.
		bonusPrizePanel.GetComponent<UIMenuController_CollectBonus>().SetBonusType(bonusType);
		ShowPanel(bonusPrizePanel);
	}

	public void ShowGameSummaryPanel(UIMenuController_GameSummary2.ControllerModes mode, bool testMode = false)
	{
		Panel_Base gameSummaryPanel = FetchPanelByName("GameSummary");
		// Mode and test flag are written before ShowPanel, so they are already in place when the
		// panel becomes active.
		gameSummaryPanel.GetComponent<UIMenuController_GameSummary2>().currentControllerMode = mode;
		gameSummaryPanel.GetComponent<UIMenuController_GameSummary2>().testPanelMode = testMode;

		ShowPanel(gameSummaryPanel);
	}

	public void ShowTestUButton(bool isActive = true)
	{
		GameObject TestButtonA = GT_Helpers.FindInactiveObject(UiRoot, "TestPanelButton");
		TestButtonA.SetActive(isActive);
	}

	public void ShowGuidePanel(string guideAction)
	{
		Panel_Base guidePanel = FetchPanelByName("Guide");
		ShowPanel(guidePanel);
		
		guidePanel.gameObject.SendMessage("ShowGuideAction", guideAction);
	}

	public void HideGuidePanel()
	{
		Panel_Base guidePanel = FetchPanelByName("Guide");
		HidePanel(guidePanel);
	}
	/// <summary>
	/// Activates the "IntroGraphics" object directly, with no Panel_Base transition, and leaves it
	/// active even when the title is hidden. ShowTeamTitle receives isOffense, while HideTeamTitle
	/// takes no argument.
	/// </summary>
	public virtual void IntroTeamPanel(bool visible, bool isOffense)
	{
		GameObject teamPanel = FetchPanelGameObject("IntroGraphics");
		if(teamPanel == null)
		{
			return;
		}

		teamPanel.SetActive(true);

		if(visible)
		{
			teamPanel.SendMessage("ShowTeamTitle", isOffense);
		}
		else
		{
			teamPanel.SendMessage("HideTeamTitle");
		}
	} // intro team panel

	/// <summary>
	/// Each Show…Text method shows the shared "OnScreenText" panel with animation and then sends it
	/// a method name that selects the text to display.
	/// </summary>
	public void ShowTimeOutText()
	{
		Panel_Base onScreenTextPanel = ShowOnScreenTextPanel();
		onScreenTextPanel.SendMessage("ShowTimeOut");
	} // show time out text

	public void ShowTouchdownText()
	{
		Panel_Base onScreenTextPanel = ShowOnScreenTextPanel();
		onScreenTextPanel.SendMessage("ShowTouchdown");
	} // show touchdown text

	public void ShowSuddenDeathText()
	{
		Panel_Base onScreenTextPanel = ShowOnScreenTextPanel();
		onScreenTextPanel.SendMessage("ShowSuddenDeath");
	} // show sudden death text
	public void ShowFirstDownText()
    {
		Panel_Base onScreenTextPanel = ShowOnScreenTextPanel();
		onScreenTextPanel.SendMessage("ShowFirstDown");
	}

	public void ShowFailedConversionText()
    {
		Panel_Base onScreenTextPanel = ShowOnScreenTextPanel();
		onScreenTextPanel.SendMessage("ShowFailedConversion");
	}

	public void ShowInterceptionText()
    {
		Panel_Base onScreenTextPanel = ShowOnScreenTextPanel();
		onScreenTextPanel.SendMessage("ShowInterception");
	}

	public void ShowSafetyText()
    {
		Panel_Base onScreenTextPanel = ShowOnScreenTextPanel();
		onScreenTextPanel.SendMessage("ShowSafety");
	}

	public void ShowEndGameText()
    {
		Panel_Base onScreenTextPanel = ShowOnScreenTextPanel();
		onScreenTextPanel.SendMessage("ShowEndGame");
	}


	/// <summary>
	/// Logs and returns null when "OnScreenText" can't be found. The returned panel is null in that
	/// case.
	/// </summary>
	private Panel_Base ShowOnScreenTextPanel()
	{
		Panel_Base onScreenTextPanel = FetchPanelByName("OnScreenText");
		if(onScreenTextPanel != null)
		{
			onScreenTextPanel.ShowPanel();
		} 
		else
		{
			Debug.Log("Missing On Screen Text Panel");
		}

		return onScreenTextPanel;
	}

	// displays popup text at selected position
	public void OpenAndShowActionText(string message, Vector3 worldPos)
	{
		// The panel is shown without animation, snapped to the origin, only when it isn't already
		// active, so a visible panel is not re-shown. The text is then placed at worldPos by
		// UIMenuController_OnScreenText.
		Panel_Base actionTextPanel = FetchPanelByName("OnScreenText");
		if(actionTextPanel != null)
		{
			if(!actionTextPanel.gameObject.activeInHierarchy)
			{
				actionTextPanel.ShowPanel(false);
			}
			actionTextPanel.GetComponent<UIMenuController_OnScreenText>().ShowActionText(message, worldPos);
		}
	}

	#region ComponentFetchers

	/// <summary>
	/// For example, "Confirm" is looked up as "Panel-Confirm" under UiRoot. The method logs and
	/// returns null when either the object or its Panel_Base component is missing.
	/// </summary>
	public Panel_Base FetchPanelByName(string panelName)
	{
		string fullPanelName = "Panel-" + panelName;
		GameObject newPanel = GT_Helpers.FindInactiveObject(UiRoot, fullPanelName);
		if(newPanel == null)
		{
			Debug.Log ("Can't Find Panel: " + panelName);
			return null;
		}

		Panel_Base panelComponent = newPanel.GetComponent<Panel_Base>();
		if(panelComponent == null)
		{
			Debug.Log ("No Panel Component: " + panelName);
			return null;
		}

		return panelComponent;
    }

	public GameObject FetchPanelGameObject(string panelName)
    {
		// Returns null whenever FetchPanelByName does, so a missing object and a missing component
		// look the same here.
		Panel_Base panelFetched = FetchPanelByName(panelName);
		if (panelFetched != null) { return panelFetched.gameObject; }
		return null;
	}

	#endregion

	#region AnimationCallbacks
	
	public void DisableAllInteractivity(bool makeActive)
	{
		Debug.Log("Disable All Activity");
	}
	#endregion

} // panel control class
