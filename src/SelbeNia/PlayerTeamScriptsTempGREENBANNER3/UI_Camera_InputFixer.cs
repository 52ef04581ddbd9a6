/*
 * In the editor only, switches the UICamera on this object to mouse input and turns touch input
 * off.
 */
using UnityEngine;

public class UI_Camera_InputFixer : MonoBehaviour {

	public UI_Camera_InputFixer ()
	{
	}
	void Awake () {
		
		UICamera uic = GetComponent<UICamera>();
		if(uic != null && Application.isEditor) {
			//need to disable touch input
			uic.useMouse = true;
			uic.useTouch = false;
			
		}
	}
}
