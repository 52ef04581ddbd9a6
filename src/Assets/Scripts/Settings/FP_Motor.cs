/*
 * Moves one player each time UpdateMotor is called, because Update is empty and nothing here
 * advances motion on its own. processMotion picks a steering force by the current ArrivalType and
 * adds it to _currentVelocity. It then caps speed, applies bump, special-move and gravity changes,
 * and passes the result to the CharacterController. Last, it updates the avatar's animation values
 * and turns the child Rotator. _currentVelocity and SpecialMove are shared by all these steps, and
 * any step may overwrite what an earlier step wrote in the same frame. Special moves are started
 * by public calls such as Jump, SideMove, Truck and DiveStart, and are ended by their Apply
 * methods or by coroutine timers.
 */
using UnityEngine;
using System.Collections;

public class FP_Motor : MonoBehaviour
{

    /// <summary>
    /// Selects the force method in processMotion. Early and Tackled fall to the default case, which
    /// gives zero force, so the velocity simply carries over.
    /// </summary>
    public enum ArrivalType
    {
        None = 0, Impact, OnTime, Early, PassThrough, FaceQB, SlowToStop, Idle, Tackled, GroundIdle, Maintain
    }


    /// <summary>
    /// Read by UpdateRotation. CurrentVelocity turns toward the direction of motion, UpField toward
    /// FaceUpField, and DownField toward FaceDownField or ThrowDirection. Forward and
    /// LineOfScrimmage have no branch there, so they leave the Rotator where it is.
    /// </summary>
    public enum DesiredFacingDirections
    {
        CurrentVelocity = 0, Forward, LineOfScrimmage, DownField, UpField
    }

    /// <summary>
    /// Dispatched by ApplySpecialMove. While any value other than None is set, processMotion skips
    /// the SpeedV cap, so moves such as jukes and dives can exceed normal top speed.
    /// </summary>
    public enum SpecialMoves
    {
        None = 0, Jump, JukeLeft, JukeRight, SpinLeft, SpinRight, Truck, Dive, GetTackled, Tackle, EvadeLeft, EvadeRight, QuickStop, GetTrucked
    }


    /// <summary>
    /// Gates DrawRay output, while _showMarks gates the Debug.DrawLine markers drawn by the arrival
    /// methods.
    /// </summary>
    public bool _showDebugWidgits;
    public bool _showMarks;
    /// <summary>
    /// When false, UpdateMotor does nothing, so velocity, position, animation and rotation all
    /// freeze.
    /// </summary>
    private bool _processMotor = true;
    public bool _isJumping;
    /// <summary>
    /// Makes a DownField facing aim at ThrowDirection instead of straight down field.
    /// SetRotateTowardsThrow sets it, and the coroutine clears it half a second later.
    /// </summary>
    public bool rotateTowardThrow;

    private string _debugText = string.Empty;

    /// <summary>
    /// Gravity stops adding downward speed once y reaches -21, though one frame's step can carry it
    /// slightly past that.
    /// </summary>
    public float TerminalVelocity = 21.0f;

    /// <summary>
    /// Downward acceleration in units per second squared, e.g. 0.75 units/s removed from y per
    /// frame at 60 fps.
    /// </summary>
    private float Gravity = 45;

    /// <summary>
    /// An absolute time on the Time.time clock, not a duration, because NecessarySpeed subtracts
    /// Time.time from it.
    /// </summary>
    private float _arrivalTime = 1.0f;
    private float _arrivalSpeed = 0.25f;


    /// <summary>
    /// Planar distance to the target, cached by whichever arrival method ran last.
    /// </summary>
    private float _distToTarget;
    public float VerticalVelocity { get; set; }

    private float _prevSpeed;
    /// <summary>
    /// Counts up during jukes and spins, and counts down during QuickStop.
    /// </summary>
    private float _specialMoveTimer;
    /// <summary>
    /// Its meaning depends on the move: speed for tackle, truck and dive slides, or push strength
    /// for QuickStop. It is set to -1 when a slide or juke ends.
    /// </summary>
    private float _specialMoveMagnitude;
    /// <summary>
    /// A value above zero means a bump is still being applied. Above 0.5 it also stops
    /// UpdateRotation from turning the player.
    /// </summary>
    private float _bumpForceMagnitude;
    private float _desiredSpeed;
    /// <summary>
    /// Rises by 0.1 per UpdateRotation call up to 6, which takes 60 calls. Nothing in this class
    /// lowers it again, so the slow start happens only once after creation.
    /// </summary>
    private float _rotSpeed;



    /// <summary>
    /// The one velocity every step reads and writes, in units per second. It includes the vertical
    /// component, and it is handed to CharacterController.Move after being scaled by deltaTime.
    /// </summary>
    private Vector3 _currentVelocity;
    private Vector3 _currentFacingDirectionValue;


    private Vector3 _throwDirection;

    /// <summary>
    /// Per move: the tackle or truck direction, the planar dive direction, the velocity captured at
    /// take-off for Jump, or the backward direction for QuickStop.
    /// </summary>
    private Vector3 _specialMoveVector;

    private Vector3 _bumpForceDirection;

    /// <summary>
    /// Facing is applied to this child rather than to the root transform. Jukes, dives, QuickStop
    /// and the animation code all take forward and right from it.
    /// </summary>
    Transform _rotator;

    // For where the motor 'wants to be'
    private ArrivalType _arrivalType;
    private DesiredFacingDirections _desiredFacingDirection;

    /// <summary>
    /// Fed one normalized planar speed per UpdateAnimationSpeed call. Its AverageSpeed drives the
    /// acceleration blend and the Impact idle check.
    /// </summary>
    private SpeedHistory _speedHistory;



    /// <summary>
    /// These four references are filled in Awake from components on the same GameObject.
    /// </summary>
    FP_AvatarController _avatar;
    FP_PlayerAttributes _attributes;
    FP_Controller_Base _controller;
    FP_Target _target;



    private SpecialMoves _specialMove;


    /// <summary>
    /// Setting this directly skips the guards that SideMove and Truck apply, which only start a
    /// move from None.
    /// </summary>
    public SpecialMoves SpecialMove
    {
        get { return _specialMove; }
        set { _specialMove = value; }
    }

    public DesiredFacingDirections DesiredFacingDirection
    {
        get { return _desiredFacingDirection; }
        set { _desiredFacingDirection = value; }
    }

    public Vector3 ThrowDirection
    {
        get { return _throwDirection; }
        set { _throwDirection = value; }
    }

    /// <summary>
    /// A very useful property, returns the vector for a 'down-field' rotation
    /// </summary>
    /// <value>The face down field.</value>
    public Vector3 FaceDownField
    {
        // Points along +Z. Only its direction matters, because it is used only through
        // Quaternion.LookRotation.
        get { return new Vector3(0, 0, 200); }
    }

    /// <summary>
    /// A very useful property, returns the vector for a 'up-field' rotation
    /// </summary>
    /// <value>The face up field.</value>
    public Vector3 FaceUpField
    {
        // Points along -Z; as with FaceDownField, the length does not matter to LookRotation.
        get { return new Vector3(0, 0, -200); }
    }

    /// <summary>
    /// Jump requires this flag. JumpTowards also requires it, and then clears it for 1.5 s through
    /// ResetJumpingEnabled.
    /// </summary>
    public bool JumpingEnabled = true;

    public Material _playerMaterial;


    /// <summary>
    /// Backing store for the transform property below.
    /// </summary>
    private Transform cachedTransform;


