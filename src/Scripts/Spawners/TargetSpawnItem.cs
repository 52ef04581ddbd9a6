/*
 * Describes one target to spawn: which prefab, where, after what delay, and how it is later
 * destroyed. It also provides a field-by-field copy for ICopyPaste. Duplicate creates a new
 * instance, and Copy assigns every serialized field onto it; Vector3 is a struct, so positions are
 * copied by value.
 */
using UnityEngine;

[System.Serializable]
public class TargetSpawnItem: ICopyPaste
{
	public enum DestroyEvent
	{
		Completed				= 0,
		NextSpawnGroup			= 1
	}

	public enum SpawnTypes
	{
		None					= 0,
		Target					= 1,
		Shield					= 2,
		Bonus 					= 3
	}

	public Vector3		spawnPoint;
	public Vector3		spawnRandomRange;
	public bool			spawnRandom;
	public string		spawnPrefabName;
	public float		spawnDelay;
	public bool			absolutePos;
	public SpawnTypes	spawnType;
	/// <summary>
	/// A value of -1 means no self-destruct; the controller sends SelfDestruct only when this is
	/// above -1.
	/// </summary>
	public float		selfDestructTime = -1.0f;
	public float		destroyDelay = -1.0f;
	public DestroyEvent destroyEvent;
	
	private	bool		showGUIError;
	
	public bool			ShowGUIError { get { return (showGUIError); } set { showGUIError = value; } }

	public T Duplicate<T>() where T:new()
	{
		return (Duplicate<T>(this));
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
		TargetSpawnItem src      		= (TargetSpawnItem)srcObj;
		TargetSpawnItem tgt    			= (TargetSpawnItem)targetObj;
		
		tgt.spawnPoint       			= src.spawnPoint;
		tgt.spawnRandom					= src.spawnRandom;
		tgt.spawnRandomRange			= src.spawnRandomRange;
		tgt.spawnPrefabName				= src.spawnPrefabName;
		tgt.spawnDelay					= src.spawnDelay;
		tgt.absolutePos					= src.absolutePos;
		tgt.spawnType					= src.spawnType;
		tgt.selfDestructTime			= src.selfDestructTime;
		tgt.destroyEvent				= src.destroyEvent;
		tgt.destroyDelay				= src.destroyDelay;

		return (tgt);
	}
}
