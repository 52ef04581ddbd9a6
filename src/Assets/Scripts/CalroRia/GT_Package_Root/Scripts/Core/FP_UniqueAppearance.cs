/* Football Player Unique Appearance
 * 
 * Script that updates a football runner player's
 * unique appearance. Colors, Jersey #, etc.
 * 
 *  Attach to Body mesh that uses PlayerSkin Materials using Unique_X Shaders.
 */

using UnityEngine;
using System.Collections;

/// <summary>
/// Sets per-player shader properties on this renderer's material: the jersey number cell, number
/// color, skin value and uniform texture. It also toggles visor objects, taking values from the
/// FP_PlayerAttributes found in parents, and it runs in edit mode as well.
/// </summary>
[RequireComponent(typeof(Renderer))]
[ExecuteInEditMode]
public class FP_UniqueAppearance : MonoBehaviour
{
    /// <summary>
    /// Start sets this when the scene name contains "Tutorial"; while it is set, most update
    /// methods return without doing anything.
    /// </summary>
    public bool IgnoreForNow = false;
    Material _jerseyNumbersMaterial;

    [SerializeField]
    int _number;
    public int Number
    {
        get { return _number; }
        // The 0–99 clamp matches the 10×10 number grid that UpdateNumber addresses.
        // UpdateNumber(int) writes the field directly.
        set { _number = Mathf.Clamp(value, 0, 99); }
    }

    void Awake()
    {
    }

    IEnumerator Start()
    {
        // Waits one frame before looking up the attributes; a visor type of 0 hides the visor.
        yield return null;

        IgnoreForNow = Application.loadedLevelName.Contains("Tutorial") ? true : false;
        if (IgnoreForNow) yield break;

        _jerseyNumbersMaterial = GetComponent<Renderer>().sharedMaterial;
        FP_PlayerAttributes pa = NGUITools.FindInParents<FP_PlayerAttributes>(gameObject);
        if (pa != null)
        {
            UpdateNumber(pa.PlayerNumber);
            UpdateSkinTone(pa.SkinTone);
            if (pa._attributes._visorType == 0)
            {
                VisorVisibility(false);
            }
            else
            {
                VisorVisibility(true);
            }
        }
    }

    public void VisorVisibility(bool visible)
    {
        // Searches all descendants of the attributes object, inactive ones included, and toggles
        // each one named exactly "Visor".
        Transform[] allTransforms = NGUITools.FindInParents<FP_PlayerAttributes>(gameObject).transform.GetComponentsInChildren<Transform>(true);
        string visorGOName = "Visor";
        foreach (Transform t in allTransforms)
        {
            if (t.name == visorGOName)
            {
                t.gameObject.SetActive(visible);
            }
        }
    }

    public void UpdateAppearance()
    {
        if (IgnoreForNow) return;
        FP_PlayerAttributes pa = NGUITools.FindInParents<FP_PlayerAttributes>(gameObject);
        if (pa == null)
            return;

        VisorVisibility(pa.VisorType == 1 ? true : false);
        UpdateNumber(pa.PlayerNumber);
        UpdateSkinTone(pa.SkinTone);
    }

    /// <summary>
    /// Looks up the uniform row and, if it is found, sets both the texture and the number color; no
    /// row leaves the material unchanged.
    /// </summary>
    public void UpdateUniform(int uniformID)
    {
        if (IgnoreForNow) return;

        string query = "SELECT * FROM Uniforms WHERE nUniformID = " + uniformID.ToString();
        SQLiteQuery queryResult = new SQLiteQuery(DB.Instance.db, query);

        string uniformFileName = string.Empty;
        int uniformColorNum = 0;
        if (queryResult.Step())
        {
            uniformFileName = queryResult.GetString("sUniformFileName");
            uniformColorNum = queryResult.GetInteger("nUniformNumberColor");

            UpdateUniform(uniformFileName);
            UpdateUniformNumberColor(GT_Colors.GTGetUniformColor(uniformColorNum));
        }

        queryResult.Release();
    }

    public Material GetJerseyMaterial()
    {
        return _jerseyNumbersMaterial;
    }

    public void UpdateUniformNumberColor(Color numberColor)
    {
        // sharedMaterial edits reach every renderer using that material.
        _jerseyNumbersMaterial = GetComponent<Renderer>().sharedMaterial;
        _jerseyNumbersMaterial.SetColor("_NumberColor", numberColor);
    }

    public void UpdateUniform(string uniName)
    {
        if (IgnoreForNow) return;

       // Renderer.material gives this renderer its own material instance, so the texture swap
       // stays local; later sharedMaterial reads return that instance.
       _jerseyNumbersMaterial  = GetComponent<Renderer>().material;
        Texture newTex = Resources.Load("PlayerTextures/" + uniName) as Texture;
        _jerseyNumbersMaterial.mainTexture = newTex;
    }

    public void UpdateUniform(Material sharedUniform)
    {
        _jerseyNumbersMaterial = sharedUniform;
    }

    public void UpdateUniform(Material[] sharedUniform)
    {
        GetComponent<Renderer>().sharedMaterials = sharedUniform;
    }

    public void UpdateNumber(int number)
    {
        _number = number;
        UpdateNumber();
    }

    public void UpdateNumber()
    {
        if (IgnoreForNow) return;

        _jerseyNumbersMaterial = GetComponent<Renderer>().sharedMaterial;

        // For example, number 27 gives column 0.7 and row 0.9 − 0.2 + 0.01 = 0.71, and number 0
        // gives column 0 and row 0.91.
        float colNum = Mathf.Repeat(_number, 10) / 10f;
        float rowNum = 0.9f - Mathf.Floor(_number / 10f) / 10f + 0.01f;

        _jerseyNumbersMaterial.SetFloat("_Row", rowNum);
        _jerseyNumbersMaterial.SetFloat("_Column", colNum);
    }

    public void UpdateSkinTone(int skinTone)
    {
        if (IgnoreForNow) return;

        float skinValue = 0.0f;
        // Tones 1–5 map to rising values from 0 to 0.9; any other value falls back to 0.3.
        switch (skinTone)
        {
            case 1:
                skinValue = 0.0f;
                break;
            case 2:
                skinValue = 0.25f;
                break;
            case 3:
                skinValue = 0.5f;
                break;
            case 4:
                skinValue = 0.7f;
                break;
            case 5:
                skinValue = 0.9f;
                break;
            default:
                skinValue = 0.3f;
                break;
        }


        _jerseyNumbersMaterial = GetComponent<Renderer>().sharedMaterial;

        _jerseyNumbersMaterial.SetFloat("_SkinValue", skinValue);
    }
}
