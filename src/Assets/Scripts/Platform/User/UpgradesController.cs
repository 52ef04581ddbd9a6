/*
 * Tracks timed player upgrades for the current career, keeps their progress in the SQLite tables,
 * and applies their attribute gains when they finish. Start loads the career's Upgrades rows, adds
 * the offline time for rows saved as active, and caches UpgradesRewards, then launches SyncDBLoop.
 * Each frame while bUpgrading is true, ProcessUpgrades advances every timer, reports progress
 * through Messenger, and hands finished ones to UpgradeCompleted. UpgradeCompleted raises the
 * player's stats, records the upgrade ID, deletes the row and fires completion and reward events.
 * Game start and end events switch bUpgrading, and every save writes it into nActive.
 */
using UnityEngine;
using System.Collections;

using TMPro;

using System.Collections.Generic;

public class UpgradesController : MessengerEnabledBehavior {
	/// <summary>
	/// Some names share values: MIN and SPEED are 1, TRAINING_MIN and T_SPEED are 6, TRAINING_MAX
	/// and T_JUMP are 11, and PLAY and MAX are 12.
	/// </summary>
	public enum UpgradeClass {MIN=1, SPEED=1, STRENGTH, CATCH, THROW, GAMECHANGER, TRAINING_MIN=6,
		T_SPEED=6, T_ACCELERATION, T_AGILITY, T_AWARENESS, T_TACKLE, T_JUMP, TRAINING_MAX=11,
		PLAY,MAX=12};
	public class Reward : Object {
		public int nID, nRewardRef;
		public string sType;
		
