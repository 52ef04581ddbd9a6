/*
 * Defines a serializable uniform record and loads uniforms from the SQLite "Uniforms" table, one
 * object per row. LoadAllUniformsFromDB gets a connection from GetDB, steps through the query, and
 * hands each row to UniformFromQueryResult. UniformFromQueryResult copies integer columns directly
 * and parses each colour column with StringToColor. ColorToString writes colours in the same
 * comma-separated form that StringToColor reads back.
 */
using UnityEngine;

using System;
using System.Text;
using System.Globalization;
using System.Collections.Generic;

[System.Serializable]
public class GT_Uniform {

	public int UniformID;
	/// <summary>
	/// Both link flags start at 1, but rows loaded through UniformFromQueryResult overwrite them
	/// with their column values.
	/// </summary>
	public int LinkBaseColors = 1;
	public int LinkTrimColors = 1;
	public int ColorID;
	public string UniformName;
	public int Status;
	public int HelmetID;
	public int IsLight;
	public int PackID;
	public Color NumberColor;
	public Color NameColor;
	public Color BaseUpperC;
	public Color BaseLowerC;
	public Color TrimUpperC;
	public Color TrimLowerC;
	public Color HelmetBaseC;
	public Color HelmetTrimC;
	public Color ChestC;
	public int ChestInput;
	public int HelmetBaseInput;
	public int HelmetTrimInput;

	public bool excludeForOpponent;





	public static GT_Uniform LoadUniform(int uniID)
	{

		// Delegates entirely to GT2_Uniforms and returns its result unchanged.
		GT_Uniform u =  GT2_Uniforms.LoadUniform( uniID  );


		return u;

	}






	/// <summary>
	/// In the editor outside play mode, this opens a separate connection on BundleDBPath(true). In
	/// play mode and in builds, it returns the shared DB.Instance.db.
	/// </summary>
	private static SQLiteDB GetDB() {
		SQLiteDB db = new SQLiteDB();

		if (Application.isEditor)
		{
			if (Application.isPlaying)
			{
				// runtime
				db = DB.Instance.db;
			}
			else
			{
				db.Open(DB.BundleDBPath(true));
			}
		}
		else
		{
			db = DB.Instance.db;
		}

		return db;
	}




	/// <summary>
	/// Writes r,g,b,a with the invariant culture so the decimal point is always '.', e.g. (1, 0.5,
	/// 0, 1) becomes "1,0.5,0,1".
	/// </summary>
	public static string ColorToString(Color inputColor)
	{
		string currCol = inputColor.r.ToString(CultureInfo.InvariantCulture) +"," ;
		currCol += inputColor.g.ToString(CultureInfo.InvariantCulture)+"," ;
		currCol += inputColor.b.ToString(CultureInfo.InvariantCulture)+"," ;
		currCol += inputColor.a.ToString(CultureInfo.InvariantCulture);

		return currCol;
	}
	/// <summary>
	/// Needs at least four comma-separated numbers in invariant format. Fewer parts throw
	/// IndexOutOfRangeException, a non-numeric part throws FormatException, and parts beyond the
	/// fourth are ignored.
	/// </summary>
	public static Color StringToColor(string colorString)
	{
		char[] charSeparators = new char[] {','};
		string[] result;

		result = colorString.Split (charSeparators);

		Color newColor = new Color(){r=float.Parse(result[0], CultureInfo.InvariantCulture),g=float.Parse(result[1], CultureInfo.InvariantCulture), b=float.Parse(result[2], CultureInfo.InvariantCulture), a=float.Parse(result[3], CultureInfo.InvariantCulture)};

		return newColor;
	}




	/// <summary>
	/// Adds a comma, a space and the number, e.g. "1" with 5 gives "1, 5".
	/// </summary>
	public static string appendIntVal(string appendString, int fVal)
	{
		appendString  +=  ", " + fVal.ToString();
		return appendString;
	}
	public static List<GT_Uniform> LoadAllUniformsFromDB()
	{

		string sqlQuery = "SELECT * FROM Uniforms";
		SQLiteDB db = GetDB();

		SQLiteQuery qr = new SQLiteQuery(db, sqlQuery);
		List<GT_Uniform> retValList = new List<GT_Uniform>();

		// Each Step advances one row, so the list keeps the order in which the query returns rows.
		while (qr.Step())
		{

			retValList.Add(UniformFromQueryResult(qr));

		}


		return retValList;


	}




	/// <summary>
	/// Reads the current row only, so it must be called after Step has returned true. A colour
	/// column in the wrong format makes the whole row throw.
	/// </summary>
	public static GT_Uniform UniformFromQueryResult(SQLiteQuery qr)
	{


		return new GT_Uniform()
		{
			// parse row
			UniformID = qr.GetInteger("nUniformID")
			,ColorID = qr.GetInteger("nColorID")
			,UniformName = qr.GetString("sUniformName")
			,Status = qr.GetInteger("nStatus")
			,HelmetID = qr.GetInteger("nHelmetID")
			,IsLight = qr.GetInteger("nIsLight")
			,PackID = qr.GetInteger("nPackID")
			,NumberColor = StringToColor(qr.GetString("sNumberColor"))
			,NameColor = StringToColor(qr.GetString("sNameColor"))
			,BaseUpperC = StringToColor(qr.GetString("sBaseUpperColor"))
			,BaseLowerC = StringToColor(qr.GetString("sBaseLowerColor"))
			,TrimUpperC = StringToColor(qr.GetString("sTrimUpperColor"))
			,TrimLowerC = StringToColor(qr.GetString("sTrimLowerColor"))
			,HelmetBaseC = StringToColor(qr.GetString("sHelmetBaseColor"))
			,HelmetTrimC = StringToColor(qr.GetString("sHelmetTrimColor"))
			,ChestC = StringToColor(qr.GetString("sChestColor"))
			,LinkBaseColors = qr.GetInteger("nLinkBaseColors")
			,LinkTrimColors = qr.GetInteger("nLinkTrimColors")
			,ChestInput = qr.GetInteger("nChestInput")
			,HelmetBaseInput = qr.GetInteger("nHelmetBaseInput")
			,HelmetTrimInput = qr.GetInteger("nHelmetTrimInput")

		};

	}



	public GT_Uniform()
	{




	}



}
