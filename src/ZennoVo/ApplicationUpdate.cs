using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// CheckAppUpdate reaches the UpdateApp_ methods only through SendMessage on
/// DB.Instance.gameObject, so they run only when this component is on that same object.
/// </summary>
public class ApplicationUpdate : MonoBehaviour
{
    // Use this for initialization
    IEnumerator Start()
    {
        // Only waits two frames and does no other work.
        yield return null;
        yield return null;
    }

    static public void CheckAppUpdate()
    {
        // Stored versions use underscores, such as "1_0_2", which matches the literals the
        // UpdateApp_ methods compare against.
        string softwareVersionString = DB.GetGlobalSettingString("sSoftwareVersion");
        string bundleVersionString = string.Empty;

        // In the editor this path is replaced by a test database under streaming assets, the same
        // substitution GetPersistentDB, GetBundleDB and the CopyNewFields methods make.
        string sourceDBPath = DB.BundleDBPath(DB.Instance.UseStreamingDB);
        if (Application.isEditor)
        {
            sourceDBPath = Application.streamingAssetsPath + "/GameTimeDBUpdateTest.sqlite";
        }

        bundleVersionString = DB.GetSoftwareVersionFromDB(sourceDBPath);

        Debug.Log("PVS: " + softwareVersionString + " BVS: " + bundleVersionString);
        // Any difference triggers a message, not only a newer bundle. For example, stored "1_0_3"
        // and bundle "1_0_6" send "UpdateApp_1_0_6". An empty bundle string sends "UpdateApp_",
        // which matches no method here.
        if (String.Compare(softwareVersionString, bundleVersionString) != 0)
        {
            string methodName = "UpdateApp_" + bundleVersionString;
            // SendMessage without options requires a receiver, so Unity logs an error when no
            // component on the object has a method with this name.
            DB.Instance.gameObject.SendMessage(methodName);
        }
    }

    /// <summary>
    /// Unity calls this with true each time the app is paused or backgrounded. The count rises
    /// then, not at launch, and a read-modify-write turns 4 into 5 for example.
    /// </summary>
    void OnApplicationPause(bool didPause)
    {
        // This is used for GameRunCount
        if (didPause)
        {

            int appRunsCount = DB.GetGlobalSettingInt("nAppRuns");
            appRunsCount += 1;
            DB.SetGlobalSettingInt("nAppRuns", appRunsCount);
        }
    }
      
    #region Update Version Administration
    /// <summary>
    /// Baseline version with no migration work.
    /// </summary>
    public void UpdateApp_1_0_0()
    {
    }

    public void UpdateApp_1_0_1()
    {
        print("------------------Application Updating to 1_0_1-------------------------");
    }

    /// <summary>
    /// Grants 5000 cash, two charges and full energy on every run, including runs reached through
    /// the chain from a later version. This step does not store a version string.
    /// </summary>
    public void UpdateApp_1_0_2()
    {
        Debug.Log("------------------Application Updating to 1_0_2-------------------------");
        string DBString = DB.GetGlobalSettingString("sSoftwareVersion");

        // Stored "1_0_0" first runs the 1_0_1 step, which only prints a banner.
        if (DBString == "1_0_0")
            UpdateApp_1_0_1();

        // Columns must exist and the bundle must be attached under the alias srcDB before the IAP
        // copy inside this call runs. Energy changes follow once the schema is in place.
        CopyNewFieldsAndDataToDestDB_1_0_2();

        UpdateChargesIncrements_1_0_2();
        AddUpdateCharges_1_0_2();

        AccountController.Instance.AddCash(5000);
        EnergyController.Instance.FillEnergy();
        // Starting the coroutine by name defers creating the SMS table by one frame.
        StartCoroutine("DelayUpdate_1_0_2");
    }

    public void UpdateApp_1_0_3()
    {
        Debug.Log("------------------Application Updating to 1_0_3-------------------------");
        // The stored version is read before CloseDB, so the chain decision uses the value on
        // entry.
        string DBString = DB.GetGlobalSettingString("sSoftwareVersion");

        DB.Instance.CloseDB();

        // Stored 1_0_0 or 1_0_1 replays the 1_0_2 step first. The connection is closed again
        // afterwards, before the next attach of srcDB.
        if (DBString == "1_0_0" || DBString == "1_0_1")
        {
            UpdateApp_1_0_2();
            DB.Instance.CloseDB();
        }

        CopyNewFieldsAndDataToDestDB_1_0_3();
        DB.Instance.CloseDB();
        SQLiteDB persistentDB = null;

        // These tables are emptied and refilled wholesale from the bundle, so any player-side rows
        // in them are replaced.
        List<string> tablesToCopy = new List<string>()
        {
            "Events",
            "CharacterMessages",
            "GameTips",
            "Bonuses",
            "Difficulty"
        };
        // Opens a separate connection with the bundle attached as bundleDB, which
        // CopyTableFromBundle reads from. This method closes that connection.
        persistentDB = GetPersistentDB(true);
        foreach (string table in tablesToCopy) 
        {
            CopyTableFromBundle(persistentDB, table);
        }
        persistentDB.Close();

    }

