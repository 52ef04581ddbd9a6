/*
 * Shows the match result when the panel is enabled, turns on fireworks after a short delay on a
 * win, and hides them again on disable.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class UIMenuController_GameOver2 : MonoBehaviour 
{
	public TMPro.TextMeshProUGUI resultLabel;
	public GameObject fireworks;
	
	void Start () 
	{
		
	}
	
	private void OnEnable()
	{		
		fireworks.SetActive(false);
		
		if(SceneScript_Base.Instance.ActiveGame == null)
		{
			resultLabel.text = "Game Hasn't been played";
			return;
		}
		
		// Only a strictly higher score wins, so a tie shows the loss text.
		if(ScoreKeeper_Base.Instance.CurrentScore > ScoreKeeper_Base.Instance.ScoreToBeat)
		{
			UpdateResultLabel(true);
		}else{
			UpdateResultLabel(false);
		}
	}
		
	private void OnDisable()
	{
		fireworks.SetActive(false);
	}
	
	public void UpdateResultLabel(bool didWin)
	{
		if(didWin)
		{
			resultLabel.text = "YOU WON!";
			
			// Started by name, so the method name must stay as written.
			StartCoroutine("EnableFireworksWithDelay");			
		}else{
			resultLabel.text = "YOU LOST";
		}
	}

	// Delay for 'problematic' Android Destructable Script Loading error
	private IEnumerator EnableFireworksWithDelay()
	{
		yield return new WaitForSeconds(0.25f);
		
		fireworks.SetActive(true);
	}

}
