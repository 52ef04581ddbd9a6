using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

///<summary>
/// Provides controller functionality to manage the iteration of plays on the playbook.
///</summary>
public class UIMenuController_Plays2 : UIMenuController_Base {

	public Transform playPanelRoot;
	
	private List<PlayPreview2> _playPreviewList;
	
	public GameObject statsButton;
	public GameObject backButton;
	public GameObject EveryplayButton;
	public GameObject unlockPlaysButton;
	public GameObject flipPlayButton;
	public GameObject flipLightText;
	public GameObject flipDarkText;
	public GameObject shortToggle;
	public GameObject mediumToggle;
	public GameObject longToggle;
	public TextMeshProUGUI priceLabel;

    public bool useTestOverrides;
    public bool simulateActivePlaybook;
    public bool showAllPlaysInEditor;
    public bool showReplaysInEditor;
    public bool playbookNeedsToBeReset;

	// more an order than a group
	public enum PlayTypes
	{
		None,
		Short,
		Medium,
		Long
	}
	private PlayTypes _playTypes = PlayTypes.Short;

	private bool _playsFlipped = false;

	//---------------------------------------------------------------------------------------------------------------------
	private void Awake()
	{
		CopyMissingPlaysToPlaybook();
	}
	private void Start()
	{
		InitializePlaybookToggles();
	}
	//---------------------------------------------------------------------------------------------------------------------
	override public void OnEnable()
	{
		base.OnEnable();

        if (!playbookNeedsToBeReset )
        {
            Debug.Log("Starting with the Short Plays!!!!");
            InitializePlaybookToggles();
            playbookNeedsToBeReset = false;
            _playTypes = PlayTypes.Short;
        }
		UpdatePlays( _playTypes);
        UpdateToolBar();

    }
    
	public void InitializePlaybookToggles()
	{
		InitializePlaybookToggles(PlayTypes.Short);
	}

	public void InitializePlaybookToggles( PlayTypes playType)
	{	
		_playTypes = playType;
		
		GameObject toggleToCheck = shortToggle;
		var toggles =  GetComponentsInChildren<Toggle>();
		foreach( Toggle tog in toggles){
			tog.isOn = false;
		}
		
		if( _playTypes == PlayTypes.Medium ){
			toggleToCheck = mediumToggle;
		}
		if( _playTypes == PlayTypes.Long){
			toggleToCheck = longToggle;
		}		
		Toggle comp = toggleToCheck.GetComponent<Toggle>();
		
		if( comp){
			comp.isOn = true;
		}
	}
	
	public void UpdateToolBar()
	{
		
        bool activePlaybook = false;
        bool purchaseOptionsExpired = true;

        if (GT_GameModeController.Instance.CurrentGameMode != GT_GameModeController.GameModes.StandardGame)
        {
            activePlaybook = true;
            purchaseOptionsExpired = false;
        }

        if (Application.isEditor && useTestOverrides)
        {
            if (simulateActivePlaybook)
            {
                purchaseOptionsExpired = true;
            }
            else
            {
                purchaseOptionsExpired = false;
                activePlaybook = true;
            }
        }

        if (activePlaybook)
        {
            InitializePlaybookToggles();
        }

        UpdateEveryplayButton(purchaseOptionsExpired);
        UpdatePurchaseAllPlaysButton();

        ToggleStatsBackButton(purchaseOptionsExpired);

        SetUnlockAllPlaysPrice();
	}


	private void UpdateEveryplayButton(bool activePlaybook)
	{
        bool buttonActive = false;

        if (activePlaybook && GT_EveryplayController.IsEveryplayActive())
        {
            buttonActive = true;
        }

        if (Application.isEditor && useTestOverrides)
        {
            buttonActive = showReplaysInEditor;
        }

        FindAndSetChildActive(EveryplayButton.transform, "Layout", buttonActive);

    }

    private void UpdatePurchaseAllPlaysButton()
	{

        bool buttonActive = true;

        if( Unibiller.GetPurchaseCount("gt2_playbook_all") > 0)
		{
            buttonActive = false;
        }

        if( Application.isEditor && useTestOverrides ){
            buttonActive = showAllPlaysInEditor;
        }

        FindAndSetChildActive(unlockPlaysButton.transform, "Layout", buttonActive);
    }
    private void SetUnlockAllPlaysPrice()
    {
        PurchasableItem item = Unibiller.GetPurchasableItemById("gt2_playbook_all");
        if( item != null )
        {            
            priceLabel.text = item.localizedPriceString;
        }
    }
	
