/*
 * Tutorial topic menu. Each topic button sends its tutorial state to the current tutorial scene
 * script, and the done button puts the game back in menu mode and swaps the tutorial panels for
 * the main menu.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIMenuController_TutorialMenu : MonoBehaviour {
	public Button passingBasicsButton;

	bool _started;

	void Start () {
		StartOrEnable();
	}

	/// <summary>
	/// Skips the first enable, which runs before Start. Later re-enables repeat the setup.
	/// </summary>
	void OnEnable(){
		if (_started){
			StartOrEnable();
		}
	}

	void StartOrEnable(){
		_started = true;
	}

	public void PasingBasicsPressed(){
		SceneScriptTutorial().SelectStateFromMenu(SceneScript_Tutorial2.TutorialStates.BasicPass);
	}

	public void ReceiverRoutesAndTimingButtonPressed(){
		SceneScriptTutorial().SelectStateFromMenu(SceneScript_Tutorial2.TutorialStates.ReceiverPass1);
	}

	public void HotRoutesPressed(){
		SceneScriptTutorial().SelectStateFromMenu(SceneScript_Tutorial2.TutorialStates.HotRoutes);
	}

	public void RunControlsPressed(){
		SceneScriptTutorial().SelectStateFromMenu(SceneScript_Tutorial2.TutorialStates.RunGame1);
	}

	public void DoneButtonPressed(){
		GT_GameModeController.Instance.ChangeMode(GT_GameModeController.GameModes.Menu);
		PanelController2.Instance.HidePanel("TutorialInstructions",false);
		PanelController2.Instance.HidePanel("TutorialMenu");
		PanelController2.Instance.ShowPanel("MainMenu");
	}

	/// <summary>
	/// Explicit cast of the shared scene script instance. It throws if the active scene script is
	/// not the tutorial one.
	/// </summary>
	SceneScript_Tutorial2 SceneScriptTutorial(){
		SceneScript_Tutorial2 temp = (SceneScript_Tutorial2)SceneScript_Base.Instance;
		return  temp;
	}
}
