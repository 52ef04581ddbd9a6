/*
 * Drives a receiver chasing a thrown ball. ChaseBall runs once per frame while the state stays
 * ChaseBall. On an Awareness-based interval it calls RetargetChaseBall, which predicts where the
 * ball will be at the current catch height, ranks this player among the registered pursuers and
 * points the motor's target there. On a fixed interval it checks for a catch. Tipped,
 * HandleCantMakeItToTarget and RedirectRoute adjust the state or the catch height from outside the
 * loop, and _catchHeight is the state they share with the retarget step.
 */
using UnityEngine;
using System.Collections;

public class FP_Controller_WR : FP_Controller_Base
{
    protected override IEnumerator ChaseBall()
    {
        _motor.DesiredFacingDirection = FP_Motor.DesiredFacingDirections.CurrentVelocity;
        _football.PursuersInstance.RegisterAsPursuer(transform);
        // Higher Awareness retargets more often: Awareness 100 gives .09s, 50 gives
        // (50*.01*.33)+.09 = .255s, and 0 gives .42s.
        float retargetFrequencyRate = (100f - _attributes.Awareness) * .01f * .33f + .09f; // between .09 & .42
        float checkForCatchFreqRate = .15f;
        // Starting at zero makes the first loop pass retarget at once, before the motor moves.
        float retargetCountDown = 0f;
        float checkForCatchCountDown = checkForCatchFreqRate;
		// Each chase starts from 1.4; RetargetChaseBall raises it and HandleCantMakeItToTarget
		// lowers it during the chase.
		_catchHeight = 1.4f;
		int maxRetargets = 10;
		
		_avatar.StopWave();

        // The loop also ends when RetargetChaseBall itself switches the state to FieldIdle, and
        // the pursuer list is then left below.
        while (_currentState == PlayerStates.ChaseBall)
        {
            if (retargetCountDown <= 0f)
            {
                RetargetChaseBall();
                retargetCountDown = retargetFrequencyRate;
            }

            UpdateStateDisplay();

            retargetCountDown -= Time.deltaTime;
            _motor.UpdateMotor();
			maxRetargets--;
            checkForCatchCountDown -= Time.deltaTime;
            if (checkForCatchCountDown <= 0f)
            {
                CheckForCatch();
                checkForCatchCountDown = checkForCatchFreqRate;
            }

            yield return null;
        }

		// No longer pursue football
        _football.PursuersInstance.DeRegister(transform);
		_avatar.StopWave();
    }

    protected override void RetargetChaseBall()
    {
        if (_football != null)
	    {
			if (_football.IsTipped)
			{
				RetargetTippedBall();
	        	return;
			}
	    }
		
        // The w component carries the arrival time; NaN means no solution, so the previous target
        // and arrival settings are kept.
        Vector4 ballTgtPos = _football.BallPositionAndTime(_catchHeight);
        if (float.IsNaN(ballTgtPos.w))
        {
            return;
        }
		
        int myRank = _football.PursuersInstance.WhichPursuerAmI(transform, ballTgtPos);
        
        bool forceRedo = false;
        // The leading pursuer jumps higher when an opposing player in second place is within 4
        // units: each retarget adds .3 up to 2.6, so 1.4 goes to 1.7, 2.0, 2.3 and then stays at
        // 2.6.
        if (myRank == 0)
        {
        	Transform secondPlace = null;
        	secondPlace = _football.PursuersInstance.PursuerAtIndex(1);
            if (secondPlace != null && secondPlace.tag != transform.tag) 
            {
            
            
            	float dist2Second = Vector3.Distance(transform.position, secondPlace.transform.position);
                if(dist2Second < 4f)
                {
        	    	_catchHeight = Mathf.Min(_catchHeight + .3f, 2.6f);
            	}        
        	}
        }
        
        // Second and third place behind an opposing leader also go higher and switch to Impact
        // arrival to contest the ball.
        if (myRank > 0 && myRank < 3)
        {
        	Transform firstPlace = null;
        	firstPlace = _football.PursuersInstance.PursuerAtIndex(0);
            if (firstPlace != null && firstPlace.tag != transform.tag) 
            {
        		_catchHeight = Mathf.Min(_catchHeight + .3f, 2.6f);
				_motor.MyArrivalType = FP_Motor.ArrivalType.Impact;
        	}        
        }
		
		
		// Rank 3 keeps chasing; only ranks 4 and up give up and go idle.
		if (myRank > 3)
		{
			_currentState = FP_Controller_Base.PlayerStates.FieldIdle;
		}

        // Once Impact has been set on a chase it stays Impact on every later retarget; otherwise
        // the motor aims to arrive on time.
        if (forceRedo || _motor.MyArrivalType == FP_Motor.ArrivalType.Impact)
        {
            _motor.MyArrivalType = FP_Motor.ArrivalType.Impact;
        }
        else 
        {
            _motor.MyArrivalType = FP_Motor.ArrivalType.OnTime;
        }


        _motor.ArrivalTime = ballTgtPos.w;
        Vector3 codedSpot = ballTgtPos; // implicit conversion mutes the solution
        WayPoint myTgtWp = new WayPoint(WayPoint.WayPointTypes.End, codedSpot, 1f);
		_target.SetTarget(myTgtWp);
    }

    /// <summary>
    /// Forcing ChaseBall makes the next retarget take the IsTipped branch into RetargetTippedBall.
    /// </summary>
    protected override IEnumerator Tipped(Football football)
    {
        if (CurrentState != PlayerStates.ChaseBall)
        {
            CurrentState = PlayerStates.ChaseBall;
        }

        yield return null;
    }
    
    
    /// <summary>
    /// For a ball in flight, each call lowers the catch height by .2, never below 0. Once it is at
    /// or below .2, the player switches to Impact arrival. A tipped ball leaves the height
    /// unchanged.
    /// </summary>
    protected override IEnumerator HandleCantMakeItToTarget()
    {
		if (_football == null)
		{
			yield break;
		}
		
		if (! _football.IsTipped)
		{
			_catchHeight = Mathf.Max(_catchHeight - .2f, 0f);
			if (_catchHeight <= .2f)
			{
				_motor.MyArrivalType = FP_Motor.ArrivalType.Impact;
			}	
		}
		       
        yield return null;
    }

	public override void RedirectRoute(InputController.ControllerInputs inputType)
	{
		StartCoroutine(RedirectRoute_CR(inputType));	
	
    }
	
	/// <summary>
	/// The player holds SlowToStop for one frame while the redirect route is installed, then
	/// resumes running the route.
	/// </summary>
	private IEnumerator RedirectRoute_CR(InputController.ControllerInputs inputType)
	{
		CurrentState = PlayerStates.SlowToStop;
		_routes.SetRedirectRoute(inputType);
		yield return null;
		CurrentState = PlayerStates.RunRoute;
    }
}
