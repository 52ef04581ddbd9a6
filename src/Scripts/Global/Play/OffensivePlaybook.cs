/*
 * Builds OffensivePlay values from the database and converts play-relative start positions to
 * field positions. LoadOffensivePlay joins PlayDefinitions with Playbook on the play ID and copies
 * the first returned row into a fresh, unflipped play. That play's QB start is fixed at (0, 0, 3)
 * rather than read from the row.
 */
using UnityEngine;

public class OffensivePlaybook : MonoBehaviour
{
	void Start () 
    {
	}

	public enum OffensivePlays
	{
		Short,
		Medium,
		Long,
		Short2,
		Medium2,
		Long2
	};

	/// <summary>
	/// Returns an all-default play for every enum value: zero IDs, routes and costs, a null name
	/// and Flipped false.
	/// </summary>
	public static OffensivePlay GetOffensivePlay(OffensivePlaybook.OffensivePlays play)
	{
		return new OffensivePlay();
	}
    
    public static OffensivePlay LoadOffensivePlay(int playID)
        
    {
        OffensivePlay play;
        play = new OffensivePlay();
        
        string queryText = "SELECT *, nPlayStatus FROM PlayDefinitions JOIN Playbook ON (PlayDefinitions.nPlayID = Playbook.nPlayID) WHERE PlayDefinitions.nPlayID = " + playID.ToString();

        SQLiteQuery query = new SQLiteQuery(DB.Instance.db, queryText);
        
        query.Step();
        
        play.PlayID = playID;
        play.PlayName = query.GetString("sPlayName");
                
        play.XRoute = query.GetInteger("nXRoute");
        play.YRoute = query.GetInteger("nYRoute");
        play.ZRoute = query.GetInteger("nZRoute");
        
        play.XRouteStartPos = new Vector3((float)query.GetDouble("nXStartPos_X"),0,(float)query.GetDouble("nXStartPos_Z"));
        play.YRouteStartPos = new Vector3((float)query.GetDouble("nYStartPos_X"),0,(float)query.GetDouble("nYStartPos_Z"));
        play.ZRouteStartPos = new Vector3((float)query.GetDouble("nZStartPos_X"),0,(float)query.GetDouble("nZStartPos_Z"));
        play.QBStartPos = SetQBPosition(3);

        play.PlayCost = query.GetInteger("nPlayCost");

        play.PlayStatus = query.GetInteger("nPlayStatus");

        query.Release();
        
        return play;
    }


    static Vector3 SetQBPosition(float QBZoffset)
    {
        return new Vector3(0, 0, QBZoffset);
    }

    public static Vector3 StartPosition(Vector3 startPos)
    {
        return StartPosition(startPos.x, startPos.y, startPos.z);
    }

    /// <summary>
    /// Measures z back from the line of scrimmage, with a further half-unit offset; for a line at
    /// 30 and a z of 3, the resulting z is 26.5.
    /// </summary>
    public static Vector3 StartPosition(float x, float y, float z)
    {
        return new Vector3(
            x,
            y,
            DownAndDistanceController.Instance.LineOfScrimmage - z - 0.5f
            );
    }
    


}