    /// <summary>
    /// Static, so one juke speed range is shared by every motor. ApplyJukeForce reads it along with
    /// jukeDecelRange.
    /// </summary>
    public static Vector2 jukePowerRange = new Vector2(28, 40);
    public static Vector2 jukeDecelRange = new Vector2(5f, 32f);
    public Vector2 JukePowerRange = new Vector2(6f, 12f);
    /// <summary>
    /// Used by both Jump and DiveStart, with y and x passed in that order together with 100 minus
    /// the Jump attribute.
    /// </summary>
    private Vector2 JumpPowerRange = new Vector2(10f, 16f);
    public float Juke_DecelRateTest = 0.7f;
    public float BrakingDecel = 2f;



    void dummy()
    {
        _debugText = "l";

        Debug.Log(_prevSpeed + _debugText);
    }

    /// <summary>
    /// Requires a direct child named Rotator, because FindChild only searches immediate children
    /// and later code uses _rotator without null checks.
    /// </summary>
    void Awake()
    {
        _controller = GetComponent<FP_Controller_Base>();
        _attributes = GetComponent<FP_PlayerAttributes>();
        _target = GetComponent<FP_Target>();
        SpecialMove = SpecialMoves.None;
        _speedHistory = new SpeedHistory();
        _rotator = transform.FindChild("Rotator");
        _avatar = GetComponent<FP_AvatarController>();
    }


    void Start()
    {
    }

    /// <summary>
    /// Reset runs whenever this message arrives, so a reused object starts in the Idle arrival type
    /// with zero velocity.
    /// </summary>
    void OnSpawned()
    {
        Reset();
    }

    void Update()
    {

    }

    /// <summary>
    /// Clears only the arrival type, velocity and facing. SpecialMove, bump magnitude and the move
    /// timers keep their values.
    /// </summary>
    public void Reset()
    {
        _arrivalType = ArrivalType.Idle;

        _currentVelocity = Vector3.zero;
        DesiredFacingDirection = DesiredFacingDirections.Forward;
    }


    #region Access Properties
    /// <summary>
    /// Hides the inherited transform with a lazily cached GetComponent lookup. Every transform use
    /// in this class, including Awake's FindChild, goes through it.
    /// </summary>
    public Transform transform
    {
        get
        {
            if (cachedTransform == null) cachedTransform = GetComponent<Transform>();
            return cachedTransform;
        }
    }


    public Vector3 CurrentVelocity
    {
        get { return _currentVelocity; }
    }

    public float DesiredSpeed { get { return _desiredSpeed; } set { _desiredSpeed = value; } }

    /// <summary>
    /// Compared against Time.time, so callers should pass a future timestamp, not a number of
    /// seconds.
    /// </summary>
    public float ArrivalTime { get { return _arrivalTime; } set { _arrivalTime = value; } }
    public float ArrivalSpeed { get { return _arrivalSpeed; } set { _arrivalSpeed = value; } }
    public ArrivalType MyArrivalType { get { return _arrivalType; } set { _arrivalType = value; } }
    public bool ProcessMotor { get { return _processMotor; } set { _processMotor = value; } }
    #endregion


    /// <summary>
    /// Callers drive this once per frame, because every step scales by Time.deltaTime.
    /// </summary>
    public void UpdateMotor()
    {
        if (ProcessMotor)
        {
            processMotion();
        }
    }


    /// <summary>
    /// Order matters. Steering force comes first, then the speed cap, landing check, bump, special
    /// move and gravity, and only then Move, so a special move can override the steered velocity
    /// and gravity always acts last.
    /// </summary>
    void processMotion()
    {
        Vector3 forceToApply = Vector3.zero;

        switch (_arrivalType)
        {
            case ArrivalType.None:
                StopMotion();
                forceToApply = Vector3.zero;
                break;
            case ArrivalType.Impact:
                forceToApply = calculateForceArriveEarly();
                break;
            case ArrivalType.OnTime:
                forceToApply = calculateForceArriveOnTime();
                break;
            case ArrivalType.PassThrough:
                forceToApply = calculateForcePattern();
                break;
            case ArrivalType.FaceQB:
                forceToApply = CalculateForceFaceQB();
                break;
            case ArrivalType.SlowToStop:
                forceToApply = CalculateForceSlowToStop();
                break;
            case ArrivalType.Idle:
                forceToApply = CalculateForceIdle();
                break;
            case ArrivalType.GroundIdle:
                forceToApply = CalculateForceGroundIdle();
                break;
            case ArrivalType.Maintain:
                forceToApply = Vector3.zero;
                break;
            default:
                forceToApply = Vector3.zero;
                break;
        }

        // Forces act as accelerations. For example, a force of (0,0,10) at deltaTime 0.02 adds 0.2
        // units/s along Z.
        _currentVelocity = _currentVelocity + (forceToApply * Time.deltaTime);

        if (SpecialMove == SpecialMoves.None)
        {

            // ClampMagnitude works on the full 3D vector, so vertical speed counts toward SpeedV
            // until gravity is added later in this frame.
            _currentVelocity = Vector3.ClampMagnitude(_currentVelocity, _attributes.SpeedV); // Limits us to our attribute Speed
        }

        if (SpecialMove == SpecialMoves.Jump)
        {
            // Runs before ApplySpecialMove, so a landed jump is cleared before ApplyJumpForce
            // could lock the horizontal velocity again.
            CheckLanded();
        }


        // ApplyBumpForce adds to velocity after the cap, so the bump is felt in this frame's Move
        // and is trimmed to SpeedV at the next frame's cap.
        ApplyBumpForce();
        ApplySpecialMove();
        ApplyGravity();


        // With the controller disabled, velocity keeps evolving but the player does not move.
        if (_controller.myCharacterController.enabled)
        {
            _controller.myCharacterController.Move(_currentVelocity * Time.deltaTime);
        }



        // UpdateAnimationSpeed recomputes DesiredFacingDirection every call, so UpdateRotation,
        // which runs right after, uses that choice. A facing set by other code between frames is
        // overwritten here.
        UpdateAnimationVariables();
        UpdateRotation();

        DrawDebugRays();

    }

    private void DrawDebugRays()
    {
    }

    #region Special Moves

    /// <summary>
    /// Spins reuse the juke force, since ApplyJukeForce handles all four juke and spin values.
    /// EvadeLeft, EvadeRight, Tackle and None apply nothing.
    /// </summary>
    void ApplySpecialMove()
    {
        switch (SpecialMove)
        {
            case SpecialMoves.JukeLeft:
                ApplyJukeForce();
                break;
            case SpecialMoves.JukeRight:
                ApplyJukeForce();
                break;
            case SpecialMoves.SpinLeft:
                ApplyJukeForce();
                break;
            case SpecialMoves.SpinRight:
                ApplyJukeForce();
                break;
            case SpecialMoves.Jump:
                ApplyJumpForce();
                break;
            case SpecialMoves.Truck:
                ApplyTruckForce();
                break;
            case SpecialMoves.GetTackled:
                ApplyGetTackledForce();
                break;
            case SpecialMoves.QuickStop:
                ApplyQuickStopForce();
                break;
            case SpecialMoves.EvadeLeft:
                break;
            case SpecialMoves.GetTrucked:
                ApplyGetTruckedForce();
                break;
            case SpecialMoves.EvadeRight:
                break;
            case SpecialMoves.Dive:
                ApplyDiveForce();
                break;
            default:
                break;
        }
    }

