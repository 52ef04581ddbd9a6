/*
 * Quarterback version of the player controller, built from coroutine hooks that override
 * FP_Controller_Base. PreSnapStart sets the state to PreSnap, and PreSnap then puts a football in
 * hand and holds the stance facing downfield for as long as that state lasts. Snapped switches
 * `_currentState` to QBPass, which ends the PreSnap loop and keeps the QBPass loop running. Passed
 * turns toward where the ball lands and drops the carrier flag. The chase hooks do nothing, so the
 * quarterback never chases the ball.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FP_Controller_QB : FP_Controller_Base
{
	override protected IEnumerator ChaseBall()
	{
		yield return null;
	}
	
	
	override protected void RetargetChaseBall()
	{
	}
	
	override protected IEnumerator QBPass()
	{
		_isBallCarrier = true;
		_motor.MyArrivalType = FP_Motor.ArrivalType.Idle;
		_avatar.PassIdle();
		while (_currentState == PlayerStates.QBPass)
		{
			_motor.UpdateMotor();
			yield return null;
		}
	}
	
	
	override protected IEnumerator PreSnap()
	{
		_isBallCarrier = false;
		_beenTackled = false;
		
		SpawnFootballInHand();
		
		_avatar.ResetReactions();
		_avatar.ForcePreSnapStance(22);
		
		_motor.DesiredFacingDirection = FP_Motor.DesiredFacingDirections.DownField;
		yield return null;

		_motor.StopMotion();
		_motor.MyArrivalType = FP_Motor.ArrivalType.None;
		// Sets the rotator straight to face downfield instead of waiting for the motor to turn the
		// player.
		Quaternion rot = Quaternion.LookRotation(_motor.FaceDownField);
		_rotator.transform.localRotation = rot;
		_motor.StopMotion();
		yield return new WaitForSeconds(0.25f);
		// After the short wait the stance is applied again, and the loop below applies it every
		// frame so it holds until the snap.
		_avatar.ForcePreSnapStance(22);
		
		
		while(_currentState == PlayerStates.PreSnap)
		{
			_avatar.ForcePreSnapStance(22);
			_motor.UpdateMotor();
			yield return null;
		}
	}
	
	
	override protected IEnumerator Passed(Football football) 
	{
		Vector4 landPos = football.BallPositionAndTime(1);
		// Uses the landing point with its height set to 0, minus the player's position, as the
		// direction to rotate toward.
		_motor.SetRotateTowardsThrow(new Vector3(landPos.x, 0 , landPos.z) - transform.position );
		_isBallCarrier = false;
		AudioController.Play("Throw", football.transform);
		
		yield return null;
	}
	
	
	override protected IEnumerator Snapped(Football football) 
	{
		_avatar.PassIdle();
		// Writes the field directly; the PreSnap loop sees the change on its next check and exits.
		_currentState = PlayerStates.QBPass;
		
		yield return null;
	}
	

	override protected IEnumerator PreSnapStart()
	{
		CurrentState = PlayerStates.PreSnap;
		yield return null;
	}
	
	
	override protected IEnumerator PassRushStarted()
	{
		AudioController.Play("PassRushStart");
		yield return base.PassRushStarted();
	}
}
