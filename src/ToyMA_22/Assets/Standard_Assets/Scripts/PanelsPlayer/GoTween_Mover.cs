/*
 * Tweens a GameObject's local position toward the base class target. It moves the whole vector, a
 * single axis, or along the points of a LeanTweenPath.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GoTween_Mover : GoTween_AnimatorBase {
	
	public LeanTweenPath Path;
	public bool OrientToPath = true;
	
	protected override void SetAnimationBasedOnType() {
		_ltDescr = null;
		
		if(axis == Axis.All) {
			_ltDescr = LeanTween.moveLocal(_go, ToV3(_go.transform.localPosition), duration);
		}
		else if(axis == Axis.X) {
			_ltDescr = LeanTween.moveLocalX(_go, To(_go.transform.localPosition), duration);
		}
		else if(axis == Axis.Y) {
			_ltDescr = LeanTween.moveLocalY(_go, To(_go.transform.localPosition), duration);
		}
		else if(axis == Axis.Z) {
			_ltDescr = LeanTween.moveLocalZ(_go, To(_go.transform.localPosition), duration);
		}
		else if(axis == Axis.Path) {
			if(Path != null) {
				Vector3[] v3s = new Vector3[Path.vec3.Length];
				for(int i=0; i < Path.vec3.Length; i++) {
					// Each path point becomes an offset from the object's world position; a point
					// at (5,0,0) with the object at (2,0,0) gives (3,0,0).
					v3s[i] = Path.vec3[i] - _go.transform.position;
				}
				// When Path is null no tween is built, so StartAnimation returns without looping
				// setup or callback.
				_ltDescr = LeanTween.moveSplineLocal(_go, v3s, duration).setOrientToPath(OrientToPath);
			}
		}
	}
	
	protected override void CheckAndSetStartingTransform(GameObject go)  {
		if(useFrom) {
			// Unlike the base, "from" is applied as local position rather than rotation.
			go.transform.localPosition = FromV3(from);
		}
	}
	
}
