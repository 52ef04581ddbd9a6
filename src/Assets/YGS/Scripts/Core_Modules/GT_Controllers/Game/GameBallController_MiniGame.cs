/*
 * Mini-game ball controller that counts throws. The count comes from InitialBallCount one frame
 * after game start, each pass takes one off, and bonus balls add to it.
 */
using UnityEngine;
using System.Collections;

public class GameBallController_MiniGame : GameBallController_Base 
{
	protected int _ballsRemaining = 0;

	override public int BallsRemaining
	{
		get { return _ballsRemaining; }
		set { _ballsRemaining = value; }
	}
	
	override public void ReportBonusBalls(int ballBonus) 
	{
		_ballsRemaining += ballBonus;
		Debug.Log("This would be a great time to animate Bonus Balls");
	}
	
	override protected IEnumerator GameStartedFromSS()
	{
		yield return null; //this should go after the BallReset... hard wired into the LevelController_Base
		_ballsRemaining = LevelController_Base.Instance.InitialBallCount;
	}

	override protected IEnumerator Passed(Football football) 
	{
		_football = football;
		BallsRemaining--;
		yield return null;
	}
	
}
