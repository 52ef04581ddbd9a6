/*
 * Holds the gameplay tuning values for a difficulty level, with inspector defaults. When the game
 * starts from the SS message, unless overrideDifficultySettings is set, those values are replaced
 * by a row from the SQLite Difficulty table, chosen by the active game's difficulty. Instance is a
 * lazy singleton that finds a scene copy or creates one under a shared container object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DifficultyController : MessengerEnabledBehavior
{

    #region Class MemberVars

    public bool overrideDifficultySettings = false;
    public float passRushDelay = 3.0f;
    public float startFieldPos = -40.0f;
    public bool passRushEnabled = true;
    public int scoreToBeat = 6;
    public int gameLength = 60;

    public float tackleModifier = 1.0f;
    public float breakTackleModifier = 1.0f;
    public float chaseModifier = 1.0f;
    public float defenderCatchHeight = 1.0f;
    public float defenderDropMultiplier = 1.0f;
    #endregion
    private static DifficultyController _instance;

    void Awake()
    {
        
    }

    /// <summary>
    /// If no row matches, Step returns false and every field keeps its current value. The query is
    /// released either way.
    /// </summary>
    private void LoadDifficultSettings()
    {
        
        int difficultyID;
        if (SceneScript_Base.Instance.ActiveGame.GameType == 1)
        {
            difficultyID = SceneScript_Base.Instance.ActiveGame.Difficulty;
        }
        else
        {
            difficultyID = SceneScript_Base.Instance.ActiveGame.Difficulty;
        }
        

		string query = "SELECT * FROM Difficulty WHERE nDifficultyID = ?";
		SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, query);
		qr.Bind(difficultyID);

        if (qr.Step())
        {
            scoreToBeat = qr.GetInteger("nScoreToBeat");
            // The column is read as an integer, so a fractional start position in the table would
            // be truncated.
            startFieldPos = qr.GetInteger("nStartFieldPos");
            gameLength = qr.GetInteger("nGameLength");
            tackleModifier = (float)qr.GetDouble("nTackleModifier");
            breakTackleModifier = (float)qr.GetDouble("nBreakTackleModifier");
            chaseModifier = (float)qr.GetDouble("nChaseModifier");
            passRushDelay = (float)qr.GetDouble("nPassRushDelay");
            defenderCatchHeight = (float)qr.GetDouble("nDefenderCatchHeight");
            defenderDropMultiplier = (float)qr.GetDouble("nDefenderDropMultiplier");
        }

        qr.Release();
    }
    protected override IEnumerator IntroStarted()
    {
        if (!overrideDifficultySettings)
        {
            
        }
        
        yield return null;
    }

    protected override IEnumerator GameStartedFromSS()
    {
        if (!overrideDifficultySettings)
        {
            LoadDifficultSettings();
        }
        yield return null;

    }

    public static DifficultyController Instance
    {
        get
        {
            // Unity's bool conversion also treats a destroyed component as missing, so a stale
            // reference is replaced. When several exist, the first one found is used.
            if (!_instance)
            {
                // check if one is already available in the scene graph
                DifficultyController[] objects = FindObjectsOfType(typeof(DifficultyController)) as DifficultyController[];
                if (objects.Length > 0)
                {
                    _instance = objects[0];
                }
            }
            
            // nope, create a new one
            if (_instance == null)
            {
                // Reuses the shared "__GameplayControllers" object if it exists, so other
                // controllers can live on the same container.
                GameObject container = GameObject.Find("__GameplayControllers");
                if(container == null)
                {
                    Debug.Log("Accessing INstance");
                    container = new GameObject();
                    container.name = "__GameplayControllers";
                }
                _instance = container.AddComponent<DifficultyController>();


            }
            return _instance;
        }
    }
}