    #endregion

    #region Arrival Methods


    /// <summary>
    /// Controls where we face when motor is turned off
    /// </summary>
    /// <returns>The force face QB.</returns>
    Vector3 CalculateForceFaceQB()
    {
        // Aims at the world origin, so the returned force is a unit vector from the player toward
        // (0,0,0).
        Vector3 targetVector = (Vector3.zero) - transform.position;
        Vector3 returnVector = targetVector.normalized;
        // Above 0.12 units/s the velocity is flipped and scaled by deltaTime, e.g. 5 units/s at
        // deltaTime 0.02 becomes 0.1 units/s the other way. Below that it is cut to 1%.
        if (_currentVelocity.magnitude > 0.12f)
        {
            _currentVelocity *= -1 * Time.deltaTime;
        }
        else
        {
            _currentVelocity *= 0.01f;
        }
        return returnVector;
    }

    Vector3 CalculateForceSlowToStop()
    {
        // Works on planar velocity only, so a vertical fall does not keep the braking going.
        Vector3 vectorRemaining = GT_Helpers.MakePlanar(_currentVelocity);
        Vector3 returnVector = vectorRemaining.normalized;
        // sqrMagnitude above 2 means planar speed above about 1.41. The braking force then opposes
        // motion with size 0.85 × AccelerationV plus the current speed, e.g. 8.5 + 4 = 12.5 for
        // AccelerationV 10 at speed 4.
        if (vectorRemaining.sqrMagnitude > 2.0f)
        {
            returnVector *= -_attributes.AccelerationV * 0.85f;
        }
        else
        {
            _currentVelocity *= 0.01f;
            // Reported on every call while the player stays slow in this arrival type, not just
            // once.
            _controller.HandlePlayerAction(FP_Controller_Base.PlayerActions.SlowedToStop);
            return Vector3.zero;
        }
        return returnVector - vectorRemaining;
    }





    /// <summary>
    /// Applies a Steering force that allows for the Actor to arrive at destination point, braking before it.
    /// 
    /// </summary>
    /// <returns>Vector3 amount of steering force needed to reach the point.</returns>
    Vector3 calculateForceArriveEarly()
    {
        // Steering is computed in the X-Z plane, so height differences to the target are ignored.
        Vector3 targetVector = _target.TargetPos() - transform.position;
        targetVector = MakePlanar(targetVector);

        _distToTarget = targetVector.magnitude;


        Vector3 returnForce = Vector3.zero;

        // Inside 0.25 units TargetReached is sent on every call. Inside 0.15 units with planar
        // speed under about 3.87 (squared 15), the player is stopped instead and no TargetReached
        // is sent.
        if (_distToTarget < 0.25f)
        {
            if (_distToTarget < 0.15f)
            {
                if (GT_Helpers.MakePlanar(_currentVelocity).sqrMagnitude < 15.0f)
                {
                    StopMotion();
                    return Vector3.zero;
                }
            }
            _controller.HandlePlayerAction(FP_Controller_Base.PlayerActions.TargetReached);
        }


        // Brakes once the remaining distance is within the stopping distance from the current
        // speed down to SpeedV × DecelerationSpeed. For example, speed 8, end speed 2 and default
        // deceleration 5 give (64 - 4) / 10 = 6 units.
        if (_distToTarget <= CalcBrakingDistance2(_currentVelocity.magnitude, (_attributes.SpeedV * _target.WayPointTarget.DecelerationSpeed), -1.0f))
        {
            returnForce = targetVector.normalized * -_attributes.AccelerationV;

            if (_showMarks)
            {
                UnityEngine.Debug.DrawLine(transform.position + (transform.right * 0.4f), transform.position + (transform.right * -0.4f), Color.black, 3.0f);
            }

            // The braking force points away from the target and has the current velocity
            // subtracted, then is scaled by AgilityV, so higher agility brakes harder.
            return (returnForce - _currentVelocity) * _attributes.AgilityV;
        }



        returnForce = targetVector.normalized * _attributes.AccelerationV;
        returnForce -= _currentVelocity;

        // The angle between current motion and the needed correction decides how hard to turn.
        float angleFromForward = Vector3.Angle(_currentVelocity, returnForce);


        float minAngleThresh = 20f;
        float maxAngleThresh = 95f;

        // Past 20° the force is scaled by AgilityV × angle / 75, with the angle capped at 95° and
        // the scale kept at least 1. For example, 60° with AgilityV 2 gives 1.6, and 95° gives
        // about 2.53.
        if (angleFromForward > minAngleThresh)
        {
            angleFromForward = Mathf.Min(maxAngleThresh, angleFromForward);

            float turnSpeed = _attributes.AgilityV * (angleFromForward / (maxAngleThresh - minAngleThresh));


            if (_showMarks)
            {
                UnityEngine.Debug.DrawLine(transform.position + (transform.right * 0.4f), transform.position + (transform.right * -0.4f), (Color.magenta * (angleFromForward / (maxAngleThresh - minAngleThresh))), 3.0f);
            }

            turnSpeed = Mathf.Max(turnSpeed, 1.0f);

            returnForce *= turnSpeed;
        }

        return returnForce;

    }

    /// <summary>
    /// Applies a Steering force that allows for the Actor to arrive at destination point, at a specified time.
    /// 
    /// </summary>
    /// <returns>Vector3 amount of steering force needed to produce to achieve on time arrival at point.</returns>
    Vector3 calculateForceArriveOnTime()
    {
        Vector3 returnForce;
        // Same planar target offset as the other arrival methods.
        Vector3 targetVector = _target.TargetPos() - transform.position;
        targetVector = MakePlanar(targetVector);


        _distToTarget = targetVector.magnitude;

        // Within 0.25 units the target counts as reached, and no force is applied.
        if (_distToTarget < 0.25f)
        {
            _controller.HandlePlayerAction(FP_Controller_Base.PlayerActions.TargetReached);
            return Vector3.zero;
        }


        // For example, 10 units left with 2 s until _arrivalTime gives 5 units/s.
        _desiredSpeed = NecessarySpeed(_distToTarget);
        float velMagnitude = _currentVelocity.magnitude;


        float speedAccuracyThresh = 0.2f;

        // Needing more than 120% of SpeedV sends CantMakeItToTarget, but steering continues toward
        // the target anyway.
        if (_desiredSpeed > _attributes.SpeedV * (1f + speedAccuracyThresh))
        {

            // We didn't make it!
            _controller.HandlePlayerAction(FP_Controller_Base.PlayerActions.CantMakeItToTarget);

        }


        float speedThreshPct = 0.3f;
        // In ReactGoToPoint the band widens to 0–200% of current speed, so the player seldom
        // accelerates or brakes at full force.
        if (_controller.CurrentState == FP_Controller_Base.PlayerStates.ReactGoToPoint)
        {
            speedThreshPct = 1.0f;
        }

        // When the needed speed is within ±30% of the current speed, the force steers velocity
        // straight to the exact required velocity. For example, a current 4.5 gives a band of
        // 3.15–5.85, so a needed 5 is held. At zero speed the band is empty, so any positive need
        // accelerates.
        if (_desiredSpeed >= velMagnitude * (1f - speedThreshPct) && _desiredSpeed < velMagnitude * (1f + speedThreshPct))
        {
            returnForce = targetVector.normalized * _desiredSpeed;
            if (_showMarks)
            {
                DrawRay(transform.position + new Vector3(0, 2f, 0), transform.right * 2, Color.gray, 0.2f);
            }
        }
        else if (_desiredSpeed > velMagnitude)
        {
            returnForce = targetVector.normalized * _attributes.AccelerationV;
            if (_showMarks)
            {
                DrawRay(transform.position + new Vector3(0, 0.15f, 0), transform.right * 2, Color.green, 0.2f);
            }
        }
        else
        {

            // Needed speed is below the band, so the force pushes against the current motion,
            // scaled by AgilityV like the other braking paths.
            returnForce = -_currentVelocity.normalized * _attributes.AccelerationV;

            if (_showMarks)
            {
                UnityEngine.Debug.DrawLine(transform.position + (transform.right * 0.5f), transform.position + (transform.right * -0.4f), Color.black, 3.0f);
            }

            return (returnForce - _currentVelocity) * _attributes.AgilityV;
        }

        return returnForce - _currentVelocity;

    }