		/// <summary>
		/// Reads the row the query is currently positioned on, so the caller must have called Step
		/// and got true first.
		/// </summary>
		public static Reward Setup(SQLiteQuery qr) {
			Reward r = new Reward();
			r.nID = qr.GetInteger("nID");
			r.nRewardRef = qr.GetInteger("nRewardRef");
			r.sType = qr.GetString("sType");
			return r;
		}
	}
	/// <summary>
	/// nID holds the UpgradeTypes ID, which is matched against Upgrades.nTypeID, and not a row ID
	/// of Upgrades.
	/// </summary>
	public class Upgrade : Object {
		public int nID;
		public float fElapsedTime;
		public int nPlayerID, nClass;
		public float nMaxTime;
		public int nReward;
		/// <summary>
		/// The stored nTime is stretched by 1.3 to get the run time, so nTime 100 gives nMaxTime
		/// 130 seconds of Time.deltaTime.
		/// </summary>
		public static Upgrade Setup(float elapsedTime, int playerID, SQLiteQuery qr) {
			return Upgrade.Setup(qr.GetInteger("nID"),
			                     elapsedTime,
			                     playerID,
			                     qr.GetInteger("nClass"),
			                     (qr.GetInteger("nTime") * 1.3f),
			                     qr.GetInteger("nReward")
			                     );
		}
		public static Upgrade Setup(int id, float elapsedTime, int playerID, int typeClass, float maxTime, int reward) {
			Upgrade u = new Upgrade();
			u.nID = id;
			u.nClass = typeClass;
			u.fElapsedTime = elapsedTime;
			u.nPlayerID = playerID;
			u.nMaxTime = maxTime;
			u.nReward = reward;
			
			return u;
		}
	}
	/// <summary>
	/// Display data for one upgrade type, including the attribute values the player would reach
	/// with it.
	/// </summary>
	public class UI_Upgrade {
		public int nID, nTier, nClass, nCost;
		public string sDescription, sName;
		public int nSpeed, nAcceleration, nAgility, nJump, nStrength, 
		nAwareness, nCatch, nThrowPower, nTackle, nBlock, nEvade;
		public float nTime, fElapsedTime;
		public bool bComplete = false;
		public int nRewardID;
		public string sRewardType;
		public int nRewardRef;
		public static UI_Upgrade Setup(int id, SQLiteQuery qr, PlayerAttributes attr, bool complete) {
			UI_Upgrade u = new UI_Upgrade();
			u.nID = id;
			u.bComplete = complete;
			// For an ID of zero or less, only nID and bComplete are set, and qr is never read.
			if (id <= 0)
			{
				return u;
			}
			u.nTier = qr.GetInteger("nTier");
			u.nClass = qr.GetInteger("nClass");
			u.nCost = qr.GetInteger("nCost");
			u.sDescription = qr.GetString("sDescription");
			u.sName = qr.GetString("sName");
			
			u.SetAttr("speed",qr,attr);
			u.SetAttr("acceleration",qr,attr);
			u.SetAttr("agility",qr,attr);
			u.SetAttr("strength",qr,attr);
			u.SetAttr("jump",qr,attr);
			u.SetAttr("awareness",qr,attr);
			u.SetAttr("catch",qr,attr);
			u.SetAttr("throwPower",qr,attr);
			u.SetAttr("tackle",qr,attr);
			u.SetAttr("block",qr,attr);
			u.SetAttr("evade",qr,attr);
			u.nTime = qr.GetInteger("nTime");
			u.nRewardID = qr.GetInteger("nReward");
			// The reward's type and reference come from a second query, issued only when the row
			// names a reward.
			if (u.nRewardID > 0) {
				string query = "SELECT * FROM UpgradesRewards WHERE nID=" + u.nRewardID;
				SQLiteQuery qr2 = new SQLiteQuery(DB._instance.db,query);
				qr2.Step();
				u.sRewardType = qr2.GetString("sType");
				u.nRewardRef = qr2.GetInteger("nRewardRef");
				qr2.Release();
			}
			return u;
		}
		public int SpeedUpCost {
			get {
				// Integer division rounds down, so nCost 251 gives 125.
				return (nCost /2);
			}
		}
		private void SetAttr(string name, SQLiteQuery qr, PlayerAttributes attr) {
			// Builds the field and column prefix from the attribute name: "throwPower" becomes
			// "nThrowPower", and the column read is "nThrowPowerMod".
			string index = "n" + name[0].ToString().ToUpper() + name.Substring(1);
			int mod = qr.GetInteger(index + "Mod");
			float max = attr.GetMaxPossible(name, mod);
			// Reflection requires a public field named exactly like the prefix; max is converted
			// to that field's type, so the float is stored as an int.
			System.Reflection.FieldInfo fi = this.GetType().GetField(index);
			fi.SetValue(this,System.Convert.ChangeType(max,fi.FieldType));
		}
		public float Status {
			get {
				// Gives the fraction done against nTime, so 30 of 120 seconds gives 0.25.
				return (fElapsedTime / nTime); 	
			}
		}
	}
	
	/// <summary>
	/// Holds the running Upgrade objects. It is null until Start has run, which ProcessUpgrades and
	/// UpdateDB check for.
	/// </summary>
	ArrayList upgrades;
	ArrayList rewards;
	/// <summary>
	/// While true, timers advance each frame and saves store nActive=1; game start sets it false
	/// and game end or quit sets it true again.
	/// </summary>
	bool bUpgrading = true;
	int syncWait = 2; // every N seconds we'll update our DB
	