	public void ToggleStatsBackButton(bool showStats)
	{
		statsButton.SetActive( showStats );
		backButton.SetActive( !showStats );
	}
	
	
	private void FindAndSetChildActive(Transform root, string childName, bool isActive )
	{
		Transform trans = root.transform.FindChild(childName);
		if( trans != null ){
			trans.gameObject.SetActive(isActive);
			
			var button = root.GetComponent<Button>();
			if( button != null ){
				button.interactable = isActive ;
			}
		} 
	}
	
	/// <summary>
	/// Toggle panel references
	/// </summary>
	/// <param name="toggleActive">Only process if toggle is active.</param>
	public void ShowShortPlaybook(bool toggleActive)
	{
		if( toggleActive ) UpdatePlays(PlayTypes.Short);
	}
	public void ShowMediumPlaybook(bool toggleActive)
	{
		if( toggleActive ) UpdatePlays(PlayTypes.Medium);
	}
	public void ShowLongPlaybook(bool toggleActive)
	{
		if( toggleActive ) UpdatePlays(PlayTypes.Long);
	}	

	public void ForceUpdatePlaysAfterPurchase()
	{
		UpdateToolBar();
		UpdatePlays( _playTypes);
	}
	/// <summary>
	/// Updates the plays. Also used by the panel toggle buttons
	/// </summary>
	public void UpdatePlays( PlayTypes playType = PlayTypes.Short )
	{		
		_playTypes = playType;
		
		AssignPlayPreviewSlots();
		
		var playList = FetchPlays(playType);
		
		int randIndex =  Random.Range( 1, playList.Count );	// Start at one because 0 may be the negator
		_playPreviewList[0].SetAndUpdatePlay(playList[randIndex],_playsFlipped,true,true );

		for( int i = 1; i < _playPreviewList.Count ; i++ )
		{
			_playPreviewList[i].SetAndUpdatePlay(playList[i],_playsFlipped,false,true );
		}
	}
	
	private void LogPlayList(List<int> playList)
	{
		string str = string.Empty;
		for( int i = 0 ; i < playList.Count; i++){
			str += "( "+i+" : "+playList[i]+" ), ";
		}
		Debug.Log("List Count: "+playList.Count+" - "+str);
	}

	/// <summary>
	/// Gets a range of ordinal plays.
	/// </summary>
	/// <returns>List of play IDs, including a -1 for the play negator.</returns>
	/// <param name="playTypes">Play types.</param>
	public List<int> FetchPlays(PlayTypes playTypes = PlayTypes.Short)
	{
		List<int> playList = new List<int>();

		int lowIndex;
		int highIndex;
		if( playTypes == PlayTypes.Short){
			lowIndex = 1;
			highIndex =  11;
		}else if( playTypes == PlayTypes.Medium ){
			lowIndex = 13;
			highIndex =  23;
		}else {
			lowIndex = 25;
			highIndex =  35;
		}
		
		playList.Add(-1);	// The Hail Marry for UI consistency sake
		for( int i = lowIndex ; i <=  highIndex ; i ++)
        {
            playList.Add(i);
        }

        return playList;
	}
	
	/// <summary>
	/// Gets a list of panels we are going to load into with play data.
	/// </summary>
	private void AssignPlayPreviewSlots()
	{
		if( _playPreviewList == null ){
			_playPreviewList = new List<PlayPreview2>();	
		}
		_playPreviewList.Clear();
		
		var playSlots = playPanelRoot.GetComponentsInChildren<PlayPreview2>();
		foreach( var play in playSlots)
        {
			_playPreviewList.Add(play);
		}        
		
	}
	
	//---------------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// Shows any stats collected this game.
	/// </summary>
	public void ShowStats()
	{
		PanelController2.Instance.ShowGameSummaryPanel(UIMenuController_GameSummary2.ControllerModes.InGameStats, false);
		Time.timeScale =  0;
	}
	
