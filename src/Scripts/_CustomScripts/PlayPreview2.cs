using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class PlayPreview2 : MessengerEnabledBehavior
{
    //State Defs
    public enum PlayStatus
    {
        Locked,
        Building_NotUsed,
        Active,
        RandomPlay,
        RandomPlayLocked,
    }

    public enum PlayType
    {
        Short,
        Medium,
        Long
    }

    //Public Vars
    public GameObject playDrawArea;
    public TextMeshProUGUI playNameLabel;
    public UnityEngine.UI.Image backgroundFieldColor;
    public UnityEngine.UI.Image greenGradient;
    public CanvasGroup linesCanvasGroup;
    public Transform lineOfScrimmage;
    public GameObject priceGroup;
    public GameObject lastPlayGroup;
    public GameObject randomPlayGroup;
    public TextMeshProUGUI priceText;


    public PlayStatus playStatus;
    public PlayType playType;

    //Private Vars
    private bool flipPlay;
    private bool _livePlayMode = false;
    private OffensivePlay _currentPlay;
    private List<UnityEngine.UI.Image> _xRouteSprites;
    private List<UnityEngine.UI.Image> _yRouteSprites;
    private List<UnityEngine.UI.Image> _zRouteSprites;
    private List<UnityEngine.UI.Image> _playerIcons;
    private UnityEngine.UI.Image _lineSpritePrefab;
    [SerializeField]
    private int currentPlayNum = 0;
    private bool _randomPlay = false;
    private bool _randomPlayDisabled = false;
    private bool _updateOnEnable = false;

    private float _routeMultiplier = 1.0f;
    private float _xSpreadMultiplier = 1.6f;
    private float _pixelRation = 1;

    //Public Properties
    public int CurrentPlayNum { get { return currentPlayNum; } set { currentPlayNum = value; } }


    void Start()
    {
    }

    public override void OnEnable()
    {
        //Mark Layout rebuild needed
        UnityEngine.UI.LayoutRebuilder.MarkLayoutForRebuild(GetComponent<RectTransform>());
        CheckAndUpdateRandomPlayDisabled();
        base.OnEnable();
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    void CheckAndUpdateRandomPlayDisabled()
    {
        if (playStatus == PlayStatus.RandomPlay)
        {
            if (PlaybookPurchased())
            {
                if (_randomPlayDisabled)
                {
                    _randomPlayDisabled = false;
                    UpdatePlay(true);
                }

                return;
            }

            if (HasEnoughCashForRandomPlay())
            {
                if (_randomPlayDisabled)
                {
                    _randomPlayDisabled = false;
                    UpdatePlay(true);
                }

                _randomPlayDisabled = false;
            }
            else
            {
                if (!_randomPlayDisabled)
                {
                    _randomPlayDisabled = true;
                    UpdatePlay(true);
                }

                _randomPlayDisabled = true;
            }
        }
    }

    #region "Play Preview Functions"
    public void RefreshPlay()
    {
        UpdatePlay();
    }

    public void FlipAndRefreshPlay(bool playFlipped)
    {
        FlipPlay(playFlipped);
        RefreshPlay();
    }

    public void FlipPlay(bool playFlipped)
    {
        flipPlay = playFlipped;
        _currentPlay.Flipped = flipPlay;
    }

    public void SetAndUpdatePlay(int playNum, bool isFlipped = false, bool isRandom = false, bool forceReload = false)
    {
        flipPlay = isFlipped;
        _currentPlay.Flipped = flipPlay;
        currentPlayNum = playNum;
        _randomPlay = isRandom;
        UpdatePlay(forceReload);
    }


    public void UpdatePlay(bool forceReload = false)
    {
        StartCoroutine(UpdatePlay_CR(forceReload));
    }

    IEnumerator UpdatePlay_CR(bool forceReload)
    {
        //Check RouteMultiplier
        UpdateRouteMultiplier();

        if (_currentPlay.XRoute == 0 || forceReload)
        {
            //First preview has not been loaded
            if (_currentPlay.PlayName == string.Empty)
                Debug.Log("Current Play: " + _currentPlay.PlayID);

            _currentPlay = OffensivePlaybook.LoadOffensivePlay(currentPlayNum);
        }
        
        playStatus = (PlayStatus)_currentPlay.PlayStatus;

        if (_randomPlay)
        {
            _currentPlay.PlayName = "COACH'S CHOICE";
            playStatus = PlayStatus.RandomPlay;
        }
        else if (IsTournamentGame())
            playStatus = PlayStatus.Active;


        //Default Flipped to False
        _currentPlay.Flipped = flipPlay;

        UpdateRoutes();
        AddQBIcon();
        UpdateStatus();
        UpdatePlayColors();
        UpdateLastPlay();

        //Name
        playNameLabel.text = _currentPlay.PlayName.ToUpper();

        yield return null;
    }

    void UpdateLastPlay()
    {
        SetAsLastPlay(false);

        //Force Disable Last Play
        if (_randomPlay)
            return;

        if (IsPlayModeLive())
        {
            if (currentPlayNum == Team_Offense.Instance.CurrentPlay.PlayID)
                SetAsLastPlay(true);
        }
    }

    void UpdateRoutes()
    {
        if (_playerIcons != null)
            DespawnImageList(_playerIcons);
        else
            _playerIcons = new List<UnityEngine.UI.Image>();

        //X Routes
        if (_xRouteSprites != null)
            DespawnImageList(_xRouteSprites);

        _xRouteSprites = DrawRoute(_currentPlay.XRoute, 1, _currentPlay.XRouteStartPos);

        //Y Routes
        if (_yRouteSprites != null)
            DespawnImageList(_yRouteSprites);
        var ytest = _currentPlay.YRouteStartPos;
        _yRouteSprites = DrawRoute(_currentPlay.YRoute, 1, ytest);

        //Z Routes
        if (_zRouteSprites != null)
            DespawnImageList(_zRouteSprites);

        _zRouteSprites = DrawRoute(_currentPlay.ZRoute, 1, _currentPlay.ZRouteStartPos);
    }

    List<UnityEngine.UI.Image> ClearImageList(List<UnityEngine.UI.Image> imageList)
    {
        if(imageList != null)
            DespawnImageList(imageList);
        else
            imageList = new List<UnityEngine.UI.Image>();

        return imageList;
    }

    void UpdateRouteMultiplier()
    {
        RectTransform rt = playDrawArea.GetComponent<RectTransform>();
        _routeMultiplier = rt.rect.height / 20;
    }

    void UpdatePlayColors()
    {
        randomPlayGroup.SetActive(false);
        if (playStatus == PlayStatus.Active)
        {
            SetAllRoutesWithDifferentColors();


            //lines
            backgroundFieldColor.color = GT_Colors.GTPlayGreenField;
            greenGradient.color = GT_Colors.GTPlayGreenGradient;
            linesCanvasGroup.alpha = 0.45f;

        }
        else if (playStatus == PlayStatus.RandomPlay)
        {
            SetAllRouteColors(Color.clear);
            backgroundFieldColor.color = _randomPlayDisabled ? GT_Colors.GTPlayGreyField : GT_Colors.GTPlayGoldField;
            greenGradient.color = _randomPlayDisabled ? GT_Colors.GTPlayGreyGradient : GT_Colors.GTPlayGoldGradient;
            gameObject.GetComponent<UnityEngine.UI.Button>().interactable = !_randomPlayDisabled;
            linesCanvasGroup.alpha = 0.15f;

            randomPlayGroup.SetActive(true);
        }
        else
        {
            SetAllRouteColors(GT_Colors.GTRouteGrey);
            backgroundFieldColor.color = GT_Colors.GTPlayGreyField;
            greenGradient.color = GT_Colors.GTPlayGreyGradient;
            linesCanvasGroup.alpha = 0.15f;

        }
    }

    public void SetAllRoutesWithDifferentColors()
    {
        SetRouteColor(_xRouteSprites, GT_Colors.XRoute);
        SetRouteColor(_yRouteSprites, GT_Colors.YRoute);
        SetRouteColor(_zRouteSprites, GT_Colors.ZRoute);
        SetRouteColor(_playerIcons, Color.white);
    }

    public void SetAllRouteColors(Color color)
    {
        SetRouteColor(_xRouteSprites, color);
        SetRouteColor(_yRouteSprites, color);
        SetRouteColor(_zRouteSprites, color);
        SetRouteColor(_playerIcons, color);
    }

    protected override IEnumerator PlayerReward(int nPlayer, string sType, int nRewardRef)
    {
        yield return base.PlayerReward(nPlayer, sType, nRewardRef);
        if(sType.Equals("PLAY") && CurrentPlayNum == nRewardRef)
        {
            FinishBuilding();
        }
    }
    #endregion

    #region "Base Graphics Methods"

    void DespawnImageList(List<UnityEngine.UI.Image> routeList)
    {
        PathologicalGames.SpawnPool spawnPoolScript = null;
        if (!PathologicalGames.PoolManager.Pools.TryGetValue("UISpawnPool", out spawnPoolScript))
        {
            Debug.Log("Spawn Pool Is Null)");
            return;
        }


        Transform spawnPoolTransform = spawnPoolScript.transform;

        foreach (UnityEngine.UI.Image img in routeList)
        {
            if (spawnPoolScript.IsSpawned(img.transform))
            {
                PathologicalGames.PoolManager.Pools["UISpawnPool"].Despawn(img.transform, spawnPoolTransform);
            }
        }

        routeList.Clear();
    }

    void SetRouteColor(List<UnityEngine.UI.Image> routeList, Color color)
    {
        foreach (UnityEngine.UI.Image img in routeList)
        {
            img.color = color;
        }
    }

    void SetPrice(int cost)
    {
        priceText.text = cost.ToString("#,###");
    }

    //////////////////////////////////
    // Drawing the Players     //
    //////////////////////////////////

    List<UnityEngine.UI.Image> DrawRoute(int route, int routeVersion, Vector3 routeStartPos)
    {
        float zOffset = -10;
        List<UnityEngine.UI.Image> routePieces = new List<UnityEngine.UI.Image>();

        //Setup Start Position (Translated)
        float normalFieldOffset = (routeStartPos.z + .5f) * -1;

        routeStartPos.x *= _xSpreadMultiplier;

        UnityEngine.UI.Image ballLocation = GetPlayerCircle();
        ballLocation.rectTransform.anchoredPosition = new Vector3(routeStartPos.x * _routeMultiplier, normalFieldOffset * _routeMultiplier, 0);
        _playerIcons.Add(ballLocation.GetComponent<UnityEngine.UI.Image>());

        //Move to route values which are the opposite y value to the 2D client version
        routeStartPos.z = routeStartPos.z * -1;

        List<WayPoint> routeWayPoints = FP_Routes.RetrieveRouteFromDB(route, routeVersion, routeStartPos, false);

        // Set up the junk for 3D World
        Vector3 temp = routeStartPos;
        routeStartPos.y = temp.z;

        routeStartPos.z = 0;

        //Prevent from 1 WayPoint Routes
        if (routeWayPoints.Count < 2)
        {
            return routePieces;
        }


        UnityEngine.UI.Image curLinePiece = null;
        float patternAngle = 0;
        float internalAngle = 0;
        float rotAngle = 0;
        float lengthOfRoutePiece = 0;
        float scalar = 3f;
        Vector3 prevWayPoint = routeStartPos * this._routeMultiplier;
        Vector3 nextWayPoint = Vector3.zero;
        Vector3 drawVector = Vector3.zero;
        RectTransform rT = null;

        // For each waypoint...
        for (int i = 1; i < routeWayPoints.Count; ++i)
        {
            nextWayPoint = new Vector3(routeWayPoints[i].WayPointPosition.x, routeWayPoints[i].WayPointPosition.z, 0) * this._routeMultiplier;

            //Get the linePiece from the Prefab Pool
            curLinePiece = GetNewLineImage();
            curLinePiece.rectTransform.localPosition = prevWayPoint;

            drawVector = nextWayPoint - prevWayPoint;

            if (i == routeWayPoints.Count - 1)
            {
                if (drawVector.y == 0)
                {
                    if (drawVector.magnitude > 4.0f * this._routeMultiplier)
                        nextWayPoint = prevWayPoint + drawVector.normalized * 2.0f * this._routeMultiplier;
                }

                //Reruculate
                drawVector = nextWayPoint - prevWayPoint;

                if (drawVector.magnitude > 6.0f * this._routeMultiplier)
                    nextWayPoint = prevWayPoint + drawVector.normalized * 5.5f * this._routeMultiplier;
            }

            //Reruculate
            drawVector = nextWayPoint - prevWayPoint;

            //Get the base angle of a vertical line
            internalAngle = Vector3.Angle(Vector3.right, drawVector.normalized);

            //Get angle
            patternAngle = 0;

            // If top left quadrant.
            if (drawVector.y < 0)
            {
                // 2 + 3rd quadrants aka left
                if (drawVector.x > 0)
                {
                    patternAngle = (float)180;
                }
            }
            else // Bottom right quadrant.
            {
                patternAngle = (float)-90;
            }
            rotAngle = internalAngle + patternAngle;

            //Set Position and Allign Piece
            rT = curLinePiece.GetComponent<RectTransform>();

            lengthOfRoutePiece = drawVector.magnitude;

            lengthOfRoutePiece += scalar;

            rT.sizeDelta = new Vector2((float)6, lengthOfRoutePiece);

            //apply the angle
            rT.localRotation = Quaternion.Euler(0, 0, rotAngle);

            //Add to the array
            routePieces.Add(curLinePiece);

            //Move
            prevWayPoint = nextWayPoint;

            routePieces.Add(curLinePiece);
        } // end for route stuff.

        //Setup Arrowhead for final waypoint
        UnityEngine.UI.Image arrowHead = GetArrowHead();
        arrowHead.rectTransform.anchoredPosition = prevWayPoint;

        arrowHead.transform.localRotation = Quaternion.Euler(0, 0, rotAngle);

        //add the arrow to the array
        routePieces.Add(arrowHead.GetComponentInChildren<UnityEngine.UI.Image>());

        return routePieces;
    }

    UnityEngine.UI.Image GetNewLineImage()
    {
        Transform t = PathologicalGames.PoolManager.Pools["UISpawnPool"].prefabs["LinePrefab"];

        Transform transform = PathologicalGames.PoolManager.Pools["UISpawnPool"].Spawn(t);

        transform.SetParent(lineOfScrimmage.transform, false);
        transform.gameObject.SetActive(true);

        UnityEngine.UI.Image returnImage  = transform.GetComponent<UnityEngine.UI.Image>();
        returnImage.gameObject.SetActive(true);
        returnImage.rectTransform.localScale = Vector3.one;
        returnImage.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.0f);

        return returnImage;
    }

    UnityEngine.UI.Image GetArrowHead()
    {

        Transform t = PathologicalGames.PoolManager.Pools["UISpawnPool"].prefabs["ArrowheadPrefab"];

        Transform transform = PathologicalGames.PoolManager.Pools["UISpawnPool"].Spawn(t);

        transform.SetParent(lineOfScrimmage.transform, false);
        transform.gameObject.SetActive(true);

        UnityEngine.UI.Image returnImage = transform.GetComponent<UnityEngine.UI.Image>();

        return returnImage;
    }

    UnityEngine.UI.Image GetPlayerCircle()
    {
        Transform t = PathologicalGames.PoolManager.Pools["UISpawnPool"].prefabs["PlayerCirclePrefab"];

        Transform transform = PathologicalGames.PoolManager.Pools["UISpawnPool"].Spawn(t);

        transform.SetParent(lineOfScrimmage.transform, false);
        transform.gameObject.SetActive(true);

        UnityEngine.UI.Image returnImage = transform.GetComponent<UnityEngine.UI.Image>();

        return returnImage;
    }
    #endregion

    void FinishBuilding()
    {
        playStatus = PlayStatus.Active;
        OffensivePlay.SetOffensivePlaybookInt("nPlayStatus", (int)PlayStatus.Active, CurrentPlayNum);
        UpdatePlay(true);
        UpdateStatus();
        UpdatePlayColors();
    }

    protected override IEnumerator UpdatePlayUpgradeStatus(int playID, float fStatus)
    {
        yield return base.UpdatePlayUpgradeStatus(playID, fStatus);
        if (playID == CurrentPlayNum && fStatus >= 1.0f)
        {
            FinishBuilding();
        }
    }

    public void SetAsLastPlay(bool active = false)
    {
        lastPlayGroup.SetActive(active);
    }

    void UpdateStatus()
    {
        switch (playStatus)
        {
            case PlayStatus.Locked:
                priceGroup.SetActive(true);
                break;
            case PlayStatus.Active:
                priceGroup.SetActive(false);
                break;
            case PlayStatus.RandomPlay:
                priceGroup.SetActive(true);
                break;
            default:
                break;
        }

        //Get Price
        if (playStatus != PlayStatus.RandomPlay)
            SetPrice(_currentPlay.PlayCost);
        else
        {
            var coachPlayPrice = RCPrefs.GetEncryptedInt("CoachPlayCost", 25);

            if (PlaybookPurchased())
                coachPlayPrice = 0;

            if (coachPlayPrice <= 0)
                priceGroup.SetActive(false);
            else
                SetPrice(coachPlayPrice);
        }
    }
    #region "Button Bank"

    public void PlaySelected()
    {
        switch (playStatus)
        {
            case PlayStatus.Locked:
                PurchasePlay();
                break;

            case PlayStatus.Active:
                LaunchPlay();
                break;
            case PlayStatus.RandomPlay:
                RandomPlaySelected();
                break;
            default:
                break;
        }
    }

    bool HasEnoughCashForRandomPlay()
    {
        int cost = RCPrefs.GetEncryptedInt("CoachPlayCost", 25);
        if (AccountController.Instance.Cash > cost)
            return true;

        return false;
    }

    void RandomPlaySelected()
    {
        if (GT_GameModeController.Instance.CurrentGameMode != GT_GameModeController.GameModes.StandardGame)
            return;

        int cost = RCPrefs.GetEncryptedInt("CoachPlayCost", 25);
        if (AccountController.Instance.Cash > cost)
        {
            AccountController.Instance.CashWithdrawl(cost);
            AudioController.Play("CoachChoice");
            LaunchPlay();
        }
    }

    void LaunchPlay()
    {
        if (IsPlayModeLive())
        {
            Team_Offense.Instance.SetPlay(_currentPlay);
            GameplayController_Base.Instance.PassSelected();
        }
    }

    void LaunchRandomPlay()
    {


    }

    void PurchasePlay()
    {
        if (AccountController.Instance.HasEnoughCash(_currentPlay.PlayCost))
        {
            PanelController2.Instance.SetMenuBarVisible(true);
            PanelController2.Instance.ShowConfirmDialogue(gameObject, "PURCHASE PLAY", "Purchase Play for $" + _currentPlay.PlayCost.ToString());
        }
    }

    void PurchasePlayConfirmed()
    {
        bool isLive = false;
        if (GT_GameModeController.Instance.CurrentGameMode != GT_GameModeController.GameModes.Menu &&
            SceneScript_Base.Instance.CurrentState == SceneScript_Base.SceneStates.GameRunning)
        {
            isLive = true;
        }


        if (isLive)
        {
            PanelController2.Instance.SetMenuBarVisible(false);
        }


        //Turn Playbook on as Live
        AudioController.Play("Unlocked");
        AccountController.Instance.CashWithdrawl(_currentPlay.PlayCost);
        playStatus = PlayStatus.Active;

        OffensivePlay.SetOffensivePlaybookInt("nPlayStatus", (int)PlayStatus.Active, CurrentPlayNum);

        UpdatePlay(true);
        UpdateStatus();
        UpdatePlayColors();
    }

    void ForceAllPlaysReload()
    {

    }
    void PurchaseNowConfirmed() //not yet used
    {
        PanelController.Instance.SetMenuBarVisible(false);
        PanelController2.Instance.SetHUDVisible(true, false);

        //Set Playbook to LIVE
        FinishBuilding();

        //Half Price Based on Yardage
        AccountController.Instance.CashWithdrawl(_currentPlay.PlayCost / 2);

        //Send Event
        Messenger.ReportGenericEvent(Messenger.GenericEvents.ForceCompletePlayUpgrade, CurrentPlayNum);
    }

    //GUI Buttons
    public void Confirm()
    {
        Time.timeScale = 1;

        print("PlayStatus: " + playStatus.ToString());

        switch (playStatus)
        {

            case PlayStatus.Locked:
                PurchasePlayConfirmed();
                break;

            case PlayStatus.Building_NotUsed:
                break;


            case PlayStatus.Active:
            case PlayStatus.RandomPlay:
            default:
                break;
        }
    }

    public void Cancel()
    {
        Debug.Log("Need to fix this");
        bool isLive = false;
        if (isLive)
        {
            PanelController2.Instance.SetMenuBarVisible(false);
        }


        Time.timeScale = 1;
    }

    public void NextPlay()
    {
        if (currentPlayNum < 36)
        {
            currentPlayNum++;
        }
        else
        {
            currentPlayNum = 1;
        }

        //Refresh Page
        UpdatePlay(true);
    }

    public void LastPlay()
    {
        if (currentPlayNum > 1)
        {
            currentPlayNum--;
        }
        else
        {
            currentPlayNum = 36;
        }

        //Refresh Page
        UpdatePlay(true);
    }

    #endregion

    public void SetLivePlayMode(bool isLive)
    {
        _livePlayMode = isLive;
    }

    public bool IsPlayModeLive()
    {
        if (GT_GameModeController.Instance.CurrentGameMode == GT_GameModeController.GameModes.Menu)
            return false;
        return true;
    }

    void AddQBIcon()
    {
        UnityEngine.UI.Image ppc = GetPlayerCircle();
        ppc.rectTransform.SetParent(lineOfScrimmage.transform, false);
        ppc.rectTransform.localPosition = new Vector3(0, -3 * this._routeMultiplier, 0);
        _playerIcons.Add(ppc);
    }

    bool IsTournamentGame()
    {
        if (GT_GameModeController.Instance.CurrentGameMode == GT_GameModeController.GameModes.Menu)
            return false;

        if (SceneScript_Base.Instance.ActiveGame.GameID <= 0)
            return false;

        if (IsPlayModeLive() && SceneScript_Base.Instance.ActiveGame.GameType == 2)
            return true;

        return false;
    }

    bool PlaybookPurchased()
    {
        if (Unibiller.GetPurchaseCount("gt2_playbook_all") > 0)
            return true;

        return false;
    }
}
