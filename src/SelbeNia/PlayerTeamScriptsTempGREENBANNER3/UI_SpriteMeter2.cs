using UnityEngine;
using System.Collections;

// meter made of chits (the children): the first 'value' chits are lit, one after another when animated
public class UI_SpriteMeter2 : MonoBehaviour
{
	public float chitDelay = 0.05f;

	public void SetSpriteMeterValue(int value, bool animate)
	{
		StopAllCoroutines();
		bool stagger = animate && gameObject.activeInHierarchy;

		for(int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(!stagger && i < value);
		}

		if(stagger)
		{
			StartCoroutine(FillMeter(value));
		}
	}

	IEnumerator FillMeter(int value)
	{
		for(int i = 0; i < value && i < transform.childCount; i++)
		{
			yield return new WaitForSeconds(chitDelay);
			transform.GetChild(i).gameObject.SetActive(true);
		}
	}
}
