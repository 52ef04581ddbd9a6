using UnityEngine;

// The on-screen thumbstick of the run controls: its base sits where the thumb went down and its knob
// follows the thumb up to maxRadius; Recoil springs it back and hides it. Positions are adjusted unit positions.
public class GT_JoystickController : MonoBehaviour
{
	private static GT_JoystickController _instance;

	public RectTransform joystickBase;
	public RectTransform joystickKnob;
	public float maxRadius = 0.08f;

	public static GT_JoystickController Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType<GT_JoystickController>();
			}
			if (_instance == null)
			{
				_instance = new GameObject("GT_JoystickController").AddComponent<GT_JoystickController>();
			}
			return _instance;
		}
	}

	public void UpdateJoystickPosition(Vector2 origin, Vector2 current)
	{
		Vector2 offset = current - origin;
		if (offset.magnitude > maxRadius)
		{
			offset = offset.normalized * maxRadius;
		}
		if (joystickBase != null)
		{
			joystickBase.gameObject.SetActive(true);
			joystickBase.position = GT_Helpers.AdjustedScreenPos(origin);
		}
		if (joystickKnob != null)
		{
			joystickKnob.position = GT_Helpers.AdjustedScreenPos(origin + offset);
		}
	}

	public void Recoil()
	{
		if (joystickKnob != null && joystickBase != null)
		{
			joystickKnob.position = joystickBase.position;
		}
		if (joystickBase != null)
		{
			joystickBase.gameObject.SetActive(false);
		}
	}
}