    /// <summary>
    /// Same seek-and-brake logic as calculateForceArriveEarly. The difference is that inside 0.5
    /// units it calls RouteTargetReached and keeps steering instead of stopping.
    /// </summary>
    Vector3 calculateForcePattern()
    {
        Vector3 targetVector = _target.TargetPos() - transform.position;
        targetVector = MakePlanar(targetVector);

        _distToTarget = targetVector.magnitude;


        Vector3 returnForce = Vector3.zero;

        if (_distToTarget < 0.5f)
        {
            _controller.RouteTargetReached();
        }

        if (_distToTarget <= CalcBrakingDistance2(_currentVelocity.magnitude, (_attributes.SpeedV * _target.WayPointTarget.DecelerationSpeed), -1.0f))
        {
            returnForce = targetVector.normalized * -_attributes.AccelerationV;

            if (_showMarks)
            {
                UnityEngine.Debug.DrawLine(transform.position + (transform.right * 0.5f), transform.position + (transform.right * -0.4f), Color.black, 3.0f);
            }

            return (returnForce - _currentVelocity) * _attributes.AgilityV;

        }


        returnForce = targetVector.normalized * _attributes.AccelerationV;
        returnForce -= _currentVelocity;

        float angleFromForward = Vector3.Angle(_currentVelocity, returnForce);


        float minAngleThresh = 20f;
        float maxAngleThresh = 95f;

        if (angleFromForward > minAngleThresh)
        {
            angleFromForward = Mathf.Min(maxAngleThresh, angleFromForward);

            float turnSpeed = _attributes.AgilityV * (angleFromForward / (maxAngleThresh - minAngleThresh));


            if (_showMarks)
            {
                UnityEngine.Debug.DrawLine(transform.position + (transform.right * 0.4f), transform.position + (transform.right * -0.4f), (Color.magenta * (angleFromForward / (maxAngleThresh - minAngleThresh))), 3.0f);

            }

            turnSpeed = Mathf.Max(turnSpeed, 1.0f);

            returnForce *= turnSpeed;

        }

        return returnForce;

    }


    /// <summary>
    /// Used when player is standing idle.  No Forces applied unless impeded.
    /// </summary>
    /// <returns></returns>
    Vector3 CalculateForceIdle()
    {
        // Velocity is zeroed before integration, so only bump, special-move and gravity changes
        // move the player this frame.
        _currentVelocity = Vector3.zero;

        return Vector3.zero;
    }


    Vector3 CalculateForceGroundIdle()
    {

        // Above 1.5 units/s, counting vertical speed, the force is 22 against the direction of
        // motion minus the velocity itself. Below that, the velocity is cut to 1%, DiveSlowToStop
        // is reported and a small downward force is returned.
        float closingForce = -22.0f;
        Vector3 velocityNormalized = _currentVelocity.normalized;

        if (_currentVelocity.magnitude > 1.5f)
        {
            velocityNormalized *= closingForce;
        }
        else
        {
            _currentVelocity *= 0.01f;
            _controller.HandlePlayerAction(FP_Controller_Base.PlayerActions.DiveSlowToStop);
            return new Vector3(0.0f, -0.05f, 0.0f);

        }

        return velocityNormalized - _currentVelocity;
    }
    #endregion Arrival Methods



    /// <summary>
    /// Speed needed to cover the distance by the arrival time.
    /// </summary>
    float NecessarySpeed(float dist)
    {
        // For example, 6 units at _arrivalTime 12 with Time.time 10 gives 3 units/s. Once
        // Time.time passes _arrivalTime the divisor is negative, so the result is negative too.
        float unitsPerSecond = dist / (_arrivalTime - Time.time);
        return unitsPerSecond;
    }

    float NecessarySpeed2(float dist)
    {
        // Computes the same value as NecessarySpeed.
        float unitsPerSecond = dist / (_arrivalTime - Time.time);

        return unitsPerSecond;
    }




    /// <summary>
    /// Applies Gravity, clamped to a terminal velocity TerminalVelocity
    /// </summary>
    void ApplyGravity()
    {
        // Speed is only added while y is above -TerminalVelocity.
        if (_currentVelocity.y > -TerminalVelocity)
        {
            _currentVelocity = new Vector3(_currentVelocity.x, _currentVelocity.y - (Gravity * Time.deltaTime), _currentVelocity.z);
        }

        // When grounded, fall speed is held at -1. This keeps a small downward push so each Move
        // still touches the ground, without letting fall speed build up while standing.
        if (_controller.myCharacterController.isGrounded && _currentVelocity.y < -1.0f)
        {
            _currentVelocity = new Vector3(_currentVelocity.x, -1.0f, _currentVelocity.z);
        }
    }

    #region Special Moves



    /// <summary>
    /// Differs from GetTackledStart only in passing tackleDirection without GT_Helpers.MakePlanar.
    /// ApplyGetTackledForce takes its vertical velocity from this vector's y.
    /// </summary>
    public void TackleStart(Vector3 tackleDirection, float tackleForce)
    {
        SpecialMove = SpecialMoves.GetTackled;
        _specialMoveMagnitude = tackleForce;
        _specialMoveVector = tackleDirection;
    }

    public void GetTackledStart(Vector3 tackleDirection, float tackleForce)
    {
        SpecialMove = SpecialMoves.GetTackled;
        _specialMoveMagnitude = tackleForce;
        _specialMoveVector = GT_Helpers.MakePlanar(tackleDirection);
    }

    void ApplyGetTackledForce()
    {
        // Each frame this replaces the horizontal velocity with the tackle direction times a
        // shrinking magnitude, and sets the vertical speed to the direction's y.
        if (SpecialMove != SpecialMoves.GetTackled) return;


        float verticalComponent = _specialMoveVector.y;

        // Maintain gives zero steering force, so arrival logic does not fight the slide.
        _arrivalType = ArrivalType.Maintain;



        float magnitudeBleed = 0.25f;

        // The bleed is per frame, not per second. For example, a force of 10 lasts 40 frames,
        // about 0.67 s at 60 fps, before GetTackledSlideStop is sent.
        _specialMoveMagnitude -= magnitudeBleed;

        if (_specialMoveMagnitude <= 0)
        {
            SpecialMove = SpecialMoves.None;
            _specialMoveMagnitude = -1;

            _controller.HandlePlayerAction(FP_Controller_Base.PlayerActions.GetTackledSlideStop);
            return;
        }

        _currentVelocity = GT_Helpers.MakePlanar(_specialMoveVector) * _specialMoveMagnitude;
        _currentVelocity.y = verticalComponent;
    }
    public void GetTrucked(Vector3 getTruckedDirection, float getTruckedForce)
    {

        // Half the given force becomes the slide speed, and a vertical speed of 10 pops the player
        // up before gravity pulls them down.
        SpecialMove = SpecialMoves.GetTrucked;
        _specialMoveMagnitude = getTruckedForce * 0.5f;
        _specialMoveVector = getTruckedDirection;
        _currentVelocity.y = 10.0f;


    }

