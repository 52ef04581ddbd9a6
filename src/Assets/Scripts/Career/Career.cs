/*
 * Tracks the active career as a row in a SQLite Careers table and reads and writes that row's
 * integer fields. Instance finds or creates the single Career component. CareerID loads lazily
 * from the global setting "nActiveCareer", and setting it saves that setting too. The level, team,
 * status and animation properties each run a fresh query through GetCareerInt or WriteCareerInt,
 * keyed by CareerID. CreateNewCareer inserts the row and assigns CareerID before every later setup
 * step. ValidateAndRepairCareer counts related rows and reruns the matching setup step when there
 * are too few.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class Career : MessengerEnabledBehavior
{
    //protect the data in here too so others can only access via methods
    private static Career _instance;
    private AccountController _account;

    [SerializeField]
    private int _careerID;
    public int CareerID {
        get
        {
            // A stored id of 0 means it has not been loaded yet. If the saved setting is also 0,
            // the setting is read again on every access.
            if (_careerID==0)
                InitVars();
            return _careerID;
        }
        set {
            // The setting is written before the field, so InitVars later reloads this same career
            // after the field is reset.
            DB.SetGlobalSettingInt("nActiveCareer", value);
            _careerID = value;
        }
    }
    public int CareerLevel
    {
        // There is no caching: every get is a SELECT and every set is an UPDATE on the current
        // CareerID's row.
        get { return Career.GetCareerInt("nCareerLevel", this.CareerID); }
        set { WriteCareerInt("nCareerLevel", value, this.CareerID); }
    }

    public int CareerTeamID
    {
        get { return GetCareerInt("nTeamID", this.CareerID); }
        set { WriteCareerInt("nTeamID", value, this.CareerID); }
    }
    public int CareerStatus
    {
        get { return GetCareerInt("nStatus", this.CareerID); }
        set { WriteCareerInt("nStatus", value, this.CareerID); }
    }

    public int LevelAdvanceAnimationShown
    {
        get { return GetCareerInt("nLevelAdvanceAnimationShown", this.CareerID); }
        set { WriteCareerInt("nLevelAdvanceAnimationShown", value, this.CareerID); }
    }

    private int _cash;

    public enum EventTypes
    {
        None=0,
        Coach,
        Vick,
        Agent,
        Tutorial,
        NewCareer
    }


    public static Career Instance
    {
        get
        {
            //Is the reference case reset? 
        if (!_instance)
        {
            // The `!_instance` test uses Unity's object truth check, so a destroyed component is
            // treated as missing and the scene is searched again.
            Career[] objs = FindObjectsOfType(typeof(Career)) as Career[];
            if (objs.Length > 0)
                _instance = objs[0];
        }
        if(_instance==null)
        {
            // When no Career exists anywhere, one is attached to the GameObject named
            // "__GameData", which is created first if it is absent.
            GameObject gd = GameObject.Find("__GameData");
            if(gd == null)
            {
                gd = new GameObject();
                gd.name = "__GameData";

            }
            _instance = gd.AddComponent<Career>();

        }
        return _instance;
        }

    }


    public AccountController Account
    {
        get { return _account; }
        set { _account = value; }


    }
	// Use this for initialization
	IEnumerator Start ()
    {
        
        // Account stays null until Start runs, unless a caller assigns it first.
        HookUpComponents();
        yield return null;
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Checks to see if we have a career in place, if not generate one.
    /// </summary>
    public void CheckForAndCreateCareer()
    {
        // This tests the backing field, not the property, so InitVars is never triggered.
        // CareerFailSafe still creates a career only when the Careers table has no rows.
        if (_careerID <= 0)
        {
            print("-----------CAREER New Career---------------");
            CareerFailSafe();
        }

    }

    private void InitVars()
    {
        _careerID = DB.GetGlobalSettingInt("nActiveCareer");
    }
	   


    void Awake ()
    {
        
    }

    void HookUpComponents()
    {
       _account = GetComponent<AccountController>();

    }

    //Basic method call to create a new career using our default setup.
    public void CreateNewCareer()
    {
        // The defaults are level 1 with the third receiver removed.
        CreateNewCareer(1,true);
    }

    public void CreateNewCareer(int level)
    {
        CreateNewCareer(level, true);

    }

    public void CreateNewCareer(int level,bool limitTo3Receivers)
    {
        print("Creating New Career"); 
        //create the record,
        //set a career variable, put it in a memeber so everyone references
        CareerID = NewCareerRecord();

        // CareerID must already be set here, because the helpers called below read it. This passes
        // level and level + 2 as the bounds, e.g. 1 and 3 for a level 1 career.
        CareerTeamID = PlayerFileManagement.GenerateTeam(level,level+2,0);

        //create the teams
        GT_Team team = new GT_Team(CareerTeamID);
        team.Uniform = 1;
        team.TeamName = "YOUR TEAM";

        if (limitTo3Receivers)
        {
            // Deletes the first position-4 player found on the new team. If the query returns no
            // row, nothing is deleted.
            RemoveReceiver3(CareerTeamID, CareerID);
        }

       // Free agents, milestones, tournaments and scripted events are then all created for the
       // current CareerID.
       CareerLevel = 1;
       CreateInitialCareerFreeAgents();
       MilestonesController.CopyCareerMilestones(this.CareerID);
       TourneyFileManager.ConfigureCareerTournaments();
       EventController.CopyScriptedEventsToCareerEvents(DB.Instance.db,Career.Instance.CareerID);

    }

    private int NewCareerRecord()
    {

        // The row starts with team -1. The real team id is written once the team is generated.
        string strSQL = "INSERT INTO Careers (nTeamID) VALUES (-1)";
        SQLiteQuery qry = new SQLiteQuery(DB.Instance.db, strSQL);
        qry.Step();
        qry.Release();

        // The new career id is the row id SQLite assigned to the insert, cast to int.
        int nCareerID = (int)DB.Instance.db.LastInsertRowId();
        return nCareerID;
    
    }

    private void RemoveReceiver3(int teamID,int careerID)
    {
        //Get the three receiver
        GT_Team oTeam = new GT_Team();
        oTeam.TeamID = teamID;

        //Remove that receiver from the database
        string strSQL = "SELECT nPlayerID FROM Players WHERE nCareerID = " + _careerID.ToString() +
            " AND nTeamID = " + teamID.ToString() + " AND nPosition = 4";
        SQLiteQuery qry = new SQLiteQuery(DB._instance.db, strSQL);
        int playerID = -1;
        if (qry.Step())
        {

            playerID = qry.GetInteger("nPlayerID");
        }

        qry.Release();

        // -1 is kept when no matching row came back, which ends the method early.
        if (playerID == -1)
            return; //we didn't find one to delete

        PlayerFileManagement.DeletePlayerFromDB(playerID);

    }


    private void CreateInitialCareerFreeAgents()
    {
        //we also need to set the avail to sale level
        int nID = 0;
        int nCost = 0;
        int playerNo = 1;
        // Generates four free agents, numbered 1 to 4.
        for (int i = 0; i < 4; i++)
        {
            nID = FreeAgency.GenerateRandomFreeAgent(1, 2, 5,3,playerNo);
            playerNo++;
            nCost = PlayerFileManagement.GetFreeAgentInt("nCost", nID);
            // Caps each agent's price, e.g. a cost of 3400 becomes 2950, while 2000 stays 2000.
            nCost = Mathf.Min(nCost, 2950);
            PlayerFileManagement.SetFreeAgentInt("nCost", nCost, nID);
            // Each agent gets an availability range of 1 to 2.
            PlayerFileManagement.SetFreeAgentInt("nMinAvailForSale", 1, nID);
            PlayerFileManagement.SetFreeAgentInt("nMaxAvailForSale", 2, nID);

        }

   
    }

    private int GenerateBaseCareerTeam()
    {
        int nLvl = PlayerFileManagement.GenerateTeam(1, 2, 0);
        
        return nLvl;

    }

    //overload for Teams to specification level/team type
    private int GenerateBaseCareerTeam(int minLevel,int maxLevel,int teamType)
    {
        int nLvl = PlayerFileManagement.GenerateTeam(minLevel , maxLevel , teamType);
        return nLvl;
    }

    //simple method to check if we have a career and create it if not.
    public void CareerFailSafe()
    {
        // Any existing row, for any career, skips creation.
        string strSQL = "SELECT * FROM Careers";
        SQLiteQuery qry = new SQLiteQuery(DB.Instance.db, strSQL);
        if (!qry.Step())
        {
            CreateNewCareer();
        }
        else
        {
        }
        qry.Release();
    
    }

    //utility method to read a Career Level number from a field.
    public static int GetCareerInt(string field, int nCareerID)
    {
        // Reads the requested column from the first row matching the id. The field name is chosen
        // by the caller.
        string strSQL = "SELECT * FROM Careers Where nCareerID = " + nCareerID.ToString();
        SQLiteQuery qry = new SQLiteQuery(DB.Instance.db, strSQL);
        qry.Step();
        int value = qry.GetInteger(field);
        qry.Release();
        return value;
    }

    //utility method to write a Career Level number to a field.
    public static void WriteCareerInt(string field, int fieldValue, int nCareerID)
    {
        // Both the column name and the value are placed directly into the SQL text.
        string strSQL = "UPDATE Careers SET " + field.ToString() + " = " + fieldValue.ToString() + " WHERE nCareerID = " + nCareerID.ToString();
        SQLiteQuery qry = new SQLiteQuery(DB.Instance.db, strSQL);
        qry.Step();
        qry.Release();
    }



    /// <summary>
    /// Runs four independent checks. Each check reruns its own setup step only when its data looks
    /// incomplete.
    /// </summary>
    public static void ValidateAndRepairCareer()
    {
        TestAndRepairTournaments();
        TestAndRepairFreeAgents();
        CheckAndRepairMilestones();
        CheckAndRepairCareerEvents();
    
    }

    public static void TestAndRepairTournaments()
    {
        if (TournamentsAreValid())
            return;

        Debug.Log("!!!!Repairing Missing Tournaments!!!!");
        TourneyFileManager.ConfigureCareerTournaments();
    
    
    
    }

    public static void TestAndRepairFreeAgents()
    {
        if (InitialFreeAgentsAreValid())
            return;
        Debug.Log("!!!!Repairing Missing Free Agents!!!!");
        Career.Instance.CreateInitialCareerFreeAgents();
    }


    /// <summary>
    /// Passes when the team has four or more active players. Otherwise at least three free agents
    /// are required. E.g. 2 active players and 3 free agents pass, while 3 active players and 2
    /// free agents fail.
    /// </summary>
    public static bool InitialFreeAgentsAreValid()
    {
        //do we have enough active players on team
        List<int> ids = PlayerFileManagement.GetTeamActivePlayerIDs();
        if(ids.Count>3)
        {
            return true;
        
        }
        else
        {
            // do we have 3 free agents
            List<int> faids = PlayerFileManagement.GetFreeAgentPlayerIDs();
            if(faids.Count<3)
            return false; //we don't have three free agents, we should make some
        
        }
        return true;
    }

    public static bool TournamentsAreValid()
    {
        // Counts tournament rows by stepping through every row for the current career.
        string strSQL = "SELECT * FROM Tourneys WHERE nCareerID = " + Career.Instance.CareerID.ToString() ;
        SQLiteQuery qry = new SQLiteQuery(DB.Instance.db, strSQL);
        int nCareerCount = 0;
        while(qry.Step())
        {
            nCareerCount++;
        
        }
        qry.Release();

        // Fewer than 8 tournaments triggers a full reconfiguration.
        if(nCareerCount<8)
        {
            return false;
        }

        return true;
    
    }

    public static void CheckAndRepairCareerEvents()
    {
        //query the Career Events and count the rows for this careerID
        string strSQL = "SELECT * FROM CareerEvents WHERE nCareerID = " + Career.Instance.CareerID.ToString();
        SQLiteQuery qry = new SQLiteQuery(DB.Instance.db, strSQL);
        int nCareerCount = 0;
        while (qry.Step())
        {
            nCareerCount++;

        }
        qry.Release();

        // Fewer than 15 event rows causes the scripted events to be copied again for this career.
        if (nCareerCount < 15)
        {
            Debug.Log("Copying the Career Events again");
            EventController.CopyScriptedEventsToCareerEvents(DB.Instance.db, Career.Instance.CareerID);
        }

    }


    public static void CheckAndRepairMilestones()
    {
        //query the Milestones and count the rows for this careerID
        string strSQL = "SELECT * FROM Milestones WHERE nCareerID = " + Career.Instance.CareerID.ToString();
        SQLiteQuery qry = new SQLiteQuery(DB.Instance.db, strSQL);
        int nCareerCount = 0;
        while (qry.Step())
        {
            nCareerCount++;

        }
        qry.Release();

        // Milestones are copied again only when the career has none at all.
        if (nCareerCount < 1)
        {
            Debug.Log("Copying the Milestones Over Again");
            MilestonesController.CopyCareerMilestones(Career.Instance.CareerID);
        }

    }

}



/// <summary>
/// Turns milestone types into method calls made by name.
/// </summary>
public class CareerPath : MonoBehaviour
{
    public static void TestScopeOfThis()
    {

    }
    public enum MilestoneTypes
    {
        None = 0,
        Coach,
        Vick,
        Agent,
        Tutorial,
        NewCareer
    }
    public void ProcessMilestones(MilestoneTypes milestoneType)
    {
        // Builds the method name from the enum name, e.g. Coach gives "ProcessCoach". Unity's
        // SendMessage then invokes that method on the components of this GameObject.
        SendMessage("Process" + milestoneType.ToString());
    }

    private void ProcessCoachEvent()
    {
    }

}
