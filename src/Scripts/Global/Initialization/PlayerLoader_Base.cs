/*
 * Base loader that spawns player objects from the "PlayerSpawnPool" pool, using prefabs held by
 * Team_Offense.Instance. Subclasses can override each virtual loader, and the X receiver loader
 * returns null unless overridden.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public abstract class PlayerLoader_Base : MessengerEnabledBehavior {

	// Use this for initialization
	void Start () {
	
	}
	
	public virtual GameObject Load_QB()
	{
		GameObject gameObject = SpawnPlayer(Team_Offense.Instance.QB_Prefab);
		
		// A null result is only logged, and the null is still returned to the caller.
		if(gameObject == null)
		{
			Debug.LogError("Hey we are missing the player");	
		}
		
		return gameObject;
	}
	
	public virtual GameObject Load_X_Receiver()
	{
        return null;
	}

    public virtual GameObject SpawnPlayer(FP_Controller_Base playerPrefabController)
    {
        GameObject go = SpawnPlayer(playerPrefabController.gameObject);
        return go;
    }

	/// <summary>
	/// Every spawned instance is renamed "QB", whichever prefab was passed in.
	/// </summary>
	public virtual GameObject SpawnPlayer(GameObject playerPrefab)
	{
		Transform player = PoolManager.Pools["PlayerSpawnPool"].Spawn(playerPrefab.transform);
        player.name = "QB";
		return player.gameObject;
	}

    public virtual void UnloadPlayers()
    {
        Team_Offense.Instance.ClearTeam();
    }

    protected override System.Collections.IEnumerator GameStartedFromSS()
    {
        Debug.Log("GameStarted from PlayerLoader");
        return base.GameStartedFromSS();
    }


}