	IEnumerator Start() {
		// Waits one frame before touching Career.Instance and the database.
		yield return null;
		upgrades = new ArrayList();
		int nCareerID = Career.Instance.CareerID;
		string query = "SELECT * FROM Upgrades WHERE nCareerID=" + nCareerID;
		SQLiteQuery qr = new SQLiteQuery(DB.Instance.db,query);
		List<int> upgradeListNTypes = new List<int>();
		List<int> upgradeListNPlayers = new List<int>();
		// Collects type and player pairs first and releases the query, then opens one joined query
		// per pair.
		while (qr.Step()) {
			upgradeListNTypes.Add(qr.GetInteger("nTypeID"));
			upgradeListNPlayers.Add(qr.GetInteger("nPlayer"));
		}
		qr.Release();
	
		for (int i = 0; i < upgradeListNTypes.Count; i++) {
			int nUpgradeTypeID = upgradeListNTypes[i], nPlayer = upgradeListNPlayers[i];
			query = "SELECT * FROM UpgradeTypes JOIN Upgrades ON (UpgradeTypes.nID = Upgrades.nTypeID) " +
					"WHERE UpgradeTypes.nID = " + nUpgradeTypeID + " AND Upgrades.nCareerID = " + nCareerID + " AND Upgrades.nPlayer = " + nPlayer;
			 qr = new SQLiteQuery(DB.Instance.db,query);
			
			print("DEBUG: " + query);
			
			if (qr.Step()) {
				// we need to add time diff to elapsedTime
		
				float elapsedTime = (float) qr.GetDouble("fElapsedTime");
				// Only rows saved while upgrading get the wall-clock seconds since their
				// sTimestamp, so time away counts only for upgrades that were running.
				if (qr.GetInteger("nActive") == 1) {
					elapsedTime += TimeDiff(nUpgradeTypeID, nPlayer);
				}
				
				Upgrade ug = Upgrade.Setup(elapsedTime,qr.GetInteger("nPlayer"),qr);
			
				upgrades.Add(ug);
				qr.Release();
			}
		}
		// Rewards are cached once here. ProcessUpgrades and StartPlayUpgrade search this list.
		query = "SELECT * FROM UpgradesRewards";
		qr = new SQLiteQuery(DB.Instance.db,query);
		rewards = new ArrayList();
		while (qr.Step()) {
			rewards.Add(Reward.Setup(qr));
		}
		qr.Release();
		
		// Starts the periodic save only after both lists exist.
		StartCoroutine("SyncDBLoop");
	}
	
	public void DemoUpgrades() {
		ArrayList al = new ArrayList();
		al.Add(1); // player ID
		al.Add(37); // up type
		// The StartUpgrade payload is player ID then upgrade type ID, the order the handler reads
		// as (upgradeID, player).
		Messenger.ReportGenericEvent(Messenger.GenericEvents.StartUpgrade,al);
		ArrayList al2 = new ArrayList();
		al2.Add(2); // player ID
		al2.Add(36); // up type
		Messenger.ReportGenericEvent(Messenger.GenericEvents.StartUpgrade,al2);
	}
	
	 /// <summary>
	 /// Saves at once, then again every syncWait seconds for as long as the coroutine runs.
	 /// </summary>
	 public IEnumerator SyncDBLoop() {
		UpdateDB();
		while (true) {
			yield return new WaitForSeconds(syncWait);
			if (gameObject == null)
				break;
			UpdateDB();
		}
		yield return null;
	}

	void Update() {
		if (bUpgrading) {
			ProcessUpgrades();
		} else {
			
		}
	}
	string IsUpgrading {
		get {
			// Written as the literal nActive value in the UPDATE and INSERT statements.
			return bUpgrading ? "1" : "0";
		}
	}

	protected override IEnumerator PlayerReward(int player, string sType, int nRewardRef) {
		// Runs the base handling first, then posts a text notification.
		yield return base.PlayerReward(player,sType,nRewardRef);
		
		// report this in the Notification window
		Messenger.ReportGenericEvent<string>(Messenger.GenericEvents.Notification, "Reported player reward for player:"
		                                                                           + player + " for type:" + sType
		                                                                           + " of reward reference " + nRewardRef);		
	}

	void UpdateUpgradeCompletions(Upgrade upgrade) {
		string query = "SELECT * FROM UpgradeTypes WHERE nID=" + upgrade.nID;
		SQLiteQuery qr = new SQLiteQuery(DB.Instance.db,query);
		qr.Step();
		string completedUpgrades = UpgradesController.GetCompletedUpgrades(upgrade.nPlayerID);
	}
	
