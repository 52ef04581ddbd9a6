/*
 * On every enable, waits 0.1 s and then, if the object is still active, sends "Purchase" to this
 * object's components.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_AutoIAP : MonoBehaviour {

	public UI_AutoIAP ()
	{
	}
		
	void Start () {
	
	}
	
	void OnEnable() {
		StartCoroutine(DelayEnable());
	}
		
	IEnumerator DelayEnable() {
		yield return new WaitForSeconds(0.1f);
		if(this.gameObject.activeInHierarchy) {
			// DontRequireReceiver avoids an error when no component has a Purchase method.
			SendMessage("Purchase",SendMessageOptions.DontRequireReceiver);
		}
	}

		
}