    void ApplyGetTruckedForce()
    {
        // Unlike the tackled slide, this keeps the current vertical speed, so the pop from
        // GetTrucked arcs under gravity while the horizontal slide bleeds 0.25 per frame.
        float verticalComponent = _currentVelocity.y;

        _arrivalType = ArrivalType.Maintain;



        float magnitudeBleed = 0.25f;

        _specialMoveMagnitude -= magnitudeBleed;

        if (_specialMoveMagnitude <= 0)
        {
            SpecialMove = SpecialMoves.None;
            _specialMoveMagnitude = -1;

            _controller.HandlePlayerAction(FP_Controller_Base.PlayerActions.GetTruckedSlideStop);
            return;
        }

        _currentVelocity = GT_Helpers.MakePlanar(_specialMoveVector) * _specialMoveMagnitude;
        _currentVelocity.y = verticalComponent;
    }

    /// <summary>
    /// Sets horizontal velocity to the tackle vector times the magnitude and keeps vertical speed,
    /// without bleeding the magnitude.
    /// </summary>
    void ApplyGetTackledForceNew()
    {
        if (SpecialMove != SpecialMoves.GetTackled) return;


        float verticalComponent = _currentVelocity.y;


        _currentVelocity = _specialMoveVector * _specialMoveMagnitude;
        _currentVelocity.y = verticalComponent;
    }

    public IEnumerator DiveStart(Vector3 diveDirection, float diveForce)
    {
        // Runs to its first yield within the StartCoroutine call, so the dive is fully set up
        // before the caller continues.
        _avatar.Dive();

        SpecialMove = SpecialMoves.Dive;

        _specialMoveVector = GT_Helpers.MakePlanar(diveDirection);

        // Should not dive for more ground than we will jump !!! :(
        float JumpMag = Mathf.Clamp(_currentVelocity.magnitude, 3.0f, 12.0f);
        // Speed, counted in 3D, is clamped to 3–12 and then multiplied by 1.7, giving a slide
        // speed of 5.1–20.4. For example, running at 10 dives at 17.
        _specialMoveMagnitude = JumpMag * 1.7f;

        // Uses the same vertical take-off value that Jump computes.
        float jumpVelocity = GT_Helpers.RangeValue(JumpPowerRange.y, JumpPowerRange.x, (100 - _attributes.Jump));

        _currentVelocity.y = jumpVelocity; // Big Vertical Burst



        yield return null;
    }

    public void DiveStart()
    {
        // These overloads dive along the Rotator's flattened forward direction unless a direction
        // is given, with a force of 1 unless one is given.
        StartCoroutine(DiveStart(GT_Helpers.MakePlanar(_rotator.forward), 1.0f));

    }

    public void DiveStart(Vector3 diveDirection)
    {
        StartCoroutine(DiveStart(diveDirection, 1.0f));

    }

    public void DiveStart(float diveForce)
    {
        StartCoroutine(DiveStart(GT_Helpers.MakePlanar(_rotator.forward), diveForce));

    }

    /// <summary>
    /// Holds horizontal speed constant for as long as SpecialMove is Dive. Nothing in this class
    /// ends a dive.
    /// </summary>
    void ApplyDiveForce()
    {
        if (SpecialMove != SpecialMoves.Dive) return;


        float verticalComponent = _currentVelocity.y;

        _currentVelocity = _specialMoveVector * _specialMoveMagnitude;
        _currentVelocity.y = verticalComponent;

    }


    public void Truck()
    {
        // Trucking starts only from no active move, so it cannot interrupt a juke, jump or tackle.
        if (SpecialMove != SpecialMoves.None) return;
        AudioController.Play("Truck");


        SpecialMove = SpecialMoves.Truck;
        _avatar.Truck();


        StartCoroutine(TruckTimer(0.5f));

    }

    void ApplyTruckForce()
    {
        if (SpecialMove != SpecialMoves.Truck) return;
        float verticalComponent = _currentVelocity.y;

        // Removes a deltaTime fraction of horizontal speed each frame, about e^-t overall. Over
        // the 0.5 s timer, roughly 61% of the speed is left.
        float closingForce = 1.0f * Time.deltaTime;

        _currentVelocity -= _currentVelocity * closingForce;
        _currentVelocity.y = verticalComponent;
    }

    IEnumerator TruckTimer(float truckMoveLength)
    {
        yield return new WaitForSeconds(truckMoveLength);
        // Clears the move only if it is still Truck, so a move started later is not cancelled.
        if (SpecialMove == SpecialMoves.Truck)
        {
            SpecialMove = SpecialMoves.None;
        }
    }

    public void Jump()
    {
        // Requires ground contact from the last Move, so holding jump in the air does nothing.
        if (_controller.myCharacterController.isGrounded && JumpingEnabled)
        {

            SpecialMove = SpecialMoves.Jump;
            float jumpVelocity = GT_Helpers.RangeValue(JumpPowerRange.y, JumpPowerRange.x, (100 - _attributes.Jump));

            // The take-off velocity is stored so that ApplyJumpForce can keep horizontal motion
            // fixed for the whole jump.
            _specialMoveVector = _currentVelocity;
            _currentVelocity.y = jumpVelocity;

            if (CheckIfEndzoneDive()) _avatar.EndZoneDive();
            else _avatar.Jump();

            AudioController.Play("JumpSwipe", this.transform);
            // Random.value above 0.3 plays the voice on about 70% of jumps.
            if (Random.value > 0.3f) AudioController.Play("JumpVoice", this.transform);

        }

    }

    /// <summary>
    /// True only when all three hold: z is at least 45, speed is at least 7, and the Rotator's
    /// forward does not point toward -Z.
    /// </summary>
    bool CheckIfEndzoneDive()
    {
        bool returnBOol = true;
        if (this.transform.position.z < 45.0f)
        {
            returnBOol = false;
        }
        if (_currentVelocity.magnitude < 7.0f)
        {
            returnBOol = false;
        }
        if (Vector3.Dot(_rotator.forward, Vector3.forward) < 0)
        {
            returnBOol = false;
        }



        return returnBOol;

    }

    void ApplyJumpForce()
    {
        // A jump ends on the first grounded frame with downward speed. Until then, only the
        // vertical speed changes.
        if (_controller.myCharacterController.isGrounded)
        {
            if (CurrentVelocity.y < 0)
            {
                SpecialMove = SpecialMoves.None;
                return;
            }
        }


        _currentVelocity = new Vector3(_specialMoveVector.x, _currentVelocity.y, _specialMoveVector.z);

    }

