/*
 * Holds the serialized settings for one LeanTween animation and turns them into a running tween.
 * StartAnimation stores the finish callback and applies the "from" value when useFrom is set. It
 * then asks the virtual SetAnimationBasedOnType to build an LTDescr in _ltDescr. If a descriptor
 * was built, it sets loop count, ease, delay, completion handler and ping-pong or clamp looping on
 * it. The base SetAnimationBasedOnType builds nothing, so the mover, rotator and scaler subclasses
 * supply the actual tween. Pause, ResetAnim and StopAnimation act only on the last descriptor
 * built.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GoTween_AnimatorBase {
	
	/// <summary>
	/// All tweens the whole vector; X, Y and Z pick one component through SoloVal and RotAxis; Path
	/// is only handled by the mover.
	/// </summary>
	public enum Axis {
		All,
		X,
		Y,
		Z,
		Path
	}
	
	[SerializeField]protected Axis axis;
	[SerializeField]protected float duration = 1f;
	[SerializeField]protected bool useRelative;
	[SerializeField]protected Vector3 to;
	[SerializeField]protected bool useFrom;
	[SerializeField]protected Vector3 from;
	[SerializeField]protected GoTweenAnimTypes easeType;
	[SerializeField]protected int loop;
	[SerializeField]protected bool pingPong;
	[SerializeField]protected float delay;
	[SerializeField]protected SequenceTimings sequenceTiming;
	[SerializeField]protected string description;
	
	
	/// <summary>
	/// Set by StartAnimation or SetCallback and invoked from AnimationFinished, which is registered
	/// as the tween's completion handler.
	/// </summary>
	protected Action _callBack;
	
	protected LTDescr _ltDescr;
	
	protected GameObject _go;
	
	public SequenceTimings SequenceTiming {
		get {
			return sequenceTiming;
		}
	}
	
	public void OnEnable() {
	
	}
	
	public virtual void StartAnimation(GameObject go) {
		StartAnimation(go, null);
	}
	
	public virtual void StartAnimation(GameObject go, Action finishedCallback) {
		
		_callBack = finishedCallback;
		// The starting transform is applied before the subclass reads the current transform, so
		// relative targets are computed from the "from" value.
		CheckAndSetStartingTransform(go);
		_ltDescr = null;
		_go = go;
		SetAnimationBasedOnType();
		// Nothing is configured and the callback never fires when the subclass built no tween,
		// such as for an axis it does not handle.
		if(_ltDescr == null) {
			return;
		}
		
		_ltDescr.setLoopCount(loop);
		_ltDescr.setEase(easeType);
		_ltDescr.setDelay(delay);
		_ltDescr.setOnComplete(AnimationFinished);
		
		if(pingPong) {
			_ltDescr.setLoopPingPong();
		}
		else {
			_ltDescr.setLoopClamp();
		}
	}
	
	public virtual void Pause() {
		if(_ltDescr != null) {
			_ltDescr.pause();
		}
	}
	
	public virtual void Resume() {
		if(_ltDescr != null) {
			_ltDescr.pause();
			_ltDescr.resume();
		}
	}
	
	public virtual void ResetAnim() {
		if(_ltDescr != null) {
			_ltDescr.reset();
		}
	}
	
	public virtual void SetCallback(Action finishedCallback) {
		_callBack = finishedCallback;
	}
	
	
	protected virtual void SetAnimationBasedOnType() {
		_ltDescr = null;
	}
	
	public void AnimationFinished() {
		
		if(_callBack != null) {
			_callBack();
		}
	}
	
	public virtual void StopAnimation() {
		if(_ltDescr != null) {
			// Cancelling by id stops only this tween and leaves other tweens on the same object
			// running.
			LeanTween.cancel(_go, _ltDescr.id);
		}
	}
	
	/// <summary>
	/// With axis Y, useRelative, current value (1,3,0) and to (0,2,0), this returns 3+2=5; without
	/// useRelative it returns 2.
	/// </summary>
	public virtual float To(Vector3 curVal) {
		
		if(useRelative) {
			return SoloVal(curVal) + SoloVal(to);
		}
		return SoloVal(to);
	}
	
	public virtual  Vector3 ToV3(Vector3 curVal) {
		
		if(useRelative) {
			return curVal + to;
		}
		return to;
	}
	
	public virtual  Vector3 FromV3(Vector3 curVal) {
		return from;	
	}
	
	/// <summary>
	/// All and Path fall to the default case and yield 0.
	/// </summary>
	protected virtual float SoloVal(Vector3 v3) {
		float ret = 0f;
		
		switch(axis) {
		
			case Axis.X:
				ret = v3.x;
				break;
			case Axis.Y:
				ret = v3.y;
				break;
			case Axis.Z:
				ret = v3.z;
				break;
			default:
				break;
			
		}
		return ret;
	}
	
	/// <summary>
	/// Yields a unit vector on the chosen axis, or the zero vector for All and Path.
	/// </summary>
	protected virtual Vector3 RotAxis() {
		Vector3 ret = Vector3.zero;
		switch(axis) {
			case Axis.X:
				ret.x = 1f;
				break;
			case Axis.Y:
				ret.y = 1f;
				break;
			case Axis.Z:
				ret.z = 1f;
			break;
			default:
				break;
			
		}
		return ret;
	}
	
	protected virtual void CheckAndSetStartingTransform(GameObject go) {
		if(useFrom) {
			go.transform.rotation = Quaternion.Euler(FromV3(from));
		}
	}
	
	protected virtual Vector3 AdjustedStartValue(Vector3 currentStart, GameObject go) {
		if(!useRelative) {
			if(useFrom == true) {
				return FromV3(from);
			}
		}
		return currentStart;
	}
}