    public void UpdateApp_1_0_4()
    {
        Debug.Log("------------------Application Updating to 1_0_4-------------------------");
        string DBString = DB.GetGlobalSettingString("sSoftwareVersion");
        DB.Instance.CloseDB();

        // Chains for stored 1_0_0 through 1_0_2. Career events are then repaired on the shared
        // connection whatever the stored version was.
        if (DBString == "1_0_0" || DBString == "1_0_1" || DBString == "1_0_2")
            UpdateApp_1_0_3();

        DB.RepairCareerEvents(DB.Instance.db);
    }

    public void UpdateApp_1_0_5()
    {
        Debug.Log("------------------Application Updating to 1_0_5-------------------------");
        string DBString = DB.GetGlobalSettingString("sSoftwareVersion");
        DB.Instance.CloseDB();

        // Adds no work of its own and only chains for stored 1_0_0 through 1_0_3.
        if (DBString == "1_0_0" || DBString == "1_0_1" || DBString == "1_0_2" || DBString == "1_0_3")
            UpdateApp_1_0_4();
    }
    /// <summary>
    /// Trace for stored "1_0_1": 1_0_6 calls 1_0_5, then 1_0_4, then 1_0_3, then 1_0_2 because
    /// "1_0_1" is in its list. 1_0_2 skips 1_0_1, which is only for "1_0_0". Stored "1_0_5" skips
    /// the chain and only writes the new version.
    /// </summary>
    public void UpdateApp_1_0_6()
    {
        Debug.Log("------------------Application Updating to 1_0_6-------------------------");
        string DBString = DB.GetGlobalSettingString("sSoftwareVersion");
        if (DBString == "1_0_0" || DBString == "1_0_1" || DBString == "1_0_2" || DBString == "1_0_3" || DBString == "1_0_4")
            UpdateApp_1_0_5();
        // The new version is written two frames later, after every chained step has run
        // synchronously.
        StartCoroutine("DelayUpdate_1_0_6");
    }
    /// <summary>
    /// Returns an open connection that the caller must close. When attachBundleDB is true, the
    /// bundle is reachable under the alias bundleDB.
    /// </summary>
    public SQLiteDB GetPersistentDB(bool attachBundleDB)
    {
        SQLiteDB persistentDB = new SQLiteDB();

        bool encrypted = false;
        string BundlePath = DB.BundleDBPath(encrypted);

        if (Application.isEditor)
        {
            // In the editor the connection opens the path from BundleDBPath(true) without applying
            // a key. On a device it opens the file under persistentDataPath and applies
            // DB.EncryptionKey.
            persistentDB.Open(DB.BundleDBPath(true));
            BundlePath = Application.streamingAssetsPath + "/GameTimeDBUpdateTest.sqlite";
        }
        else
        {
            persistentDB.Open(Application.persistentDataPath + "/" + DB.dbFileName);
            persistentDB.Key(DB.EncryptionKey);
        }

        if (attachBundleDB)
        {
            // Single quotes in the path are doubled so the path stays one SQL string literal. For
            // example, "a'b" becomes 'a''b'.
            string attachQuery = "ATTACH DATABASE '" + EscapeSqlText(BundlePath, "'") + "' AS bundleDB;";
            SQLiteQuery qr = new SQLiteQuery(persistentDB, attachQuery);
            qr.Step();
            qr.Release();
        }

        return persistentDB;
    }

    /// <summary>
    /// Returns an open connection to the bundle database that the caller must close. A key is
    /// applied only outside the editor.
    /// </summary>
    public static SQLiteDB GetBundleDB()
    {
        SQLiteDB bundleDB = new SQLiteDB();

        bool encrypted = false;
        string BundlePath = DB.BundleDBPath(encrypted);


        if (Application.isEditor)
        {
            BundlePath = Application.streamingAssetsPath + "/GameTimeDBUpdateTest.sqlite";
            bundleDB.Open(BundlePath);
        }
        else
        {
            bundleDB.Open(BundlePath);
            bundleDB.Key(DB.EncryptionKey);
        }

        return bundleDB;
    }


    /// <summary>
    /// Concatenates the table name into DROP TABLE with no IF EXISTS clause.
    /// </summary>
    public static void DropTable(SQLiteDB dbToMod, string tableToDrop)
    {
        string dropStringQuery = "DROP TABLE " + tableToDrop;
        Debug.Log(dropStringQuery);
        SQLiteQuery qr = new SQLiteQuery(dbToMod, dropStringQuery);
        qr.Step();
        qr.Release();
    }

    /// <summary>
    /// Waits two frames so this runs after the synchronous chain in UpdateApp_1_0_6, then stores
    /// "1_0_6".
    /// </summary>
    IEnumerator DelayUpdate_1_0_6()
    {

        yield return null;
        yield return null;
        DB.SetGlobalSettingString("sSoftwareVersion", "1_0_6");
    }

