using UnityEngine;
using System.Collections;
using TMPro;

// the notification banner: PanelController2.ShowNotifications sends each message here; it hides after a few seconds
public class UIMenuController_Notifications2 : MonoBehaviour
{
	public TextMeshProUGUI notificationLabel;
	public float displayTime = 3f;

	void AddNotification(string message)
	{
		notificationLabel.text = message;
		StopCoroutine("HideAfterDisplay");
		StartCoroutine("HideAfterDisplay");
	}

	IEnumerator HideAfterDisplay()
	{
		yield return new WaitForSeconds(displayTime);
		GetComponent<Panel_Base>().HidePanel();
	}
}
