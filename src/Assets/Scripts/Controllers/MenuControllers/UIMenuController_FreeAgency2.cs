/*
 * Runs the free-agency screen. It fetches the free-agent IDs, shows the first one in detail
 * (meters, bio, level and cost) and fills a scroll list with one slot per loadable agent, each
 * given a rendered thumbnail. Loading is split over coroutines, and _loadingFreeAgents makes
 * refreshes and the back button do nothing until the slot coroutine finishes. Picking a slot swaps
 * the detailed player. Confirm charges the cost, copies the agent into the player table, removes
 * its slot and reloads. A pooled object renderer is spawned or reactivated on each setup and
 * returned to the pool on disable, together with the detailed player and the slots.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using PathologicalGames;
using DG.Tweening;
using TMPro;

public class UIMenuController_FreeAgency2 : UIMenuController_Base 
{
	public TMPro.TextMeshProUGUI		playerName;
	public TMPro.TextMeshProUGUI		playerPosition;
	public TMPro.TextMeshProUGUI					bioLabelColumn1;
	public TMPro.TextMeshProUGUI					bioLabelColumn2;
	
	public TMPro.TextMeshProUGUI		playerLevelLabel;
	public TMPro.TextMeshProUGUI		playerPotentialLabel;
	public UnityEngine.UI.Button		purchaseButton;
	public TMPro.TextMeshProUGUI					costLabel;
	public TMPro.TextMeshProUGUI					lockedCostLabel;
	public TMPro.TextMeshProUGUI					lockedButtomMessage;
						
	public UI_AttributeMeter2			speedMeter;
	public UI_AttributeMeter2			strengthMeter;
	public UI_AttributeMeter2			catchOrThrowMeter;
	public UI_StatsWheel2 				statsWheel;
	
	public int 					activePlayerID;
	public GameObject 			scrollSlotPrefab;
	public Transform 			scrollSlotRoot;
	public GameObject 			scrollWindowMessageLabel;
	
	public int maxPlayers = 16;
		
	/// <summary>
	/// Set by delayLoad after the ID list is fetched, and cleared only at the end of
	/// LoadAvailablePlayers_CR (on either exit path) or in OnDisable.
	/// </summary>
	private bool 			_loadingFreeAgents;
	/// <summary>
	/// Detailed player object; LoadActiveFreeAgent unloads it before loading a different ID, and
	/// OnDisable unloads it.
	/// </summary>
	private FP_Controller_Base _activeFreeAgent;
	/// <summary>
	/// Free-agent IDs in display order; index 0 is the default detailed player, and bought IDs are
	/// removed from it.
	/// </summary>
	private List<int> 		_availablePlayers;
	
	/// <summary>
	/// OnEnable runs before Start on the first activation, so this flag leaves the first setup to
	/// Start and lets later enables run it directly.
	/// </summary>
	private bool _started = false;
	private UIObjectRenderer objectRenderer;
	
	/// <summary>
	/// Created in Awake so OnDisable and SetHighlightedSlot can walk it before any load has run.
	/// </summary>
	private List<UI_ScrollPlayerSlot> _scrollPlayerSlotList;

	void Awake()
	{
		_scrollPlayerSlotList = new List<UI_ScrollPlayerSlot>();
	}
	
	private IEnumerator Start() 
	{
		StartOrEnable();
		yield return null;
	}	
	
	public override void OnEnable()
	{
		base.OnEnable();
		if(_started)
			StartOrEnable();
		
	}
	
	/// <summary>
	/// The renderer is prepared before InitializePanel because the slot coroutine started from
	/// there batch-renders thumbnails through objectRenderer.
	/// </summary>
	private void StartOrEnable()
	{
		_started = true;
		UIMenuController_TopMenuBar2.FindAndSetMenuBarTitle("FREE AGENCY");
		PanelController2.Instance.SetMenuBarVisible(true);
		InitPlayerRenderCam();
		InitializePanel();
	}
	
	/// <summary>
	/// Releases everything setup acquired and resets the loading flag, so the next enable can start
	/// a fresh load.
	/// </summary>
	public override void OnDisable()
	{
		base.OnDisable();
		if(_activeFreeAgent != null)
		{
			UnloadActivePlayer();
			_activeFreeAgent = null;
		}
		
		DestroyExistingSlots();
		
		DisableObjectRenderer();
		_loadingFreeAgents = false;
	}
	
	void	Update()
	{			
		HandleAndroidNavigation();
	}
	
	private void	HandleAndroidNavigation()
	{
		if(GT_Helpers.CheckForAndroidBackKey())
		{
			BackButtonPushed();
		}
	}

    /// <summary>
    /// Leaves the list empty but usable, so later loads can add to it again.
    /// </summary>
    private void DestroyExistingSlots()
    {
        // Clean up existing slots
        foreach (UI_ScrollPlayerSlot slot in _scrollPlayerSlotList)
        {
            Destroy(slot.gameObject);
        }
        _scrollPlayerSlotList.Clear();
    }
	
	/// <summary>
	/// objectRenderer is cleared only if the pool transform is found, so a failed despawn keeps the
	/// reference.
	/// </summary>
	private void DisableObjectRenderer()
	{
		if(objectRenderer != null)
		{
			Transform instanceRoot = PoolManager.Pools["ObjectRendererSpawnPool"].transform;
			if(instanceRoot != null)
			{
				PoolManager.Pools["ObjectRendererSpawnPool"].Despawn(objectRenderer.transform, instanceRoot);
				objectRenderer = null;
			}
		}
	}
	
	
	public void InitializePanel()
	{		
		UIMenuController_TopMenuBar2.FindAndSetMenuBarTitle("FREE AGENCY");
		UpdateFreeAgents();
	}
	
	/// <summary>
	/// The first call spawns the renderer from the pool under the instances root; later calls
	/// reactivate the kept instance. If the prefab is missing, it returns early and objectRenderer
	/// stays null.
	/// </summary>
	private void InitPlayerRenderCam()
	{
		if(!objectRenderer)
		{
			Transform prefab = PoolManager.Pools["ObjectRendererSpawnPool"].prefabs["UIObjectRenderer"];
			if(prefab == null)
			{
				Debug.Log("Can't Find THE ObjectRenderer Prefab");
				return;
			}
		
			Transform instance = PoolManager.Pools["ObjectRendererSpawnPool"].Spawn(prefab, Settings.InstacesRootTransform());
			if(instance != null)
			{
				objectRenderer = instance.GetComponent<UIObjectRenderer>();
			}
		}else{
			objectRenderer.gameObject.SetActive(true);
		}
			
		objectRenderer.name = "Free Agent Object Renderer";
		objectRenderer.SetCameraPosition(UIObjectRenderer.CameraPositions.Square);
	}
	

	/// <summary>
	/// A call made while a load is running is dropped rather than queued.
	/// </summary>
	public void UpdateFreeAgents()
	{
		if(_loadingFreeAgents)
			return;
		StartCoroutine(delayLoad());
	}

	private void RetrieveAvailblePlayers()
	{
		_availablePlayers = FreeAgency.RetrieveCombinedFreeAgents();
	}
	
	/// <summary>
	/// If the list comes back empty, FreeAgency is asked to process availability once and the list
	/// is fetched again. The frame yields let the default player and the slot coroutine start on
	/// separate frames. The slot coroutine runs on its own, so this method ends before the slots
	/// exist.
	/// </summary>
	private IEnumerator delayLoad()
	{
		
		RetrieveAvailblePlayers();
		
		if(_availablePlayers.Count == 0)
		{
			FreeAgency.ProcessFreeAgentAvailability();
			RetrieveAvailblePlayers();
		}
		
		_loadingFreeAgents = true;
		yield return null;
		
		LoadDefaultFreeAgent();
		yield return null;
		
		LoadAvailableFreeAgents();

	}
	
	/// <summary>
	/// On an empty list nothing is loaded and the previous detailed player, if any, stays.
	/// </summary>
	private void LoadDefaultFreeAgent()
	{
		// Load Default Player Free Agent
		if(_availablePlayers.Count > 0)
		{
			LoadActiveFreeAgent(_availablePlayers[0]);
		}
	}
	
	/// <summary>
	/// Asking for the ID that is already shown returns without refreshing labels. Otherwise the old
	/// player is unloaded first, so a failed load leaves _activeFreeAgent null. On success, the
	/// UI_PlayerRenderer on this object, the meters and the slot highlight are updated.
	/// </summary>
	private void LoadActiveFreeAgent(int playerID)
	{
		// If A Current Player is active, unload it first
		GameObject go = null;
		if(_activeFreeAgent != null)
		{
			if(_activeFreeAgent.Attributes.PlayerID != playerID)
			{
				PlayerFileManagement.UnloadPlayer(_activeFreeAgent.transform);
				_activeFreeAgent = null;
			}else{
				//Player Already Loaded, return.
				return;
			}
		}
		
		go = PlayerFileManagement.LoadFreeAgent(playerID);
		
		if(go == null)
		{
			Debug.Log("No Free Agent Found");
			return;
		}
		
		_activeFreeAgent = go.GetComponent<FP_Controller_Base>();
		
		UI_PlayerRenderer pr = GetComponent<UI_PlayerRenderer>();
		pr.SetPlayer(_activeFreeAgent, false);
		pr.UpdateUniform(_activeFreeAgent.Attributes.UniformID);
		
		UpdateMetersAndLabels();
		
		SetHighlightedSlot(playerID);
	}
	
	private void UnloadActivePlayer()
	{
		if(_activeFreeAgent == null)
			return;
				
		PlayerFileManagement.UnloadPlayer(_activeFreeAgent.transform);
		_activeFreeAgent = null;
	}
	
	/// <summary>
	/// If duplicate slots match, the last one is taken. The ID leaves _availablePlayers only when a
	/// slot was found. Afterwards the first remaining agent is shown, or a full refresh runs when
	/// none remain.
	/// </summary>
	private void CullPurchasedPlayerFromAvailableList(int playerID)
	{
        UI_ScrollPlayerSlot slotToRemove = null;
        foreach (UI_ScrollPlayerSlot slot in _scrollPlayerSlotList)
        {
            if (slot.playerID == playerID)
            {
                slotToRemove = slot;
            }
        }
        if (slotToRemove)
        {
            _scrollPlayerSlotList.Remove(slotToRemove);
            _availablePlayers.Remove(playerID);
            Destroy(slotToRemove.gameObject);
        }

        if (_availablePlayers.Count > 0)
        {
            LoadActiveFreeAgent(_availablePlayers[0]);
        }
        else
        {
            UpdateFreeAgents();
        }
	}

	
	private void HandleNoFreeAgents()
	{
	}

	/// <summary>
	/// The text is set before the visibility change, so the label never shows stale text.
	/// </summary>
	private void SetScrollWindowMessage(bool isActive, string message)
	{
		scrollWindowMessageLabel.GetComponent<TextMeshProUGUI>().text = message;
		scrollWindowMessageLabel.SetActive(isActive);
	}
	
	public void LoadAvailableFreeAgents()
	{
		StartCoroutine(LoadAvailablePlayers_CR());
	}
	
	/// <summary>
	/// Builds the slots and their thumbnails. An ID that fails to load gets no slot and no render
	/// entry, which keeps the loaded-player list and the slot list aligned by index. Each player
	/// gets one frame for its appearance update before its slot is made, so N players take at least
	/// N frames.
	/// </summary>
	private IEnumerator LoadAvailablePlayers_CR()
	{
		
		// True when the team has 3 or fewer active IDs, for example exactly 3. This later hides QB
		// slots.
		bool only3PlayersOnActiveTeam = PlayerFileManagement.GetTeamActivePlayerIDs().Count > 3 ? false : true; 
		
		SetScrollWindowMessage(true, "Loading...");

        DestroyExistingSlots();
		
		List<GameObject> availblePlayers = new List<GameObject>();
		
		GameObject playerGO = null;
		GameObject slotGO = null;
        UI_ScrollPlayerSlot playerSlot = null;
		FP_PlayerAttributes attr = null;
			
		string playerName = string.Empty;
		
		foreach(int i in _availablePlayers)
		{
			// Attempt To Load Players
			playerGO = PlayerFileManagement.LoadFreeAgent(i);
			
			if(playerGO == null)
			{
				continue;
			}
			
			attr = playerGO.GetComponent<FP_PlayerAttributes>();

            attr.Appearance.UpdateAppearance();

            // Allow a frame for the appearance to update
            yield return null;

			// Instantiate Slot
			slotGO = Instantiate(scrollSlotPrefab) as GameObject;
			slotGO.transform.SetParent(scrollSlotRoot);
			// SetParent keeps world scale by default, so the local scale is reset to match the
			// canvas.
			slotGO.GetComponent<RectTransform>().localScale = Vector3.one;
			slotGO.name = slotGO.name + "-" + i.ToString();
							
			playerSlot = slotGO.GetComponent<UI_ScrollPlayerSlot>();
			
			playerSlot.SetSlotData(attr);

			GT_Helpers.ChangeRenderersLayer(playerGO, "UIObjectRender");
			
			availblePlayers.Add(playerGO);
			_scrollPlayerSlotList.Add(playerSlot);
		}
		
		// Get Appropriate Image Size for Screen
		playerSlot = scrollSlotPrefab.GetComponent<UI_ScrollPlayerSlot>();
		int thumbWidth = (int)playerSlot.playerImage.rectTransform.rect.width;
		int thumbHeight = (int)playerSlot.playerImage.rectTransform.rect.height;
		
		// Render Player Thumbs
		yield return StartCoroutine(objectRenderer.BatchRenderThumbs(availblePlayers, thumbWidth, thumbHeight));
		
		// Thumbnails are returned in the order the players were passed, and are matched to slots
		// by index below.
		List<Texture2D> renderedThumbs = objectRenderer.GetRenderedThumbnails();

        // Different counts would pair thumbnails with the wrong slots. So the load is abandoned:
        // renders cleared, temporary players unloaded, message hidden and flag cleared. The slots
        // stay without thumbnails.
        if (renderedThumbs.Count != _scrollPlayerSlotList.Count)
        {
            Debug.LogError("Rendered Thumbs: " + renderedThumbs.Count + " swapPlayerList Count: " + _scrollPlayerSlotList.Count);
            objectRenderer.ClearRenderedThumbnails();
            foreach (GameObject go in availblePlayers)
            {
                if (go != null)
                {
                    PlayerFileManagement.UnloadPlayer(go.transform);
                }
            }
            SetScrollWindowMessage(false, "Loading...");
            _loadingFreeAgents = false;
            yield break;
        }


        for (int i = 0; i < _scrollPlayerSlotList.Count; i++)
        {
            _scrollPlayerSlotList[i].SetSlotThumbnail(renderedThumbs[i]);

            bool makeActive = true;
            // With 3 or fewer active players, a QB slot is hidden unless its playerID is 1. For
            // example, a QB with ID 5 is hidden while one with ID 1 stays visible.
            if (only3PlayersOnActiveTeam)
            {
                if (_scrollPlayerSlotList[i].playerPosition == FP_PlayerAttributes.Positions.QB)
                {
                    if (_scrollPlayerSlotList[i].playerID != 1)
                    {
                        makeActive = false;
                    }
                }
            }

            _scrollPlayerSlotList[i].gameObject.SetActive(makeActive);
        }

        objectRenderer.ClearRenderedThumbnails();
		
		// Cleanup
		foreach(GameObject go in availblePlayers)
		{
			if(go != null)
			{
				PlayerFileManagement.UnloadPlayer(go.transform);
			}
		}
		
		SetScrollWindowMessage(false, "Loading...");
		
		// The default player was loaded before any slots existed, so its highlight is applied
		// again here.
		if(_activeFreeAgent)
			SetHighlightedSlot(_activeFreeAgent.Attributes.PlayerID);
			
		_loadingFreeAgents = false;
	}
	
	private bool FilterPlayerIfQB(FP_PlayerAttributes attr)
	{
		if(attr.Position == FP_PlayerAttributes.Positions.QB)
		{
			return true;	
		}
		return false;
	}
	
	/// <summary>
	/// Loads from the player table, not the free-agent table, and dresses the player in the career
	/// team's uniform. Returns null when the load fails.
	/// </summary>
	private GameObject LoadAndPrepPlayerForThumbnailRender(int playerID)
	{
		GameObject player = PlayerFileManagement.LoadPlayer(playerID);
		
		if(player == null)
		{
			return null;	
		}
		
		FP_PlayerAttributes attr = player.GetComponent<FP_PlayerAttributes>();
		attr.UniformID = GT_Helpers.UniformIDFromTeamID(Career.Instance.CareerTeamID);
		attr.Appearance.UpdateAppearance();
		
		GT_Helpers.ChangeRenderersLayer(player, "UIObjectRender");
		return player;
	}
	
	/// <summary>
	/// Exactly the matching slot is highlighted and every other slot is reset; an unmatched ID
	/// clears all highlights.
	/// </summary>
	private void SetHighlightedSlot(int playerID)
	{
		if(_scrollPlayerSlotList == null)
			return;
		
		foreach(UI_ScrollPlayerSlot slot in _scrollPlayerSlotList)
		{
			if(slot.playerID == playerID)
			{
				slot.SetSlotDisplayMode(UI_ScrollPlayerSlot.SlotDisplayModes.Highlighted);
			}
			else
			{
				slot.SetSlotDisplayMode(UI_ScrollPlayerSlot.SlotDisplayModes.None);
			}
		}
	}
	
	/// <summary>
	/// Overall is truncated to int, so 0.9 gives 0 and returns "Zero Level". Any positive value is
	/// mapped to a tourney level name in upper case.
	/// </summary>
	private string PlayerLevelText()
	{
		int skillLevel = (int)_activeFreeAgent.Attributes.Overall;
		
		string levelName = "Zero Level";
		
		if(skillLevel > 0)
		{
			levelName = TourneyFileManager.GetLevelName(SkillLevelToTourneyLevelConverter(skillLevel)) + string.Empty;
			levelName = levelName.ToUpper();
		}
		
		return levelName;
	}
	
	private string PlayerPotentialText()
	{
		// The potential level is computed from the raw attribute block, not from Overall.
		int skillLevel = FP_PlayerAttributes.CalcOverallPotentialLevel(_activeFreeAgent.Attributes._attributes);
		
		string potentialLevelName = "Zero Level";
		
		if(skillLevel > 0)
		{
			potentialLevelName = TourneyFileManager.GetLevelName(SkillLevelToTourneyLevelConverter(skillLevel)) + " Potential";
			potentialLevelName = potentialLevelName.ToUpper();
		}
		
		return potentialLevelName;
	}
	
	/// <summary>
	/// Values 1–6 double (3 → 6), values 7–10 add 6 (8 → 14), and any other value passes through
	/// unchanged (11 → 11, 0 → 0).
	/// </summary>
	private int SkillLevelToTourneyLevelConverter(int skillLevel)
	{
		int conversion = skillLevel;
		switch(skillLevel)
		{
			
			case 1: conversion = 2;
				break;
			case 2: conversion = 4;
				break;
			case 3: conversion = 6;
				break;
			case 4: conversion = 8;
				break;
			case 5: conversion = 10;
				break;
			case 6: conversion = 12;
				break;
			case 7: conversion = 13;
				break;
			case 8: conversion = 14;
				break;
			case 9: conversion = 15;
				break;
			case 10: conversion = 16;
				break;
			default:
				break;
			
		}
		
		return conversion;
	}
	
	private void UpdateBioColumnLabels()
	{
		string bio = PlayerFileManagement.GetBiography(_activeFreeAgent.Attributes.PlayerID);
		
		// "\r\n" is listed before "\n" so a Windows line break splits once, instead of leaving an
		// empty piece that would shift the column alternation.
		string[] separators = new string[] {"\r\n", "\n", "[n]", "|"};		
		string[] bios = bio.Split(separators, System.StringSplitOptions.None);
		
		string columnOne = string.Empty;
		string columnTwo = string.Empty;
		
		bool isColumnOne = true;
		
		// Pieces alternate between columns: "A|B|C" gives column one "A\nC\n" and column two
		// "B\n". An empty bio yields one empty piece, so column one becomes "\n".
		foreach(string bioText in bios)
		{
			if(isColumnOne)
			{
				columnOne += bioText + "\n";
			}else{
				columnTwo += bioText + "\n";
			}
			
			isColumnOne = !isColumnOne;
		}
		
		bioLabelColumn1.text = columnOne;
		bioLabelColumn2.text = columnTwo;
	}
	
	/// <summary>
	/// Ignored while loading so slots are not destroyed under the running coroutine; otherwise it
	/// hides this panel and shows "TeamManager".
	/// </summary>
	public void BackButtonPushed()
	{
		if(_loadingFreeAgents)
			return;
		
		DestroyExistingSlots();
        GetComponent<Panel_Base>().HideAndShowTop("TeamManager");
	}
	
	public void ScrollPlayerSelected(int playerID)
	{			
		LoadActiveFreeAgent(playerID);
	}
	
	/// <summary>
	/// Without enough cash nothing happens. The dialogue is only shown here; the purchase itself is
	/// done in Confirm.
	/// </summary>
	public void BuyPlayer()
	{
		if(AccountController.Instance.HasEnoughCash(_activeFreeAgent.Attributes.Cost))
			PanelController2.Instance.ShowConfirmDialogue(gameObject, "Purchase Player", "Purchase " + _activeFreeAgent.Attributes.FirstName + " " + _activeFreeAgent.Attributes.LastName + " For $" + _activeFreeAgent.Attributes.Cost.ToString(), "CANCEL", "BUY", "confirm");
	}
	
	/// <summary>
	/// The notification and the cull read _activeFreeAgent, so they run before anything that
	/// replaces or unloads it.
	/// </summary>
	public void Confirm()
	{			
		AudioController.Play("Unlocked");
		AccountController.Instance.CashWithdrawl(_activeFreeAgent.Attributes.Cost);
		CopyFreeAgentToPlayers();
		
		// Move Player to an available Listing on Depth Chart (Active or Bench) prefering Active Roster
		string moveToDepthChart = "Bench";
		// The returned bool only chooses the wording of the notification.
		if(UIMenuController_TeamManager2.AutoMoveFromBenchToActive(PlayerFileManagement.GetTeamActivePlayerIDs(), PlayerFileManagement.GetTeamBenchPlayerIDs()))
		{
			// Player Was Moved from Bench To Active Roster
			moveToDepthChart = "Active Roster";
		}
				
		Messenger.ReportNotification((_activeFreeAgent.Attributes.FirstName + " " + _activeFreeAgent.Attributes.LastName + " ADDED TO YOUR " + moveToDepthChart).ToUpper());
		
		string playerBodyType = _activeFreeAgent.Attributes.BodyType.ToString();
		string activityLogString = "FA - " + playerBodyType;
		
		CullPurchasedPlayerFromAvailableList(_activeFreeAgent.Attributes.PlayerID);
		UnloadActivePlayer();
		
		UpdateFreeAgents();
	}
	
	/// <summary>
	/// Copies the agent's attributes as a new player row, marks it Active and assigns it to the
	/// current career and team. It then looks up the agent's nFreeAgentID and that record's status.
	/// A NewFreeAgent record is kept and linked to the new player, while any other status deletes
	/// the free-agent row. Returns the new player ID.
	/// </summary>
	private int CopyFreeAgentToPlayers()
	{
		// Just Move the Now Purchased Free Agent into the Players Table
		
		int newPlayerID = PlayerFileManagement.SaveNewPlayerData(_activeFreeAgent.Attributes._attributes);
		
		// Set Active
		PlayerFileManagement.SetPlayerInt("nStatus", (int)FP_PlayerAttributes.PlayerStatus.Active, newPlayerID);
		
		// Store Freeagent ID
		int freeAgentID = PlayerFileManagement.GetFreeAgentInt("nFreeAgentID", _activeFreeAgent.Attributes.PlayerID);
		
		// Assign Player to CareerID and TeamID
		PlayerFileManagement.SetPlayerInt("nCareerID", Career.Instance.CareerID, newPlayerID);
		PlayerFileManagement.SetPlayerInt("nTeamID", Career.Instance.CareerTeamID, newPlayerID);
		
		// The status is read by the stored free-agent ID, not by the agent's PlayerID.
		int currentStatus = PlayerFileManagement.GetFreeAgentInt("nStatus", freeAgentID);
		
		if(currentStatus == (int)FP_PlayerAttributes.PlayerStatus.NewFreeAgent)
		{
			// Re-Pocket Signed free Agent
			PlayerFileManagement.SetPlayerInt("nFreeAgentID", freeAgentID, newPlayerID);
		} else {
			// Remove Player from Table if status != NewFreeAgent
			string fsql = "DELETE FROM FreeAgents WHERE nFreeAgentID = " + freeAgentID.ToString();
			SQLiteQuery squery = new SQLiteQuery(DB.Instance.db, fsql);
			squery.Step();
			squery.Release();
		}
				
		return newPlayerID;
	}
	
	/// <summary>
	/// Meter labels show attributes divided by 10 and floored, so a speed of 87 shows "8".
	/// </summary>
	private void UpdateMetersAndLabels()
	{
		if(_activeFreeAgent == null)
			return;
		
		FP_PlayerAttributes a = _activeFreeAgent.Attributes;
		
		playerName.text = a.FirstName.ToUpper() + " " + a.LastName.ToUpper();
		
		speedMeter.SetMeters(a._attributes._speed, a._attributes._speedP, 0.0f, true);
		speedMeter.meterValueLabel.text = Mathf.Floor(a._attributes._speed * 0.1f).ToString();
		strengthMeter.SetMeters(a._attributes._strength, a._attributes._strengthP, 0.0f, true);
		strengthMeter.meterValueLabel.text = Mathf.Floor(a._attributes._strength * 0.1f).ToString();
				
		// Only receiver, QB and defender positions set the position text and third meter; any
		// other position leaves the previous player's values there.
		if(a.Position == FP_PlayerAttributes.Positions.Receiver1 ||
			a.Position == FP_PlayerAttributes.Positions.Receiver2 ||
			a.Position == FP_PlayerAttributes.Positions.Receiver3)
		{
			playerPosition.text = "RECEIVER";
			catchOrThrowMeter.SetMeters(a._attributes._catch, a._attributes._catchP, 0.0f, true);
			catchOrThrowMeter.meterValueLabel.text = Mathf.Floor(a._attributes._catch * 0.1f).ToString();
			catchOrThrowMeter.meterLabel.text = "CATCH";
		}
		
		if(a.Position == FP_PlayerAttributes.Positions.QB)
		{
			playerPosition.text = "QUARTERBACK";
			catchOrThrowMeter.SetMeters(a._attributes._throwPower, a._attributes._throwPowerP, 0.0f, true);
			catchOrThrowMeter.meterValueLabel.text = Mathf.Floor(a._attributes._throwPower * 0.1f).ToString();
			catchOrThrowMeter.meterLabel.text = "THROW PWR";
		}
		
		if(a.Position == FP_PlayerAttributes.Positions.DB1 || 
			a.Position == FP_PlayerAttributes.Positions.DB2 || 
			a.Position == FP_PlayerAttributes.Positions.DB3 || 
			a.Position == FP_PlayerAttributes.Positions.LB )
		{
			playerPosition.text = "DEFENDER";
			catchOrThrowMeter.SetMeters(a._attributes._tackle, a._attributes._tackleP, 0.0f, true);
			catchOrThrowMeter.meterValueLabel.text = Mathf.Floor(a.Tackle * 0.1f).ToString();
			catchOrThrowMeter.meterLabel.text = "TACKLE";
		}

        if (statsWheel != null)
            statsWheel.SetStatsWheelValue((int)a.Overall, false);
		
		string status = "$" + _activeFreeAgent.Attributes.Cost.ToString("#,###");
		costLabel.text = status;
		lockedCostLabel.text = status;
		
		UpdateBioColumnLabels();
		playerLevelLabel.text = PlayerLevelText();
		playerPotentialLabel.text = PlayerPotentialText();
		
		bool playerLockedForCurrentCareer = false;
		
		lockedButtomMessage.text = "UNLOCKED AT LEVEL " + a._attributes._minAvailForSale.ToString();
		
		// A player is locked only if it is a NewFreeAgent and its unlock level is above the career
		// level. For example, unlock level 12 at career level 10 disables buying and shows the
		// locked cost panel in place of the normal one.
		if(a._attributes._status == (int)FP_PlayerAttributes.PlayerStatus.NewFreeAgent)
		{
			// If you haven't reached min limit 10-16
			if(a._attributes._minAvailForSale > Career.Instance.CareerLevel)
			{
				playerLockedForCurrentCareer = true;	
			}
		}
				
		purchaseButton.interactable = !playerLockedForCurrentCareer;
		
		costLabel.rectTransform.parent.gameObject.SetActive(!playerLockedForCurrentCareer);
		lockedCostLabel.rectTransform.parent.gameObject.SetActive(playerLockedForCurrentCareer);
	}
}
