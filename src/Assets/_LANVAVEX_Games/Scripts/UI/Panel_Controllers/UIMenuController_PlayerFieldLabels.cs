/*
 * Hides the player field labels panel at the snap, when the game ends from SS, and at game over.
 * The last two then hand back the base class's coroutine.
 */
using UnityEngine;
using System.Collections;

///<summary>
/// Menu component for the PlayerFieldLabels panel.
///</summary>
public class UIMenuController_PlayerFieldLabels : UIMenuController_Base {

	private bool _started;

	//---------------------------------------------------------------------------------------------------------------------
	private void Start()
	{
		StartOrEnable();
	}

	//---------------------------------------------------------------------------------------------------------------------
	private void OnEnable()
	{
		base.OnEnable();
		// The first enable comes before Start, so the guard leaves that pass to Start.
		if( _started ){			
			StartOrEnable();
		}
	}
	//---------------------------------------------------------------------------------------------------------------------
	private void StartOrEnable()
	{
		_started = true;
		
	}

	protected override IEnumerator Snapped(Football football)
	{
		gameObject.SetActive(false);
		// Yields one frame after deactivating rather than calling the base version.
		yield return null;
	}
	
	protected override IEnumerator GameEndedFromSS()
	{
		gameObject.SetActive(false);

		// The base enumerator is returned after the panel is turned off. Its steps run only as the
		// caller iterates it.
		return base.GameEndedFromSS();
 
	}

	
	//#######################################################################################################
	//#######################################################################################################
	//#######################################################################################################
	protected override IEnumerator GameOver()
	{
		gameObject.SetActive(false);
		
		return base.GameOver();

	}	
	
}
