/*
 * Runs the pre-snap HUD for the standard zone-defense game. The PreSnapStart override shows the
 * zone preview and ISO buttons. The Snapped override hides them, along with the play name and
 * every zone preview. The ISO button flips GameplayController_StandardGame's IsolateLinebacker
 * flag and colors its label green when the flag is on and grey when it is off. Zone previews are
 * switched through ZoneController, and the current defensive play's name is shown while they are
 * on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StandardGameHUD : MessengerEnabledBehavior {

    public GameObject ZonePreviewButton;
    public GameObject ISOButton;
    public Text PlayNameDisplay;

    //==============================================================
    public void Start() {
        // Everything starts hidden until PreSnapStart reveals the buttons.
        ZonePreviewButton.SetActive(false);
        PlayNameDisplay.gameObject.SetActive(false);
        ISOButton.SetActive(false);
    }

    //==============================================================
    public void EnableZonePreviews() {
        ZoneController.Instance.EnableZonePreviews();
        PlayNameDisplay.gameObject.SetActive(true);

        // The name is read only when previews are enabled, so it is not updated if the play
        // changes afterwards.
        PlayNameDisplay.text = Team_Defense.Instance.CurrentPlay.playName;
    }

    //==============================================================
    public void ToggleISO() {
        if (GameplayController_StandardGame.Instance.IsolateLinebacker) {
            GameplayController_StandardGame.Instance.IsolateLinebacker = false;
        } else {
            GameplayController_StandardGame.Instance.IsolateLinebacker = true;
        }
        UpdateISOColor();
    }

    public void UpdateISOColor() {
        if (GameplayController_StandardGame.Instance.IsolateLinebacker) {
            // Colors the first Text found under the ISO button, which is taken to be its label.
            ISOButton.GetComponentInChildren<Text>().color = Color.green;
        } else {
            ISOButton.GetComponentInChildren<Text>().color = Color.grey;
        }                
    }

    //==============================================================
    public void DisableZonePreviews() {
        PlayNameDisplay.gameObject.SetActive(false);
        ZoneController.Instance.DisableAllZonePreviews();
    }

    //==============================================================
    protected override IEnumerator PreSnapStart() {
        ZonePreviewButton.SetActive(true);
        ISOButton.SetActive(true);
        // The label color is refreshed on every pre-snap, so it matches the flag even if the flag
        // changed elsewhere.
        UpdateISOColor();
        yield return null;
    }

    protected override IEnumerator Snapped(Football football) {
        ISOButton.SetActive(false);
        ZonePreviewButton.SetActive(false);
        PlayNameDisplay.gameObject.SetActive(false);
        // Zone previews are switched off on the snap even if DisableZonePreviews was never called.
        ZoneController.Instance.DisableAllZonePreviews();
        yield return null;
    }
    //==============================================================

}
