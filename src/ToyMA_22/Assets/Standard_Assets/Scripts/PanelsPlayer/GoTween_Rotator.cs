/*
 * Tweens a GameObject's rotation. All rotates to the target Euler angles; a single axis rotates
 * around the matching local axis by the gap between the target and current components.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GoTween_Rotator : GoTween_AnimatorBase {
	
	protected override void SetAnimationBasedOnType() {
		_ltDescr = null;
		
		if(axis == Axis.All) {
			_ltDescr = LeanTween.rotate(_go, ToV3(_go.transform.rotation.eulerAngles), duration);
		}
		else if(axis == Axis.X) {
			// Non-relative: current X 30 and to X 90 give 60 degrees. Relative: 30+90−30 gives 90.
			// The current angle comes from Unity in the 0–360 range.
			_ltDescr = LeanTween.rotateAroundLocal(_go, Vector3.right, To(_go.transform.rotation.eulerAngles) - SoloVal(_go.transform.rotation.eulerAngles), duration);
		}
		else if(axis == Axis.Y) {
			_ltDescr = LeanTween.rotateAroundLocal(_go, Vector3.up, To(_go.transform.rotation.eulerAngles) - SoloVal(_go.transform.rotation.eulerAngles), duration);
		}
		else if(axis == Axis.Z) {
			_ltDescr = LeanTween.rotateAroundLocal(_go, Vector3.forward, To(_go.transform.rotation.eulerAngles) - SoloVal(_go.transform.rotation.eulerAngles), duration);
		}
	}
	
	protected override void CheckAndSetStartingTransform(GameObject go)  {
		if(useFrom) {
			go.transform.rotation = Quaternion.Euler(FromV3(from));
		}
	}
	
}
