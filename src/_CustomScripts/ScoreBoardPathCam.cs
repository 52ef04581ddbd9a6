using UnityEngine;

public class ScoreBoardPathCam : MonoBehaviour
{
    public enum CameraModes
    {
        BallCarrier,      //Use the Ball Carrier as Target
        SpecificPlayer,   //Use Specific Player as Target
        RandomPlayer,     //Use Random Player as Target
        MultipleRandom,   //Use Multiple Random Players as Target
        FieldLocation,    //Use field Location as Target
        Origin,            //Use the current position as target
        LocalTarget

    }

    public enum PlayerPos
    {
        None,
        QB,
        XWR,
        YWR,
        ZWR,
        LB,
        XDB,
        YDB,
        ZDB
    }

    public bool animate = true;
    public bool setRootPosition = true;
    public CameraPathAnimator camPathAnimator;
    public Camera cam;
    public Transform followTargetTransform;
    public Vector3 positionTarget;
    public Vector3 originOffset;
    public Vector3 targetOffset;
    public CameraModes camMode;
    public PlayerPos playerPos;
    public Transform localTargetLocator;

    private bool _started = false;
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

    void OnDisable()
    {
        camPathAnimator.Stop();
    }

    void StartOrEnable()
    {
        _started = true;
        if (animate)
        {
            StartAnimation();
        }
    }

    public void StartAnimation()
    {
        ModeInitialize();

        camPathAnimator.Play();
    }

    public void SetRootPosition(Vector3 rootPosition)
    {
        transform.position = rootPosition;
    }
    public void SetTarget(Transform target)
    {
        if (target != null)
        {
            camPathAnimator.orientationMode = CameraPathAnimator.orientationModes.targetWorldPositon;
            if (localTargetLocator != null)
                localTargetLocator.position = target.position;

            camPathAnimator.orientationTarget = target;


            camPathAnimator.orientationMode = CameraPathAnimator.orientationModes.targetWorldPositon;

        }
        else
            SetTarget(positionTarget);
    }

    public void SetTarget(Vector3 position)
    {
        camPathAnimator.orientationMode = CameraPathAnimator.orientationModes.fixedPoint;
        if (localTargetLocator != null)
            localTargetLocator.position = position + targetOffset;

        camPathAnimator.fixedOrientaion = position + targetOffset;
        camPathAnimator.orientationMode = CameraPathAnimator.orientationModes.fixedPoint;
    }


    public void ModeInitialize()
    {
        switch (camMode)
        {
            case CameraModes.BallCarrier:
                Ballcarrier();
                break;

            case CameraModes.SpecificPlayer:
                SpecificPlayer();
                break;
            case CameraModes.RandomPlayer:
                RandomPlayer();
                break;
            case CameraModes.MultipleRandom:

                break;
            case CameraModes.FieldLocation:
                break;
            case CameraModes.Origin:
                break;
            case CameraModes.LocalTarget:
                LocalTarget();
                break;
        }
    }

    void Ballcarrier()
    {
        if (GameBallController_Base.Instance.BallCarrier != null)
        {
            if (setRootPosition)
            {
                SetRootPosition(GameBallController_Base.Instance.BallCarrier.transform.position);
            }

            var rtB = GameBallController_Base.Instance.BallCarrier.GetComponentInChildren<FP_RootBoneLocator>();

            if (rtB != null)
            {
                followTargetTransform = rtB.transform;
                SetTarget(followTargetTransform);
            }
        }
        else
        {
            SetTarget(transform.position + originOffset);
        }
    }

    void RandomPlayer()
    {
        int rand = Random.Range(0, 8);
        playerPos = (PlayerPos)rand;
        SpecificPlayer();
    }

    void SpecificPlayer()
    {
        var player = SelectPlayer();

        if (player == null)
            return;

        SetRootPosition(player.transform.position + originOffset);
        SetTarget(player.transform.position);
    }

    void LocalTarget()
    {
        SetTarget(localTargetLocator.position);
    }

    FP_Controller_Base SelectPlayer()
    {
        FP_Controller_Base returnPlayer = null;

        switch (playerPos)
        {
            case PlayerPos.QB:
                returnPlayer = Team_Offense.Instance.QB;
                break;
            case PlayerPos.XWR:
                returnPlayer = Team_Offense.Instance.X_Receiver;
                break;
            case PlayerPos.YWR:
                returnPlayer = Team_Offense.Instance.Y_Receiver;
                break;
            case PlayerPos.ZWR:
                returnPlayer = Team_Offense.Instance.Z_Receiver;
                break;
            case PlayerPos.LB:
                returnPlayer = Team_Defense.Instance.LB;
                break;
            case PlayerPos.XDB:
                returnPlayer = Team_Defense.Instance.X_DB;
                break;
            case PlayerPos.YDB:
                returnPlayer = Team_Defense.Instance.Y_DB;
                break;
            case PlayerPos.ZDB:
                returnPlayer = Team_Defense.Instance.Z_DB;
                break;
            default:
                returnPlayer = Team_Offense.Instance.QB;
                break;
        }

        return returnPlayer;
    }

}