	void UpgradeCompleted(Upgrade upgrade) {
		// set elapsed to nMaxTime and update this in DB
		upgrade.fElapsedTime = upgrade.nMaxTime;
		
		int nCareerID = Career.Instance.CareerID;
		string query = "SELECT * FROM UpgradeTypes WHERE nID=" + upgrade.nID;
		SQLiteQuery qr = new SQLiteQuery(DB.Instance.db,query);
		qr.Step();
		string completedUpgrades = UpgradesController.GetCompletedUpgrades(upgrade.nPlayerID);
		
		// Appends to the colon-separated list, so "3:7" plus type 12 gives "3:7:12", and an empty
		// list gives "12".
		if (!completedUpgrades.Equals(string.Empty)) {
			completedUpgrades += ":";
		}
		completedUpgrades += upgrade.nID;
		
		// After the ID is appended the string is never empty, so this always wraps it as a SET
		// clause.
		if (!completedUpgrades.Equals(string.Empty)) {
			completedUpgrades = "sUpgrades = '" + completedUpgrades + "' ";
		}
		
		// Each attribute clause ends in ", ", so the clause list is closed by the sUpgrades
		// clause. A mod of 5 on nSpeed adds MIN(nSpeedP-nSpeed,5), which never raises a stat above
		// its P column.
		query = "UPDATE Players SET " +
			BuildModStringC(qr,"nSpeed") +
			BuildModStringC(qr,"nAcceleration") +
			BuildModStringC(qr,"nAgility") +
			BuildModStringC(qr,"nStrength") +
			BuildModStringC(qr,"nJump") +
			BuildModStringC(qr,"nAwareness") +
			BuildModStringC(qr,"nCatch") +
			BuildModStringC(qr,"nThrowPower") +
			BuildModStringC(qr,"nTackle") +
			BuildModStringC(qr,"nBlock") +
			BuildModStringC(qr,"nEvade") +
			completedUpgrades +
				"WHERE nPlayerID=" + upgrade.nPlayerID + " AND nCareerID=" + nCareerID;
			// The UpgradeTypes row is read while the statement is built, so it is released only
			// afterwards.
			qr.Release();
			SQLiteQuery sq = new SQLiteQuery(DB.Instance.db,query);
			sq.Step();
			sq.Release();
		
		query = "SELECT * FROM Players WHERE nPlayerID=" + upgrade.nPlayerID + " AND nCareerID=" + nCareerID;
		sq = new SQLiteQuery(DB.Instance.db,query);
		if (sq.Step()) {
			// Builds the upper-cased notice "FIRST LAST UPGRADED LEVEL tier name".
			string name = (sq.GetString("sFirstName") + " " +
			               sq.GetString("sLastName") + " Upgraded Level " +
			               UpgradesController.GetUpgradeTypesInt(upgrade.nID,"nTier") + " " +
			               UpgradesController.GetUpgradeTypesString(upgrade.nID,"sName")).ToUpper();
			sq.Release();
			Messenger.ReportGenericEvent<string>(Messenger.GenericEvents.Notification,name);
		}
		// Deleting the row stops Start from reloading it and lets StartUpgradeInternal start the
		// type again.
		query = "DELETE FROM Upgrades WHERE nTypeID=" + upgrade.nID + " AND nCareerID=" + Career.Instance.CareerID + " AND nPlayer=" + upgrade.nPlayerID;
		sq = new SQLiteQuery(DB.Instance.db,query);
		sq.Step();

		
		ArrayList al = new ArrayList();
		al.Add(upgrade.nID);
		al.Add(upgrade.nPlayerID);
		// The UpgradeComplete payload is upgrade type ID then player ID.
		Messenger.ReportGenericEvent(Messenger.GenericEvents.UpgradeComplete,al);
		
		// The reward is sent only if the upgrade names one and its ID is not in the career's
		// sUpgrades list.
		if ((upgrade.nReward != 0) && (!GetCompletedAccountUpgradeIDs().Contains(upgrade.nID))) {
			query = "SELECT * FROM UpgradesRewards WHERE nID=" + upgrade.nReward;
			SQLiteQuery qr2 = new SQLiteQuery(DB.Instance.db,query);
			qr2.Step();
			al = new ArrayList();
			al.Add(upgrade.nPlayerID);
			al.Add(qr2.GetString("sType"));
			al.Add(qr2.GetInteger("nRewardRef"));
			Messenger.ReportGenericEvent(Messenger.GenericEvents.PlayerReward,al);
		}
		sq.Release();
	}
	
