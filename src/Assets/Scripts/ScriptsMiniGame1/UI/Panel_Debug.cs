/*
 * A debug panel whose ResetScene switches the game mode controller to MiniGame1.
 */
using UnityEngine;

public class Panel_Debug : Panel_Base 
{

	public void ResetScene()
	{
		GT_GameModeController.Instance.ChangeMode(GT_GameModeController.GameModes.MiniGame1);
	}


} // class
