/*
 * Instance finds or creates the component, and the db property opens one connection on first use
 * and reuses it until CloseDB. The connection goes to either the bundled plain database or the
 * player's persistent copy. BundleDBPath rebuilds any bundled file that is older than its source
 * before returning a path. Every static query helper goes through Instance.db and steps and
 * releases its own query.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;

// The game's SQLite access. The persistent database lives under persistentDataPath, copied from the bundled
// one when absent; the bundled one is built from StreamingAssets/GameDB.sql (plain) and its encrypted copy.
public class DB : MonoBehaviour
{
    public static DB _instance;
    public static string dbFileName = "GameDB.sqlite";
    public static string EncryptionKey = "gt2-7f3a91c4e5";

    public bool UseStreamingDB;

    private SQLiteDB _db;

    public static DB Instance
    {
        get
        {
            // Unity's bool test treats a destroyed component as missing.
            if (!_instance)
                _instance = GameDataComponent<DB>();
            return _instance;
        }
    }

    // The scene's component of type T, else a new one on "__GameData".
    public static T GameDataComponent<T>() where T : Component
    {
        // An existing DB anywhere in the scene is reused. Otherwise one is added to "__GameData",
        // which is created if absent.
        T found = FindObjectOfType<T>();
        if (found != null)
            return found;
        GameObject gd = GameObject.Find("__GameData");
        if (gd == null)
        {
            gd = new GameObject();
            gd.name = "__GameData";
        }
        return gd.AddComponent<T>();
    }

    public SQLiteDB db
    {
        get
        {
            // UseStreamingDB picks the plain bundled file. The connection is kept until CloseDB
            // clears it, and the next access then reopens it.
            if (_db == null)
                _db = OpenDB(UseStreamingDB ? BundleDBPath(true) : PersistentDBPath());
            return _db;
        }
    }

    void Awake()
    {
        // The first DB to wake stays the instance; later ones do not replace it.
        if (!_instance)
            _instance = this;
    }

    void Start()
    {
        ApplicationUpdate.CheckAppUpdate();
    }

    void OnDestroy()
    {
        CloseDB();
    }

    public void CloseDB()
    {
        if (_db != null)
            _db.Close();
        _db = null;
    }

    static string PersistentDBPath()
    {
        string path = Application.persistentDataPath + "/" + dbFileName;
        // The bundled copy is used only when no persistent file exists, so an existing player
        // database is never overwritten here.
        if (!File.Exists(path))
            File.Copy(BundleDBPath(false), path);
        return path;
    }

    // true: the plain database built from the SQL script; false: its encrypted copy, the one the game ships.
    public static string BundleDBPath(bool plain)
    {
        string script = Application.streamingAssetsPath + "/GameDB.sql";
        string plainPath = Application.streamingAssetsPath + "/GameDB.sqlite";
        string encryptedPath = Application.streamingAssetsPath + "/GameDB_encrypted.sqlite";
        // Files rebuild in a chain: a script newer than the plain file rebuilds it, and that in
        // turn makes the encrypted copy older and regenerates it on the next encrypted request.
        if (OlderThan(plainPath, script))
            BuildFromScript(script, plainPath);
        if (plain)
            return plainPath;
        if (OlderThan(encryptedPath, plainPath))
            DuplicateAndEncryptDB(plainPath, encryptedPath);
        return encryptedPath;
    }

    static bool OlderThan(string path, string source)
    {
        // A missing source gives false, so an existing file is used as it is.
        return File.Exists(source) && (!File.Exists(path) || File.GetLastWriteTimeUtc(path) < File.GetLastWriteTimeUtc(source));
    }

    static SQLiteDB OpenDB(string path)
    {
        SQLiteDB opened = new SQLiteDB();
        opened.Open(path);
        // Only the plain bundled file opens without the key. This comparison calls
        // BundleDBPath(true) again, which can rebuild the plain file first.
        if (path != BundleDBPath(true))
            opened.Key(EncryptionKey);
        return opened;
    }

    // Built beside the target and moved over it, so a half-built file is never opened.
    static void BuildFromScript(string script, string path)
    {
        // The GUID makes the temporary name unique beside the target.
        string temp = path + "." + System.Guid.NewGuid().ToString("N") + ".tmp";
        SQLiteDB built = new SQLiteDB();
        built.Open(temp);
        // With synchronous off, SQLite does not wait for the disk after each write, which speeds
        // the bulk build of a throwaway file.
        Execute(built, "PRAGMA synchronous = OFF");
        StringBuilder statement = new StringBuilder();
        string sql = File.ReadAllText(script);
        // quote holds the open quote character, or '\0' outside quotes, so ';' and "--" inside
        // string literals stay part of the statement.
        char quote = '\0';
        for (int i = 0; i < sql.Length; i++)
        {
            char c = sql[i];
            if (quote == '\0' && c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
            {
                // The scan stops on the newline, and the loop's increment then skips the newline
                // too.
                while (i < sql.Length && sql[i] != '\n')
                    i++;
                continue;
            }
            if (quote == '\0' && c == ';')
            {
                Execute(built, statement.ToString());
                statement.Length = 0;
                continue;
            }
            if (quote == '\0' && (c == '\'' || c == '"'))
                quote = c;
            else if (c == quote)
                quote = '\0';
            statement.Append(c);
        }
        // This runs any text left after the last ';'. Execute ignores it when it is blank.
        Execute(built, statement.ToString());
        built.Close();
        // Passing true overwrites the existing target.
        File.Move(temp, path, true);
    }

    static void Execute(SQLiteDB database, string statement)
    {
        // Blank statements, such as the text after a final ';', are skipped.
        if (statement.Trim().Length == 0)
            return;
        SQLiteQuery qr = new SQLiteQuery(database, statement);
        // Only one Step is taken, so this suits statements whose rows are not needed.
        qr.Step();
        qr.Release();
    }

    public static void DuplicateAndEncryptDB(string sourcePath, string destPath)
    {
        string temp = destPath + "." + System.Guid.NewGuid().ToString("N") + ".tmp";
        File.Copy(sourcePath, temp, true);
        SQLiteDB copy = new SQLiteDB();
        copy.Open(temp);
        // The key is applied to the temporary copy, and the destination is replaced only after
        // that copy is closed.
        copy.Key(EncryptionKey);
        copy.Close();
        File.Move(temp, destPath, true);
    }

    public static string GetSoftwareVersionFromDB(string path)
    {
        // OpenDB applies the key unless the path is the plain bundled file.
        SQLiteDB other = OpenDB(path);
        SQLiteQuery qr = new SQLiteQuery(other, "SELECT sSoftwareVersion FROM GlobalSettings");
        // A table with no row gives an empty string.
        string version = qr.Step() ? qr.GetString("sSoftwareVersion") : string.Empty;
        qr.Release();
        other.Close();
        return version;
    }

    public static void UpdateQuery(string query)
    {
        Execute(Instance.db, query);
    }

    public static int GetGlobalSettingInt(string field)
    {
        List<int> values = GetIntegerListWithStringQuery("SELECT " + field + " FROM GlobalSettings", field);
        // No row reads as 0.
        return values.Count > 0 ? values[0] : 0;
    }

    public static void SetGlobalSettingInt(string field, int value)
    {
        UpdateQuery("UPDATE GlobalSettings SET " + field + " = " + value);
    }

    public static string GetGlobalSettingString(string field)
    {
        SQLiteQuery qr = new SQLiteQuery(Instance.db, "SELECT " + field + " FROM GlobalSettings");
        string value = qr.Step() ? qr.GetString(field) : null;
        qr.Release();
        // A missing row or a null value reads as an empty string.
        return value ?? string.Empty;
    }

    public static void SetGlobalSettingString(string field, string value)
    {
        // Single quotes are doubled, so O'Neil is written as 'O''Neil'.
        UpdateQuery("UPDATE GlobalSettings SET " + field + " = '" + (value ?? string.Empty).Replace("'", "''") + "'");
    }

    // A query stored by name in the Queries table.
    public static List<int> GetIntegerListWithQuery(string queryName, string column)
    {
        // The SQL text comes from PlayerFileManagement.GetQuery under the given name.
        return GetIntegerListWithStringQuery(PlayerFileManagement.GetQuery(queryName), column);
    }

    public static List<int> GetIntegerListWithStringQuery(string query, string column)
    {
        List<int> values = new List<int>();
        SQLiteQuery qr = new SQLiteQuery(Instance.db, query);
        while (qr.Step())
            values.Add(qr.GetInteger(column));
        qr.Release();
        return values;
    }

    // After the Events table changed: drop career events whose event is gone, give every career the scripted events it lacks.
    public static void RepairCareerEvents(SQLiteDB database)
    {
        // Orphaned rows are deleted before the insert. The insert's join with Careers gives each
        // career one row per Scripted event, with status 1, and NOT EXISTS skips pairs already
        // present, so running it again adds nothing.
        Execute(database, "DELETE FROM CareerEvents WHERE nEventID NOT IN (SELECT nEventID FROM Events)");
        Execute(database, "INSERT INTO CareerEvents (nEventStatus, nEventID, sEventName, nCareerID) " +
            "SELECT 1, Events.nEventID, Events.sName, Careers.nCareerID FROM Events JOIN EventTypes ON (Events.nEventType = EventTypes.nEventType), Careers " +
            "WHERE EventTypes.sName = 'Scripted' AND NOT EXISTS (SELECT 1 FROM CareerEvents WHERE CareerEvents.nEventID = Events.nEventID AND CareerEvents.nCareerID = Careers.nCareerID)");
    }

    // Games left behind: tournament games whose tournament is gone, games that never got both teams.
    public static void CleanUpGames()
    {
        // IFNULL turns a null team into 0, so games with a null team are removed too. Rows with
        // nTourneyID of 0 or less are not treated as tournament games.
        UpdateQuery("DELETE FROM Games WHERE (nTourneyID > 0 AND nTourneyID NOT IN (SELECT nTourneyID FROM Tourneys)) OR IFNULL(nTeam1, 0) <= 0 OR IFNULL(nTeam2, 0) <= 0");
    }

    public static void EmailDatabase()
    {
        // The Android email composer opens with the persistent database file attached and the
        // career level in the body.
        Prime31.EtceteraAndroid.showEmailComposer(string.Empty, "GT2 Support", "Career level " + Career.Instance.CareerLevel + ". My game database is attached.", false, Application.persistentDataPath + "/" + dbFileName);
    }
}