	/// <summary>
	/// Appends id to the career-wide sUpgrades list, the same list the reward check in
	/// UpgradeCompleted reads.
	/// </summary>
	void AddAccountReward(int id) {
		string query = "SELECT sUpgrades FROM Careers WHERE nCareerID=" + Career.Instance.CareerID;
		SQLiteQuery qr = new SQLiteQuery(DB.Instance.db,query);
		if (qr.Step()) {
			string completedAccountUpgrades = GetCompletedAccountUpgrades();
			if (!completedAccountUpgrades.Equals(string.Empty)) {
				completedAccountUpgrades += ":";
			}
			completedAccountUpgrades += id;
			qr.Release();
			if (!completedAccountUpgrades.Equals(string.Empty)) {
				completedAccountUpgrades = "sUpgrades = '" + completedAccountUpgrades + "' ";
			}
			query = "UPDATE Careers SET " + completedAccountUpgrades + " WHERE nCareerID=" + Career.Instance.CareerID;
			qr = new SQLiteQuery(DB.Instance.db,query);
			if (qr.Step()) {
				qr.Release();
			}
		}
	}
	
	/// <summary>
	/// Turns the player's stored sUpgrades text into a list of integer IDs.
	/// </summary>
	static  public ArrayList GetCompletedUpgradeIDs(int playerID) {
		string src = GetCompletedUpgrades(playerID);
		return BuildIDString(src);
	}
	
	static public ArrayList GetCompletedAccountUpgradeIDs() {
		string src = GetCompletedAccountUpgrades();
		return BuildIDString(src);
	}
	
