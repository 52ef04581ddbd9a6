using UnityEngine;

// The guide's steps, kept as RCPrefs flags (0 = still to do): the first step left is shown in the "Guide" panel,
// whose component this is: it shows that step's hint (its child of that name) and hides the others.
public class GT_Guide2 : MonoBehaviour
{
	public enum GuideModes
	{
		None,
		TeamManager
	}

	public static string addReceiverStr = "Guide_AddReceiver";
	public static string selectUniform_Step_01Str = "Guide_SelectUniform_01";

	public static void GuideCheck(GuideModes mode)
	{
		string step = null;
		if (mode == GuideModes.TeamManager)
		{
			if (RCPrefs.GetEncryptedInt(addReceiverStr) == 0)
				step = addReceiverStr;
			else if (RCPrefs.GetEncryptedInt(selectUniform_Step_01Str) == 0)
				step = selectUniform_Step_01Str;
		}
		if (step != null)
			PanelController2.Instance.ShowGuidePanel(step);
		else
			PanelController2.Instance.HideGuidePanel();
	}

	void ShowGuideAction(string guideAction)
	{
		foreach (Transform hint in transform)
			hint.gameObject.SetActive(hint.name == guideAction);
	}

	public static void ResetGuideActions()
	{
		RCPrefs.DeleteEncryptedKey(addReceiverStr);
		RCPrefs.DeleteEncryptedKey(selectUniform_Step_01Str);
	}
}
