/*
 * Places and routes players for the standard game mode before a snap. Offense placement copies
 * start spots from the current play through OffensivePlaybook, and route setup hands each receiver
 * its route through FP_Routes. Defense placement draws one coverage choice per line-up and puts
 * each defender either beside a receiver (man) or at a zone's alignment point from ZoneController.
 * Man spots read the receivers' current positions and the line of scrimmage from
 * DownAndDistanceController, so the offense should be lined up before DefenseLineUp runs. The
 * static helpers hold all the random spacing.
 */
using UnityEngine;

public class PlayerAssignments_StandardGame : PlayerAssignments_Base  {

	public PlayerAssignments_StandardGame(Team_Base team) : base(team){
		
	}
	
	public override void OffenseLineUp ()
	{
		// The cast throws if Team is not a Team_Offense; each missing player is skipped, so
		// partial rosters still line up.
		Team_Offense offense = (Team_Offense)Team;
		
		if (offense.QB != null){
			offense.QB.transform.position = OffensivePlaybook.StartPosition( offense.CurrentPlay.QBStartPos);
		}
		if (offense.X_Receiver != null){
			offense.X_Receiver.transform.position = OffensivePlaybook.StartPosition(offense.CurrentPlay.XRouteStartPos);
		}
		if (offense.Y_Receiver != null){
			offense.Y_Receiver.transform.position = OffensivePlaybook.StartPosition( offense.CurrentPlay.YRouteStartPos);
		}
		if (offense.Z_Receiver != null){
			offense.Z_Receiver.transform.position = OffensivePlaybook.StartPosition(offense.CurrentPlay.ZRouteStartPos);
		}		
	}
	
	public override void AssignPlaysOffense ()
	{
		Team_Offense offense = (Team_Offense)Team;
		
		// Each receiver present gets the route for its letter from the current play; absent
		// receivers get none.
		if (offense.X_Receiver != null){
			offense.X_Receiver.GetComponent<FP_Routes>().SetRoute(offense.CurrentPlay.XRoute, true);
		}
		if (offense.Y_Receiver != null){
			offense.Y_Receiver.GetComponent<FP_Routes>().SetRoute(offense.CurrentPlay.YRoute, true);
		}
		if (offense.Z_Receiver != null){
			offense.Z_Receiver.GetComponent<FP_Routes>().SetRoute(offense.CurrentPlay.ZRoute, true);
		}
		
	}
	
	public override void DefenseLineUp ()
	{
		
		Team_Defense defense = (Team_Defense)Team;
		
		DefensivePlay defPlay = defense.CurrentPlay;
		
		// Integer Random.Range excludes its upper bound, so coverType is 0 to 3, and one value is
		// shared by every defender so the whole defense follows the same coverage choice.
		int coverType = UnityEngine.Random.Range(0,4);
		Vector3 pos = Vector3.zero;
		
		// A DB is placed only when its matching receiver exists, since man alignment reads that
		// receiver's position; the LB has no such check because its man spot does not depend on a
		// receiver.
		if (defense.X_DB != null && Team_Offense.Instance.X_Receiver != null){
			defense.X_DB.transform.position = GetAlignmentPosition(coverType, defPlay.DB1Assignments);
		}
		
		if (defense.Y_DB != null && Team_Offense.Instance.Y_Receiver != null){
			defense.Y_DB.transform.position = GetAlignmentPosition(coverType, defPlay.DB2Assignments);
		}
		
		if (defense.Z_DB != null && Team_Offense.Instance.Z_Receiver != null){
			defense.Z_DB.transform.position = GetAlignmentPosition(coverType, defPlay.DB3Assignments);
		}
		if (defense.LB != null){
			defense.LB.transform.position = GetAlignmentPosition(coverType,defPlay.LBAssignments);
		}
	}
	
	/// <summary>
	/// alignOvr picks man or zone: 0 follows the assignment's Snap cover (zone only when it is
	/// Zone), 1 forces zone, 2 forces man, and any other value flips a coin. The chosen spot's z is
	/// then capped at 55, so a spot at z 57 becomes 55.
	/// </summary>
	public static Vector3 GetAlignmentPosition(int alignOvr, DefenderAssignments da){
		
		bool man = true;
		
		if (alignOvr == 0){
			if (IsZoneCoverage(da.Snap)){
				man= false;
			}
		}else if (alignOvr == 1){
			man = false;
		}else if (alignOvr == 2){
			man = true;
		}else if (Random.value > 0.5f){
			man = false;
		}
		
		Vector3 alignmentPos = Vector3.zero;
		if (man){
			alignmentPos = ManAlignmentPosition(da.AlignMan);
		}else{
			alignmentPos = ZoneAlignmentPosition(da.AlignZone);
		}
		
		alignmentPos.z = Mathf.Min(alignmentPos.z,55f);
		
		return alignmentPos;
	}
	
	
	/// <summary>
	/// A defender on a receiver lines up near that receiver at the line of scrimmage, QB maps to
	/// the LB spot, and any other value returns Vector3.zero.
	/// </summary>
	public static Vector3 ManAlignmentPosition(DefenderAssignments.Align manAlign){
		Vector3 alignPos = Vector3.zero;
		
		if (manAlign == DefenderAssignments.Align.XWR){
			alignPos = RelativePosRand(Team_Offense.Instance.X_Receiver.transform.position);
		}
		if (manAlign == DefenderAssignments.Align.YWR){
			alignPos = RelativePosRand(Team_Offense.Instance.Y_Receiver.transform.position);
		}
		if (manAlign == DefenderAssignments.Align.ZWR){
			alignPos = RelativePosRand(Team_Offense.Instance.Z_Receiver.transform.position);
		}
		if (manAlign == DefenderAssignments.Align.QB){
			alignPos = LBStartPos();
		}
		
		return alignPos;
	}
	
