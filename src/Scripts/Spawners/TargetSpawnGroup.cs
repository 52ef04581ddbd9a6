/*
 * Holds one editable group of spawn items and its group-level settings, and makes deep copies of
 * it through ICopyPaste. Duplicate builds a fresh instance with new T(), whose constructor already
 * puts one default item in the list. Copy then overwrites every field and rebuilds the target's
 * list from per-item duplicates, so a copy never shares the list or its items with the source.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class TargetSpawnGroup: ICopyPaste
{
	public enum SpawnGroupTypes
	{
		SequenceSpawn			= 0,
		RandomSpawn				= 1,
		IndieSpawn				= 2
	}
	
	public	string					spawnGroupName;
	public	List<TargetSpawnItem>	spawnList;
	public	bool					foldout;
	
	public	SpawnGroupTypes			spawnGroupType;
	
	// Needed for random groups
	public	int						linkedStart;
	/// <summary>
	/// Random groups open when the sequence index reaches linkedStart and close when the group at
	/// index linkedEnd has been passed; see CheckAndAddRandomSpawnGroups and
	/// RemoveRandomSpawnGroupTargets.
	/// </summary>
	public	int						linkedEnd;
	
	public int						randomSpawnLoop;
	public	float					randomFrequencyMin;
	public	float					randomFrequencyMax;
	public	int						randomMaxTargets;
	public  bool					randomDestroyOnNextWave = true;

	private	bool					showGUIError;
	
	public 	bool					ShowGUIError { get { return (showGUIError); } set { showGUIError = value; } }

	public TargetSpawnGroup()
	{
		Initialize();
	}
	
	private void Initialize()
	{
		spawnList				= new List<TargetSpawnItem>();
		// A new group always starts with one default item, so its list is not empty.
		spawnList.Add(new TargetSpawnItem());
		foldout					= true;
	}
	

	
	
      public T Duplicate<T>() where T:new()
       {
         return Duplicate<T>(this);
       }
      public T Duplicate<T>(object src) where T:new()
	{
		T dest;
		dest = new T();
		object obj  = Copy(src, dest);
		return ((T)obj);			
	}
	

	public object Copy (object srcObj, object targetObj)
	{
		TargetSpawnGroup src      = (TargetSpawnGroup)srcObj;
		TargetSpawnGroup tgt    = (TargetSpawnGroup)targetObj;
		
		
		tgt.foldout				= src.foldout;
		tgt.spawnGroupName		= src.spawnGroupName;
		tgt.spawnGroupType		= src.spawnGroupType;
		tgt.linkedStart			= src.linkedStart;
		tgt.linkedEnd			= src.linkedEnd;
		tgt.randomSpawnLoop		= src.randomSpawnLoop;
		tgt.randomFrequencyMin	= src.randomFrequencyMin;
		tgt.randomFrequencyMax	= src.randomFrequencyMax;
		tgt.randomMaxTargets	= src.randomMaxTargets;
		tgt.randomDestroyOnNextWave = src.randomDestroyOnNextWave;

		// Important! create a new list
		if (tgt.spawnList == null) {
			tgt.spawnList 		= new List<TargetSpawnItem>();
		} 
		
		// Clearing drops the default item that the constructor added, so the copy ends with
		// exactly as many items as the source.
		tgt.spawnList.Clear();
		
		// Do a deep copy
		foreach (TargetSpawnItem si in src.spawnList) {			
			tgt.spawnList.Add(si.Duplicate<TargetSpawnItem>());
		}
		
		return (tgt);
	}
}
