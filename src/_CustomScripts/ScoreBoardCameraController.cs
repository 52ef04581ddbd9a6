using UnityEngine;

public class ScoreBoardCameraController : MessengerEnabledBehavior
{
    public static ScoreBoardCameraController _instance;
    public GameObject[] randomFieldCameras;
    public GameObject[] scoreCameras;
    public GameObject[] introCameras;
    public GameObject[] mainMenuCameras;
    public GameObject[] finishGmaeCameras;
    private bool _started = false;


    //get and init intances.
    public static ScoreBoardCameraController Instance
    {
        get
        {
            //check for an exasting instance
            if (!_instance)
            {
                //bandage this for menu scene
                EnableScoreBoardCamera();


                //no instance found so attempt to find
                ScoreBoardCameraController[] objs = FindObjectsOfType(typeof(ScoreBoardCameraController)) as ScoreBoardCameraController[];

                if (objs.Length > 0)
                    _instance = objs[0];
            }
            return _instance;
        }
    }


    void Start()
    {
        StartOrEnable();
    }

    void OnEnable()
    {
        if (_started)
        {
            StartOrEnable();
        }
    }

    void StartOrEnable()
    {
        _started = true;
    }

    public void ShowRandomFieldCamerass()
    {
        //Poll Once to determine for all
        bool animateCam = (Random.value > 0.15f) ? true : false;
        if (!animateCam)
        {
            Debug.Log("Still Cam Mode");
        }

        ShowRandomCamera(randomFieldCameras, animateCam);
    }

    public void ShowRandomScoreCamera()
    {
        //Poll Once to determine for all
        bool animateCam = (Random.value > 0.15f) ? true : false;

        ShowRandomCamera(scoreCameras, animateCam);
    }

    public void ShowRandomIntroCamera()
    {
        ShowRandomCamera(introCameras);
    }

    public void ShowRandomMainMenuCamera()
    {
        ShowRandomCamera(mainMenuCameras);
    }

    public void ShowRandFinishGameCamera()
    {
        ShowRandomCamera(finishGmaeCameras);
    }


    public void ShowRandomCamera(GameObject[] cameras, bool animateCam = true)
    {
        DisableAllCameras();

        if (cameras.Length == 0)
        {
            //Still enabled main camera camera
            return;
        }

        int rand = Random.Range(0, cameras.Length);

        var camScript = cameras[rand].GetComponent<ScoreBoardPathCam>();
        if (camScript != null)
        {
            camScript.animate = animateCam;
        }
        cameras[rand].gameObject.SetActive(true);
    }

    public void DisableAllCameras()
    {
        foreach (Transform cg in transform)
        {
            cg.gameObject.SetActive(false);
        }
    }

    public static void EnableScoreBoardCamera()
    {
        GameObject realSBCam = GT_Helpers.FindInactiveObject("Cameras", "ScoreboardCameras");
        if (realSBCam == null)
        {
            return;
        }

        if (!realSBCam.activeInHierarchy)
        {
            realSBCam.SetActive(true);
        }
    }
}
