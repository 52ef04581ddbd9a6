/*
 * Declares a tutorial ball controller that adds nothing to its base class.
 */
using UnityEngine;

public class GameBallController_Tutorial : GameBallController_Base 
{
	
}