    /// <summary>
    /// Does not set a special move. It adds 6 units/s toward the target, including any height
    /// difference, and snaps the Rotator to face it.
    /// </summary>
    public void JumpTowards(Vector3 jumpTarget)
    {
        if (!JumpingEnabled) //If jumping is disabled requesting to jump again will not work
            return; //return out of function do not jump

        if (_controller.myCharacterController.isGrounded)
        {

            Vector3 targetVec = jumpTarget - transform.position;

            _currentVelocity += targetVec.normalized * 6f;



            Quaternion dirToLookAt = Quaternion.LookRotation(targetVec, Vector3.up);
            transform.FindChild("Rotator").transform.rotation = dirToLookAt;
        }

        // Runs even when not grounded, so any call disables jumping for 1.5 s.
        StartCoroutine("ResetJumpingEnabled");
    }
    public IEnumerator ResetJumpingEnabled()
    {
        JumpingEnabled = false;
        yield return new WaitForSeconds(1.5f);
        JumpingEnabled = true;
    }



    void CheckLanded()
    {
        // Ends a Jump once the player is falling or level and grounded. processMotion checks this
        // only while SpecialMove is Jump.
        if (_currentVelocity.y <= 0.0f && _controller.myCharacterController.isGrounded)
        {
            SpecialMove = SpecialMoves.None;
        }
    }

    public void Evade(SpecialMoves specialMove)
    {
        // Switches the controller to RunToEndzone and reports the scramble before the move. A
        // Truck value only prints, and any other value goes to SideMove.
        _controller.CurrentState = FP_Controller_Base.PlayerStates.RunToEndzone;
        _avatar.ForceFinishOn();

        Messenger.ReportBallCarrierEvent(Messenger.BallCarrierEvents.QBScramble, _controller);


        if (specialMove == SpecialMoves.Truck)
        {
            print("Trucking");
        }
        else
        {
            SideMove(specialMove);
        }

    }


    public void SetSpeedRange(Vector2 speedRange)
    {

    }
    public void SetDecelRange(Vector2 decelRange)
    {
    }






    public void SideMove(SpecialMoves specialMove)
    {
        // A new juke or spin starts only from no active move, and the timer and magnitude reset so
        // ApplyJukeForce starts a fresh timeline.
        if (SpecialMove != SpecialMoves.None) return;

        _specialMoveTimer = 0.0f;
        _specialMoveMagnitude = 0.0f;



        // Values other than the four juke and spin moves are stored as well, just with no
        // animation or sound.
        SpecialMove = specialMove;

        switch (specialMove)
        {

            case SpecialMoves.JukeLeft:
                _avatar.JukeLeft();
                AudioController.Play("JukeMovement", transform);
                break;

            case SpecialMoves.JukeRight:
                _avatar.JukeRight();
                AudioController.Play("JukeMovement", transform);
                break;

            case SpecialMoves.SpinLeft:
                _avatar.SpinLeft();
                AudioController.Play("Spin", transform);
                break;

            case SpecialMoves.SpinRight:
                AudioController.Play("Spin", transform);
                _avatar.SpinRight();
                break;

            default:
                break;
        }
        // Plays the voice line on about half of side moves.
        if (Random.value > 0.5f)
            AudioController.Play("JukeVoice", transform);

    }



    void ApplyJukeForce()
    {



        // Runs before the move check, so any call resets facing to follow velocity.
        _desiredFacingDirection = DesiredFacingDirections.CurrentVelocity;

        if (SpecialMove != SpecialMoves.JukeLeft
            && SpecialMove != SpecialMoves.JukeRight
            && SpecialMove != SpecialMoves.SpinLeft
                && SpecialMove != SpecialMoves.SpinRight)
        {
            return;
        }



        // For the first 0.5 s the player is pushed sideways along the Rotator's right axis, with
        // total speed capped at 10 and a deceleration against motion. From 0.5 s to 0.7 s there is
        // no force, and after 0.7 s the move ends.
        float jukeSpeed = GT_Helpers.RangeValue(jukePowerRange.x, jukePowerRange.y, _attributes.Agility);
        float jukeDecel = GT_Helpers.RangeValue(jukeDecelRange.x, jukeDecelRange.y, 100 - _attributes.Agility) * Time.deltaTime;


        // for quick drop, maybe not slow down
        if (_specialMoveTimer > 0.7f)
        {
            SpecialMove = SpecialMoves.None;
            _specialMoveMagnitude = -1;
            return;
        }

        _specialMoveTimer += Time.deltaTime;


        if (_specialMoveTimer > 0.5f)
        {
            return;
        }


        if (SpecialMove == SpecialMoves.JukeRight || SpecialMove == SpecialMoves.SpinRight)
        {
            // The push is scaled by deltaTime, so jukeSpeed is in units per second squared.
            _currentVelocity = Vector3.ClampMagnitude(_currentVelocity + _rotator.right * jukeSpeed * Time.deltaTime, 10f); ;
        }
        else
        {
            _currentVelocity = Vector3.ClampMagnitude(_currentVelocity + -_rotator.right * jukeSpeed * Time.deltaTime, 10f);
        }



        // jukeDecel already includes deltaTime, so this removes a fixed amount of speed each frame
        // against the current direction.
        _currentVelocity += (-_currentVelocity.normalized * jukeDecel);

    }


    public void QuickStop()
    {
        print("Applying QuickStop");
        // Has no active-move guard, so QuickStop replaces any move in progress.
        SpecialMove = SpecialMoves.QuickStop;

        Vector2 quickStopModifier = new Vector2(12f, 30f);

        _specialMoveMagnitude = GT_Helpers.RangeValue(quickStopModifier.x, quickStopModifier.y, _attributes.Agility);
        _specialMoveVector = -_rotator.forward;
        // Ends after 0.5 s or once speed drops below 1, whichever comes first.
        _specialMoveTimer = 0.5f;
        _avatar.Jump();
        _desiredFacingDirection = DesiredFacingDirections.DownField;
    }

    void ApplyQuickStopForce()
    {
        // The force below is still applied on the frame the move ends.
        if (_specialMoveTimer < 0.0f || _currentVelocity.magnitude < 1.0f)
        {
            SpecialMove = SpecialMoves.None;
            _desiredFacingDirection = DesiredFacingDirections.CurrentVelocity;
        }

        // Pushes backward along the Rotator. For example, magnitude 20 at deltaTime 0.02 adds 0.4
        // units/s.
        _currentVelocity += _specialMoveVector * _specialMoveMagnitude * Time.deltaTime;

        // The magnitude shrinks by a 1 - 2·deltaTime factor per frame, about e^-2t overall, so
        // roughly 37% is left after 0.5 s.
        _specialMoveMagnitude -= Time.deltaTime * _specialMoveMagnitude * 2.0f;
        _specialMoveTimer -= Time.deltaTime;
    }


    public void Bump(Vector3 bumpDirection, float bumpForce)
    {

        // Only an object named exactly QB can be bumped.
        if (transform.name != "QB")
        {
            return;
        }

        Vector2 bumpModifier = new Vector2(8f, 20f);

        _bumpForceDirection = bumpDirection;
        // Bump strength is clamped to 8–20 whatever the caller passes.
        _bumpForceMagnitude = Mathf.Clamp(bumpForce, bumpModifier.x, bumpModifier.y);

        InputController.Instance.StartVibratePhone(InputController.VibrateDurations.Short);
    }


    void ApplyBumpForce()
    {
        if (_bumpForceMagnitude <= 0.0f)
        {
            return;
        }

        InputController.Instance.StartVibratePhone(InputController.VibrateDurations.Short);

        Vector3 bumpForceVector = _bumpForceDirection * _bumpForceMagnitude;
        // Added each frame without deltaTime scaling, so the first frame alone adds the full
        // magnitude to velocity.
        _currentVelocity += bumpForceVector;


        // Each frame the magnitude shrinks by a factor of 1 - 20·deltaTime. At deltaTime 0.02 that
        // is 0.6, so 10 becomes 6, then 3.6, and so on. At deltaTime 0.05 or more it drops to zero
        // or below in one frame.
        float drag = -_bumpForceMagnitude * 20.0f * Time.deltaTime;


        _bumpForceMagnitude += drag;

    }


