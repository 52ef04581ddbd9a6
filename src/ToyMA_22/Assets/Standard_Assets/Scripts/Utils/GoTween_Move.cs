/*
 * Runs a serialized list of GoTween_Mover objects as one sequence, moving on to the next animation
 * at start and after each finished-animation callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoTween_Move : GoTweenController_Base {
	[SerializeField]
	private List<GoTween_Mover> _moverList;
	public List<GoTween_Mover> Animators {
		get {
			return _moverList;
		}
		set {
			_moverList = value;
		}
	}
	
	public override void StartAnimationSequence() {
		// A disabled component ignores start requests and leaves the loop counter and
		// shouldAnimate unchanged.
		if(!this.enabled) {
			return;
		}
		
		_loopSequenceCounter = loopSequence;
		shouldAnimate = true;
		StartNextAnimation(Animators);
	}
	
	public override void StopAnimation() {
		// Unlike Stop, this clears shouldAnimate and calls each mover's StopAnimation itself.
		shouldAnimate = false;
		foreach(GoTween_Mover anim in Animators) {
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
