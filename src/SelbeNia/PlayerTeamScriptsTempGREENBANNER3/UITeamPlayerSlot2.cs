/*
 * Drives one roster slot: it loads a player's model into the UI_PlayerRenderer on the same object,
 * framed at the torso, and fills the name, position and overall meter from that player's
 * attributes. It also shows a coloured status bar whose text depends on the slot's panel mode.
 * Loading waits one frame in a coroutine, and the loaded controller is kept in activePlayer so
 * setting the same ID again reuses it instead of loading a new copy. Start only sets the mode
 * field, so SetSlotMode must be called before the status bar or meter visibility changes. Button
 * handlers lead to the coach dialogue, free agency or the pro store, or notify ancestor objects
 * through SendMessageUpwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

public class UITeamPlayerSlot2 : MonoBehaviour {
	
	/// <summary>
	/// Chooses which of the *SlotMode methods UpdateSlotMode runs.
	/// </summary>
	public enum SlotPanelModes{
		None,
		Normal,
		BenchToActive,
		ActiveToBench,
		AddFreeAgent,
	}
	
	/// <summary>
	/// Picks the status bar background colour and whether the star shows, in UpdateStatusBar and
	/// UpdateStatusBarColor.
	/// </summary>
	public enum StatusBarModes{
		None,
		UpgradeNow,
		TrainingInProgress,
		TraniningCompleted,
		StarPlayer,
		BenchToActive,
		ActiveToBench,
	}
	
	public enum playerSwapModes{
		None,
		SoloLeft,
		Both,
		SoloRight,
	}
	
	
	public UI_SpriteMeter2 overallMeter;
	public Image[] overallMeterChits;
	public TextMeshProUGUI overallLabel;
	public TextMeshProUGUI playerName;
	public TextMeshProUGUI playerPosition;
	public RawImage playerTargetImage;
	
	[Range(0f,10f)]
	public int MeterValue = 1;
	
	private Vector3 _baseMeterPosition;
	private Vector3 _basePlayerPosition;
	
	public Image statusBarBackground;
	public Image star;
	public TextMeshProUGUI statusLabel;
	
	/// <summary>
	/// Compared by PlayerID in SetSlotPlayer and LoadPlayer to decide between unloading the model
	/// and reusing it.
	/// </summary>
	private FP_Controller_Base activePlayer;
	/// <summary>
	/// Assigned only in LoadPlayer, one frame after SetSlotPlayer, and passed on by the button
	/// handlers.
	/// </summary>
	public int slotPlayerID;
	public int slotIndex;
	
	public UITeamPlayerSlot2.SlotPanelModes slotPanelMode;
	
	private bool _started = false;

	void Awake() {
		_baseMeterPosition = overallMeter.transform.localPosition;
		AssignOverallMeterChits();
	}
	
	/// <summary>
	/// Sets _started only after the first camera setup, so OnEnable skips the enable that comes
	/// before Start.
	/// </summary>
	IEnumerator Start () {
		slotPanelMode = SlotPanelModes.Normal;
		
		//get the player renderer for this character
		UI_PlayerRenderer pr = GetComponent<UI_PlayerRenderer>();
		//set the camera position for this player to just the torso
		pr.SetCameraPosition(UIObjectRenderer.CameraPositions.Torso);
		_started = true;
		
		yield return null;
	}
	
	/// <summary>
	/// Re-applies the torso framing each time the slot is re-enabled after Start has run.
	/// </summary>
	void OnEnable() {
		if(_started) {
			//get the player renderer for this character
			UI_PlayerRenderer pr = GetComponent<UI_PlayerRenderer>();
			//set the camera position for this player to just the torso
			pr.SetCameraPosition(UIObjectRenderer.CameraPositions.Torso);
		}
	}
	
	/// <summary>
	/// Drops the reference without unloading the model, so the next LoadPlayer loads the player
	/// again even if the ID is unchanged.
	/// </summary>
	void OnDisable() {
		if(activePlayer != null) {
			activePlayer = null;	
		}
	}
	
	void OnDestroy() {
		
	}
	
	/// <summary>
	/// The unload happens at once, while the load waits a frame; LoadPlayer checks activePlayer
	/// again when it runs.
	/// </summary>
	public void SetSlotPlayer(int playerID) {
		//unload the existing player first        
		if(activePlayer != null && activePlayer.Attributes.PlayerID != playerID) {
			PlayerFileManagement.UnloadPlayer(activePlayer.transform);        
		}
		
		DelayLoadPlayer(playerID);
	}
	
	public void UpdateSlotPlayer() {
		UpdateMetersAndLabels();
	}
	
	void DelayLoadPlayer(int playerID) {
		StartCoroutine(DelayLoadPlayer_CR(playerID));
	}
	
	IEnumerator DelayLoadPlayer_CR(int playerID) {
		yield return null;
		LoadPlayer(playerID);
	}
	
	/// <summary>
	/// With an equal ID the existing object is reused; otherwise the old model is unloaded and
	/// PlayerFileManagement.LoadPlayer supplies a new one.
	/// </summary>
	void LoadPlayer(int playerID) {
		bool checkActive = true;
		GameObject checkData = null;
		if(activePlayer != null) {
			if(activePlayer.Attributes.PlayerID != playerID) {
				PlayerFileManagement.UnloadPlayer(activePlayer.transform);        
			} 
			else {
				checkActive = false;
				checkData = activePlayer.gameObject;
			}
		}
		
		if(checkActive) {
			checkData = PlayerFileManagement.LoadPlayer(playerID);
		}
		
		slotPlayerID = playerID;
		activePlayer = checkData.GetComponent<FP_Controller_Base>();

		UI_PlayerRenderer pr = GetComponent<UI_PlayerRenderer>();
		
		pr.SetPlayer(activePlayer, true);
        // The uniform follows the career team, not the player's own data.
        pr.UpdateUniform(GT_Helpers.UniformIDFromTeamID(Career.Instance.CareerTeamID));		
		UpdateMetersAndLabels();	
	}
	
	/// <summary>
	/// Does nothing until a player has been loaded.
	/// </summary>
	void UpdateMetersAndLabels() {
		if(activePlayer == null) {
			return;	
		}
		
		FP_PlayerAttributes pa = activePlayer.Attributes;
		
		// Only the three receiver positions and QB set text; any other position leaves the
		// previous label.
		switch(pa.Position) {
			case FP_PlayerAttributes.Positions.Receiver1:
				playerPosition.text = "WR 1";
				break;
			case FP_PlayerAttributes.Positions.Receiver2:
				playerPosition.text = "WR 2";
				break;
			case FP_PlayerAttributes.Positions.Receiver3:
				playerPosition.text = "WR 3";
				break;
			case FP_PlayerAttributes.Positions.QB:
				playerPosition.text = "QB";
				break;
		}
		
		playerName.text = pa.FirstName.ToUpper() + " " + pa.LastName.ToUpper();
		// The meter gets the overall as an int, while the label shows the full value's own string
		// form.
		overallMeter.SetSpriteMeterValue((int)pa.Overall, true);
		overallLabel.text = pa.Overall.ToString();
	}
	
	public void AssignOverallMeterChits() {
		for(int i = 0; i < overallMeter.transform.childCount; i++ ) {
		}
	}
	
	public void UpdateStatusBar(string statusText, StatusBarModes statusBarMode) {
		UpdateStatusBarColor(statusBarMode);
		statusLabel.color = Color.white;
		
		switch(statusBarMode) {
			case StatusBarModes.None:
				statusLabel.text = string.Empty;
				star.gameObject.SetActive(false);
				break;
			case StatusBarModes.StarPlayer:
				star.gameObject.SetActive(true);
				statusLabel.text = "     Star Player".ToUpper();
				break;
			case StatusBarModes.TrainingInProgress:
				star.gameObject.SetActive(false);
				statusLabel.text = "Training in progress".ToUpper();
				break;
			case StatusBarModes.TraniningCompleted:
				star.gameObject.SetActive(false);
				statusLabel.text = "Training Completed".ToUpper();
				break;
			case StatusBarModes.UpgradeNow:
				star.gameObject.SetActive(false);
				statusLabel.text = "Upgrade Now".ToUpper();
				break;
			case StatusBarModes.ActiveToBench:
				star.gameObject.SetActive(false);
				statusLabel.text = statusText.ToUpper();
				break;
			case StatusBarModes.BenchToActive:
				star.gameObject.SetActive(false);
				statusLabel.text = statusText.ToUpper();
				break;
		}	
		
		// A non-null statusText replaces whatever the switch wrote, so the fixed texts show only
		// when null is passed.
		if(statusText != null) {
			statusLabel.text = statusText;
		}
	}
	
	/// <summary>
	/// Every case except TrainingInProgress, TraniningCompleted and UpgradeNow gets the same
	/// (0,0,0,255) colour.
	/// </summary>
	void UpdateStatusBarColor(StatusBarModes statusBarMode) {
		switch(statusBarMode) {
			case StatusBarModes.StarPlayer:
				statusBarBackground.color = GT_Helpers.ConvertColorFrom255(0f,0f,0f,255f);
				break;
			case StatusBarModes.TrainingInProgress:
				statusBarBackground.color = GT_Colors.GTTeal;
				break;
			case StatusBarModes.TraniningCompleted:
				statusBarBackground.color = GT_Colors.GTDarkGreen;
				break;
			case StatusBarModes.UpgradeNow:
				statusBarBackground.color = GT_Helpers.ConvertColorFrom255(44f,134f,22f,255f);
				break;
			case StatusBarModes.ActiveToBench:
				statusBarBackground.color = GT_Helpers.ConvertColorFrom255(0f,0f,0f,255f);
				break;	
			case StatusBarModes.BenchToActive:
				statusBarBackground.color = GT_Helpers.ConvertColorFrom255(0f,0f,0f,255f);
				break;	
			default:
				statusBarBackground.color = GT_Helpers.ConvertColorFrom255(0f,0f,0f,255f);
				break;
		}
		
	}

	public void SetSlotMode(SlotPanelModes newSlotPanelMode) {
		slotPanelMode = newSlotPanelMode;
		UpdateSlotMode();
	}
	
	/// <summary>
	/// Meters are shown and both arrows hidden first, so state from the previous mode is cleared,
	/// e.g. the meters AddFreeAgent hid.
	/// </summary>
	void UpdateSlotMode() {
		SetMeterGroupVisibility(true);
		SetBenchArrowDisplay(false);
		SetActiveRosterArrowDisplay(false);
		
		if(slotPanelMode == SlotPanelModes.Normal) {
			NormalSlotMode();			
		}
		if(slotPanelMode == SlotPanelModes.ActiveToBench) {
			ActiveToBenchSlotMode();			
		}
		if(slotPanelMode == SlotPanelModes.BenchToActive) {
			BenchToActiveSlotMode();			
		}
		if(slotPanelMode == SlotPanelModes.None) {
			NoneSlotMode();			
		}
		
		if(slotPanelMode == SlotPanelModes.AddFreeAgent) {
			AddFreeAgentSlotMode();			
		}
	}
	
	
	/// <summary>
	/// Uses the BenchToActive status mode only for its colour and hidden star.
	/// </summary>
	void NoneSlotMode() {
		
		UpdateStatusBar("INELIGIBLE FOR BENCH",StatusBarModes.BenchToActive);
		
	}
	
	void NormalSlotMode() {
	
		UpdateStatusBar("UPGRADE NOW",StatusBarModes.UpgradeNow);
		
	}
	
	void BenchToActiveSlotMode() {
		
		SetActiveRosterArrowDisplay(true);
		UpdateStatusBar("ADD TO ACTIVE ROSTER", StatusBarModes.BenchToActive);
	}
	
	void ActiveToBenchSlotMode() {
		SetBenchArrowDisplay(true);
		UpdateStatusBar("BENCH PLAYER",StatusBarModes.ActiveToBench);
	}
	
	/// <summary>
	/// Hides the meters and blanks the name for an empty slot, with fixed position text.
	/// </summary>
	void AddFreeAgentSlotMode() {

		UpdateStatusBar("ADD FREE AGENT", StatusBarModes.ActiveToBench);
		SetMeterGroupVisibility(false);

		playerPosition.text = "RECEIVER 3";
		playerName.text = string.Empty;
		
	}
	
	void SetMeterGroupVisibility(bool visible) {
		overallMeter.gameObject.SetActive(visible);
		overallLabel.gameObject.SetActive(visible);
		
	}

		
	public void SetBenchArrowDisplay(bool visible) {
	}
		
	public void SetActiveRosterArrowDisplay(bool visible) {
	}
	
	public void SetSwapArrowDisplay(playerSwapModes swapMode) {
		
	}
	
	Vector3 BenchButtonOffset {
		get { return new Vector3(0f, 44f, 0f); }
	}
	
	/// <summary>
	/// Shows the coach dialogue and then moves straight to free agency.
	/// </summary>
	public void AddPlayerButtonPressed() {
		
		//send coach message
		PanelController.Instance.ShowCharacterPanel(UIMenuController_Characters2.DialogueType.Coach, "You need another receiver", "Head to Free agency and get another receiver", "hide", "OK", "NOACTION", gameObject);
		
		MenuScriptsController.Instance.GoToFreeAgency();
	}
	
	/// <summary>
	/// Ancestors with an AddToActiveSlotPressed method receive this slot's player ID.
	/// </summary>
	public void AddToActiveButtonPressed() {
		SendMessageUpwards("AddToActiveSlotPressed", slotPlayerID);
	}	
	
	
	public void SlotSelected() {
		UIMenuController_TeamManager2 tmc = GT_Helpers.FindInParents<UIMenuController_TeamManager2>(gameObject);
		// With fewer than 4 on the active roster the coach dialogue shows and nothing else
		// happens; without a team manager ancestor the check is skipped.
		if(tmc != null && tmc.ActiveRosterCount < 4) {
			PanelController.Instance.ShowCharacterPanel(UIMenuController_Characters2.DialogueType.Coach, "That's the right idea.", "But before you go upgrading anyone, you need a full team with 3 receivers", "hide", "OK", "GoToFreeAgency", MenuScriptsController.Instance.gameObject);
			return;
		}
		
		
		Debug.Log("Slot Panel Mode:" + slotPanelMode.ToString());
		
		// Only Normal mode opens the pro store for this player; other modes just log.
		if(slotPanelMode == SlotPanelModes.Normal) {
			//close the team manager panel
			PanelController2.Instance.HidePanel("TeamManager");
			PanelController2.Instance.SetProStorePlayerAndUpgrade(slotPlayerID, 1, true, false);
		}
	}
	
	/// <summary>
	/// The incoming player's records are written first, while activePlayer still holds the outgoing
	/// player's position and ID.
	/// </summary>
	public void SwapPlayers(int playerToSwapID) {
		Debug.Log("In SwapPlayers");
		
		//make sure everything in the swap playerid is correct
		PlayerFileManagement.SetPlayerInt("nStatus", 1, playerToSwapID);
		PlayerFileManagement.SetPlayerInt("nPosition", (int)activePlayer.Attributes.Position, playerToSwapID);
		
		//set current player to not active
		PlayerFileManagement.SetPlayerInt("nStatus", 2, activePlayer.Attributes.PlayerID);
		// Ancestors are told before the new player is loaded, which happens one frame later.
		SendMessageUpwards("PlayerSwapped");
		
		SetSlotPlayer(playerToSwapID);
	}
	
	public void ShowSwapPanel() {
		Debug.Log("Slot Index"+slotIndex);
		// Asks the nearest team manager ancestor to open the swap panel for this slot's index.
		GetComponentInParent<UIMenuController_TeamManager2>().ShowSwapPanel(slotIndex);
	}
	
	/// <summary>
	/// Needs a loaded player; reports whether its uniform is still pending.
	/// </summary>
	public bool WaitingForUniformUpdate() {
		return activePlayer.Attributes.Appearance.WaitingForUniformToBeApplied;
	}
	
}
