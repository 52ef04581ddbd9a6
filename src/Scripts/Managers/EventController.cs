/*
 * Runs the game's character dialogues and their button actions, reading the SQLite tables
 * CareerEvents, Events, CharacterMessages and Players through DB.Instance.db. After a game,
 * DisplayPostGameCharacter and DisplayPostTourneyCharacter either play a scripted career event for
 * the current level or pick a random main message plus reply for the Coach, Agent or another
 * character. Both paths end in the Characters panel, whose controller gets the header, body,
 * button texts, a function name and an argument together with this GameObject. Scripted events
 * move through nEventStatus: copied rows start at 1 ("Ready"), UnlockLevelEvents sets 1, and
 * ProcessScriptedCharacterEvents sets 2 once a dialogue is shown. The remaining public methods
 * open panels or the training store, and Instance hands out one shared component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventController : MessengerEnabledBehavior {
    /// <summary>
    /// Cached singleton, filled lazily by the Instance getter below.
    /// </summary>
    private static EventController _instance;


    // Use this for initialization
    private IEnumerator Start()
    {
        // Waits one frame and then a further three seconds in total, and does nothing else.
        yield return null;
        yield return new WaitForSeconds(1f);
        
        yield return new WaitForSeconds(2f);
    }

    /// <summary>
    /// Test helper that plays the random post-game comment for a loss.
    /// </summary>
    void ShowCoachTest()
    {
        RandomCoachPostGame(false);
    }

    public void HowdyTest()
    {
        print("HowdyTest");
    }

    public void ProcessCareerEvents( EventTypes careerEventType, int level )
    {
        ProcessScriptedCharacterEvents(careerEventType, level);
    }


    /// <summary>
    /// Shows at most one scripted dialogue for the given character at the given level. It returns
    /// true whenever a ready event exists, even if the Characters panel was already open and
    /// nothing was shown. In that case the event keeps status 1 and can fire on a later call.
    /// </summary>
    bool ProcessScriptedCharacterEvents(EventTypes theEvent, int careerLevel)
    {
        // The enum value of theEvent is matched against Events.nEventProcessor, so for example
        // EventTypes.Agent (3) selects rows with nEventProcessor = 3.
        string sQuery = "SELECT * FROM CareerEvents  JOIN Events ON (CareerEvents.nEventID = Events.nEventID) " +
                            "WHERE nEventStatus = 1 " + //Ready
                            "AND Events.nEventType = 1  " + //Scripted, not freq or one time
                            "AND Events.nEventProcessor = " + ((int)theEvent) + " " + // Coach, Kaep, Agent Events,
                            "AND CareerEvents.nCareerID = " + Career.Instance.CareerID.ToString() + " " +
                            "AND nLevel = " + careerLevel.ToString();

        SQLiteQuery sql = new SQLiteQuery(DB.Instance.db, sQuery);

        int nCareerEventID = 0;
        int nEventID = 0;

        bool showDialogue = false;

        // Only the first matching row is used; any further ready events for the same level wait
        // for later calls.
        if (sql.Step())
        {
            nCareerEventID = sql.GetInteger("nCareerEventID");
            nEventID = sql.GetInteger("nEventID");
            showDialogue = true;
        }
        else
        {

        }
        // The query is released before the UI and the UPDATE below run, so no statement is left
        // open while the database is written.
        sql.Release();

        if (showDialogue)
        {
            GameObject characterPanel = GT_Helpers.FindInactiveObject(Settings.UIRoot2, "Panel-Characters");
            // An already open character panel is never overwritten; the event stays ready.
            if (!characterPanel.activeSelf)
            {

                // Characters without a case here (None, Tutorial, NewCareer) fall back to the
                // Coach layout.
                UIMenuController_Characters2.DialogueType dType = UIMenuController_Characters2.DialogueType.Coach;
                if (theEvent == EventTypes.Agent)
                {
                    dType = UIMenuController_Characters2.DialogueType.Agent;
                }
                if (theEvent == EventTypes.Kaepernick)
                {
                    dType = UIMenuController_Characters2.DialogueType.Kaepernick;
                }
                if (theEvent == EventTypes.Dez)
                {
                    dType = UIMenuController_Characters2.DialogueType.Dez;
                }

                ShowCharacterDialogue(dType, nEventID);
                // Status 2 marks the event as consumed, so the status = 1 filter above won't
                // return it again.
                SetCareerEventsInt("nEventStatus", 2, nCareerEventID);
               
            }

            return true;
        }
        return false;

    }

    /// <summary>
    /// Opens the Characters panel first, then fills it from the Events row; if no row matches, the
    /// panel stays open without new text.
    /// </summary>
    void ShowCharacterDialogue(UIMenuController_Characters2.DialogueType dialogueType, int eventID)
    {
        UIMenuController_Characters2 characterController = ShowAndReturnCharacterController();

        string sQuery = "SELECT * FROM Events WHERE nEventID = " + eventID.ToString();
        SQLiteQuery sql = new SQLiteQuery(DB.Instance.db, sQuery);
        string sHeader = string.Empty;
        string sBodyText = string.Empty;
        string sRightButton = string.Empty;
        string sLeftButton = string.Empty;
        string sFunction = string.Empty;
        int nFunctionArg1 = 0;

        if (sql.Step())
        {
            sHeader = sql.GetString("sHeader");
            sBodyText = sql.GetString("sBodyText");
            sRightButton = sql.GetString("sRightButton");
            sLeftButton = sql.GetString("sLeftButton");
            sFunction = sql.GetString("sFunction");
            nFunctionArg1 = sql.GetInteger("nFunctionArg1");

            // The dialogue gets this component's GameObject together with the row's sFunction and
            // nFunctionArg1.
            characterController.SetCharacterDialogue(dialogueType, sHeader, sBodyText, sLeftButton, sRightButton, sFunction, nFunctionArg1, base.gameObject);
        }
        sql.Release();
    }


    /// <summary>
    /// Only games with GameType 1 produce a character comment; other game types show nothing. Test
    /// mode skips that check and plays a loss comment.
    /// </summary>
    public void DisplayPostGameCharacter(bool didWin, bool testMode = false)
    {
        if (testMode)
        {
            DisplayPostTourneyCharacter(false, true);
            return;
        }

        if (SceneScript_Base.Instance.ActiveGame.GameType == 1)
        {
            DisplayPostTourneyCharacter(didWin);
        }
    }


    /// <summary>
    /// With testMode set, the bracket-slot branch is skipped entirely and a random Coach or Agent
    /// loss or win comment follows.
    /// </summary>
    public void DisplayPostTourneyCharacter(bool didWin, bool testMode = false)
    {
        if (!testMode)
        {
            // Slot 6 gets special handling: a win tries scripted events first, and a loss always
            // shows a random EventTypes.Kaepernick comment.
            if (SceneScript_Base.Instance.ActiveGame.TourneyBracketSlot == 6)
            {
                // The level used for scripted events comes from the tourney ID, not from
                // Career.CareerLevel.
                int careerLevel = TourneyFileManager.GetTourneyLevelFromID(SceneScript_Base.Instance.ActiveGame.TourneyID);
                if (didWin)
                {
                    // Tried in order: EventTypes.Kaepernick, then EventTypes.Dez. The first that
                    // finds a ready event ends the method; if neither does, control falls through
                    // to the random comment below.
                    if (!ProcessScriptedCharacterEvents(EventTypes.Kaepernick, careerLevel))
                    {
                        if (!ProcessScriptedCharacterEvents(EventTypes.Dez, careerLevel))
                        {

                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }

                }
                else
                {
                    RandomCharacterCommentPostGame(didWin, EventTypes.Kaepernick);
                    return;
                }


            }
           
        }
        
        EventTypes commenter = EventTypes.Coach;
        // Random.value lies in [0, 1], so above level 1 the Agent comments roughly 15% of the time
        // (values above 0.85); at level 1 only the Coach does.
        if (Career.Instance.CareerLevel > 1 && UnityEngine.Random.value > 0.85f)
        {
            commenter = EventTypes.Agent;
        }

        RandomCharacterCommentPostGame(didWin, commenter);
    }

    public void DisplayPostChallengeCharacter(bool didWin)
    {

    }

    /// <summary>
    /// Builds a two-part dialogue. A random main message is picked for the character and outcome,
    /// then its reply is either the message it chains to or a random reply message. If there are no
    /// candidates, nothing is shown.
    /// </summary>
    public void RandomCharacterCommentPostGame(bool didWin, EventTypes characterEvent, bool loadTeamManager=true)
    {

        int characterLevel = Career.Instance.CareerLevel;
        string level = characterLevel.ToString();

        // A win accepts nCondition >= 0 and a loss accepts nCondition <= 0. Messages with
        // nCondition 0 therefore qualify for both outcomes, positive ones only for wins and
        // negative ones only for losses.
        string condition = didWin == true ? ">=": "<=";

        // BETWEEN is inclusive, so at level 3 a row with nMinLevel 3 and nMaxLevel 5 qualifies.
        string sQuery = "SELECT nMessageID " +
                            "FROM CharacterMessages " +
                            "WHERE nType = " + ((int)MessageTypes.MainText) + " " +
                            "AND nCharacter = " + ((int)characterEvent).ToString() + " " +
                            "AND nCondition " + condition + " 0 " +
                            " AND " + level + " BETWEEN nMinLevel AND nMaxLevel";

        SQLiteQuery sql = new SQLiteQuery(DB.Instance.db, sQuery);
        List<int> possibleMessagesMessages = new List<int>();
        while (sql.Step())
        {
            possibleMessagesMessages.Add(sql.GetInteger("nMessageID"));
        }

        sql.Release();

        // No main message for this character, outcome and level: return without opening any panel.
        if (possibleMessagesMessages.Count == 0)
            return;

        // The integer Random.Range excludes its upper bound, so with 4 candidates the index is 0
        // to 3.
        int chosenMessageChainID = possibleMessagesMessages[Random.Range(0, possibleMessagesMessages.Count)];

        sQuery = "SELECT * " +
                            "FROM CharacterMessages " +
                            "WHERE nMessageID = " + chosenMessageChainID.ToString();

        sql = new SQLiteQuery(DB.Instance.db, sQuery);
        string mainMessage = string.Empty;
        int nextID = 0;
        if (sql.Step())
        {

            mainMessage = (sql.GetString("sText"));
            print("HEADER : " + mainMessage);
            nextID = sql.GetInteger("nFunctionArg1");
        }
        else
        {
            // This placeholder text appears only if the chosen ID has no row.
            mainMessage = "NOTHING HERE";
        }
        sql.Release();

        //check if this message chains to another.
        int replyChainID;
        // A positive nFunctionArg1 on the main message names its reply directly and skips the
        // random reply search.
        if (nextID > 0)
        {
            replyChainID = nextID;
        }
        else
        {
            // Reply candidates use the same character, outcome and level filters as the main
            // message, but with the ReplyText message type.
            sQuery = "SELECT nMessageID " +
                        "FROM CharacterMessages " +
                        "WHERE nType = " + ((int)MessageTypes.ReplyText) + " " +
                        "AND nCharacter = " + ((int)characterEvent).ToString() + " " +
                        "AND nCondition " + condition + " 0 " +
                        " AND " + level + " BETWEEN nMinLevel AND nMaxLevel";

            sql = new SQLiteQuery(DB.Instance.db, sQuery);
            List<int> possibleMessages = new List<int>();
            while (sql.Step())
            {
                possibleMessages.Add(sql.GetInteger("nMessageID"));
            }

            sql.Release();

            // Also returns before anything is shown, even though a main message was already
            // picked.
            if (possibleMessages.Count == 0)
                return;

            replyChainID = possibleMessages[Random.Range(0, possibleMessages.Count)];
        }

        sQuery = "SELECT * " +
                                "FROM CharacterMessages " +
                                "WHERE nMessageID = " + replyChainID.ToString();

        sql = new SQLiteQuery(DB.Instance.db, sQuery);
        // The reply row supplies the button text, function, argument, body text and type; the
        // header stays the main message's sText.
        sql.Step();

        UIMenuController_Characters2.DialogueType dType = UIMenuController_Characters2.DialogueType.Coach;
        if (characterEvent == EventTypes.Agent)
        {
            dType = UIMenuController_Characters2.DialogueType.Agent;
        }
        if (characterEvent == EventTypes.Kaepernick)
        {
            dType = UIMenuController_Characters2.DialogueType.Kaepernick;
        }

        string rButtonText = sql.GetString("sRightButtonText");
        string function = sql.GetString("sFunction");
        int functionArg = sql.GetInteger("nFunctionArg1");
        string secondaryMessage = sql.GetString("sText");
        int nType = sql.GetInteger("nType");

        sql.Release();
        // The left button is always empty here.
        FormatDialogueFromCharacterMessage(mainMessage, secondaryMessage, function, functionArg, rButtonText, string.Empty, dType, nType);

    }


    public void ShowSpecificCommentCombo( int headerTextID, int messageTextID )
    {
        // Schedules the TeamManager panel to appear 0.25 seconds later, after this dialogue is
        // shown.
        StartCoroutine("DelayTeamManager");
        ShowSpecificCommentCombo(headerTextID, messageTextID, true, EventTypes.Coach);
    }

    /// <summary>
    /// Shows a fixed header/reply pair by message IDs instead of picking them at random. The
    /// header's nFunctionArg1, when positive, replaces messageTextID.
    /// </summary>
    public void ShowSpecificCommentCombo(int headerTextID, int messageTextID, bool didWin, EventTypes characterEvent)
    {

        //Look up Main Message From headertextID
        string sQuery = "SELECT * " +
                        "FROM CharacterMessages " +
                        "WHERE nMessageID = " + headerTextID.ToString();

        SQLiteQuery sql = new SQLiteQuery(DB.Instance.db, sQuery);
        string mainMessage = string.Empty;
        int nextID = 0;
        if (sql.Step())
        {

            mainMessage = (sql.GetString("sText"));
            nextID = sql.GetInteger("nFunctionArg1");
        }
        else
        {
            mainMessage = "NOTHING HERE";
        }
        sql.Release();

        //override the message text id if the requested header text redirects to another message set (ie nextID>0)
        if (nextID > 0)
        {
            messageTextID = nextID;
        }

        //Look up Reply Message From messageTextID
        sQuery = "SELECT * " +
                    "FROM CharacterMessages " +
                    "WHERE nMessageID = " + messageTextID.ToString();

        // The query stays open until the end of the method because the reply columns are read from
        // this row below.
        sql = new SQLiteQuery(DB.Instance.db, sQuery);

        int replyChainID = 0;
        if (sql.Step())
        {
            replyChainID = sql.GetInteger("nMessageID");
        }
        else
        {
            print("NOTHING" + replyChainID);
        }


        UIMenuController_Characters2.DialogueType dType = UIMenuController_Characters2.DialogueType.Coach;
        if (characterEvent == EventTypes.Agent)
        {
            dType = UIMenuController_Characters2.DialogueType.Agent;
        }
        if (characterEvent == EventTypes.Kaepernick)
        {
            dType = UIMenuController_Characters2.DialogueType.Kaepernick;
        }

        // All dialogue fields except the header come from the reply row.
        string rButtonText = sql.GetString("sRightButtonText");
        string function = sql.GetString("sFunction");
        int functionArg = sql.GetInteger("nFunctionArg1");
        string secondaryMessage = sql.GetString("sText");
        int nType = sql.GetInteger("nType");

        FormatDialogueFromCharacterMessage(mainMessage, secondaryMessage, function, functionArg, rButtonText, string.Empty, dType, nType);

        

        sql.Release();

    }

    /// <summary>
    /// Opens the Characters panel and passes the dialogue to its controller. An empty right-button
    /// text is first derived from the function name, and both button texts are upper-cased.
    /// </summary>
    void FormatDialogueFromCharacterMessage(string header, string messageBodyText, string function, int functionArg, string rButtonText, string lButtonText, UIMenuController_Characters2.DialogueType dType, int eventType)
    {
        UIMenuController_Characters2 characterController = ShowAndReturnCharacterController();

        // For example, a function "Train" with no button text gives "GO TRAIN!"; any other
        // function name leaves the button text empty.
        if (string.IsNullOrEmpty(rButtonText))
        {
            rButtonText = DetermineConfirmButton(function);
        }

        int functionArgFinal = functionArg;

        // Only messages whose nType equals MessageTypes.FreeAgent get player names filled into the
        // body.
        if (eventType == (int)MessageTypes.FreeAgent)
        {

            functionArgFinal = RemapFunctionArgumentsToTrainingType(functionArg);
            int actualTraining = RemapFunctionArgumentsToTrainingType(functionArgFinal);
            // Fills the placeholders with the lowest-ranked active player on the career team for
            // the skill named by functionArg.
            messageBodyText = ReplaceWithPlayersName(messageBodyText, functionArg, false);
            UnityEngine.Debug.Log("Handling Remapping!!!!");
        }
        

        characterController.SetCharacterDialogue(dType, header, messageBodyText, lButtonText.ToUpper(), rButtonText.ToUpper(), function, functionArg, base.gameObject);
    }

    /// <summary>
    /// Folds the position-specific training types onto the general ones: WRSpeed (6) and QBSpeed
    /// (8) become Speed (1), WRStrength (7) and QBStrength (9) become Strength (2). Every other
    /// value is returned unchanged.
    /// </summary>
    private int RemapFunctionArgumentsToTrainingType(int argument)
    {
        switch (argument)
        {
            case (int)TrainingTypes.WRSpeed:
                return (int)TrainingTypes.Speed;
            case (int)TrainingTypes.WRStrength:
                return (int)TrainingTypes.Strength;
            case (int)TrainingTypes.QBSpeed:
                return (int)TrainingTypes.Speed;
            case (int)TrainingTypes.QBStrength:
                return (int)TrainingTypes.Strength;
            default:
                break;
        }

        return argument;
    }

    /// <summary>
    /// Looks up one player for the skill in functionArg (highest or lowest ranked) and fills that
    /// player's last name into three placeholder forms.
    /// </summary>
    public string ReplaceWithPlayersName( string messageBody , int functionArg, bool isHighestSkilled)
    {
        int playerID = isHighestSkilled ? GetHighestSkillPlayerID((TrainingTypes)functionArg) : GetLowestSkillPlayerID((TrainingTypes)functionArg);
        string playerName = PlayerFileManagement.GetPlayerString("sLastName", playerID);
        int position = PlayerFileManagement.GetPlayerInt("nPosition", playerID);
        // Position 1 counts as quarterback; every other position is described as a receiver.
        string aOrAnString = position == 1 ? "QB": "receiver";
        // For a quarterback named Smith: "*1" becomes "Smith", "*2" becomes "QB Smith", and "*3"
        // becomes "Smith(QB)".
        messageBody = messageBody.Replace("*1", playerName);
        messageBody = messageBody.Replace("*2", aOrAnString + " " + playerName);
        messageBody = messageBody.Replace("*3", playerName + (position == 1 ? "(QB)" : "(WR)"));
        return messageBody;
    }

    /// <summary>
    /// The panel is shown before its component is fetched, so callers always get a controller on a
    /// visible Characters panel.
    /// </summary>
    UIMenuController_Characters2 ShowAndReturnCharacterController()
    {
        PanelController2.Instance.ShowPanel("Characters");
        GameObject characterPanel = PanelController2.Instance.FetchPanelGameObject("Characters");
        UIMenuController_Characters2 characterController = characterPanel.GetComponent<UIMenuController_Characters2>();
        return characterController;
    }
   
#region TeamManagerOptions



    /// <summary>
    /// Calls the named method on the TeamManager panel's GameObject through Unity's SendMessage. If
    /// that panel is missing, nothing happens.
    /// </summary>
    public void TeamManagerRouter(string function)
    {
        UIMenuController_TeamManager2 teamManager = GetTeamManager();
        if (teamManager != null)
        {
            // SendMessage invokes every method with this name on the GameObject's components.
            teamManager.SendMessage(function);
        }
       
    }
    public void TeamManager()
    {
        PanelController2.Instance.ShowPanel( "TeamManager", false);
    }

    /// <summary>
    /// Puts the TeamManager into edit mode and then shows it; if no TeamManager panel is found,
    /// nothing happens.
    /// </summary>
    public void Customize() {

        Panel_Base panel = PanelController2.Instance.FetchPanelByName("TeamManager");
        if (panel != null)
        {
            UIMenuController_TeamManager2 controller = panel.GetComponent<UIMenuController_TeamManager2>();

            controller.ToggleTeamEdit();
            panel.ShowPanel(false);
        }

    }
    public void Uniforms()
    {
        PanelController2.Instance.ShowPanel("Uniforms", false);
    }
    public void Playbook()
    {
        PanelController2.Instance.ShowPanel("Playbook", false);
    }
    /// <summary>
    /// Returns to the TeamManager panel.
    /// </summary>
    public void PlayAgain()
    {
        GoTeamManager(-1);
    }
    public void FreeAgency()
    {
        PanelController2.Instance.ShowPanel("FreeAgency", false);
    }
    public void PlayerBench()
    {
        PanelController2.Instance.ShowPanel("TeamManager", false);
    }

    //for tutorial
    public void Train()
    {
        GoTraining(-1, 1);
    }

    /// <summary>
    /// A playerID of 0 or below resets both values to -1 and upgrade type 1 before the store is
    /// opened.
    /// </summary>
    void GoTraining(int playerID, int upgradeType)
    {
        if (playerID <= 0)
        {
            playerID = -1;
            upgradeType = 1;
        }

        // The player and upgrade type preselect what the store shows.
        PanelController2.Instance.SetProStorePlayerAndUpgrade(playerID, upgradeType, true, false);
    }

    void GoTeamManager(int playerID)
    {
        PanelController2.Instance.ShowPanel("TeamManager", false);
    }




#endregion

    UIMenuController_TeamManager2 GetTeamManager()
    {
         GameObject teamManagerGameObject = PanelController2.Instance.FetchPanelGameObject("TeamManager");
         if (teamManagerGameObject != null)
         {
             return teamManagerGameObject.GetComponent<UIMenuController_TeamManager2>();
         }

         return null;
    }
    /// <summary>
    /// Maps a dialogue function name to default confirm-button text; the comparison is ordinal and
    /// case-sensitive.
    /// </summary>
    string DetermineConfirmButton(string functionName)
    {
        string tmpFunctionName = functionName;
        if (string.Compare(tmpFunctionName, "Train") == 0)
        {
            return "GO TRAIN!";
        }

        return string.Empty;

    }


#region Coin/Token Rewards


  

    /// <summary>
    /// Opens the training store for the weakest active player in the given skill. For example, 8
    /// (QBSpeed) picks the slowest quarterback and passes upgrade type Speed (1).
    /// </summary>
    public void TrainSpecific( int trainingType)
    {
        print("TRAINING TYPE: " + trainingType );
        // If no player matches, the ID is 0, and GoTraining then switches to player -1 and upgrade
        // type 1.
        int playerID = GetLowestSkillPlayerID((TrainingTypes)trainingType);
        int upgradeType = RemapFunctionArgumentsToTrainingType(trainingType);
        GoTraining(playerID, upgradeType);
       
    }

    int GetLowestSkillPlayerID(TrainingTypes skillType)
    {
        return GetSpecificSkillPlayerID(skillType, false);
    }

    int GetHighestSkillPlayerID(TrainingTypes skillType)
    {
        return GetSpecificSkillPlayerID(skillType, true);
    }

    /// <summary>
    /// Returns the first active (nStatus = 1) player on the career team after sorting by the
    /// skill's column. Position-specific types also filter on nPosition. If no row matches, the
    /// result is 0.
    /// </summary>
    int GetSpecificSkillPlayerID(TrainingTypes tType, bool isHighestSkill)
    {
        string sQuery = string.Empty;
        string attribute = string.Empty;
        string additionalOptions = string.Empty;

        // Position 1 is the quarterback filter; positions above 1 are the receiver filter.
        // GameChanger and unknown types rank by nOverall.
        switch (tType)
        {
            case TrainingTypes.Speed:
                attribute = "nSpeed";
                break;
            case TrainingTypes.Strength:
                attribute = "nStrength";
                break;
            case TrainingTypes.Catch:
                attribute = "nCatch";
                additionalOptions = " AND nPosition > 1";
                break;
            case TrainingTypes.ThrowPower:
                attribute = "nThrowPower";
                additionalOptions = " AND nPosition = 1";
                break;
            case TrainingTypes.WRSpeed:
                attribute = "nSpeed";
                additionalOptions = " AND nPosition > 1";
                break;
            case TrainingTypes.WRStrength:
                attribute = "nStrength";
                additionalOptions = " AND nPosition > 1";
                break;
            case TrainingTypes.QBSpeed:
                attribute = "nSpeed";
                additionalOptions = " AND nPosition = 1";
                break;
            case TrainingTypes.QBStrength:
                attribute = "nStrength";
                additionalOptions = " AND nPosition = 1";
                break;
            case TrainingTypes.GameChanger:
                attribute = "nOverall";
                break;
            default:
                attribute = "nOverall";
                break;
        }

        // DESC puts the highest value first, ASC the lowest; only the first row is read.
        string whereClause = isHighestSkill ? " DESC" : " ASC";
        sQuery = "SELECT nPlayerId" +
                    " From Players" +
                    " WHERE nStatus = 1" +
                    " AND nTeamID = " + Career.Instance.CareerTeamID.ToString() +
                    additionalOptions +
                    " ORDER BY " + attribute + whereClause;

        SQLiteQuery sql = new SQLiteQuery(DB.Instance.db, sQuery);

        int playerID = 0;

        if (sql.Step())
        {
            playerID = sql.GetInteger("nPlayerID");
            
        }
        sql.Release();

        return playerID;
    }

    public void GetCash()
    {
        PanelController2.Instance.ShowPanel("Store");
    }

#endregion


#region Career Events DB
    /// <summary>
    /// Reads one integer column from a CareerEvents row by its column name.
    /// </summary>
    public static int GetCareerEventsInt(string field, int careerEventID)
    {
        string sQuery = "SELECT * FROM CareerEvents Where nCareerEventID = " + (careerEventID).ToString();
        SQLiteQuery sql = new SQLiteQuery(DB.Instance.db, sQuery);

        // The value comes from whatever Step leaves current; only the first row is used.
        sql.Step();
        int pValue = sql.GetInteger(field);

        sql.Release();
        return pValue;
    }

    /// <summary>
    /// Writes one integer column of a CareerEvents row. The column name is spliced into the SQL
    /// text, so a name that fails IsValidFieldName makes the call return without writing anything.
    /// </summary>
    public static void SetCareerEventsInt(string field, int fieldValue, int careerEventID)
    {
        if (!IsValidFieldName(field))
            return;

        string sQuery = "UPDATE CareerEvents SET " + field.ToString() + " = " + fieldValue.ToString() +
                        " WHERE nCareerEventID = " + careerEventID.ToString();
        SQLiteQuery sql = new SQLiteQuery(DB.Instance.db, sQuery);
        sql.Step();
        sql.Release();
      

    }

    /// <summary>
    /// Accepts only non-empty names made of letters, digits and underscores; for example
    /// "nEventStatus" passes and "nEventStatus = 0" fails.
    /// </summary>
    private static bool IsValidFieldName(string field)
    {
        if (string.IsNullOrEmpty(field))
            return false;

        foreach (char ch in field)
        {
            if (!char.IsLetterOrDigit(ch) && ch != '_')
                return false;
        }
        return true;
    }

#endregion




    /// <summary>
    /// Shows the post-game comment first, then brings up the TeamManager panel 0.25 seconds later
    /// via the coroutine.
    /// </summary>
    public void ShowRandomWin()
    {
        DisplayPostGameCharacter(true);
        StartCoroutine("DelayTeamManager");
    }

    public void ShowRandomLoss()
    {
        DisplayPostGameCharacter(false);
        StartCoroutine("DelayTeamManager");
    }

    
    /// <summary>
    /// Started by name through StartCoroutine, so renaming this method breaks those calls.
    /// </summary>
    private IEnumerator DelayTeamManager()
    {
        yield return new WaitForSeconds(0.25f);
        PanelController2.Instance.ShowPanel("TeamManager");
    }

    void Update()
    {

    }

    public void FirstRun()
    {
        print("Im in First Run");
    }

    public void UpdateSoftwareVersion( string version)
    {
        print("I'm Updating to New Software number " + version);
    }

    /// <summary>
    /// Sets nEventStatus to 1 (Ready) on every CareerEvents row whose joined event has nLevel equal
    /// to the current career level. Rows already at 2 go back to 1 as well.
    /// </summary>
    public void UnlockLevelEvents() {
        print("Career Level " + Career.Instance.CareerLevel );
        string sQuery = "SELECT nCareerEventID FROM CareerEvents  JOIN Events ON (CareerEvents.nEventID = Events.nEventID) " +
                            "WHERE nLevel = " + Career.Instance.CareerLevel.ToString();
        SQLiteQuery sql = new SQLiteQuery(DB.Instance.db, sQuery);
        List<int> careerEvents = new List<int>();

        // All IDs are collected and the query is released before any UPDATE runs, so reading and
        // writing don't overlap.
        while (sql.Step())
        {
            careerEvents.Add(sql.GetInteger("nCareerEventID"));
        }
        sql.Release();

        foreach (int careerEventID in careerEvents)
        {
            SetCareerEventsInt("nEventStatus", 1, careerEventID);

        }
    }

    /// <summary>
    /// Seeds a career's event list by copying every event of the type named "Scripted" into
    /// CareerEvents. The IDs are collected first and the select is released before any insert runs.
    /// </summary>
    public static void CopyScriptedEventsToCareerEvents(SQLiteDB database, int careerID)
    {
        string sQuery = "SELECT nEventID " +
                            "FROM EVENTS JOIN EventTypes ON (Events.nEventType = EventTypes.nEventType) " +
                            "WHERE EventTypes.sName = '" + "Scripted" + "'";


        SQLiteQuery sql = new SQLiteQuery(database, sQuery);
        List<int> scriptedEvents = new List<int>();
        while (sql.Step())
        {
            scriptedEvents.Add(sql.GetInteger("nEventID"));
        }
        sql.Release();

        foreach (int eventID in scriptedEvents)
        {
            CopyEventToCareerEvents(database, eventID, careerID);
        }


    }

    /// <summary>
    /// Inserts one CareerEvents row with status 1 for the given event and career; if the event ID
    /// has no row, nothing is inserted.
    /// </summary>
    public static void CopyEventToCareerEvents(SQLiteDB database, int eventID, int careerID)
    {
        string sQuery = "SELECT nEventID, sName FROM EVENTS WHERE nEventID = " + eventID.ToString();
        SQLiteQuery sql = new SQLiteQuery(database, sQuery);
        if (sql.Step())
        {
            int nEventID = sql.GetInteger("nEventID");
            string sName = sql.GetString("sName");
            sql.Release();
            // A null name becomes empty, and single quotes are doubled so a name such as O'Neil
            // stays a valid SQL string literal.
            sQuery = "INSERT INTO CareerEvents(nEventStatus, nEventID, sEventName, nCareerID ) VALUES (1, " + nEventID
                    + ", '" + (sName ?? string.Empty).Replace("'", "''") + "', " + careerID.ToString() + ")";
            sql = new SQLiteQuery(DB.Instance.db, sQuery);
            sql.Step();
            sql.Release();
        }
    }


    /// <summary>
    /// Lazy singleton: it returns the cached component, otherwise the first one found in the scene,
    /// otherwise a new one added to a GameObject named "__GameData", which is created if it is
    /// absent.
    /// </summary>
    public static EventController Instance
    {
        get
        {
            // Unity's bool conversion also treats a destroyed component as missing, so a stale
            // reference is replaced.
            if (!_instance)
            {
                // check if an EventController is already available in the scene graph
                EventController[] objs = FindObjectsOfType(typeof(EventController)) as EventController[];
                if (objs.Length > 0)
                    _instance = objs[0];
            }
            if (_instance == null)
            {
                // nope, create a new one
                GameObject obj = GameObject.Find("__GameData") as GameObject;
                if (obj == null)
                {
                    obj = new GameObject();
                    obj.name = "__GameData";
                }

                _instance = obj.AddComponent<EventController>();
            }

            return _instance;
        }
    }
    
    /// <summary>
    /// Post-game comment with a different weighting: above level 1 the Agent speaks whenever
    /// Random.value exceeds 0.05, so about 95% of the time.
    /// </summary>
    public void RandomCoachPostGame( bool didWin)
    {
        print("Agent");
        EventTypes commenter = EventTypes.Coach;
        if (Career.Instance.CareerLevel > 1 && UnityEngine.Random.value > 0.05f)
        {
            print("Agent");
            commenter = EventTypes.Agent;
        }

        RandomCharacterCommentPostGame(didWin, commenter, false);
    }

    /// <summary>
    /// These values are written into SQL as Events.nEventProcessor and
    /// CharacterMessages.nCharacter, so they must match the database contents.
    /// </summary>
    public enum EventTypes
    {
        None = 0,
        Coach = 1,
        Kaepernick = 2,
        Agent = 3,
        Tutorial = 4,
        NewCareer = 5,
        Dez = 6,
    }

    /// <summary>
    /// Values are stored as function arguments in message rows; 6 to 9 are position-specific
    /// variants of Speed and Strength.
    /// </summary>
    private enum TrainingTypes
    {
        None = 0,
        Speed = 1,
        Strength = 2,
        Catch = 3,
        ThrowPower = 4,
        GameChanger = 5,
        WRSpeed = 6,
        WRStrength = 7,
        QBSpeed = 8,
        QBStrength = 9,
    }
}