	public static Vector3 ZoneAlignmentPosition(DefenderAssignments.Align zoneAlign){
		int zoneID = ZoneToInt(zoneAlign);
		return ZoneAlignmentPosition(zoneID);
	}
	/// <summary>
	/// When GetZoneByID yields no zone, the defender goes to Vector3.zero and a warning is logged.
	/// </summary>
	public static Vector3 ZoneAlignmentPosition(int zoneID){
		
		Vector3 alignPos = Vector3.zero;
		DefensiveZone zone = ZoneController.Instance.GetZoneByID(zoneID);
		if (zone!= null){
			alignPos = zone.PlayerAlignmentPos;
		}else{
			Debug.LogWarning("The Zone is Null");
		}
		return alignPos;
	}
	
	
	public static int ZoneToInt(DefenderAssignments.Align alignment)
	{
		// Zone0 to Zone8 map to 0 to 8; every other alignment, such as a receiver or QB, stays -1.
		int value = -1;
			switch(alignment)
			{
		case DefenderAssignments.Align.Zone0:
			value = 0;
			break;
		case DefenderAssignments.Align.Zone1:
			value = 1;
			break;
		case DefenderAssignments.Align.Zone2:
			value = 2;
			break;
		case DefenderAssignments.Align.Zone3:
			value = 3;
			break;
		case DefenderAssignments.Align.Zone4:
			value = 4;
			break;
		case DefenderAssignments.Align.Zone5:
			value = 5;
			break;
		case DefenderAssignments.Align.Zone6:
			value = 6;
			break;
		case DefenderAssignments.Align.Zone7:
			value = 7;
			break;
		case DefenderAssignments.Align.Zone8:
			value = 8;
			break;
		default:
			break;
			}
			return value;
	}
	
	
	public static bool IsZoneCoverage(DefenderAssignments.Cover cover)
	{
			if (cover == DefenderAssignments.Cover.Zone){
				return true;
			}
			return false;
	}
	
	
	private void ZoneLineUp(Team_Defense teamD)
	{
		DefensivePlay defPlay = teamD.CurrentPlay;
		
		if (teamD.X_DB != null && Team_Offense.Instance.X_Receiver != null){
			teamD.X_DB.transform.position = PrimaryZonePosition(defPlay.DB1Assignments.Zones);
		}
		if (teamD.Y_DB != null && Team_Offense.Instance.Y_Receiver != null){
			teamD.Y_DB.transform.position = PrimaryZonePosition(defPlay.DB2Assignments.Zones);
		}
		if (teamD.Z_DB != null && Team_Offense.Instance.Z_Receiver != null){
			teamD.Z_DB.transform.position = PrimaryZonePosition(defPlay.DB3Assignments.Zones);
		}
		if (teamD.LB != null){
			teamD.LB.transform.position = PrimaryZonePosition(defPlay.LBAssignments.Zones);
		}
	}
	
	private Vector3 PrimaryZonePosition(System.Collections.Generic.List<int> zones){
		
		Vector3 posPlayer = Vector3.zero;
		
	
		
		return posPlayer;
	}

	
	
	

	//Location and Alignment
	public static Vector3 LBStartPos(){
		
		int rz = 8;
		
		// x is random in -2 to 2 and z sits 8 units past the line of scrimmage, so a line of 30
		// gives z 38.
		return new Vector3(UnityEngine.Random.Range (-2.0f,2.0f),0f,DownAndDistanceController.Instance.LineOfScrimmage + rz);
	}
	
	public static Vector3 RelativePosRand(Vector3 receiverPos){
		
		// The receiver's depth is replaced by the line of scrimmage, so the bump distance is
		// measured from the line, not from where the receiver stands.
		receiverPos.z = DownAndDistanceController.Instance.LineOfScrimmage;
		return receiverPos + new Vector3(xOffsetPos(receiverPos),0f,BumpDistance());
	}
	
	public static float xOffsetPos(Vector3 recPos){
		
		// The possible shift widens with distance from centre: x 14 gives xML 2 and a range of
		// -0.25 to 4.75, which the sign flip for positive x turns into -4.75 to 0.25, so most
		// draws move the defender toward x 0.
		float xML = Mathf.Abs(recPos.x / 7.0f);
		float randRangeH = xML * 2.25f  + 0.25f;
		float xPos = Random.Range (-0.25f,randRangeH); 
		float multi = 1;
		if (recPos.x > 0){
			multi = -1;
		}
		xPos *= multi;
		
		return xPos;
	}
	
	public static float BumpDistance(){
		float distanceAmount = 4.0f;
		
		// Past a line of 40 the defender presses at 0.5 to 1.5 units, otherwise the cushion is 0.5
		// to 3.5; the starting 4 is always overwritten.
		if (DownAndDistanceController.Instance.LineOfScrimmage > 40){
			distanceAmount = 1.0f + UnityEngine.Random.Range(-0.5f,0.5f);
		}else{
			distanceAmount = 2.0f + UnityEngine.Random.Range(-1.5f, 1.5f);
		}
		
		return distanceAmount;
	}
	
}
