/*
 * Sets the label right away and fills the wheel either at once or over animationTime, starting
 * from the current fill.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

// radial wheel showing a player's overall (0-10)
public class UI_StatsWheel2 : MonoBehaviour
{
	public Image wheel;
	public TextMeshProUGUI valueLabel;
	public float maxValue = 10f;
	public float animationTime = 0.5f;

	public void SetStatsWheelValue(int value, bool animate)
	{
		valueLabel.text = value.ToString();
		// Example: 7 of 10 fills 0.7, while 12 is held at 1.
		float fill = Mathf.Clamp01(value / maxValue);

		// A new value cancels a fill that is still running.
		StopAllCoroutines();
		// An inactive object cannot start a coroutine, so it gets the fill at once.
		if(animate && gameObject.activeInHierarchy)
		{
			StartCoroutine(FillWheel(fill));
		}
		else
		{
			wheel.fillAmount = fill;
		}
	}

	IEnumerator FillWheel(float fill)
	{
		float start = wheel.fillAmount;
		for(float t = 0f; t < animationTime; t += Time.deltaTime)
		{
			wheel.fillAmount = Mathf.Lerp(start, fill, t / animationTime);
			yield return null;
		}
		// Lands on the exact value, since the loop can end short of it.
		wheel.fillAmount = fill;
	}
}
