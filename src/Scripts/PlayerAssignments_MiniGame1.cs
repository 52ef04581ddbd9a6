/*
 * Mini-game assignments that act only for the offense. Line-up places the QB and up to three
 * receivers at positions passed through OffensivePlaybook.StartPosition. Play assignment gives
 * each receiver its route from the team's current play. Both offense methods cast Team to
 * Team_Offense, so they expect an offensive team. The defense hooks add nothing.
 */
using UnityEngine;

/// <summary>
/// example assignments the mini games
/// </summary>
public class PlayerAssignments_MiniGame1 : PlayerAssignments_Base
{
	public PlayerAssignments_MiniGame1(Team_Base team):base(team){}
	
	public override void OffenseLineUp()
	{
		Team_Offense off = (Team_Offense)Team;
		
		// Any missing player is skipped. The QB gets a fixed offset, while each receiver's spot
		// comes from CurrentPlay.
		if(off.QB != null)
		{
			off.QB.transform.position = OffensivePlaybook.StartPosition(new Vector3(0f,0f,3f));
		}
		
		if(off.X_Receiver != null)
		{
			off.X_Receiver.transform.position = OffensivePlaybook.StartPosition (off.CurrentPlay.XRouteStartPos);
		}
		
		if(off.Y_Receiver != null)
		{
			off.Y_Receiver.transform.position = OffensivePlaybook.StartPosition(off.CurrentPlay.YRouteStartPos); 
		}
		
		if(off.Z_Receiver != null)
		{
			off.Z_Receiver.transform.position = OffensivePlaybook.StartPosition  (off.CurrentPlay.ZRouteStartPos); 
		}
		
	}
	
	public override void AssignPlaysOffense()
	{
		
		Team_Offense off = (Team_Offense)Team;
		if(off.X_Receiver != null)
		{
			// Each receiver that is present is expected to carry an FP_Routes component, and it
			// receives the route from the current play.
			off.X_Receiver.GetComponent<FP_Routes>().SetRoute(off.CurrentPlay.XRoute,true);
		}
		
		if(off.Y_Receiver != null)
		{
			off.Y_Receiver.GetComponent<FP_Routes>().SetRoute (off.CurrentPlay.YRoute,true);
		}
		
		if(off.Z_Receiver != null)
		{
			off.Z_Receiver.GetComponent<FP_Routes>().SetRoute (off.CurrentPlay.ZRoute,true);
		}
		
	}
	
	
	public override void DefenseLineUp()
	{
	}
	
	public override void AssignPlaysDefense()
	{
		base.AssignPlaysDefense();
	}
	
	
}
