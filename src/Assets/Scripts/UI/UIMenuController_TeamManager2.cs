using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

using TMPro;

public class UIMenuController_TeamManager2 : MonoBehaviour {

	public enum TeamManagerModes {ActiveRoster, Bench, SelectPlayerToBench, Swap, Customize, CareerStats};

	//This is the activeRoster showing on the team screen
	//and the current roster in the DB
	List<int> _activeRosterPlayersIDs;
	public int ActiveRosterCount{
		get{
			
			if(_activeRosterPlayersIDs != null){
				return _activeRosterPlayersIDs.Count;
			}
			return 0;
		}
	}

	/// <summary>
	/// We need a list to store all the bench players for 
	/// the divider selection
	/// </summary>
	List<int> _benchPlayers;

	List<UITeamPlayerSlot2> _activePlayerSlotsList;

	#region Variables

	//one time registrations for push notifications
	//could be in here or in a controller in another screen
	bool _registeredForPush = false;
	#endregion

	#region Widgets
	public Transform playerSlotsRoot;
	public GameObject playerSlotPrefab;
	public GameObject addPlayerSlot;
	public Transform spawnGroupRoot;

	public Transform teamEditPanelRoot;

	public UI_SwapPlayerController swapPlayerController;

	public GameObject backButton;
	public GameObject titleBarElements;
	public GameObject sharePanel;
	public GameObject statsNavButtons;
	public GameObject navBackgroundFill;

	public GameObject editPencilIcon;
	public GameObject doneEditingIcon;

	public TextMeshProUGUI teamName;

	public TextMeshProUGUI levelLabel;
	public TextMeshProUGUI roundLabel;

	public TextMeshProUGUI loadingLabel;
	#endregion

	TeamManagerModes _teamManagerMode = TeamManagerModes.ActiveRoster;

	public int randomFreeAgents = 2;
	#region BuiltIns


	int _activeSwapSlot = -1;
	int _swapPlayerB = -1;

	// Use this for initialization
	void Awake(){
		_activePlayerSlotsList = new List<UITeamPlayerSlot2>() ;
	}

	bool _started = false;
	void Start () {
		_started = true;
		StartOrEnable();
	}

	void OnEnable(){
		if(_started){
			StartOrEnable();
		}
	}

	// Update is called once per frame
	void Update () {
		HandleAndroidNavigation();
	}

	void HandleAndroidNavigation(){
		if (GT_Helpers.CheckForAndroidBackKey()) {
			GetComponent<Panel_Base>().HideAndShowRight("MainMenu");
		}
	}

	void OnDisable(){
		PurgePlayerSlots(_activePlayerSlotsList);
		swapPlayerController.gameObject.SetActive(false);
	}
	#endregion


	#region Startup

	void StartOrEnable(){
		Career.Instance.CheckForAndCreateCareer();
		FreeAgency.ProcessFreeAgentAvailability();
		StartCoroutine(EnableWithDelay());
		loadingLabel.gameObject.SetActive(false);
		PanelController2.Instance.HidePanel("TurboMeter", false);
		if(!_registeredForPush){
			GT_NotificationsWrapper.RegisterForNotifications();
			_registeredForPush = true;
		}
		StartCoroutine(CheckForMusic());
	}

	IEnumerator EnableWithDelay(){

		EventController.Instance.ProcessCareerEvents(EventController.EventTypes.Coach, Career.Instance.CareerLevel);

		yield return null;
		UIMenuController_TopMenuBar2.FindAndSetMenuBarTitle("TEAM MANAGER");
		PanelController2.Instance.SetMenuBarVisible(true);

		EnterActiveRosterMode(false);

		yield return new WaitForSeconds(1);
		PanelController2.Instance.SetMenuBarVisible(true);
	}


	#endregion



	#region EventChecking

	/// <summary>
	/// This could present free agents
	/// or provide an update on the next drop
	/// </summary>
	IEnumerator ProcessFreeAgents(){
		yield return null;
	}

	void ProcessMilestones(){
	}

	void RetrieveActiveRoster(){
		_activeRosterPlayersIDs = PlayerFileManagement.GetTeamActivePlayerIDs(); 
		RetrieveBenchPlayers();
	}


	void RetrieveBenchPlayers(){
		_benchPlayers = PlayerFileManagement.GetTeamBenchPlayerIDs();
	}


