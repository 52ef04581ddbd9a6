/*
 * A ScriptableObject asset holding the uniform library, loaded from Resources with static helpers
 * for lookup. Every helper calls LoadUniformsSO and reads uniformsList from the result.
 * CopyUniformsFromSQLiteDB fills that list from the database, and the ID queries filter it by the
 * light flag and excludeForOpponent.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

using System;

public class GT2_Uniforms : ScriptableObject
{
    public List<GT_Uniform> uniformsList;
    //Provide your ScriptableObject filePath in Resources folder


    public static string filePath = "Uniforms/GT2_Uniforms";


    void Start()
    {

    }

    void Update()
    {

    }


    public static GT2_Uniforms LoadUniformsSO()
    {
        GT2_Uniforms uniforms = Resources.Load<GT2_Uniforms>(filePath);
        return uniforms;
    }

    /// <summary>
    /// Replaces the loaded asset's in-memory list with every uniform read from the database.
    /// </summary>
    public static void CopyUniformsFromSQLiteDB()
    {
        GT2_Uniforms uniforms = GT2_Uniforms.LoadUniformsSO();
        List<GT_Uniform> uLibrary = GT_Uniform.LoadAllUniformsFromDB();

        Debug.Log("UnisCount: " + uLibrary.Count);
        uniforms.uniformsList = uLibrary;
    }

    /// <summary>
    /// uniID is used as a list index, not matched against UniformID; an index at or past the end
    /// gives null.
    /// </summary>
    public static GT_Uniform LoadUniform(int uniID)
    {
        GT2_Uniforms uniforms = GT2_Uniforms.LoadUniformsSO();
        if (uniID < uniforms.uniformsList.Count)
            return uniforms.uniformsList[uniID];

        return null;
    }

    /// <summary>
    /// IsLight above 0 counts as light. Entries with excludeForOpponent set are left out, and the
    /// result holds UniformID values.
    /// </summary>
    public static System.Collections.Generic.List<int> LightOrDarkUniformIDs(bool isLight, bool useExcludeFlag = true)
    {
        List<GT_Uniform> uniList = GT2_Uniforms.LoadUniformsSO().uniformsList;
        List<int> uniViableIDs = new List<int>();

        bool uniformLightOrDark = false;
        foreach (GT_Uniform uni in uniList)
        {
            uniformLightOrDark = uni.IsLight > 0 ? true : false;
            if (uniformLightOrDark == isLight)
            {
                if (!uni.excludeForOpponent)
                {
                    uniViableIDs.Add(uni.UniformID);
                }
            }
        }

        return uniViableIDs;
    }

    public static System.Collections.Generic.List<int> AllUniformIDs(bool useExcludeFlag = false)
    {
        List<GT_Uniform> uniList = GT2_Uniforms.LoadUniformsSO().uniformsList;
        List<int> uniViableIDs = new List<int>();

        foreach (GT_Uniform uni in uniList)
        {
            if (!uni.excludeForOpponent)
            {
                uniViableIDs.Add(uni.UniformID);
            }
        }

        return uniViableIDs;
    }

    /// <summary>
    /// Copies each listed field from src into dest and returns dest, so the call can be chained.
    /// </summary>
    public static GT_Uniform CopyUniform(GT_Uniform src, GT_Uniform dest)
    {
        dest.UniformID = src.UniformID;
        dest.ColorID = src.ColorID;
        dest.UniformName = src.UniformName;

        dest.Status = src.Status;
        dest.HelmetID = src.HelmetID;
        dest.IsLight = src.IsLight;
        dest.PackID = src.PackID;

        dest.NumberColor = src.NumberColor;
        dest.NameColor = src.NameColor;

        dest.BaseUpperC = src.BaseUpperC;
        dest.BaseLowerC = src.BaseLowerC;
        dest.TrimUpperC = src.TrimUpperC;
        dest.TrimLowerC = src.TrimLowerC;

        dest.HelmetBaseC = src.HelmetBaseC;
        dest.HelmetTrimC = src.HelmetTrimC;

        dest.ChestC = src.ChestC;

        dest.LinkBaseColors = src.LinkBaseColors;
        dest.LinkTrimColors = src.LinkTrimColors;

        dest.ChestInput = src.ChestInput;
        dest.HelmetBaseInput = src.HelmetBaseInput;
        dest.HelmetTrimInput = src.HelmetTrimInput;

        return dest;
    }


}