    #endregion

    #region Animation and Misc Effects

    public virtual void UpdateAnimationVariables()
    {
        // Direction is computed before speed. Speed also recomputes DesiredFacingDirection, which
        // UpdateRotation then uses.
        UpdateAnimationDirection();
        UpdateAnimationSpeed();
    }


    public virtual void UpdateAnimationDirection()
    {

        // Only planar motion counts toward the sideways blend.
        Vector3 planarVelocity = GT_Helpers.MakePlanar(_currentVelocity);

        // dot product gets us a range of -1.0 --> 1.0, (i)-->(ii) in the Animator-State table !!! 
        float dotProduct = Vector3.Dot(planarVelocity.normalized, _rotator.forward);

        // Reverse calc to the available dimensions in the blend tree !
        float animationFloat = 1.0f - (Mathf.Abs(dotProduct));

        // Moving straight forward or backward gives 0, and moving fully sideways gives 1. The sign
        // comes from whether the Rotator's yaw is above 180°, not from which side the motion is
        // on. Below a speed of about 1.41, counting vertical speed, the value is 0.
        if (_currentVelocity.sqrMagnitude > 2f)
        {
            if (_rotator.transform.rotation.eulerAngles.y > 180f) animationFloat *= -1;
        }
        else
        {
            animationFloat = 0.0f;
        }

        _avatar.Direction = animationFloat;

        // Shoulders are squared only when facing up field.
        if (DesiredFacingDirection == DesiredFacingDirections.CurrentVelocity)
        {
            _avatar.ShouldersSquare = false;
        }
        else if (DesiredFacingDirection == DesiredFacingDirections.UpField)
        {
            _avatar.ShouldersSquare = true;
        }
        else
        {
            _avatar.ShouldersSquare = false;
        }



    }



    void UpdateRotation()
    {

        // Ramps the turn rate used by the UpField and DownField branches.
        if (_rotSpeed < 6.0f)
        {
            _rotSpeed = Mathf.Clamp(_rotSpeed + 0.1f, 0.0f, 6.0f);

        }

        // During QuickStop the Rotator holds its heading, so the backward push does not turn the
        // player around.
        if (SpecialMove == SpecialMoves.QuickStop)
        {
            return;
        }

        // Jukes, spins, jumps and tackle slides keep the current heading. Only Dive and Truck,
        // besides no move, allow turning.
        if (SpecialMove != SpecialMoves.None
            && SpecialMove != SpecialMoves.Dive
            && SpecialMove != SpecialMoves.QuickStop
            && SpecialMove != SpecialMoves.Truck)
        { // If we're doing a Special Move, Rotate with Velocity, Unless doing a Quick Stop !
            return;
        }

        // A strong bump blocks turning until the magnitude decays to 0.5 or below.
        if (_bumpForceMagnitude > 0.5f)
        {
            return;
        }
        // Tackled players, GroundIdle and the None arrival type also keep their heading.
        if (_controller.CurrentState == FP_Controller_Base.PlayerStates.Tackled
            || _arrivalType == ArrivalType.GroundIdle
            || _arrivalType == ArrivalType.None)
        {
            return;
        }


        // Rotating the Player 
        if (DesiredFacingDirection == DesiredFacingDirections.CurrentVelocity)
        {



            // Turns at a fixed rate of 6·deltaTime rather than _rotSpeed. At deltaTime 0.02 that
            // closes 12% of the remaining angle per frame. Zero planar velocity keeps the current
            // heading.
            Vector3 planarVelocity = GT_Helpers.MakePlanar(_currentVelocity);
            if (planarVelocity != Vector3.zero)
            {
                Quaternion targetRotation = Quaternion.LookRotation(planarVelocity);
                Quaternion lookRotation = Quaternion.Slerp(_rotator.rotation, targetRotation, Time.deltaTime * 6f);
                _rotator.rotation = lookRotation;
            }

        }


        _debugText = DesiredFacingDirection.ToString();


        // At most one branch runs, since DesiredFacingDirection holds a single value.
        if (DesiredFacingDirection == DesiredFacingDirections.UpField)
        {
            Quaternion lookRotation = Quaternion.Slerp(_rotator.rotation, Quaternion.LookRotation(FaceUpField), Time.deltaTime * _rotSpeed);
            _rotator.rotation = lookRotation;
        }



        if (DesiredFacingDirection == DesiredFacingDirections.DownField)
        {
            Vector3 desiredRotationDir = FaceDownField;
            // While rotateTowardThrow is set, a DownField facing aims at the throw instead of +Z.
            if (rotateTowardThrow) desiredRotationDir = ThrowDirection;
            Quaternion lookRotation = Quaternion.Slerp(_rotator.rotation, Quaternion.LookRotation(desiredRotationDir), Time.deltaTime * _rotSpeed);
            _rotator.rotation = lookRotation;

        }

    }


