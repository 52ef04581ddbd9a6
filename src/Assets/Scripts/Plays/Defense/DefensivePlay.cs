/*
 * Holds one defensive play's definition: cover and distance types, four defender assignment sets
 * and zone data. It also gives static helpers that place defenders at random spots near offensive
 * receivers or the line of scrimmage. The helpers read the live Team_Offense and
 * DownAndDistanceController singletons, so they only work once a play is on the field. Copy
 * deep-duplicates assignments and zone entries, so a copy can be edited without touching its
 * source.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using TMPro;

[System.Serializable]
public class DefensivePlay : ICopyPaste
{
	public enum CoverTypes
	{
        Man,
        Zone,
        Hybrid,
        All,
        Template,
	}

	/// <summary>
	/// Values are separate bits so distances can be combined, e.g. Short | Long gives 5.
	/// </summary>
	[FlagsAttribute]
	public enum DistanceTypes
	{
	    Short = 1<<0,
	    Medium = 1<<1,
	    Long = 1<<2		
	}    

	#region Class Members

	public float shiftDelay;
    public string playName;

	public DefenderAssignments DB1Assignments;
	public DefenderAssignments DB2Assignments;
	public DefenderAssignments DB3Assignments;
	public DefenderAssignments LBAssignments;

	public DefensivePlay.CoverTypes CoverType;
	public DefensivePlay.DistanceTypes DistType;

    public int BitMask;
    public int ZoneCount;
    public List<ZoneData> ZoneDataList;

    public bool TestPlay;

	public bool foldout;


	public DefensivePlay() {
		DB1Assignments = new DefenderAssignments();
		DB2Assignments = new DefenderAssignments();
		DB3Assignments = new DefenderAssignments();
		LBAssignments = new DefenderAssignments();
		ZoneDataList = new List<ZoneData>();
	}


	#region Assignments
	/// <summary>
	/// Only the three wide receiver alignments are handled; any other value logs an error and
	/// returns the origin.
	/// </summary>
	public static Vector3 AssignStartPos(DefenderAssignments.Align assignment){
		switch (assignment) {
		case DefenderAssignments.Align.XWR:
			return DefensivePlay.RelativePosRand(Team_Offense.Instance.X_Receiver.transform.position);
		case DefenderAssignments.Align.YWR:
			return DefensivePlay.RelativePosRand(Team_Offense.Instance.Y_Receiver.transform.position);
		case DefenderAssignments.Align.ZWR:
			return DefensivePlay.RelativePosRand(Team_Offense.Instance.Z_Receiver.transform.position);
		default:
			Debug.LogError("SHOULDNT BE HERE");
			return Vector3.zero;
		}
	}
		
	/// <summary>
	/// Gets the pre snap zones lists so that it can be used to set the snap routes
	/// </summary>
	/// <returns>The list.</returns>
	public List<int> PreSnapZones(){		
		List<int> result = new List<int>();
		List<DefenderAssignments> tempList = new List<DefenderAssignments> { DB1Assignments, DB2Assignments, DB3Assignments,LBAssignments };

		foreach (var item in tempList) {
			if (item.Snap == DefenderAssignments.Cover.Zone && item.Zones.Count > 0){
				result.Add(item.Zones[0]);
			}
		}
		return result;
	}
	#endregion

	/// <summary>
	/// The x value is random in [-2, 2] around the field centre, and z is 8 units past the line of
	/// scrimmage.
	/// </summary>
	public static Vector3 LBStartPos(){
	    return new Vector3(UnityEngine.Random.Range(-2.0f, 2.0f), 0, DownAndDistanceController.Instance.LineOfScrimmage + 8f);
	}

	public static Vector3 RelativePosRand (Vector3 receiverPos){
		// The receiver's own depth is dropped so the defender lines up from the line of scrimmage,
		// then moves forward by BumpDistance.
		receiverPos.z = DownAndDistanceController.Instance.LineOfScrimmage;
		return receiverPos + new Vector3(xOffsetPos(receiverPos), 0f, DefensivePlay.BumpDistance ());
	}
	/// <summary>
	/// Shifts the defender toward the field centre more the wider the receiver is. For x = 7: scale
	/// 1, max 2.5, range in [-0.25, 2.5], direction -1, so the offset falls in [-2.5, 0.25]. For x
	/// = 0 the range is [-0.25, 0.25].
	/// </summary>
	public static float xOffsetPos(Vector3 recPos){
		float recX = Mathf.Abs(recPos.x);
		float scale = recX/7f;
		float max = scale*2.25f + 0.25f;
		float range = UnityEngine.Random.Range(-0.25f, max);
		float direction = (recPos.x > 0) ? -1 : 1;
		return (range * direction);
	}

    /// <summary>
    /// Past 40 on the line of scrimmage the result lies in [0.5, 1.5]; otherwise it lies in [0.5,
    /// 3.5].
    /// </summary>
    public static float BumpDistance()
    {
        float result = 4.0f;
        if (DownAndDistanceController.Instance.LineOfScrimmage > 40.0f)
        {
            result = 1 + UnityEngine.Random.Range(-0.5f, 0.5f);
        }
        else
        {
            result = 2 + UnityEngine.Random.Range(-1.5f, 1.5f);
        }

        return result;
    }

    /// <summary>
    /// Copy casts both objects to DefensivePlay, so T must be DefensivePlay or derive from it, or
    /// the cast throws.
    /// </summary>
    public T Duplicate<T>() where T : new()
    {
        return Duplicate<T>(this);
    }

    public T Duplicate<T>(object src) where T : new()
    {
        T created = new T();
        object result = Copy(src, created);
        return (T)result;
    }
    public object Copy(object srcObj, object targetObj)
    {
        DefensivePlay src = (DefensivePlay)srcObj;
        DefensivePlay res = (DefensivePlay)targetObj;

        res.foldout = src.foldout;
        res.shiftDelay = src.shiftDelay;
        res.playName = src.playName;

        res.CoverType = src.CoverType;
        res.DistType = src.DistType;
        res.ZoneCount = src.ZoneCount;
        res.TestPlay = src.TestPlay;

        res.DB1Assignments = src.DB1Assignments.Duplicate<DefenderAssignments>();
        res.DB2Assignments = src.DB2Assignments.Duplicate<DefenderAssignments>();
        res.DB3Assignments = src.DB3Assignments.Duplicate<DefenderAssignments>();
        res.LBAssignments = src.LBAssignments.Duplicate<DefenderAssignments>();


        // A new list is built so that the source and the copy never share ZoneData entries.
        res.ZoneDataList = new List<ZoneData>();
        foreach (ZoneData item in src.ZoneDataList) {
            res.ZoneDataList.Add(item.Duplicate<ZoneData>());
        }

        return res;
    }

	#endregion
}
