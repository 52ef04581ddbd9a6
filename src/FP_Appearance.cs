/*
 * Controls how a player model looks: the uniform texture on its skinned mesh, whether the visor
 * shows and which material it uses, and a short rim-light highlight. Awake caches the renderer,
 * the visor object and the attributes component, and every later call relies on those references.
 * Start only logs a warning if the renderer or visor was not found. A uniform refresh is split in
 * two: UpdateUniformAndSkin raises WaitingForUniformToBeApplied and queues the player with the
 * render-texture controller, and SetUniformTexture lowers the flag once a texture is applied.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class FP_Appearance : MonoBehaviour {

	private SkinnedMeshRenderer  _playerRenderer;	         //Clothes and Kit
	private GameObject	_visor;		               //Black or clear visors

    private FP_PlayerAttributes _attr;

    /// <summary>
    /// Set by UpdateUniformAndSkin and cleared only by SetUniformTexture, so it is true while a
    /// uniform request is outstanding.
    /// </summary>
    public bool WaitingForUniformToBeApplied = false;
	
    
    public SkinnedMeshRenderer PlayerRenderer { get { return _playerRenderer; } }
    public GameObject Visor { get { return _visor; } }

	// Use this for initialization
	void Awake()
    {
	    _playerRenderer = GetComponentInChildren<SkinnedMeshRenderer>() as SkinnedMeshRenderer;
        // The visor can start inactive, so it is found with a search that includes inactive
        // objects.
        _visor = GT_Helpers.FindInactiveObject(gameObject,"Visor");
        _attr = GetComponent<FP_PlayerAttributes>();

        _playerRenderer.receiveShadows = false;

	}

    void  Start()
    {
        if (_playerRenderer == null || _visor == null) {
            Debug.LogWarning("Appearance not initialized");
        }
    }

    public void SetUniformTexture ( Texture2D uniTexture ) 
    {
        SetUniformTexture(uniTexture, true);
    }
    public void SetUniformTexture ( Texture2D uniTexture , bool makeVisible )  {

        // Reading .material gives this renderer its own material instance, so the swap does not
        // change other players sharing the asset.
        _playerRenderer.material.SetTexture("_MainTex", uniTexture);   //Swap Out Color

        RenderElementsVisibility(makeVisible);

        WaitingForUniformToBeApplied = false;

    }

    /// <summary>
    /// Hiding always turns the visor off, but showing defers to the attributes' visor type, so type
    /// 0 keeps the visor hidden while the body is visible.
    /// </summary>
    public void RenderElementsVisibility ( bool visible)
    { 
        //Set the Visor 
        if ( visible )
        {
            UpdateVisor(_attr.VisorType, _visor);
        }
        else
        {
            _visor.gameObject.SetActive(false);
        }
       _playerRenderer.gameObject.SetActive(visible);
    }

    public void UpdateAppearance()
    {
        UpdateUniformAndSkin();
        UpdateVisor(_attr.VisorType,_visor);        //Update Visor
    }

    /// <summary>
    /// Same work as UpdateAppearance, run after a two-second wait.
    /// </summary>
    IEnumerator DelayUpdateAppearance()
    {
        yield return new WaitForSeconds(2f);
        UpdateUniformAndSkin();
        UpdateVisor(_attr.VisorType,_visor);        //Update Visor
    }

    public void UpdateUniformAndSkin()
    {
        WaitingForUniformToBeApplied = true;
        // The controller is handed this object's FP_Controller_Base rather than the texture target
        // itself.
        RenderTextureController.Instance.AddPlayerToUniformRenderer(GetComponent<FP_Controller_Base>());
    }

    IEnumerator UpdateUniform_CR()
    {
        yield return null;
    }

    public void UpdatePlayerVisor(int visorType)
    {
        UpdateVisor(visorType, _visor);
    }

    public void HighlightPlayer()
    {
        HighlightPlayer(new Color(0.6176471f,0.7152129f,1f,1f),0.1f);
    }

    public void HighlightPlayer(Color highlightColor,float duration)
    {
        StartCoroutine(HighlightPlayer_CR(highlightColor,duration));
    }

	/// <summary>
	/// Fades the rim colour from its starting value to the boosted highlight over duration, then
	/// back over four times as long; with the default 0.1 s that is 0.1 s in and 0.4 s out.
	/// </summary>
	IEnumerator HighlightPlayer_CR( Color highlightColor , float duration)
    {
        // Resetting first means the colour read below is the fixed default rather than one left
        // mid-fade by an overlapping highlight.
        ResetHighlight();
        //Turn on rim for all players
        Material mainMat = _playerRenderer.material;
        Color inRimColor = mainMat.GetColor("_RimColor");  //Default should be black
        float inRimBias = mainMat.GetFloat("_RimBias");

        // Brightens the target by 45%, so channels can go above 1.
        highlightColor *= 1.45f;

        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            mainMat.SetColor("_RimColor",Color.Lerp(inRimColor,highlightColor, t/duration));      //Make Rim color
            mainMat.SetFloat("RimBias",5f);
            yield return null;
        }

        duration = duration * 4f;

        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            mainMat.SetColor("_RimColor",Color.Lerp(highlightColor,inRimColor, t/duration));      //Make Rim color
            mainMat.SetFloat("RimBias",inRimBias);
            yield return null;
        }

        mainMat.SetColor("_RimColor",inRimColor);
        mainMat.SetFloat("RimBias",inRimBias);

    }

    public void ResetHighlight()
    {
        Material mainMat = _playerRenderer.material;

        mainMat.SetColor("_RimColor",new Color(0.199f,0.179f,0.143f,0.784f));
        mainMat.SetFloat("RimBias",1.339286f);



    }

	
#region Static Methods
	/// <summary>
	/// Type 0 leaves the visor hidden, 1 loads the black material, and any other value loads the
	/// clear one.
	/// </summary>
	public static void UpdateVisor(int visorType, GameObject visorGO)
    {

        visorGO.SetActive(false);  //Clear Visor First

        if (visorType == 0)     // NONE -> return
        {
            return;
        }
        
	    visorGO.SetActive(true);        //Turn on regardless
        
        Material rimMaterial = null;
		if ( visorType == 1) {
			rimMaterial = Resources.Load("PlayerTextures/GT2_Visor_Black") as Material;
		} else {
			rimMaterial = Resources.Load("PlayerTextures/GT2_Visor_Clear") as Material; 
		} 

        if ( Application.isPlaying ) {
            visorGO.GetComponent<Renderer>().sharedMaterial = rimMaterial;   //TURN OFF CRAZY HIGHLIGHTS
        }else {
			visorGO.GetComponent<Renderer>().sharedMaterial = rimMaterial;
		}
	}//End of VisorUpdate

    /// <summary>
    /// Indices 1 to 5 give progressively lighter tones; any other index, including 0 or negatives,
    /// returns white.
    /// </summary>
    public static Color SkinColorFromIndex ( int skinToneIndex ) {
        Color skinColor = Color.white;

        if ( skinToneIndex == 1 ) {
            skinColor = new Color(0.1333333f,0.09019608f,0.01176471f,1f);
        }if ( skinToneIndex == 2 ) {
            skinColor = new Color(0.25f,0.1755071f,0.04227941f,1f);
        }if ( skinToneIndex == 3 ) {
            skinColor = new Color(0.3254902f,0.2196078f,0.1294118f,1f);
        }if ( skinToneIndex == 4 ) {
            skinColor = new Color(0.4039216f,0.282353f,0.1686275f,1f);
        }if ( skinToneIndex == 5 ) {
            skinColor = new Color(0.5215687f,0.3647059f,0.2627451f,1f);
        }
        return skinColor;
    }
#endregion
}
