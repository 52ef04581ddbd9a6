/*
 * Holds a list of defensive plays as a ScriptableObject asset loaded from Resources. It returns a
 * play by index, a test play, or a random play filtered by distance flags and cover type.
 * Selection methods return copies made with Duplicate rather than the stored plays.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[CreateAssetMenu(fileName = "DefensePlaybook", menuName = "GameThing/2.0/DefensePlaybook")]

public class GT2_DefensivePlaybook : ScriptableObject
{
	public static string filePath = "Playbooks/GT2_DefensivePlaybook";

	public List<DefensivePlay> Plays;	
	public List<int> myints;
	
	
	public static GT2_DefensivePlaybook LoadPlaybook()
	{
		GT2_DefensivePlaybook asset = Resources.Load<GT2_DefensivePlaybook>(filePath);
		return asset;
	}
	
	public DefensivePlay PlayFromID(int playID) 
	{
		// Looks up the play in the asset loaded from Resources, not in this instance's list.
		GT2_DefensivePlaybook playbook = GT2_DefensivePlaybook.LoadPlaybook();
		if (playID < playbook.Plays.Count) 
		{
			return playbook.Plays[playID];
		}
		else
		{
			return null;
		}
	}	

	public DefensivePlay GetTestPlay()
	{
		foreach(DefensivePlay play in Plays) 
		{
			if (play.TestPlay)
			{
				return play.Duplicate<DefensivePlay>();
			}
		}
		// Falls back to a copy of the first play when no play has TestPlay set.
		return Plays[0].Duplicate<DefensivePlay>();
	}
	
	public DefensivePlay GetRandom(DefensivePlay.DistanceTypes distType, DefensivePlay.CoverTypes coverType, bool IncludeAllDistanceTypes)
	{
		List<int> playIDs = GetPlayIDs(distType, coverType);
		if (playIDs.Count == 0)
		{
			Debug.LogError("No Plays Exist");
			return null;
		}
		
		// The returned index points into Plays, so it picks one matching play with equal odds.
		int id = playIDs[Random.Range(0, playIDs.Count)];
		
		return Plays[id].Duplicate<DefensivePlay>();
	}
	
	public List<int> GetPlayIDs(DefensivePlay.DistanceTypes distType, DefensivePlay.CoverTypes coverType) 
	{
		List<int> playIDs = new List<int>();
		
		for (int i=0; i < Plays.Count; i++)
		{
			// A play matches only when its DistType has every flag bit set in distType.
			if ((Plays[i].DistType & distType) == distType)
			{
				// CoverTypes.All accepts any play that already passed the distance check.
				if (coverType == DefensivePlay.CoverTypes.All)
				{
					playIDs.Add(i);
				}
				else
				if (Plays[i].CoverType == coverType)
				{
					playIDs.Add(i);
				}
				else
				{
					//Skipping play due to: Play not of Cover Type
				}
			}
			else
			{
				//Skipping play due to: Play not of dist Type
			}
		}
		return playIDs;
	}
	
	
	private void LogList(List<int> list)
	{
		
		string log = string.Empty;
		foreach(int i in list)
		{
			log += i.ToString() + ", ";
		}
		Debug.Log("PlayIDs: " + log);
	}
}
