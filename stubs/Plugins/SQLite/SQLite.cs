// Stand-in for the SQLiteKit plug-in (SQLiteDB, SQLiteQuery): hands on to Microsoft.Data.Sqlite over SQLite3 Multiple Ciphers;
// real statements on a real file, and Key encrypts it.
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using UnityEngine;

public class SQLiteDB
{
    internal SqliteConnection conn;
    internal string key;

    public void Open(string path)
    {
        conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
        conn.Open();
        // The plug-in's SQLite took "double-quoted" text as a string literal where no column has that name.
        SQLitePCL.raw.sqlite3_db_config(conn.Handle, SQLitePCL.raw.SQLITE_DBCONFIG_DQS_DML, 1, out int _);
    }

    // An encrypted (or new) file is opened with the key; a plain one is encrypted with it in place.
    public void Key(string key)
    {
        bool plain = IsPlainFile(conn.DataSource);
        try { Exec((plain ? "PRAGMA rekey = " : "PRAGMA key = ") + Quote(key)); this.key = key; }
        catch (SqliteException e) { Debug.LogWarning("SQLiteDB.Key: " + conn.DataSource + " stays plain: " + e.Message); }
    }

    public long LastInsertRowId()
    {
        using (var cmd = conn.CreateCommand()) { cmd.CommandText = "SELECT last_insert_rowid()"; return (long)cmd.ExecuteScalar(); }
    }

    public void Close()
    {
        if (conn != null) conn.Dispose();
        conn = null;
    }

    void Exec(string sql)
    {
        using (var cmd = conn.CreateCommand()) { cmd.CommandText = sql; cmd.ExecuteNonQuery(); }
    }

    internal static string Quote(string s) { return "'" + s.Replace("'", "''") + "'"; }

    internal static bool IsPlainFile(string path)
    {
        if (!File.Exists(path) || new FileInfo(path).Length < 16) return false;
        var head = new byte[16];
        using (var f = File.OpenRead(path)) f.ReadExactly(head, 0, 16);
        return Encoding.ASCII.GetString(head) == "SQLite format 3\0";
    }

    static readonly Regex Attach = new Regex(@"^\s*ATTACH\s+(?:DATABASE\s+)?'((?:[^']|'')*)'\s+AS\s+\w+\s*;?\s*$", RegexOptions.IgnoreCase);

    // As in SQLCipher, a database attached without KEY from a keyed one is opened with the same key (plain files stay plain).
    internal string Prepare(string sql)
    {
        Match m = key == null ? Match.Empty : Attach.Match(sql);
        if (m.Success)
            sql = sql.TrimEnd().TrimEnd(';') + " KEY " + Quote(IsPlainFile(m.Groups[1].Value.Replace("''", "'")) ? "" : key);
        // SQLite's positional `?` become named parameters @p1, @p2... (outside quoted text).
        var sb = new StringBuilder();
        char quote = '\0';
        int n = 0;
        foreach (char c in sql)
        {
            if (quote != '\0') { if (c == quote) quote = '\0'; }
            else if (c == '\'' || c == '"') quote = c;
            else if (c == '?') { sb.Append("@p").Append(++n); continue; }
            sb.Append(c);
        }
        return sb.ToString();
    }
}

public class SQLiteQuery
{
    readonly SqliteCommand cmd;
    SqliteDataReader reader;

    public SQLiteQuery(SQLiteDB db, string sql)
    {
        cmd = db.conn.CreateCommand();
        cmd.CommandText = db.Prepare(sql);
    }

    // The statement runs on the first Step; each Step moves to the next row, false when there is none.
    // With no row, the column reads give NULL (0 / null), as SQLite's do.
    public bool Step()
    {
        if (reader == null) reader = cmd.ExecuteReader();
        return row = reader.Read();
    }

    bool row;

    public void Bind(int value) { cmd.Parameters.AddWithValue("@p" + (cmd.Parameters.Count + 1), value); }

    public void Reset()
    {
        if (reader != null) reader.Dispose();
        reader = null;
        row = false;
        cmd.Parameters.Clear();
    }

    public void Release()
    {
        Reset();
        cmd.Dispose();
    }

    int Col(string name) { return reader.GetOrdinal(name); }

    public bool IsNULL(string col) { return !row || reader.IsDBNull(Col(col)); }
    public int GetInteger(string col) { return IsNULL(col) ? 0 : (int)reader.GetInt64(Col(col)); }
    public double GetDouble(string col) { return IsNULL(col) ? 0.0 : reader.GetDouble(Col(col)); }
    public string GetString(string col) { return IsNULL(col) ? null : reader.GetString(Col(col)); }
}
