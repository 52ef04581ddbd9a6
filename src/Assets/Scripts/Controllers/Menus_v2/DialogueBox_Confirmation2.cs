/*
 * Fills the dialogue's labels and remembers which GameObject should get the answer. A button press
 * then hides the panel and sends that object a message by method name. PopulateDialogue must run
 * before a press, because with no recipient stored the press only hides the panel. A recipient
 * with no method of that name is silently ignored.
 */
using UnityEngine;
using TMPro;

// yes/no dialogue: its buttons send "Confirm" or "Cancel" back to the object that asked
public class DialogueBox_Confirmation2 : MonoBehaviour
{
	public TextMeshProUGUI headerLabel;
	public TextMeshProUGUI messageLabel;
	public TextMeshProUGUI cancelButtonLabel;
	public TextMeshProUGUI confirmButtonLabel;
	public GameObject cancelHighlight;
	public GameObject confirmHighlight;

	GameObject _recipient;

	public void PopulateDialogue(GameObject recipient, string headerText, string messageText, string cancelButtonText, string confirmButtonText, string highlightButtonMode)
	{
		_recipient = recipient;
		headerLabel.text = headerText;
		messageLabel.text = messageText;
		// A null or empty button text falls back to the default label, and the confirm button
		// behaves the same way.
		cancelButtonLabel.text = string.IsNullOrEmpty(cancelButtonText) ? "CANCEL" : cancelButtonText;
		confirmButtonLabel.text = string.IsNullOrEmpty(confirmButtonText) ? "OK" : confirmButtonText;
		// Only the exact strings "cancel" and "confirm" light a button; any other mode, null
		// included, leaves both unlit.
		cancelHighlight.SetActive(highlightButtonMode == "cancel");
		confirmHighlight.SetActive(highlightButtonMode == "confirm");
	}

	public void ConfirmPressed()
	{
		Answer("Confirm");
	}

	public void CancelPressed()
	{
		Answer("Cancel");
	}

	void Answer(string message)
	{
		GetComponent<Panel_Base>().HidePanel();
		// The stored recipient is cleared before the message goes out. If the handler opens this
		// dialogue again with PopulateDialogue, its new recipient is kept, and a repeated press
		// sends nothing.
		GameObject recipient = _recipient;
		_recipient = null;
		if(recipient != null)
		{
			recipient.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}
}
