using UnityEngine;
using System.Collections;
using TMPro;

// the notification banner: PanelController2.ShowNotifications sends each message here; each shows for a few seconds,
// one after another, then it hides
public class UIMenuController_Notifications2 : MonoBehaviour
{
	public TextMeshProUGUI notificationLabel;
	public float displayTime = 3f;
	private Queue messages = new Queue();

	void AddNotification(string message)
	{
		messages.Enqueue(message);
		if (messages.Count == 1)
			StartCoroutine("ShowEach");
	}

	void OnDisable()
	{
		messages.Clear();
	}

	IEnumerator ShowEach()
	{
		while (messages.Count > 0)
		{
			notificationLabel.text = (string)messages.Peek();
			yield return new WaitForSeconds(displayTime);
			messages.Dequeue();
		}
		GetComponent<Panel_Base>().HidePanel();
	}
}
