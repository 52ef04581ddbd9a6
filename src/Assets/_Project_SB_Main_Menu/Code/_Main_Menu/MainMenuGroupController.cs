/*
 * Runs the main menu scene group: Start removes a placeholder player, and StartMainMenuSequence
 * activates the group's children, spawns two free-agent players at their placement transforms with
 * set uniforms, enables the menu camera and starts the camera path and a random scoreboard camera.
 * Disabling the component reverses this by turning off the camera, deactivating the players,
 * children and this object, and disabling all scoreboard cameras. Spawned players stay cached in
 * the two fields, so a later sequence reuses them instead of loading again.
 */
using UnityEngine;

public class MainMenuGroupController : MonoBehaviour
{
    public Camera mainMenuCamera;

    public GameObject standInPlayer;

    /// <summary>
    /// Cached spawned players; a non-null value makes LoadMenuPlayer return early, and
    /// SetElementsActive toggles them.
    /// </summary>
    private FP_Controller_Base  _menuPlayerKapernick;
    private FP_Controller_Base  _menuPlayerBryant;

    public Transform    kaepernickPlacement;
    public Transform    bryantPlacement;

    public  CameraPathAnimator  camPathAnimator;

    // Use this for initialization
    void Start()
    {
        if(standInPlayer != null)
        {
            // Hiding first makes the placeholder vanish this frame, since Destroy only takes
            // effect at the end of the frame.
            standInPlayer.SetActive( false);
            Destroy( standInPlayer);
        }
    }

    void    OnDisable()
    {
        // OnDisable runs whenever this component or its object is disabled, so any deactivation of
        // the group also stops the camera and players.
        StopMainMenuSequence();
    }

    void StartMainMenuSequence()
    {
        SetElementsActive( true);

        // Free agent 1 gets uniform 4 at the first placement, free agent 2 gets uniform 5 at the
        // second.
        LoadMenuPlayer( kaepernickPlacement, 1, 4, true);
        LoadMenuPlayer( bryantPlacement, 2, 5, false);

        StartMainMenuCamera();
        StartAnimations();
    }

    void    SetElementsActive( bool isActive)
    {
        if(_menuPlayerKapernick != null)
            _menuPlayerKapernick.gameObject.SetActive( isActive);

        if(_menuPlayerBryant != null)
            _menuPlayerBryant.gameObject.SetActive( isActive);

        // Enumerating a Transform visits only direct children, not deeper descendants.
        foreach(Transform child in transform)
        {
            child.gameObject.SetActive( isActive);
        }

        // The group's own object is only ever switched off here; activating leaves it as it is.
        if(isActive == false)
            gameObject.SetActive( isActive);
    }

    void StartMainMenuCamera()
    {
        mainMenuCamera.enabled = true;
    }
    
    void StopMainMenuSequence()
    {
        mainMenuCamera.enabled = false;

        SetElementsActive( false);

        ScoreBoardCameraController.Instance.DisableAllCameras();
    }
    
    void LoadMenuPlayer( Transform placementTransform, int freeAgentNum, int uniformID, bool isKaepernick)
    {
        // tPlayer is a local copy of the cached reference, so the new player is written back to
        // the matching field at the end.
        FP_Controller_Base tPlayer = isKaepernick ? _menuPlayerKapernick : _menuPlayerBryant;

        if(tPlayer != null)
            return;
        
        GameObject tObj = PlayerFileManagement.LoadFreeAgent(freeAgentNum);
        
        // On a failed load the slot stays null, so the next call tries again.
        if(tObj == null)
            return;

        tPlayer = tObj.GetComponent<FP_Controller_Base>();

        if(tPlayer.Attributes == null)
            Debug.LogError("Hey, This is Null!!!");
        
        tPlayer.Attributes.UniformID = uniformID;
        tPlayer.Attributes.Appearance.UpdateAppearance();

        tObj.transform.position         = placementTransform.transform.position;
        // Assigning parent keeps the world position just set; rotation is then matched and local
        // scale reset so the player takes on the placement's scale.
        tObj.transform.parent           = placementTransform;
        tObj.transform.rotation         = placementTransform.rotation;
        tObj.transform.localScale = Vector3.one;
        
        if(isKaepernick)
        {
            _menuPlayerKapernick = tPlayer;
        }
        else
        {
            _menuPlayerBryant = tPlayer;
        }
    }
    
    void StartAnimations()
    {
        // Without an animator, neither the camera path nor the random scoreboard camera is
        // started.
        if(camPathAnimator == null)
            return;

        camPathAnimator.Play();
        ScoreBoardCameraController.Instance.ShowRandomMainMenuCamera();
    }
}