	/// <summary>
	/// Splits on ':' and parses each piece, so "3:7:12" gives [3, 7, 12]. An empty string gives an
	/// empty list.
	/// </summary>
	static private ArrayList BuildIDString(string str) {
		ArrayList ret = new ArrayList();
		
		if (!str.Equals(string.Empty)) {
			string[] strings = str.Split(':');
			if (strings.Length > 0) {
				for (int i = 0; i < strings.Length; i++) {
					ret.Add(int.Parse(strings[i]));
				}
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// Returns an empty string when there is no matching player row or sUpgrades is NULL.
	/// </summary>
	static private string GetCompletedUpgrades(int playerID) {
		string query = "SELECT sUpgrades FROM Players WHERE nPlayerID=" + playerID + " AND nCareerID=" + Career.Instance.CareerID;
		string ret = string.Empty;
		SQLiteQuery qr = new SQLiteQuery(DB.Instance.db,query);
		if (qr.Step()) {
			if (!qr.IsNULL("sUpgrades")) {
				ret = qr.GetString("sUpgrades");
			}
		}
		qr.Release();
		
		return ret;
	}
	
	static private string GetCompletedAccountUpgrades() {
		string query = "SELECT sUpgrades FROM Careers WHERE nCareerID=" + Career.Instance.CareerID;
		string ret = string.Empty;
		SQLiteQuery qr = new SQLiteQuery(DB.Instance.db,query);
		if (qr.Step()) {
			if (!qr.IsNULL("sUpgrades")) {
				ret = qr.GetString("sUpgrades");
			}
		}
		qr.Release();
		return ret;
	}
	
	/// <summary>
	/// Returns -1 when no UpgradeTypes row matches; the string version below returns an empty
	/// string.
	/// </summary>
	static public int GetUpgradeTypesInt(int upgradeTypesID, string fieldName) {
		string query = "SELECT " + fieldName + " FROM UpgradeTypes WHERE nID = " + upgradeTypesID;
		int ret = -1;
		SQLiteQuery qr = new SQLiteQuery(DB.Instance.db,query);
		if (qr.Step()) {
			ret = qr.GetInteger(fieldName);
		}
		qr.Release();
		return ret;
	}
	
	static public string GetUpgradeTypesString(int upgradeTypesID, string fieldName) {
		string query = "SELECT " + fieldName + " FROM UpgradeTypes WHERE nID = " + upgradeTypesID;
		string ret = string.Empty;
		SQLiteQuery qr = new SQLiteQuery(DB.Instance.db,query);
		if (qr.Step()) {
			ret = qr.GetString(fieldName);
		}
		qr.Release();
		return ret;
	}
	
	// Functions for centralized querying
	string BuildModString(SQLiteQuery qr, string attribute) {
		// For "nSpeed" with mod 5 this gives "nSpeed=nSpeed+MIN(nSpeedP-nSpeed,5) ", reading the
		// mod from the column "nSpeedMod".
		return attribute + "=" + attribute + "+MIN(" + attribute + "P-" + attribute + "," + qr.GetInteger(attribute + "Mod") + ") ";
	}
	string BuildModStringC(SQLiteQuery qr, string attribute) {
		return BuildModString(qr, attribute) + ", ";
	}
	
	
	protected override IEnumerator GameStartedFromSS() {
		yield return base.GameStartedFromSS();
		
		// Pauses timers during a game and saves at once, so the rows are stored with nActive=0.
		bUpgrading = false;
		UpdateDB();
	}
	protected override IEnumerator GameEndedFromSS() {
		yield return base.GameEndedFromSS();
	
		// Resumes timers after the game and saves with nActive=1, so offline time counts from this
		// timestamp.
		bUpgrading = true;
		UpdateDB();
	}
	
	protected override IEnumerator GameQuit() {
		yield return base.GameQuit();
	
		bUpgrading = true;
		UpdateDB();
	}
	

	
	/// <summary>
	/// Completes the matching upgrade at once, whatever its elapsed time, and stops at the first
	/// match.
	/// </summary>
	protected override IEnumerator ForceCompleteUpgrade(int upgradeID, int player) {
		yield return base.ForceCompleteUpgrade(upgradeID,player);
		Upgrade u;
		for (int i = 0; i < upgrades.Count; i++) {
			u = (Upgrade)upgrades[i];
			if (u.nID==upgradeID && u.nPlayerID==player) {
				UpgradeCompleted(u);
				GameObject.Destroy(u);
				upgrades.RemoveAt(i);
				break;
			}
		}
	}

	void ProcessUpgrades() {
		if (upgrades==null) return;
		for (int i = 0; i < upgrades.Count; i++) {
			Upgrade u = (Upgrade)upgrades[i];
			// Progress follows Time.deltaTime, so it halts when the time scale is zero.
			u.fElapsedTime += Time.deltaTime;
			ArrayList al = new ArrayList();
			al.Add(u.nPlayerID);
			al.Add(u.nID);
			// The UpdateUpgradeStatus payload is player ID, type ID, fraction done and nMaxTime.
			al.Add(u.fElapsedTime / u.nMaxTime);
			al.Add(u.nMaxTime);
			Messenger.ReportGenericEvent(Messenger.GenericEvents.UpdateUpgradeStatus,al);
			// Play rewards also report progress keyed by the reward's nRewardRef, so a play's own
			// display can show it.
			if (u.nReward != 0) {
				foreach (Reward r in rewards) {
					if (r.sType.Equals("PLAY") && (r.nID == u.nReward)) {
						al = new ArrayList();
						al.Add(r.nRewardRef);
						al.Add(u.fElapsedTime / u.nMaxTime);
						Messenger.ReportGenericEvent(Messenger.GenericEvents.UpdatePlayUpgradeStatus, al);
						break;
					}
				}
			}
			
			// Completion happens in the same frame the elapsed time reaches nMaxTime.
			if (u.fElapsedTime >= u.nMaxTime) {
				UpgradeCompleted(u);
				GameObject.Destroy(u);
				upgrades.RemoveAt(i);
			}
		}
	}
	
	void OnApplicationPause(bool didPause) {
	}
	
	/// <summary>
	/// Writes each running upgrade's elapsed time, the current nActive flag and a fresh timestamp.
	/// TimeDiff measures from that timestamp on the next load.
	/// </summary>
	void UpdateDB() {
		if (upgrades==null) return;
		for (int i = 0; i < upgrades.Count; i++) {
			Upgrade u = (Upgrade)upgrades[i];
			// InvariantCulture keeps the decimal point a '.', as SQL expects, whatever the device
			// locale.
			string query = "UPDATE Upgrades SET fElapsedTime=" + u.fElapsedTime.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", nActive=" + IsUpgrading + 
				", sTimestamp=datetime('now') WHERE nCareerID=" + Career.Instance.CareerID + " AND nPlayer=" + u.nPlayerID +
				" AND nTypeID=" + u.nID;
			SQLiteQuery qr = new SQLiteQuery(DB.Instance.db,query);
			qr.Step();
			qr.Release();
		}
	}
	
	/// <summary>
	/// Finds the cached reward whose nRewardRef is the play ID, then starts the upgrade type
	/// granting that reward, using player 0.
	/// </summary>
	protected override IEnumerator StartPlayUpgrade(int playID) {
		yield return base.StartPlayUpgrade(playID);
		
		foreach (Reward r in rewards) {
			if (playID == r.nRewardRef) {
				// use reward ID in this query
				string query = "SELECT * FROM UpgradeTypes WHERE nReward=" + r.nID;
				SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, query);
				if (qr.Step()) {
					StartUpgradeInternal(qr.GetInteger("nID"),0);
					qr.Release();
				}
				break;
			}
		}
	}
	
	protected override IEnumerator ForceCompletePlayUpgrade(int playID) {
		yield return base.ForceCompletePlayUpgrade(playID);
	}
	
	
	/// <summary>
	/// Runs the base handling, then starts the upgrade.
	/// </summary>
	protected override IEnumerator StartUpgrade(int upgradeID, int player) {
		yield return base.StartUpgrade(upgradeID,player);
		
		StartUpgradeInternal(upgradeID,player);
	}

	/// <summary>
	/// Starting an upgrade already recorded for this type, career and player does nothing, so
	/// repeated requests cannot make duplicates.
	/// </summary>
	void StartUpgradeInternal(int upgradeID, int player) {
		int nCareerID = Career.Instance.CareerID;
		string query = "SELECT * FROM Upgrades WHERE nTypeID=" + upgradeID + " AND nCareerID=" + nCareerID + " AND nPlayer=" + player;
		SQLiteQuery qr = new SQLiteQuery(DB.Instance.db,query);
		if (qr.Step()) {
			qr.Release();
			return;
		}
		
		query = "SELECT * FROM UpgradeTypes WHERE nID=" + upgradeID;
		qr = new SQLiteQuery(DB.Instance.db,query);
		qr.Step();
		// A new upgrade starts at elapsed time 0 with nMaxTime taken from UpgradeTypes.nTime.
		Upgrade u = Upgrade.Setup(0,player,qr);
		upgrades.Add(u);
		
		qr.Release();
		// The new row takes the current nActive flag, so one started during a game gets no offline
		// time on the next load.
		query = "INSERT INTO Upgrades (nTypeID, nCareerID, nPlayer, nActive, fElapsedTime, sTimestamp) VALUES (" +
				upgradeID + "," + nCareerID + "," + player + "," + IsUpgrading + ", 0.0, datetime('now'))";
		qr = new SQLiteQuery(DB.Instance.db,query);
		qr.Step();

		qr.Release();
	}
	
	float TimeDiff(int id, int player) {
		// returns seconds
		string query = "SELECT strftime('%s','now') - strftime('%s',(SELECT sTimestamp FROM Upgrades WHERE nTypeID=" + id +
				" AND nCareerID=" + Career.Instance.CareerID + " AND nPlayer=" + player + ")) AS timeDiff";
		SQLiteQuery qr = new SQLiteQuery(DB.Instance.db,query);
		qr.Step();
		float ret = qr.GetInteger("timeDiff");
		qr.Release();
		return ret;
	}
}
