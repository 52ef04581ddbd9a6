/*
 * Drives a character dialogue panel that shows one portrait, a name label, header and body text,
 * and two buttons. Callers set everything with SetCharacterDialogue, or with its three parts, and
 * the stored target, method name and integer argument then wait until confirm is pressed. Confirm
 * sends that method name and argument to the target, while cancel opens the TeamManager panel.
 * Both buttons hide the panel one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIMenuController_Characters2 : UIMenuController_Base
{
    public enum DialogueType { None, Coach, Kaepernick, Agent, Dez }

    // Common Elements
    public GameObject agent;
    public GameObject coach;
    public GameObject kaepernick;
    public GameObject dez;
    public GameObject leftbutton;
    public GameObject rightButton;    
    public TextMeshProUGUI characterNameLabel;
    public TextMeshProUGUI headerLabel;
    public TextMeshProUGUI messageBodyLabel;    

    public DialogueType dialogueType;

    GameObject _target;
    string _functionName;
    int _functionArg;

    void Start()
    {        
    }

    /// <summary>
    /// Unity's integer Random.Range excludes its maximum, so this picks 1 to 3 (Coach, Kaepernick
    /// or Agent). It never picks Dez or None, and the portraits stay as they were until the text is
    /// set.
    /// </summary>
    public override void OnEnable() {
        base.OnEnable();
        dialogueType = (DialogueType) Random.Range(1,4);
    }

    /// <summary>
    /// The right button goes first because its call also activates the left button. The later
    /// left-button call then decides whether a "hide" label hides it. The final left label is
    /// "LATER" when the given text is empty.
    /// </summary>
    public void SetCharacterDialogue(DialogueType dType, string headerText, string bodyText, string buttonTextL, string buttonTextR, string functionName, int functionArg, GameObject functionTarget) {
        SetCharacterDialogueText(dType, headerText, bodyText);
        leftbutton.SetActive(true);
        if(string.IsNullOrEmpty(buttonTextL)) {
            leftbutton.GetComponentInChildren<TextMeshProUGUI>().text = "NOT NOW";
        } else { 
            leftbutton.GetComponentInChildren<TextMeshProUGUI>().text = buttonTextL;
        }

        SetCharacterDialogueButtons(true, buttonTextR);
        SetCharacterDialogueButtons(false, buttonTextL);

        SetCharacterDialogueConfirmFunction(functionName, functionArg, functionTarget);
    }

    public void SetCharacterDialogueText(DialogueType dType, string headerText, string bodyText) {
        dialogueType = dType;
        // Upper-casing runs first, so "a*n*b" becomes "A*N*B" and then "A", a line break, and "B".
        // Null text throws here.
        headerText = headerText.ToUpper();
        headerText = headerText.Replace("*N*", "\n");
        headerLabel.text = headerText.Replace("’", "'");
        messageBodyLabel.text = bodyText.Replace("’", "'").ToUpper();

        UpdateCommonElements();
    }

    public void SetCharacterDialogueButtons(bool isRightButton, string buttonText) {
        GameObject btn = isRightButton ? rightButton : leftbutton;
        leftbutton.SetActive(true);

        if(string.IsNullOrEmpty(buttonText)) {
            btn.GetComponentInChildren<TextMeshProUGUI>().text = isRightButton ? "OK" : "LATER";
        } else { 
            btn.GetComponentInChildren<TextMeshProUGUI>().text = buttonText.ToUpper();
        }

        // Only the exact labels "hide" or "HIDE" hide the left button, so "Hide" is shown as a
        // label.
        if(!isRightButton) {
            if(!string.IsNullOrEmpty(buttonText) && (buttonText.Equals("hide") || buttonText.Equals("HIDE"))) {
                leftbutton.SetActive(false);
            } else {
                leftbutton.SetActive(true);
            }
        }
    }

    /// <summary>
    /// An empty name is stored as null, and a null target falls back to this panel's own
    /// GameObject. After this call _target is therefore never null.
    /// </summary>
    public void SetCharacterDialogueConfirmFunction(string confirmFunction, int functionArg, GameObject functionTarget) {
        if ( ! string.IsNullOrEmpty( confirmFunction ) ) {
            _functionName = confirmFunction;
            _functionArg = functionArg;
        } else {
            _functionName = null;
            _functionArg = functionArg;
        }

        if(functionTarget != null) {
            _target = functionTarget;
        } else {
            _target = gameObject;
        }
    }

    public void DisplayDialogueWithMilestone(int milestoneID)
    {
        string sql = "SELECT * FROM Milestones Where nMilestoneID = " + milestoneID.ToString();
        SQLiteQuery q = new SQLiteQuery(DB.Instance.db, sql);

        while (q.Step())  
        {   


        }
    }

    public void ConfirmPressed() {

        if(_target != null) {
            // The default is written into the field, so it persists for later presses.
            if(string.IsNullOrEmpty(_functionName)) {
                _functionName = "TeamManager";          // Default to TeamManager
            }
            print("Target: " + _target.gameObject.name + " -Function Name: " + _functionName + " Argument: " + _functionArg);
            // DontRequireReceiver means no error is raised if nothing on the target has a method
            // with this name.
            _target.SendMessage(_functionName, _functionArg, SendMessageOptions.DontRequireReceiver);
        } else {
            PanelController2.Instance.ShowPanel("TeamManager", false);
        }

        StartCoroutine(DelayHide());
    }

    public void CancelPressed() {
        PanelController2.Instance.ShowPanel("TeamManager", false);
        StartCoroutine(DelayHide());
    }

    /// <summary>
    /// Waiting one frame lets the message or panel switch run before this panel is hidden.
    /// </summary>
    IEnumerator DelayHide() {
        yield return null;
        GetComponent<Panel_Base>().HidePanel();
    }

    void SetDialogueType(DialogueType dType) {

    }

    /// <summary>
    /// For each character type exactly one portrait is active. None turns every portrait off and
    /// leaves the name label unchanged.
    /// </summary>
    void UpdateCommonElements() {
        agent.SetActive(dialogueType == DialogueType.Agent ? true : false);
        kaepernick.SetActive(dialogueType == DialogueType.Kaepernick ? true : false);
        coach.SetActive(dialogueType == DialogueType.Coach ? true : false);
        dez.SetActive(dialogueType == DialogueType.Dez ? true : false);

        if(dialogueType == DialogueType.Agent) {
            characterNameLabel.text = "SAMANTHA STONE - AGENT";
        }

        if(dialogueType == DialogueType.Coach) {
            characterNameLabel.text = "COACH CLINE";
        }

        if(dialogueType == DialogueType.Kaepernick) {
            characterNameLabel.text = "COLIN KAEPERNICK";
        }

        if(dialogueType == DialogueType.Dez) {
            characterNameLabel.text = "DEZ BRYANT";
        }


    }

}