    public virtual void UpdateAnimationSpeed()
    {

        Vector3 planarVelocity = GT_Helpers.MakePlanar(_currentVelocity);

        // Speed is planar speed divided by SpeedBaseline, so 1 means baseline running speed. Each
        // value is added to the history. The animator gets 0 in None, Idle, FieldIdle or Tackled
        // states, or when an Impact arrival's average is below 0.05.
        float speed = planarVelocity.magnitude / _attributes.SpeedBaseline;

        // Track speed history
        _speedHistory.AddSpeed(speed);




        // Stopped, but facing down-field, idle-facing
        if (_controller.CurrentState == FP_Controller_Base.PlayerStates.None
            || _controller.CurrentState == FP_Controller_Base.PlayerStates.Idle
            || _controller.CurrentState == FP_Controller_Base.PlayerStates.FieldIdle)
        {
            _avatar.Speed = 0.0f;
        }

        else if (_controller.CurrentState == FP_Controller_Base.PlayerStates.Tackled)
        {
            _avatar.Speed = 0.0f;
        }

        else if (_speedHistory.AverageSpeed < 0.05f && MyArrivalType == ArrivalType.Impact)
        {
            _avatar.Speed = 0.0f;
        }
        else
        {


            // Moving against the Rotator's forward gives a negative speed, for backpedal
            // animation.
            if (Vector3.Dot(planarVelocity.normalized, _rotator.forward) > 0.0f)
            {

                _avatar.Speed = speed;
            }
            else
            {

                _avatar.Speed = -speed;
            }

        }

        // Open Scoped, speed clamped accel
        float accelMagnitude = speed - _speedHistory.AverageSpeed;

        // Acceleration is current speed minus the average, clamped to ±0.25 and divided by 0.25,
        // giving -1 to 1. For example, 0.8 against an average of 0.7 gives 0.4. Speeds below 0.2
        // give 0.
        float threshold = 0.25f;
        if (speed > -0.2f && speed < 0.2f)
        {
            _avatar.Accel = 0f; // If I am still at base speed, no accel effect!
        }
        else
        {
            if (accelMagnitude == 0.0f)
            {
                _avatar.Accel = 0.0f;
            }

            else
            {
                float clampedValue = Mathf.Clamp(accelMagnitude, -threshold, threshold);
                clampedValue = clampedValue / threshold;

                // Slowing is not shown while speed is above 0.95.
                if (clampedValue < 0.0f && speed > 0.95f) clampedValue = 0.0f;

                _avatar.Accel = clampedValue;
            }

        }

        // Facing is chosen fresh each frame. It starts as CurrentVelocity and the checks below may
        // replace it.
        DesiredFacingDirection = DesiredFacingDirections.CurrentVelocity;

        _prevSpeed = speed;

        if (GT_GameModeController.Instance.CurrentGameMode == GT_GameModeController.GameModes.Menu)
        {
            // In the menu game mode players always face up field.
            DesiredFacingDirection = DesiredFacingDirections.UpField;
            return;
        }

        if (transform.tag == "DefensivePlayer")
        {
            // A slow defensive player, below 0.65, faces up field unless the play has ended or
            // they are chasing or reacting.
            if (speed < 0.65f && GameplayController_Base.Instance.CurrentState != GameplayController_Base.GameplayStates.EndPlay
                && _controller.CurrentState != FP_Controller_Base.PlayerStates.ChaseBallCarrier
                && _controller.CurrentState != FP_Controller_Base.PlayerStates.ReactGoToPoint
                && _controller.CurrentState != FP_Controller_Base.PlayerStates.ReactInPlace)
            {
                DesiredFacingDirection = DesiredFacingDirections.UpField;
            }


        }
        else if (_controller.CurrentState == FP_Controller_Base.PlayerStates.PreSnap || _controller.CurrentState == FP_Controller_Base.PlayerStates.QBPass)
        {
            // Before the snap and while passing, a non-defensive player faces down field, and aims
            // at ThrowDirection when rotateTowardThrow is set.
            DesiredFacingDirection = FP_Motor.DesiredFacingDirections.DownField;

        }
        else if (_controller.CurrentState != FP_Controller_Base.PlayerStates.RunRoute && _controller.CurrentState != FP_Controller_Base.PlayerStates.RunToEndzone)
        {
            // Outside route running and endzone runs, reacting players follow velocity and an
            // ended play keeps CurrentVelocity. Otherwise a speed below 0.45 turns a non-tutorial
            // player up field.
            if (_controller.CurrentState == FP_Controller_Base.PlayerStates.ReactGoToPoint || _controller.CurrentState == FP_Controller_Base.PlayerStates.ReactInPlace)
            {
                DesiredFacingDirection = DesiredFacingDirections.CurrentVelocity;
                return;
            }

            if (GameplayController_Base.Instance.CurrentState == GameplayController_Base.GameplayStates.EndPlay)
            {
                return;
            }
            if (speed < 0.45f)
            {
                if (!_controller.IsTutorialPlayer)
                    DesiredFacingDirection = DesiredFacingDirections.UpField;
            }
        }


    }

    #endregion

    #region DeceleratingCalculations



    /// <summary>
    /// Stopping distance from v1 to v2 under deceleration a. With the negative sentinel, a becomes
    /// -AccelerationV × 0.25 × AgilityV. For example, AccelerationV 10 and AgilityV 2 give a = -5.
    /// If v1 is below v2 the distance is negative, so the braking check never fires.
    /// </summary>
    float CalcBrakingDistance2(float v1, float v2, float a)
    {

        if (a < 0.0f) // Can pass positive value to use passed in value for acceleration !
        {
            a = -_attributes.AccelerationV * 0.25f * _attributes.AgilityV;
        }

        float dist = (Mathf.Pow(v1, 2) - Mathf.Pow(v2, 2)) / (-2 * a);

        return dist;
    }




    /// <summary>
    /// Distance to a full stop at full AccelerationV. For example, speed 6 with AccelerationV 10
    /// gives 36 / 20 = 1.8 units.
    /// </summary>
    float CalcBrakingDistance()
    {
        float v0 = _currentVelocity.magnitude;
        float v1 = 0.0f;
        float a = -_attributes.AccelerationV;


        float dist = (Mathf.Pow(v0, 2) - Mathf.Pow(v1, 2)) / (-2 * a);

        return dist;

    }


    #endregion DeceleratingCalculations

    #region Helper Methods

    public void StopMotion()
    {
        // Also zeros the animator speed right away, rather than waiting for the next
        // UpdateAnimationSpeed.
        _currentVelocity = Vector3.zero;
        _avatar.Speed = 0.0f;
    }

    /// <summary>
    /// Returns a form of a Vector3 that also Zeroes out the y component. 
    /// </summary>
    /// <param name="v">Original Velocity converted to X-Z domain. No Y component</param>
    /// <returns></returns>
    public static Vector3 MakePlanar(Vector3 v)
    {
        return new Vector3(v.x, 0, v.z);
    }

    /// <summary>
    /// A duration of zero or less draws the ray for a single frame.
    /// </summary>
    void DrawRay(Vector3 rayOrigin, Vector3 rayDirection, Color rayColor, float duration)
    {
        if (_showDebugWidgits)
        {
            if (duration <= 0)
            {
                Debug.DrawRay(rayOrigin, rayDirection, rayColor);
            }
            else
            {
                Debug.DrawRay(rayOrigin, rayDirection, rayColor, duration);
            }

        }
    }

    void SpeedColorFeedback()
    {

    }



    Vector3 calculateForceArrive()
    {
        // Support for arriving at a location at just the right time.   Could be a dive into the endzone, reaching last position before catching the ball, etc, stepping out of bounds at just the right moment.
        Vector3 targetVector = _target.TargetPos() - transform.position;
        // Within SpeedV × 0.5 of the target, the desired speed is the distance divided by 1.5,
        // capped at SpeedV. For example, 3 units away gives 2 units/s, and steering is that
        // velocity minus the current one, times 2. Farther away, the desired speed is full SpeedV,
        // with steering times 4.
        targetVector = GT_Helpers.MakePlanar(targetVector);

        _distToTarget = targetVector.magnitude;


        if (_distToTarget < _attributes.SpeedV * 0.5f)
        {
            float influence = _distToTarget / 1.5f;
            influence = Mathf.Min(influence, _attributes.SpeedV);

            Vector3 calculatedVelocity = targetVector * influence / _distToTarget;
            return (calculatedVelocity - _currentVelocity) * 2.0f;
        }
        return ((targetVector.normalized * _attributes.SpeedV) - _currentVelocity) * 4.0f;



    }


    #endregion

    public void SetRotateTowardsThrow(Vector3 rotThrowDirection)
    {

        // The arrival type is saved so it can be restored. Idle zeros velocity each frame, so the
        // player stands still while turning toward the throw.
        ArrivalType tempArrival = _arrivalType;

        _arrivalType = ArrivalType.Idle;



        rotateTowardThrow = true;
        ThrowDirection = rotThrowDirection;

        // Facing the throw lasts 0.5 s and the saved arrival type returns after 1 s. A second call
        // within that second saves Idle, and its coroutine, finishing last, leaves the arrival
        // type as Idle.
        StartCoroutine("ResetRotateTowardsThrow", tempArrival);
    }

    IEnumerator ResetRotateTowardsThrow(ArrivalType aType)
    {

        yield return new WaitForSeconds(0.5f);
        rotateTowardThrow = false;


        yield return new WaitForSeconds(0.5f);

        _arrivalType = aType;
    }



    void Log(string name, float val)
    {

        // Only objects whose name contains QB send values to DebugGraph.
        if (transform.name.Contains("QB"))
        {
            DebugGraph.Log(name, val);
        }

    }





}
