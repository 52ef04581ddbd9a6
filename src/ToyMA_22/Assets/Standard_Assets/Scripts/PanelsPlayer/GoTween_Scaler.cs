/*
 * Tweens a GameObject's local scale toward the base class target, either the whole vector or one
 * axis. The "from" value is applied as the starting scale.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GoTween_Scaler : GoTween_AnimatorBase {
	
	protected override void SetAnimationBasedOnType() {
		_ltDescr = null;
		
		if(axis == Axis.All) {
			// With useRelative the target adds to to the current scale, so (1,1,1) plus (1,0,0)
			// scales to (2,1,1).
			_ltDescr = LeanTween.scale(_go, ToV3(_go.transform.localScale), duration);
		}
		else if(axis == Axis.X) {
			_ltDescr = LeanTween.scaleX(_go, To(_go.transform.localScale), duration);
		}
		else if(axis == Axis.Y) {
			_ltDescr = LeanTween.scaleY(_go, To(_go.transform.localScale), duration);
		}
		else if(axis == Axis.Z) {
			_ltDescr = LeanTween.scaleZ(_go, To(_go.transform.localScale), duration);
		}
	}
	
	protected override void CheckAndSetStartingTransform(GameObject go)  {
		if(useFrom) {
			go.transform.localScale = FromV3(from);
		}
	}
}
