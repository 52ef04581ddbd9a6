/*
 * On disable, logs and makes the uniforms menu refresh its IAP UI.
 */
using UnityEngine;

public class UI_IAPMessageCloseNofify : MonoBehaviour {

	public UI_IAPMessageCloseNofify ()
	{
	}
		
	void OnDisable() {
		Debug.Log("Disbaling Message Window");
		UIMenuController_Uniforms.ForceUpdateIAPUI();
	}
}
