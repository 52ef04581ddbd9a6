// A column of a table as PRAGMA table_info lists it.
public class SQLiteFieldInfo
{
    public int Cid;
    public string Name;
    public string Type;
    public int Notnull;
    public int Pk;
}
