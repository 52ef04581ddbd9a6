/*
 * Manages the offensive side's players, up to one QB and three receivers. It spawns them either
 * from inspector prefabs through a spawn pool or from the team saved for the active game, then
 * names them, re-parents them under the gameplay root and applies a uniform. LoadTeam chooses the
 * source from loadTeamFromInspector. The four slot fields and playerList are the shared state read
 * by AvailablePlayers, ChangeUniforms and ClearTeam. A static Instance finds or creates the
 * component, and OnEnable destroys any extra copy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class Team_Offense : Team_Base
{
    static Team_Offense _instance;

    void Awake()
    {
    }

    public override System.Collections.IEnumerator Start()
    {
        playerList = new List<GameObject>();
        // playerList is created before the one-frame yield, so the list exists before
        // InitPlayerAssignments runs.
        yield return null;

        InitPlayerAssignments();
    }

    public override void OnEnable()
    {
        Team_Offense[] _tempArray = FindObjectsOfType(typeof(Team_Offense)) as Team_Offense[];

        // The array includes this component, so a count above one means another Team_Offense
        // already exists. Destroy is deferred to the end of the frame, so the subscription below
        // still happens, and OnDisable removes it again when the copy goes away.
        if (_tempArray.Length > 1)
        {
            GameObject.Destroy(gameObject);
        }

        EnableEventSubscriptions();
    }


    public override void OnDisable()
    {
        DisableEventSubscriptions();
    }

    protected override void EnableEventSubscriptions()
    {
        Messenger.GameplayEventOccurred += new Messenger.GameplayEvent(HandleGameplayEventOccurred);
    }

    protected override void DisableEventSubscriptions()
    {
        // Unsubscribing with a new delegate works because delegate equality compares the target
        // and the method, not the instance.
        Messenger.GameplayEventOccurred -= new Messenger.GameplayEvent(HandleGameplayEventOccurred);
    }


    public override void SetPlayAndPositions()
    {
        Assignments.LineUp();
        Assignments.AssignPlays();
    }

    // CURRENT OFFENSE PLAY
    public FP_Controller_Base QB_Prefab;
    public FP_Controller_Base X_Receiver_Prefab;
    public FP_Controller_Base Y_Receiver_Prefab;
    public FP_Controller_Base Z_Receiver_Prefab;
    public FP_Controller_Base QB;
    public FP_Controller_Base X_Receiver;
    public FP_Controller_Base Y_Receiver;
    public FP_Controller_Base Z_Receiver;

    private OffensivePlay _currentOffPlay;
    /// <summary>
    /// The property and SetPlay(OffensivePlay) both write the same backing field.
    /// </summary>
    public OffensivePlay CurrentPlay
    {
        get { return _currentOffPlay; }
        set { _currentOffPlay = value; }
    }

    public void SetPlay(OffensivePlay offensivePlay)
    {
        _currentOffPlay = offensivePlay;
    }

    public void SetPlay(OffensivePlaybook.OffensivePlays playType)
    {
    }

    // LOAD TEAM OPTIONS
    public bool loadTeamFromInspector = false;

    /// <summary>
    /// Receiver slots fill at different thresholds: above 0 loads X, above 1 loads Z, and above 2
    /// loads Y. For example, NumReceivers = 2 gives X and Z but no Y.
    /// </summary>
    public int NumReceivers = 3;
    public bool QBActive = true;

    public override void LoadTeam()
    {
        if (loadTeamFromInspector)
        {
            LoadTeamFromInspector();
        }
        else
        {
            LoadTeamFromDB();
        }
    }
    /// <summary>
    /// Clears the current roster first so that earlier players are unloaded before new ones are
    /// added to playerList.
    /// </summary>
    protected override void LoadTeamFromDB()
    {
        ClearTeam();

        GameObject p;
        GT_Game curGame = SceneScript_Base.Instance.ActiveGame;
        GT_Team curTeam = new GT_Team();
        // Only TeamID is taken from the active game, and teamID keeps a copy for the team.
        curTeam.TeamID = GameplayFileManagement.GetOffensiveTeam(curGame);
        teamID = curTeam.TeamID;

        if (QBActive)
        {
            p = PlayerFileManagement.LoadPositionFromTeam(FP_PlayerAttributes.Positions.QB, curTeam.TeamID);
            QB = p.GetComponent<FP_Controller_Base>();
            p.name = "QB";
            playerList.Add(QB.gameObject);
        }
        if (NumReceivers > 0)
        {
            p = PlayerFileManagement.LoadPositionFromTeam(FP_PlayerAttributes.Positions.Receiver1, curTeam.TeamID);
            X_Receiver = p.GetComponent<FP_Controller_Base>();
            p.name = "X_Receiver";
            playerList.Add(X_Receiver.gameObject);
        }
        if (NumReceivers > 2)
        {
            p = PlayerFileManagement.LoadPositionFromTeam(FP_PlayerAttributes.Positions.Receiver2, curTeam.TeamID);
            Y_Receiver = p.GetComponent<FP_Controller_Base>();
            p.name = "Y_Receiver";
            playerList.Add(Y_Receiver.gameObject);
        }
        // Z is loaded after Y but needs only two receivers. A null result from the file is logged
        // with the team ID and leaves Z empty without adding anything to playerList.
        if (NumReceivers > 1)
        {
            p = PlayerFileManagement.LoadPositionFromTeam(FP_PlayerAttributes.Positions.Receiver3, curTeam.TeamID);
            if( p == null)
            {
                Debug.Log( "Team Id : " + curTeam.TeamID);
                Z_Receiver = null;
            }
            else
            {
                Z_Receiver = p.GetComponent<FP_Controller_Base>();
                p.name = "Z_Receiver";
                playerList.Add(Z_Receiver.gameObject);
            }
        }

        // Runs after every slot is filled, so each loaded player gets the uniform.
        ChangeUniforms(curTeam.Uniform);

        _teamName = curTeam.TeamName;

        foreach (GameObject g in playerList)
        {
            // Every spawned player is placed under the shared root of instantiated objects.
            g.transform.parent = GameplayController_Base.Instance.InstantiatedObjectsRoot.transform;
        }
    }

    protected override void LoadTeamFromInspector()
    {
        GameObject p;
        // This key must name a pool registered with PoolManager, because each spawn below looks it
        // up.
        string _playerSpawnPool = "PlayerSpawnPool";

        if (QB_Prefab != null && QBActive)
        {
            p = PoolManager.Pools[_playerSpawnPool].Spawn(QB_Prefab.transform).gameObject;
            QB = p.GetComponent<FP_Controller_Base>();
            p.name = "QB";
            playerList.Add(QB.gameObject);
        }

        if (X_Receiver_Prefab != null && NumReceivers > 0)
        {
            p = PoolManager.Pools[_playerSpawnPool].Spawn(X_Receiver_Prefab.transform).gameObject;
            X_Receiver = p.GetComponent<FP_Controller_Base>();
            p.name = "X_Receiver";
            playerList.Add(X_Receiver.gameObject);
        }
        else
        {
            // Receiver slots that are skipped are set back to null, so AvailablePlayers and
            // ChangeUniforms ignore them.
            X_Receiver = null;
        }

        if (Y_Receiver_Prefab != null && NumReceivers > 2)
        {
            p = PoolManager.Pools[_playerSpawnPool].Spawn(Y_Receiver_Prefab.transform).gameObject;
            Y_Receiver = p.GetComponent<FP_Controller_Base>();
            p.name = "Y_Receiver";
            playerList.Add(Y_Receiver.gameObject);
        }
        else
        {
            Y_Receiver = null;
        }

        if (Z_Receiver_Prefab != null && NumReceivers > 1)
        {
            p = PoolManager.Pools[_playerSpawnPool].Spawn(Z_Receiver_Prefab.transform).gameObject;
            Z_Receiver = p.GetComponent<FP_Controller_Base>();
            playerList.Add(Z_Receiver.gameObject);
            p.name = "Z_Receiver";
        }
        else
        {
            Z_Receiver = null;
        }

        // Applies a fixed uniform ID to all filled slots once spawning is done.
        ChangeUniforms(4);

        _teamName = "INSPECTOR OFF";

        foreach (GameObject g in playerList)
        {
            g.transform.parent = GameplayController_Base.Instance.InstantiatedObjectsRoot.transform;
        }
    }

    /// <summary>
    /// The player is added to playerList before its position is checked. A position other than QB
    /// or Receiver1–3 still leaves the player in the list but assigns no slot.
    /// </summary>
    public virtual void AssignPlayerFromExternalSource(FP_Controller_Base player, FP_PlayerAttributes.Positions position)
    {
        playerList.Add(player.gameObject);

        if (position == FP_PlayerAttributes.Positions.QB)
        {
            QB = player;
            return;
        }

        if (position == FP_PlayerAttributes.Positions.Receiver1)
        {
            X_Receiver = player;
            return;
        }

        if (position == FP_PlayerAttributes.Positions.Receiver2)
        {
            Y_Receiver = player;
            return;
        }

        if (position == FP_PlayerAttributes.Positions.Receiver3)
        {
            Z_Receiver = player;
            return;
        }
    }

    /// <summary>
    /// Each slot is null-checked, so a partial roster, such as one with no Y receiver, is handled.
    /// </summary>
    public override void ChangeUniforms(int uniformID)
    {
        if (X_Receiver != null)
        {
            X_Receiver.Attributes.ChangeUniform(uniformID);
        }

        if (Y_Receiver != null)
        {
            Y_Receiver.Attributes.ChangeUniform(uniformID);
        }

        if (Z_Receiver != null)
        {
            Z_Receiver.Attributes.ChangeUniform(uniformID);
        }

        if (QB != null)
        {
            QB.Attributes.ChangeUniform(uniformID);
        }
    }

    /// <summary>
    /// Unloads each listed player through PlayerFileManagement and then empties the list. The slot
    /// fields themselves are not reset here.
    /// </summary>
    public override void ClearTeam()
    {
        foreach (GameObject g in playerList)
        {
            PlayerFileManagement.UnloadPlayer(g.transform);
        }

        playerList.Clear();
    }

    /// <summary>
    /// These phase coroutines only wait one frame and do nothing else.
    /// </summary>
    protected override IEnumerator PreSnapStart()
    {
        yield return null;
    }

    protected override IEnumerator PlayEnd()
    {
        yield return null;
    }

    protected override IEnumerator PassRushStarted()
    {
        yield return null;
    }

    /// <summary>
    /// Builds a new list on each call, in the order QB, X, Y, Z, and skips empty slots. With only a
    /// QB and X loaded, the result has two entries.
    /// </summary>
    public override List<FP_Controller_Base> AvailablePlayers()
    {
        List<FP_Controller_Base> tempAvail = new List<FP_Controller_Base>();

        if (QB != null)
        {
            tempAvail.Add(QB);
        }
        
        if (X_Receiver != null)
        {
            tempAvail.Add(X_Receiver);
        }
        
        if (Y_Receiver != null)
        {
            tempAvail.Add(Y_Receiver);
        }
        
        if (Z_Receiver != null)
        {
            tempAvail.Add(Z_Receiver);
        }

        return tempAvail;
    }

    // OWN / SINGLETON
    public static Team_Offense Instance
    {
        get
        {
            // Unity's boolean check on an object is false when it is null or destroyed, so a
            // destroyed instance triggers a new search.
            if (!_instance)
            {
                Team_Offense[] _tempArray = FindObjectsOfType(typeof(Team_Offense)) as Team_Offense[];

                if (_tempArray.Length > 0)
                {
                    // When several exist, the first one found is used.
                    _instance = _tempArray[0];
                }
            }
            if (_instance == null)
            {
                GameObject _parentObj = new GameObject();
                if (_parentObj == null)
                {
                    _parentObj = new GameObject();
                    _parentObj.name = "__GameplayControllers";
                }
                // When no Team_Offense exists in the scene, a new GameObject receives the
                // component and is named __TeamControllers, so Instance does not return null.
                _instance = (Team_Offense)_parentObj.AddComponent(typeof(Team_Offense));
                _parentObj.name = "__TeamControllers";
            }
            return _instance;
        }
    }
}
