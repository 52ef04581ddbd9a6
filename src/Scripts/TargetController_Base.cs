/*
 * Drives target spawning for a level. A RandomSpawner tracks one random group's timer, its
 * round-robin item index and the ID tag stamped into its targets' names, while
 * TargetController_Base runs the level's sequence, random and indie groups. Groups are loaded when
 * the game starts. Each sequence group is spawned in turn once no live Target-type object from the
 * previous one remains, as reported through ReportTargetComplete or ReportTargetSelfDestruct.
 * Random spawners open and close as the sequence index reaches each group's linkedStart and
 * linkedEnd, and a coroutine polls them every 0.2 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RandomSpawner
{
	/// <summary>
	/// Seconds until this spawner may spawn again; it starts at 0, so the first check after
	/// creation can spawn right away.
	/// </summary>
	public float spawnTimer;
	public List<GameObject> spawnedTargets;
	public TargetSpawnGroup spawnGroup;
	public int spawnItemIndex;
	/// <summary>
	/// A tag of "RSG" plus the sequence index plus the group's list position. It is appended to
	/// each spawned object's name and matched back with Contains.
	/// </summary>
	public string spawnGroupID;
	
	public RandomSpawner()
	{
		spawnedTargets = new List<GameObject>();
	}
	
	public void ResetTimer()
	{
		// Picks a fresh wait between the group's min and max; with 1 and 3, a draw of 2.1 takes
		// about 11 polls of 0.2 seconds to run out.
		spawnTimer = Random.Range(spawnGroup.randomFrequencyMin, spawnGroup.randomFrequencyMax);
	}
	
	public int ActiveTargetCount(List<GameObject> targetList)
	{
		int		cnt		= 0;
		foreach(GameObject t in targetList) {
			if (t == null) {
				continue;
			}
			if (t.name.Contains(spawnGroupID)) {
				cnt++;
			}
		}
		
		return (cnt);
	}

	/// <summary>
	/// A spawn is allowed only with a non-empty item list, an expired timer, and fewer name-matched
	/// targets than randomMaxTargets. Objects still waiting out their spawn delay are not in the
	/// list yet, so they are not counted.
	/// </summary>
	public bool CanSpawnNewTarget(List<GameObject> targetList)
	{

		if (spawnGroup.spawnList.Count == 0) {
			return false;
		}
		
		if (spawnTimer > 0) {
			return false;
		}
		
		if (ActiveTargetCount(targetList) < spawnGroup.randomMaxTargets) {
			return true;
		}
		
		return false;
	}
	
	public void UpdateTimer(float deltaTime)
	{
		if (spawnTimer > 0) {
			spawnTimer -= deltaTime;
		} else {
			// Subtraction can leave a small negative value, such as 0.1 minus 0.2; the next call
			// pins it to 0, and CanSpawnNewTarget treats both as expired.
			spawnTimer = 0;
		}
	}
	
	public TargetSpawnItem NextSpawnItem()
	{
		if (spawnGroup.spawnList.Count == 0) {
			return (null);
		}
		
		// Returns the current item and then advances, wrapping to 0 after the last; with three
		// items the order is 0, 1, 2, 0.
		TargetSpawnItem	ti		= spawnGroup.spawnList[spawnItemIndex];
		if (spawnItemIndex < spawnGroup.spawnList.Count - 1) {
			spawnItemIndex++;
		} else {
			spawnItemIndex 			= 0;
		}
		
		return (ti);
	}
	
	public void CleanUpSpawnedTargets()
	{
	}
}




public class TargetController_Base : MessengerEnabledBehavior
{
	private static TargetController_Base _instance;
	
	private int							_sequenceSpawnGroupIndex		= 0;
	private int							_randomSpawnGroupIndex			= 0;
	private int							_indieSpawnGroupIndex			= 0;
	private int							_sequenceSpawnGroupLoopCounter	= 0;
	/// <summary>
	/// True while the longest delay of the current sequence group is still running.
	/// ActiveTargetsRemaining treats this as targets remaining, because delayed targets join
	/// _sequenceTargets only after their delay ends.
	/// </summary>
	private bool						_targetSpawnDelayLock			= false;
	/// <summary>
	/// Copied from the level. A positive value counts the remaining passes, 0 means no repeat, and
	/// a negative value is never decremented, so the sequence repeats without end.
	/// </summary>
	private int							_spawnGroupsLoopCount			= 0;
	
	protected List<TargetSpawnGroup>	_sequenceSpawnGroups			= null;
	protected List<TargetSpawnGroup>	_indieSpawnGroups				= null;
	protected List<TargetSpawnGroup>	_randomSpawnGroups				= null;
	protected List<RandomSpawner>		_randomSpawners					= null;
	
	protected List<GameObject>			_sequenceTargets				= null;
	protected List<GameObject>			_randomTargets					= null;
	protected List<GameObject>			_indieTargets					= null;
	
	private Transform					_instancesRoot					= null;
	private bool						_processRandomGroups			= false;
	
	
	private void dummy()
	{
		Debug.Log(_indieSpawnGroupIndex + _randomSpawnGroupIndex);
	}
	
	public int SequenceSpawnGroupIndex {
		get { return (_sequenceSpawnGroupIndex); }
		set { _sequenceSpawnGroupIndex = value; }
	}
	
	public static TargetController_Base Instance
	{
		get
        {
                // Reuses an instance already in the scene before creating one; a created component
                // goes on a "__GameplayControllers" object, which is found or made.
                if (!_instance)
                {
                        // check if one is already available in the scene graph
                        TargetController_Base[] found = FindObjectsOfType(typeof(TargetController_Base)) as TargetController_Base[];
                        if (found.Length > 0) {
                                _instance = found[0];
                        }
                }
			
                // nope, create a new one
                if (_instance == null)
                {
                        var obj = GameObject.Find("__GameplayControllers");
			if (obj == null) {
				  obj = new GameObject();
				// rename it
				obj.name = "__GameplayControllers";
			}
			
			// add the component
                        _instance = obj.AddComponent<TargetController_Base>();
                }
	

                return _instance;
        }
	}
	
	public void Start()
	{
		// The lists are created together only when the first one is missing, so a repeated Start
		// keeps the targets already tracked.
		if (_sequenceTargets == null) {
			_sequenceTargets						= new List<GameObject>();
			_indieTargets							= new List<GameObject>();
			_randomTargets							= new List<GameObject>();
			_randomSpawners							= new List<RandomSpawner>();
		}
		
		_instancesRoot								= GameObject.Find(Settings.InstancesRootGameObjectName).transform;
	}
	
	public void	SpawnNextTargets()
	{
		if (GameplayController_Base.Instance.CurrentState == GameplayController_Base.GameplayStates.GameEnded) {
			return;
		}
		
		// In this class _sequenceSpawnGroups is assigned only by LoadSpawnTargets, so this needs
		// GameStartedFromSS to have run. Past the last group nothing more spawns.
		if (_sequenceSpawnGroupIndex >= _sequenceSpawnGroups.Count) {
			return;
		}
		
		if (_sequenceTargets == null) {
			_sequenceTargets = new List<GameObject>();
		}
		
		float largestDelay = 0f;
		foreach (TargetSpawnItem ti in _sequenceSpawnGroups[_sequenceSpawnGroupIndex].spawnList) {
			DelaySpawn(ti, _sequenceTargets, string.Empty);
			
			// Tracks the longest item delay, so the lock below lasts until the last item of the
			// group is active; delays of 0.5, 2 and 1 give 2 seconds.
			largestDelay = (largestDelay < ti.spawnDelay) ? ti.spawnDelay : largestDelay;
		}
		
		// Stopping by name ends any lock left from the previous group, so only the new coroutine
		// decides when the lock lifts. This works only because the coroutine is also started by
		// name.
		StopCoroutine("StartDelaySpawnTimer");
		StartCoroutine("StartDelaySpawnTimer", largestDelay);		
		
		// clear out the old
		int	prevSequenceLevel	= (SequenceSpawnGroupIndex == 0) ? _sequenceSpawnGroups.Count - 1 : SequenceSpawnGroupIndex - 1;
		// The previous index wraps to the last group when the index is 0, so with four groups,
		// spawning group 0 closes the random spawners whose linkedEnd is 3.
		RemoveRandomSpawnGroupTargets(prevSequenceLevel);
		
		// add any new random spawns
		CheckAndAddRandomSpawnGroups();
		
		// advance the index
		SequenceSpawnGroupIndex++;
		// With two groups and a loop count of 2, the first pass drops the count to 1 and wraps the
		// index to 0. The second pass drops it to 0 and leaves the index at 2, so later calls
		// return early.
		if (_sequenceSpawnGroupIndex >= _sequenceSpawnGroups.Count) {
			if (_spawnGroupsLoopCount > 0) {
				_spawnGroupsLoopCount--;
			}
			
			if (_spawnGroupsLoopCount != 0) {
				_sequenceSpawnGroupIndex = 0;
			}
		}
	}	
	
	protected IEnumerator StartDelaySpawnTimer(float duration)
	{
		_targetSpawnDelayLock = true;
		
		yield return (new WaitForSeconds(duration));
		
		_targetSpawnDelayLock = false;
	}
	
	public void DisengageAllTargets()
	{
		// Only sequence and random targets are told to disengage; objects without a Disengage
		// receiver are skipped silently.
		foreach(GameObject gt in _sequenceTargets) {
			if (gt != null) {
				gt.SendMessage("Disengage", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		foreach(GameObject rt in _randomTargets) {
			if (rt != null) {
				rt.SendMessage("Disengage", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public void CleanUpAllTargets()
	{
		// Nulls are dropped first. ResetController then clears the lists, so the controller stops
		// tracking these objects right after sending them StartLevoduction.
		RemoveNullTargetsFromAllLists();
		
		CleanUpTargetsInList(_sequenceTargets);
		CleanUpTargetsInList(_randomTargets);
		CleanUpTargetsInList(_indieTargets);
		ResetController();
	}
	
	public void CleanUpTargetsInList(List<GameObject> targetList)
	{	
		foreach(GameObject gt in targetList) {
			if (gt == null) {
				continue;
			}
			
			gt.SendMessage("StartLevoduction", SendMessageOptions.DontRequireReceiver);
		}
	}

	
	#region Event Messaging
	public void ReportTargetComplete(GameObject completedTarget)
	{
		// Just so we can cheat in Sandbox
		if (GameplayController_Base.Instance.CurrentState != GameplayController_Base.GameplayStates.PlayRunning) {
			return;
		}

		// Deferred to a coroutine so the follow-up can wait for the ball to stop.
		StartCoroutine(ReportTargetCompleteDelay(completedTarget));
	}
	
	private IEnumerator ReportTargetCompleteDelay(GameObject completedTarget)
	{
		// Wait until the football is done rolling around
		while (GameBallController_Base.Instance.ActiveBall.BallIsLive) {
			yield return null;
		}
		
		// In TheDrive games, a completed target outside the endzone moves the line of scrimmage to
		// its z. The sequence targets left behind that line are then removed.
		if (LevelController_Base.Instance.CurrentLevel.gameType == LevelSettings_Base.GameTypes.TheDrive && !GameRules_Base.Instance.CheckTargetInEndzone(completedTarget)) {
			CheckAndUpdateLineOfScrimmage(completedTarget);
			PruneTargetsBehindLineOfScrimmage();
		}
		
		CheckAndSpawnNext();
	}
	
	private void CheckAndUpdateLineOfScrimmage(GameObject completedTarget)
	{
		DownAndDistanceController.Instance.SetDownAndDistance(completedTarget.transform.position.z);
	}
	
	private void PruneTargetsBehindLineOfScrimmage()
	{
		foreach(GameObject gt in _sequenceTargets) {
			if (gt != null) {
				// Anything less than one unit past the line goes; with the line at 30, a target at
				// z 30.5 self-destructs at once.
				if (gt.transform.position.z < DownAndDistanceController.Instance.LineOfScrimmage + 1.0f) {
					gt.SendMessage("SelfDestruct", 0, SendMessageOptions.DontRequireReceiver);
				}
			}
		}	
	}
	
	public void ReportTargetSelfDestruct(GameObject selfDestructedTarget)
	{
		// Just so we can cheat in Sandbox
		if (GameplayController_Base.Instance.CurrentState != GameplayController_Base.GameplayStates.PlayRunning) {
			return;
		}

		// Keep this simple as targets can just go away 
		
		CheckAndSpawnNext();
		
	}
	
	public bool TargetsRemainInLevel()
	{
		RemoveNullTargets(_sequenceTargets);
		
		// Groups not yet spawned count as remaining even when no target is live.
		if (_sequenceSpawnGroupIndex < _sequenceSpawnGroups.Count) {
			return true;
		}
		
		if (ActiveTargetsRemaining()) {
			return true;
		}

		return	false;
	}
	
	#endregion
	
	private void CheckAndSpawnNext()
	{
		// The wave advances only when no live Target-type object and no spawn lock remain.
		// Leftover sequence objects then get StartLevoduction, and the next group spawns.
		if (!ActiveTargetsRemaining()) {
			CleanUpTargetsInList(_sequenceTargets);
			SpawnNextTargets();
		}
	}
	
	private void ResetController()
	{
		// Only the index and the object lists are reset; the loop count and group lists stay as
		// loaded.
		_sequenceSpawnGroupIndex		= 0;
		_sequenceTargets.Clear();
		_randomTargets.Clear();
		_indieTargets.Clear();
		_randomSpawners.Clear();
	}

	protected Vector3 InitialTargetPosition(TargetSpawnItem t)
	{
		Vector3		spawnRandomOffset		= Vector3.zero;
		if (t.spawnRandom) {
			// Each axis offset is drawn between plus and minus that axis's range, so a range of
			// (2, 0, 1) moves x by up to 2 and z by up to 1 either way.
			spawnRandomOffset				= new  Vector3(Random.Range(t.spawnRandomRange.x, -t.spawnRandomRange.x),
				Random.Range(t.spawnRandomRange.y, -t.spawnRandomRange.y),
				Random.Range(t.spawnRandomRange.z, -t.spawnRandomRange.z));
		}
		
		Vector3		rtnPos					= t.spawnPoint;
		if (!t.absolutePos) {
			// Relative positions are measured along z from the current line of scrimmage, so a
			// spawnPoint z of 10 with the line at 40 gives 50.
			rtnPos							= new Vector3(0.0f, 0.0f, DownAndDistanceController.Instance.LineOfScrimmage) + t.spawnPoint;
		}
	
		rtnPos							+= spawnRandomOffset;
		// z is then capped at a random value between 56 and 59, so the 50 above stays, but a 70
		// would drop to that cap.
		rtnPos.z						= Mathf.Min(rtnPos.z, Random.Range(56f, 59f));
		return (rtnPos);
	}
	
	private void LoadSpawnTargets()
	{
		_sequenceSpawnGroups			= LevelController_Base.Instance.CurrentLevel.sequenceSpawnGroups;
		_randomSpawnGroups				= LevelController_Base.Instance.CurrentLevel.randomSpawnGroups;
		_indieSpawnGroups				= LevelController_Base.Instance.CurrentLevel.indieSpawnGroups;
		_spawnGroupsLoopCount			= LevelController_Base.Instance.CurrentLevel.loopSequenceSpawnGroups;
	}
	
	protected virtual void DelaySpawn(TargetSpawnItem spawnItem, List<GameObject> targetList, string spawnGroupID)
	{
		StartCoroutine(DelaySpawn_CR(spawnItem, targetList, spawnGroupID));
	}
	
	
	protected virtual IEnumerator DelaySpawn_CR(TargetSpawnItem spawnItem, List<GameObject> targetList, string spawnGroupID)
	{
		if (spawnItem == null) {
			Debug.LogError("Spawn Item is NULL");
			yield break;
		}
		
		if (spawnItem.spawnPrefabName == string.Empty) {
			Debug.LogError("I am missing a spawn target: " + spawnItem.spawnPrefabName);
			yield break;
		}
		
		// Prefabs load from a per-type folder: spawnType Target gives the resource path followed
		// by "Targets/" and the prefab name.
		GameObject	prefab	= Resources.Load (GameSettings_Base.miniGamePrefabResourcePath + spawnItem.spawnType.ToString() + "s/" + spawnItem.spawnPrefabName) as GameObject;
		GameObject go				= (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
		// The object stays inactive during the delay, so it is placed and renamed but does not act
		// or show until it is activated.
		go.SetActive(false);
		go.transform.position		= InitialTargetPosition(spawnItem);
		go.transform.parent			= _instancesRoot;
		// This ID tag is how random spawners later count and remove their own targets; sequence
		// targets get an empty ID.
		go.name						= go.name + "-ID" + spawnGroupID;
		
		yield return (new WaitForSeconds(spawnItem.spawnDelay));
		
		go.SetActive(true);		
		if (spawnItem.selfDestructTime > -1.0f) {
			go.SendMessage("SelfDestruct", spawnItem.selfDestructTime, SendMessageOptions.DontRequireReceiver);
		}
		
		// These two messages use SendMessage's default receiver requirement, so the prefab is
		// expected to handle them. The object joins targetList only after this, once its delay has
		// passed.
		go.SendMessage("SetDestroyEvent", spawnItem.destroyEvent);
		go.SendMessage("SetDestroyDelay", spawnItem.destroyDelay);
		targetList.Add(go);
	}
	
	private List<GameObject> GetTargetsBySpawnGroupID(string spawnGroupID, List<GameObject> targetList)
	{
		List<GameObject>	rtnList		= new List<GameObject>();
		foreach(GameObject go in targetList) {
			if (go == null) {
				continue;
			}
			
			if (go.name.Contains(spawnGroupID)) {
				rtnList.Add(go);
			}
		}
		
		return (rtnList);
	}
	
	
	protected virtual void CheckAndAddRandomSpawnGroups()
	{
		int i = 0;
		foreach (TargetSpawnGroup rtg in _randomSpawnGroups) {
			if (rtg.linkedStart == _sequenceSpawnGroupIndex) {
				RandomSpawner	rs				= new RandomSpawner();
				rs.spawnGroup												= rtg;
				// i counts every random group, matched or not, so the ID pairs the current
				// sequence index with the group's position in the list.
				rs.spawnGroupID												= "RSG" + _sequenceSpawnGroupIndex.ToString() + i.ToString();
				_randomSpawners.Add(rs);
			}
			i++;
		}
	}
	
	protected virtual IEnumerator ProcessRandomGroups()
	{
		float		updateFreq					= 0.2f;
		_processRandomGroups					= true;
		// The loop runs until a state handler clears the flag; the flag is checked again after
		// each wait.
		while (_processRandomGroups) {
			foreach(RandomSpawner rg in _randomSpawners) {
				// Every spawner's timer advances by the fixed poll interval rather than by
				// measured time.
				rg.UpdateTimer(updateFreq);
				if (rg.CanSpawnNewTarget(_randomTargets)) {
					TargetSpawnItem	rsi			= rg.NextSpawnItem();
					DelaySpawn(rsi, _randomTargets, rg.spawnGroupID);
					rg.ResetTimer();
				}
			}
			
			yield return (new WaitForSeconds(updateFreq));
		}
	}
	
	protected virtual void RemoveRandomSpawnGroupTargets(int sequenceLevel)
	{
		List<RandomSpawner>	removeList			= new List<RandomSpawner>();
		foreach (RandomSpawner rs in _randomSpawners) {
			// Spawners whose linkedEnd equals the given index self-destruct their tagged targets.
			// They are collected first and removed afterwards, because a list cannot change during
			// its own foreach.
			if (rs.spawnGroup.linkedEnd == sequenceLevel) {
				CleanUpAndRemoveTargetsByID(rs.spawnGroupID, _randomTargets);
				removeList.Add(rs);
			}
		}
		
		// Kill all the dangling spawners
		foreach(RandomSpawner rs in removeList) {
			_randomSpawners.Remove(rs);
		}	
	}
	
	protected virtual void CleanUpAndRemoveTargetsByID(string spawnGroupID, List<GameObject> targetList)
	{
		RemoveNullTargets(targetList);
		List<GameObject>	removeThese	= GetTargetsBySpawnGroupID(spawnGroupID, targetList);
		foreach(GameObject go in removeThese) {
			// Uses the default SendMessage option, so each matched target is expected to have a
			// SelfDestruct receiver.
			go.SendMessage("SelfDestruct", 0.0f);
		}
	}
	
	private bool ActiveTargetsRemaining()
	{
		RemoveNullTargets(_sequenceTargets);
		bool rtnValue		= false;
		
		foreach(GameObject t in _sequenceTargets) {
			if (t != null) {
				TargetGroupManager_Base gm 		= t.GetComponent<TargetGroupManager_Base>();
				// Only live objects whose manager passes IsValidActiveTargetType keep the wave
				// open.
				if (gm != null && gm.IsLive && IsValidActiveTargetType(gm)) {
					rtnValue 					= true;
				}
			}
		}
		
		if (_targetSpawnDelayLock) {
			rtnValue = true;
		}
		
		return (rtnValue);
	}
	
	public bool IsValidActiveTargetType(TargetGroupManager_Base gm)
	{
		bool		rtnValue		= false;
		switch (gm.targetType) {
		// Only the Target type counts; any other target type does not hold the sequence back.
		case TargetRigNode.TargetTypes.Target	:	rtnValue	= true; break;
		}
		
		return	(rtnValue);
	}
	
	public void RemoveNullTargetsFromAllLists()
	{
		RemoveNullTargets (_sequenceTargets);
		RemoveNullTargets (_randomTargets);
		RemoveNullTargets (_indieTargets);
	}
	
	private void RemoveNullTargets(List<GameObject> goList)
	{
		// RemoveAll also drops destroyed objects, which Unity compares equal to null.
		goList.RemoveAll(delegate(GameObject item) {
			return (item == null);
		});		
	}
	
	private void DebugTargetList(List<GameObject> targetList)
	{
		string	rtn	= "Target List: ";
		foreach (GameObject go in targetList) {
			TargetGroupManager_Base gm		= go.GetComponent<TargetGroupManager_Base>();
			if (gm.IsLive) {
				rtn						+= go.name + ", ";
			}
		}
		
		Debug.Log(rtn);
	}

	// Needed by gameplay controller to make sure things were reset properly
	public void Reset()
	{
		SequenceSpawnGroupIndex		= 0;
	}
	
	#region State Machine Interface
	protected override IEnumerator GameStartedFromSS()
	{
		yield return null;
		// Waits one frame, then loads the level's groups and starts the random-group poll;
		// sequence spawning depends on this load.
		LoadSpawnTargets();
		StartCoroutine("ProcessRandomGroups");
	}
	
	protected override IEnumerator GameEndedFromSS()
	{
		// Clearing the flag ends the ProcessRandomGroups loop at its next check.
		_processRandomGroups = false;
		yield return null;
	}
	
	protected override IEnumerator GameOver()
	{
		_processRandomGroups = false;
		yield return null;
	}
	
	protected override IEnumerator KickOffStarted()
	{
		yield return null;
	}

	protected override IEnumerator Incomplete(Football football)
	{
		yield return null;
	}
	#endregion
}
