using UnityEngine;

// pause dialogue: resume or quit, answered to the gameplay controller that paused
public class DialogueBox_Pause2 : MonoBehaviour
{
	public GameObject MessageRecipient;

	public void ResumePressed()
	{
		Answer("ResumeFromPause");
	}

	public void QuitPressed()
	{
		Answer("QuitFromPause");
	}

	void Answer(string message)
	{
		GetComponent<Panel_Base>().HidePanel();
		if(MessageRecipient != null)
		{
			MessageRecipient.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}
}
