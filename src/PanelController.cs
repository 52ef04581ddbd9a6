/*
 * Drives a menu UI built from named panels. A caller names a panel, it is looked up beneath
 * Settings.UIRoot and switched on or off, and an animation clip picked by index from the panel's
 * AnimIndex may be played. _currentPanel and _prevPanel record which panel is in front. Showing a
 * new current panel moves the old one to _prevPanel and starts a coroutine that plays its exit
 * clip, then deactivates it after _dismissTime. Instance finds a controller in the scene or
 * creates one, and Start keeps it across scene loads; the game-event overrides at the end mostly
 * defer to the base class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelController : MessengerEnabledBehavior {
	
	private UIPanel _currentPanel;
	private UIPanel _prevPanel;
	private static PanelController _instance;
	/// <summary>
	/// Seconds a dismiss coroutine waits between starting a panel's exit clip and deactivating it;
	/// if this is shorter than the clip, the panel disappears before the animation finishes.
	/// </summary>
	private float _dismissTime = 0.5f;
	
	// Establish our singleton pattern
	public static PanelController Instance
	{
		get
		{	//If _instance hasn't been set yet, we grab it from the scene!
			//This will only happen the first time this reference is used.
			if(!_instance)
			{
				// Only the first controller returned is kept; any others in the scene are left as
				// they are.
				PanelController[] controllers = (PanelController[])GameObject.FindObjectsOfType(typeof (PanelController));
				if (controllers.Length > 0) {
					_instance = controllers[0];
				}
			}
			
			// Make seaure we have an instance for our singleton
			if(_instance == null)
			{
				// When the scene has no controller, one is created on a new GameObject, so
				// Instance never returns null.
				GameObject newGO = new GameObject();
				_instance = newGO.AddComponent<PanelController>();
				newGO.name = "__MenuControllers";
			}
			
			return _instance;
		}
	}
	
	public UIPanel CurrentPanel
	{
		get { return _currentPanel; }
		set { _currentPanel = value; }
	}
	public UIPanel PrevPanel
	{
		get { return _prevPanel; }
		set { _prevPanel = value; }
	}
	
		
	// Use this for initialization
	void Start () {
		GT_Helpers.AttachToRootController(this.gameObject);
		
		// protect between scene loads
		UnityEngine.Object.DontDestroyOnLoad(this);
		
		IntializePanels();
		
	}
	
	public void IntializePanels()
	{
	}
	
	/// <summary>
	/// Backwards counterpart of DismissPanel: plays clip index 3, waits _dismissTime, then
	/// deactivates the panel unless it became the current panel during the wait, so a panel shown
	/// again meanwhile stays visible.
	/// </summary>
	IEnumerator DismissPanelBackwards(UIPanel panelToDismiss) {
		
		if(panelToDismiss != null) {
			PlayClipNameFromIndex(panelToDismiss, 3);
		}
		
		yield return new WaitForSeconds(_dismissTime);
		
		if(panelToDismiss != null && panelToDismiss != _currentPanel) {
			panelToDismiss.gameObject.SetActive(false);
		}
	}
	
	IEnumerator DismissPanel(UIPanel panelToDismiss) {
		
		if(panelToDismiss != null) {
			PlayClipNameFromIndex(panelToDismiss, 1);
			
		}
		
		// Captured before the wait. A panel that was current when the dismissal began is
		// deactivated even if it is current again afterward, while a non-current panel that gets
		// made current during the wait is spared.
		bool wasCurrent = panelToDismiss == _currentPanel;
		
		yield return new WaitForSeconds(_dismissTime);
		
		if(panelToDismiss != null && (wasCurrent || panelToDismiss != _currentPanel)) {
			panelToDismiss.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// StartCoroutine runs DismissPanel up to its first yield at once, so wasCurrent is computed as
	/// true before _currentPanel is cleared below, and the panel is deactivated after the wait.
	/// </summary>
	void DismissCurrentPanel() {
		
		if(_currentPanel != null) {
			StartCoroutine(DismissPanel(_currentPanel));
		}
		
		_currentPanel = null;
	}
	
	public void DismissPanelBackwards (string panelNameToDismiss) {
}
	
public void DismissPanel (string panelNameToDismiss) {
	DismissPanel(panelNameToDismiss, false);
}
	
/// <summary>
/// Dismisses a panel by name; a missing object or one without a UIPanel is skipped without a
/// message. With ClearCurrent, _currentPanel is cleared whether or not the panel was found. The
/// single-argument overload passes false, which leaves the current reference pointing at the panel
/// being dismissed.
/// </summary>
public void DismissPanel (string panelNameToDismiss, bool ClearCurrent) {
		
		GameObject panelToDismiss = GT_Helpers.FindInactiveObject(Settings.UIRoot, panelNameToDismiss);
		if(panelToDismiss != null) {
			UIPanel panel = panelToDismiss.GetComponent<UIPanel>();
			if(panel != null) {
				StartCoroutine(DismissPanel(panel));
			}
		}

		if(ClearCurrent) {
			_currentPanel = null;
		}

	}
	public void DismissPanelNoAnimation (string panelNameToDismiss) {
		
		GameObject panelToDismiss = GT_Helpers.FindInactiveObject(Settings.UIRoot, panelNameToDismiss);
		UIPanel panel = panelToDismiss.GetComponent<UIPanel>();
		if(panel != null){
				panel.gameObject.SetActive(false);
			}

	}

	public void ShowPanel (string panelName) {
		ShowPanel(panelName, true);
	}
	
	/// <summary>
	/// The object is activated before its UIPanel is read, so an object without one is still
	/// switched on and null is returned. With makeCurrentPanel, the old current panel moves to
	/// _prevPanel and gets an exit coroutine unless it is the same panel. Clip index 0 then plays
	/// on the shown panel in both branches. Example: showing B while A is current leaves _prevPanel
	/// A and _currentPanel B, and A is deactivated 0.5 s later.
	/// </summary>
	public UIPanel ShowPanel (string panelName, bool makeCurrentPanel) {
		GameObject panelToShow = GT_Helpers.FindInactiveObject(Settings.UIRoot, panelName);

		if(panelToShow == null) {
			Debug.LogError("Hey, we are missing Panel: " + panelName); 
			return null;
		}
		
		panelToShow.SetActive(true);
		UIPanel panel = panelToShow.GetComponent<UIPanel>();
		if (panel != null) {
			if(makeCurrentPanel) {
				_prevPanel = _currentPanel;
				_currentPanel = panel;
				
				// dismiss the existing curren panel
				if(_prevPanel != null && !_prevPanel.Equals(_currentPanel)) {
					StartCoroutine(DismissPanel(_prevPanel));
				}
				
				PlayClipNameFromIndex(_currentPanel, 0);
			} else {
				PlayClipNameFromIndex(panel, 0);
			}
		}
		return panel;
	}
	
	public UIPanel ShowPanelNoAnimation(string panelName, bool overRidePos, Vector3 pos) {
		return ShowPanelNoAnimation(panelName, overRidePos, pos, true);
	}
	
	/// <summary>
	/// Same current and previous bookkeeping as ShowPanel, but no clip plays on the shown panel;
	/// the previous panel still plays its exit clip through DismissPanel. With overRidePos, the
	/// panel is placed at pos in its parent's space.
	/// </summary>
	public UIPanel ShowPanelNoAnimation(string panelName, bool overRidePos, Vector3 pos, bool makeCurrentPanel) {
		
		UIPanel panel = GT_Helpers.FindInactiveObject(Settings.UIRoot, panelName).GetComponent<UIPanel>();
				
		panel.gameObject.SetActive(true);
		
		if(overRidePos) {
			panel.transform.localPosition = pos;
		}
		if(makeCurrentPanel) {
			_prevPanel = _currentPanel;
			_currentPanel = panel;
			
			// dismiss the existing curren panel
			if(_prevPanel != null && !_prevPanel.Equals(_currentPanel)) {
				StartCoroutine(DismissPanel(_prevPanel));
			}
		}
		return panel;
	}
	
	public void ShowPanelBackwards(string panelName) {
		ShowPanelBackwards(panelName, true);
	}
	
	/// <summary>
	/// Makes the named panel current, plays clip index 2 on it, and dismisses the previous panel
	/// with the backwards sequence (clip index 3).
	/// </summary>
	public void ShowPanelBackwards(string panelName, bool makeCurrent) {
		
		UIPanel panel = GT_Helpers.FindInactiveObject(Settings.UIRoot, panelName).GetComponent<UIPanel>();

		panel.gameObject.SetActive(true);
		
		if(panel != null) {
			_prevPanel = _currentPanel;
			_currentPanel = panel;
			
			PlayClipNameFromIndex(_currentPanel, 2);
			
			if(_prevPanel != null && !_prevPanel.Equals(_currentPanel)) {
				StartCoroutine(DismissPanelBackwards(_prevPanel));
			}
		}
	
	}
	
	/// <summary>
	/// Deactivates every direct child of the object at Settings.UIRoot + "/UICamera/Anchor";
	/// returns without change if that path does not resolve.
	/// </summary>
	public void AllPanelsOff() {
		GameObject AnchorObject = GameObject.Find(Settings.UIRoot + "/UICamera/Anchor");
		
		//For Each Child
		if(AnchorObject == null) {
			return;
		}
		for(int i=0; i < AnchorObject.transform.childCount; i++) {
			AnchorObject.transform.GetChild(i).gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Turns all Anchor children off first, so among them only the listed panel ends up active;
	/// ShowGameIntroStart and ShowGamePlayStart follow the same pattern.
	/// </summary>
	public void ShowMainMenuPanels() {
		AllPanelsOff();
		string[] panelsToToggle = new string[]{"Panel-MainMenu"};
		TogglePanels(panelsToToggle, true);
	}
	
	public void ShowGameIntroStart() {
		AllPanelsOff();
		string[] panelsToToggle = new string[]{"Panel-PauseButton"};
		TogglePanels(panelsToToggle, true);
	}
	
	public void ShowGamePlayStart() {
		AllPanelsOff();
		string[] panelsToToggle = new string[]{"Panel-PauseButton"};
		TogglePanels(panelsToToggle, true);
	}
	
	/// <summary>
	/// Plays clip index 0 in reverse, running the show animation backwards; the panel object itself
	/// stays active.
	/// </summary>
	public void DismissBenchPanel() {
		GameObject panelObject = GT_Helpers.FindInactiveObject(Settings.UIRoot, "Panel-BenchPlayerScroller");
		PlayClipNameFromIndex(panelObject.GetComponent<UIPanel>(), 0, true);
	}
	
	/// <summary>
	/// Same reverse clip as the bench panel, but the panel is also deactivated 0.6 s later through
	/// DelayDisablePanel.
	/// </summary>
	public void DismissCustomizePanel() {
		GameObject panelObject = GT_Helpers.FindInactiveObject(Settings.UIRoot, "Panel-Customize");
		PlayClipNameFromIndex(panelObject.GetComponent<UIPanel>(), 0, true);
		StartCoroutine(DelayDisablePanel(panelObject));
	}

	public void DismissCareerStatsPanel() {
		GameObject panelObject = GT_Helpers.FindInactiveObject(Settings.UIRoot, "Panel-CareerStats");
		PlayClipNameFromIndex(panelObject.GetComponent<UIPanel>(), 0, true);
		StartCoroutine(DelayDisablePanel(panelObject));
	}
	
	/// <summary>
	/// Uses a fixed 0.6 s delay, independent of _dismissTime.
	/// </summary>
	IEnumerator DelayDisablePanel(GameObject panelObject) {
		
		yield return new WaitForSeconds(0.6f);
		panelObject.SetActive(false);
	}
	
	/// <summary>
	/// Activates the panel, then plays clip index 1 reversed and the transition sound;
	/// _currentPanel and _prevPanel are not touched.
	/// </summary>
	public void ShowActivePlayerPanelBackwards() {
		GameObject panelToShow = GT_Helpers.FindInactiveObject(Settings.UIRoot, "Panel-ActivePlayerScroller");
		
		panelToShow.SetActive(true);
		PlayClipNameFromIndex(panelToShow.GetComponent<UIPanel>(), 1, true);
		AudioController.Play("UIScreenTransition");
	}
	
	public void ShowActivePlayerPanelSideways() {
		GameObject panelToShow = GT_Helpers.FindInactiveObject(Settings.UIRoot, "Panel-ActivePlayerScroller");
		panelToShow.SetActive(true);		
		PlayClipNameFromIndex(panelToShow.GetComponent<UIPanel>(), 2);
		AudioController.Play("UIScreenTransition");
		
	}
	
	public void TogglePanels(string[] panelsToToggle, bool visibility) {
		//All children of the Cameras are going to have their state modified
		GameObject CameraObject = GameObject.Find(Settings.UIRoot + "/UICamera/Anchor");
		
		TogglePanels(CameraObject, panelsToToggle, visibility);
	}
	
	/// <summary>
	/// Each name is looked up as a direct child of root and switched on; a name that is not found
	/// logs a warning and the loop continues with the next.
	/// </summary>
	public void TogglePanels(GameObject root, string[] panelsToToggle, bool visibility) {
		
		Transform target = null;
		
		//For Each Child
		foreach(string panel in panelsToToggle) {
			//Find The Panel By Name
			
			target = root.transform.FindChild(panel);
			
			//Ignore Empty Return
			if(target != null) {
				target.gameObject.SetActive(true);
			}
			else {
				Debug.LogWarning("Couldn't find: " + panel);
			}
		}
	}
	public void DisplayTurboPanel (bool visible){
		GameObject turboPanel = GT_Helpers.FindInactiveObject(Settings.UIRoot, "Panel-TurboMeter");
		if(turboPanel != null){
			turboPanel.SetActive(visible);	
		}
	}
	/// <summary>
	/// Applies the same visibility to the turbo meter and the HUD, both looked up under the object
	/// named "UI Root".
	/// </summary>
	public void SetHUDVisible(bool visibility){
		string[] panels = new string[]{
			"Panel-TurboMeter","Panel-HUD"
		};
		
		GameObject root = null;
		
		 foreach(string panel in panels ) {
			
			root = GT_Helpers.FindInactiveObject("UI Root", panel);
			root.SetActive(visibility);
			
		}
	}
	
	public void SetMenuBarVisible(bool visibility){
	}
	
	public void ShowConfirmDialogue(GameObject confirmRecipient, string headerText, string messageText) {
		ShowConfirmDialogue(confirmRecipient, headerText, messageText, string.Empty, string.Empty);
	}
	
	public void ShowConfirmDialogue(GameObject confirmRecipient, string headerText, string messageText, string cancelButtonText, string confirmButtonText) {
	}
	
	/// <summary>
	/// Shows the pause panel at its parent's origin without making it current, so the front panel
	/// and its animation stay as they are.
	/// </summary>
	public void ShowPauseDialogue(GameObject messageRecipient) {
		ShowPanelNoAnimation("Panel-Pause", true, Vector3.zero, false);
	}
	
	public void ShowOKDialogue(GameObject confirmRecipient, string headerText, string messageText) {
	}
	
	/// <summary>
	/// Also placed at the origin without becoming current; the lookup that follows sets active a
	/// panel that is already active.
	/// </summary>
	public void ShowCashPanel() {
		ShowPanelNoAnimation("Panel-Cash", true, Vector3.zero, false);
		GameObject panelObject = GT_Helpers.FindInactiveObject(Settings.UIRoot, "Panel-Cash");
		panelObject.SetActive(true);

	}
	
	/// <summary>
	/// The panel is activated through ShowPanelNoAnimation before its controller is configured, and
	/// a fixed 0 is passed in the argument slot after functionName.
	/// </summary>
	public void ShowCharacterPanel(UIMenuController_Characters2.DialogueType dialogueType, string headerText, string bodyText, 
		string buttonTextL, string buttonTextR, string functionName, GameObject functionTarget) {
		
		GameObject panelObject = GT_Helpers.FindInactiveObject("UI Root", "Panel-Characters");
		ShowPanelNoAnimation("Panel-Characters", true, Vector3.zero, false);
		UIMenuController_Characters2 controller = panelObject.GetComponent<UIMenuController_Characters2>();
		
		controller.SetCharacterDialogue(dialogueType, headerText, bodyText,  buttonTextL,  
			buttonTextR, functionName, 0,  functionTarget);
	}
	
	/// <summary>
	/// The label text is set before the panel is shown, then the panel becomes current with clip
	/// index 0.
	/// </summary>
	public void ShowTutorialInstructionsPanel(UITutorialInstructions.DialogueType dType, string instructions) {
		GameObject tInstructionsPanel = GT_Helpers.FindInactiveObject(Settings.UIRoot, "Panel-TutorialInstructions");
		
		tInstructionsPanel.GetComponent<UITutorialInstructions>().instructionsLabel.text = instructions;
		ShowPanel("Panel-TutorialInstructions", true);
		
	}
	
	private void PlayClipNameFromIndex(UIPanel panel, int index) {
		PlayClipNameFromIndex(panel, index, false);
	}
	
	/// <summary>
	/// Panels without an AnimIndex get no clip. Otherwise the clip named by ClipByIndex plays,
	/// stopping every other clip on the Animation, from time 0 at speed 1. With reverse, it is
	/// moved to its end and set to speed -1, so it runs back to the start.
	/// </summary>
	private void PlayClipNameFromIndex(UIPanel panel, int index, bool reverse) {
		AnimIndex IndexHolder = panel.GetComponent<AnimIndex>();
		
		if(IndexHolder == null) {
			return;
		}
		
		string ClipName = IndexHolder.ClipByIndex(index);
		
		if(IndexHolder !=null) {
			panel.GetComponent<Animation>().Play(ClipName, PlayMode.StopAll);
			panel.GetComponent<Animation>()[ClipName].time = 0.0f;
			panel.GetComponent<Animation>()[ClipName].speed = 1.0f;
			if(reverse) {
				panel.GetComponent<Animation>()[ClipName].time = panel.GetComponent<Animation>()[ClipName].length;
				panel.GetComponent<Animation>()[ClipName].speed = -1.0f;
			}
		}
	}
	
	
	/// <summary>
	/// Shows a panel and plays clip index 0 without touching _currentPanel or _prevPanel, so the
	/// front panel stays as it is.
	/// </summary>
	public void ShowSubPanel(string panelName) {
		UIPanel panel = GT_Helpers.FindInactiveObject(Settings.UIRoot, panelName).GetComponent<UIPanel>();
		
		
		panel.gameObject.SetActive(true);
		if(panel != null) {
			PlayClipNameFromIndex(panel, 0);

		}
	}
	
	/// <summary>
	/// The blocker is shown without becoming current and hidden with no exit clip, so blocking
	/// input never changes which panel is in front.
	/// </summary>
	public void DisableAllInteractivity(bool isDisabled) {
		if (isDisabled) {
			ShowPanelNoAnimation("Panel-InteractivityBlocker", true, Vector3.zero, false);
		} else {
			DismissPanelNoAnimation("Panel-InteractivityBlocker");
		}
	}
	
	public void ToggleGameSummary() {
		UIPanel summaryPanel = GT_Helpers.FindInactiveObject(Settings.UIRoot, "Panel-GameSummary").GetComponent<UIPanel>();
		if (summaryPanel.gameObject.activeSelf) {
			summaryPanel.gameObject.SetActive(false);
		}
		else {
			// When shown, the summary panel is first placed at z -200 in its parent's space; the
			// balance panel below toggles without moving.
			summaryPanel.transform.localPosition = new Vector3(0,0,-200);
			summaryPanel.gameObject.SetActive(true);
		}
	}
	
	public void ToggleBalancePanel() {
		UIPanel balancePanel = GT_Helpers.FindInactiveObject(Settings.UIRoot, "Panel-Balance").GetComponent<UIPanel>();
		if (balancePanel.gameObject.activeSelf) { 
			balancePanel.gameObject.SetActive(false);
		}
		else {
			balancePanel.gameObject.SetActive(true);
		}
		
	}
	
	public virtual void IntroTeamPanel(bool visible, bool isOffense) {		
		Debug.LogError("Need to put in the intro graphic again");
	}
	
	/// <summary>
	/// Builds a team from teamID, converts its uniform value to a Color, and tints both the VColor
	/// and HColor sprites with it while keeping each sprite's own alpha. If either child is
	/// missing, neither sprite is changed.
	/// </summary>
	public virtual void SetIntroColors(GameObject introPanel, int teamID) {
		//Get Teams
		GT_Team team = new GT_Team(teamID);
		
		//Get uniform Colors
		int uniformValue = team.UniformColor;
		Color uniformColor = GT_Colors.GTGetUniformColor((GT_Colors.UniformColors)uniformValue);
		
		Transform offenseIcon = introPanel.transform.FindChild("VColor");
		Transform defenseIcon = introPanel.transform.FindChild("HColor");
		
		if(offenseIcon == null || defenseIcon == null) {
			return;
		}
		
		//Save Alpha Levels
		Color oldOffense = offenseIcon.GetComponent<UISprite>().color;
		Color oldDefense = defenseIcon.GetComponent<UISprite>().color;
		
		offenseIcon.GetComponent<UISprite>().color = new Color(uniformColor.r, uniformColor.g, uniformColor.b, oldOffense.a);
		defenseIcon.GetComponent<UISprite>().color = new Color(uniformColor.r, uniformColor.g, uniformColor.b, oldDefense.a);
		
		return;
	}
	
	/// <summary>
	/// Game-event hooks from the base class: the selection, play start, catch, play end and kickoff
	/// hooks yield the base implementation, while PreSnapStart and Snapped only wait one frame.
	/// </summary>
	protected override System.Collections.IEnumerator PlaySelection() {
		yield return base.PlaySelection();
	}

	protected override System.Collections.IEnumerator PreSnapStart() {
		
		yield return null;
	}

	protected override System.Collections.IEnumerator Snapped(Football football) {
		yield return null;
	}

	protected override System.Collections.IEnumerator PlayStart() {
		yield return base.PlayStart();
	}

	protected override System.Collections.IEnumerator Catch(FP_Controller_Base ballCarrier) {
		yield return base.Catch(ballCarrier);
	}

	protected override System.Collections.IEnumerator PlayEnd() {
		yield return base.PlayEnd();
	}
	
	protected override System.Collections.IEnumerator KickOffStarted() {
		yield return base.KickOffStarted();
	}
	
}