    /// <summary>
    /// Same pattern as DelayUpdate_1_0_6, storing "1_0_5".
    /// </summary>
    IEnumerator DelayUpdate_1_0_5()
    {

        yield return null;
        yield return null;
        DB.SetGlobalSettingString("sSoftwareVersion", "1_0_5");
    }

    /// <summary>
    /// Waits two frames with no further work.
    /// </summary>
    IEnumerator DelayUpdate_1_0_4()
    {
        yield return null;
        yield return null;
    }

    /// <summary>
    /// Waits two frames with no further work.
    /// </summary>
    IEnumerator DelayUpdate_1_0_3()
    {
        yield return null;
        yield return null;
    }

    /// <summary>
    /// Creates the SMS table one frame after UpdateApp_1_0_2. The creation only happens when the
    /// table is missing, so repeated runs are harmless.
    /// </summary>
    IEnumerator DelayUpdate_1_0_2()
    {
        yield return null;
        CreateSMSSentMessagesTable(DB.Instance.db);
    }
    #endregion

    #region Releases

    #region 1_0_2
    /// <summary>
    /// Sets the full-drain increment value to 5 through the shared helper.
    /// </summary>
    public void UpdateChargesIncrements_1_0_2()
    {
        int newIncrementsFullDrain = 5;
        UpdateChargesIncrement(newIncrementsFullDrain);
    }

    /// <summary>
    /// The UPDATE has no WHERE clause, so every Energy row gets the value. The controller field is
    /// set too, so memory and database agree without a reload.
    /// </summary>
    static public void UpdateChargesIncrement(int incrementFullDrainValue)
    {
        string qString = "UPDATE Energy SET nIncrementsFullDrain = " + incrementFullDrainValue.ToString();
        SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, qString);
        qr.Step();
        qr.Release();

