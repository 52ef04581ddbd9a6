using UnityEngine;

// Shows a controller's current state on its debug label (a TextMesh under it), when it has one.
public static class StateReporter
{
	public static void UpdateStateDisplay(GameObject reporter, string state)
	{
		TextMesh label = reporter.GetComponentInChildren<TextMesh>();
		if (label != null)
		{
			label.text = state;
		}
	}
}
