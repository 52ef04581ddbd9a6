/*
 * Shows timed on-screen banners for game events such as touchdowns, first downs, time-outs and the
 * end of the game, and places floating action text at world positions. Each banner method sets its
 * text, then runs one shared coroutine that fires the group's "Show" animator trigger, waits a
 * fixed delay, and hides both the group and this whole menu object. Enabling or disabling the menu
 * hides the upper-text and time-out groups, so each showing starts from a known state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using System.Collections;

using DG.Tweening;


public class UIMenuController_OnScreenText : UIMenuController_Base
{
	public GameObject timeOutGroup;
	public TextMeshProUGUI timeOutsRemainingLabel;
	public GameObject upperTextGroup;
	public Transform actionTextRoot;
	public GameObject endGameGroup;

	public bool testAnimationWhenOpen = false;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void OnEnable()
	{
		UpperAndTimeOutOff();

		if (Application.isEditor)
		{
			if (testAnimationWhenOpen)
			{
			}
		}
	}

	void OnDisable()
	{
		UpperAndTimeOutOff();
	}


	public void ShowTimeOut()
	{
		// With two time-outs left on the clock, the label reads "( 2 Remaining )".
		timeOutsRemainingLabel.text = "( " +Clocks.Instance.TimeOuts.ToString()+" Remaining )"; 

		StartCoroutine(ShowTextAnimation(timeOutGroup, 2.5f));
	}

	private void UpperAndTimeOutOff()
	{
		upperTextGroup.gameObject.SetActive(false);
		timeOutGroup.gameObject.SetActive(false);
	}

	public void ShowTouchdown()
	{
		upperTextGroup.gameObject.SetActive(true);
		string touchdownText = "TOUCHDOWN!!!";

		// A successful conversion replaces the touchdown text with the conversion text.
		if (ScoreKeeper_Base.Instance.ConvertMode == ScoreKeeper_Base.ConvertModes.Success)
		{
			touchdownText = "2-POINT Conversion!!!";
		}

		SetUpperText(touchdownText);

		StartCoroutine(ShowTextAnimation(upperTextGroup, 2.5f));
	}


	public void ShowSuddenDeath()
	{
		upperTextGroup.gameObject.SetActive(true);
		
		SetUpperText("SUDDEN DEATH!!!");

		StartCoroutine(ShowTextAnimation(upperTextGroup, 2.5f));
	}


	public void ShowFirstDown()
	{
		upperTextGroup.gameObject.SetActive(true);
		
		SetUpperText("FIRST DOWN!");
		
		StartCoroutine(ShowTextAnimation(upperTextGroup, 2.5f));
	}


	public void ShowFailedConversion()
	{
		upperTextGroup.gameObject.SetActive(true);
		
		SetUpperText("FAILED CONVERSION");
		
		StartCoroutine(ShowTextAnimation(upperTextGroup, 2.5f));
	}


	public void ShowSafety()
	{
		upperTextGroup.gameObject.SetActive(true);
		
		SetUpperText("SAFETY???");
		
		StartCoroutine(ShowTextAnimation(upperTextGroup, 2.5f));
	}


	public void ShowEndGame()
	{
		// The end-game banner stays up for 8.5 seconds instead of 2.5, and OnDisable does not hide
		// this group.
		StartCoroutine(ShowTextAnimation(endGameGroup, 8.5f));
	}

	public void ShowInterception()
	{
		upperTextGroup.gameObject.SetActive(true);
		
		SetUpperText("INTERCEPTION");
		
		StartCoroutine(ShowTextAnimation(upperTextGroup, 2.5f));
	}



	public void SetUpperText(string message)
	{
		// This writes to the first TextMeshProUGUI found under the upper group.
		upperTextGroup.GetComponentInChildren<TextMeshProUGUI>().text = message;
	}




	/// <summary>
	/// Deactivating this object at the end triggers OnDisable, and Unity stops every coroutine
	/// running on the object. So when banners overlap, whichever wait ends first hides the menu and
	/// cuts off the rest.
	/// </summary>
	IEnumerator ShowTextAnimation(GameObject group, float hideDelay)
	{
		group.SetActive(true);
		group.GetComponent<Animator>().SetTrigger("Show");
		yield return new WaitForSeconds(hideDelay);

		group.SetActive(false);
		gameObject.SetActive(false);
	}




	public void ShowActionText(string message, Vector3 worldPos)
	{
		// The root is activated first, so each child's activeInHierarchy depends only on that
		// child's own state.
		actionTextRoot.gameObject.SetActive(true);

		Transform thisActionText = null;
		// The loop keeps overwriting, so the last inactive child in sibling order is used. If
		// every child is active, nothing is shown.
		foreach (Transform item in actionTextRoot)
		{
			if (!item.gameObject.activeInHierarchy)
			{
				thisActionText = item;
			}
		}

		if (thisActionText != null)
		{
			thisActionText.GetComponent<ActionTextUGUI>().ShowActionText(message, worldPos);
		}
		else
		{
			Debug.Log ("ActionText Unavailable");
		}
	}

}
