/*
 * A tutorial instruction panel whose only action is Advance, which sends a TutorialAdvance message
 * to the scene script instance. The serialized fields only hold references, and StartOrEnable does
 * nothing beyond marking the component started.
 */
using UnityEngine;

public class UITutorialInstructions : MessengerEnabledBehavior
{
	public enum DialogueType{None, Coach, Renlaza, Agent};
	public DialogueType dialogueType;


	public GameObject tutorialAdvanceButton;
    public GameObject SnapBallInstructions;

    public GameObject swipeFinger;

    private bool _started = false;

    public UILabel instructionsLabel;

    private void Start()
    {
        //We need to do this for initilization but can't use this method for entrance/dismissal.
        StartOrEnable();
    }

    private void OnEnable()
    {
        if (_started)
        {
            StartOrEnable();
        }
    }


    private void StartOrEnable()
    {
        _started = true;

    }



	public void Advance()
	{
		SceneScript_Base.Instance.SendMessage("TutorialAdvance");
	}
	
	
	
}
