/*
 * Provides public handlers, meant to be invoked by name from animation events. They switch the
 * scene to GameRunning and show or hide the team intro panel, with the second argument true in
 * offense calls and false in defense calls.
 */
using UnityEngine;
using System.Collections;

public class IntroCameraEvents : MonoBehaviour {

	public void animationEnded() {
		SceneScript_Base.Instance.CurrentState = SceneScript_Base.SceneStates.GameRunning;
	}
	
	public void ShowOffenseName() {
		// The crowd sound plays only when the offense name is shown.
		AudioController.Play("CrowdExcited");
		PanelController2.Instance.IntroTeamPanel(true, true);
	}
	
	public void DismissOffenseName() {
		PanelController2.Instance.IntroTeamPanel(false, true);
	}
	
	public void ShowDefenseName() {
		PanelController2.Instance.IntroTeamPanel(true, false);
	}
	
	public void DismissDefenseName() {
	}
	
	private IEnumerator DelayDefense() {
		StartCoroutine(DelayDefense());
		yield return new WaitForSeconds(0.5f);
		PanelController2.Instance.IntroTeamPanel(true, false);
	}
}
