/*
 * Base behaviour for a team, holding its player list, name, id, current offensive play and the
 * assignments object that positions players. Start creates an empty player list and waits one
 * frame, and InitPlayerAssignments picks the assignments class from the game mode. The loading,
 * uniform and roster hooks are empty virtuals here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Team_Base : MessengerEnabledBehavior {
	
	public List<GameObject> playerList;	
	
	
	
	
	protected string _teamName;
	public int teamID;
	
	protected PlayerAssignments_Base _assignments;
	public virtual PlayerAssignments_Base Assignments{
		get{ return _assignments; }
		set{ _assignments = value; }
	}
	
	private OffensivePlay _currentOffPlay;
	public OffensivePlay CurrentPlay{
		get{return _currentOffPlay;}
		set{_currentOffPlay = value; }
	}
	
	public virtual IEnumerator Start(){
		// The list is replaced on every Start, dropping any players set beforehand.
		playerList = new List<GameObject>();
		yield return null;
		
	}
	
	
	void Update () {
	
	}
	

	protected virtual void InitPlayerAssignments(){
		
		// MiniGame1 and StandardGame each get their own assignments bound to this team; Menu and
		// Tutorial leave Assignments as it was, possibly null.
		switch(GT_GameModeController.Instance.CurrentGameMode){
		case GT_GameModeController.GameModes.MiniGame1:
			Assignments = new PlayerAssignments_MiniGame1(this);
			break;
		case GT_GameModeController.GameModes.StandardGame:
			Assignments = new PlayerAssignments_StandardGame(this);
			break;	
		case GT_GameModeController.GameModes.Menu:
			break;
		case GT_GameModeController.GameModes.Tutorial:
			break;
		default:
			Debug.Log("In Default for Some Reason");
			break;
		
		}
		
		
		
	}
	
	protected virtual void LoadTeamData(){
		
	}
	
	public virtual void LoadTeam(){
		
		
	}
	
	public virtual void SetPlayAndPositions(){
		
	}
	
	protected virtual void LoadTeamFromDB(){}
	protected virtual void LoadTeamFromInspector(){}
	
	
	public virtual void ChangeUniforms(string UniformName){
		
	}
	
	public virtual void ChangeUniforms(int UniformId){
	}
	
	
	public virtual void ClearTeam(){
		
	}
	
	
	public virtual void AssignPlayerFromExternalSource(FP_Controller_Base player, FP_PlayerAttributes.Positions position){
		
		
	}
	
	public virtual List<FP_Controller_Base> AvailablePlayers(){
		List<FP_Controller_Base> availPlayers = new List<FP_Controller_Base>();
		
				
		return availPlayers;
	}
	
	public virtual void CleanUp(){
		// Cleanup delegates to ClearTeam, so a subclass overriding ClearTeam changes cleanup too.
		ClearTeam();
	}
	
	public virtual string TeamName{
		get{ return _teamName;}
		set{ _teamName = value;}
	}
	
	
	
}