	IEnumerator UpdateActivePlayerSlots(){
		RetrieveActiveRoster();

		if(_activeRosterPlayersIDs.Count < 4){
			RCPrefs.SetEncryptedInt(GT_Guide2.addReceiverStr, 0);
		}
		else{
			RCPrefs.SetEncryptedInt(GT_Guide2.addReceiverStr, 1);
		}
		UITeamPlayerSlot2.SlotPanelModes slotPanelMode = UITeamPlayerSlot2.SlotPanelModes.Normal;
		playerSlotsRoot.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 800);
		UpdatePanelSlots(_activeRosterPlayersIDs);


		bool uniformsUpdated = false;
		float timer= 0.5f;
		while(!uniformsUpdated){
			yield return null;
			timer -= Time.deltaTime;
			uniformsUpdated = true;
			int slotCouunt = 0;
			foreach(UITeamPlayerSlot2 slot in _activePlayerSlotsList){
				if(slot.WaitingForUniformUpdate()){
					uniformsUpdated = false; 
				}
				slotCouunt++;
			}
		}
		do{
			timer -= Time.deltaTime;
			yield return null;
		}while(timer > 0);

		DOTweenAnimation anim = playerSlotsRoot.GetComponentInChildren<DOTweenAnimation>();
		anim.DORestartById("player_entrance");
		UpdateTitleBar();
		yield return null;
	}

	/// <summary>
	/// Updates what's in the panelSlots
	/// </summary>
	/// <param name="playerIDList">List of player IDs. Pass in as many as you want, but only 4 will show up</param>
	public void UpdatePanelSlots(List<int> playerIDList ){

		int numberOfPlayers = playerIDList.Count;
		int numberDisplayed = Mathf.Min(numberOfPlayers, 4);

		int slotCount = playerSlotsRoot.GetComponentsInChildren<UITeamPlayerSlot2>().Length;
		if(_activePlayerSlotsList.Count > numberOfPlayers){
			for(int x = numberOfPlayers; x < _activePlayerSlotsList.Count; x++){
				Destroy(_activePlayerSlotsList[x].gameObject);
			}
		}
		_activePlayerSlotsList.Clear();


		//we'll walk the list every time.
		Transform currentSlotTransform = null;
		for(int args = 0; args < numberDisplayed; args++){
			
			//No slot so we need to populate
			if(args >= slotCount){
				GameObject newObj = Instantiate(playerSlotPrefab);
				//Add them as last children except the main panel thingie is first
				newObj.transform.SetParent(playerSlotsRoot, false);
				newObj.transform.SetSiblingIndex(args);
			} 
			currentSlotTransform = playerSlotsRoot.GetChild(args);
			UITeamPlayerSlot2 currentSlotObj = currentSlotTransform.gameObject.GetComponent<UITeamPlayerSlot2>();
			if(currentSlotObj != null){
				currentSlotObj.SetSlotPlayer(playerIDList[args]);
				currentSlotObj.slotIndex = args;
			}
			else{
				Debug.Log("Slot is Null");
			}
			_activePlayerSlotsList.Add(currentSlotObj);
		}
		CheckAddPlayerSlot(numberOfPlayers);
	}

	void CheckAddPlayerSlot(int numberOfPlayers){
		//The array is 0 based so if we have a players, we have IDXS 0-3
		if((numberOfPlayers) <= 3){

			addPlayerSlot.transform.SetParent(playerSlotsRoot);
			addPlayerSlot.transform.SetAsLastSibling();
			addPlayerSlot.SetActive(true);
		}else{
			
			addPlayerSlot.transform.SetParent(spawnGroupRoot);
			addPlayerSlot.SetActive(false);
		}
	}

	///<summary>
	///If there are empty roster slots and the bench is populated
	///move receivers from the bench into the active roster slots
	///</summary>
	public static bool AutoMoveFromBenchToActive(List<int>activeRosterPlayers, List<int>benchRosterPlayers){
		//Loop through the active roster, find the Qb
		if(activeRosterPlayers.Count > 4){
			return false;
		}

		if(benchRosterPlayers.Count < 1){
			return false;
		}

		bool hasMovedStuff = false;

		List<int> listOfRoles = new List<int>();
		//1 - quarterback
		//2 - slot
		//3 - ???
		//4 - Stretch
		foreach(int playerID in activeRosterPlayers){
			listOfRoles.Add(PlayerFileManagement.GetPlayerInt("nPosition", playerID));
		}

		if(!listOfRoles.Contains(1)){
			//find the first quarterback in the list
			foreach(int playerID in benchRosterPlayers){
				if(PlayerFileManagement.GetPlayerInt("nPosition", playerID) == 1 ){
					PlayerFileManagement.SetPlayerInt("nStatus", 1, playerID);
					listOfRoles.Add(1);
					benchRosterPlayers.Remove(playerID);
					hasMovedStuff = true;
					break;
				}
			}
		}

		for(int x = 2; x <= 4; x++){
			if(!listOfRoles.Contains(x)){
				//find the first
				foreach(int playerID in benchRosterPlayers){
					if(PlayerFileManagement.GetPlayerInt("nPosition", playerID) >= 2 
						&& PlayerFileManagement.GetPlayerInt("nPosition", playerID) <= 4){
						PlayerFileManagement.SetPlayerInt("nStatus", 1, playerID);
						PlayerFileManagement.SetPlayerInt("nPosition", x, playerID);
						listOfRoles.Add(x);
						benchRosterPlayers.Remove(playerID);
						hasMovedStuff = true;
						break;
					}
				}
			}
		}
		return hasMovedStuff;
	}

	void PurgePlayerSlots(List<UITeamPlayerSlot2> slotList){
		foreach(UITeamPlayerSlot2 playerSlots in slotList){
			Destroy(playerSlots.gameObject);
		}
		slotList.Clear();
	}
	#endregion

	#region NavMethods

	public void EnterCareerStatsMode(bool animatePanels){
		Debug.Log("STILL NEED TO PUT THIS BACK IN");
	}

	public void EnterActiveRosterMode(bool animatePanels){
		StartCoroutine(EnterActiveRosterMode_CR(animatePanels));
	}

	IEnumerator EnterActiveRosterMode_CR(bool animatePanels){
		loadingLabel.gameObject.SetActive(true);
		yield return StartCoroutine(UpdateActivePlayerSlots());
		UIMenuController_TopMenuBar2.FindAndSetMenuBarTitle("TEAM MANAGER");
		loadingLabel.gameObject.SetActive(false);
		yield return null;
		GT_Guide2.GuideCheck(GT_Guide2.GuideModes.TeamManager);

	}


	public void UpdateNavButtons(){
		if(_teamManagerMode == TeamManagerModes.ActiveRoster){
		}
		if(_teamManagerMode == TeamManagerModes.CareerStats){
		}
	}
	#endregion

	#region Updateitems

	void UpdateTeamName(){
		GT_Team team = new GT_Team();
		team.TeamID = Career.Instance.CareerTeamID;
		teamName.text = team.TeamName.ToUpper();
	}

	void UpdateTitleBar(){
		UpdateTeamName();

		int careerLevel = Career.Instance.CareerLevel;
		int nLevel = TourneyFileManager.TourneyID(careerLevel);
		int roundNum = TourneyFileManager.DetermineTourneyRound(nLevel);

		levelLabel.text = TourneyFileManager.GetLevelName(Career.Instance.CareerLevel).ToUpper();
		roundLabel.text = "LVL <color=white>" + nLevel + "</color> RND <color=white>" + roundNum + "</color>";
	}

	void UpdatePlayerInDB(int playerID, int position, bool isActive){
		PlayerFileManagement.SetPlayerInt("nStatus", isActive ? 1 : 2, playerID);
		PlayerFileManagement.SetPlayerInt("nPosition", position,playerID);
	}
	#endregion

	#region onCLick

	public void GoPlayButtonPressed(){
		StartCoroutine(GoPlayButtonPressed_CR());
	}

	public IEnumerator GoPlayButtonPressed_CR(){
		if(_activeRosterPlayersIDs.Count > 3){
			Panel_Base panel = PanelController2.Instance.FetchPanelByName("GameModes");

			UIMenuController_GameModes2 controller = panel.GetComponent<UIMenuController_GameModes2>();
			if(controller.gameMenuMode == UIMenuController_GameModes2.GameModeMenuTypes.Tourney){
				panel.gameObject.SetActive(true);
				panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(3000, 0);
			}
			yield return null;
			GetComponent<Panel_Base>().HideAndShowLeft("GameModes");
		}
		else{
			PanelController.Instance.ShowCharacterPanel(UIMenuController_Characters2.DialogueType.Coach, "Not so fast there Numnutz", "You need to get yourself another receiver before you can play", "hide", "OK", "GoToFreeAgency", MenuScriptsController.Instance.gameObject);
		}
		yield return null;
	}

	public void CareerStatsButtonPressed(){
		Messenger.ReportNotification("Career Team Stats will be available in an upcoming release");
	}

	public void FreeAgencyButtonPressed(){
		PanelController.Instance.ShowPanel("Panel-FreeAgency");
		AudioController.Play("UIScreenTransition");

	}

	public void ShowPlayMenu(){
		if(_activeRosterPlayersIDs.Count > 3){
			PanelController2.Instance.ShowPanel("Playbook");
		}else{
			Debug.Log("Need to implement a check if the receiver isn't here\\");
		}

	}
	#endregion

	#region UpgradeStatus

	/// <summary>
	/// This animates the progress bars from... we need to know where to start. we can estimate that as 30%
	/// and then we need to know where to end. powerBar 30, 
	/// </summary>
	public void UpdateStatusBars(List<UITeamPlayerSlot2>playerSlots){
		if(playerSlots.Count == 0){
			return;
		}
		foreach(UITeamPlayerSlot2 playerSlot in playerSlots){
			playerSlot.UpdateStatusBar(null, UITeamPlayerSlot2.StatusBarModes.UpgradeNow);
		}
	}
		

	public UITeamPlayerSlot2.StatusBarModes DetermineUpgradeStatus(int playerID){
		return UITeamPlayerSlot2.StatusBarModes.None;
	}

	#endregion



	#region TeamEdit

	public void ToggleTeamEdit(){
		if(teamEditPanelRoot.gameObject.activeInHierarchy){
			teamEditPanelRoot.gameObject.SetActive(false);
		}else{
			teamEditPanelRoot.gameObject.SetActive(true);
			teamEditPanelRoot.GetComponentInChildren<TeamEditSlot>().PopulateTeamSlot(Career.Instance.CareerID, Career.Instance.CareerTeamID, Career.Instance.CareerLevel);
		}
		UpdateEditButtonUI();
	}

	public void UpdateEditButtonUI(){
		bool isEditing = teamEditPanelRoot.gameObject.activeInHierarchy;
		doneEditingIcon.gameObject.SetActive(isEditing);
		editPencilIcon.gameObject.SetActive(!isEditing);
	}

	public void UpdateTeamNameFromTeamEdit(string tName){
		teamName.text = tName;
		new GT_Team(Career.Instance.CareerTeamID).TeamName = tName;
	}

	public void CareerSwitched(){
		EnterActiveRosterMode(false);
	}

	void TeamEditSlotSelected(int careerID){
		Career.Instance.CareerID = careerID;
		CareerSwitched();
	}

	#endregion

	#region PlayerSwapPanel

	public void ShowSwapPanel(int panelID){
		PositionSwapPanel(panelID);
		_activeSwapSlot = panelID;
		int currentPlayerID = PlayerSlotFromIndex(panelID).slotPlayerID;
		swapPlayerController.SetActivePlayerInfo( currentPlayerID, panelID);
		swapPlayerController.gameObject.SetActive(true);
	}

	/// <summary>
	/// https://forum.unity3d.com/threads/changing-the-parent-of-a-recttransform-while-preserving-position-rotation-and-scale-of-the-recttransform.373512/
	/// 
	/// </summary>
	public void PositionSwapPanel(int panelID){
		//Get the current slot thingie
		Transform currentSlotTransform = playerSlotsRoot.GetChild(panelID);
		RectTransform currentSlot =  currentSlotTransform.GetComponent<RectTransform>();


		//setting the parent without stretching it
		RectTransform dummyRoot = swapPlayerController.layoutRoot;
		//make a dummy child of the right panel
		dummyRoot.transform.SetParent(playerSlotsRoot.GetChild(panelID), true);

		//match the size and position to
		//what ever is cuzzing it.
		dummyRoot.offsetMin = currentSlot.rect.min;
		dummyRoot.offsetMax = currentSlot.rect.max;

		dummyRoot.transform.SetParent(swapPlayerController.transform, true);
	}

	public void ScrollPlayerSelected(int swapToThisPlayerID){
		//Check every other slot ofr the array
		int newSlot  = CheckAndFetchSlotForActivePlayerMatch(swapToThisPlayerID);

		if(newSlot > -1){
			UITeamPlayerSlot2 oldSlotScript = PlayerSlotFromIndex(_activeSwapSlot);
			UITeamPlayerSlot2 newSlotScript = PlayerSlotFromIndex(newSlot);


			int oldPlayerID = oldSlotScript.slotPlayerID;
			int newPlayerID = newSlotScript.slotPlayerID;
			int oldSlotIdx = _activeSwapSlot + 1;
			int newSlotIdx = newSlot + 1;

			oldSlotScript.SetSlotPlayer(newPlayerID);
			newSlotScript.SetSlotPlayer(oldPlayerID);

			UpdatePlayerInDB(oldPlayerID, newSlotIdx, true);
			UpdatePlayerInDB(newPlayerID, oldSlotIdx, true);

		}
		else{
			//Get the current Thingie
			UITeamPlayerSlot2 oldSlotScript = PlayerSlotFromIndex(_activeSwapSlot);
			int oldSlotIdx = _activeSwapSlot + 1;

			UpdatePlayerInDB(oldSlotScript.slotPlayerID, oldSlotIdx, false);

			UpdatePlayerInDB(swapToThisPlayerID, oldSlotIdx, true);

			oldSlotScript.SetSlotPlayer(swapToThisPlayerID);
		}

		CloseAndResetSwapPanel();
	}

	/// <summary>
	/// Iterate the three async slots to see if the player we're moving in is already active will move them out to the other slot
	/// iff they're in the array
	/// If they're not in the array, then we're swapping in a bench player to an active slot.
	/// </summary>
	int CheckAndFetchSlotForActivePlayerMatch(int playerID){
		int idx = -1;
		List<int> slots = new List<int>(){1,2,3};
		slots.Remove(_activeSwapSlot);
		foreach(int slotIdx in slots){
			if(PlayerSlotFromIndex(slotIdx).slotPlayerID == playerID){ 
				idx = slotIdx;
				break;
			}
		}

		return idx;
	}




	void AddToActiveSlotPressed(int playerID){
		ScrollPlayerSelected(playerID);
	}

	void PlayerSwapped(){
		RetrieveActiveRoster();
	}

	public void PlayerSwapCancelled(){
		CloseAndResetSwapPanel();
	}

	/// <summary>
	/// This will close and hide the swap panel
	/// And will reset the _activeSwapSlot to -1
	/// </summary>
	void CloseAndResetSwapPanel(){
		_activeSwapSlot = -1;
		swapPlayerController.gameObject.SetActive(false);

	}

	/// <summary>
	/// Manual Gets with an array to rule them all
	/// </summary>
	/// <param name="slotIndex">Slot index.</param>
	UITeamPlayerSlot2 PlayerSlotFromIndex(int slotIndex){
		Transform currentSlot = playerSlotsRoot.GetChild(slotIndex);
		if(currentSlot){
			return currentSlot.GetComponent<UITeamPlayerSlot2>();
		}
		return null;
	}
	#endregion

	#region ShareButtons


	public void HideSharePanelFromTM(){
		if(sharePanel.activeInHierarchy){
			sharePanel.SendMessage("HideSharePanel", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void AchievementsPressed(){
		HideSharePanelFromTM();
		GT_Achievements.ShowAchievements();
	}
	public void LeaderboardsPressed(){
		HideSharePanelFromTM();
		GT_Achievements.ShowLeaderboard();
	}

	public void SharePressed(){
		if(sharePanel.activeInHierarchy){
			HideSharePanelFromTM();
		}else {
			sharePanel.SetActive(true);
		}
	}
	#endregion
	IEnumerator CheckForMusic(){
		yield return new WaitForSeconds(0.25f);
		if(!AudioController.IsPlaying("MenuMusic")){
			AudioController.PlayMusic("MenuMusic");
		}
	}


	public void OnSliderChange(){}

	public void NewCareer(){}
}
