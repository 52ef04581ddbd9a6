/*
 * Runs the defensive side of a play: it spawns up to three defensive backs and a linebacker to
 * match the offense's receivers, picks a defensive play and fits its zones to the field, then
 * changes assignments at the snap and again when the pass rush starts. SetPlayAndPositions must
 * run before the snap and pass-rush coroutines, because those read CurrentPlay without a null
 * check. The static helpers reach the live team through the lazily resolved Instance singleton. At
 * pass rush, one blitzer is chosen from the defenders whose assignments allow it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Team_Defense : Team_Base {

	/// <summary>
	/// Read only by both load paths: when false, no linebacker is spawned and LB stays null.
	/// </summary>
	public bool LineBackerActive = true;
	
	/// <summary>
	/// Prefabs used only by LoadTeamFromInspector, which spawns copies of them from the pool.
	/// </summary>
	public FP_Controller_Base LB_Prefab;
	public FP_Controller_Base X_DB_Prefab;
	public FP_Controller_Base Y_DB_Prefab;
	public FP_Controller_Base Z_DB_Prefab;
	
	/// <summary>
	/// Live defenders. A slot is null when the offense has no matching receiver, so most code
	/// checks for null before using one.
	/// </summary>
	public FP_Controller_Base LB;
	public FP_Controller_Base X_DB;
	public FP_Controller_Base Y_DB;
	public FP_Controller_Base Z_DB;	
	
	/// <summary>
	/// Turns on the "_ReportChosenPlay" label, which shows the chosen play name from
	/// SetPlayAndPositions until pre-snap or game end hides it.
	/// </summary>
	public bool showDefensivePlay;
	/// <summary>
	/// Honoured only when running in the editor; builds always ask the coordinator for a normal
	/// play.
	/// </summary>
	public bool useTestPlay;	
	
	private DefensivePlay _currentDefPlay;
	public DefensivePlay CurrentPlay{
		get{return _currentDefPlay;}
		set{_currentDefPlay = value; }
	}
	private static Team_Defense _instance;
	
	/// <summary>
	/// Chooses which loader LoadTeam calls.
	/// </summary>
	public bool loadTeamFromInspector;
	
	
	/// <summary>
	/// Yields one frame first, so InitPlayerAssignments runs after the Start calls of objects in
	/// the first frame have finished.
	/// </summary>
	public override IEnumerator Start(){
	
		yield return null;
		
		InitPlayerAssignments();
		
	}
	
	void Awake () {

	}
	

	
	
	public override void OnEnable(){
		base.OnEnable();
	}
	
	public override void OnDisable(){
		base.OnDisable();
	}
	
	
	
	
	/// <summary>
	/// Only logs and hides the play label; CurrentPlay must already be set or the log line fails.
	/// </summary>
	protected override IEnumerator PreSnapStart(){
		
		if (showDefensivePlay){
			
			Debug.Log("Defensive Play Selected : " + CurrentPlay.playName + " : ");		
			GameObject tg =  GT_Helpers.FindInactiveObject(Settings.UIRoot, "_ReportChosenPlay");
			if (tg != null){
				tg.SetActive(false);
			}
		
			
		
		}	
		yield return null;
		
	}
	
	protected override IEnumerator PlaySelection(){
		yield return null;
	}
	
	protected override IEnumerator GameEndedFromSS(){
		
		if(showDefensivePlay){
		GameObject tg =  GT_Helpers.FindInactiveObject(Settings.UIRoot, "_ReportChosenPlay");
			if (tg != null){
				tg.SetActive(false);
			}
		}
		yield return null;
	}
			
	/// <summary>
	/// Waits a random delay and then applies each present defender's Shift assignments. A
	/// shiftDelay of zero or less means the play has no shift.
	/// </summary>
	private IEnumerator ProcessPlayShift(){
		if (CurrentPlay.shiftDelay<=0){
			yield break;
		}
		
		// The delay is drawn from 75% to 100% of shiftDelay, with a floor of 0.45 s. For
		// shiftDelay 2 the wait is 1.5–2 s; for 0.4 the range 0.3–0.4 is raised to 0.45.
		float delayTimer = Mathf.Max(0.45f,Random.Range(CurrentPlay.shiftDelay * 0.75f, CurrentPlay.shiftDelay));
		
		while (delayTimer > 0){
			delayTimer -= Time.deltaTime;
			yield return null;
		}
		if (X_DB != null) X_DB.SetDefenderAndZoneAssignments(CurrentPlay.DB1Assignments.Shift, CurrentPlay.DB1Assignments.Zones);
		if (Y_DB != null) Y_DB.SetDefenderAndZoneAssignments(CurrentPlay.DB2Assignments.Shift, CurrentPlay.DB2Assignments.Zones);
		if (Z_DB != null) Z_DB.SetDefenderAndZoneAssignments(CurrentPlay.DB3Assignments.Shift, CurrentPlay.DB3Assignments.Zones);
		if (LB != null) LB.SetDefenderAndZoneAssignments(CurrentPlay.LBAssignments.Shift, CurrentPlay.LBAssignments.Zones);
		
	}
	
	
	
	protected override IEnumerator Snapped(Football football){
		
	
			// Started as a separate coroutine, so Snapped finishes after one frame while the shift
			// delay keeps counting on its own.
			StartCoroutine("ProcessPlayShift");
		
		yield return null;
	}
	
	/// <summary>
	/// First switches every present defender to its PassRush assignments and zones, then sends
	/// exactly one defender, if one is found, to rush the passer.
	/// </summary>
	protected override IEnumerator PassRushStarted(){
		Debug.Log("Rushing the Passer!!!!");
		float rv = UnityEngine.Random.value;
		bool lineBackerInCoverage = false;
		
		if (X_DB != null) X_DB.SetDefenderAndZoneAssignments(CurrentPlay.DB1Assignments.PassRush, CurrentPlay.DB1Assignments.PassRushZones);
		if (Y_DB != null) Y_DB.SetDefenderAndZoneAssignments(CurrentPlay.DB2Assignments.PassRush, CurrentPlay.DB2Assignments.PassRushZones);
		if (Z_DB != null) Z_DB.SetDefenderAndZoneAssignments(CurrentPlay.DB3Assignments.PassRush, CurrentPlay.DB3Assignments.PassRushZones);
		if (LB != null) LB.SetDefenderAndZoneAssignments(CurrentPlay.LBAssignments.PassRush, CurrentPlay.LBAssignments.PassRushZones);
		
		DefensivePlay cp = CurrentPlay;
		
		DefensivePlay.CoverTypes coverType =  cp.CoverType;
		
		List<FP_Controller_Base> availableBlitzers = AvailableBlitzers();
		
		FP_Controller_Base blitzer = null;
		
		if (LB != null && LB.DefensiveCover == DefenderAssignments.Cover.Zone){
			lineBackerInCoverage = true;
		}
		
		// With no blitzers allowed by the play, the linebacker rushes, or nobody does if LB is
		// null. Otherwise a coin flip chooses between the nearest blitzer to the line of scrimmage
		// at x = 0 and a random one.
		if (availableBlitzers.Count == 0){
			blitzer = LB;
		}else if (rv > 0.5f) {
			blitzer = ClosestAvailableBlitzer(availableBlitzers,new Vector3(0f,0f,DownAndDistanceController.Instance.LineOfScrimmage));
		}else {
			blitzer = RandomAvailableBlitzer(availableBlitzers);
		}
		
		if (blitzer != null) blitzer.RushThePasser();
		
		yield return null;
	}

	/// <summary>
	/// Static, so it reads the play and defenders through Instance. The list is ordered X, Y, Z, LB
	/// and holds only present defenders whose assignments set Blitzer.
	/// </summary>
	public static List<FP_Controller_Base> AvailableBlitzers(){
		DefensivePlay dp = Instance.CurrentPlay;
		
		List<FP_Controller_Base> outBlitzers = new List<FP_Controller_Base>();
		
		if (dp.DB1Assignments.Blitzer && Instance.X_DB != null){
			outBlitzers.Add(Instance.X_DB);
		}
		if(dp.DB2Assignments.Blitzer && Instance.Y_DB != null){
			outBlitzers.Add(Instance.Y_DB);
		}
		if (dp.DB3Assignments.Blitzer && Instance.Z_DB != null){
			outBlitzers.Add(Instance.Z_DB);
		}
		if (dp.LBAssignments.Blitzer && Instance.LB != null){
			outBlitzers.Add(Instance.LB);
		}
		
		return outBlitzers;
	}
	
	/// <summary>
	/// Starting minDistSq at 1000 means only blitzers within about 31.6 units (√1000) of origin can
	/// be picked. If all are farther away, null is returned and nobody rushes.
	/// </summary>
	private FP_Controller_Base ClosestAvailableBlitzer(List<FP_Controller_Base> blitzers, Vector3 origin){
		float minDistSq = 1000f;
		FP_Controller_Base closestBlitzer= null;
		
		foreach(FP_Controller_Base blitzer in blitzers){
			float distSq = (origin - blitzer.transform.position).sqrMagnitude;
			if (distSq < minDistSq ){
				minDistSq = distSq;
				closestBlitzer = blitzer;
			}
		}
		return closestBlitzer;
	}
	
	private FP_Controller_Base RandomAvailableBlitzer(List<FP_Controller_Base> AvailableBlitzers){
		
		
		FP_Controller_Base outBliter = null;
		
		// The integer Random.Range excludes its upper bound, so 3 blitzers give an index from 0 to
		// 2. An empty list skips the lookup and returns null.
		int randblitzer = Random.Range(0,AvailableBlitzers.Count);
		
		
		if (AvailableBlitzers.Count >0){
			outBliter = AvailableBlitzers[randblitzer];
			
		}
		
		return outBliter;
	}
	
	
	/// <summary>
	/// Needs all three defensive backs to be present. Z is compared against whichever of X or Y
	/// won, not against X alone.
	/// </summary>
	private FP_Controller_Base ClosestDefender(Vector3 origin){
		FP_Controller_Base nearestDefender = X_DB;
		
		float minDistSqr = (origin - X_DB.transform.position).sqrMagnitude;
		
		float yDist =  (origin - Y_DB.transform.position).sqrMagnitude;
		float zDist =  (origin - Z_DB.transform.position).sqrMagnitude;
		
	  	if (yDist < minDistSqr){
			nearestDefender = Y_DB;
		}
		float ld = (origin - nearestDefender.transform.position).sqrMagnitude;
		if (zDist < ld){
			nearestDefender = Z_DB;
		}
		
		return nearestDefender;
	}
	
	



	/// <summary>
	/// The order matters: the play's zones are pruned and realigned before ZoneController
	/// repositions zones and the assignments line players up.
	/// </summary>
	public override void SetPlayAndPositions ()
	{
		
		if (Application.isEditor && useTestPlay){
			CurrentPlay = DefensiveCoordinator.GetDefensivePlay(true);
		}else{
			CurrentPlay = DefensiveCoordinator.GetDefensivePlay(false);
		}
		
		
		List<int> pz = PruneZones(CurrentPlay);
		AdjustDefenderAlignmentsAndCoverages(pz,CurrentPlay);
		ZoneController.Instance.UpdateZonePosition();
		
		
		Assignments.LineUp();
		
		if (showDefensivePlay){
		GameObject tg =  GT_Helpers.FindInactiveObject(Settings.UIRoot, "_ReportChosenPlay");
			if (tg != null){
				tg.SetActive(true);
				tg.GetComponent<UILabel>().text = CurrentPlay.playName.ToString();
			}
		}
		
		
	}
	
	/// <summary>
	/// Works on the play itself. Zone offsets are relative to the line of scrimmage, so the
	/// absolute depth is LOS + z. With LOS 50, an offset of 12 reaches 62 &gt; 59.95 and the zone
	/// is dropped. An offset of 8 reaches 58 &gt; 55.95 and is pulled back to 5.95, ending 4 units
	/// short of 59.95.
	/// </summary>
	public static List<int> PruneZones(DefensivePlay dp){
		
		float lineOfScrimmage = DownAndDistanceController.Instance.LineOfScrimmage;
		float ytd = 0f;
		float totalFieldLength = 59.95f;
		
		List<int> excludedZones = new List<int>();
		
		
		for(int i = 0; i < dp.ZoneDataList.Count; i++){
			ytd = lineOfScrimmage + dp.ZoneDataList[i].position.z; 
			
			if (ytd > totalFieldLength){
				excludedZones.Add(i);
			}else if (ytd> totalFieldLength - 4){
				dp.ZoneDataList[i].position.z = totalFieldLength - 4 - lineOfScrimmage;
			}
		}
		
		// Removes from the highest index down so that earlier recorded indices still point at the
		// right zones. The returned indices use the original numbering, in ascending order.
		for (int i = excludedZones.Count -1; i >= 0; i--){
			dp.ZoneDataList.RemoveAt(excludedZones[i]);
		}
		
		
		dp.ZoneCount = dp.ZoneDataList.Count;
		
		return excludedZones;
	}
	
	
	/// <summary>
	/// Remaps each defender's zone indices away from pruned zones, then turns each zone's player
	/// alignment from a LOS-relative offset into a capped absolute z.
	/// </summary>
	public static void AdjustDefenderAlignmentsAndCoverages(List<int> prunedZones, DefensivePlay dp){
		
		List<DefenderAssignments> assignments = new List<DefenderAssignments>();
		
		AdjustZonesAssignments(prunedZones, dp.DB1Assignments);
		AdjustZonesAssignments(prunedZones, dp.DB2Assignments);
		AdjustZonesAssignments(prunedZones, dp.DB3Assignments);
		AdjustZonesAssignments(prunedZones, dp.LBAssignments);
		
		for (int i = 0; i < dp.ZoneDataList.Count; i++){
				dp.ZoneDataList[i].playerAlignment.z = AdjustPlayerAlignment(dp.ZoneDataList[i].playerAlignment.z);
		
			
		}
		
		
		
		
	}
	
	/// <summary>
	/// Only zone indices that were pruned change: indices 6 and up drop by 6, indices 3–5 drop by
	/// 3, and 0–2 stay as they are. For example, a pruned zone 7 becomes zone 1.
	/// </summary>
	public static void AdjustZonesAssignments(List<int> prunedZones, DefenderAssignments da){
		
		
		for (int i = 0; i < da.Zones.Count; i++){
			foreach(int prunedZone in prunedZones){
				if (da.Zones[i] == prunedZone){
					if (da.Zones[i] > 5){
						da.Zones[i] = da.Zones[i] - 6;  // pruned the 2 deep safeties
					}else if (da.Zones[i] > 2){
						da.Zones[i] = da.Zones[i] - 3; // pruned Deep safety, out flat or hook
					}
					
				}
			}
		}
	}
	
	/// <summary>
	/// Absolute alignment depth is LOS + ZAlign, capped at 56. With LOS 50 and ZAlign 8, 58 becomes
	/// 56.
	/// </summary>
	public static float AdjustPlayerAlignment(float ZAlign){
		return Mathf.Min(DownAndDistanceController.Instance.LineOfScrimmage + ZAlign, 56.0f);  
		
	}
	
	
	private void AssignPlays(){
		
		
	}
	
	
	private void LineUp(){

		
	}
	
	public override void LoadTeam(){
		if (loadTeamFromInspector){
			LoadTeamFromInspector();	
		}else{
			LoadTeamFromDB();	
		}
	}
	
	/// <summary>
	/// Clears the current players, then loads one defender per offensive receiver present. The
	/// NumReceivers thresholds are 1, 2 and 3 for X, Y and Z. The linebacker needs an X receiver
	/// and LineBackerActive.
	/// </summary>
	protected override void LoadTeamFromDB(){
		
		ClearTeam();
		GT_Game activeGame = SceneScript_Base.Instance.ActiveGame;
		GT_Team val = new GT_Team();
		
		val.TeamID = GameplayFileManagement.GetDefensiveTeam(activeGame);
		teamID = val.TeamID;
		GameObject go;
		if (Team_Offense.Instance.X_Receiver != null && Team_Offense.Instance.NumReceivers > 0){
			go = PlayerFileManagement.LoadPositionFromTeam(FP_PlayerAttributes.Positions.DB1, val.TeamID);
			go.name = "X_DB";
			X_DB = go.GetComponent<FP_Controller_Base>();
			playerList.Add(X_DB.gameObject);
		}else{
			X_DB = null;
		}
		
		if (Team_Offense.Instance.Y_Receiver != null && Team_Offense.Instance.NumReceivers > 1){
			go = PlayerFileManagement.LoadPositionFromTeam(FP_PlayerAttributes.Positions.DB2, val.TeamID);
			Y_DB = go.GetComponent<FP_Controller_Base>();
			go.name = "Y_DB";
			playerList.Add(Y_DB.gameObject);
		}else{
			Y_DB = null;
		}
		if (Team_Offense.Instance.Z_Receiver != null && Team_Offense.Instance.NumReceivers > 2){
			go = PlayerFileManagement.LoadPositionFromTeam(FP_PlayerAttributes.Positions.DB3, val.TeamID);
			Z_DB = go.GetComponent<FP_Controller_Base>();
			go.name = "Z_DB";
			playerList.Add(Z_DB.gameObject);
		}else{
			Z_DB = null;
		}
		
		if (Team_Offense.Instance.X_Receiver != null && LineBackerActive){
			go = PlayerFileManagement.LoadPositionFromTeam(FP_PlayerAttributes.Positions.LB, val.TeamID);
			LB = go.GetComponent<FP_Controller_Base>();
			go.name = "LB";
			playerList.Add(LB.gameObject);
		}else{
			LB = null;
		}
		_teamName = val.TeamName;
		
		// Runs after all slots are filled, so ChangeUniforms skips only the slots left null.
		ChangeUniforms(val.Uniform);
		
		// Parents every loaded player under the gameplay root object.
		foreach(GameObject player in playerList){
			player.transform.parent = GameplayController_Base.Instance.InstantiatedObjectsRoot.transform;
		}
		
	}
	
	/// <summary>
	/// Uses the same gating as the database path, but checks the offense's receiver prefabs and
	/// spawns from the "TutorialPlayerSpawnPool" pool.
	/// </summary>
	protected override void LoadTeamFromInspector(){
		
		GameObject go;
		
		if (Team_Offense.Instance.X_Receiver_Prefab != null && Team_Offense.Instance.NumReceivers > 0){
			go = PathologicalGames.PoolManager.Pools["TutorialPlayerSpawnPool"].Spawn(X_DB_Prefab.transform).gameObject;
			go.name = "X_DB";
			X_DB = go.GetComponent<FP_Controller_Base>();
			playerList.Add(X_DB.gameObject);
		}else{
			X_DB = null;
		}
		
		if (Team_Offense.Instance.Y_Receiver_Prefab != null && Team_Offense.Instance.NumReceivers > 1){
			go = PathologicalGames.PoolManager.Pools["TutorialPlayerSpawnPool"].Spawn(Y_DB_Prefab.transform).gameObject;
			Y_DB = go.GetComponent<FP_Controller_Base>();
			go.name = "Y_DB";
			playerList.Add(Y_DB.gameObject);
		}else{
			Y_DB = null;
		}
		if (Team_Offense.Instance.Z_Receiver_Prefab != null && Team_Offense.Instance.NumReceivers > 2){
			go = PathologicalGames.PoolManager.Pools["TutorialPlayerSpawnPool"].Spawn(Z_DB_Prefab.transform).gameObject;
			Z_DB = go.GetComponent<FP_Controller_Base>();
			go.name = "Z_DB";
			playerList.Add(Z_DB.gameObject);
		}else{
			Z_DB = null;
		}
		
		
		if (Team_Offense.Instance.X_Receiver_Prefab != null && LineBackerActive){
			go = PathologicalGames.PoolManager.Pools["TutorialPlayerSpawnPool"].Spawn(LB_Prefab.transform).gameObject;
			LB = go.GetComponent<FP_Controller_Base>();
			go.name = "LB";
			playerList.Add(LB.gameObject);
		}else{
			LB = null;
		}
		
		_teamName = "INSPECTOR DEF";
		
		ChangeUniforms(12);
		
		foreach(GameObject player in playerList){
			player.transform.parent = GameplayController_Base.Instance.InstantiatedObjectsRoot.transform;
		}
		
	}
	
	/// <summary>
	/// Waits six seconds, then renumbers X_DB, which must still exist by then.
	/// </summary>
	private IEnumerator DelayChangeNumber(){
		yield return new WaitForSeconds(6f);
		Debug.Log("Changing Number!!!");
		X_DB.Attributes.PlayerNumber = 14;
	}
	
	//Overrides
	
	
	public override void ChangeUniforms (int uniformID)
	{
		
		// Each slot is checked separately, because any of them may be empty after loading.
		if (X_DB != null){
			X_DB.Attributes.ChangeUniform(uniformID);
		}
		
		if (Y_DB != null){
			Y_DB.Attributes.ChangeUniform(uniformID);
		}
		
		if (Z_DB != null){
			Z_DB.Attributes.ChangeUniform(uniformID);
		}
		
		if (LB != null){
			LB.Attributes.ChangeUniform(uniformID);
		}		
	}
	
	
	public override void ClearTeam ()
	{
		
		
		// Hands every spawned player back to PlayerFileManagement, then empties the list so the
		// next load starts fresh.
		foreach(GameObject go in playerList){
			PlayerFileManagement.UnloadPlayer(go.transform);
		}
		
		playerList.Clear();
	}
	
	public override List<FP_Controller_Base> AvailablePlayers ()
	{
		// Orders the list LB first, unlike AvailableBlitzers, which puts LB last.
		List<FP_Controller_Base> availPlayers = new List<FP_Controller_Base>();
		
		if (LB != null){
			availPlayers.Add(LB);
		}
		if (X_DB != null){
			availPlayers.Add(X_DB);
		}
		if (Y_DB != null){
			availPlayers.Add(Y_DB);
		}
		if (Z_DB != null){
			availPlayers.Add(Z_DB);
		}
		
		
		return availPlayers;
	
	}
	

	
	
	public static Team_Defense Instance{
		
		get{
			
			// Unity's overloaded null test also treats a destroyed instance as missing, so the
			// scene is searched again and the first match is used.
			if (!_instance){
				
				Team_Defense[] channels;
				channels = FindObjectsOfType(typeof(Team_Defense)) as Team_Defense[];
				if (channels.Length >0){
					_instance = channels[0];
				}
				
			}
			// If the scene has no Team_Defense, the component is added to an existing or newly
			// made "__GameplayControllers" object, so Instance never returns null.
			if (_instance == null){
				
					GameObject containerHolder = GameObject.Find("__GameplayControllers");
					if (containerHolder == null){                  
						containerHolder = new GameObject();
						containerHolder.name = "__GameplayControllers";
					} 
						_instance = containerHolder.AddComponent<Team_Defense>();
				}
			return _instance;
			
		}
	}
	
	
	
}
