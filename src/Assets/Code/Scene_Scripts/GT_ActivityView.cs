using UnityEngine;

// The native "busy" overlay shown while the game loads or resets; here its label goes to the log.
public class GT_ActivityView
{
	public static void ShowBezelActivityViewWithLabel(string label)
	{
		Debug.Log("Activity: " + label);
	}

	public static void HideActivityView()
	{
		Debug.Log("Activity: done");
	}
}
