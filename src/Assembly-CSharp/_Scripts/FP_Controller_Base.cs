/*
 * Drives one football player character through a coroutine state machine. UpdateStates repeatedly
 * starts the coroutine whose name equals CurrentState and waits for it to finish. Each state
 * coroutine steers FP_Motor every frame until CurrentState changes. Overridden event coroutines
 * (Passed, Snapped, PlayEnd and others) and the Handle* coroutines, which HandlePlayerAction
 * starts by name, switch states, often after a random delay scaled by awareness. The class also
 * spawns and despawns the in-hand football from a pool, turns touch and swipe input into targets
 * or special moves, and sends footballs that enter its trigger to CatchDecider. CurrentState (with
 * _prevState), _football, _targetPlayerA and _isBallCarrier are the state these pieces share.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using PathologicalGames;

public class FP_Controller_Base : MessengerEnabledBehavior {

    #region Enums

    /// <summary>
    /// Read through the CoverageType property; nothing in this class branches on it.
    /// </summary>
    public enum CoverageTypes {
        Normal,
        Deep,
        Shallow
    }

    public enum GlobalStates {
        Idle,
        ReturnToHuddle
    }

    /// <summary>
    /// Each value is dispatched by HandlePlayerAction to a coroutine named "Handle" plus the
    /// value's name, so renaming a value means renaming that coroutine too.
    /// </summary>
    public enum PlayerActions {
        Jumped,
        Dove,
        Landed,
        Truck,
        Spin,
        TargetReached,
        SlowedToStop,
        CantMakeItToTarget,
        GetTackledSlideStop,
        DiveSlowToStop,
        GetTruckedSlideStop,

    }

    /// <summary>
    /// UpdateStates starts a coroutine by the exact name of the current value. A value with no
    /// matching coroutine in this class or a subclass has nothing to run.
    /// </summary>
    public enum PlayerStates {
        None = 0,   // Do nothing
        PreSnap,    // Get in position
        Idle,       // Stationary - should face the QB. Stare with confidence or eyes darting around as if staring down a barrel.
        FieldIdle,  // Same as Idle but just for fielders before a snap

        RunRoute,
        ChaseBall,
        ChooseTarget,
        FaceQB,
        Run40,

        Coverage,
        SlowToStop,
        Block,
        RunToEndzone,
        QBPass,
        PassRush,
        TestMotor,
        ChaseBallCarrier,

        Tackled,
        MissTackle,

        TestCatch,
        DiveTackle,
        DiveCatch,
        Jump,
        DiveReceptionEndPlay,
        ReactInPlace,
        ReactSpotlight,
        ReactGoToPoint,
        GetTrucked,
        DiveBlock
    }


    #endregion

    #region Inspector Fields

    public Transform CatchLocationIndicator;
    public Vector3 InitialCatchPosition;

    #endregion



    /// <summary>
    /// Uniform scale restored on despawn, so a pooled player that was rescaled during play comes
    /// back at its normal size.
    /// </summary>
    const float BaseScale = 1.37f;

    protected FP_PlayerAttributes _attributes;
    protected CharacterController _characterController;
    protected FP_Motor _motor;
    protected FP_Target _target;
    protected FP_Routes _routes;

    protected FP_AvatarController _animationController;
    protected Animator _animator;
    protected FP_AvatarController _avatar;
    protected Vector3 _targetLocation;
    protected FP_Controller_Base _targetPlayerA;
    protected FP_Controller_Base _targetPlayerB;
    /// <summary>
    /// These coverage fields are only stored and exposed through properties here.
    /// </summary>
    protected DefenderAssignments.Cover _defensiveCover;
    protected float _deepCoverDepth;
    protected float _shallowCoverDepth;
    protected CoverageTypes _coverageType;
    private Pursuers _pursuers;
    /// <summary>
    /// Set when a pass is thrown (Passed). DiveCatch, CheckForCatch and RetargetTippedBall read it
    /// and do nothing useful while it is null.
    /// </summary>
    protected Football _football;
    /// <summary>
    /// Local offset of the catch point. Keep it in step with CatchLocationIndicator through the
    /// CurrentCatchOffsetPosition property, not by writing it directly.
    /// </summary>
    [SerializeField]
    protected Vector3 _currentCatchPosition;
    protected Vector3 _routeStartPosition;
    [SerializeField]
    private float _arrivalTime;
    protected bool _fsmRunning;
    /// <summary>
    /// The tackler or ball carrier this player collided with. GetTackled sets it before switching
    /// to Tackled, because Tackled reads its velocity and rotator straight away.
    /// </summary>
    protected FP_Controller_Base _collidingPlayer;
    /// <summary>
    /// Lets Block retarget before its countdown runs out. Block clears it when it starts.
    /// </summary>
    protected bool _forceRetarget;
    /// <summary>
    /// The parent of the hand locator, under which the in-hand football is attached. SetBallHand
    /// fills it lazily, so it may be null until first needed.
    /// </summary>
    [SerializeField]
    protected Transform _footballInHandPos;
    [SerializeField]
    private GameObject _footballPrefab;
    protected PlayerStates _currentState;
    /// <summary>
    /// Written by the CurrentState setter on every assignment, even one to the same value. Jump
    /// uses it to return to the state it interrupted.
    /// </summary>
    protected PlayerStates _prevState;
    protected Transform _rotator;
    protected bool _thinkingDelay;
    protected bool _isBallCarrier;
    /// <summary>
    /// Set by HandleSlowedToStop, and only while in one of the React states. ReactInPlace and
    /// ReactGoToPoint wait on it before reacting.
    /// </summary>
    protected bool _hasSlowedDown;

    /// <summary>
    /// Handshake flag for SwitchStateDelayWithRandom. Clearing it from outside, as
    /// HandleFootballTrigger does, ends a pending delay early.
    /// </summary>
    private bool _delaySwitchStateRunning;

    protected bool _isTutorialPlayer;

    private Vector3 _gizmoColliderPos;
    private float _gizmoColliderRadius;

    protected TextMesh _stateDisplayTextMesh;

    protected bool _beenTackled;

    /// <summary>
    /// Starts at 1.4 and drops by 0.2 on each HandleCantMakeItToTarget call, floored at 0.
    /// </summary>
    protected float _catchHeight = 1.4f;

    protected bool _tacklingEnabled = true;

    // Center is 1, left is 0 right is 2
    protected float _targetOffsetMultiplier = 1f;

    public bool CatchTestMode;  // Used in game to test putting players in right spot for catching
    public Transform _testJumpTransform; // Used to jump the players in the scene to see how high they get

    /// <summary>
    /// True once joystick input has set a heading for the carrier. RunToEndzone then extends the
    /// current heading instead of re-aiming at the endzone. SetActiveBallCarrier clears it.
    /// </summary>
    private bool _underJoystickControl;
    /// <summary>
    /// Keeps the CheckIfOpen loop alive. SlowToStop, Passed, QBScramble and PlayEnd clear it, and
    /// the loop then stops the wave animation.
    /// </summary>
    private bool _checkIfOpen;
    private bool _cantMakeItRunning;

    private GameObject _directionIndicator;

    /// <summary>
    /// Component lookups run in Awake so they exist before Start or OnSpawned use them.
    /// </summary>
    protected virtual void Awake() {
        this.InitialSetup();
        this.InitDebugElementVisibility();
    }

    protected virtual void Start() {
        // The setter also moves CatchLocationIndicator to this offset.
        this.CurrentCatchOffsetPosition = this.InitialCatchPosition;
        // Caches the first child SphereCollider's local centre and radius (scaled by its x scale)
        // for OnDrawGizmos. A player without a SphereCollider child throws here.
        SphereCollider _gizmoCollider = transform.GetComponentInChildren<SphereCollider>();
        this._gizmoColliderPos = _gizmoCollider.transform.localPosition + _gizmoCollider.center;
        this._gizmoColliderRadius = _gizmoCollider.radius * _gizmoCollider.transform.localScale.x;
    }

    // Called every time player is spawned from SpawnPool (needed since it would always spawn back into position)
    public virtual void OnSpawned(SpawnPool pool) {
        // Setting None before restarting the FSM means the first coroutine run is None, which
        // stops motion until another state is assigned.
        this.CurrentState = PlayerStates.None;
        this.StartFSM();
        if (this._footballInHandPos == null) {
            this.SetBallHand(this.Attributes.IsRightHanded);
        }
    }

    public virtual void OnDespawned(SpawnPool pool) {
        this.ResetToInitialSettings();
    }

    /// <summary>
    /// Puts a pooled player back in its spawn-ready form. That covers state, held ball, scale,
    /// colliders (inactive ones included, through the true argument) and render layer.
    /// </summary>
    protected virtual void ResetToInitialSettings() {
        this.CurrentState = PlayerStates.None;
        this.DespawnFootballInHand();
        this.transform.localScale = new Vector3(BaseScale, BaseScale, BaseScale);

        Collider[] PlayerColliders = this.transform.GetComponentsInChildren<Collider>(true);
        foreach (Collider t in PlayerColliders) {
            t.enabled = true;
        }

        // Quarterbacks get a different model layer from everyone else. The layer numbers are used
        // as given.
        if (this._attributes.Position == FP_PlayerAttributes.Positions.QB) {
            GT_Helpers.ChangePlayerModelLayer(this, 12);
        } else {
            GT_Helpers.ChangePlayerModelLayer(this, 8);
        }
    }

    void OnDestroy() {
    }

    /// <summary>
    /// Outside the editor, or when ShowStateText is off, removes the state label and hides the
    /// catch indicator's renderer. A player without a CatchIndicator child throws on the
    /// GetComponent call.
    /// </summary>
    private void InitDebugElementVisibility() {
        if (!Settings.Instance.ShowStateText || !Application.isEditor) {
            Transform _stateDisplayTransform = this.transform.FindChild("StatePivot");
            if (_stateDisplayTransform != null) {
                Destroy(_stateDisplayTransform.gameObject);
            }

            _stateDisplayTransform = this.transform.FindChild("CatchIndicator");

            _stateDisplayTransform.GetComponent<Renderer>().enabled = false;
        } else if (this.transform.tag == "OffensivePlayersss") {
            Transform _stateDisplayTransform = this.transform.FindChild("StatePivot");
            if (_stateDisplayTransform != null) {
                Destroy(_stateDisplayTransform.gameObject);
            }

            _stateDisplayTransform = this.transform.FindChild("CatchIndicator");

            _stateDisplayTransform.GetComponent<Renderer>().enabled = false;
        }
    }

    /// <summary>
    /// Gathers the sibling components that every state coroutine uses, plus the Rotator child,
    /// which is the model's turning pivot. Then it creates the direction indicator, which only
    /// offensive players get.
    /// </summary>
    protected virtual void InitialSetup() {
        this._avatar = this.GetComponent<FP_AvatarController>();
        this._attributes = this.GetComponent<FP_PlayerAttributes>();
        this._characterController = this.GetComponent<CharacterController>();
        this._motor = this.GetComponent<FP_Motor>();
        this._target = this.GetComponent<FP_Target>();
        this._routes = this.GetComponent<FP_Routes>();
        this.CurrentState = PlayerStates.None;
        this._pursuers = this.GetComponent<Pursuers>();
        this._rotator = this.transform.FindChild("Rotator");

        SpawnDirectionIndicator();
    }

    public void UpdateBallHandPosition() {
        this.SetBallHand(this._attributes.IsRightHanded);
    }

    /// <summary>
    /// Scans all descendants for the locator named for the chosen hand and stores that locator's
    /// parent. If several match, the last one wins; if none match, the field stays null.
    /// </summary>
    private void SetBallHand(bool isRightHand) {
        // Get all child tranforms
        // find the correct hand transform
        Transform[] allChildrenTransforms = this.transform.GetComponentsInChildren<Transform>();
        string handToSpawnFootballIn = isRightHand ? "R_Hand_Locator" : "L_Hand_Locator";
        this._footballInHandPos = null;
        foreach (Transform t in allChildrenTransforms) {
            if (t.name == handToSpawnFootballIn) {
                this._footballInHandPos = t.parent;
            }
        }
    }

    protected virtual void OnDrawGizmos() {
        Gizmos.DrawSphere(this._gizmoColliderPos + this.transform.position, this._gizmoColliderRadius);
        Gizmos.color = new Color(1f, 1f, 0f, 0.25f);
        Gizmos.DrawSphere(this.transform.position + new Vector3(0, 1, 0), 3f);
        Gizmos.color = Color.red;
    }

    #region FSM
    /// <summary>
    /// Stopping first ensures only one UpdateStates loop runs. StopCoroutine by name stops every
    /// coroutine started under that name.
    /// </summary>
    protected virtual void StartFSM() {
        StopFSM();
        this.StartCoroutine("UpdateStates");
    }

    public virtual void StopFSM() {
        this._fsmRunning = false;
        this.StopCoroutine("UpdateStates");
    }

    /// <summary>
    /// Each pass waits for the whole state coroutine to return before starting the next one. A new
    /// CurrentState therefore only takes effect once the running state's loop sees the change and
    /// exits, and any yields after its loop delay the next state. A state coroutine that returns
    /// while CurrentState still names it is simply started again.
    /// </summary>
    protected virtual IEnumerator UpdateStates() {
        this._fsmRunning = true;

        do {
            UpdateStateDisplay();

            // The enum name is used as the coroutine name, so each state is a method with exactly
            // that name.
            yield return StartCoroutine(this.CurrentState.ToString());

        } while (this._fsmRunning);

        yield return null;
    }

    /// <summary>
    /// The state label is refreshed every frame here as well as on each FSM pass, so mid-state
    /// changes show up without waiting for the next state.
    /// </summary>
    private void Update() {
        if (Application.isEditor) {
            this.CheckHotKeys();
        }
        UpdateStateDisplay();
    }

    /// <summary>
    /// Plays the idle animation and runs the motor with Idle arrival until the state changes.
    /// </summary>
    protected virtual IEnumerator Idle() {
        this._avatar.Idle(0, true);
        this._target.SetTarget(new Vector3(0, 0, 1));

        this._motor.MyArrivalType = FP_Motor.ArrivalType.Idle;

        while (this.CurrentState == PlayerStates.Idle) {
            _motor.UpdateMotor();

            yield return null;
        }
    }

    protected virtual IEnumerator FieldIdle() {
        this._avatar.FieldIdle();
        this._target.SetTarget(new Vector3(0, 0, 1));

        this._motor.MyArrivalType = FP_Motor.ArrivalType.None;
        while (this.CurrentState == PlayerStates.FieldIdle) {
            this._motor.UpdateMotor();
            yield return null;
        }
    }

    /// <summary>
    /// Stub states such as this one yield once and return. While the state stays the same,
    /// UpdateStates restarts them every frame.
    /// </summary>
    protected virtual IEnumerator ChaseBall() {
        yield return null;
    }

    protected virtual void RetargetChaseBall() {
    }

    // When a new ball is thrown up, run this script to update the retarget frequency
    protected virtual void RetargetCoverage(float refreashRate) {
    }

    protected virtual IEnumerator Coverage() {
        yield return null;
    }

    public virtual void SetDefenderAndZoneAssignments(
        DefenderAssignments.Cover cover, List<int> zoneAssignments) {

    }

    /// <summary>
    /// Force Retarget happens outside the update method to avoid ifs within the update cylcle
    /// Update(){
    ///     if(retargetCountDown <= 0f || forceRetarget){
    ///         Retarget
    ///     }
    /// }
    /// </summary>
    protected virtual void RetargetCoverReceiver(float refreshRate) {
    }

    protected virtual void ForceRetarget() {
        this._forceRetarget = true;
    }

    /// <summary>
    /// Chases the football's planar position with Impact arrival, so the player runs through the
    /// spot instead of easing in.
    /// </summary>
    protected virtual void RetargetTippedBall() {
        this._motor.MyArrivalType = FP_Motor.ArrivalType.Impact;
        this._target.SetTarget(GT_Helpers.MakePlanar(this._football.transform.position));
    }

    /// <summary>
    /// Starts the reach animation once the ball is within 5 units (squared distance 25). For
    /// example, a ball 4 units away gives 16 &lt; 25 and triggers it.
    /// </summary>
    protected virtual void CheckForCatch() {
        if (this._football == null) return;

        if ((this._football.transform.position - this.transform.position).sqrMagnitude < 25f) {
            this._avatar.CatchReach();
        }
    }

    protected virtual IEnumerator ChaseBallCarrier() {
        yield return null;
    }

    /// <summary>
    /// Offensive blocking. After a reaction delay, the player picks a defender to block and
    /// repeatedly aims at where that defender will be, then dives when close and moving the same
    /// way.
    /// </summary>
    protected virtual IEnumerator Block() {
        // With awareness 70 and varRange 10, the jittered awareness is 60 to 79. At exactly 70 the
        // wait is 0.1 + 0.3 × 0.4 = 0.22 s.
        yield return DelayReactionWithRandom(0.1f, 0.5f, 10);

        this._motor.DesiredFacingDirection = FP_Motor.DesiredFacingDirections.CurrentVelocity;
        this._motor.MyArrivalType = FP_Motor.ArrivalType.Impact;
        float lookAheadTime = 0;

        this.StartFootsteps();

        // 30% chance for LB to try to tackle the ball carrier...possible?
        if (UnityEngine.Random.value > 0.7f) {
            this._targetPlayerA = Team_Defense.Instance.LB;
        } else if (_attributes.Position == FP_PlayerAttributes.Positions.Receiver1) {
            _targetPlayerA = Team_Defense.Instance.X_DB;
        } else if (_attributes.Position == FP_PlayerAttributes.Positions.Receiver2) {
            _targetPlayerA = Team_Defense.Instance.Y_DB;
        } else if (_attributes.Position == FP_PlayerAttributes.Positions.Receiver3) {
            _targetPlayerA = Team_Defense.Instance.Y_DB;
        } else {
            this.TargetPlayerA = null;
        }

        // With no defender the state becomes FieldIdle, so the loop below is skipped and the FSM
        // moves on.
        if (this._targetPlayerA == null) {
            this.CurrentState = PlayerStates.FieldIdle;
        } else {
            _target._targetType = FP_Target.TargetTypes.WaypointTarget;
        }

        // Retarget interval from awareness. Awareness 100 gives 0.3 s, awareness 0 gives 0.9 s,
        // and awareness 80 gives 0.2 × 0.6 + 0.3 = 0.42 s.
        float retargetFrequencyRate = ((100 - this._attributes.Awareness) * 0.01f) * 0.6f + 0.3f;
        float retargetCountDown = 0f;

        this._forceRetarget = false;

        while (this._currentState == PlayerStates.Block) {
            if (retargetCountDown <= 0f || this._forceRetarget) {
                Vector3 toTarget = GT_Helpers.MakePlanar(this._targetPlayerA.transform.position - this.transform.position);
                float distance = toTarget.magnitude;

                // Lead time starts at the retarget interval and grows with distance. The extra
                // lead only applies when the two players' headings differ enough, so a defender
                // already running the same way is not over-led.
                lookAheadTime = retargetFrequencyRate;
                float dot = Vector3.Dot(this._motor.CurrentVelocity.normalized, this._targetPlayerA.Motor.CurrentVelocity.normalized);
                // Behind the defender (smaller z), any heading difference with dot below 0.85 adds
                // lead for the full distance. Ahead of the defender, only roughly crossing paths
                // (dot between -0.85 and 0.85) add lead, and for a third of the distance.
                if (this.transform.position.z < this._targetPlayerA.transform.position.z) {
                    if (dot < 0.85) {
                        lookAheadTime += AdjustedTime(distance);
                    }
                } else {
                    if (dot < 0.85 && dot > -0.85) {
                        lookAheadTime += AdjustedTime(distance * 0.33f);
                    }
                }

                // The aim point is the defender's position plus its planar velocity times the lead
                // time. At 6 units/s with 0.6 s of lead, that is 3.6 units ahead of the defender.
                this._target.SetTarget(new WayPoint(WayPoint.WayPointTypes.End,
                    this._targetPlayerA.transform.position + GT_Helpers.MakePlanar(this._targetPlayerA.Motor.CurrentVelocity) * lookAheadTime,
                     0.95f));
                retargetCountDown = retargetFrequencyRate;

                // Dives only when within a random 2 to 2.5 units, moving nearly parallel (dot
                // above 0.8), and while the defender is chasing the ball carrier.
                if (distance < UnityEngine.Random.Range(2f, 2.5f) && dot > 0.8f &&
                this._targetPlayerA.CurrentState == PlayerStates.ChaseBallCarrier) {
                    this.CurrentState = PlayerStates.DiveBlock;
                }
            }

            if (this._stateDisplayTextMesh) {
                this._stateDisplayTextMesh.text = this._motor.DesiredFacingDirection.ToString();
            }
            retargetCountDown -= Time.deltaTime;
            this._motor.UpdateMotor();

            yield return null;
        }
    }

    // No Control - Takes over Joystick Control of Player
    protected virtual IEnumerator DiveBlock() {
        // The look-ahead is applied to the normalized velocity, so the dive aims a fixed 1.8 to 2
        // units ahead of the defender whatever its speed.
        float lookAheadTime = UnityEngine.Random.Range(1.8f, 2f);
        if (this._targetPlayerA == null) {
            yield break;
        }

        Vector3 defenderVelocity = this._targetPlayerA.Motor.CurrentVelocity;
        Vector3 futureDefenderPos = (defenderVelocity.normalized * lookAheadTime) + this._targetPlayerA.transform.position;
        Vector3 diveDir = futureDefenderPos - this.transform.position;

        this._motor.DiveStart(diveDir.normalized);

        AudioController.Play("JukeVoice", this.transform);
        AudioController.Play("JukeMovement", this.transform);

        yield return null;
        // leaveGroundAttempts counts frames the player stays grounded after the dive starts. On
        // the fourth such frame, and every grounded frame after it, DiveSlowToStop is raised so
        // HandleDiveSlowToStop can stand the player up.
        bool hasLeftTheGround = false;
        int maxLeaveGroundAttempts = 3;
        int leaveGroundAttempts = 0;

        while (this.CurrentState == PlayerStates.DiveBlock) {
            if (hasLeftTheGround == false) {
                if (_characterController.isGrounded == false) {
                    hasLeftTheGround = true;
                } else {
                    leaveGroundAttempts++;
                }
            } else if (_characterController.isGrounded) {
                this._motor.SpecialMove = FP_Motor.SpecialMoves.None;
                this._motor.MyArrivalType = FP_Motor.ArrivalType.GroundIdle;
            }

            if (leaveGroundAttempts > maxLeaveGroundAttempts) {
                this.HandlePlayerAction(PlayerActions.DiveSlowToStop);
            }

            this._motor.UpdateMotor();

            yield return null;
        }

        // Clears the dive settings however the state was left, so the next state starts with a
        // plain motor.
        this._motor.SpecialMove = FP_Motor.SpecialMoves.None;
        this._motor.MyArrivalType = FP_Motor.ArrivalType.None;
    }

    /// <summary>
    /// Runs the tackle: it takes away control, pushes the player along the tackler's direction at
    /// 85% of the tackler's speed, and picks the front or back fall animation. It reports the
    /// carrier down after 0.6 s.
    /// </summary>
    protected virtual IEnumerator Tackled() {
        InputController.Instance.CurrentState = InputController.ControlStates.None;
        this.GetComponentInChildren<TrailRenderer>().enabled = false;
        this._beenTackled = true;
        InputController.Instance.StartVibratePhone(InputController.VibrateDurations.Long);

        this._motor.GetTackledStart(this._collidingPlayer._motor.CurrentVelocity.normalized, this._collidingPlayer._motor.CurrentVelocity.magnitude * 0.85f);

        // The dot of the two facing directions is 0 or more when both face roughly the same way,
        // which selects the Front animation; otherwise Back is used.
        float dot = Vector3.Dot(this._rotator.forward, this._collidingPlayer._rotator.forward);
        DownAndDistanceController.Instance.ForwardProgressTackleStarted();

        if (dot >= 0) {
            this._avatar.GetTackled(HelperStructs.Directions.Front);
        } else {
            this._avatar.GetTackled(HelperStructs.Directions.Back);
        }

        // The first 0.6 s loop delays the Down report. The state can still change during it, in
        // which case the carrier check below runs early.
        float BlowWhistleTimer = Time.time + 0.6f;

        while (this.CurrentState == PlayerStates.Tackled
        && Time.time < BlowWhistleTimer) {

            _motor.UpdateMotor();

            yield return null;
        }

        // Blow Whistle
        // Pros - can't forward progress after being tackled
        // Cons - Doesn't account for people who were already being tackled. just tripped over someone.
        if (this._isBallCarrier) {
            // This should only be sent once - If ball carrier - put player on ground
            Messenger.ReportBallCarrierEvent(Messenger.BallCarrierEvents.Down, this);
        }

        while (this.CurrentState == PlayerStates.Tackled) {

            _motor.UpdateMotor();

            yield return null;
        }

        this._motor.SpecialMove = FP_Motor.SpecialMoves.None;

        yield return null;
    }



    protected virtual IEnumerator GetTrucked() {
        yield return null;
    }

    protected virtual IEnumerator MissTackle() {

        yield return null;
    }

    /// <summary>
    /// Maps distance to extra lead time, linear from 0 at distance 0 to 0.8 s at distance 10 and
    /// beyond. For example, distance 5 gives 0.4 s and distance 20 is clamped to 0.8 s.
    /// </summary>
    protected virtual float AdjustedTime(float distance) {
        return 0.8f * ((Mathf.Clamp(distance, 0, 10)) / 10f);
    }

    /// <summary>
    /// Parks the player. Motor processing is switched off while in None, so UpdateMotor only runs
    /// if something else turns ProcessMotor back on, and it is restored to true when the state
    /// changes.
    /// </summary>
    protected virtual IEnumerator None() {
        this._motor.MyArrivalType = FP_Motor.ArrivalType.None;
        if (this._motor.enabled) {
            this._motor.StopMotion();
        }
        this._motor.ProcessMotor = false;
        while (this.CurrentState == PlayerStates.None) {
            if (this._motor.ProcessMotor) {
                this._motor.UpdateMotor();
            }
            yield return null;
        }
        this._motor.ProcessMotor = true;
    }

    /// <summary>
    /// Ball-carrier run. The carrier periodically retargets toward the endzone or along the
    /// joystick heading, resumes a straight line after a special move ends, and slows sharply while
    /// running backwards.
    /// </summary>
    protected virtual IEnumerator RunToEndzone() {
        this.SetActiveBallCarrier(true);
        this.EnableDirectionIndicator(true);


        this._motor.DesiredFacingDirection = FP_Motor.DesiredFacingDirections.CurrentVelocity;
        this._motor.MyArrivalType = FP_Motor.ArrivalType.Impact;
        yield return new WaitForSeconds(0.1f);
        // The interval comes from GT_Helpers.RangeValue between 1.5 and 2.5 s, keyed on 100 minus
        // awareness.
        float retargetFrequencyRate = GT_Helpers.RangeValue(1.5f, 2.5f, 100f - (float)this._attributes.Awareness);
        float retargetCountDown = 0f;
        bool specialMoveEnded = false;

        Vector3 cachedDirection = Vector3.zero;

        FP_Motor.SpecialMoves lastSpecialMove = FP_Motor.SpecialMoves.None;

        this.StartFootsteps();
        AudioController.Play("BreathingLoop");

        this.SetTargetStraightAhead();

        while (this.CurrentState == PlayerStates.RunToEndzone) {
            // A special move starting or ending forces an immediate retarget. The facing at the
            // start of a move is cached, so after the move the carrier keeps running along that
            // original line.
            if (lastSpecialMove != this._motor.SpecialMove) {
                if (this._motor.SpecialMove == FP_Motor.SpecialMoves.None) {
                    specialMoveEnded = true;
                }
                if (lastSpecialMove == FP_Motor.SpecialMoves.None) {
                    cachedDirection = this._rotator.forward;
                }
                retargetCountDown = 0f;
                lastSpecialMove = this._motor.SpecialMove;
            }

            // Near the goal line (z above 49.8) the carrier retargets every frame.
            if (transform.position.z > 49.8f) {
                retargetCountDown = 0f;
            }


            if (retargetCountDown <= 0f) {
                if (this._motor.SpecialMove == FP_Motor.SpecialMoves.None) {

                    // Automatic retargeting is skipped while a finger is on the screen, so the
                    // player's touch steering is not overwritten.
                    if (Input.touchCount == 0 && !specialMoveEnded) {
                        if (this._underJoystickControl) {
                            SetTargetBeyondCurrentTarget();
                        } else {
                            SetTargetToEndzone();
                        }
                    }
                    if (specialMoveEnded) {
                        specialMoveEnded = false;
                        SetDistantTarget(cachedDirection, 100f);
                    }
                    this.UpdateInputDirection();
                }
                retargetCountDown = retargetFrequencyRate;
            }

            retargetCountDown -= Time.deltaTime;

            // Running back toward the carrier's own side faster than 3 units/s applies -80 to
            // speed, acceleration and agility. The mods go back to 0 only if they were negative,
            // so positive mods set elsewhere are left alone.
            if (this._motor.CurrentVelocity.z < -3f) {
                Attributes.SpeedMod = -80f;
                Attributes.AccelerationMod = -80f;
                Attributes.AgilityMod = -80f;
            } else {
                if (Attributes.SpeedMod < 0) {
                    Attributes.SpeedMod = 0f;
                    Attributes.AccelerationMod = 0f;
                    Attributes.AgilityMod = 0f;
                }
            }
            this._motor.UpdateMotor();

            yield return null;
        }

        // Runs once the state changes, ending the breathing loop and the catch pose.
        AudioController.Stop("BreathingLoop");

        this._avatar.CatchReset();
    }

    /// <summary>
    /// Aims 30 units along the model's current facing.
    /// </summary>
    public void SetTargetStraightAhead() {
        SetDistantTarget(this.Rotator.forward, 30f);
    }

    /// <summary>
    /// Keeps the current heading but pushes the target 30 units out, so the carrier does not stop
    /// at a nearby target.
    /// </summary>
    public void SetTargetBeyondCurrentTarget() {
        Vector3 towardTarget = (this._target.TargetPos() - transform.position).normalized;
        SetDistantTarget(towardTarget.normalized, 30f);
    }

    /// <summary>
    /// Aims 3 to 8 units past the endzone line at the carrier's current x. Near the goal line there
    /// is a 60% chance of a random x between -20 and 20, and otherwise the carrier runs 30 units
    /// straight ahead.
    /// </summary>
    public void SetTargetToEndzone() {
        float endZonePos = DownAndDistanceController.EndzoneLine + UnityEngine.Random.Range(3f, 8f);
        Vector3 endzoneTargetPos = transform.position; endzoneTargetPos.z = endZonePos;

        if (transform.position.z > 49.8f) { // If about to score
            if (UnityEngine.Random.value < 0.6f) {// Either run sideways or turn around a bit
                endzoneTargetPos.x = UnityEngine.Random.Range(-20, 20f);
            } else {
                this.SetDistantTarget(this.Rotator.forward, 30f);
                return;
            }
        }
        this._target.SetTarget(new WayPoint(WayPoint.WayPointTypes.End, endzoneTargetPos, 0));
    }

    /// <summary>
    /// Places the target at position plus direction times distance, flattened with MakePlanar. For
    /// example, facing +z at (2,0,10) with distance 30 gives about (2,0,40).
    /// </summary>
    public void SetDistantTarget(Vector3 direction, float distance) {
        this._target.SetTarget(
            new WayPoint(WayPoint.WayPointTypes.End,
            GT_Helpers.MakePlanar(direction * distance + transform.position),
            100), Color.red);
    }

    /// <summary>
    /// Aims at x = 0, 5 units beyond the endzone line.
    /// </summary>
    public void SetTouchdownTarget() {
        float goLineDist = DownAndDistanceController.EndzoneLine + 5f;
        this._target.SetTarget(
            new WayPoint(WayPoint.WayPointTypes.End, new Vector3(0, 0, goLineDist), 25));
    }

    /// <summary>
    /// Simpler carrier run, which only retargets straight down the field at the carrier's own x, 1
    /// unit past the endzone line. The second facing assignment leaves it on DownField.
    /// </summary>
    protected virtual IEnumerator RunToEndzoneOld() {
        this.SetActiveBallCarrier(true);

        this._motor.DesiredFacingDirection = FP_Motor.DesiredFacingDirections.CurrentVelocity;
        this._motor.DesiredFacingDirection = FP_Motor.DesiredFacingDirections.DownField;
        this._motor.MyArrivalType = FP_Motor.ArrivalType.Impact;
        yield return new WaitForSeconds(0.1f);
        // The interval here is ((100 − awareness) × 0.1) × 0.5, so awareness 80 retargets every
        // 1.0 s and awareness 100 every frame.
        float retargetFrequencyRate = ((100 - this._attributes.Awareness) * 0.1f) * 0.5f;
        float retargetCountDown = 0f;

        FP_Motor.SpecialMoves lastSpecialMove = FP_Motor.SpecialMoves.None;

        this.StartFootsteps();
        AudioController.Play("BreathingLoop");

        while (this.CurrentState == PlayerStates.RunToEndzone) {

            if (lastSpecialMove != this._motor.SpecialMove) {
                retargetCountDown = 0f;
                lastSpecialMove = this._motor.SpecialMove;
            }


            if (retargetCountDown <= 0f) {
                float endZonePos = DownAndDistanceController.EndzoneLine + 1f;
                this._target.SetTarget(
                    new WayPoint(WayPoint.WayPointTypes.End,
                    new Vector3(this.transform.position.x,
                    0,
                    endZonePos),
                     100));
                retargetCountDown = retargetFrequencyRate;
            }
            retargetCountDown -= Time.deltaTime;
            this._motor.UpdateMotor();
            yield return null;
        }

        AudioController.Stop("BreathingLoop");

        this._avatar.CatchReset();
    }

    /// <summary>
    /// Restarts the footstep loop tied to the current state. It stops by itself when the player
    /// leaves that state.
    /// </summary>
    public void StartFootsteps() {
        this.StopCoroutine("RunningFootsteps");
        this.StartCoroutine("RunningFootsteps", this.CurrentState);
    }

    /// <summary>
    /// Cycles footstep clips 1 to 6 in order from a random start, every 0.26 to 0.34 s. During
    /// special moves no clip plays, but the timing continues.
    /// </summary>
    private IEnumerator RunningFootsteps(PlayerStates enterState) {
        // The integer overload excludes the upper bound, so the start is 1 to 6. It is advanced
        // before playing, so a start of 6 plays clip 1 first.
        int currentStep = UnityEngine.Random.Range(1, 7);

        while (this.CurrentState == enterState) {
            if (this._motor.SpecialMove == FP_Motor.SpecialMoves.None) {
                if (currentStep < 6) {
                    currentStep++;
                } else {
                    currentStep = 1;
                }
                AudioController.Play("Footstep" + currentStep, this.transform, 0.7f);
            }

            yield return new WaitForSeconds(UnityEngine.Random.Range(0.26f, 0.34f));
        }

        yield return null;
    }

    protected virtual IEnumerator FaceQB() {
        print("In FAcing QB");
        this._motor.DesiredFacingDirection = FP_Motor.DesiredFacingDirections.LineOfScrimmage;
        this._motor.MyArrivalType = FP_Motor.ArrivalType.FaceQB;
        do {
            this._motor.UpdateMotor();
            yield return null;
        } while (this.CurrentState == PlayerStates.FaceQB);
    }

    /// <summary>
    /// Eases to a stop, then ends the open check that RunRoute started.
    /// </summary>
    protected virtual IEnumerator SlowToStop() {
        this._motor.MyArrivalType = FP_Motor.ArrivalType.SlowToStop;
        do {
            this._motor.UpdateMotor();
            yield return null;
        } while (this.CurrentState == PlayerStates.SlowToStop);
        this._checkIfOpen = false;
    }

    /// <summary>
    /// Route running: starts footsteps and the open check, clears the catch offset, and heads to
    /// the route's first waypoint. RouteTargetReached advances through the rest.
    /// </summary>
    protected virtual IEnumerator RunRoute() {
        this.StartFootsteps();
        this.StartCoroutine(this.CheckIfOpen());
        this._motor.DesiredFacingDirection = FP_Motor.DesiredFacingDirections.CurrentVelocity;

        this.CurrentCatchOffsetPosition = Vector3.zero;

        this._motor.MyArrivalType = FP_Motor.ArrivalType.PassThrough;
        this._motor.StopMotion();

        this._routes.ResetRoute();
        WayPoint wp = this._routes.NextWayPoint();
        this._target.SetTarget(wp);

        while (this.CurrentState == PlayerStates.RunRoute) {
            this._motor.UpdateMotor();
            yield return null;
        }
    }

    /// <summary>
    /// Updates the open or covered wave every 0.5 s, the first time after 1 s. A squared threshold
    /// of 10 means any defender within about 3.16 units counts as covering.
    /// </summary>
    protected virtual IEnumerator CheckIfOpen() {
        float checkTimerFreq = 0.5f;
        float checkTimer = 1f;
        float SqrMagToBeOpen = 10;
        this._checkIfOpen = true;
        while (this._checkIfOpen) {
            checkTimer -= Time.deltaTime;

            if (checkTimer <= 0f) {
                checkTimer = checkTimerFreq;
                if (AmIOpen(this, SqrMagToBeOpen)) {
                    this._avatar.ImOpen(true);
                } else {
                    this._avatar.ImOpen(false);
                }
            }
            yield return null;
        }
        this._avatar.StopWave();
    }

    /// <summary>
    /// Calls StopExcessiveMotion on three separate frames, the last after 0.1 s, so animation
    /// started in between is also stopped.
    /// </summary>
    protected override IEnumerator PlaySelection() {
        this._avatar.StopExcessiveMotion();
        yield return null;
        this._avatar.StopExcessiveMotion();
        yield return new WaitForSeconds(0.1f);
        this._avatar.StopExcessiveMotion();
    }

    protected virtual IEnumerator Snap() {
        yield return null;
    }

    protected virtual IEnumerator QBPass() {
        yield return null;
    }

    /// <summary>
    /// Resets the player for the next snap. It clears ball-carrier, tackle and held-ball state,
    /// straightens the rotator, and after short waits stops motion, resets the route and restores
    /// the stance before idling.
    /// </summary>
    protected virtual IEnumerator PreSnap() {
        this._avatar.ForcePreSnapStance(21);

        this.SetActiveBallCarrier(false);
        this._beenTackled = false;
        this._tacklingEnabled = true;

        this.DespawnFootballInHand();

        this._motor.DesiredFacingDirection = FP_Motor.DesiredFacingDirections.DownField;

        this._rotator.localRotation = Quaternion.identity;
        this._rotator.localRotation = Quaternion.Euler(0, 0, 0);

        yield return new WaitForSeconds(0.1f);
        this._motor.StopMotion();
        this._routes.ResetRoute();

        // The look direction has z 50 and a y equal to the player's x position.
        Quaternion rot = Quaternion.LookRotation(new Vector3(0, this.transform.position.x, 50.0f));
        this.transform.rotation = rot;

        yield return new WaitForSeconds(0.25f);

        yield return null;
        this._motor.MyArrivalType = FP_Motor.ArrivalType.Idle;
        this._motor.StopMotion();
        this._avatar.ResetReactions();
        this._avatar.ForcePreSnapStance(21);

        while (this.CurrentState == PlayerStates.PreSnap) {
            this._motor.UpdateMotor();
            yield return null;
        }
    }

    /// <summary>
    /// Test setup that puts the player 3 units past the line of scrimmage facing back, and calls
    /// the JumpTest hook every frame.
    /// </summary>
    protected virtual IEnumerator TestCatch() {
        print("TESTCATCHMODE");
        this.transform.FindChild("Rotator").transform.rotation = Quaternion.identity;
        this.transform.position = new Vector3(0, 0, DownAndDistanceController.Instance.LineOfScrimmage + 3);
        this._motor.StopMotion();
        Quaternion rot = Quaternion.LookRotation(new Vector3(0, this.transform.position.x, -50f));
        this.transform.rotation = rot;

        this._motor.MyArrivalType = FP_Motor.ArrivalType.Idle;
        while (this.CurrentState == PlayerStates.TestCatch) {
            this.JumpTest();
            this._motor.UpdateMotor();
            yield return null;
        }
    }

    protected virtual void JumpTest() {

    }

    protected virtual IEnumerator DiveTackle() {
        yield return null;
    }

    /// <summary>
    /// Dive for the ball. It does nothing without a thrown football. It takes control from input
    /// and dives toward where the ball will be in 0.4 s.
    /// </summary>
    protected virtual IEnumerator DiveCatch() {
        if (this._football == null) {
            yield break;
        }

        Messenger.ReportTutorialEvent(Messenger.TutorialEvents.Dive, null, this);

        InputController.Instance.CurrentState = InputController.ControlStates.None;
        // The prediction is linear, with no gravity. A ball at (0,3,10) moving at (0,-2,-15) is
        // predicted at (0,2.2,4).
        Vector3 futureBallPos = FutureRigidBodyPos(_football.GetComponent<Rigidbody>(), 0.4f);
        Vector3 toFutureBall = futureBallPos - this.transform.position;

        this._motor.DiveStart(toFutureBall.normalized);

        AudioController.Play("JukeVoice", this.transform);
        AudioController.Play("JukeMovement", this.transform);

        yield return null;
        bool hasLeftTheGround = false;

        while (this.CurrentState == PlayerStates.DiveCatch) {
            if (hasLeftTheGround == false) {
                if (_characterController.isGrounded == false) {
                    hasLeftTheGround = true;
                }
            } else if (_characterController.isGrounded) {
                this._avatar.CatchReset();
                this._motor.SpecialMove = FP_Motor.SpecialMoves.None;
                this._motor.MyArrivalType = FP_Motor.ArrivalType.GroundIdle;
            }

            this._motor.UpdateMotor();

            yield return null;
        }

        this._avatar.CatchReset();
        this._motor.SpecialMove = FP_Motor.SpecialMoves.None;
    }

    /// <summary>
    /// Post-play reaction on the spot. The player slows to a stop (until HandleSlowedToStop), waits
    /// up to 0.1 s, waits to be standing, then plays a reaction.
    /// </summary>
    protected virtual IEnumerator ReactInPlace() {
        this._hasSlowedDown = false;
        this._motor.MyArrivalType = FP_Motor.ArrivalType.SlowToStop;
        this._motor.DesiredFacingDirection = FP_Motor.DesiredFacingDirections.CurrentVelocity;

        while (_hasSlowedDown == false && this.CurrentState == PlayerStates.ReactInPlace) {
            this._motor.UpdateMotor();
            yield return null;
        }

        this._motor.MyArrivalType = FP_Motor.ArrivalType.None;

        // Simulate a slight delay before reacting so not all react at the same time
        float delayReact = UnityEngine.Random.value * 0.1f;
        while (delayReact > 0) {
            delayReact -= Time.deltaTime;
            this._motor.UpdateMotor();
            yield return null;
        }

        while (this._avatar.isStanding == false && this.CurrentState == PlayerStates.ReactInPlace) {
            this._motor.UpdateMotor();
            yield return null;
        }

        if (this.CurrentState == PlayerStates.ReactInPlace) {
            ReactionController.ReactionTypes reactType = ReactionController.Instance.GetReaction(this);
            // Only the ball carrier keeps a touchdown reaction, and first-down reactions become
            // generic for everyone.
            if (reactType == ReactionController.ReactionTypes.GoodTouchdown && !this._isBallCarrier) {
                reactType = ReactionController.ReactionTypes.GoodGeneric;
            }

            if (reactType == ReactionController.ReactionTypes.GoodFirstDown) {
                reactType = ReactionController.ReactionTypes.GoodGeneric;
            }

            this._avatar.React(reactType, true);
        }

        while (this.CurrentState == PlayerStates.ReactInPlace) {
            this._motor.UpdateMotor();
            yield return null;
        }
        yield return null;
    }

    protected virtual IEnumerator ReactionSpotlight() {
        this._hasSlowedDown = false;
        this._motor.MyArrivalType = FP_Motor.ArrivalType.SlowToStop;
        yield return null;
    }

    /// <summary>
    /// Post-play reaction that walks to a spot. After stopping and standing, it heads to
    /// ReactionController's destination. HandleTargetReached turns it into ReactInPlace on arrival.
    /// </summary>
    protected virtual IEnumerator ReactGoToPoint() {
        this._hasSlowedDown = false;

        this._motor.MyArrivalType = FP_Motor.ArrivalType.SlowToStop;

        while (_hasSlowedDown == false && this.CurrentState == PlayerStates.ReactGoToPoint) {
            this._motor.UpdateMotor();
            yield return null;
        }

        while (this._avatar.isStanding == false && this.CurrentState == PlayerStates.ReactGoToPoint) {
            this._motor.UpdateMotor();
            yield return null;
        }


        // The destination is set even when the state has already changed.
        Vector3 reactionDestination = ReactionController.Instance.GetReactionDestination(this);
        this._target.SetTarget(new WayPoint(WayPoint.WayPointTypes.End, reactionDestination, 0f));

        if (this.CurrentState == PlayerStates.ReactGoToPoint) {
            ReactionController.ReactionTypes reactType = ReactionController.Instance.GetReaction(this);
            if (reactType == ReactionController.ReactionTypes.GoodTouchdown && !this._isBallCarrier) {
                reactType = ReactionController.ReactionTypes.GoodGeneric;
            }

            this._avatar.React(reactType, false);

            // Calculate WalkTime
            float distance = Vector3.Distance(this.transform.position, reactionDestination);
            float walkingSpeed = 4.2f; // how fast are players walking
            float walkTime = distance / walkingSpeed;

            this._motor.DesiredFacingDirection = FP_Motor.DesiredFacingDirections.CurrentVelocity;
            this._motor.MyArrivalType = FP_Motor.ArrivalType.OnTime;

            this._motor.ArrivalTime = Time.time + walkTime + UnityEngine.Random.Range(walkTime * 0.8f, walkTime * 1.2f);
        } else {
            Debug.Log("Setting arrivalTYpe to None: " + gameObject.name);
            this._motor.MyArrivalType = FP_Motor.ArrivalType.None;
        }

        while (this.CurrentState == PlayerStates.ReactGoToPoint) {
            this._motor.UpdateMotor();
            yield return null;
        }

        yield return null;

    }

    /// <summary>
    /// Ends a diving catch. The state goes to None after 0.6 s, or sooner once grounded and slower
    /// than 2 units/s, and the carrier is then reported down.
    /// </summary>
    protected virtual IEnumerator DiveReceptionEndPlay() {
        float delayTimer = 0.6f;

        while (this.CurrentState == PlayerStates.DiveReceptionEndPlay) {
            delayTimer -= Time.deltaTime;
            if (delayTimer < 0) {
                this.CurrentState = PlayerStates.None;
            }

            if (_characterController.isGrounded) {
                this._motor.SpecialMove = FP_Motor.SpecialMoves.None;
                this._motor.MyArrivalType = FP_Motor.ArrivalType.GroundIdle;
                if (this._motor.CurrentVelocity.magnitude < 2) {
                    this.CurrentState = PlayerStates.None;
                }
            }

            // This loop yields before updating the motor, so the state checks run on the position
            // from the previous frame.
            yield return null;

            this._motor.UpdateMotor();
        }
        this._motor.SpecialMove = FP_Motor.SpecialMoves.None;
        Messenger.ReportBallCarrierEvent(Messenger.BallCarrierEvents.Down, this);
        // Because UpdateStates waits for this coroutine, the next state's coroutine starts about 1
        // s later.
        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// Jumps and, on landing, returns to the state active before the jump, taken from _prevState at
    /// entry. Ending the jump any other way skips that return.
    /// </summary>
    protected virtual IEnumerator Jump() {
        PlayerStates tempState = this._prevState;
        this._motor.Jump();

        this._motor.MyArrivalType = FP_Motor.ArrivalType.Maintain;

        bool hasLeftTheGround = false;

        while (this.CurrentState == PlayerStates.Jump) {
            if (hasLeftTheGround == false) {
                if (_characterController.isGrounded == false) {
                    hasLeftTheGround = true;

                }
            } else if (_characterController.isGrounded) {
                this._motor.SpecialMove = FP_Motor.SpecialMoves.None;
                this.CurrentState = tempState;
            }

            this._motor.UpdateMotor();

            yield return null;
        }

        yield return null;
    }
    #endregion

    /// <summary>
    /// Linear extrapolation of a rigidbody's position, ignoring gravity and drag.
    /// </summary>
    private Vector3 FutureRigidBodyPos(Rigidbody rBody, float futureTime) {
        return rBody.transform.position + (rBody.velocity * futureTime);
    }

    private Vector3 FuturePlayerPosition(float futureTime) {
        return this.transform.position + ((_motor.CurrentVelocity) * futureTime);
    }

    public void RemoveSelfFromTeam() {
        Destroy(this.gameObject);
    }

    public void SetCurrentState(PlayerStates state) {
        this.CurrentState = state;
    }

    /// <summary>
    /// On reaching a route waypoint: an End waypoint finishes the route with SlowToStop, and any
    /// other type moves on to the next waypoint.
    /// </summary>
    public void RouteTargetReached() {
        if (this._target.WayPointTarget.WayPointType == WayPoint.WayPointTypes.End) {
            this.CurrentState = PlayerStates.SlowToStop;
        } else {
            WayPoint wp = this._routes.NextWayPoint();
            this._target.SetTarget(wp);
        }
    }

    /// <summary>
    /// World yaw of the model's pivot in degrees, between 0 and 360.
    /// </summary>
    public float FacingAngle() {
        return this.Rotator.rotation.eulerAngles.y;
    }

    #region PlayerEvents
    /// <summary>
    /// Starts the coroutine named "Handle" plus the action name. While _cantMakeItRunning is set,
    /// repeated CantMakeItToTarget actions are ignored.
    /// </summary>
    public virtual void HandlePlayerAction(PlayerActions playerAction) {

        // Do not allow players who can't make it to their target to be able to call this multiple times for infinity line problems
        if (playerAction == PlayerActions.CantMakeItToTarget && this._cantMakeItRunning) {
            print("Stupid Player");
            return;
        }

        StartCoroutine("Handle" + playerAction.ToString());
    }

    protected virtual IEnumerator HandleGetTruckedSlideStop() {

        yield return null;
    }

    protected virtual IEnumerator HandleGetTackledSlideStop() {

        yield return null;
        CurrentState = PlayerStates.None;

    }

    /// <summary>
    /// Ends a dive that never left the ground, but only during the RunToEndzone phase. Offensive
    /// blockers stand and go back to Block; players without the offensive tag stand and chase the
    /// carrier.
    /// </summary>
    protected virtual IEnumerator HandleDiveSlowToStop() {
        if (this.transform.tag == "OffensivePlayer") {
            if(GameplayController_Base.Instance.PlayRunningState == GameplayController_Base.PlayRunningStates.RunToEndzone
                && CurrentState == PlayerStates.DiveBlock) {
                    CurrentState = PlayerStates.Block;
                    _avatar.StandUp(1);

            }
        } else if(GameplayController_Base.Instance.PlayRunningState == GameplayController_Base.PlayRunningStates.RunToEndzone) {
                _avatar.StandUp(1);
                CurrentState = PlayerStates.ChaseBallCarrier;
        }

        yield return null;
    }


    // Always use this for debugging
    private void LogPlayer(string playerName, string debugMsg, bool playDebugSound = false) {
        if (this.gameObject.name.Contains(playerName)) {
            if (playDebugSound) {
                Debug.Log("Play Here!B");
                AudioController.Play("DebugError");
            }
            Debug.Log(debugMsg);
        }
    }

    /// <summary>
    /// Marks the stop that the React states wait for. Arrivals in other states are ignored.
    /// </summary>
    protected virtual IEnumerator HandleSlowedToStop() {
        if (this.CurrentState == PlayerStates.ReactGoToPoint ||
            this.CurrentState == PlayerStates.ReactInPlace ||
            this.CurrentState == PlayerStates.ReactSpotlight ||
            this.CurrentState == PlayerStates.ReactGoToPoint) {
            this._hasSlowedDown = true;
        }

        yield return null;
    }

    /// <summary>
    /// Each call lowers the catch height by 0.2. Starting from 1.4, around six calls bring it to
    /// about 0.2, and the player then switches to Impact arrival and runs through the target.
    /// </summary>
    protected virtual IEnumerator HandleCantMakeItToTarget() {
        this._catchHeight = Mathf.Max(this._catchHeight - 0.2f, 0);
        yield return DelayReactionWithRandom(0.0f, 0.5f, 10);
        if (this._catchHeight <= 0.2f) {
            this._motor.MyArrivalType = FP_Motor.ArrivalType.Impact;
        }
        yield return null;
    }

    /// <summary>
    /// Arrival handling by state. Chasing and coverage states retarget, ReactGoToPoint becomes
    /// ReactInPlace, and QBPass becomes RunToEndzone. Reassigning PreSnap keeps the state but sets
    /// _prevState to PreSnap.
    /// </summary>
    protected virtual IEnumerator HandleTargetReached() {
        switch (this.CurrentState) {
            case PlayerStates.ChaseBall:
                break;
            case PlayerStates.RunToEndzone:
                break;
            case PlayerStates.ChaseBallCarrier:
                ForceRetarget();
                break;
            case PlayerStates.Tackled:

                break;
            case PlayerStates.ReactGoToPoint:
                CurrentState = PlayerStates.ReactInPlace;
                break;
            case PlayerStates.Coverage:
                ForceRetarget();
                break;
            case PlayerStates.PreSnap:
                CurrentState = PlayerStates.PreSnap;
                break;
            case PlayerStates.QBPass:
                CurrentState = PlayerStates.RunToEndzone;
                break;
        }
        yield return null;
    }

    private void OnCollisionEnter(Collision collision) {

    }

    void OnTriggerEnter(Collider otherCollider) {
        HandleTriggerEnter(otherCollider);
    }

    /// <summary>
    /// Routes trigger contacts by tag: footballs go to catch handling, and players of either side
    /// go to player handling. Other tags are ignored.
    /// </summary>
    public virtual void HandleTriggerEnter(Collider otherCollider) {
        if (otherCollider.tag == "Football") {
            this.HandleFootballTrigger(otherCollider);
            return;
        }

        if (otherCollider.tag == "OffensivePlayer") {
            this.HandlePlayerTrigger(otherCollider);
            return;
        }

        if (otherCollider.tag == "DefensivePlayer") {
            this.HandlePlayerTrigger(otherCollider);
            return;
        }
    }


    protected virtual void HandlePlayerTrigger(Collider otherCollider) {
    }

    /// <summary>
    /// Quarterbacks, identified by the transform name "QB", ignore the ball. For everyone else,
    /// clearing DelaySwitchStateRunning ends a pending delayed switch from Passed early, and only a
    /// live ball enters the catch contest.
    /// </summary>
    protected virtual void HandleFootballTrigger(Collider otherCollider) {
        // The QB never catches
        if (this.transform.name == "QB") {
            return;
        }
        this.DelaySwitchStateRunning = false;

        Football _football = otherCollider.GetComponent<Football>();

        if(_football.BallIsLive){
        _football.SetTrailsOff();
        CatchDecider.Instance.AddPlayerToCompetingPlayers(this, _football);
        }
    }

    /// <summary>
    /// Makes this player the ball carrier. A diving catch ends through DiveReceptionEndPlay; any
    /// other catch starts the run, unless the dive-end state is already running. The catch event is
    /// then reported.
    /// </summary>
    public virtual void CaughtPass() {
        AudioController.Play("Catch", this.transform.position, this.transform);
        this.SetActiveBallCarrier(true);

        if (this.CurrentState == PlayerStates.DiveCatch || this.CurrentState == PlayerStates.DiveTackle) {
            this.CurrentState = PlayerStates.DiveReceptionEndPlay;
        } else if (this.CurrentState != PlayerStates.DiveReceptionEndPlay) {
            this.CurrentState = PlayerStates.RunToEndzone;

        }
        Messenger.ReportBallCarrierEvent(Messenger.BallCarrierEvents.Catch, this);

        this.PlayerHighlight(new Vector4(0.3f, 1, 0.6f, 3.0f));
        this._avatar.CatchSuccessful();
    }

    public virtual void DroppedPass() {
        this._avatar.CatchReset();
    }
    #endregion

    #region FootballInHandGraphics
    /// <summary>
    /// Attaches a pooled football to the hand, using the right- or left-hand offsets. It returns
    /// the hand transform, not the ball.
    /// </summary>
    public virtual Transform SpawnFootballInHand() {

        //if the position var hasn't been set at init, calc from awake
        if (this._footballInHandPos == null) {
            this.SetBallHand(this.Attributes.IsRightHanded);
        }

        // Get Football from poolmanager
        Transform ball = PoolManager.Pools["FootballSpawnPool"].prefabs["Player_Football"];
        Transform footballInHand = PoolManager.Pools["FootballSpawnPool"].Spawn(ball);
        Vector3 pos = this.BallInHandPosR;
        Vector3 rot = this.BallInHandRotR;
        if (!this.Attributes.IsRightHanded) {
            pos = this.BallInHandPosL;
            rot = this.BallInHandRotL;
        }


        // Parent and fix position and rotation
        footballInHand.localScale = Vector3.one;
        footballInHand.SetParent(this._footballInHandPos);
        footballInHand.localPosition = pos;
        footballInHand.localRotation = Quaternion.Euler(rot);
        return this._footballInHandPos;
    }

    public virtual Transform HandTransform() {
        if (this._footballInHandPos == null) {
            this.SetBallHand(this.Attributes.IsRightHanded);
        }
        return this._footballInHandPos;
    }

    /// <summary>
    /// Despawns every Football-tagged child of the hand. The children are gathered into a list
    /// first, because despawning reparents them to the pool while the loop would still be walking
    /// the hand's children.
    /// </summary>
    public virtual void DespawnFootballInHand() {
        //if the position var hasn't been set at init, calc from awake
        if (this._footballInHandPos == null) {
            this.SetBallHand(this.Attributes.IsRightHanded);
        }

        List<Transform> _objectsInHand = new List<Transform>();

        // search through player to find football inhand
        foreach (Transform child in this._footballInHandPos) {
            if (child.tag == "Football") {
                _objectsInHand.Add(child);
            }
        }

        // Despawn all football tagged items in that players hand
        foreach (Transform objInHand in _objectsInHand) {
            PoolManager.Pools["FootballSpawnPool"].Despawn(objInHand, PoolManager.Pools["FootballSpawnPool"].transform);
        }
    }
    #endregion

    #region Collision

    private bool DetermineCatch() {
        float roll = UnityEngine.Random.value;

        if (roll < 1.0f) {
            return true;
        }
        return false;
    }

    protected virtual bool DetermineTackle() {
        return false;
    }

    /// <summary>
    /// Records the ball carrier this player missed.
    /// </summary>
    public virtual IEnumerator MissTackle(FP_Controller_Base ballCarrier) {
        if (ballCarrier == null) {
            StopCoroutine("MissTackle");
            yield return null;
        }
        this._collidingPlayer = ballCarrier;
    }

    /// <summary>
    /// The collider is set before the state so that Tackled can read the tackler's velocity as soon
    /// as it starts.
    /// </summary>
    public virtual IEnumerator GetTackled(FP_Controller_Base tackler) {
        InputController.Instance.CurrentState = InputController.ControlStates.None;
        this._collidingPlayer = tackler;
        this.CurrentState = PlayerStates.Tackled;
        yield return null;
    }

    /// <summary>
    /// Turns tackling off for 0.5 s.
    /// </summary>
    protected virtual IEnumerator ResetTacklingEnabled() {
        this._tacklingEnabled = false;
        yield return new WaitForSeconds(0.5f);
        this._tacklingEnabled = true;
    }
    #endregion

    /// <summary>
    /// Throw handling. It stops the open check, stores the ball, and removes it from the QB's hand.
    /// After a short delay scaled by awareness it switches to ChaseBall, unless the player is
    /// already running with the ball or diving.
    /// </summary>
    protected override IEnumerator Passed(Football football) {
        this._checkIfOpen = false;
        EnableDirectionIndicator(false);
        this._football = football;
        if (this._attributes.Position == FP_PlayerAttributes.Positions.QB) {
            this.DespawnFootballInHand();
        }
        yield return StartCoroutine(SwitchStateDelayWithRandom(PlayerStates.ChaseBall, 0.05f, 0.5f, 12));
        // This also runs when the delay was cut short, so the switch then happens right away.
        if (this.CurrentState != FP_Controller_Base.PlayerStates.RunToEndzone && this.CurrentState != FP_Controller_Base.PlayerStates.DiveCatch) {
            this.CurrentState = FP_Controller_Base.PlayerStates.ChaseBall;
        }
    }

    /// <summary>
    /// On a scramble, everyone except the QB turns to blocking.
    /// </summary>
    protected override IEnumerator QBScramble(FP_Controller_Base ballCarrier) {
        this._checkIfOpen = false;
        if (this._attributes.Position != FP_PlayerAttributes.Positions.QB) {
            this.CurrentState = PlayerStates.Block;
        }
        yield return null;
    }

    /// <summary>
    /// When an offensive player catches, every other player not carrying the ball switches to
    /// Block.
    /// </summary>
    protected override IEnumerator Catch(FP_Controller_Base ballCarrier) {
        if(!this._isBallCarrier && ballCarrier.tag == "OffensivePlayer") {
        this.CurrentState = PlayerStates.Block;
        }
        yield return null;
    }

    protected virtual IEnumerator DelayReaction(float minDelay, float maxDelay) {
        yield return StartCoroutine(DelayReactionWithRandom(minDelay, maxDelay, 0));
    }

    /// <summary>
    /// Awareness is jittered by an integer from -varRange to varRange-1 and clamped to 0 to 100.
    /// Delay = min + (1 − awareness/100) × (max − min), so higher awareness reacts faster. With
    /// varRange 0 the result is fixed.
    /// </summary>
    protected virtual IEnumerator DelayReactionWithRandom(float minDelay, float maxDelay, int varRange) {
        float delayRange = maxDelay - minDelay;
        float awareness = Mathf.Clamp((UnityEngine.Random.Range(-varRange, varRange) + _attributes.Awareness), 0, 100);
        float delayTime = (((1f - awareness / 100f) * delayRange) + minDelay);

        yield return new WaitForSeconds(delayTime);
    }


    public bool DelaySwitchStateRunning {
        get { return _delaySwitchStateRunning; }
        set { _delaySwitchStateRunning = value; }
    }

    /// <summary>
    /// Switches to changeState after an awareness-scaled delay, but only if the state has not
    /// changed during the wait. A second call cancels the first: it clears the flag and waits two
    /// frames so the first loop sees it.
    /// </summary>
    protected virtual IEnumerator SwitchStateDelayWithRandom(PlayerStates changeState, float minDelay, float maxDelay, int varRange) {
        PlayerStates enterState = this.CurrentState;

        if (this.DelaySwitchStateRunning) {
            this.DelaySwitchStateRunning = false;
            yield return null;
            yield return null;
        }

        this.DelaySwitchStateRunning = true;
        float delayRange = maxDelay - minDelay;
        // For Snapped (0 to 0.6 s, varRange 12) with awareness 90, the jittered value 78 to 101 is
        // clamped to 100 at most, giving a delay of 0 to about 0.13 s.
        float awareness = Mathf.Clamp((UnityEngine.Random.Range(-varRange, varRange) + _attributes.Awareness), 0, 100);
        float delayTime = (((1f - awareness / 100f) * delayRange) + minDelay);

        while (delayTime > 0) {
            if (!this.DelaySwitchStateRunning) {
                delayTime = 0;
            } else {
                delayTime -= Time.deltaTime;
            }
            yield return null;
        }

        // If the wait was cancelled, the state is kept. Reassigning the same state only updates
        // _prevState.
        if (this.DelaySwitchStateRunning) {
            if (this.CurrentState == enterState) {
                this.CurrentState = changeState;
            }

        } else {
            if (this.CurrentState == enterState) {
                this.CurrentState = enterState;
            }
        }
        this.DelaySwitchStateRunning = false;
        yield return null;
    }

    protected override IEnumerator Snapped(Football football) {
        yield return StartCoroutine(SwitchStateDelayWithRandom(PlayerStates.RunRoute, 0f, 0.6f, 12));
    }

    protected override IEnumerator PreSnapStart() {
        this._avatar.CatchReset();
        CurrentState = PlayerStates.PreSnap;
        yield return null;
    }

    protected override IEnumerator Incomplete(Football football) {
        yield return null;
    }

    protected override IEnumerator GameEndedFromSS() {
        this.DespawnFootballInHand();
        this.CurrentState = PlayerStates.ReactInPlace;
        yield return null;
    }

    /// <summary>
    /// After a 0.1 to 0.4 s delay, picks a reaction. On a touchdown the carrier reacts in place and
    /// the others walk to a point. Otherwise non-carriers react in place 35% of the time and
    /// carriers 60% of the time.
    /// </summary>
    protected override IEnumerator PlayEnd() {
        this._checkIfOpen = false;
        EnableDirectionIndicator(false);

        yield return StartCoroutine(DelayReactionWithRandom(0.1f, 0.4f, 0));

        if (ReactionController.Instance.PlayResult == ReactionController.PlayResults.Touchdown) {
            if (this._isBallCarrier) {
                this.CurrentState = PlayerStates.ReactInPlace;
            } else {
                this.CurrentState = PlayerStates.ReactGoToPoint;
            }
        } else if (!this._isBallCarrier) {
            if (UnityEngine.Random.value > 0.65f) {
                this.CurrentState = PlayerStates.ReactInPlace;
            } else {
                this.CurrentState = PlayerStates.ReactGoToPoint;
            }
        } else if (this._isBallCarrier) {
            if (UnityEngine.Random.value > 0.4f) {
                this.CurrentState = PlayerStates.ReactInPlace;
            } else {
                this.CurrentState = PlayerStates.ReactGoToPoint;
            }
        }

        yield return null;
    }

    #region Routes
    public virtual void RushThePasser() {
    }

    public virtual void PassIt() {
        this._avatar.Pass();
    }

    public virtual void PassIdle() {
        this._avatar.PassIdle();
    }
    #endregion

    #region TouchInput
    private float TimeToTarget() {
        return 0f;
    }

    /// <summary>
    /// Reading also pushes the stored offset to CatchLocationIndicator, which keeps the indicator
    /// in step even if it was moved elsewhere.
    /// </summary>
    public Vector3 CurrentCatchOffsetPosition {
        get {
            if (this.CatchLocationIndicator != null) {
                this.CatchLocationIndicator.localPosition = this._currentCatchPosition;
            }
            return this._currentCatchPosition;
        }
        set {
            if (this.CatchLocationIndicator != null) {
                this.CatchLocationIndicator.localPosition = value;
            }
            this._currentCatchPosition = value;
        }
    }

    public Pursuers PursuersInstance {
        get { return this._pursuers; }
    }

    public FP_Motor Motor {
        get { return this._motor; }
        set { this._motor = value; }
    }

    public FP_PlayerAttributes Attributes {
        get { return this._attributes; }
        set { this._attributes = value; }
    }

    public bool IsBallCarrier {
        get { return this._isBallCarrier; }
    }

    /// <summary>
    /// Turn rate for joystick steering in degrees per second (1440). At 60 fps one steer call turns
    /// the heading by 24 degrees.
    /// </summary>
    private float _turnSpeed = 360.0f * 4.0f;
    /// <summary>
    /// Truck charge from 0 to 1, refilled by RechargeTruck.
    /// </summary>
    public float truckRechargePower = 1;

    //Controls
    private void SteerRight() {
        Vector3 currTargPos = GT_Helpers.MakePlanar(this._motor.CurrentVelocity);
        currTargPos =
            Quaternion.Euler(
                0, Time.deltaTime * this._turnSpeed, 0) *
            currTargPos;

        this._target.SetTarget(currTargPos + this.transform.position);
    }
    private void SteerLeft() {
        Vector3 currTargPos = GT_Helpers.MakePlanar(this._motor.CurrentVelocity);
        currTargPos =
            Quaternion.Euler(
                0, Time.deltaTime * (-this._turnSpeed), 0) *
            currTargPos;

        this._target.SetTarget(currTargPos + this.transform.position);
    }
    private void StraightAhead() {
        Vector3 currTargPos = GT_Helpers.MakePlanar(this._motor.CurrentVelocity) + this.transform.position;
        this._target.SetTarget(currTargPos);
    }
    /// <summary>
    /// Targeting the current position makes the motor brake.
    /// </summary>
    private void SlowDown() {
        this._target.SetTarget(this.transform.position);
    }

    public bool testBallCarrier = true;

    // Used for input from tapping on joystick
    public virtual void HandleInput(Vector2 vNorm) {
        // Input is ignored while tackled or during a special move, so it cannot override the
        // motor's scripted motion.
        if (this.CurrentState == PlayerStates.Tackled) {
            return;
        }

        if(this._motor.SpecialMove != FP_Motor.SpecialMoves.None) {
            return;
        }
        Vector3 tempTarget;
        if (vNorm.x == 0f && vNorm.y == 0f) {
            Vector3 towardTarget = (this._target.TargetPos() - this.transform.position).normalized;
            tempTarget = GT_Helpers.MakePlanar(towardTarget.normalized) * 30f + this.transform.position;
        } else {
            tempTarget = new Vector3(vNorm.x, 0, vNorm.y);
            tempTarget = GT_Helpers.MakePlanar(tempTarget) * 30f + this.transform.position + new Vector3(0, 0, 0);
        }
        this._target.SetTarget(new WayPoint(WayPoint.WayPointTypes.End, tempTarget, 0.1f));
        this.UpdateInputDirection();
        this._underJoystickControl = true;
    }

    // Used to select which special moves to execute
    public virtual void HandleInput(InputController.ControllerInputs InputType) {
        if (GameplayController_Base.Instance.PlayRunningState == GameplayController_Base.PlayRunningStates.BallInAir) {
            switch (InputType) {
                case InputController.ControllerInputs.TapStart:
                    break;
                case InputController.ControllerInputs.TapFinished:
                    break;
                default:
                    this.CurrentState = PlayerStates.DiveCatch;
                    break;
            }

        }


        if (GameplayController_Base.Instance.PlayRunningState == GameplayController_Base.PlayRunningStates.RunToEndzone) {

            // If tackled don't allow input
            if (this.CurrentState == PlayerStates.Tackled) {
                return;
            }

            // HACK - Used to check if player that got reassigned also 
            // got reassigned control while still running routes
            // ie. QB scrambles out of pocket
            if (this.CurrentState != PlayerStates.RunToEndzone) {
                return;
            }

            switch (InputType) {
                case InputController.ControllerInputs.SwipeUp:
                    this._motor.Jump();
                    Messenger.ReportTutorialEvent(Messenger.TutorialEvents.SwipeJump, null, this);
                    break;
                case InputController.ControllerInputs.SwipeUpLeft:
                    Messenger.ReportTutorialEvent(Messenger.TutorialEvents.SwipeSpinLeft, null, this);
                    this._motor.SideMove(FP_Motor.SpecialMoves.SpinLeft);
                    break;
                case InputController.ControllerInputs.SwipeDownLeft:
                    Messenger.ReportTutorialEvent(Messenger.TutorialEvents.SwipeSpinLeft, null, this);
                    this._motor.SideMove(FP_Motor.SpecialMoves.SpinLeft);
                    break;
                case InputController.ControllerInputs.SwipeDown:
                    Messenger.ReportTutorialEvent(Messenger.TutorialEvents.SwipeTruck, null, this);
                    this._motor.Truck();
                    break;
                case InputController.ControllerInputs.SwipeUpRight:
                    Messenger.ReportTutorialEvent(Messenger.TutorialEvents.SwipeSpinRight, null, this);
                    this._motor.SideMove(FP_Motor.SpecialMoves.SpinRight);
                    break;
                case InputController.ControllerInputs.SwipeDownRight:
                    Messenger.ReportTutorialEvent(Messenger.TutorialEvents.SwipeSpinRight, null, this);
                    this._motor.SideMove(FP_Motor.SpecialMoves.SpinRight);
                    break;
                case InputController.ControllerInputs.TapStart:
                    Messenger.ReportTutorialEvent(Messenger.TutorialEvents.Turbo, null, this);
                    BoostController.Instance.ActivateTurbo();
                    break;
                case InputController.ControllerInputs.TapFinished:
                    BoostController.Instance.DeactivateTurbo();
                    break;
                case InputController.ControllerInputs.MoveRight:
                    this.SteerRight();
                    break;
                case InputController.ControllerInputs.MoveLeft:
                    this.SteerLeft();
                    break;
                case InputController.ControllerInputs.MoveUp:
                    this.StraightAhead();
                    break;
                case InputController.ControllerInputs.MoveDown:
                    this.SlowDown();
                    break;
                default:
                    break;
            }
        }


        if (GameplayController_Base.Instance.PlayRunningState == GameplayController_Base.PlayRunningStates.PassRush ||
            GameplayController_Base.Instance.PlayRunningState == GameplayController_Base.PlayRunningStates.None ||
            GameplayController_Base.Instance.PlayRunningState == GameplayController_Base.PlayRunningStates.QBPass
            ) {
            if (this.CurrentState == PlayerStates.Tackled) {
                return;
            }
            switch (InputType) {
                case InputController.ControllerInputs.SwipeUp:
                    this.StartEvade(FP_Motor.SpecialMoves.Jump);
                    break;
                case InputController.ControllerInputs.SwipeUpLeft:
                    this.StartEvade(FP_Motor.SpecialMoves.JukeLeft);
                    break;
                case InputController.ControllerInputs.SwipeDownLeft:
                    this.StartEvade(FP_Motor.SpecialMoves.SpinLeft);
                    break;
                case InputController.ControllerInputs.SwipeDown:
                    this.StartEvade(FP_Motor.SpecialMoves.Truck);
                    break;
                case InputController.ControllerInputs.SwipeUpRight:
                    this.StartEvade(FP_Motor.SpecialMoves.JukeRight);
                    break;
                case InputController.ControllerInputs.SwipeDownRight:
                    this.StartEvade(FP_Motor.SpecialMoves.SpinRight);
                    break;
                case InputController.ControllerInputs.TapStart:
                    break;
                default:
                    print("This Shouldn't Happen: " + InputType.ToString());
                    break;
            }
        }
    }

    public virtual void RedirectRoute(InputController.ControllerInputs inputType) {

    }

    /// <summary>
    /// Restarting stops any refill in progress. After 0.5 s the charge drops to 0 and refills at
    /// 0.25 per second, so it is full again about 4.5 s after the call.
    /// </summary>
    public void StartTruckRecharge() {
        this.StopCoroutine("RechargeTruck");
        this.StartCoroutine("RechargeTruck");
    }
    private IEnumerator RechargeTruck() {
        yield return new WaitForSeconds(0.5f);
        this.truckRechargePower = 0;
        while (this.truckRechargePower < 1f) {
            this.truckRechargePower += Time.deltaTime * 0.25f;
            yield return null;
        }
        this.truckRechargePower = 1f;
    }
    #endregion

    /// <summary>
    /// Starting an evasive move also marks this player as the ball carrier.
    /// </summary>
    protected virtual void StartEvade(FP_Motor.SpecialMoves specialMove) {
        SetActiveBallCarrier(true);
        this._motor.Evade(specialMove);
    }

    /// <summary>
    /// Local offsets and rotations for the in-hand football under the hand transform, one set per
    /// hand. They are virtual so subclasses can supply their own.
    /// </summary>
    protected virtual Vector3 BallInHandPosR {
        get {
            return new Vector3(-0.0175f, -0.0125f, 0f);
        }
    }

    protected virtual Vector3 BallInHandRotR {
        get {
            return new Vector3(0.31f, 0.299556f, 243.88f);
        }
    }

    protected virtual Vector3 BallInHandPosL {
        get {
            return new Vector3(0.0132f, 0.0146f, 0.0001f);
        }
    }

    protected virtual Vector3 BallInHandRotL {
        get {
            return new Vector3(0, 0, 0);
        }
    }

    void CheckHotKeys() {
    }
    public void PlayerHighlight(Color color) {
        this._attributes.Appearance.HighlightPlayer();
    }

    public void PlayerHighlight(float duration, Color color) {
        this._attributes.Appearance.HighlightPlayer();
    }
    public void DebugHighlight(Color color) {
        this._attributes.Appearance.HighlightPlayer();
    }

    public FP_Controller_Base.PlayerStates CurrentState {
        get {
            return this._currentState;
        }
        // Every assignment records the old state first, and Jump relies on that.
        set {
            this._prevState = this._currentState;
            this._currentState = value;
        }
    }

    public bool IsTutorialPlayer {
        get { return this._isTutorialPlayer; }
        set { this._isTutorialPlayer = value; }
    }

    public CharacterController myCharacterController {
        get {
            return this._characterController;
        }

        set {
            this._characterController = value;
        }
    }

    public Vector3 RouteStartPosition {
        get { return this._routeStartPosition; }
        set { this._routeStartPosition = value; }
    }

    /// <summary>
    /// True while running with the ball or passing.
    /// </summary>
    private bool HotKeyStateTest() {
        if(this.CurrentState == PlayerStates.RunToEndzone
            ||
            this.CurrentState == PlayerStates.QBPass){
                return true;
            }
        return false;
    }

    public Animator Animator {
        get { return this._animator; }
        set { this._animator = value; }
    }

    public Transform Rotator {
        get { return this._rotator; }
        set { this._rotator = value; }
    }

    public TextMesh StateDisplayTextMesh { get { return this._stateDisplayTextMesh; } set { this._stateDisplayTextMesh = value; } }

    public float CatchHeight {
        get { return this._catchHeight; }
        set { this._catchHeight = value; }
    }

    public FP_AvatarController Avatar {
        get { return this._avatar; }
        set { this._avatar = value; }
    }

    public CoverageTypes CoverageType {
        get { return this._coverageType; }
        set { this._coverageType = value; }
    }

    public float DeepCoverDepth {
        get { return this._deepCoverDepth; }
        set { this._deepCoverDepth = value; }
    }

    public DefenderAssignments.Cover DefensiveCover {
        get { return this._defensiveCover; }
        set { this._defensiveCover = value; }
    }

    public float ShallowCoverDepth {
        get { return this._shallowCoverDepth; }
        set { this._shallowCoverDepth = value; }
    }

    public Vector3 TargetLocation {
        get { return this._targetLocation; }
        set { this._targetLocation = value; }
    }

    public FP_Controller_Base TargetPlayerA {
        get { return this._targetPlayerA; }
        set { this._targetPlayerA = value; }
    }

    public FP_Controller_Base TargetPlayerB {
        get { return this._targetPlayerB; }
        set { this._targetPlayerB = value; }
    }

    #region Direction Indicator
    /// <summary>
    /// Only offensive players get a direction indicator. It is loaded once from Resources, attached
    /// to the player and hidden until RunToEndzone shows it.
    /// </summary>
    private void SpawnDirectionIndicator() {
        if (this.transform.tag != "OffensivePlayer") {
            return;
        }
        if (_directionIndicator != null) {
            return;
        }

        this._directionIndicator = Instantiate(Resources.Load("Controls/DirectionIndicator")) as GameObject;

        if (_directionIndicator != null) {
            _directionIndicator.transform.parent = this.transform;
            _directionIndicator.transform.position = this.transform.position;
        } else {
            Debug.Log("Can't find this!!!");
        }
        this._directionIndicator.SetActive(false);
    }

    /// <summary>
    /// Enabling spawns the indicator if it is missing; disabling just hides it when it exists.
    /// </summary>
    private void EnableDirectionIndicator(bool shouldEnable) {
        if (shouldEnable) {
            if (this._directionIndicator == null) {
                SpawnDirectionIndicator();
            }
            this._directionIndicator.SetActive(true);
        } else {
            if (this._directionIndicator != null) {
                this._directionIndicator.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Turns the visible indicator toward the current target. Callers run this after each retarget
    /// so the arrow follows the new heading.
    /// </summary>
    private void UpdateInputDirection() {
        if (this._directionIndicator != null && this._directionIndicator.activeSelf == true) {
            this._directionIndicator.transform.LookAt(this._target.TargetPos(), Vector3.up);
        }
    }
    #endregion

    /// <summary>
    /// Resetting joystick control means a new carrier starts with automatic endzone targeting.
    /// </summary>
    private void SetActiveBallCarrier(bool isActive) {
        this._isBallCarrier = isActive;
        this._underJoystickControl = false;
    }

    protected virtual void log(string debugMessage) {
        if (this.gameObject.name.Contains("Z_Receiver")) {
            Debug.Log(debugMessage);
        }
    }

    IEnumerator LogHandPosition() {
        yield return new WaitForSeconds(2f);
        if (this.gameObject.name.Contains("Z_Receiver")) {
            Debug.Log("DelayLog: " + this._footballInHandPos.name + "-RightHanded: " + this._attributes.IsRightHanded);
        }
        yield return null;
    }

    /// <summary>
    /// Squared distances decide openness. Any present defender inside the threshold means covered.
    /// A defender inside twice the threshold that lies along the receiver's direction of travel
    /// (dot above 0.65, within about 49 degrees) also means covered. With threshold 10 those radii
    /// are about 3.16 and 4.47 units.
    /// </summary>
    public static bool AmIOpen(FP_Controller_Base receiver, float openThreshold) {
        Team_Defense TeamD = Team_Defense.Instance;
        Vector3 receiverPos = receiver.transform.position;
        // These hold the vector from the receiver to each defender. A missing defender keeps a
        // zero vector and a distance of 100, so it never fails either test.
        Vector3 X_DBtoPlayer = Vector3.zero;
        Vector3 Y_DBtoPlayer = Vector3.zero;
        Vector3 Z_DBtoPlayer = Vector3.zero;
        Vector3 LBtoPlayer = Vector3.zero;

        float X_DBDistance = 100f;
        float Y_DBDistance = 100f;
        float Z_DBDistance = 100f;
        float LBDistance = 100f;

        if (TeamD.X_DB != null) {
            X_DBtoPlayer = TeamD.X_DB.transform.position - receiverPos;
            X_DBDistance = X_DBtoPlayer.sqrMagnitude;
            if (X_DBDistance < openThreshold) {
                return false;
            }
        }

        if (TeamD.Y_DB != null) {
            Y_DBtoPlayer = TeamD.Y_DB.transform.position - receiverPos;
            Y_DBDistance = Y_DBtoPlayer.sqrMagnitude;
            if (Y_DBDistance < openThreshold) {
                return false;
            }
        }

        if (TeamD.Z_DB != null) {
            Z_DBtoPlayer = TeamD.Z_DB.transform.position - receiverPos;
            Z_DBDistance = Z_DBtoPlayer.sqrMagnitude;
            if (Z_DBDistance < openThreshold) {
                return false;
            }
        }

        if (TeamD.LB != null) {
            LBtoPlayer = TeamD.LB.transform.position - receiverPos;
            LBDistance = LBtoPlayer.sqrMagnitude;
            if (LBDistance < openThreshold) {
                return false;
            }
        }

        Vector3 receiverVelocity = receiver.Motor.CurrentVelocity.normalized;
        float dotRange = 0.65f;
        if (Vector3.Dot(receiverVelocity, X_DBtoPlayer.normalized) > dotRange && X_DBDistance < openThreshold * 2f) {
            return false;
        }

        if (Vector3.Dot(receiverVelocity, Y_DBtoPlayer.normalized) > dotRange && Y_DBDistance < openThreshold * 2f) {
            return false;
        }

        if (Vector3.Dot(receiverVelocity, Z_DBtoPlayer.normalized) > dotRange && Z_DBDistance < openThreshold * 2f) {
            return false;
        }

        if (Vector3.Dot(receiverVelocity, LBtoPlayer.normalized) > dotRange && LBDistance < openThreshold * 2f) {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Picks the defender with the smallest squared distance, comparing against the current best
    /// each time, so ties keep the earlier one. All four defenders must exist.
    /// </summary>
    private FP_Controller_Base ClosestDefender(Vector3 origin) {
        Team_Defense TeamD = Team_Defense.Instance;
        FP_Controller_Base closestGuy = TeamD.X_DB;
        float X_DBDistance = (origin - TeamD.X_DB.transform.position).sqrMagnitude;
        float Y_DBDistance = (origin - TeamD.Y_DB.transform.position).sqrMagnitude;
        float Z_DBDistance = (origin - TeamD.Z_DB.transform.position).sqrMagnitude;
        float LBDistance = (origin - TeamD.LB.transform.position).sqrMagnitude;
        float currentDist = 0;

        if (Y_DBDistance < X_DBDistance) {
            closestGuy = TeamD.Y_DB;
        }

        currentDist = (origin - closestGuy.transform.position).sqrMagnitude;

        if (Z_DBDistance < currentDist) {
            closestGuy = TeamD.Z_DB;
        }

        currentDist = (origin - closestGuy.transform.position).sqrMagnitude;

        if (LBDistance < currentDist) {
            closestGuy = TeamD.LB;
        }
        return closestGuy;
    }

    /// <summary>
    /// Finds the state label lazily under StatePivot/StateText and writes the current state name to
    /// it.
    /// </summary>
    protected virtual void UpdateStateDisplay() {
        if (this._stateDisplayTextMesh == null) {
            Transform _stateDisplayTransform = this.transform.FindChild("StatePivot/StateText");
            if (_stateDisplayTransform != null) {
                this._stateDisplayTextMesh = _stateDisplayTransform.GetComponent<TextMesh>();
            }
        }

        if (this._stateDisplayTextMesh != null) {
            this._stateDisplayTextMesh.text = this.CurrentState.ToString();
        }
    }
}
