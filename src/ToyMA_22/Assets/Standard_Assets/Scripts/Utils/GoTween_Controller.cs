/*
 * Runs a list of tween animators in sequence on this component's GameObject. Each group of
 * animators starts together, and the last one started gets a finish callback. That callback starts
 * the next group, so the sequence drives itself until the loop counter reaches zero. Subclasses
 * supply their own typed list and reuse the generic helpers here.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GoTweenController_Base : MonoBehaviour {
	
	/// <summary>
	/// Holds the loops left, refilled from loopSequence when a sequence starts. A negative value is
	/// never decremented, so the sequence repeats without end, while zero stops it.
	/// </summary>
	[SerializeField]
	protected int _loopSequenceCounter;
	public int loopSequence = 1;
	
	
	public float masterDelay = 0f;
	public bool animateOnStart = true;
	
	
	/// <summary>
	/// Holds the index of the next animator to start. It persists between groups and wraps to 0
	/// once it passes the end.
	/// </summary>
	public int currentAnimIndex;
	public bool shouldAnimate = true;
	
	[SerializeField]
	private List<GoTween_AnimatorBase> _animatorList;
	public List<GoTween_AnimatorBase> Animators {
		get {
			return _animatorList;
		}
		set {
			_animatorList = value;
		}
	}
	
	
	// Use this for initialization
	public virtual void Start () {
		_loopSequenceCounter = loopSequence;
		if(animateOnStart) {
			StartCoroutine(DelayStartAnimation(masterDelay));
		}
	}
	
	public virtual void Update()  {
	
	}
	
	public virtual void OnEnable()  {
		// Runs only when shouldAnimate is false, which OnDisable's StopAnimation sets, so
		// re-enabling restarts the sequence. On the first enable the flag is still true, and Start
		// does the starting.
		if(!shouldAnimate) {
			StartAnimationSequence();
		}
	}
	
	protected virtual IEnumerator DelayStartAnimation(float delay) {
		yield return new WaitForSeconds(delay);
		StartAnimationSequence();
	}
	
	
	public virtual void OnDisable() {
		StopAnimation();
	}
	
	public virtual void StopAnimation() {
		shouldAnimate = false;
		foreach(GoTween_AnimatorBase anim in Animators) {
			anim.StopAnimation();
		}
	}
	
	public virtual void PauseAnimation() {
		Debug.Log("In the wrong PLACCCCCEEE!");		
		foreach(GoTween_Rotator anim in Animators) {
			anim.StopAnimation();
		}
	}
	
	public virtual void StartAnimationSequence() {
		Debug.Log("Loop Counter A: " + _loopSequenceCounter);
		if(!this.enabled) {
			return;
		}
		shouldAnimate = true;
		StartNextAnimation(Animators);
	}
	
	/// <summary>
	/// Collects the current index plus each following animator whose timing is with, starts them
	/// all, then sets the callback on the last one. Example with timings [x, with, y]: the first
	/// call starts 0 and 1 and waits on 1. The next call starts 2, steps past the end and spends
	/// one loop. The call after that wraps back to 0.
	/// </summary>
	public virtual void StartNextAnimation<T>(List<T> anims) where T : GoTween_AnimatorBase {
		if(!this.enabled) {
			return;
		}
		if(_loopSequenceCounter == 0) {
			return;
		}
		// The wrap runs before the empty check, so an empty list only resets the index to 0 and
		// then returns.
		if(currentAnimIndex > anims.Count - 1) {
			currentAnimIndex = 0;
		}
		
		if(anims.Count < 1) {
			return;
		}
		
		bool shouldAnimateNext = true;
		List<int> animsToStart = new List<int>();   		
				
		while(shouldAnimateNext) {
			animsToStart.Add(currentAnimIndex);
			shouldAnimateNext = ShouldAnimateNext(anims);
		}
		
		int i = 0;
		foreach(int id in animsToStart) {
			anims[id].StartAnimation(this.gameObject); 
			i = id;
		}
		anims[i].SetCallback(AnimationFinishedHandler);       		
	}
	
	/// <summary>
	/// Advances currentAnimIndex as a side effect. It returns true only if the new index is in
	/// range and marked with. Stepping past the end spends one loop when the counter is positive.
	/// </summary>
	public virtual  bool ShouldAnimateNext<T>(List<T> anims) where T : GoTween_AnimatorBase {
		currentAnimIndex++;
		if(currentAnimIndex < anims.Count) {
			if(anims[currentAnimIndex].SequenceTiming == SequenceTimings.with) {
				return true;
			}
		}
		else {
			if(_loopSequenceCounter > 0) {
				--_loopSequenceCounter;
			}
				
		}
		return false;
	}
	
	public virtual void  AnimationFinishedHandler() {
		StartNextAnimation(Animators);		
	}
	
	public virtual void Stop() {
		StopAnimation(Animators);
	}
	
	/// <summary>
	/// Like the pause, resume and reset helpers below, this does nothing while the component is
	/// disabled.
	/// </summary>
	protected virtual void StopAnimation<T>(List<T> anims) where T : GoTween_AnimatorBase {
		if(!this.enabled) {
			return; 
		}
		foreach(T anim in anims) {
			anim.StopAnimation();
		}
	}
	
	
	public virtual void Pause() {
		PauseAnimation(Animators);
	}
	
	protected virtual void PauseAnimation<T>(List<T> anims) where T : GoTween_AnimatorBase {
		if(!this.enabled) {
			return; 
		}
		foreach(T anim in anims) {
			anim.Pause();
		}
	}
	
	public virtual  void Resume() {
		ResumeAnimation(Animators);
	}
	
	protected virtual void ResumeAnimation<T>(List<T> anims) where T : GoTween_AnimatorBase {
		if(!this.enabled) {
			return; 
		}
		foreach(T anim in anims) {
			anim.Resume();
		}
	}
	
	public virtual void ResetMe() {
		
	}
	
	protected virtual void ResetAnimators<T>(List<T> anims) where T : GoTween_AnimatorBase {
		if(!this.enabled) {
			return; 
		}
		foreach(T anim in anims) {
			anim.StopAnimation();
		}
	}
}
