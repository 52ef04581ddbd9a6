/*
 * Lines up a team and assigns its plays by calling an offense hook or a defense hook. The
 * constructor picks which one from the team's runtime type. The hooks do nothing here and are
 * overridden in subclasses.
 */
using UnityEngine;

public class PlayerAssignments_Base 
{
	public enum TeamTypes
	{
		None,
		Offense,
		Defense
	}
	
	protected Team_Base _team;
	public TeamTypes _teamType = TeamTypes.None;
	
	
	public PlayerAssignments_Base(Team_Base team)
	{
		_team = team;
		InitTeamType();
	}
	
	public virtual void InitTeamType()
	{
		// The type must match exactly, so a subclass of Team_Offense, or any other team type, is
		// classed as Defense.
		if(_team.GetType() == typeof(Team_Offense))
		{
			_teamType = TeamTypes.Offense;
		}
		else
		{
			_teamType = TeamTypes.Defense;
		}
	}
	
	public virtual Team_Base Team{ 
		
		get{return _team;}
		// Setting a new team does not recompute _teamType, so the hook choice made in the
		// constructor stays.
		set{_team = value;}

	}

	public virtual void LineUp()
	{
		if(_teamType == TeamTypes.Offense)
		{
			OffenseLineUp();
		}
		else
		{
			DefenseLineUp();
		}
	}
	
	public virtual void OffenseLineUp(){}
	
	public virtual void DefenseLineUp(){}
	
	public virtual void AssignPlays()
	{
		if(_teamType == TeamTypes.Offense)
		{
			AssignPlaysOffense();
		}
		else
		{
			AssignPlaysDefense();
		}
	}
	
	public virtual void AssignPlaysOffense(){}
	public virtual void AssignPlaysDefense(){}
	
	
}
