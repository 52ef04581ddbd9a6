/*
 * Tutorial clock that marks itself running at start and does no per-frame work. Every
 * gameplay-state override here yields once and does nothing else, so play events never touch the
 * clock.
 */
using UnityEngine;
using System.Collections;

public class Clocks_Tutorial 
	: Clocks
{
	#region Methods
		
	private void Start() {
		// Sets the flag directly, without giving a game length or calling RunTheClock.
		ClockRunning = true;
	}
	
	/// <summary>
	/// Declared empty, so this component does no per-frame work of its own.
	/// </summary>
	private void Update() {
	}
	#endregion
	
	#region Gameplay State Response
	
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
		// Unlike the mini game clock, starting the game does not initialize or run the clock here.
		yield return null;
	}
	
	protected override IEnumerator PlaySelection() {
		yield return null;
	}
	
	protected override IEnumerator IntroStarted() {
		yield return null;
	}
	
	protected override IEnumerator GameQuit() {
		// Quitting does not call StopAll here, unlike the mini game clock.
		yield return null;
	}
	
	#endregion
}