	//=========================================================================================================
	/// <summary>
	/// We populate the playbook with plays.  If you prebuilt the table with all plays,
	/// then update any previews that don't exist in the playbook.
	/// </summary>
	private void CopyMissingPlaysToPlaybook()
	{
		string cmd = "INSERT INTO Playbook (nPlayID)  SELECT PlayDefinitions.nPlayID FROM PlayDefinitions WHERE PlayDefinitions.nPlayID NOT IN (SELECT Playbook.nPlayID FROM Playbook)";
		
		var q = new SQLiteQuery(DB.Instance.db, cmd);
		q.Step();
		q.Release ();
	}
	
	//---------------------------------------------------------------------------------------------------------------------
	public static void PrepareInitialPlayStatus()
	{
		// SET ALL PLAYS TO UN-UNLOCKED
		string cmd = string.Empty;

		cmd = "UPDATE Playbook SET nPlayStatus = 0";
		var q = new SQLiteQuery(DB.Instance.db, cmd);
		q.Step();
		q.Release ();
		
		cmd = "UPDATE Playbook SET nPlayStatus = 2 WHERE nPlayID BETWEEN 1 AND 2";
		q = new SQLiteQuery(DB.Instance.db, cmd);
		q.Step();
		q.Release ();
		
		cmd = "UPDATE Playbook SET nPlayStatus = 2 WHERE nPlayID BETWEEN 13 AND 14;";
		q = new SQLiteQuery(DB.Instance.db, cmd);
		q.Step();
		q.Release ();
		
		cmd = "UPDATE Playbook SET nPlayStatus = 2 WHERE nPlayID BETWEEN 25 AND 25;";
		q = new SQLiteQuery(DB.Instance.db, cmd);
		q.Step();
		q.Release ();
	}
	
	//---------------------------------------------------------------------------------------------------------------------
	public static void UnlockAllPlays()
	{
		string cmd = "UPDATE Playbook SET nPlayStatus = 2";
		var q = new SQLiteQuery(DB.Instance.db, cmd);
		q.Step();
		q.Release ();
	}

	/// <summary>
	/// Used by the purchasing system to let us know the user has completed a payment transaction.
	/// </summary>
	public static void UnlockAllPlaysAndUpdateUI()
	{
		UnlockAllPlays();

		// Check to see if the playbook panel is on, hen update it
		GameObject playbook = PanelController2.Instance.FetchPanelGameObject("Playbook");
		if( playbook != null)
        {
			playbook.SendMessage("ForceUpdatePlaysAfterPurchase",SendMessageOptions.DontRequireReceiver);
		}

    }

	/// <summary>
	/// User clicked on back button.
	/// </summary>
	public void BackToTeamManager()
	{
		PanelController.Instance.DismissPanel("Panel-Playbook");
		PanelController.Instance.ShowPanelBackwards("Panel-TeamManager");
	}
	
	/// <summary>
	/// The player toggled the flipped plays.
	/// </summary>
	public void FlipTogglePressed()
	{
		_playsFlipped = !_playsFlipped;
		UpdateFlipToggleDisplay( _playsFlipped);
		UpdatePlays(_playTypes);
	}	
	
	/// <summary>
	/// Illuminates the appropriate lettering on/off letting the user know whether the 
	/// panel is showing currently showing standard (right) or flipped (left) plays.
	/// </summary>
	/// <param name="flipped">If set to <c>true</c> flipped.</param>
	public void UpdateFlipToggleDisplay( bool flipped)
	{
		flipLightText.SetActive(flipped);
		flipDarkText.SetActive(!flipped);	
	}
	
	//#############################################################################
	// IAP CODING
	
	public void PurchasePlaybook()
	{
		SIS.IAPManager.PurchaseConsumableProduct("gt2_playbook_all");
	}
	
	//#############################################################################
	// EVERYPLAY CODING
	
	private void CheckEveryplayButtonEnabled()
	{
		
	}
	
	public void EveryplayButtonPressed()
	{	
		GT_EveryplayController.ShowLastRecording();
        if( !GT_EveryplayController.Instance.IsReplayAvailable)
        {
            return;
        }
    }

    public bool IsPlayModeLive()
    {
        if (GT_GameModeController.Instance.CurrentGameMode == GT_GameModeController.GameModes.Menu)
        {
            return false;
        }
        return true;            
    }
}
