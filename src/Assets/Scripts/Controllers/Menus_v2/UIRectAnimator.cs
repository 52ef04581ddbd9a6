/*
 * An entrance activates the object and slides its anchored position from an offset the size of its
 * parent to zero; an exit slides from wherever it is now to that offset. Starting either slide
 * stops every coroutine on this component, so an interrupted slide never reports.
 */
using UnityEngine;
using System.Collections;

// slides a panel in from / out to a screen edge, then tells its Panel_Base (PanelShown / PanelHidden).
// Runs on unscaled time so dialogues shown while the game is paused still arrive.
public class UIRectAnimator : MonoBehaviour
{
	public string defaultDirection = "Bottom";
	public float duration = 0.25f;

	public void StartEntranceAnimation(string direction)
	{
		gameObject.SetActive(true);
		StopAllCoroutines();
		StartCoroutine(Slide(Offscreen(direction), Vector2.zero, true));
	}

	public void StartExitAnimation(string direction)
	{
		// An inactive object can't run coroutines, so an exit on a hidden panel does nothing and
		// PanelHidden is never called.
		if(!gameObject.activeInHierarchy)
		{
			return;
		}
		StopAllCoroutines();
		StartCoroutine(Slide(GetComponent<RectTransform>().anchoredPosition, Offscreen(direction), false));
	}

	Vector2 Offscreen(string direction)
	{
		RectTransform parent = transform.parent as RectTransform;
		// Without a RectTransform parent, the screen size is used as the slide distance.
		Rect area = parent != null ? parent.rect : new Rect(0f, 0f, Screen.width, Screen.height);
		switch(string.IsNullOrEmpty(direction) ? defaultDirection : direction)
		{
			case "Left":
				return new Vector2(-area.width, 0f);
			case "Right":
				return new Vector2(area.width, 0f);
			case "Top":
				return new Vector2(0f, area.height);
			// "Bottom" and any unrecognised name slide below.
			default:
				return new Vector2(0f, -area.height);
		}
	}

	IEnumerator Slide(Vector2 from, Vector2 to, bool entering)
	{
		RectTransform rect = GetComponent<RectTransform>();
		// Time is counted up to duration; a duration of 0 skips the loop and jumps straight to the
		// end.
		for(float t = 0f; t < duration; t += Time.unscaledDeltaTime)
		{
			rect.anchoredPosition = Vector2.Lerp(from, to, t / duration);
			yield return null;
		}
		// Snaps to the exact target, because the last lerp step stops short of t = 1.
		rect.anchoredPosition = to;

		Panel_Base panel = GetComponent<Panel_Base>();
		if(entering)
		{
			panel.PanelShown();
		}
		else
		{
			panel.PanelHidden();
		}
	}
}
