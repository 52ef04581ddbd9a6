/*
 * Clock for a mini game whose timeout and expiry checks and play-event handlers are all empty
 * overrides. The clock is set up and started only in GameStartedFromSS, using the level's time,
 * and is stopped in GameQuit.
 */
using UnityEngine;
using System.Collections;

public class Clocks_MiniGame1 
	: Clocks
{
	/// <summary>
	/// Left empty, so this clock runs no timeout or expiry checks.
	/// </summary>
	protected override void CheckAnimateTimeout() {}
	
	protected override void CheckTimeExpire() {}
	
	#region Gameplay States
	
	protected override IEnumerator Snapped(Football football) {	
		yield return null;
	}
	
	protected override IEnumerator Passed(Football football) {
		yield return null;
	}
	
	protected override IEnumerator QBScramble(FP_Controller_Base ballCarrier) {
		yield return null;
	}
	
	protected override IEnumerator Score() {
		yield return null;
	}
	
	protected override IEnumerator Incomplete(Football football) {
		yield return null;
	}
	
	protected override IEnumerator Intercepted(Football football) {
		yield return null;
	}
	
	protected override IEnumerator PlayEnd() {
		yield return null;
	}
	
	protected override IEnumerator Tackled(FP_Controller_Base ballCarrier) {
		yield return null;
	}
	
	protected override IEnumerator SuddenDeathStarted() {
		yield return null;
	}
	
	protected override IEnumerator GameStartedFromSS() {
		// Yields once before reading the level time.
		yield return null;
		
		// GameLength is read from the level first, then passed to InitializeClock, and only then
		// is the clock started.
		GameLength = LevelController_Base.Instance.LevelTime;
		InitializeClock(GameLength);
		RunTheClock();
	}
	
	protected override IEnumerator GameQuit() {
		yield return null;
		
		StopAll();
	}
	
	#endregion
}
