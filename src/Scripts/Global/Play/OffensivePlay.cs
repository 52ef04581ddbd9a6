/*
 * Holds one offensive play's routes, start positions, cost and status, with static helpers that
 * read and write integer columns of the Playbook table. When Flipped is true, the X and Z getters
 * swap their backing fields and the start positions are passed through
 * GT_Helpers.FlipV3Horizontal. Setters always write the unflipped fields, so values should be
 * stored before Flipped is set.
 */
using UnityEngine;

public struct OffensivePlay
{
    // Play properties
    private string _playName;
    public int PlayID
    {
        get { return _playID; }
        set { _playID = value; }
    }
    public string PlayName
    {
        get { return _playName; }
        set { _playName = value; }
    }
    
    private int _playID;
                       
    private int _xRoute;
    private int _yRoute;
    private int _zRoute;

    private int _playLength;
    private int _playCost;
    private int _playStatus;

    private bool _flipped;

    /// <summary>
    /// Setters ignore Flipped: with _xRoute 2, _zRoute 5 and Flipped true, XRoute reads 5, and
    /// setting XRoute to 7 changes _xRoute, so XRoute still reads 5.
    /// </summary>
    public int XRoute
    {
        get { if (_flipped) return _zRoute; else return _xRoute; }

        set { _xRoute = value; }
    }

    public int YRoute
    {
        get { return _yRoute; }
        set { _yRoute = value; }
    }

    public int ZRoute
    {
        get { if (_flipped) return _xRoute; else return _zRoute;}
        set { _zRoute = value; }
    }

    private Vector3 _xRouteStartPos;
    private Vector3 _zRouteStartPos;
    private Vector3 _yRouteStartPos;
    private Vector3 _QBStartPos;

    public Vector3 XRouteStartPos
    {
        get
        {
            if(_flipped)
                return GT_Helpers.FlipV3Horizontal(_zRouteStartPos);
            else
                return _xRouteStartPos;
        }
        set { _xRouteStartPos = value; }
    }

    /// <summary>
    /// The Y route keeps its own field when flipped; only its start position goes through the flip
    /// helper.
    /// </summary>
    public Vector3 YRouteStartPos
    {
        get
        {
            if (_flipped)
                return GT_Helpers.FlipV3Horizontal(_yRouteStartPos);
            else
                return _yRouteStartPos;
        }
        set { _yRouteStartPos = value; }
    }

    public Vector3 ZRouteStartPos
    {
        get
        {
            if (_flipped)
                return GT_Helpers.FlipV3Horizontal(_xRouteStartPos);
            else
                return _zRouteStartPos;
        }
        set { _zRouteStartPos = value; }
    }

    public Vector3 QBStartPos
    {
        get { return _QBStartPos; }
        set { _QBStartPos = value; }
    }

    public int PlayLength
    {
        get { return _playLength; }
        set { _playLength = value; }
    }

    public int PlayCost
    {
        get { return _playCost; }
        set { _playCost = value; }
    }

    /// <summary>
    /// Integer division rounds down, so a cost of 5 gives 2 and a cost of 1 gives 0.
    /// </summary>
    public int PlaySpeedUpCost
    {
        get { return _playCost/2; }
    }

    public bool Flipped
    {
        get { return _flipped; }
        set { _flipped = value; }
    }

    public int PlayStatus
    {
        get { return _playStatus; }
        set { _playStatus = value; }
    }

    /// <summary>
    /// Reads the named column from the first Playbook row the query returns for the career.
    /// </summary>
    public static int GetOffensivePlaybookInt(string field, int careerID)
    {
        string queryText = "SELECT * FROM Playbook Where nCareerID = " + careerID.ToString();

        SQLiteQuery query = new SQLiteQuery(DB.Instance.db, queryText);

        query.Step();
        int result = query.GetInteger(field);
        query.Release();

        return result;
    }

    /// <summary>
    /// Shorthand that targets career ID 0.
    /// </summary>
    public static void SetOffensivePlaybookInt(string field, int fieldValue, int playID)
    {
        SetOffensivePlaybookInt(field, fieldValue, playID, 0);
    }

    public static void SetOffensivePlaybookInt(string field, int fieldValue, int playID, int careerID)
    {
        // The field name is concatenated into the SQL as a column name, so any name that fails the
        // check skips the update without raising an error.
        if (!IsValidFieldName(field))
            return;

        string queryText = "UPDATE Playbook SET " + field.ToString() + " = " + fieldValue.ToString()
            + " WHERE nCareerID = " + careerID.ToString() + " AND nPlayID = " + playID.ToString();
        SQLiteQuery query = new SQLiteQuery(DB.Instance.db, queryText);

        query.Step();
        query.Release();
    }

    /// <summary>
    /// Accepts only non-empty names made of letters, digits and underscores; for example
    /// nPlayStatus passes, but "nPlayStatus = 1" fails on its spaces and equals sign.
    /// </summary>
    static bool IsValidFieldName(string field)
    {
        if (string.IsNullOrEmpty(field))
            return false;

        foreach (char c in field)
        {
            if (!char.IsLetterOrDigit(c) && c != '_')
                return false;
        }

        return true;
    }

}
