/*
 * Sequences GoTween_Scaler animators through the base helpers, passing its own scaler list, which
 * hides the base Animators list. It resets the loop count each time a sequence starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoTween_Scale : GoTweenController_Base {
	[SerializeField]
	private List<GoTween_Scaler> _scalerList;
	public List<GoTween_Scaler> Animators { 
		get { 
			return _scalerList; 
		}
		set {
			_scalerList = value;
		}
	}    
	
	public override void StartAnimationSequence() {
		if(!this.enabled) {
			return; 
		}
		
		_loopSequenceCounter = loopSequence;
		shouldAnimate = true;
		StartNextAnimation(Animators);        
	}
	
	public override void StopAnimation() {
		shouldAnimate = false;
		foreach(GoTween_Scaler anim in Animators) {
			anim.StopAnimation();
		}
	}
	
	public override void Stop() {
		StopAnimation(Animators);
	}
	
	public override void  AnimationFinishedHandler()  {
		// Ignores finish callbacks while disabled, so a tween that ends late cannot start the next
		// group.
		if(!this.enabled) {
			return; 
		}
		StartNextAnimation(Animators);		
	}
	
	public override void Pause() {
		if(!this.enabled) {
			return; 
		}
		PauseAnimation(Animators);
	}
	
	public override void Resume()  {
		if(!this.enabled) {
			return; 
		}
		ResumeAnimation(Animators);
	}
	
	public override void ResetMe() {
		ResetAnimators(Animators);
	}
}