        EnergyController.Instance.NIncrementsFullDrain = incrementFullDrainValue;
    }

    /// <summary>
    /// Adds two charges through the energy controller.
    /// </summary>
    public void AddUpdateCharges_1_0_2()
    {
        int numCharges = 2;
        EnergyController.Instance.AddNewCharges(numCharges);
    }

    /// <summary>
    /// These are the GlobalSettings columns whose bundle values are copied in the 1_0_2 step.
    /// RemoveNewFieldsFromGlobalSettings walks the same list.
    /// </summary>
    static public List<string> NewColumnsForGlobalSettings_1_0_2()
    {
        List<string> columnsToAdd = new List<string>()
        {   
            "nAdFrequency_Remote",
            "nAdFrequencyForIAPBuyers_Remote",
            "nAdDisplayCountdown",
            "nGameAdsFlexReward_Remote",
            "nSMSRewardMax_Remote",
            "nSMSRewardValue_Remote",
            "nAdFreeQualified",
            "nDisableAdsForQualified_Remote",
            "nShowAdsForWinners"
        };
        return columnsToAdd;
    }

    /// <summary>
    /// These are the GlobalSettings columns copied in the 1_0_3 step.
    /// </summary>
    static public List<string> NewColumnsForGlobalSettings_1_0_3()
    {
        List<string> columnsToAdd = new List<string>()
        {   
            "nVideoAdCountdown",
            "nVideoAdFrequency_Remote",
            "nVideoAdAllowSkipping_Remote",
            "nVideoAdForcedAdReward_Remote"
        };
        return columnsToAdd;
    }

    static public void TestAdColumn()
    {
        // Adds a fixed INTEGER column to GlobalSettings on the shared connection.
        string yipidy = "ALTER TABLE GlobalSettings ADD YipidyTable INTEGER";
        SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, yipidy);
        qr.Step();
        qr.Release();
    }

    /// <summary>
    /// The bundle is opened once as a separate connection for schema comparison and attached to the
    /// shared connection for the data copy. The two ALTER passes must finish before the copy.
    /// </summary>
    static public void CopyNewFieldsAndDataToDestDB_1_0_2()
    {
        SQLiteDB srcDB = new SQLiteDB();

        bool encrypted = false;
        string BundlePath = DB.BundleDBPath(encrypted);

        if (Application.isEditor)
        {
            BundlePath = Application.streamingAssetsPath + "/GameTimeDBUpdateTest.sqlite";
            srcDB.Open(BundlePath);
        }
        else // !Application.isEditor
        {
            srcDB.Open(BundlePath);
            srcDB.Key(DB.EncryptionKey);
        }

        // Check if columns exist, if not - create blank columns in copy target table(s)
        string table = "GlobalSettings";
        VerifyAndCreateMatchingColumnsInDestDB(table, srcDB, DB.Instance.db);

        VerifyAndCreateMatchingColumnsInDestDB("InAppPurchases", srcDB, DB.Instance.db);

        // copy data in columns over to destination DB
        List<string> columnsToCopy = NewColumnsForGlobalSettings_1_0_2();
        // This call leaves the bundle attached as srcDB on the shared connection.
        // UpdateNewIAPTableData depends on that attachment, so the order of these two calls
        // matters.
        CopyColumnDataFromSrceDBToDestDB(DB.Instance.db, BundlePath, "GlobalSettings", columnsToCopy);

        UpdateNewIAPTableData(DB.Instance.db, BundlePath);

        // Closes only the separate schema connection. The srcDB attachment on the shared
        // connection stays in place.
        srcDB.Close();
    }

    /// <summary>
    /// Same flow as the 1_0_2 copy, limited to GlobalSettings and the 1_0_3 column list.
    /// </summary>
    static public void CopyNewFieldsAndDataToDestDB_1_0_3()
    {
        SQLiteDB srcDB = new SQLiteDB();

        bool encrypted = false;
        string BundlePath = DB.BundleDBPath(encrypted);

        if (Application.isEditor)
        {
            BundlePath = Application.streamingAssetsPath + "/GameTimeDBUpdateTest.sqlite";
            srcDB.Open(BundlePath);
        }
        else // !Application.isEditor
        {
            srcDB.Open(BundlePath);
            srcDB.Key(DB.EncryptionKey);
        }

        // Check if columns exist, if not - create blank columns in copy target table(s)
        string table = "GlobalSettings";
        VerifyAndCreateMatchingColumnsInDestDB(table, srcDB, DB.Instance.db);

        // copy data in columns over to destination DB
        List<string> columnsToCopy = NewColumnsForGlobalSettings_1_0_3();
        CopyColumnDataFromSrceDBToDestDB(DB.Instance.db, BundlePath, "GlobalSettings", columnsToCopy);

        srcDB.Close();
    }


    /// <summary>
    /// Adds every column that exists in the source table but not in the destination, using the
    /// source's declared type. Columns only in the destination are kept, and existing column types
    /// are not compared. A table missing from the source adds nothing.
    /// </summary>
    static public void VerifyAndCreateMatchingColumnsInDestDB(string tableName, SQLiteDB srcDB, SQLiteDB destDB)
    {
        List<string> srcColumnName = new List<string>();
        List<string> srcColumnNameType = new List<string>();

        string query = "PRAGMA table_info(" + tableName + ")";
        SQLiteQuery qr = new SQLiteQuery(srcDB, query);
        while (qr.Step())
        {
            srcColumnName.Add(qr.GetString("name"));
            srcColumnNameType.Add(qr.GetString("type"));
        }
        qr.Release();

        // Show the col for the dest tables
        List<string> destColumnName = new List<string>();

        query = "PRAGMA table_info(" + tableName + ")";
        qr = new SQLiteQuery(destDB, query);
        while (qr.Step())
        {
            destColumnName.Add(qr.GetString("name"));
        }
        qr.Release();

        // Now compare the columns in each of these tables
        // if not already existing in the dest DB, we need to add matching columns
        bool columnExists;
        string columnAdd = string.Empty;
        for (int i = 0; i < srcColumnName.Count; i++)
        {
            columnExists = false;
            string colName = srcColumnName[i];
            foreach (string destCol in destColumnName)
            {
                if (colName == destCol)
                {
                    columnExists = true;
                    break;
                }
            }

            if (!columnExists)
            {
                // For example, a source column nVideoAdCountdown INTEGER missing from the
                // destination produces ALTER TABLE "GlobalSettings" ADD nVideoAdCountdown INTEGER.
                // In SQLite, existing rows get NULL in the new column.
                query = "ALTER TABLE \"" + tableName + "\" ADD " + srcColumnName[i] + " " + srcColumnNameType[i];
                qr = new SQLiteQuery(destDB, query);
                qr.Step();
                qr.Release();
            }
        }
    }

    /// <summary>
    /// Attaches the source file as srcDB on destDB and leaves it attached. SQLite rejects a second
    /// ATTACH using an alias that is still in use on the same connection.
    /// </summary>
    static public void CopyColumnDataFromSrceDBToDestDB(SQLiteDB destDB, string srcDBPath, string tableName, List<string> columnsToCopy)
    {
        string attachQuery = "ATTACH DATABASE '" + EscapeSqlText(srcDBPath, "'") + "' AS srcDB;";
        SQLiteQuery qr = new SQLiteQuery(destDB, attachQuery);
        qr.Step();
        qr.Release();

        // copy in each column
        foreach (string column in columnsToCopy)
        {
            // The scalar subquery takes the first source row, and an empty source gives NULL. The
            // UPDATE has no WHERE clause, so every destination row gets that one value. For a
            // single-row settings table, this copies the one value across.
            attachQuery = "UPDATE " + tableName + " SET " + column + " = (SELECT " + column + " FROM srcDB." + tableName + ")";
            qr = new SQLiteQuery(destDB, attachQuery);
            qr.Step();
            qr.Release();

        }
    }

    /// <summary>
    /// Scans the shared connection's column list and returns true on the first exact name match.
    /// The query is released on both the found and not-found paths.
    /// </summary>
    static public bool CheckIfColumnExists(string columnName, string tableName, bool createIfNotExists)
    {
        string query = "PRAGMA table_info(" + tableName + ")";
        SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, query);
        while (qr.Step())
        {
            if (qr.GetString("name") == columnName)
            {
                Debug.Log("THE COLUMN EXISTS");
                qr.Release();
                return true;               
            }
        }
        qr.Release();

        Debug.Log(" COLUMN DOES NOT EXISTS");
        return false;
    }





    static public void CreateSMSSentMessagesTable(SQLiteDB db)
    {

        // Checking existence first means the CREATE runs only once, however many times this is
        // called.
        if (!CheckIfTableExists(db, "SMSMessagesSent"))
        {
            string createQuery = "CREATE TABLE \"SMSMessagesSent\" (\"nID\" INTEGER PRIMARY KEY,\"sSMSNumber\" TEXT)";
            CreateTable(db, createQuery);          
        }
    }

    /// <summary>
    /// Runs any single statement once and releases it. CopyTableFromBundle2 passes it SQL read from
    /// sqlite_master.
    /// </summary>
    static public void CreateTable(SQLiteDB db, string creationQuery)
    {
        SQLiteQuery qr = new SQLiteQuery(db, creationQuery);
        qr.Step();
        qr.Release();
    }

    /// <summary>
    /// Doubles each occurrence of the given quote character, and null becomes an empty string. For
    /// example, "O'Neil" with a single quote gives "O''Neil".
    /// </summary>
    static private string EscapeSqlText(string value, string quote)
    {
        if (value == null)
            return string.Empty;
        return value.Replace(quote, quote + quote);
    }

    /// <summary>
    /// sqlite_master holds one row per schema object, so any row with this name and type 'table'
    /// means the table exists.
    /// </summary>
    static public bool CheckIfTableExists(SQLiteDB db, string table)
    {
        string query = "SELECT * FROM sqlite_master WHERE name ='" + EscapeSqlText(table, "'") + "' and type='table';";
        SQLiteQuery qr = new SQLiteQuery(db, query);
        bool returnValue = false;
        if (qr.Step())
        {
            returnValue = true; 
        }
        qr.Release();
        return returnValue;
    }


    /// <summary>
    /// Reads from srcDB, so the bundle must already be attached on destDB. INSERT OR REPLACE
    /// replaces rows whose unique key conflicts and inserts the rest. IDs 1 to 4 are not copied, so
    /// the player's rows for them keep their current values.
    /// </summary>
    static public void UpdateNewIAPTableData(SQLiteDB destDB, string srcDBPath)
    {
        Debug.Log("Inside of Update IAP Table Data");

        string query = "INSERT OR REPLACE INTO InAppPurchases (nInAppPurchaseID, " +
                                                                "sStoreID, " +
                                                                "sPrice, " +
                                                                "sCurrency, " +
                                                                "nPurchaseStatus, " +
                                                                "nRewardAmount " +
                                                                ") " +
        "SELECT nInAppPurchaseID, " +
            "sStoreID, " +
            "sPrice, " +
            "sCurrency, " +
            "nPurchaseStatus, " +
            "nRewardAmount " +
        "FROM srcDB.InAppPurchases " +
        "WHERE nInAppPurchaseID > 4";

        SQLiteQuery qr = new SQLiteQuery(destDB, query);
        qr.Step();
        qr.Release();
    }


    #endregion

    #region 1_0_1
    public void UpdateChargesIncrements_1_0_1()
    {
        // Same pattern as UpdateChargesIncrement, but with the value 6 written inline.
        int newIncrementsFullDrain = 6;
        string qString = "UPDATE Energy SET nIncrementsFullDrain = " + newIncrementsFullDrain.ToString();
        SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, qString);
        qr.Step();
        qr.Release();

        EnergyController.Instance.NIncrementsFullDrain = newIncrementsFullDrain;
    }

    public void AddUpdateCharges_1_0_1()
    {
        // Adds two charges through the energy controller.
        int numCharges = 2;
        EnergyController.Instance.AddNewCharges(numCharges);
    }


    /// <summary>
    /// Sets the recharge rate in the controller and in every Energy row, so the two stay in step.
    /// </summary>
    public void UpdateRechargeRate_1_0_1()
    {
        int newRechargeRate = 1;
        EnergyController.Instance.NRechargeRate = newRechargeRate;

        string qString = "UPDATE Energy SET nRechargeRate = " + newRechargeRate.ToString();
        SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, qString);

        qr.Step();
        qr.Release();
    }

    /// <summary>
    /// Rewriting the stored version makes the next CheckAppUpdate see a difference and replay the
    /// chain from that version.
    /// </summary>
    static public void ResetVersionTo_1_0_0()
    {
        DB.SetGlobalSettingString("sSoftwareVersion", "1_0_0");
    }

    static public void ResetVersionTo_1_0_1()
    {
        DB.SetGlobalSettingString("sSoftwareVersion", "1_0_1");
    }

    static public void ResetVersionTo_1_0_2()
    {
        DB.SetGlobalSettingString("sSoftwareVersion", "1_0_2");
    }

    static public void ResetVersionTo_1_0_3()
    {
        DB.SetGlobalSettingString("sSoftwareVersion", "1_0_3");
    }



    #endregion

    #region 1_0_3
    /// <summary>
    /// Copies rows one by one by building a literal INSERT for each source row. Columns come from
    /// the destination schema and values are read from the source row by column name. A null source
    /// or destination is only logged and execution continues.
    /// </summary>
    static public void ManualCopyTableFromBundle(SQLiteDB sourceDB, SQLiteDB destDB, string tableName)
    {

        if (sourceDB == null)
        {
            Debug.Log("Source DB is Null");
        }
        if (destDB == null)
        {
            Debug.Log("Dest DB is Null");
        }

        Debug.Log("Made it Here - 1 Table: " + tableName);

        // Destination columns drive the statement, so every one of them must also exist in the
        // source row.
        List<SQLiteFieldInfo> columnsInTable = GetListOfFieldsForTable(destDB, tableName);

        Debug.Log("Made it Here - 2");
        string query = "SELECT * FROM " + tableName;
        SQLiteQuery qr = new SQLiteQuery(sourceDB, query);
        SQLiteQuery qr2 = null;


        string insertQueryList = string.Empty;
        string valueQueryList = string.Empty;
        Debug.Log("Made it Here - 3");
        string valueFromField = string.Empty;

        while (qr.Step())
        {
            // Despite its name, this flag means a column has already been written. It adds a comma
            // before every column after the first.
            bool firstColumn = false;
            insertQueryList = "INSERT INTO " + tableName + " (";
            valueQueryList = "VALUES(";

            foreach (SQLiteFieldInfo fieldInfo in columnsInTable)
            {
                if (firstColumn)
                {
                    insertQueryList += ", ";
                    valueQueryList += ", ";
                }

                insertQueryList += fieldInfo.Name;
                Debug.Log("Field Type: " + fieldInfo.Type + " Field Value: " + fieldInfo.Name + " TableName: " + tableName);

                if (tableName == "SpecialModifiers" && (fieldInfo.Name == "sName"))
                {
                    valueQueryList += "\"" + "Need TO Fix" + "\"";
                }
                else if (fieldInfo.Type == "INTEGER")
                {
                    valueQueryList += qr.GetInteger(fieldInfo.Name);
                }
                else if (fieldInfo.Type == "REAL")
                {
                    valueQueryList += qr.GetDouble(fieldInfo.Name);
                }
                else if (fieldInfo.Type == "TEXT" || fieldInfo.Type == "String")
                {
                    valueFromField = qr.GetString(fieldInfo.Name);
                    Debug.LogWarning("NEED TO FIX THIS REPLACE");

                    // Text values are wrapped in double quotes, with inner double quotes doubled.
                    // For example, a value A"B becomes "A""B".
                    valueQueryList += "\"" + EscapeSqlText(valueFromField, "\"") + "\"";
                }
                
                else if (fieldInfo.Type == string.Empty)
                {
                    // When no type is declared, the first letter of the column name picks the
                    // reader. An "n" prefix is read as an integer and an "s" prefix as text.
                    string firstChar = fieldInfo.Name[0].ToString();

                    if (firstChar == "n") // This is an Integer
                    {
                        valueQueryList += qr.GetInteger(fieldInfo.Name);
                    }
                    else if (firstChar == "s") // This is an String
                    {
                        valueFromField = qr.GetString(fieldInfo.Name);
                        valueQueryList += "\"" + EscapeSqlText(valueFromField, "\"") + "\"";
                    }
                }

                firstColumn = true;
                
            }
            insertQueryList += ") ";
            valueQueryList += ")";
            // For example, a row with nID 3 and sName Bob produces INSERT INTO T (nID, sName)
            // VALUES(3, "Bob").
            string finalQuery = insertQueryList + valueQueryList;
            Debug.Log("QUERY = " + finalQuery);
            qr2 = new SQLiteQuery(destDB, finalQuery);

            qr2.Step();
            qr2.Release();
            
        }
        qr.Release();
    }

    static public List<SQLiteFieldInfo> GetListOfFieldsForTable(SQLiteDB sourceDB, string tableName)
    {
        List<SQLiteFieldInfo> fieldInfoList = new List<SQLiteFieldInfo>();

        string query = "PRAGMA table_info(" + tableName + ")";
        SQLiteQuery qr = new SQLiteQuery(sourceDB, query);
        while (qr.Step())
        {
            SQLiteFieldInfo fieldInfo = new SQLiteFieldInfo();
            fieldInfo.Cid = qr.GetInteger("cid");
            fieldInfo.Name = qr.GetString("name");
            fieldInfo.Type = qr.GetString("type");
            fieldInfo.Notnull = qr.GetInteger("notnull");
            fieldInfo.Pk = qr.GetInteger("pk");
            fieldInfoList.Add(fieldInfo);
        }
        qr.Release();
        return fieldInfoList;
    }


    /// <summary>
    /// Creates an Events2 table with a fixed schema. The statement has no IF NOT EXISTS clause.
    /// </summary>
    static public void RebuildDB(SQLiteDB dbToMod)
    {
        string createQueryList = "CREATE TABLE \"Events2\" (\"nEventID\" INTEGER DEFAULT 0," +
            "\"sName\" TEXT DEFAULT ''," +
            "\"nEventType\" INTEGER DEFAULT ''," +
            "\"nEventProcessor\" INTEGER DEFAULT ''," +
            "\"nRandom\" INTEGER DEFAULT ''," +
            "\"nLevel\" INTEGER DEFAULT 0," +
            "\"sFunction\" TEXT DEFAULT ''," +
            "\"nFunctionArg1\" INTEGER DEFAULT 0," +
            "\"sHeader\" TEXT DEFAULT ''," +
            "\"sBodyText\" TEXT DEFAULT ''," +
            "\"nTriggerType\" INTEGER DEFAULT 0," +
            "\"nTriggerCondition\" INTEGER DEFAULT 0," +
            "\"sLeftButton\" TEXT DEFAULT 0," +
            "\"sRightButton\" TEXT DEFAULT 0," +
            "\"nGlobalStatus\" INTEGER DEFAULT 0)";

        SQLiteQuery qr = new SQLiteQuery(dbToMod, createQueryList);
        qr.Step();
        qr.Release();
    }

    /// <summary>
    /// Empties the table, then refills it from bundleDB with SELECT *. This needs the alias from
    /// GetPersistentDB(true), and both tables must have the same columns in the same order.
    /// </summary>
    static public void CopyTableFromBundle(SQLiteDB persistentDB, string tableName)
    {
        string deleteString = "DELETE FROM " + tableName;
        SQLiteQuery qr = new SQLiteQuery(persistentDB, deleteString);
        qr.Step();
        qr.Release();

        string copyQueryString = "INSERT INTO " + tableName + " SELECT * FROM bundleDB." + tableName + ";";
        qr = new SQLiteQuery(persistentDB, copyQueryString);
        qr.Step();
        qr.Release();
    }

    /// <summary>
    /// Drops the table and recreates it from the bundle's stored CREATE statement, so the schemas
    /// match before SELECT * copies the rows. If the bundle has no such table, the SQL read is an
    /// empty string.
    /// </summary>
    static public void CopyTableFromBundle2(SQLiteDB persistentDB, string tableName)
    {
        string deleteString = "DROP TABLE IF EXISTS " + tableName;
        SQLiteQuery qr = new SQLiteQuery(persistentDB, deleteString);
        qr.Step();
        qr.Release();

        qr = new SQLiteQuery(persistentDB, "SELECT sql FROM bundleDB.sqlite_master WHERE type='table' AND name='" + EscapeSqlText(tableName, "'") + "';");
        string createString = qr.Step() ? qr.GetString("sql") : string.Empty;
        qr.Release();
        CreateTable(persistentDB, createString);

        string copyQueryString = "INSERT INTO " + tableName + " SELECT * FROM bundleDB." + tableName + ";";
        qr = new SQLiteQuery(persistentDB, copyQueryString);
        qr.Step();
        qr.Release();
    }


    /// <summary>
    /// Expects a connection that already has the bundle attached as bundleDB. Each table is
    /// dropped, recreated from the bundle schema and refilled, in list order.
    /// </summary>
    static public void CopyTablesFromBundle(SQLiteDB persistentDBWithBundleDBAttached, List<string> listOfTablesToCopy)
    {
        foreach (string table in listOfTablesToCopy)
        {
            DropTable(persistentDBWithBundleDBAttached, table);
            CopyTableFromBundle2(persistentDBWithBundleDBAttached, table);
        }
    }


    /// <summary>
    /// Runs the 1_0_2 copy followed by the 1_0_3 copy against the shared connection.
    /// </summary>
    public static void TestDBCopy()
    {
        CopyNewFieldsAndDataToDestDB_1_0_2();
        CopyNewFieldsAndDataToDestDB_1_0_3();
               
    }


    #endregion
    #endregion RELEASES









    #region Deployment Functions
    /// <summary>
    /// Waits one frame, then sets the defender drop multiplier to 3.25, 3.00, 2.75 and 2.5 for
    /// levels 3 to 6, one UPDATE per level.
    /// </summary>
    IEnumerator UpdateLevel3Difficulty()
    {
        print("Updating! DB DIFFICULUYT");

        yield return null;
        string query = "UPDATE Difficulty SET nDefenderDropMultiplier = 3.25 WHERE nLevel = 3";
        SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, query);


        qr.Step();
        qr.Release();

        query = "UPDATE Difficulty SET nDefenderDropMultiplier = 3.00 WHERE nLevel = 4";
        qr = new SQLiteQuery(DB.Instance.db, query);

        qr.Step();
        qr.Release();

        query = "UPDATE Difficulty SET nDefenderDropMultiplier = 2.75 WHERE nLevel = 5";
        qr = new SQLiteQuery(DB.Instance.db, query);

        qr.Step();
        qr.Release();

        query = "UPDATE Difficulty SET nDefenderDropMultiplier = 2.5 WHERE nLevel = 6";
        qr = new SQLiteQuery(DB.Instance.db, query);

        qr.Step();
        qr.Release();
    }

    /// <summary>
    /// Names of the database tables as a fixed list.
    /// </summary>
    static public List<string> AllDBTables()
    {
        List<string> AllTables = new List<string>()
        {
            "Accounts",
                "AndroidSecurity",
                "ATable",
                "BodyTypes",
                "Bonuses",
                "CareerEvents",
                "CareerGeneric",
                "Careers",
                "CharacterMessages",
                "Difficulty",
                "Energy",
                "EventProcessors",
                "Events",
                

                "EventTriggers",
                "EventTypes",
                "FreeAgents",
                "FunctionArgLookUp",
                "Games",
                "GameStats",
                "GameTips",
                "GlobalSettings",
                "HelmetIcons",
                "InAppPurchases",

                "InAppPurchases2",
                "LevelLookUp",
                "Milestones",
                "MilestonesScriptedCareer",
                "MilestoneTypes",
                "Names",
                "Notifications",
                "PlayerStatus",
                "Playbook",
                "PlayDefinitions",

                "PlayerBio",
                "Players",
                "PlayerStats",
                "PlayerStatus",
                "Queries",
                "Routes",
                "SMSMessagesSent",
                "SpecialModifiers",
                "Teams",
                "TourneyGeneration",

                "Tourneys",
                "UniformColors",
                "Uniforms",
                "Upgrades",
                "UpgradesClass",
                "UpgradesRewards",
                "UpgradeTypes"
                
        };

        return AllTables;
    }

    /// <summary>
    /// Wipes player state first, so the duplicate made by DuplicateAndEncryptDB from one bundle
    /// path to the other carries the wiped data.
    /// </summary>
    static public void PrepareForDeployment()
    {
        Deployment_1_0();      
        PrepareDeploymentFoundation();
        DB.DuplicateAndEncryptDB(DB.BundleDBPath(true), DB.BundleDBPath(false));
    }

    #region OldReleases
    /// <summary>
    /// Runs NukeAll, then resets play status, milestones, version prefs, the career ID and guide
    /// actions.
    /// </summary>
    static public void Deployment_1_0()
    {        
        NukeAll();
        UIMenuController_Plays2.PrepareInitialPlayStatus();
        MilestonesController.ResetMilestons();
        PlayerPrefs.SetInt(FirstRunController.initialVersionString,0);
        PlayerPrefs.SetInt(FirstRunController.currentVersionString,0);
        Career.Instance.CareerID = 0;
        GT_Guide2.ResetGuideActions();
    }
    #endregion

    static public void PrepareDeploymentFoundation()
    {
    }

    static public void RemoveNewFieldsFromGlobalSettings()
    {
        List<string> columnsToRemove = NewColumnsForGlobalSettings_1_0_2();
        string query = string.Empty;
        foreach (string column in columnsToRemove)
        {

            if (CheckIfColumnExists(column, "GlobalSettings", false))
            {
                query = string.Empty;
                SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, query);
                qr.Step();
                qr.Reset();
            }
        }   
    }

    /// <summary>
    /// Clears counters, player, team, game, career and tourney data, energy and prefs.
    /// NukePlayerPrefs runs last and ends in PlayerPrefs.DeleteAll, so the
    /// DBMaintenanceWhenLaunched value set earlier here is removed as well.
    /// </summary>
    static public void NukeAll()
    {
        DB.SetGlobalSettingInt("nActiveCareer", 0);
        DB.SetGlobalSettingInt("nAppRuns", 0);

        PlayerFileManagement.NukePlayers();
        PlayerFileManagement.NukePlayerStats();
        PlayerFileManagement.NukeTeams();
        PlayerFileManagement.NukeGames();
        PlayerFileManagement.NukeCareers();
        TourneyFileManager.NukeTourneys();
        PlayerFileManagement.NukeCareerEvents();
        PlayerFileManagement.NukeRandomFreeAgents();
        MilestonesController.ResetMilestons();
        UIMenuController_Plays2.PrepareInitialPlayStatus();
        PlayerFileManagement.ResetUniforms();
        PlayerPrefs.SetInt("DBMaintenanceWhenLaunched", 0);
        GT_Guide2.ResetGuideActions();
        NukeEnergy();
        NukePlayerPrefs();
    }

    static public void NukeEnergy()
    {
        // Deletes every Energy row. SQLite table names are case-insensitive, so ENERGY matches
        // Energy.
        string query = "DELETE FROM ENERGY";
        SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, query);
        qr.Step();
        qr.Release();
    }

    static public void NukePlayerPrefs()
    {
        // The two encrypted keys are deleted first. The SetInt calls that follow are then cleared
        // by DeleteAll along with every other PlayerPrefs key.
        RCPrefs.DeleteEncryptedKey("TutorialCompleted");
        RCPrefs.DeleteEncryptedKey("TutorialGamePlayed");
        PlayerPrefs.SetInt(FirstRunController.currentVersionString, 0);
        PlayerPrefs.SetInt(FirstRunController.currentVersionString, 0);
        PlayerPrefs.SetInt("ShowMoreGamesButton", 0);
        PlayerPrefs.DeleteAll();
    }
    #endregion

}
