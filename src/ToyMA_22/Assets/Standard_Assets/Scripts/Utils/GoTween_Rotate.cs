/*
 * Sequences GoTween_Rotator animators, or, when useFacingDir is set, skips the sequence and keeps
 * the object turned toward facingDir every frame. Its Animators list hides the base list, so each
 * override here passes the rotator list to the base helpers.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoTween_Rotate : GoTweenController_Base {
      
	
	public bool useFacingDir;
	public Vector3 facingDir;
	
	[SerializeField]
	private List<GoTween_Rotator> _rotatorList;
	public List<GoTween_Rotator> Animators {
		get {
			return _rotatorList;
		}
		set {
			_rotatorList = value;
		}
	}
	
	public override void Update()  {
		if (shouldAnimate && useFacingDir) {
			// Looks at a point 100 units along facingDir from the object, aligning its forward
			// axis with facingDir while up stays world up.
			transform.LookAt(transform.position + 100f * facingDir, Vector3.up);
		}
	}
	
	
	public override void StartAnimationSequence() {
		if(!this.enabled) {
			return;
		}
		
		// Resetting the counter lets each new sequence run the full loopSequence count again.
		_loopSequenceCounter = loopSequence;
		shouldAnimate = true;
		
		if(useFacingDir) {
			return;
		}
		StartNextAnimation(Animators);
	}
	
	public override void StopAnimation() {
		shouldAnimate = false;
		foreach(GoTween_Rotator anim in Animators) {
			anim.StopAnimation();
		}
	}
	
	public override void Stop() {
		StopAnimation(Animators);
	}
	
	public override void  AnimationFinishedHandler() {
		StartNextAnimation(Animators);		
	}
	
	public override void Pause() {
		PauseAnimation(Animators);
	}
	
	public override void Resume() {
		ResumeAnimation(Animators);
	}
	
	public override void ResetMe() {
		ResetAnimators(Animators);
	}
}
