/*
 * Runs one defender through a play as coroutine states: pre-snap stance, post-snap coverage,
 * chasing a thrown ball, chasing and tackling the ball carrier, and post-play reactions. When
 * Coverage starts, the current DefensivePlay's assignment for this position supplies a Cover value
 * and a list of zone IDs. SetDefenderAndZoneAssignments stores these in _defensiveCover,
 * _targetPlayerA and _zoneAssignments. On each refresh, RetargetCoverage reads the stored cover
 * and hands off to one retarget method, which places a waypoint on _target for the motor to
 * follow. Each loop's refresh interval gets shorter as Awareness rises. Contact with offensive
 * players is resolved through HandlePlayerTrigger and DetermineTackle, which change _currentState.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class FP_Controller_DB : FP_Controller_Base
{
    /// <summary>
    /// Zone IDs in priority order; index 0 is the top priority. DetermineZoneToCover reads this
    /// list, so it must be set before a Zone cover is retargeted. It is filled by
    /// SetDefenderAndZoneAssignments or SetZoneAssignments.
    /// </summary>
    protected List<int> _zoneAssignments;
	#region INSPECTOR
	//***************************************************
	//		INSPECTOR
	//***************************************************	
    protected override void OnDrawGizmos()
    {

    }
	#endregion

    #region Primary Controller
    /// <summary>
    /// Resolves a Cover into the receiver to shadow, then stores the cover and the zone list.
    /// Single and double man covers fix X, Y or Z. Random, Best, Fastest and TopScorer choose one
    /// receiver at the moment of this call. Deepest, shallowest, split and field covers clear the
    /// target, because their retarget methods choose a receiver on each refresh. Covers not listed
    /// here, such as Zone, hit the default case and leave _targetPlayerA as it was.
    /// </summary>
    public override void SetDefenderAndZoneAssignments(DefenderAssignments.Cover cover, List<int> zoneAssignments)
    {
        // Ditto reuses the cover stored by an earlier call, so it only makes sense after a
        // previous assignment. The resolved cover is what gets stored below.
        if (cover == DefenderAssignments.Cover.Ditto){ cover = _defensiveCover;}
        switch(cover)
        {
            case DefenderAssignments.Cover.XWR:
                _targetPlayerA = Team_Offense.Instance.X_Receiver;
                break;
            case DefenderAssignments.Cover.YWR:
                _targetPlayerA = Team_Offense.Instance.Y_Receiver;
                break;
            case DefenderAssignments.Cover.ZWR:
                _targetPlayerA = Team_Offense.Instance.Z_Receiver;
                break;

            case DefenderAssignments.Cover.DblXWR:
                _targetPlayerA = Team_Offense.Instance.X_Receiver;
                break;
            case DefenderAssignments.Cover.DblYWR:
                _targetPlayerA = Team_Offense.Instance.Y_Receiver;
                break;
            case DefenderAssignments.Cover.DblZWR:
                _targetPlayerA = Team_Offense.Instance.Z_Receiver;
                break;
            // These covers start without a fixed receiver. RetargetSplitDeepThreat,
            // RetargetCoverDeepest, RetargetCoverShallowest and the field-zone methods choose one
            // on each refresh.
            case DefenderAssignments.Cover.SplitDeepest:
                _targetPlayerA = null;
                break;
            case DefenderAssignments.Cover.DblRandom:
                _targetPlayerA = RandomReceiver();
                break;
            case DefenderAssignments.Cover.DblBest:
                _targetPlayerA = BestOverallReceiver();
                break;
            case DefenderAssignments.Cover.DblFastest:
                _targetPlayerA = FastestReceiver();
                break;
            case DefenderAssignments.Cover.DblTopScorer:
                _targetPlayerA = TopScorer();
                break;
            case DefenderAssignments.Cover.DblDeepest:
                _targetPlayerA = null;
                break;
            case DefenderAssignments.Cover.DblShallowest:
                _targetPlayerA = null;
                break;
            case DefenderAssignments.Cover.CenterField:
                _targetPlayerA = null;
                break;
            case DefenderAssignments.Cover.UnderShadow:
                _targetPlayerA = null;
                break;
            case DefenderAssignments.Cover.DeepCenterField:
                _targetPlayerA = null;
                break;
            default:
                break;
        }
        _defensiveCover = cover;
        _zoneAssignments = zoneAssignments;
    }

    /// <summary>
    /// Unity's integer Random.Range excludes its maximum, so pick is 1, 2 or 3 with equal chance. A
    /// missing X receiver is treated as no offense being set up, and the method returns null.
    /// </summary>
    private FP_Controller_Base RandomReceiver()
    {
        if(Team_Offense.Instance.X_Receiver == null) { return null; }
        int pick = UnityEngine.Random.Range(1,4);

        FP_Controller_Base randomReceiver = null;
        if (pick == 1) { randomReceiver = Team_Offense.Instance.X_Receiver;}
        if (pick == 2) { randomReceiver = Team_Offense.Instance.Y_Receiver;}
        if (pick == 3) { randomReceiver = Team_Offense.Instance.Z_Receiver;}

        return randomReceiver;
    }
    /// <summary>
    /// Picks the receiver with the highest Overall rating. The comparisons are strict, so ties keep
    /// the earlier receiver in X, Y, Z order. For example, X 80, Y 85, Z 85 returns Y.
    /// </summary>
    private FP_Controller_Base BestOverallReceiver()
    {
        if (Team_Offense.Instance.X_Receiver == null) { return null; }
        Team_Offense offense = Team_Offense.Instance;
        FP_Controller_Base bestReceiver = offense.X_Receiver;
        if(offense.Y_Receiver.Attributes.Overall > bestReceiver.Attributes.Overall)
        {
            bestReceiver = offense.Y_Receiver;
        }
        if(offense.Z_Receiver.Attributes.Overall > bestReceiver.Attributes.Overall)
        {
            bestReceiver = offense.Z_Receiver;
        }
        return bestReceiver;
    }
    /// <summary>
    /// Same scan as BestOverallReceiver, but by Speed. Ties favor X, then Y.
    /// </summary>
    private FP_Controller_Base FastestReceiver()
    {
        if (Team_Offense.Instance.X_Receiver == null) { return null; }
        Team_Offense offense = Team_Offense.Instance;
        FP_Controller_Base fastestReceiver = offense.X_Receiver;
        if (offense.Y_Receiver.Attributes.Speed > fastestReceiver.Attributes.Speed)
        {
            fastestReceiver = offense.Y_Receiver;
        }
        if (offense.Z_Receiver.Attributes.Speed > fastestReceiver.Attributes.Speed)
        {
            fastestReceiver = offense.Z_Receiver;
        }
        return fastestReceiver;
    }
    /// <summary>
    /// Compares receiving touchdowns in the StatsTracker records, not the roster attributes. It
    /// returns the player stored on the winning record, and ties keep X, then Y.
    /// </summary>
    private FP_Controller_Base TopScorer()
    {
        if (Team_Offense.Instance.X_Receiver == null) { return null; }
        PlayerGameStats topScorer = StatsTracker.Instance.xWR;
        if (StatsTracker.Instance.yWR.receivingTDs > topScorer.receivingTDs)
        {
            topScorer = StatsTracker.Instance.yWR;
        }
        if (StatsTracker.Instance.zWR.receivingTDs > topScorer.receivingTDs)
        {
            topScorer = StatsTracker.Instance.zWR;
        }
        return topScorer.player;
    }
    /// <summary>
    /// Deepest means the largest z, the same upfield axis that is compared against the line of
    /// scrimmage elsewhere. Ties favor X, then Y.
    /// </summary>
    private FP_Controller_Base DeepestReceiver()
    {
        Team_Offense offense = Team_Offense.Instance;
        FP_Controller_Base deepest = offense.X_Receiver;
        if (offense.Y_Receiver.transform.position.z > deepest.transform.position.z)
        {
            deepest = offense.Y_Receiver;
        }
        if (offense.Z_Receiver.transform.position.z > deepest.transform.position.z)
        {
            deepest = offense.Z_Receiver;
        }
        return deepest;
    }
    /// <summary>
    /// Returns the receiver with the smallest z. The Z comparison is made against whichever
    /// receiver is currently selected, so the result is the minimum of all three.
    /// </summary>
    private FP_Controller_Base ShallowReceiver()
    {
        Team_Offense offense = Team_Offense.Instance;
        FP_Controller_Base shallow = offense.X_Receiver;
        float shallowDepth = offense.X_Receiver.transform.position.z;
        float depth1 = offense.Y_Receiver.transform.position.z;
        float depth2 = offense.Z_Receiver.transform.position.z;
        if (depth1 < shallowDepth)
        {
            shallow = offense.Y_Receiver;
        }
        if (depth2 < shallow.transform.position.z)
        {
            shallow = offense.Z_Receiver;
        }
        return shallow;
    }
    /// <summary>
    /// Compares squared distances to avoid square roots; this keeps the same order as true
    /// distances. Ties favor X, then Y.
    /// </summary>
    private FP_Controller_Base ClosestReceiver(Vector3 origin)
    {
        Team_Offense offense = Team_Offense.Instance;
        FP_Controller_Base closestPlayer = offense.X_Receiver;
        float dist1 = (origin - offense.X_Receiver.transform.position).sqrMagnitude;
        float dist2 = (origin - offense.Y_Receiver.transform.position).sqrMagnitude;
        float dist3 = (origin - offense.Z_Receiver.transform.position).sqrMagnitude;
        if (dist2 < dist1)
        {
            closestPlayer = offense.Y_Receiver;
        }
        float closestDist = (origin - closestPlayer.transform.position).sqrMagnitude;
        if (dist3 < closestDist)
        {
            closestPlayer = offense.Z_Receiver;
        }
        return closestPlayer;
    }


    //*****************
    //	CORE COROUTINES
    //*****************
    //	ChaseBall-Normal Routine
    /* 
     * This is the "Nearest to Ball" controller routine
     * 
     * */
    protected override IEnumerator ChaseBall()
    {
        // The defender faces the way it is moving while chasing the ball.
        _motor.DesiredFacingDirection = FP_Motor.DesiredFacingDirections.CurrentVelocity;
        // Registering makes this defender part of the pursuer ranking that RetargetChaseBall
        // queries. Deregistration happens only after the loop ends through a state change.
        _football.PursuersInstance.RegisterAsPursuer(transform);
        // Interval between retargets. Awareness 100 gives 0.09 s, and Awareness 0 gives 0.42 s.
        // Awareness 70 gives 30 × 0.01 × 0.33 + 0.09 ≈ 0.19 s.
        float retargetFrequencyRate = (100.0f - _attributes.Awareness) * 0.01f * 0.33f + 0.09f;
        float retargetCountDown = 0.0f;
        // After ten retargets the defender keeps steering toward the last waypoint it was given.
        int maxRetargets = 10;
        float catchHeightModifier = UnityEngine.Random.Range(1.25f, 1.45f);
        // A defender that is nearly stationary (speed under about 1.41, since sqrMagnitude < 2)
        // gets a larger random multiplier of 1.8–2.4. This gives it a higher catch point to aim
        // for.
        if (_motor.CurrentVelocity.sqrMagnitude < 2.0f) { catchHeightModifier = UnityEngine.Random.Range(1.8f, 2.4f); }
        // _catchHeight is the height RetargetChaseBall passes to BallPositionAndTime. Contests and
        // HandleCantMakeItToTarget adjust it later.
        _catchHeight = DifficultyController.Instance.defenderCatchHeight * catchHeightModifier;
        StartFootsteps();
        while (_currentState == PlayerStates.ChaseBall)
        {
            // The countdown falls by deltaTime every frame, and a retarget fires when it reaches
            // zero, as long as retargets remain.
            if (retargetCountDown <= 0.0f && maxRetargets > 0)
            {
                RetargetChaseBall();

                retargetCountDown = retargetFrequencyRate;
                maxRetargets--;
               
            }
            retargetCountDown -= Time.deltaTime;
            // The catch check runs every frame, independent of the retarget timer.
            CheckForCatch();
            _motor.UpdateMotor();

            yield return null;
        }

        _football.PursuersInstance.DeRegister(transform);
    }
    /// <summary>
    /// Chooses where to meet the ball. It ranks this defender among the registered pursuers, and
    /// that ranking decides between going for the ball's landing spot and trailing the leading
    /// pursuer. When an opponent is close, it raises the catch height and switches to an Impact
    /// arrival to contest the ball.
    /// </summary>
    protected override void RetargetChaseBall()
    {
        // A tipped ball follows a separate path, so its retarget is handled elsewhere.
        if (_football != null && _football.IsTipped)
        {
            RetargetTippedBall();
            return;
        }
        // The xyz components are where the ball will be at _catchHeight, and w is the time it gets
        // there.
        Vector4 retargetInfo = _football.BallPositionAndTime(_catchHeight);
        if (float.IsNaN(retargetInfo.w)) { return; }//Skip retargeting when the ball time can't be computed
        // The returned index is 0 for the leading pursuer, and higher indices rank further behind.
        int whichPursuerAmI = _football.PursuersInstance.WhichPursuerAmI(transform, retargetInfo);
        bool retargetInterception = false;
        // When this defender leads and the runner-up is an opponent within 4 units, it raises the
        // catch height by 0.3, capped at 2.6 (for example 1.8 becomes 2.1), and arrives with
        // Impact to contest the ball.
        if (whichPursuerAmI == 0) 
        {
            Transform secondPlace = null;
            secondPlace = _football.PursuersInstance.PursuerAtIndex(1);
            if (secondPlace != null && secondPlace.tag != transform.tag)
            {
                float distance = Vector3.Distance(transform.position, secondPlace.transform.position);
                if (distance < 4.0f) 
                {
                    _catchHeight = Mathf.Min(_catchHeight + 0.3f, 2.6f);
                    retargetInterception = true;
                }
            }
        }
        // The second- and third-ranked pursuers contest in the same way whenever the leader is an
        // opponent.
        if (whichPursuerAmI > 0 && whichPursuerAmI < 3)
        {
            Transform closest = null;
            closest = _football.PursuersInstance.PursuerAtIndex(0);

            if (closest != null && closest.tag != transform.tag)
            {
                _catchHeight = Mathf.Min(_catchHeight + 0.3f, 2.6f);
                retargetInterception = true;
            }
            
        }
        if (retargetInterception)
        {
            _motor.MyArrivalType = FP_Motor.ArrivalType.Impact;
        }
        else
        {
            _motor.MyArrivalType = FP_Motor.ArrivalType.OnTime;
        }
        // The ball's arrival time is handed to the motor for use by the OnTime arrival mode.
        _motor.ArrivalTime = retargetInfo.w;
        WayPoint target;
        Vector4 endWaypointInfo = retargetInfo;
        // Flattens the waypoint to just above the ground. The Vector4 is converted implicitly to a
        // Vector3 when it is passed to WayPoint, which drops w.
        endWaypointInfo.y = 0.1f;
        // Pursuers ranked 2 or lower take a spot in line with the leader's x, 15 units upfield of
        // their own z, capped at 50. For example, z 40 becomes 50. The two leading pursuers head
        // for the ball's spot.
        if (whichPursuerAmI > 1)
        {
            target = new WayPoint(WayPoint.WayPointTypes.End, new Vector3(_football.PursuersInstance.PursuerAtIndex(0).position.x, 0.0f, Mathf.Min(transform.position.z + 15.0f, 50.0f)), 1.0f);
        }
        else
        {
            target = new WayPoint(WayPoint.WayPointTypes.End, endWaypointInfo, 1.0f);
        }
        _target.SetTarget(target);
        // Editor-only marker at the chosen waypoint. It is loaded from Resources and destroyed
        // after 3 seconds.
        if (Application.isEditor)
        {
            GameObject xx = Instantiate(Resources.Load("ChaseWaypoint1")) as GameObject;
            xx.transform.position = _target.TargetPos();
            xx.GetComponent<Renderer>().material.color = Color.red;
            GameObject.Destroy(xx, 3f);
            xx.name = "WP_Ball_" + _target.WayPointTarget.WayPointPosition.ToString();
            xx.GetComponent<Renderer>().material.color = Color.yellow;
        }
    }
    /// <summary>
    /// Putting the defender back into ChaseBall sends it through RetargetChaseBall again, which
    /// detects the tipped ball.
    /// </summary>
    protected override IEnumerator Tipped(Football football)
    {
        if (CurrentState != PlayerStates.ChaseBall) { CurrentState = PlayerStates.ChaseBall; }
        yield return null;
    }
    /// <summary>
    /// Each call lowers the catch height by 0.2, with a floor of 0. Once it reaches 0.2 or less,
    /// the arrival switches to Impact. Starting from 1.0, four calls reach 0.2.
    /// </summary>
    protected override IEnumerator HandleCantMakeItToTarget()
    {
        _catchHeight = Mathf.Max(_catchHeight - 0.2f, 0.0f);
        if (_catchHeight <= 0.2f)
        {
            _motor.MyArrivalType = FP_Motor.ArrivalType.Impact;
        }
        
        yield return null;
    }
    /// <summary>
    /// Stores the thrown football that ChaseBall and RetargetChaseBall read. After a random 0.1–0.5
    /// s delay it switches to ChaseBall.
    /// </summary>
    protected override IEnumerator Passed(Football football)
    {
        _football = football;
        yield return StartCoroutine(SwitchStateDelayWithRandom(PlayerStates.ChaseBall, 0.1f, 0.5f, 12));
        
    }

    /// <summary>
    /// Clears any held ball, resets reactions and motion, and orients the defender. It waits 0.25 s
    /// before forcing the pre-snap stance, then holds still each frame until the state changes.
    /// </summary>
    protected override IEnumerator PreSnap()
    {
        DespawnFootballInHand();
        _motor.DesiredFacingDirection = FP_Motor.DesiredFacingDirections.UpField;
        _avatar.ResetReactions();
        _motor.StopMotion();
        _rotator.localRotation = Quaternion.identity;
        _rotator.localRotation = Quaternion.Euler(0, 0, 0);
        Quaternion rot = Quaternion.LookRotation(new Vector3(0, transform.position.x, -50));
        transform.rotation = rot;
        _motor.StopMotion();
        yield return new WaitForSeconds(0.25f);
        _motor.MyArrivalType = FP_Motor.ArrivalType.None;
        _avatar.ForcePreSnapStance(20);
        while (_currentState == PlayerStates.PreSnap)
        {
            _motor.StopMotion();
            _motor.UpdateMotor();

            yield return null;
        }
    }

    /// <summary>
    /// Sets up coverage for the play and runs the coverage loop. The random values drawn at the
    /// start are fixed for the whole play. RetargetCoverBase and RetargetDefinedZone read them as
    /// the sideways offset scale, a shallow cushion of 0.5–2 units short of the receiver, and a
    /// deep cushion of 1–4 units past him.
    /// </summary>
    protected override IEnumerator Coverage()
    {
        _targetOffsetMultiplier = UnityEngine.Random.Range(0.7f,1.3f);
        _shallowCoverDepth = UnityEngine.Random.Range(-2f,-0.5f);
        _deepCoverDepth = UnityEngine.Random.Range(1f, 4f);
        _motor.DesiredFacingDirection = FP_Motor.DesiredFacingDirections.UpField;
        _motor.MyArrivalType = FP_Motor.ArrivalType.Impact;
        // Each supported position reads its own assignment from the current play. Any other
        // position clears the target and keeps whatever cover was stored before.
        DefensivePlay dp = Team_Defense.Instance.CurrentPlay;
        if(Attributes.Position == FP_PlayerAttributes.Positions.DB1)
        {
            SetDefenderAndZoneAssignments(dp.DB1Assignments.Snap, dp.DB1Assignments.Zones);
        }
        else if(Attributes.Position == FP_PlayerAttributes.Positions.DB2)
        {
            SetDefenderAndZoneAssignments(dp.DB2Assignments.Snap, dp.DB2Assignments.Zones);
        }
        else if(Attributes.Position == FP_PlayerAttributes.Positions.DB3)
        {
            SetDefenderAndZoneAssignments(dp.DB3Assignments.Snap, dp.DB3Assignments.Zones);
        }
        else if(Attributes.Position == FP_PlayerAttributes.Positions.LB)
        {
            SetDefenderAndZoneAssignments(dp.LBAssignments.Snap, dp.LBAssignments.Zones);
        }
        else
        {
            _targetPlayerA = null;
        }
        _target._targetType = FP_Target.TargetTypes.WaypointTarget;
        // Coverage retargets less often than ball chasing. Awareness 0 gives 0.6 s, Awareness 50
        // gives 0.4 s, and Awareness 100 gives 0.2 s.
        float retargetFrequencyRate = (100.0f - _attributes.Awareness) * 0.01f * 0.4f + 0.2f;
        float retargetCountDown = 0.0f;
        _forceRetarget = false;
        bool processDefender = true;
        while (_currentState == PlayerStates.Coverage)
        {
            processDefender = true;
            
            // Editor debug hook. For an object named with Z_DB while the x key is held, mouse
            // clicks place the waypoint and the normal retarget is skipped.
            if(Application.isEditor && name.Contains("Z_DB") && Input.GetKey("x"))
            {
                RetargetPlayer(WayPoint.WayPointTypes.PassThrough, 0.01f, Color.cyan);
                processDefender = false;

            }
            if(processDefender)
            {
                // && binds tighter than ||, so a retarget happens when the timer expires, or when
                // a forced retarget is pending and a target exists.
                if (retargetCountDown <= 0.0f || _forceRetarget && _targetPlayerA != null)
                {
                    RetargetCoverage(retargetFrequencyRate);
                    retargetCountDown = retargetFrequencyRate;
                    _forceRetarget = false;
                }

            }
            // The countdown pauses during jukes, which delays the next retarget until the juke
            // ends.
            if (_motor.SpecialMove != FP_Motor.SpecialMoves.JukeLeft && _motor.SpecialMove != FP_Motor.SpecialMoves.JukeRight)
            {
                retargetCountDown -= Time.deltaTime;
            }

            _motor.UpdateMotor();

            yield return null;
        }



    }
    /// <summary>
    /// Chooses a depth style and a retarget method based on the stored cover. When the line of
    /// scrimmage z is above 40, most branches shift one step shallower: Deep becomes Normal for
    /// double covers, and Deep becomes Shallow for the deepest, shallowest and deep-center covers.
    /// A cover matching no branch does nothing this refresh. Only RetargetCoverBase and
    /// RetargetDefinedZone read _coverageType; the split and field-zone methods ignore it.
    /// </summary>
    protected override void RetargetCoverage(float refreshRate)
    {

        DefenderAssignments.Cover cover = _defensiveCover;
        if (cover == DefenderAssignments.Cover.XWR || cover == DefenderAssignments.Cover.YWR || cover == DefenderAssignments.Cover.ZWR)
        {
            _coverageType = CoverageTypes.Normal;
            if (DownAndDistanceController.Instance.LineOfScrimmage > 40f) { _coverageType = CoverageTypes.Shallow; }
            RetargetCoverReceiver(refreshRate);
            
        }
        else if (cover == DefenderAssignments.Cover.DblXWR || cover == DefenderAssignments.Cover.DblYWR
                                                        || cover == DefenderAssignments.Cover.DblZWR
                                                        || cover == DefenderAssignments.Cover.DblRandom)
        {
            _coverageType = CoverageTypes.Deep;
            if (DownAndDistanceController.Instance.LineOfScrimmage > 40f) { _coverageType = CoverageTypes.Normal; }
            RetargetCoverReceiver(refreshRate);
            
        }
        else if (cover == DefenderAssignments.Cover.DblFastest || cover == DefenderAssignments.Cover.DblTopScorer
                                                        || cover == DefenderAssignments.Cover.DblBest 
                                                        || cover == DefenderAssignments.Cover.DblFastest)
        {
            _coverageType = CoverageTypes.Deep;
            if (DownAndDistanceController.Instance.LineOfScrimmage > 40f) { _coverageType = CoverageTypes.Normal; }
            RetargetCoverReceiver(refreshRate);
        }
        else if(cover == DefenderAssignments.Cover.UnderShadow)
        {
            _coverageType = CoverageTypes.Shallow;
            RetargetUnderShadow(refreshRate);
        }
        else if (cover == DefenderAssignments.Cover.DeepCenterField)
        {
            _coverageType = CoverageTypes.Deep;
            if (DownAndDistanceController.Instance.LineOfScrimmage > 40f) { _coverageType = CoverageTypes.Shallow; }
            RetargetDeepCenterField(refreshRate);
        }
        else if (cover == DefenderAssignments.Cover.DblDeepest)
        {
            _coverageType = CoverageTypes.Deep;
            if (DownAndDistanceController.Instance.LineOfScrimmage > 40f) { _coverageType = CoverageTypes.Shallow; }
            RetargetCoverDeepest(refreshRate);
        }
        else if (cover == DefenderAssignments.Cover.DblShallowest)
        {
            _coverageType = CoverageTypes.Deep;
            if (DownAndDistanceController.Instance.LineOfScrimmage > 40f) { _coverageType = CoverageTypes.Shallow; }
            RetargetCoverShallowest(refreshRate);
        }
        else if (cover == DefenderAssignments.Cover.CenterField)
        {
            _coverageType = CoverageTypes.Normal;
            RetargetCenterField(refreshRate);
        }
        else if(cover == DefenderAssignments.Cover.SplitDeepest)
        {
            _coverageType = CoverageTypes.Normal;
            RetargetSplitDeepThreat(refreshRate);
        }
        else if (cover == DefenderAssignments.Cover.Zone)
        {
            _coverageType = CoverageTypes.Normal;
            RetargetDefinedZone(refreshRate);
        }
    
    }
    /// <summary>
    /// Re-picks the deepest receiver on every refresh, so the defender switches receivers when
    /// another one gets deeper.
    /// </summary>
    protected virtual void RetargetCoverDeepest(float refreshRate)
    {
        _targetPlayerA = DeepestReceiver();
        RetargetCoverBase(refreshRate);
    }
    /// <summary>
    /// Re-picks the shallowest receiver on every refresh before applying the shared man-coverage
    /// logic.
    /// </summary>
    protected virtual void RetargetCoverShallowest(float refreshRate)
    {
        _targetPlayerA = ShallowReceiver();
        RetargetCoverBase(refreshRate);
    }
    protected override void RetargetCoverReceiver(float refreshRate)
    {
        RetargetCoverBase(refreshRate);
    }
    /// <summary>
    /// Builds a pass-through waypoint at the receiver. The point is shifted toward the
    /// line-of-scrimmage direction, given a depth cushion, and projected ahead by the receiver's
    /// velocity over one refresh interval. Its trigger distance is fixed at 0.1.
    /// </summary>
    protected virtual void RetargetCoverBaseOld(float refreshRate)
    {
        float timeAhead = 0.0f;
        if (_targetPlayerA.transform.position.z < DownAndDistanceController.Instance.LineOfScrimmage)
        {
            _motor.MyArrivalType = FP_Motor.ArrivalType.None;
            return;
        }
        else { _motor.MyArrivalType = FP_Motor.ArrivalType.Impact; }
        Vector3 toTarget = (_targetPlayerA.transform.position - transform.position).MakePlanar();
        Vector3 toLOS;
        float los_distance = toTarget.magnitude;
        timeAhead = refreshRate * 1.0f;


        float distance = Vector3.Dot(_motor.CurrentVelocity.normalized, _targetPlayerA.transform.position.normalized);
        toLOS = (new Vector3(0, 0, DownAndDistanceController.Instance.LineOfScrimmage) - transform.position).MakePlanar();
        los_distance = toLOS.magnitude;
        
        Vector3 cushionOffset;
        float trailingDistance = _targetPlayerA.transform.position.z - DownAndDistanceController.Instance.LineOfScrimmage;
        float maximumTrailingDist = 12.0f;
        float cushionZ = 2.0f;
        Vector3 coverageDistance = Vector3.zero;
        if (_coverageType == CoverageTypes.Normal)
        {
            coverageDistance.z = (1.0f - Mathf.Clamp(trailingDistance / maximumTrailingDist, 0f, 1f)) * cushionZ;
        }
        else if (_coverageType == CoverageTypes.Deep) 
        {
            coverageDistance.z = _deepCoverDepth; //Deep
        }
        else if (_coverageType == CoverageTypes.Shallow)
        {
            coverageDistance.z = _shallowCoverDepth; //Shallow
        }
        if (_targetPlayerA.Motor.CurrentVelocity.sqrMagnitude < 2.0f)
        {
            cushionOffset = toLOS.normalized * _targetOffsetMultiplier + _targetPlayerA.transform.position;
            cushionOffset += EndOfRoutOffset();
            cushionOffset = toLOS.normalized * _targetOffsetMultiplier + _targetPlayerA.transform.position;
        }
        else { 
           cushionOffset = toLOS.normalized * _targetOffsetMultiplier + _targetPlayerA.transform.position + coverageDistance;
        }
        _target.SetTarget(new WayPoint(WayPoint.WayPointTypes.PassThrough, cushionOffset + _targetPlayerA.Motor.CurrentVelocity.MakePlanar() * timeAhead, 0.1f));
    }
    /// <summary>
    /// Main man-coverage placement. With no target it leaves the current waypoint in place. While
    /// the receiver is behind the line of scrimmage, it turns off arrival and returns. Otherwise it
    /// aims at the receiver's position, shifted 0.7–1.3 units along the defender-to-line direction,
    /// plus a depth cushion, projected one refresh interval ahead along the receiver's planar
    /// velocity.
    /// </summary>
    protected virtual void RetargetCoverBase(float refreshRate)
    {
        float timeAhead = 0.0f;
        if(_targetPlayerA == null) { return; }
        
        if (_targetPlayerA.transform.position.z < DownAndDistanceController.Instance.LineOfScrimmage)
        {
            _motor.MyArrivalType = FP_Motor.ArrivalType.None;
            return;
        }
        else { _motor.MyArrivalType = FP_Motor.ArrivalType.Impact; }

        timeAhead = refreshRate * 1.0f;

        // Direction from the defender to the line of scrimmage at x = 0. Its normalized form sets
        // the direction of the sideways cushion shift.
        Vector3 toLOS = (new Vector3(0, 0, DownAndDistanceController.Instance.LineOfScrimmage) - transform.position).MakePlanar();
        
        Vector3 cushionOffset;
        float trailingDistance = _targetPlayerA.transform.position.z - DownAndDistanceController.Instance.LineOfScrimmage;
        float maximumTrailingDist = 12.0f;
        float cushionZ = 2.0f;
        float triggerDist = 0f;
        WayPoint.WayPointTypes wayPointType = WayPoint.WayPointTypes.PassThrough;
        Vector3 coverageDistance = Vector3.zero;
        if (_coverageType == CoverageTypes.Normal)
        {
            // Normal cushion shrinks as the receiver gets further past the line. At the line it is
            // 2 units, 6 units past it is (1 − 0.5) × 2 = 1, and 12 or more units past it is 0.
            coverageDistance.z = (1.0f - Mathf.Clamp(trailingDistance / maximumTrailingDist, 0f, 1f)) * cushionZ;
        }
        else if (_coverageType == CoverageTypes.Deep)
        {
            coverageDistance.z = _deepCoverDepth; //Deep
        }
        else if (_coverageType == CoverageTypes.Shallow)
        {
            coverageDistance.z = _shallowCoverDepth; //Shallow
        }
        // A receiver moving slower than about 1.41 units/s is treated as stopped. The defender
        // gets an End waypoint with no depth cushion and a zero trigger distance, so it settles on
        // the receiver.
        if (_targetPlayerA.Motor.CurrentVelocity.sqrMagnitude < 2.0f)
        {
            cushionOffset = toLOS.normalized * _targetOffsetMultiplier + _targetPlayerA.transform.position;
            cushionOffset += EndOfRoutOffset();
            cushionOffset = toLOS.normalized * _targetOffsetMultiplier + _targetPlayerA.transform.position;
            wayPointType = WayPoint.WayPointTypes.End;
            triggerDist = 0f;
        }
        else
        {
            // For a moving receiver, the cushion is added and a 25-unit trigger distance lets the
            // defender pass through the waypoint.
            cushionOffset = toLOS.normalized * _targetOffsetMultiplier + _targetPlayerA.transform.position + coverageDistance;
            triggerDist = 25f;
        }
        // The lead is velocity × refreshRate. For example, a receiver moving (0, 0, 6) with a 0.4
        // s refresh puts the waypoint 2.4 units ahead.
        _target.SetTarget(new WayPoint(wayPointType, cushionOffset + _targetPlayerA.Motor.CurrentVelocity.MakePlanar() * timeAhead, triggerDist));
    }

    /// <summary>
    /// Returns no offset for single-receiver man covers. For every other cover it returns (-2, 0,
    /// 1). It reads _targetPlayerA, so callers must already have a target.
    /// </summary>
    private Vector3 EndOfRoutOffset()

    {
        DefenderAssignments.Cover cover = _defensiveCover;
        if (cover == DefenderAssignments.Cover.XWR || cover == DefenderAssignments.Cover.YWR || cover == DefenderAssignments.Cover.ZWR)
        { 
            return Vector3.zero;
        }
        Vector3 offset = _targetPlayerA.transform.position.x > 0f ? new Vector3(-2.0f, 0f, 1.0f) : new Vector3(-2.0f,0f,1.0f);
        return offset;
    }
    /// <summary>
    /// Splits the two deepest receivers. The defender stops (arrival None) while X is less than 3
    /// units past the line of scrimmage. Otherwise it aims at the midpoint between the deepest and
    /// second-deepest receivers, pushed upfield by half a refresh interval of the deepest
    /// receiver's SpeedV. For example, SpeedV 8 with a 0.4 s refresh adds 1.6.
    /// </summary>
    protected virtual void RetargetSplitDeepThreat(float refreshRate)
    {
        _motor.MyArrivalType = FP_Motor.ArrivalType.Impact;
        FP_Controller_Base receiverA = Team_Offense.Instance.X_Receiver;
        FP_Controller_Base receiverB = null;
        if(receiverA.transform.position.z < DownAndDistanceController.Instance.LineOfScrimmage + 3.0f) { _motor.MyArrivalType = FP_Motor.ArrivalType.None; return; }
        // receiverA ends as the deepest receiver and receiverB as the second deepest. For example,
        // with X z 10, Y 15 and Z 12, Y becomes A and X becomes B. Z then beats B, so the pair is
        // Y and Z.
        if (Team_Offense.Instance.Y_Receiver.transform.position.z > receiverA.transform.position.z)
        {
            //Y is deeper than X
            receiverB = receiverA;
            receiverA = Team_Offense.Instance.Y_Receiver;
        }
        else { receiverB = Team_Offense.Instance.Y_Receiver; }
        if (Team_Offense.Instance.Z_Receiver.transform.position.z > receiverA.transform.position.z)
        {
            receiverB = receiverA;
            receiverA = Team_Offense.Instance.Z_Receiver;
        }
        else if (Team_Offense.Instance.Z_Receiver.transform.position.z > receiverB.transform.position.z)
        {
            receiverB = Team_Offense.Instance.Z_Receiver;
        }
        Vector3 toOuterReceiver = receiverB.transform.position - receiverA.transform.position;
        // Half the length along the normalized direction gives the midpoint. When the two
        // receivers coincide, Unity normalizes a zero vector to zero, so the result is receiverA's
        // position.
        Vector3 splitPoint = receiverA.transform.position + toOuterReceiver.magnitude * 0.5f * toOuterReceiver.normalized;
        float lookAhead = receiverA.Attributes.SpeedV * refreshRate * 0.5f;
        splitPoint += new Vector3(0.0f, 0.0f, lookAhead);
        _target.SetTarget(new WayPoint(WayPoint.WayPointTypes.PassThrough, splitPoint, 100.0f));
    }
    /// <summary>
    /// The zone anchor is 10 units past the line of scrimmage on x = 0, capped at z 58. For
    /// example, a line at 30 gives 40, and a line at 52 gives 58. The defender drifts halfway
    /// toward whichever receiver is closest to that anchor.
    /// </summary>
    protected virtual void RetargetCenterField(float refreshRate)
    {
        float controlPointZ = Mathf.Min(DownAndDistanceController.Instance.LineOfScrimmage + 10.0f, 58.0f);
        Vector3 controlPoint = new Vector3(0.0f, 0.0f, controlPointZ);
        FP_Controller_Base receiver = ClosestReceiver(controlPoint);
        //For Motor
        float lookAhead = 0.5f;

        RetargetZoneOld(refreshRate, controlPoint, 0.5f, receiver, lookAhead);
    }
    /// <summary>
    /// Anchors at the line of scrimmage itself, capped at 58. It drifts 45% toward the closest
    /// receiver, with no upfield lead.
    /// </summary>
    protected virtual void RetargetUnderShadow(float refreshRate)
    {
        float controlPointZ = Mathf.Min(DownAndDistanceController.Instance.LineOfScrimmage, 58.0f);
        Vector3 controlPoint = new Vector3(0.0f, 0.0f, controlPointZ);
        FP_Controller_Base receiver = ClosestReceiver(controlPoint);
        //For Motor
        float lookAhead = 0.0f;

        RetargetZoneOld(refreshRate, controlPoint, 0.45f, receiver, lookAhead);
    }
    /// <summary>
    /// Adding 58 before the cap means any line of scrimmage at or above 0 anchors at z 58. For
    /// example, 20 + 58 = 78 is capped to 58. The defender drifts 90% toward the deepest receiver.
    /// </summary>
    protected virtual void RetargetDeepCenterField(float refreshRate)
    {
        float controlPointZ = Mathf.Min(DownAndDistanceController.Instance.LineOfScrimmage + 58.0f, 58.0f);
        Vector3 controlPoint = new Vector3(0.0f, 0.0f, controlPointZ);
        FP_Controller_Base receiver = DeepestReceiver();
        //For Motor
        float lookAhead = 0.8f;

        RetargetZoneOld(refreshRate, controlPoint, 0.9f, receiver, lookAhead);
    }
    //***************************
    //		Ball Carrier
    //***************************
    protected override IEnumerator ChaseBallCarrier()
    {
        yield return DelayReactionWithRandom(0.1f,0.5f, 10);
        while (
            CurrentState == PlayerStates.ChaseBallCarrier 
            && Avatar.isStanding == false //wait until standing before going to blitz
            )
        {
            yield return null;
        }
        _motor.DesiredFacingDirection = FP_Motor.DesiredFacingDirections.CurrentVelocity;
        _motor.MyArrivalType = FP_Motor.ArrivalType.Impact;
  
        float lookAheadTime = 0.0f;
        StartFootsteps();
        // The target is refreshed from the current carrier. With no carrier, the state becomes
        // FieldIdle, so the chase loop does not run.
        _targetPlayerA = GameBallController_Base.Instance.BallCarrier;
        if (_targetPlayerA == null)
        {
            CurrentState = PlayerStates.FieldIdle;
        }
            
        _target._targetType = FP_Target.TargetTypes.WaypointTarget;
        float retargetFrequencyRate = (100.0f - _attributes.Awareness) * 0.01f * 0.4f + 0.2f;
        float retargetCountDown = 0.0f;
        _forceRetarget = false;
        while (_currentState == PlayerStates.ChaseBallCarrier)
        {
            if (retargetCountDown <= 0.0f || _forceRetarget)
            {
                
                // "Deeper" means the defender's z is greater than the carrier's.
                bool defenderIsDeeper = transform.position.z > _targetPlayerA.transform.position.z ? true : false;
                if (_targetPlayerA == null) { Debug.LogError("Hey, I am missing my target player"); }
                Vector3 toTarget = (_targetPlayerA.transform.position - transform.position).MakePlanar();
                float distance = toTarget.magnitude;
                Color debugColor = Color.blue;
                // Dot of the defender-to-carrier direction with the carrier's movement. A value
                // near −1 means the carrier runs straight at the defender, and near +1 means
                // straight away from him.
                float DOTDefenderToTarget = Vector3.Dot(toTarget.normalized, _targetPlayerA.Motor.CurrentVelocity.normalized.MakePlanar());
                float DOTTargetForward = Vector3.Dot(_targetPlayerA.Motor.CurrentVelocity.MakePlanar().normalized, Vector3.forward);
                lookAheadTime = retargetFrequencyRate;
                float lookAheadMultiplier = 1.0f;
                float lateralMultipler = 1.0f;

                // Increases the lead for carriers crossing the defender's line of approach. A
                // value of 1.8 − |dot| is floored at 1, so head-on or straight-away runs give 1, a
                // perpendicular run gives 1.8, and |dot| 0.5 gives 1.3.
                lateralMultipler = Mathf.Max(1f,0.8f + (1f - Mathf.Abs(DOTDefenderToTarget)));

                bool UseUpfieldOffset = true;
                Vector3 UpfieldOffset = Vector3.zero;

                float adjustedTimeTemp = AdjustedTime(distance);


                // A carrier running straight at a deeper defender is met at his current position,
                // with no lead, no lateral scaling and no upfield offset.
                if (DOTDefenderToTarget < -0.85f && defenderIsDeeper)
                {
                    lookAheadTime = 0f;
                    lateralMultipler = 1f;
                    UseUpfieldOffset = false;
                }
                else if (DOTDefenderToTarget > 0.85f && defenderIsDeeper)
                {
                    lateralMultipler = 1f;
                    UseUpfieldOffset = false;
                    adjustedTimeTemp = 0f;
                }



                lookAheadTime += adjustedTimeTemp;
                // Lead time is (refresh interval + distance term) × lateral factor. For example,
                // 0.3 s plus 0.51 s at distance 6 gives 0.81 s. A perpendicular run multiplies
                // this by 1.8, giving about 1.46 s.
                lookAheadTime *= lateralMultipler;

                // A defender that is not deeper than the carrier gets a speed boost. Its target is
                // also pushed upfield by 0.3 units per unit of distance, up to 3, so distance 5
                // adds 1.5.
                if (!defenderIsDeeper)
                {
                    ChaseBallCarrierBoost(true);
                    if (UseUpfieldOffset)
                    {
                        UpfieldOffset = new Vector3(0f, 0f, Mathf.Clamp(distance, 0f, 10f) * 0.1f * 3f);
                    }
                }
                else if (_targetPlayerA.Motor.CurrentVelocity.z < -2f)
                {
                    ChaseBallCarrierBoost(true);
                    if (UseUpfieldOffset)
                    {
                        UpfieldOffset = new Vector3(0f, 0f, Mathf.Clamp(distance, 0f, 10f) * 0.1f * 3f);
                    }

                }
                else{
                    ChaseBallCarrierBoost(false);
                }

                float arrivalSpeed = 1.0f;

                Vector3 finalTargetPos = _targetPlayerA.transform.position + _targetPlayerA.Motor.CurrentVelocity.MakePlanar() * (lookAheadTime) + UpfieldOffset;

                _target.SetTarget(new WayPoint(WayPoint.WayPointTypes.End, finalTargetPos, arrivalSpeed));
                
                // Starts a dive when within a random 2.0–2.5 units, lined up behind the carrier's
                // direction of travel, and the carrier is running for the end zone. Setting the
                // field directly switches state without the property's handling.
                if(distance < UnityEngine.Random.Range(2.0f,2.5f) 
                    && DOTDefenderToTarget > 0.8f 
                    && _targetPlayerA.CurrentState == PlayerStates.RunToEndzone)
                {
                    _currentState = PlayerStates.DiveTackle;
                }

                retargetCountDown = retargetFrequencyRate;
                _forceRetarget = false;
            }
            retargetCountDown -= Time.deltaTime;

            _motor.UpdateMotor();


            yield return null;
        }


    }
    /// <summary>
    /// Extra lead time that grows with distance: 0.085 s per unit, reaching a maximum of 0.85 s at
    /// 10 units or more, and zero inside 2.8 units. For example, distance 5 gives 0.425 s.
    /// </summary>
    protected override float AdjustedTime(float distance)
    {
        float timeValue = 0.85f;
        if (distance < 2.8f) { return 0f; }
        return  timeValue * (Mathf.Clamp(distance, 0.1f, 10f) * 0.1f);
    }
    /// <summary>
    /// Launches a dive toward a point 1.8–2.0 units along the carrier's direction of travel. The
    /// velocity is normalized, so this is a distance, not a time. It plays the juke sounds, then
    /// watches grounding: after leaving the ground and landing, it ends the special move. If the
    /// defender is still grounded after more than three frames, it requests DiveSlowToStop on each
    /// frame until the state changes.
    /// </summary>
    protected override IEnumerator DiveTackle()
    {
        float lookAheadTime = UnityEngine.Random.Range(1.8f, 2.0f);
        Vector3 bcVelocity = GameBallController_Base.Instance.BallCarrier.Motor.CurrentVelocity;
        Vector3 futureBallCarrierPos = bcVelocity.normalized * lookAheadTime + GameBallController_Base.Instance.BallCarrier.transform.position;
        Vector3 diveDir = futureBallCarrierPos - transform.position;
        
        _motor.DiveStart(diveDir.normalized);
        
        AudioController.Play("JukeVoice", transform);
        AudioController.Play("JukeMovement", transform);

         yield return null;
        
        bool hasLeftTheGround = false;
        int maxLeaveGroundAttempts = 3;
        int leaveGroundAttempts = 0;
        while (CurrentState == PlayerStates.DiveTackle)
        {
            if (!hasLeftTheGround)
            {
                if (!_characterController.isGrounded)
                {
                    hasLeftTheGround = true;
                }else{
                    leaveGroundAttempts++;
                }
            }
            else if (_characterController.isGrounded)
            {
                _motor.SpecialMove = FP_Motor.SpecialMoves.None;
                _motor.MyArrivalType = FP_Motor.ArrivalType.GroundIdle;
            }

            if(leaveGroundAttempts > maxLeaveGroundAttempts)
            {
                HandlePlayerAction(PlayerActions.DiveSlowToStop);
            }
            _motor.UpdateMotor();           
            
            yield return null;
        }
        _motor.SpecialMove = FP_Motor.SpecialMoves.None;
        _motor.MyArrivalType = FP_Motor.ArrivalType.None;
    }

    /// <summary>
    /// Debug logging restricted to game objects whose name contains playerName, with an optional
    /// debug sound.
    /// </summary>
    private void LogDive(string playerName, string debugMsg, bool playDebugSound = false)
    {
        if (gameObject.name.Contains(playerName))
        {
            if (playDebugSound) { Debug.Log("Play Here!A"); AudioController.Play("DebugError");}
            Debug.Log(debugMsg);
        }
    }
    /// <summary>
    /// After a 0.5 s pause, the defender stands up and resumes chasing the carrier.
    /// </summary>
    protected override IEnumerator MissTackle()
    {
        yield return new WaitForSeconds(0.5f);
        _avatar.StandUp(1);
        CurrentState = PlayerStates.ChaseBallCarrier;
        yield return null;
    }
    /// <summary>
    /// Knocks the defender down after a truck. Outside tutorial mode it also starts the truck
    /// action event. The push follows the carrier's velocity direction plus a sideways unit: a
    /// defender at a smaller x than the carrier gets a +x push, and otherwise −x. The push strength
    /// is twice the carrier's speed. The motor keeps running until the state changes.
    /// </summary>
    protected override IEnumerator GetTrucked()
    {

        print ("Get Trucked");
        InputController.Instance.StartVibratePhone(InputController.VibrateDurations.Medium);
		if (!SceneScript_Base.Instance.tutorialMode) {
			ActionEventController.Instance.StartGetTrucked (this);			
		}

		float flipVectorDir = 1.0f;
        if (transform.position.x < _collidingPlayer.transform.position.x)
        {
            flipVectorDir = -1f;
        }
        _motor.GetTrucked(_collidingPlayer.Motor.CurrentVelocity.normalized + Vector3.left*flipVectorDir, _collidingPlayer.Motor.CurrentVelocity.magnitude * 2.0f);

        _avatar.GetTackled(HelperStructs.Directions.Back);
        while (CurrentState == PlayerStates.GetTrucked)
        {
            _motor.UpdateMotor();
            yield return null;
        }
        yield return null;
    }
    /// <summary>
    /// Zone coverage. It chooses the zone from the priority list and claims a receiver in it. With
    /// no receiver, the defender walks to the zone position and aims to arrive 2 s from now. With a
    /// moving receiver, the target is blended between the zone position and the receiver's
    /// predicted spot, weighted by a random factor chosen from where the receiver is and which way
    /// he runs.
    /// </summary>
    protected virtual void RetargetDefinedZone(float refreshRate)
    {
        float controlPointZ = DownAndDistanceController.Instance.LineOfScrimmage;
        DefensiveZone zone = ZoneController.Instance.GetZoneByID(DetermineZoneToCover());
        Vector3 controlPoint = zone.ZonePosition;
        _targetPlayerA = DetermineZoneReceiverToCover(zone);

        float lookAheadTime = 1f; //Amount of time ahead to target position

        _motor.MyArrivalType = FP_Motor.ArrivalType.Impact;
        Vector3 futurePosition = Vector3.zero;
        Vector3 toLOS = Vector3.zero;
        Vector3 cushionOffset = Vector3.zero;
        float futureTime = 0f;
        float cushionZ = 1f;
        float triggerDistance = 0f;
        float arrivalCap = 0.5f;
        float arrivalSpeed = 1f;
        WayPoint.WayPointTypes wayPointType = WayPoint.WayPointTypes.PassThrough;
        if (_targetPlayerA != null)
        {
            // The default lead of three refresh intervals is only used by the stopped-receiver
            // branch; the moving branch replaces it with one interval.
            futureTime = refreshRate * 3.0f;
            toLOS = (new Vector3(0, 0, DownAndDistanceController.Instance.LineOfScrimmage) - transform.position).MakePlanar();
            Vector3 coverageDistance = Vector3.zero;
            float trailingDistance = _targetPlayerA.transform.position.z - DownAndDistanceController.Instance.LineOfScrimmage;
            float maximumTrailingDist = 12.0f;
            cushionZ = 2.0f;
            arrivalCap = 0.3f;
            triggerDistance = 0f;
            if (_coverageType == CoverageTypes.Normal)
            {
                coverageDistance.z =  (1.0f - Mathf.Clamp(trailingDistance / maximumTrailingDist, 0f, 1f)) * cushionZ;
            }
            else if (_coverageType == CoverageTypes.Deep)
            {
                coverageDistance.z = _deepCoverDepth; //Deep
            }
            else if (_coverageType == CoverageTypes.Shallow)
            {
                coverageDistance.z = _shallowCoverDepth; //Shallow
            }
            // A receiver moving slower than about 1.41 units/s gets a target at his position,
            // shifted along the defender-to-line direction, with no arrival cap.
            if (_targetPlayerA.Motor.CurrentVelocity.sqrMagnitude < 2.0f)
            {
                cushionOffset = toLOS.normalized * _targetOffsetMultiplier + _targetPlayerA.transform.position;
                cushionOffset += EndOfRoutOffset();
                cushionOffset = toLOS.normalized * _targetOffsetMultiplier + _targetPlayerA.transform.position;
                arrivalCap = 0f;
                futurePosition = cushionOffset;
            }
            else
            {
                futureTime = refreshRate;
                futurePosition = _targetPlayerA.transform.position + _targetPlayerA.Motor.CurrentVelocity.MakePlanar() * futureTime;
                futurePosition += coverageDistance;

                // Values above 0.65 mean the receiver is heading mostly toward +z, within about
                // 49° of forward.
                float towardsBack = Vector3.Dot(Vector3.forward, _targetPlayerA.Motor.CurrentVelocity.normalized);
                // A receiver already past the zone position is followed closely (0.9–1) when
                // heading upfield, and loosely (0.3–0.6) otherwise.
                if (_targetPlayerA.transform.position.z > controlPoint.z)
                {
                    if (towardsBack > 0.65f)
                    {
                        arrivalSpeed = UnityEngine.Random.Range(0.9f, 1f);
                    }
                    else
                    {
                        arrivalSpeed = UnityEngine.Random.Range(0.3f, 0.6f);
                    }
                }
                else
                {
                    // A receiver short of the zone is followed loosely only when he is not clearly
                    // upfield of the defender: within 0.5 units when heading upfield, or within 5
                    // units otherwise. Past those margins the factor is 0.9–1.
                    if (towardsBack > 0.65f)
                    {
                        arrivalSpeed = _targetPlayerA.transform.position.z < transform.position.z + 0.5f ? UnityEngine.Random.Range(0.3f, 0.45f) : UnityEngine.Random.Range(0.9f, 1f);
                    }
                    else
                    {
                        arrivalSpeed = _targetPlayerA.transform.position.z <  transform.position.z + 5f ? UnityEngine.Random.Range(0.2f, 0.45f) : UnityEngine.Random.Range(0.9f, 1f);
                    }
                }
                Vector3 defPos = futurePosition - controlPoint;

                _target.SetTarget(new WayPoint(wayPointType, futurePosition, arrivalCap), Color.magenta);
                // Blends from the zone position toward the predicted spot. For example, zone (0,
                // 0, 40), predicted (10, 0, 50) and factor 0.5 give (5, 0, 45).
                futurePosition = controlPoint + defPos * arrivalSpeed;
                arrivalCap = 0.1f;
            }
        }
        else
        {
            futurePosition = controlPoint;
            // The arrival time here is absolute, 2 s after the current Time.time.
            _motor.ArrivalTime = 2f + Time.time;
            _motor.MyArrivalType = FP_Motor.ArrivalType.OnTime;
            wayPointType = WayPoint.WayPointTypes.End;
            arrivalCap = 0.5f;
        }

        // Debug color for the waypoint: red for objects whose name contains Z, and clear for the
        // rest.
        Color targetColor = gameObject.name.Contains("Z") ? Color.red : Color.clear;

        _target.SetTarget(new WayPoint(wayPointType, futurePosition, arrivalCap), targetColor);

    }

    /// <summary>
    /// Editor-only helper. On a left mouse release it casts a ray from the main camera against
    /// layer 13 only (mask 1 &lt;&lt; 13), up to 100 units. A hit places the waypoint there and
    /// returns true.
    /// </summary>
    private bool RetargetPlayer(WayPoint.WayPointTypes wayPointType, float decelSpeed, Color targetColor)
    {
        if(Application.isEditor == false) { return false; }
        if (Input.GetMouseButtonUp(0))
        {
            RaycastHit hit;
            Ray cursorRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            int layer = 1 << 13;
            Vector3 mousePosWorld = Vector3.zero;
            if (Physics.Raycast(cursorRay, out hit, 100.0f, layer))
            {
                _target.SetTarget(new WayPoint(wayPointType, hit.point, decelSpeed), Color.cyan);
                return true;
            }
            else return false;
        }
        else return false;
    }
    /// <summary>
    /// Claims a receiver in the zone. Receivers going deep are preferred over receivers merely in
    /// the zone. Walking the list in order, it returns the first entry already assigned to this
    /// defender or the first not yet Covered, marking it Covered. An uncovered entry earlier in the
    /// list is therefore taken before this defender's own entry further down. It returns null when
    /// both lists are empty or every entry is covered by someone else.
    /// </summary>
    protected virtual FP_Controller_Base DetermineZoneReceiverToCover(DefensiveZone zone)
    {
        // Empty by default, so the loop below is skipped and null is returned when the zone holds
        // no receivers.
        List<ZonePlayer> playerList = new List<ZonePlayer>();
        if (zone.ReceiversGoingDeep.Count > 0)
        {
            playerList = zone.ReceiversGoingDeep;
        }else if(zone.ReceiversInZone.Count > 0)
        {
            playerList = zone.ReceiversInZone;
        }

        ZonePlayer zonePlayer = null;
        for (int i = 0; i < playerList.Count; i++)
        {
            zonePlayer = playerList[i];
            // Debug output that lists the zone's players whenever an entry named QB appears in it.
            if (zonePlayer.Player.gameObject.name.Contains("QB"))
            {
                Debug.Log("QB Here");
                string eyechain = string.Empty;
                foreach (ZonePlayer z in playerList)
                {
                    eyechain += z.Player.gameObject.name + ", ";
                }
                Debug.Log("ZP LIST CONTAINS: " + eyechain);
            }
            if (zonePlayer.Defender == this)
            {
                zonePlayer.Status = ZonePlayer.Statuses.Covered;
                return zonePlayer.Player;
            }
            else if (zonePlayer.Status != ZonePlayer.Statuses.Covered)
            {
                // Writing to the shared ZonePlayer marks the receiver as taken, so other defenders
                // scanning the same zone skip it.
                zonePlayer.Defender = this;
                zonePlayer.Status = ZonePlayer.Statuses.Covered;
                return zonePlayer.Player;
            }
        }
        return null;
    }
    /// <summary>
    /// Places a pass-through waypoint partway from the zone anchor toward a receiver.
    /// strayMagnitude is the fraction of the way, and the point is pushed upfield by SpeedV ×
    /// refreshRate × lookAheadTime. While the receiver is less than 2.5 units past the line of
    /// scrimmage, arrival is turned off and the waypoint is left unchanged.
    /// </summary>
    protected virtual void RetargetZoneOld(float refreshRate, Vector3 zoneBase, float strayMagnitude, FP_Controller_Base zoneTargetPlayer, float lookAheadTime)
    {
        _motor.MyArrivalType = FP_Motor.ArrivalType.Impact;
        if (zoneTargetPlayer.transform.position.z < DownAndDistanceController.Instance.LineOfScrimmage + 2.5f) { _motor.MyArrivalType = FP_Motor.ArrivalType.None; return; }
        Vector3 direction = Vector3.zero;
        if(zoneTargetPlayer != null)
        {
            direction = zoneTargetPlayer.transform.position - zoneBase; 
        }
        // Moves from the anchor by the stray fraction of the distance. For example, anchor (0, 0,
        // 40), receiver (10, 0, 50) and stray 0.5 give (5, 0, 45).
        Vector3 controlPoint = zoneBase + direction.magnitude*strayMagnitude*direction.normalized;
        float lookAhead = zoneTargetPlayer.Attributes.SpeedV * refreshRate * lookAheadTime;
        controlPoint += new Vector3(0.0f, 0.0f, lookAhead);
        _target.SetTarget(new WayPoint(WayPoint.WayPointTypes.PassThrough, controlPoint, 100.0f));
    }

    /// <summary>
    /// Replaces the zone priority list without changing the cover or the target.
    /// </summary>
    public virtual void SetZoneAssignments(List<int> zoneAssignments)
    {
        _zoneAssignments = zoneAssignments;
    }
    /// <summary>
    /// Returns the Zone ID of the Top Priority Zone Assignment where a receiver is present
    /// </summary>
    /// <returns></returns>
    protected virtual int DetermineZoneToCover()
    {
        // Returns −1 for an empty list, and that value is passed on to GetZoneByID. Otherwise the
        // first zone is the fallback when no later rule picks one.
        int toReturn = -1;
        if(_zoneAssignments.Count == 0)
        {
            Debug.LogError("There is no Zone Assignment");
            return toReturn;
        }
        toReturn = _zoneAssignments[0];
        DefensiveZone zone = null;
        //If any of my zone assignments have receivers in it, target that zone. Otherwise look at the next one
        for (int i = 0; i < _zoneAssignments.Count; i++)
        {
            zone = ZoneController.Instance.GetZoneByID(_zoneAssignments[i]);
            if(zone == null)
            {
                Debug.LogError("Trying to access a zone that doesn't exist");
                continue;
            }
            // A Deepest zone with receivers going deep is taken at once when no defender's list
            // starts with it. When one does, it is taken only if some deep receiver still has no
            // defender. If it is not taken, the checks below still run for the same zone.
            if(zone.ZoneType == DefensiveZone.ZoneTypes.Deepest && zone.ReceiversGoingDeep.Count > 0)
            {
                if (IsZoneTopPriorityForOtherDefender(_zoneAssignments[i]))
                {
                    //Go deep unless every receiver going deep already has a defender
                    //Check that there are receivers without defenders going deep
                    bool needToGoDeep = false;
                    for (int j = 0; j < zone.ReceiversGoingDeep.Count; j++)
                    {
                        if(zone.ReceiversGoingDeep[j].Defender == null)
                        {
                            needToGoDeep = true;
                        }
                    }
                    if (needToGoDeep) { toReturn = _zoneAssignments[i]; break; }
                }
                else
                {
                    toReturn = _zoneAssignments[i]; break;
                }
            }
            // The top-priority zone is taken whenever it holds anyone. Later zones are taken when
            // they hold more than one receiver, or exactly one receiver and no defender has them
            // first.
            if(i == 0 && !zone.ZoneEmpty()) { toReturn = _zoneAssignments[i]; break;}

            if (zone.ReceiversInZone.Count == 1)
            {
                if (!IsZoneTopPriorityForOtherDefender(_zoneAssignments[i])) { toReturn = _zoneAssignments[i]; break; }
            }else if(zone.ReceiversInZone.Count > 1)
            {
                toReturn = _zoneAssignments[i];
                break;
            }
        }
        return toReturn;
    }
    /// <summary>
    /// Checks whether or not another member of the team would cover first if they deemed this zone their priority
    /// Used to determine whether or not a player should go deep in pass zone
    /// </summary>
    /// <param name="zoneID"></param>
    /// <returns></returns>
    private bool IsZoneTopPriorityForOtherDefender(int zoneID)
    {
        bool toReturn = false;
        DefensivePlay play = Team_Defense.Instance.CurrentPlay;
        List<List<int>> assignments = new List<List<int>>();
        assignments.Add(play.DB1Assignments.Zones);
        assignments.Add(play.DB2Assignments.Zones);
        assignments.Add(play.DB3Assignments.Zones);
        assignments.Add(play.LBAssignments.Zones);
        for (int i = 0; i < assignments.Count; i++)
        {
            if(assignments[i].Count > 0 && assignments[i][0] == zoneID)
            {
                toReturn = true;
                break;
            }
        }

        return toReturn;
    }

    #region Collisions

    /// <summary>
    /// While tackling is enabled, every frame of overlap is sent through HandlePlayerTrigger. The
    /// stored colliding player is refreshed only when one was already set.
    /// </summary>
    void OnTriggerStay(Collider otherCollider)
    {
        if (_tacklingEnabled)
        {
            if (otherCollider.tag == "OffensivePlayer" && _collidingPlayer != null)
            {
                _collidingPlayer = otherCollider.gameObject.GetComponentInParent<FP_Controller_Base>();
            }

            HandlePlayerTrigger(otherCollider);
        }
    }
    /// <summary>
    /// Resolves contact with an offensive player. Each accepted contact starts
    /// ResetTacklingEnabled. Contact matters only when the carrier is running to the end zone or
    /// the QB is passing. A successful tackle tells the carrier to run GetTackled and, unless
    /// diving, plays the tackle animation and slows to a stop. A failed tackle has an effect only
    /// against a Truck move: a defender in front of the carrier's facing gets trucked, and
    /// otherwise the carrier is bumped and the defender misses.
    /// </summary>
    protected override void HandlePlayerTrigger(Collider otherCollider)
    {
        if (otherCollider.tag == "OffensivePlayer")
        {
            if (!_tacklingEnabled) { return; }
            StartCoroutine(ResetTacklingEnabled());
            _collidingPlayer = otherCollider.gameObject.GetComponentInParent<FP_Controller_Base>();
            if (_collidingPlayer.CurrentState == PlayerStates.RunToEndzone || _collidingPlayer.CurrentState == PlayerStates.QBPass)
            {
                //If defense player wins duel for ownership of the ball then the play is dead. 
                if (DetermineTackle())
                {
                    AudioController.Play("Tackle", _collidingPlayer.transform);
                    _collidingPlayer.StartCoroutine("GetTackled",this);
                    
                    //Defenders win on tackles and takes the ball from the BC
                    if(CurrentState != PlayerStates.DiveTackle) { _avatar.Tackle(HelperStructs.Directions.Front); _currentState = PlayerStates.SlowToStop; }

                }
                else
                {
                    if (_collidingPlayer.Motor.SpecialMove == FP_Motor.SpecialMoves.Truck)
                    {
                       // The dot of the carrier's facing with the offset to the defender is above
                       // 0.1 when the defender is in front of the carrier.
                       float dot = Vector3.Dot(_collidingPlayer.Rotator.forward , (transform.position - _collidingPlayer.transform.position));
                        if (dot > 0.1f)
                        {
                            //Flips the defender onto his back
                            _currentState = PlayerStates.GetTrucked;
                        }
                        else
                        {
                            print("MISSINGTHETACKLE");
                            // The carrier is bumped along the defender's movement direction, at
                            // 1.25 times the defender's speed.
                            _collidingPlayer.Motor.Bump(_motor.CurrentVelocity.normalized, _motor.CurrentVelocity.magnitude * 1.25f);
                            if (CurrentState != PlayerStates.DiveTackle)
                            {
                                _currentState = PlayerStates.MissTackle;
                            }

                        }
                    }
                    }
            }


        }
    }
    /// <summary>
    /// Succeeds when Tackle × tackleValue / (Tackle + carrier Strength + break modifier) exceeds a
    /// random value in [0, 1]. For example, Tackle 70, modifier 1.5, Strength 60 and break 10 give
    /// 105 / 140 = 0.75, a 75% chance. Against a passing QB the multiplier becomes 4: 280 / 140 =
    /// 2, so the tackle always succeeds. A failure plays the tackle sound at the defender.
    /// </summary>
    protected override bool DetermineTackle()
    {
        float tackleValue = DifficultyController.Instance.tackleModifier;
        
        float playerDecision = UnityEngine.Random.value;
        float breakTackleModifier = DifficultyController.Instance.breakTackleModifier;
        if (_collidingPlayer.Motor.SpecialMove == FP_Motor.SpecialMoves.Truck)
        {
            // A trucking carrier who is behind the defender in z gets a break modifier derived
            // from his Strength. The result is then scaled by his truck recharge power.
            if(_collidingPlayer.transform.position.z < transform.position.z)
            {
                breakTackleModifier = GT_Helpers.RangeValue(10f, 40f, _collidingPlayer.Attributes.Strength);
            }
            
        }
        breakTackleModifier *= _collidingPlayer.truckRechargePower;
        if (_collidingPlayer.CurrentState == PlayerStates.QBPass) { tackleValue = 4f; }
        float verification = (_attributes.Tackle * tackleValue) / (_attributes.Tackle + _collidingPlayer.Attributes.Strength + breakTackleModifier);
        if (verification > playerDecision) // player made the tackle
        {
            return true;
        }
        else
        {
            AudioController.Play("Tackle", transform);
            return false;
        }
    }

    /// <summary>
    /// After sliding to a stop from a truck, the defender stands up and chases again if the play is
    /// still a run to the end zone. Otherwise it drops to the None state.
    /// </summary>
    protected override IEnumerator HandleGetTruckedSlideStop()
    {
        if (GameplayController_Base.Instance.PlayRunningState == GameplayController_Base.PlayRunningStates.RunToEndzone)
        {
            _avatar.StandUp(1);
            CurrentState = PlayerStates.ChaseBallCarrier;
        }
        else
        {
            CurrentState = PlayerStates.None;
        }
        yield return null;
    }
    #endregion

    /// <summary>
    /// After the base scramble handling, the defender targets the scrambling carrier and switches
    /// to chasing him.
    /// </summary>
    protected override IEnumerator QBScramble(FP_Controller_Base ballCarrier)
    {
        yield return base.QBScramble(ballCarrier);
        _target.SetTarget(ballCarrier.transform);
        _currentState = PlayerStates.ChaseBallCarrier;
    }

    /// <summary>
    /// When another player catches the ball, the defender targets the catcher and starts chasing
    /// after a random 0–0.3 s delay. When this defender is the catcher, nothing happens here.
    /// </summary>
    protected override IEnumerator Catch(FP_Controller_Base ballCarrier)
    {
        _motor.DesiredFacingDirection = FP_Motor.DesiredFacingDirections.Forward;
        if (ballCarrier.GetInstanceID() != GetInstanceID())
        {
            _target.SetTarget(ballCarrier.transform);
            yield return StartCoroutine(SwitchStateDelayWithRandom(PlayerStates.ChaseBallCarrier, 0f, 0.3f, 12));
            
            yield return null;
        }
    }
    /// <summary>
    /// Handles an interception by this defender. A defender already diving switches through the
    /// property to the diving end-play state. Otherwise the state field is set to SlowToStop. It
    /// then reports the catch as a ball-carrier event and highlights the player.
    /// </summary>
    public override void CaughtPass()
    {
        AudioController.Play("Catch", transform.position, transform);

        Debug.Log("-------------------------INTERCEPTED PASS STATE------------------------------ \n" + CurrentState);
        //First check if I'm diving, and if so start the diving end play animation
        if(CurrentState == PlayerStates.DiveCatch || CurrentState == PlayerStates.DiveTackle)
        {
            CurrentState = PlayerStates.DiveReceptionEndPlay;
        }else
        {
            _currentState = PlayerStates.SlowToStop;
        }
        Messenger.ReportBallCarrierEvent(Messenger.BallCarrierEvents.Catch, this);
        PlayerHighlight(new Vector4(1f,0.5f,0.5f, 0.1f));
    }

    /// <summary>
    /// After the snap the defender faces the line of scrimmage and enters Coverage after a random
    /// 0–0.2 s delay.
    /// </summary>
    protected override IEnumerator Snapped(Football football)
    {
        _motor.DesiredFacingDirection = FP_Motor.DesiredFacingDirections.LineOfScrimmage;
        if(transform.name == "LB")
        {
            yield return StartCoroutine(SwitchStateDelayWithRandom(PlayerStates.Coverage, 0.0f, 0.2f, 10));
        }
        else
        {
            yield return StartCoroutine(SwitchStateDelayWithRandom(PlayerStates.Coverage, 0.0f, 0.2f, 10));
        }
    }
    /// <summary>
    /// Resets per-play state before the snap: targets cleared, speed boost off and tackling
    /// re-enabled. It then enters PreSnap.
    /// </summary>
    protected override IEnumerator PreSnapStart()
    {
        _targetPlayerA = null;
        _targetPlayerB = null;
        ChaseBallCarrierBoost(false);
        _tacklingEnabled = true;
        _rotator.localRotation = Quaternion.identity;
        _motor.DesiredFacingDirection = FP_Motor.DesiredFacingDirections.UpField;
        CurrentState = PlayerStates.PreSnap;
        yield return null;
    }

    /// <summary>
    /// Intercepted, Score and Tackled need no defender behavior here; each yields once and ends.
    /// </summary>
    protected override IEnumerator Intercepted(Football football)
    {
        yield return null;
    }
    protected override IEnumerator Score()
    {
        yield return null;
    }
    protected override IEnumerator Tackled()
    {
        yield return null;
    }
    /// <summary>
    /// After a touchdown every defender goes to a reaction point. Otherwise a defender reacts in
    /// place with 30% chance (value above 0.7) and goes to a point with 70% chance.
    /// </summary>
    protected override IEnumerator PlayEnd()
    {
        if (ReactionController.Instance.PlayResult == ReactionController.PlayResults.Touchdown)
        {
            CurrentState = PlayerStates.ReactGoToPoint;
        }else
        {
            CurrentState = UnityEngine.Random.value > 0.7f ? PlayerStates.ReactInPlace : PlayerStates.ReactGoToPoint;
        }
        yield return null;
    }

    /// <summary>
    /// Aims at the QB and starts the chase. ChaseBallCarrier then resets _targetPlayerA to the
    /// current ball carrier.
    /// </summary>
    public override void RushThePasser()
    {
        _target.SetTarget(Team_Offense.Instance.QB.transform);
        _currentState = PlayerStates.ChaseBallCarrier;
    }

    /// <summary>
    /// While enabled, it raises the speed and acceleration overrides to the target's values times
    /// 1.55, or times 1.75 for a linebacker, whenever the defender's own values are lower. For
    /// example, a target Speed of 80 sets SpeedOvr to 124 for a slower defender. With no target
    /// nothing changes, and disabling clears the speed override.
    /// </summary>
    private void ChaseBallCarrierBoost(bool isEnabled)
    {
        if (isEnabled)
        {
            float boost = 1.55f;
            if (Attributes.Position == FP_PlayerAttributes.Positions.LB) { boost = 1.75f; }
            if (_targetPlayerA != null)
            {
                if (Attributes.Speed < _targetPlayerA.Attributes.Speed * boost) { Attributes.SpeedOvr = _targetPlayerA.Attributes.Speed * boost; }
                if (Attributes.Acceleration < _targetPlayerA.Attributes.Acceleration * boost) { Attributes.AccelerationOvr = _targetPlayerA.Attributes.Acceleration * boost; }
            }

        }
        else
        {
            Attributes.SpeedOvr = 0f;
        }
        
    }
    #endregion

}
