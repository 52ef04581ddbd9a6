/*
 * Static helpers that read and write player, free-agent, team, uniform and upgrade rows in an
 * SQLite database, and that turn stored players into pooled scene objects. Database helpers build
 * an SQL string, wrap it in an SQLiteQuery, step it and release it, so callers get back plain
 * values, ID lists or PlayerAttributes. The generators roll ratings with RandomPlayerAttributes,
 * then pick a body type, position and jersey range for each role. They save through
 * SaveNewPlayerData, whose returned row ID is then adjusted with SetPlayerInt, and GenerateTeam
 * chains these steps to build a whole team. LoadPlayer reads the attributes, resolves the body
 * type's prefab name and spawns it from "PlayerSpawnPool", and UnloadPlayer despawns it back
 * there.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
using System.Text;

using PathologicalGames;

/// <summary>
/// Holds no state: every method is static and the empty constructor is the only instance member, so
/// callers use the class name directly.
/// </summary>
public class PlayerFileManagement {


	public PlayerFileManagement() {
	}

	/// <summary>
	/// Loads a roster player by its nPlayerID in the Players table and spawns it into the scene.
	/// </summary>
	public static GameObject LoadPlayer (int playerID)
	{
		return  LoadPlayer(playerID, false);
	}

	/// <summary>
	/// Loads a row of the FreeAgents table, keyed by nFreeAgentID, and spawns it the same way as a
	/// roster player.
	/// </summary>
	public static GameObject LoadFreeAgent (int playerID)
	{
		return  LoadPlayer (playerID, true);
	}

	/// <summary>
	/// Reads the attributes first because the body type decides which prefab is spawned. The body
	/// type is turned into a prefab name through BodyTypes, and that name is the key into the
	/// pool's prefabs. Returns null when the attribute loader gives null or the pool has no prefab
	/// under that name. Otherwise it returns the spawned GameObject, whose FP_Controller_Base has
	/// been loaded with the attributes; the code assumes that component is on the prefab.
	/// </summary>
	public static GameObject LoadPlayer (int playerID, bool isFreeAgent)
	{
		PlayerAttributes attributes = null;

		if (!isFreeAgent) {
			attributes = LoadPlayerData(playerID);

		} else {
			attributes = LoadFreeAgentData(playerID);
		}
		
		if (attributes == null)
			return null;

		string bodyPrefabName = BodyTypePrefabName (attributes._bodyType);

		// The pool and the prefab are looked up before Spawn, so a missing prefab ends the load
		// before any object is taken from the pool.
		Transform prefab = PoolManager.Pools["PlayerSpawnPool"].prefabs[bodyPrefabName];
		if (prefab == null)
			return null;

		Transform player = PoolManager.Pools ["PlayerSpawnPool"].Spawn(prefab);
		GameObject go = player.gameObject;

		// Layer 0 is Unity's Default layer; the whole spawned hierarchy is handed to
		// GT_Helpers.ChangeRenderersLayer with it.
		GT_Helpers.ChangeRenderersLayer(go, 0);

		FP_Controller_Base ctrl = null;
		ctrl = go.GetComponent<FP_Controller_Base> ();
		// Pooled instances are reused, so the new attributes are loaded first and the controller
		// state is then set explicitly to None instead of keeping whatever the previous user left.
		ctrl.Attributes.LoadAttributes (attributes);
		ctrl.CurrentState = FP_Controller_Base.PlayerStates.None;

		return go;
	}


	/// <summary>
	/// Returns the first player on the team at that position whose nStatus is 1, the status
	/// GenerateTeam gives its players, or null when no row matches. For example, team 3 and a
	/// position with value 1 give the filter "nTeamID = 3 AND nPosition = 1 AND nStatus = 1". Only
	/// the ID is read here; LoadPlayer does the full load and spawn.
	/// </summary>
	public static GameObject LoadPositionFromTeam(FP_PlayerAttributes.Positions playerPosition, int teamID)
	{
		string query = "SELECT * FROM Players WHERE nTeamID = " + teamID.ToString () + " AND nPosition = " + ((int)playerPosition).ToString () + " AND nStatus = 1";
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		
		GameObject player = null;
		if (sqlQuery.Step()) {
			int playerID = sqlQuery.GetInteger("nPlayerID");
			player = LoadPlayer(playerID);
		}
		// Release runs whether or not a row was found, so the query is freed on both paths.
		sqlQuery.Release();

		return player;
	}
	

	/// <summary>
	/// Does nothing when the pool does not exist or the transform did not come from it. Otherwise
	/// the player is despawned under the pool's own transform, the same parent pooled objects
	/// normally sit under.
	/// </summary>
	public static void UnloadPlayer (Transform player)
	{
		SpawnPool pool = null;
		if (!PoolManager.Pools.TryGetValue ("PlayerSpawnPool", out pool))
			return;
		if (pool.IsSpawned (player)) {;
			Transform parent = pool.transform;
			UnloadPlayer(player, parent);
		}
		
	}

	/// <summary>
	/// Despawns the player under the given parent. The TryGetValue check makes a missing pool a
	/// silent no-op instead of a failed dictionary lookup.
	/// </summary>
	public static void UnloadPlayer (Transform player, Transform parent)
	{
		SpawnPool pool = null;
		if (!PoolManager.Pools.TryGetValue ("PlayerSpawnPool", out pool))
			return;
		PoolManager.Pools["PlayerSpawnPool"].Despawn (player, parent);
	}

	/// <summary>
	/// Returns 0 when no BodyTypes row has this ID, because ret keeps its starting value when Step
	/// finds nothing. The generators store the result as the player's special modifier and, apart
	/// from QBs, as the bio ID too.
	/// </summary>
	public static int SpecialModifierFromBodyType(int bodyType)
	{
		string query = "SELECT nSpecialModifierID from BodyTypes WHERE nBodyTypeID = " + bodyType.ToString();
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		int ret = 0;
		if (sqlQuery.Step()) {
			ret = sqlQuery.GetInteger("nSpecialModifierID");
		}
		sqlQuery.Release();
		return ret;
	}

	/// <summary>
	/// Returns the prefab name stored for a body type; LoadPlayer uses it as the key into the spawn
	/// pool's prefabs.
	/// </summary>
	public static string BodyTypePrefabName(int bodyType)
	{
		string query = "SELECT sPrefabName from BodyTypes WHERE nBodyTypeID = " + bodyType.ToString();
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step();
		string ret = sqlQuery.GetString("sPrefabName");
		sqlQuery.Release();
		return ret;
	}

	/// <summary>
	/// Reads a row of the Players table.
	/// </summary>
	public static PlayerAttributes LoadPlayerData (int playerID) {
		return LoadPlayerData(playerID, false);
	}
	
	/// <summary>
	/// Reads a row of the FreeAgents table.
	/// </summary>
	public static PlayerAttributes LoadFreeAgentData (int playerID) {
		return LoadPlayerData (playerID, true);
	}

	/// <summary>
	/// Picks the table and ID column from the flag, steps to the single matching row, and copies
	/// the columns one by one into a new PlayerAttributes. Columns this method does not read, such
	/// as nOverall, nTeamID and nCareerID, keep PlayerAttributes' own defaults, so a caller that
	/// needs them uses GetPlayerInt.
	/// </summary>
	public static PlayerAttributes LoadPlayerData (int playerID, bool isFreeAgent) {

		string tableName = (isFreeAgent) ? "FreeAgents" : "Players";
		string idName = (isFreeAgent) ? "nFreeAgentID" : "nPlayerID";


		string query = "SELECT * from "+ tableName + " WHERE " + idName + " = " + playerID.ToString();
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);

		if (sqlQuery == null)
			return null;

		sqlQuery.Step();
		PlayerAttributes _attributes = new PlayerAttributes();

		_attributes._firstName = sqlQuery.GetString ("sFirstName");
		_attributes._lastName = sqlQuery.GetString ("sLastName");
		_attributes._playerNumber = sqlQuery.GetInteger ("nPlayerNumber");
		_attributes._bodyType = sqlQuery.GetInteger ("nBodyType");
		_attributes._skinTone = sqlQuery.GetInteger ("nSkinTone");
		_attributes._isRightHanded = sqlQuery.GetInteger ("nIsRightHanded");
		_attributes._position = sqlQuery.GetInteger ("nPosition");
		_attributes._visorType = sqlQuery.GetInteger ("nVisorType");
		_attributes._speed = sqlQuery.GetInteger ("nSpeed");
		_attributes._speedP = sqlQuery.GetInteger ("nSpeedP");
		_attributes._acceleration = sqlQuery.GetInteger ("nAcceleration");
		_attributes._accelerationP = sqlQuery.GetInteger ("nAccelerationP");
		_attributes._agility = sqlQuery.GetInteger ("nAgility");
		_attributes._agilityP = sqlQuery.GetInteger ("nAgilityP");
		_attributes._strength = sqlQuery.GetInteger ("nStrength");
		_attributes._strengthP = sqlQuery.GetInteger ("nStrengthP");
		_attributes._jump = sqlQuery.GetInteger ("nJump");
		_attributes._jumpP = sqlQuery.GetInteger ("nJumpP");
		_attributes._awareness = sqlQuery.GetInteger ("nAwareness");
		_attributes._awarenessP = sqlQuery.GetInteger ("nAwarenessP");
		_attributes._catch = sqlQuery.GetInteger ("nCatch");
		_attributes._catchP = sqlQuery.GetInteger ("nCatchP");
		_attributes._throwPower = sqlQuery.GetInteger ("nThrowPower");
		_attributes._throwPowerP = sqlQuery.GetInteger ("nThrowPowerP");
		_attributes._tackle = sqlQuery.GetInteger ("nTackle");
		_attributes._tackleP = sqlQuery.GetInteger ("nTackleP");
		_attributes._block = sqlQuery.GetInteger ("nBlock");
		_attributes._blockP = sqlQuery.GetInteger ("nBlockP");
		_attributes._evade = sqlQuery.GetInteger ("nEvade");
		_attributes._evadeP = sqlQuery.GetInteger ("nEvadeP");
		_attributes._cost = sqlQuery.GetInteger ("nCost");
		_attributes._playerBio = sqlQuery.GetInteger ("nPlayerBio");
		_attributes._specialModifierID = sqlQuery.GetInteger ("nSpecialModifierID");
		// The ID comes from the argument, not from a column, so for a free agent _playerID holds
		// its nFreeAgentID.
		_attributes._playerID = playerID;
		_attributes._status = sqlQuery.GetInteger ("nStatus");
		_attributes._minAvailForSale = sqlQuery.GetInteger ("nMinAvailForSale");
		_attributes._maxAvailForSale = sqlQuery.GetInteger ("nMaxAvailForSale");
		_attributes._minAvailForDisplay = sqlQuery.GetInteger ("nMinAvailForDisplay");
		_attributes._maxAvailForDisplay = sqlQuery.GetInteger ("nMaxAvailForDisplay");

		_attributes._uniformID = sqlQuery.GetInteger ("nUniform");
		
		sqlQuery.Release ();
		return _attributes;
	}

	#region Player Save Methods
	/// <summary>
	/// Writes a player's editable fields back to the Players table with one UPDATE per column, then
	/// recomputes and stores nOverall. Cost, status, availability and team columns are not touched,
	/// and FreeAgents rows are never written here.
	/// </summary>
	public static void UpdatePlayerData(int nPlayerID, PlayerAttributes attributes) {
		PlayerAttributes aa = attributes;
		
		UpdateDBField (nPlayerID, "sFirstName", aa._firstName);
		UpdateDBField (nPlayerID, "sLastName", aa._lastName);
		// The float cast selects the numeric UpdateDBField overload; the two name fields above use
		// the string overload, which doubles any single quotes.
		UpdateDBField (nPlayerID, "nPlayerNumber", (float)aa._playerNumber);
		UpdateDBField (nPlayerID, "nBodyType", (float)aa._bodyType);
		UpdateDBField (nPlayerID, "nSkinTone", (float)aa._skinTone);
		UpdateDBField (nPlayerID, "nIsRightHanded", (float)aa._isRightHanded);
		UpdateDBField (nPlayerID, "nPosition", (float)aa._position);
		UpdateDBField (nPlayerID, "nVisorType", (float)aa._visorType);
		UpdateDBField (nPlayerID, "nPlayerBio", (float)aa._playerBio);
		UpdateDBField (nPlayerID, "nSpecialModifierID", (float)aa._specialModifierID);

		// The ratings need no cast: RandomPlayerAttributes fills them with products of a 10.0f
		// multiplier, so they already reach the float overload.
		UpdateDBField (nPlayerID, "nSpeed", aa._speed);
		UpdateDBField (nPlayerID, "nSpeedP", aa._speedP);
		UpdateDBField (nPlayerID, "nAcceleration", aa._acceleration);
		UpdateDBField (nPlayerID, "nAccelerationP", aa._accelerationP);
		UpdateDBField (nPlayerID, "nAgility", aa._agility);
		UpdateDBField (nPlayerID, "nAgilityP", aa._agilityP);
		UpdateDBField (nPlayerID, "nStrength", aa._strength);
		UpdateDBField (nPlayerID, "nStrengthP", aa._strengthP);
		UpdateDBField (nPlayerID, "nJump", aa._jump);
		UpdateDBField (nPlayerID, "nJumpP", aa._jumpP);
		UpdateDBField (nPlayerID, "nAwareness", aa._awareness);
		UpdateDBField (nPlayerID, "nAwarenessP", aa._awarenessP);
		UpdateDBField (nPlayerID, "nCatch", aa._catch);
		UpdateDBField (nPlayerID, "nCatchP", aa._catchP);
		UpdateDBField (nPlayerID, "nThrowPower", aa._throwPower);
		UpdateDBField (nPlayerID, "nThrowPowerP", aa._throwPowerP);
		UpdateDBField (nPlayerID, "nTackle", aa._tackle);
		UpdateDBField (nPlayerID, "nTackleP", aa._tackleP);
		UpdateDBField (nPlayerID, "nBlock", aa._block);
		UpdateDBField (nPlayerID, "nBlockP", aa._blockP);
		UpdateDBField (nPlayerID, "nEvade", aa._evade);
		UpdateDBField (nPlayerID, "nEvadeP", aa._evadeP);
		UpdateDBField (nPlayerID, "nUniform", (float)aa._uniformID);
		
		// A negative overall is only logged with the name and ID; the value is still written
		// below.
		int overall = FP_PlayerAttributes.CalcOverallLevel(aa);
		if (overall < 0)
			Debug.Log ("Messed Up: " + aa._firstName + " " + aa._lastName + " PID: " + nPlayerID);
		UpdateDBField (nPlayerID, "nOverall", (float)FP_PlayerAttributes.CalcOverallLevel(aa));
	}

	/// <summary>
	/// Inserts into FreeAgents and returns the new nFreeAgentID.
	/// </summary>
	public static int SaveNewFreeAgentData(PlayerAttributes attributes) {
		return SaveNewPlayerData (attributes, true);
	}

	/// <summary>
	/// Inserts into Players and returns the new nPlayerID.
	/// </summary>
	public static int SaveNewPlayerData (PlayerAttributes attributes)	{
		return SaveNewPlayerData (attributes, false);
	}

	/// <summary>
	/// Builds a single INSERT with 32 columns: two quoted names followed by 30 numeric values
	/// appended in the same order as the column list, so a column and its appendIntVal call must be
	/// added or removed together. After the insert, the new row ID is used to store the overall and
	/// a starting status (4 for free agents, 2 for players). Players below position 5 also get a
	/// stats row.
	/// </summary>
	public static int SaveNewPlayerData (PlayerAttributes attributes, bool isFreeAgent)
	{
		PlayerAttributes aa = attributes;


		string tableName = (isFreeAgent) ? "FreeAgents" : "Players";

		//First Name, Last Name, and Number
		string query = "INSERT INTO " + tableName + " (sFirstname, sLastName,nPlayerNumber, nBodyType, nSkinTone, nIsRightHanded, nPosition, nVisorType, nSpeed, nSpeedP, nAcceleration, nAccelerationP, nAgility, nAgilityP, nStrength, nStrengthP, nJump, nJumpP, nAwareness,nAwarenessP, nCatch, nCatchP, nThrowPower, nThrowPowerP, nTackle, nTackleP, nBlock, nBlockP, nEvade, nEvadeP, nPlayerBio, nSpecialModifierID )";
				// A null name turns into empty text, because C# concatenation treats null as
				// empty, so the row gets '' rather than SQL NULL.
				query +=	"VALUES ('"+EscapeSqlString(aa._firstName)+"', '"+EscapeSqlString(aa._lastName)+"'";

		// Each call adds ", value". For example, a _playerNumber of 12 extends the text with ",
		// 12", placing it under nPlayerNumber, the third column.
		query = appendIntVal (query, aa._playerNumber);
		query = appendIntVal (query, aa._bodyType);
		query = appendIntVal (query, aa._skinTone);
		query = appendIntVal (query, aa._isRightHanded);
		query = appendIntVal (query, aa._position);
		query = appendIntVal (query, aa._visorType);
		query = appendIntVal (query, aa._speed);
		query = appendIntVal (query, aa._speedP);
		query = appendIntVal (query, aa._acceleration);
		query = appendIntVal (query, aa._accelerationP);
		query = appendIntVal (query, aa._agility);
		query = appendIntVal (query, aa._agilityP);
		query = appendIntVal (query, aa._strength);
		query = appendIntVal (query, aa._strengthP);
		query = appendIntVal (query, aa._jump);
		query = appendIntVal (query, aa._jumpP);
		query = appendIntVal (query, aa._awareness);
		query = appendIntVal (query, aa._awarenessP);
		query = appendIntVal (query, aa._catch);
		query = appendIntVal (query, aa._catchP);
		query = appendIntVal (query, aa._throwPower);
		query = appendIntVal (query, aa._throwPowerP);
		query = appendIntVal (query, aa._tackle);
		query = appendIntVal (query, aa._tackleP);
		query = appendIntVal (query, aa._block);
		query = appendIntVal (query, aa._blockP);
		query = appendIntVal (query, aa._evade);
		query = appendIntVal (query, aa._evadeP);
		query = appendIntVal (query, aa._playerBio);
		query = appendIntVal (query, aa._specialModifierID);
		query += ")";

		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step ();
		sqlQuery.Release ();

		// The new ID is the connection's last inserted rowid, so nothing else may insert between
		// the INSERT above and this read.
		int playerID = (int) DB._instance.db.LastInsertRowId();
		if (isFreeAgent) {
			SetFreeAgentInt ("nOverall", FP_PlayerAttributes.CalcOverallLevel (aa), playerID);
			// Status 4 is the value NukeFreeAgents and NukeRandomFreeAgents delete by, so
			// generated free agents are removed with them.
			SetFreeAgentInt ("nStatus", 4, playerID);

		} else {
			SetPlayerInt ("nOverall", FP_PlayerAttributes.CalcOverallLevel (aa), playerID);
			SetPlayerInt ("nStatus", 2, playerID);
			// Positions 1 to 4 (the QB and receivers the generators produce) get a PlayerStats
			// row; defenders and linebackers (5 to 8) do not.
			if (aa._position < 5) {
				AssignStatsToPlayer (playerID);
			}
		}

		return playerID;
	}

	/// <summary>
	/// Any int argument converts implicitly to float. Whole values print without decimals, so 70
	/// becomes ", 70" and a fractional rating such as 12.5 becomes ", 12.5".
	/// </summary>
	public static string appendIntVal(string appendString, float fVal)	{
		appendString = appendString + ", " + fVal.ToString ();
		return appendString;
	}

	/// <summary>
	/// Doubles each single quote so the text stays inside its SQL literal; for example, a name with
	/// one apostrophe is written with two. Null is returned unchanged.
	/// </summary>
	private static string EscapeSqlString(string value)	{
		return (value == null) ? null : value.Replace ("'", "''");
	}



	#endregion


	#region Player Delete Methods

	/// <summary>
	/// The stats link is read before the DELETE because nPlayerStatsID lives on the Players row
	/// being removed; after the delete, the link could no longer be found.
	/// </summary>
	public static void DeletePlayerFromDB (int playerID)
	{
		//Delete the Player stats
		int statsID = GetPlayerInt ("nPlayerStatsID", playerID);
		if (statsID > 0) {
			DeletePlayerStats (playerID);
		}
		
		string query = "DELETE from Players WHERE nPlayerID = " + playerID.ToString ();
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step ();
		sqlQuery.Release ();
	}

	#endregion


	#region Update DB Methods
	/// <summary>
	/// The column name is spliced in as given, so it must be a real column of Players. For example,
	/// (5, "nSpeed", 70f) runs "Update Players Set nSpeed = '70' WHERE nPlayerID = 5", with the
	/// number sent as quoted text.
	/// </summary>
	public static void UpdateDBField(int nPlayerID, string attributeName, float attributeValue ) {
		string query = "Update Players Set " + attributeName + " = '" + attributeValue.ToString() + "' WHERE nPlayerID = " + nPlayerID.ToString();
		SQLiteQuery sqlQuery = new SQLiteQuery(DB._instance.db, query);
		
		sqlQuery.Step();
		sqlQuery.Release ();
	}

	/// <summary>
	/// Same UPDATE as the float overload, but the value is escaped first, so names containing
	/// apostrophes are stored intact.
	/// </summary>
	public static void UpdateDBField (int nPlayerID, string attributeName, string attributeValue)
	{
		string query = "Update Players Set " + attributeName + " = '" + EscapeSqlString(attributeValue) + "' WHERE nPlayerID = " + nPlayerID.ToString();
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step();
		sqlQuery.Release ();
	}
	#endregion


	#region Player Generation Methods

	#region Receiver Methods
	/// <summary>
	/// Saves a receiver to FreeAgents with a fixed body type, provided the type is in 1 to 4.
	/// </summary>
	public static int SpecificBodyTypeReceiverFreeAgent (int minLevel, int maxLevel, int potentialRange, int specificBodyType)
	{
		return RandomReceiver (minLevel, maxLevel, potentialRange, true, specificBodyType);
	}

	/// <summary>
	/// Saves a receiver to FreeAgents with a random body type.
	/// </summary>
	public static int RandomReceiverFreeAgent (int minLevel, int maxLevel, int potentialRange)
	{
		return RandomReceiver (minLevel, maxLevel, potentialRange, true, 0);
	}

	/// <summary>
	/// Saves a receiver to Players with a random body type.
	/// </summary>
	public static int RandomReceiver (int minLevel, int maxLevel, int potentialRange)
	{	
		return RandomReceiver (minLevel, maxLevel, potentialRange, false, 0);
	}

	/// <summary>
	/// Starts from shared random ratings, then applies the receiver rules: body type 1 to 4,
	/// position 2 to 4, and jersey number 10 to 19 or 80 to 89. The bio ID is the same as the
	/// special modifier looked up for the body type. Returns the ID that SaveNewPlayerData gives
	/// back.
	/// </summary>
	public static int RandomReceiver (int minLevel, int maxLevel, int potentialRange, bool isFreeAgent, int specificBodyType)
	{
		
		
		PlayerAttributes attributes = new PlayerAttributes ();
		
		attributes = RandomPlayerAttributes (attributes, minLevel, maxLevel, potentialRange);
		
		// Zero and any value outside 1 to 4 fall through to a random type; Unity's integer
		// Random.Range excludes its upper bound, so Range(1, 5) gives 1 to 4.
		if (specificBodyType > 0 && specificBodyType < 5) {
			attributes._bodyType = specificBodyType;
		}
		else {
			attributes._bodyType = UnityEngine.Random.Range (1, 5);
		}
		
		attributes._position = UnityEngine.Random.Range (2, 5);


		attributes._specialModifierID = PlayerFileManagement.SpecialModifierFromBodyType (attributes._bodyType);
		attributes._playerBio = attributes._specialModifierID;
		// About half of receivers draw 80 to 89 and the rest 10 to 19, since both integer ranges
		// exclude their upper bound.
		attributes._playerNumber = (UnityEngine.Random.value > 0.5f) ? UnityEngine.Random.Range (80, 90) : UnityEngine.Random.Range (10, 20);
		
		int newPlayerID = SaveNewPlayerData (attributes, isFreeAgent);
		
		return newPlayerID;
	}
	#endregion



	#region QB Methods
	/// <summary>
	/// QB saved to FreeAgents.
	/// </summary>
	public static int RandomQBFreeAgent (int minLevel, int maxLevel, int potentialRange)
	{
		return RandomQB (minLevel, maxLevel, potentialRange, true);
	}

	/// <summary>
	/// QB saved to Players.
	/// </summary>
	public static int RandomQB (int minLevel, int maxLevel, int potentialRange)
	{
		return RandomQB (minLevel, maxLevel, potentialRange, false);
	}

	/// <summary>
	/// QB rules: body type 5 or 6, position 1 and jersey number 10 to 19. Unlike the other
	/// generators, the bio ID here is the body type itself, not the special modifier.
	/// </summary>
	public static int RandomQB (int minLevel, int maxLevel, int potentialRange, bool isFreeAgent)
	{
		PlayerAttributes attributes = new PlayerAttributes ();
		
		attributes = RandomPlayerAttributes (attributes, minLevel, maxLevel, potentialRange);
		
		attributes._bodyType = UnityEngine.Random.Range (5, 7);
		attributes._position = 1;
		
		attributes._specialModifierID = PlayerFileManagement.SpecialModifierFromBodyType (attributes._bodyType);
		attributes._playerBio = attributes._bodyType;
		attributes._playerNumber = UnityEngine.Random.Range (10, 20);
		
		int newPlayerID = SaveNewPlayerData (attributes, isFreeAgent);
		
		return newPlayerID;
	}
	#endregion

	#region Defender Methods
	/// <summary>
	/// Defender rules: body type 7 to 9, position 5 to 7 and jersey number 20 to 49. The player is
	/// always saved to Players, and since its position is at least 5, no stats row is created.
	/// </summary>
	public static int RandomDefender (int minLevel, int maxLevel, int PotentialRange)
	{		
		PlayerAttributes attributes = new PlayerAttributes ();
		
		attributes = RandomPlayerAttributes (attributes, minLevel, maxLevel, PotentialRange);
		
		attributes._bodyType = UnityEngine.Random.Range (7, 10);
		attributes._position = UnityEngine.Random.Range (5, 8);
		
		attributes._specialModifierID = PlayerFileManagement.SpecialModifierFromBodyType (attributes._bodyType);
		attributes._playerBio = attributes._specialModifierID;
		attributes._playerNumber = UnityEngine.Random.Range (20, 50);
		
		int newPlayerID = SaveNewPlayerData (attributes);
		
		return newPlayerID;
	}
	#endregion

	#region LB Methods
	/// <summary>
	/// Linebacker rules: body type 10 to 12, fixed position 8 and jersey number 20 to 49, saved to
	/// Players without a stats row.
	/// </summary>
	public static int RandomLB (int minLevel, int maxLevel, int PotentialRange)
	{
		PlayerAttributes attributes = new PlayerAttributes ();
		
		attributes = RandomPlayerAttributes (attributes, minLevel, maxLevel, PotentialRange);
		
		attributes._bodyType = UnityEngine.Random.Range (10, 13);
		attributes._position = 8;		
		
		attributes._specialModifierID = PlayerFileManagement.SpecialModifierFromBodyType (attributes._bodyType);
		attributes._playerBio = attributes._specialModifierID;
		attributes._playerNumber = UnityEngine.Random.Range (20, 50);
		
		int newPlayerID = SaveNewPlayerData (attributes);
		
		return newPlayerID;
	}
	#endregion

	#region Random Character Methods
	/// <summary>
	/// Logs an error on every call, then still creates a player and marks it for sale. The
	/// generators are called with currentLevel as the lowest level, maxLevel as the highest, and
	/// the local minLevel as the potential range. The new Players row then gets the status ID named
	/// 'FreeAgent', a sale window, the career and a cost. Returns 0 only if the switch matches no
	/// case.
	/// </summary>
	public static int RandomFreeAgent (int currentLevel)
	{
		Debug.LogError ("THIS SHOULDN:T BE USED");

		int newPlayerID = 0;
		
		int minLevel = Mathf.Max(currentLevel+2, 9);
		int maxLevel = currentLevel + 1;
		// Integer division makes the cost rise in steps of ten levels. For example, level 15 gives
		// 15/10 = 1, so 1 × 8000 + 7000 = 15000; levels 20 to 29 give 23000.
		int agentCost = (((int)currentLevel/10) * 8000) + 7000;

		// Range(0, 4) gives 0 to 3, and cases 0 and 3 both create a QB, so a QB comes out for two
		// of the four values.
		int playerPosition = UnityEngine.Random.Range (0, 4);
		
		switch (playerPosition) {
		case 0://QB
			newPlayerID = RandomQB (currentLevel, maxLevel, minLevel);
			break;
		case 1://LB
			newPlayerID = RandomLB (currentLevel, maxLevel, minLevel);
			break;
		case 2://Receiver
			newPlayerID = RandomReceiver (currentLevel, maxLevel, minLevel);
			break;
		case 3:
			newPlayerID = RandomQB (currentLevel, maxLevel, minLevel);
			break;
		}
		
		string query = "UPDATE Players SET nStatus=(SELECT nStatusID FROM PlayerStatus WHERE sStatus = 'FreeAgent'), nMinAvailForSale=" + currentLevel.ToString() + ", nMaxAvailForSale=" + maxLevel.ToString() + ", nCareerID=" + Career.Instance.CareerID.ToString() + ", nCost=" + agentCost.ToString() + " WHERE nPlayerID=" + newPlayerID.ToString(); 
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		if (sqlQuery.Step ()) {

			sqlQuery.Release ();
		}
		
		
		return newPlayerID;
	}
	

	/// <summary>
	/// Fills the given object in place and also returns it. Name, skin tone 1 to 5 and handedness
	/// are always rolled; the body type (1 to 4) and number (1 to 99) are rolled too but replaced
	/// by every generator. Each rating is a level times 10, and its potential adds (2 to
	/// PotentialRange − 1) × 10, clamped to 0–100. For example, levels 3 to 5 with range 5 give
	/// speed 30, 40 or 50 and a bonus of 20 to 40, so speed 50 can reach potential 90.
	/// </summary>
	public static PlayerAttributes RandomPlayerAttributes(PlayerAttributes at, int minLevel, int maxLevel, int PotentialRange)
	{		
		at._firstName = RandomName(0);
		at._lastName = RandomName(1);
		at._skinTone = UnityEngine.Random.Range(1, 6);
		at._isRightHanded = (UnityEngine.Random.value > 0.5f) ? 1 : 0;
		at._bodyType = UnityEngine.Random.Range (1, 5);
		
		at._playerNumber = UnityEngine.Random.Range (1, 100);
		
		// About 30% of players get visor 1 or 2 at even odds; the rest keep the visor value the
		// passed object already had.
		if (UnityEngine.Random.value > 0.7f) {
			at._visorType = (UnityEngine.Random.value > 0.5f) ? 1 : 2;
		}
		
		
		float multiplier = 10.0f;
		
		int potentialMin = 2;
		int potentialMax = PotentialRange;
		
		// Raising maxLevel by one makes the requested top level reachable, because Unity's integer
		// Random.Range excludes its upper bound.
		maxLevel += 1;
		
		at._speed = (UnityEngine.Random.Range(minLevel,maxLevel)) * multiplier;
		at._speedP  = Mathf.Clamp(at._speed + (UnityEngine.Random.Range(potentialMin,potentialMax)*multiplier), 0, 100);
		// Acceleration and agility copy speed and its potential, and catch and throw power later
		// copy awareness, so only seven independent rating pairs are rolled.
		at._acceleration = at._speed;
		at._accelerationP = at._speedP;
		at._agility = at._speed;
		at._agilityP = at._speedP;
		
		at._strength = UnityEngine.Random.Range (minLevel, maxLevel) * multiplier;
		at._strengthP = Mathf.Clamp (at._strength + (UnityEngine.Random.Range (potentialMin, potentialMax) * multiplier), 0, 100);
		at._jump = UnityEngine.Random.Range (minLevel, maxLevel) * multiplier;
		at._jumpP = Mathf.Clamp (at._jump + (UnityEngine.Random.Range (potentialMin, potentialMax) * multiplier), 0, 100);
		
		at._awareness = UnityEngine.Random.Range(minLevel,maxLevel) * multiplier;
		at._awarenessP = Mathf.Clamp(at._awareness + (UnityEngine.Random.Range(potentialMin,potentialMax)*multiplier), 0, 100);
		at._catch = at._awareness;
		at._catchP = at._awarenessP;
		at._throwPower = at._awareness;
		at._throwPowerP = at._awarenessP;
		
		
		at._tackle = UnityEngine.Random.Range(minLevel,maxLevel) * multiplier;
		at._tackleP = Mathf.Clamp(at._tackle + (UnityEngine.Random.Range(potentialMin,potentialMax)*multiplier), 0, 100);
		at._block = UnityEngine.Random.Range (minLevel,maxLevel) * multiplier;
		at._blockP = Mathf.Clamp(at._block + (UnityEngine.Random.Range(potentialMin,potentialMax)*multiplier), 0, 100);
		at._evade = UnityEngine.Random.Range (minLevel, maxLevel) * multiplier;
		at._evadeP = Mathf.Clamp(at._evade + (UnityEngine.Random.Range(potentialMin,potentialMax)*multiplier), 0, 100);
		
		// The overall is computed after every rating is set, because CalcOverallLevel reads them.
		at._overall = FP_PlayerAttributes.CalcOverallLevel (at);
		return at;
	}

	/// <summary>
	/// Despite its name, tableName holds a column of the Names table: sFirstName when the argument
	/// is below 1, otherwise sLastName. A weighted bucket caps the rank drawn: 30% of draws use
	/// ranks 1–149, 20% each use 1–299, 1–599 and 1–799, and 10% use 1–999. Every bucket starts at
	/// rank 1, so low ranks are picked most often. For example, n = 0.4 selects bucket 300 and a
	/// rank from 1 to 299.
	/// </summary>
	public static string RandomName(int firstOrLast)
	{
		
		
		//Select Table Based on if we are grabbing the first name or last name
		string tableName = firstOrLast < 1 ? "sFirstName" : "sLastName";
		
		float n = UnityEngine.Random.value;
		int bucket = 0;
		if (n < 0.3f) {
			bucket = 150;
		} else if (n < 0.5f) {
			bucket = 300;
		} else if (n < 0.7f) {
			bucket = 600;
		} else if (n < 0.9f) {
			bucket = 800;
		} else {
			bucket = 1000;
		}
		//Pick a random number between 1 and the number of recordsInTable
		int recordID = UnityEngine.Random.Range (1, bucket);

		//Run the query to get that record back;
		string query = "SELECT " + tableName + " FROM Names WHERE nNameRank = " + recordID.ToString();
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step();
		string nameString = sqlQuery.GetString(tableName);
		sqlQuery.Release();
		return nameString;
	}

	/// <summary>
	/// Returns a random jersey number that no player on the team is wearing, or -1 when the
	/// position's whole range is taken or the position has no range. The number 7 is added to the
	/// exclusion list, so it is never handed out.
	/// </summary>
	public static int RandomJerseyNumberWithTeam (int teamID, int playerPosition)
	{
		
		
		List<int> playerNumbers = RetrieveActiveTeamNumbers (teamID);
		playerNumbers.Add (7);
		
		if (CheckIfAllNumbersInUse (playerNumbers, playerPosition)) {

			
			return -1;
			
		}
		
		return RandomJerseyNumber (playerPosition, playerNumbers);
		
	}

	/// <summary>
	/// Builds the candidate list for a position and picks one at random. A QB (1) draws from 1 to
	/// 19, positions 2 to 4 from 10 to 19 and 80 to 89, and any other position gets an empty list
	/// and therefore -1. Excluded numbers are skipped, and duplicates in the exclusion list make no
	/// difference.
	/// </summary>
	public static int RandomJerseyNumber (int playerPosition, List<int> exludeNumbers)
	{		
		List<int> jerseyNumbers = new List<int> ();
		if (playerPosition == 1) {
			for (int q=1; q<20; q++) {
				if (!exludeNumbers.Contains (q)) {
					jerseyNumbers.Add (q);
				}
			}
		}
		
		if (playerPosition > 1 && playerPosition < 5) {
			for (int q=10; q<20; q++) {
				if (!exludeNumbers.Contains (q)) {
					jerseyNumbers.Add (q);
				}
			}
			for (int q=80; q<90; q++) {
				if (!exludeNumbers.Contains (q)) {
					jerseyNumbers.Add (q);
				}
				if (!exludeNumbers.Contains (q)) {
					jerseyNumbers.Add (q);
				}
			}
		}
		
		int newNumber = -1;
		if (jerseyNumbers.Count > 0) {
			newNumber = jerseyNumbers [UnityEngine.Random.Range (0, jerseyNumbers.Count)];
		}
		
		return newNumber;
	}

	public static int GetNumberOfPositionOnTeam (int teamID, int playerPostiion)
	{
		return 0;
	}

	/// <summary>
	/// Reports whether every number in the position's range appears in the list: all 19 of 1–19 for
	/// a QB, and all 20 of 10–19 and 80–89 for positions 2 to 4. Other positions always return
	/// false. The loops walk the range rather than the list, so repeated numbers in the list are
	/// counted only once.
	/// </summary>
	public static bool CheckIfAllNumbersInUse (List<int> playerNumbers, int position)
	{
		string printString = string.Empty;
		
		foreach (int n in playerNumbers) {
			printString += n.ToString () + ", ";
		}
		
		if (position == 1) {
			printString = string.Empty;
			
			List<int> qbNumbers = new List<int> ();			
			for (int q=1; q<20; q++) {
				if (playerNumbers.Contains (q)) {
					qbNumbers.Add (q);
				}
			}
			
			foreach (int n in qbNumbers) {
				printString += n.ToString () + ", ";
			}
			
			if (qbNumbers.Count < 19) {
				return false;
			}
			
			return true;
		}
		
		if (position > 1 && position < 5) {
			List<int> wrNumbers = new List<int> ();
			
			int q = 0;
			
			q = 10;
			for (; q<20; q++) {
				if (playerNumbers.Contains (q)) {
					wrNumbers.Add (q);
				}
			}
			
			q = 80;
			for (; q<90; q++) {
				if (playerNumbers.Contains (q)) {
					wrNumbers.Add (q);
				}
			}
			
			if (wrNumbers.Count < 20) {
				return false;
			}
			
			return true;
		}
		
		return false;
	}

	public static bool CheckIfJerseyNumberInUse (int jerseyNumber, List<int> jerseyNumberList)
	{
		return true;
	}

	/// <summary>
	/// Collects nPlayerNumber from every Players row on the team, whatever its nStatus, and keeps
	/// any duplicates.
	/// </summary>
	public static List<int> RetrieveActiveTeamNumbers (int teamID)
	{
		string query = "SELECT nPlayerNumber FROM Players WHERE nTeamID = " + teamID.ToString ();
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		
		List<int> playerNumbers = new List<int> ();
		while (sqlQuery.Step()) {
			playerNumbers.Add (sqlQuery.GetInteger ("nPlayerNumber"));
		}
		
		sqlQuery.Release ();
		
		return playerNumbers;
	}
	
	/// <summary>
	/// Returns true when Random.value is above 0.5, which is roughly half the time.
	/// </summary>
	public static bool RandomTrueOrFalse ()
	{
		float n = UnityEngine.Random.value;
		if (n > 0.5f) {
			return true;
		} else {
			return false;
		}
	}


	#region Queries to get a list of player IDs out of the Database
	/// <summary>
	/// Returns every player ID in the Players table; no team or career filter is applied.
	/// </summary>
	public static List<int> GetTeamPlayerIDs ()
	{
		List<int> playerIDs = new List<int> ();
		string query = "SELECT nPlayerID from Players";
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		while (sqlQuery.Step()) {
			playerIDs.Add (sqlQuery.GetInteger ("nPlayerID"));
		}
		sqlQuery.Release ();
		return playerIDs;
	}

	/// <summary>
	/// Active players of every position on the active career's team.
	/// </summary>
	public static List<int> GetTeamActivePlayerIDs ()
	{
		return GetTeamPlayerIDs (true, true, true,"nPosition");
	}
	/// <summary>
	/// Bench players of every position.
	/// </summary>
	public static List<int> GetTeamBenchPlayerIDs ()
	{
		return GetTeamPlayerIDs (false, true, true, "nPosition");
	}
	/// <summary>
	/// Bench receivers only, meaning nPosition above 1.
	/// </summary>
	public static List<int> GetTeamBenchReceiverIDs ()
	{
		return GetTeamPlayerIDs (false, false, true, "nPosition");
	}
	/// <summary>
	/// Bench QBs only, meaning nPosition = 1.
	/// </summary>
	public static List<int> GetTeamBenchQBIDs ()
	{
		return GetTeamPlayerIDs (false, true, false, "nPosition");
	}

	/// <summary>
	/// Finds the active career through GlobalSettings.nActiveCareer, then that career's team and
	/// players, and keeps those whose status name is 'Active' or 'Bench'. Positions are filtered by
	/// the two flags, and the result is sorted by orderField, which is spliced in as given. For
	/// example, GetTeamBenchReceiverIDs adds "AND (Players.nPosition &gt; 1) ORDER by nPosition
	/// ASC".
	/// </summary>
	public static List<int> GetTeamPlayerIDs (bool getActivePlayers, bool getQBs, bool getReceivers, string orderField = "nPosition", bool ascending = true)
	{

		string activeParam = getActivePlayers ? "'Active'" : "'Bench'";
		string typeOfPlayerInRoster = "AND (Players.nPosition > 0) ";//Get everyone
		// When both flags or neither flag is set, the default filter nPosition > 0 stays in place.
		if (getQBs && !getReceivers) typeOfPlayerInRoster = "AND (Players.nPosition = 1) "; //Only get QBs (on the bench)
		else if (!getQBs && getReceivers) typeOfPlayerInRoster = "AND (Players.nPosition > 1) ";//Only get Receivers (on the bench)
		
		string direction = ascending ? "ASC" : "DESC";
		string orderByClause = "ORDER by " + orderField + " " + direction;

		string query = "SELECT nPlayerID FROM Careers JOIN GlobalSettings ON (nActiveCareer = Careers.nCareerID) JOIN Players ON (Players.nTeamID = Careers.nTeamID) JOIN PlayerStatus ON (nStatusID = Players.nStatus) WHERE (PlayerStatus.sStatus = " + activeParam + ") AND (Players.nStatus = nStatusID) " + typeOfPlayerInRoster + orderByClause;
		
		return GetTeamPlayerIDs(query);
	}

	/// <summary>
	/// Runs any query that returns an nPlayerID column and collects the IDs in row order.
	/// </summary>
	public static List<int> GetTeamPlayerIDs (string query)
	{
		List<int> playerIDs = new List<int> ();
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		while (sqlQuery.Step()) {
			playerIDs.Add (sqlQuery.GetInteger ("nPlayerID"));
		}
		sqlQuery.Release ();
		
		return playerIDs;
	}
	#endregion
	#endregion

	/// <summary>
	/// Inserts a team row with a name not yet used in the current career and uniform 1, keeping its
	/// new ID. Team type 0 gets a QB and three receivers at positions 2, 3 and 4; any other type
	/// gets three defenders at positions 5, 6 and 7 and a linebacker at 8. Each generator receives
	/// playerCount 5 as its potential range, so potentials are 20 to 40 above the rating. Every new
	/// player is then attached to the team, numbered, tied to the career and set to status 1.
	/// </summary>
	public static int GenerateTeam (int minLevel, int MaxLevel, int teamType)
	{
		string teamName = RandomTeamName ();
		
		string insertQuery = "INSERT into Teams(nCareerID, nTeamType, sTeamName, nUniform) VALUES (" + Career.Instance.CareerID.ToString () + ", " + teamType.ToString () + ", '" + EscapeSqlString(teamName) + "', 1)";
		SQLiteQuery sqlQuery = new SQLiteQuery(DB._instance.db, insertQuery);
		sqlQuery.Step ();
		// The team ID must be read here, before the player inserts below replace the connection's
		// last inserted rowid.
		int teamID = (int) DB.Instance.db.LastInsertRowId();
		sqlQuery.Release ();

		
		int playerCount = 5;//Players on a specific team
		
		//Create new players and players to team
		int playerID;
		int playerID2;
		int playerID3;
		int playerID4;
		
		List<int> newPlayerIDs = new List<int> ();
		if (teamType == 0) {
			
			playerID = RandomQB (minLevel, MaxLevel, playerCount);
			newPlayerIDs.Add (playerID);
			
			playerID2 = RandomReceiver (minLevel, MaxLevel, playerCount);
			newPlayerIDs.Add (playerID2);
			
			// The receiver generator picks position 2 to 4 at random, so the positions are
			// overwritten to give the three receivers distinct positions.
			SetPlayerInt ("nPosition", 2, newPlayerIDs [newPlayerIDs.Count - 1]);
			
			playerID3 = RandomReceiver (minLevel, MaxLevel, playerCount);
			newPlayerIDs.Add (playerID3);
			
			SetPlayerInt ("nPosition", 3, newPlayerIDs [newPlayerIDs.Count - 1]);
			
			playerID4 = RandomReceiver (minLevel, MaxLevel, playerCount);
			newPlayerIDs.Add (playerID4);
			
			SetPlayerInt ("nPosition", 4, newPlayerIDs [newPlayerIDs.Count - 1]);
			
		} else {
			
			newPlayerIDs.Add(RandomDefender(minLevel, MaxLevel, playerCount));
			SetPlayerInt ("nPosition", 5, newPlayerIDs [newPlayerIDs.Count - 1]);
			
			newPlayerIDs.Add(RandomDefender(minLevel, MaxLevel, playerCount));
			SetPlayerInt ("nPosition", 6, newPlayerIDs [newPlayerIDs.Count - 1]);
			
			newPlayerIDs.Add(RandomDefender(minLevel, MaxLevel, playerCount));
			SetPlayerInt ("nPosition", 7, newPlayerIDs [newPlayerIDs.Count - 1]);
			
			int playerID5 = RandomLB (minLevel, MaxLevel, playerCount);
			newPlayerIDs.Add (playerID5);
			SetPlayerInt ("nPosition", 8, newPlayerIDs [newPlayerIDs.Count - 1]);
		}
		
		//We have the IDs of the created players;
		foreach (int nPlayerID in newPlayerIDs) {
			// Each player joins the team before its number is drawn, so its own generated number
			// and the numbers of players already handled are excluded; players later in the list
			// are not yet on the team.
			AssignPlayerToTeam (nPlayerID, teamID);
			
			int jrsyNumber = RandomJerseyNumberWithTeam (teamID, GetPlayerInt ("nPosition", nPlayerID));
			// Defenders and the linebacker get -1 because RandomJerseyNumber has no range for
			// positions 5 and above, so they keep the 20 to 49 number from their generator.
			if (jrsyNumber > 0) {
				SetPlayerInt ("nPlayerNumber", jrsyNumber, nPlayerID);
			}
			SetPlayerInt ("nCareerID", Career.Instance.CareerID, nPlayerID);
			// Status 1 is the value LoadPositionFromTeam filters on.
			SetPlayerInt ("nStatus", 1, nPlayerID);
		}

		return teamID;
	}

	/// <summary>
	/// Moves a player to a team by overwriting its nTeamID; no other column changes.
	/// </summary>
	public static void AssignPlayerToTeam (int PlayerID, int TeamID)
	{
		string assignQuery = "Update Players SET nTeamID = " + TeamID.ToString () + " WHERE nPlayerID = " + PlayerID.ToString ();
		SQLiteQuery sqlQuery = new SQLiteQuery(DB._instance.db, assignQuery);
		sqlQuery.Step ();
		sqlQuery.Release ();
	}
	
	/// <summary>
	/// Lists the team names on Names rows with rank 44 or lower, without checking whether a team
	/// already uses them.
	/// </summary>
	public static List<string> PossibleTeamNames() {
		int nameCount = 44;
		
		string teamNameList = "SELECT sTeamName FROM Names WHERE nNameRank <= " + nameCount.ToString ();
		
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, teamNameList);
		List<string> usedTeamNames = new List<string> ();
		while (sqlQuery.Step()) {
			usedTeamNames.Add (sqlQuery.GetString ("sTeamName"));
		}
		sqlQuery.Release ();

		return usedTeamNames;
	}

	/// <summary>
	/// Picks a random name among Names ranks up to 81 that no team in the current career uses yet.
	/// When all of those are taken, it logs an error and picks from the full list again, so names
	/// can repeat. "NO TEAM" is returned only when the Names query returns no rows at all.
	/// </summary>
	public static string RandomTeamName()
	{
		int rankLimit = 81;

		string teamNameList = "SELECT sTeamName FROM Names WHERE nNameRank <= " + rankLimit.ToString ();
		teamNameList += " AND sTeamName NOT IN (SELECT Teams.sTeamName FROM Teams WHERE nCareerID = " + Career.Instance.CareerID.ToString() + ")";

		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, teamNameList);
		List<string> usedTeamNames = new List<string>();
		while (sqlQuery.Step()) {
			usedTeamNames.Add(sqlQuery.GetString("sTeamName"));
		}
		sqlQuery.Release ();

        string newTeamName = "NO TEAM";

        if (usedTeamNames.Count < 1)
        {
            Debug.LogError("TOO FEW TEAMS");
            teamNameList = "SELECT sTeamName FROM Names WHERE nNameRank <= " + rankLimit.ToString();
            sqlQuery = new SQLiteQuery(DB.Instance.db, teamNameList);
            usedTeamNames.Clear();
            while (sqlQuery.Step())
            {
                usedTeamNames.Add(sqlQuery.GetString("sTeamName"));
            }
            sqlQuery.Release();
        }

		if (usedTeamNames.Count > 0) {
			newTeamName = usedTeamNames[UnityEngine.Random.Range(0, usedTeamNames.Count)];
		}
		
		return newTeamName;
	}
	#endregion

	#region Biography Assignments
	/// <summary>
	/// The ID is matched against FreeAgents.nFreeAgentID, and the bio ID stored on that row selects
	/// the PlayerBio text. When no row matches, a fixed placeholder sentence is returned instead.
	/// </summary>
	public static string GetBiography(int playerID) {
		string bioQuery = "SELECT * FROM PlayerBio WHERE nPlayerBioID = (SELECT nPlayerBio FROM FreeAgents WHERE nFreeAgentID = '" + playerID + "')";
		SQLiteQuery sqlQuery = new SQLiteQuery(DB._instance.db, bioQuery);
		string bio = (sqlQuery.Step ()) ? sqlQuery.GetString ("sBio") : "Setup the player's biography";
		sqlQuery.Release ();
		
		return bio;
	}
	#endregion

	#region FreeAgent Queries
	/// <summary>
	/// Lists free agents not yet linked from any Players row through nFreeAgentID and whose
	/// nMinAvailForSale is at least the current career level. For example, at level 4, agents with
	/// a minimum of 4 or more are included.
	/// </summary>
	public static List<int> GetFreeAgentPlayerIDs() {
		
		List<int> playerIDs = new List<int>();
		int currentLevel = Career.Instance.CareerLevel;
		string query = "SELECT FreeAgents.nFreeAgentID FROM FreeAgents WHERE FreeAgents.nFreeAgentID NOT IN (SELECT Players.nFreeAgentID FROM PLAYERS) AND nMinAvailForSale >= " + currentLevel.ToString();
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		while (sqlQuery.Step()) {
			playerIDs.Add(sqlQuery.GetInteger("nFreeAgentID"));
		}
		sqlQuery.Release();
		return playerIDs;
	}
	#endregion

	#region Player Upgrades
	/// <summary>
	/// Returns the upgrade of the given class at the tier after nCurrTier, marked done if its ID is
	/// among the player's completed upgrades, or null when that tier does not exist.
	/// </summary>
	public static UpgradesController.UI_Upgrade GetNextUpgrade(PlayerAttributes attr, int nClass, int nCurrTier){
		UpgradesController.UI_Upgrade upgrade = null;
		string query 
			= "SELECT * FROM UpgradeTypes "
				+"WHERE nClass=" + nClass.ToString() +" "
				+"AND nTier=" + (nCurrTier+1).ToString()+" "
				+"ORDER BY nTier ASC" ;

		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		if (sqlQuery.Step()) {
			int nID = sqlQuery.GetInteger("nID");
			bool hasBeenCompleted = UpgradesController.GetCompletedUpgradeIDs(attr._playerID).Contains(nID);

			upgrade = UpgradesController.UI_Upgrade.Setup(nID, sqlQuery, attr, hasBeenCompleted);
			sqlQuery.Release();
		}
		return upgrade;
	}
	/// <summary>
	/// Covers upgrade classes 1 through 12.
	/// </summary>
	public static ArrayList GetCurrentUpgrades(PlayerAttributes attr){
		return GetUpgrades (1, 12, attr);
	}
	/// <summary>
	/// For each class, walks the tiers from lowest to highest and stops at the first one the player
	/// has not completed, which becomes that class's entry. If every tier is done, the highest tier
	/// is kept; a class with no rows adds nothing. For example, with tiers 1 and 2 done, tier 3 is
	/// returned as not completed.
	/// </summary>
	private static ArrayList GetUpgrades(int min, int max, PlayerAttributes attr){

		ArrayList upgrades = new ArrayList ();
		// Completed IDs are fetched once, outside the class loop, and checked for every row.
		ArrayList completedUpgrades = UpgradesController.GetCompletedUpgradeIDs (attr._playerID);
		for (int nClass=min; nClass<=max; nClass++) {
			//Get Upgrades for this class;
			string query 
				= "SELECT * FROM UpgradeTypes "
					+"WHERE nClass=" + nClass.ToString() +" "
					+"ORDER BY nTier ASC" ;
			
			SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);

			UpgradesController.UI_Upgrade upgrade = null;

			while (sqlQuery.Step()) {
				int nID = sqlQuery.GetInteger("nID");
				bool hasBeenCompleted = completedUpgrades.Contains(nID);

				upgrade = UpgradesController.UI_Upgrade.Setup(nID, sqlQuery, attr, hasBeenCompleted);

				if (!hasBeenCompleted)
					break;
			}
			if (upgrade != null)
				upgrades.Add(upgrade);



			sqlQuery.Release();
		}

		return upgrades;
	}

	//Get current upgrade that is closest to the player's current overall
	public static ArrayList GetCurrentTrainingUpgrades(PlayerAttributes attr){
		
		// Only classes 6 to 11 are read, using the tier equal to the whole-number part of the
		// stored overall. For example, an overall of 7.8 queries tier 7. Each upgrade is built as
		// not completed, and when several rows match, the last one is kept.
		ArrayList upgrades = new ArrayList ();
		for (int nClass=6; nClass<=11; nClass++) {//only run the training upgrades
			//Get Upgrades for this class;
			string query 
			= "SELECT * FROM UpgradeTypes "
				+"WHERE nClass=" + nClass.ToString() +" "
				+"AND nTier=" + ((int)attr._overall).ToString();
			
			SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
			
			UpgradesController.UI_Upgrade upgrade = null;
			
			while (sqlQuery.Step()) {
				int nID = sqlQuery.GetInteger("nID");
				
				upgrade = UpgradesController.UI_Upgrade.Setup(nID, sqlQuery, attr, false);
			}
			if (upgrade != null)
				upgrades.Add(upgrade);
			
			
			
			sqlQuery.Release();
		}
		
		return upgrades;
	}
	#endregion

	#region Query Retrieval
	/// <summary>
	/// Returns the SQL text stored under a name in the Queries table; the name is escaped before it
	/// goes into the lookup.
	/// </summary>
	public static string GetQuery(string whichQuery) {
		string query = "SELECT * FROM Queries WHERE sQueryName = '" + EscapeSqlString(whichQuery) + "'";
		SQLiteQuery sqlQuery = new SQLiteQuery(DB._instance.db, query);
		
		sqlQuery.Step();
		string queryString = sqlQuery.GetString("sQuery");
		sqlQuery.Release();
		return queryString;
	}
	#endregion


	/// <summary>
	/// Creates a PlayerStats row for the current career and links it through nPlayerStatsID. A
	/// player that already has an ID above 0 is left alone, so calling this twice does not create a
	/// second row.
	/// </summary>
	public static void AssignStatsToPlayer (int playerID)
	{
		int statsID = GetPlayerInt ("nPlayerStatsID", playerID);
		if (statsID > 0)
			return;
		
		//add new stat to the table
		string query = "INSERT INTO PlayerStats (nCareerID) VALUES (" + Career.Instance.CareerID.ToString () + ")";
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step ();
		sqlQuery.Release ();
		statsID = (int) DB._instance.db.LastInsertRowId();
		SetPlayerInt ("nPlayerStatsID", statsID, playerID);
	}

	/// <summary>
	/// An ID of 0 means no stats row is linked, so nothing is deleted.
	/// </summary>
	public static void DeletePlayerStats (int playerID)
	{
		int statsID = GetPlayerInt ("nPlayerStatsID", playerID);
		if (statsID == 0)
			return;
		
		string query = "DELETE FROM PlayerStats WHERE nPlayerStatsID = " + statsID.ToString ();

		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step ();
		sqlQuery.Release ();
		
	}
	

	#region Player Info Methods
	public static int GetPlayerInt (string field, int playerID)
	{
		return GetPlayerInt (field, playerID, false);
	}

	public static int GetFreeAgentInt (string field, int playerID)
	{
		return GetPlayerInt (field, playerID, true);
	}

	/// <summary>
	/// Selects the whole row and reads one named column, so field must be a column of the chosen
	/// table. Its value is returned as an int.
	/// </summary>
	public static int GetPlayerInt (string field, int playerID, bool isFreeAgent)
	{	
		
		string table = (isFreeAgent) ? "FreeAgents" : "Players";
		string idColumn = (isFreeAgent) ? "nFreeAgentID" : "nPlayerID";
		
		string query = "SELECT * FROM " + table + " Where " + idColumn + " = " + playerID.ToString ();
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step ();
		int theValue = sqlQuery.GetInteger (field);
		sqlQuery.Release ();
		return theValue;
	}
	
	public static void SetPlayerInt (string field, int fieldValue, int playerID)
	{
		SetPlayerInt (field, fieldValue, playerID, false);
	}

	public static void SetFreeAgentInt (string field, int fieldValue, int playerID)
	{
		SetPlayerInt (field, fieldValue, playerID, true);
	}
	
	/// <summary>
	/// Field, value and ID are spliced into the statement. For example, ("nPosition", 2, 41) runs
	/// "UPDATE Players SET nPosition = 2 WHERE nPlayerID = 41", and with the flag set, the
	/// FreeAgents table and nFreeAgentID are used.
	/// </summary>
	public static void SetPlayerInt (string field, int fieldValue, int playerID, bool isFreeAgent)
	{
		string table = (isFreeAgent) ? "FreeAgents" : "Players";
		string idColumn = (isFreeAgent) ? "nFreeAgentID" : "nPlayerID";
		
		string query = "UPDATE " + table + " SET " + field.ToString () + " = " + fieldValue.ToString () + " WHERE " + idColumn + " = " + playerID.ToString ();
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step ();
		sqlQuery.Release ();
	}
	
	
	public static string GetPlayerString (string field, int playerID)
	{
		return GetPlayerString (field, playerID, false);
	}

	public static string GetFreeAgentString (string field, int playerID)
	{
		return GetPlayerString (field, playerID, true);
	}
	
	/// <summary>
	/// Same row lookup as GetPlayerInt, but reads the column as text.
	/// </summary>
	public static string GetPlayerString (string field, int playerID, bool isFreeAgent)
	{
		string table = (isFreeAgent) ? "FreeAgents" : "Players";
		string idColumn = (isFreeAgent) ? "nFreeAgentID" : "nPlayerID";
		string query = "SELECT * FROM " + table + " Where " + idColumn + " = " + playerID.ToString ();
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step ();
		string theValue = sqlQuery.GetString (field);
		sqlQuery.Release ();
		return theValue;
	}

	public static int GetUniformStatus (int uniformID)
	{
		return GetUniformInt ("nStatus", uniformID);
	}

	/// <summary>
	/// Reads one integer column from the Uniforms row with the given ID.
	/// </summary>
	public static int GetUniformInt (string field, int uniformID)
	{
		string query = "SELECT * FROM Uniforms Where nUniformID = " + uniformID.ToString ();
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step ();
		int theValue = sqlQuery.GetInteger (field);
		sqlQuery.Release ();
		return theValue;
	}

	public static void SetUniformStatus (int fieldValue, int uniformID)
	{
		SetUniformInt ("nStatus", fieldValue, uniformID);
	}

	/// <summary>
	/// Writes one integer column of a Uniforms row; the field name is spliced in as given.
	/// </summary>
	public static void SetUniformInt (string field, int fieldValue, int uniformID)
	{
		string query = "UPDATE Uniforms SET " + field.ToString () + " = " + fieldValue.ToString () + " WHERE  nUniformID = " + uniformID.ToString ();
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step ();
		sqlQuery.Release ();
	}

	/// <summary>
	/// The order matters: every uniform is first set to status 0, and only then is uniform 6 set to
	/// 1. Running the second statement first would let the first one clear it again.
	/// </summary>
	public static void ResetUniforms ()
	{
		string query = "UPDATE Uniforms SET nStatus = 0";
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step ();
		sqlQuery.Release ();

		query = "UPDATE Uniforms SET nStatus = 1 WHERE nUniformID = 6";
		sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step ();
		sqlQuery.Release ();
	}
	#endregion
	
	#region NUKE QUERIES
	/// <summary>
	/// Removes every row from Players, across all careers and teams.
	/// </summary>
	public static void NukePlayers()
	{
		string query = "DELETE FROM Players";
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step ();
		sqlQuery.Release ();
	}

	/// <summary>
	/// Empties PlayerStats.
	/// </summary>
	public static void NukePlayerStats()
	{
		string query = "DELETE FROM PlayerStats";
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step ();
		sqlQuery.Release ();
	}

	/// <summary>
	/// Removes only free agents with status 4, the status SaveNewPlayerData gives generated free
	/// agents; rows with any other status stay.
	/// </summary>
	public static void NukeFreeAgents()
	{
		string query = "DELETE FROM FreeAgents WHERE nStatus = 4";
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step ();
		sqlQuery.Release ();
		
	}
	
	/// <summary>
	/// Empties Careers.
	/// </summary>
	public static void NukeCareers()
	{

		string query = "DELETE FROM Careers";
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step ();
		sqlQuery.Release ();
	}

	/// <summary>
	/// Empties Games.
	/// </summary>
	public static void NukeGames()
	{
		string query = "DELETE FROM Games";
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step ();
		sqlQuery.Release ();
	}

	/// <summary>
	/// Empties Teams.
	/// </summary>
	public static void NukeTeams()
	{
		string query = "DELETE FROM Teams";
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step ();
		sqlQuery.Release ();
	}

	/// <summary>
	/// Empties CareerEvents.
	/// </summary>
	public static void NukeCareerEvents()
	{
		string query = "DELETE FROM CareerEvents";
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step ();
		sqlQuery.Release ();
	}
	
	/// <summary>
	/// Runs the same status-4 delete as NukeFreeAgents.
	/// </summary>
	public static void NukeRandomFreeAgents()
	{
		string query = "DELETE FROM FreeAgents WHERE nStatus = 4";
		SQLiteQuery sqlQuery = new SQLiteQuery(DB.Instance.db, query);
		sqlQuery.Step ();
		sqlQuery.Release ();
	}
	#endregion

}
