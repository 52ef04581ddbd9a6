/*
 * Drives the tutorial's instruction panel. It sets the coach text and moves the panel between two
 * layouts: a large centered one, with the input blocker and a fading-in Try button, and a compact
 * strip at the top. It also shows or hides the finger, arrow, swipe and advance hints, often after
 * a delay through small coroutines. Button handlers pass presses on to the scene script, reached
 * through SceneScript_Base.Instance and cast to SceneScript_Tutorial2. An encrypted
 * TutorialCompleted pref decides whether the menu button replaces the advance button and whether
 * the advance arrow may appear.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialInstructions : MonoBehaviour
{

    public Button advanceButton;
    public Button menuButton;
    public Button tryButton;
    public GameObject snapBallMessage;

    public TextMeshProUGUI instructionsLabel;

    public RectTransform instructionsRect;
    public RectTransform coachRect;

    public GameObject blocker;

    public Transform fingerRoot;


    public GameObject advanceArrow;
    public Transform arrowsRoot;

    public Transform swipeRoot;

    /// <summary>
    /// Set in Start, so OnEnable reruns StartOrEnable only on later re-enables and not on the first
    /// enable, which comes before Start.
    /// </summary>
    bool _started;


    /// <summary>
    /// Anchored positions for the two layouts; the centered layout sits 240 units lower than the
    /// top strip.
    /// </summary>
    Vector2 _instructionsTop = new Vector2(0, -60);
    Vector2 _instructionsCenter = new Vector2(0, -300);

    Vector3 _coachScaleTop = new Vector3(1, 1, 1);
    Vector3 _coachScaleCenter = new Vector3(2, 2, 1);

    /// <summary>
    /// Width stays 1143 in both layouts; only the height changes, from 95 at the top to 200 when
    /// centered.
    /// </summary>
    Vector2 _instructionsSizeTop = new Vector2(1143, 95);
    Vector2 _instructionsSizeCenter = new Vector2(1143, 200);

    /// <summary>
    /// Duration in seconds for the position and scale tweens; the size and fade tweens use a
    /// literal 0.5 instead.
    /// </summary>
    float _animationSpeed = 0.5f;

    void Start()
    {
        StartOrEnable();
    }

    private void OnEnable()
    {
        if (_started) {
            StartOrEnable();
        }
    }

    void StartOrEnable()
    {
        _started = true;
    }

    public void SetInstructionsActive(bool isActive = true) {        
        gameObject.SetActive(isActive);
    }

    public void SetInstructionsText(string instructions) {
        instructionsLabel.text = instructions;
    }

    public void SetAdvanceButtonActive(bool isActive, float delay=0) {
        // The panel object is activated first because Unity refuses to start a coroutine on an
        // inactive GameObject.
        SetInstructionsActive();
        StartCoroutine(SetAdvanceButtonActive_CR(isActive, delay));
    }

    IEnumerator SetAdvanceButtonActive_CR(bool isActive, float delay=0) {
        yield return new WaitForSeconds(delay);
        advanceButton.gameObject.SetActive(isActive);
    }

    public void SetSnapBallLabelActive(bool isActive) {
        snapBallMessage.gameObject.SetActive(isActive);
    }

    public void SetSwipeActive(bool isActive, float delay) {
        StartCoroutine(SetSwipeActive_CR(isActive, delay));
    }

    IEnumerator SetSwipeActive_CR(bool isActive, float delay) {
        yield return new WaitForSeconds(delay);
        swipeRoot.gameObject.SetActive(isActive);
    }

    public void Advance() {
        // SendMessage finds TutorialAdvance by name at run time, so renaming that method on the
        // scene script breaks the advance without any compile error.
        SceneScript_Base.Instance.SendMessage("TutorialAdvance");
    }

    public void DimPanel(bool dim) {
         // Needs a CanvasGroup on this object; dimming halves the opacity of the whole panel.
         GetComponent<CanvasGroup>().alpha = dim ? 0.5f : 1.0f;
    }

    public void TryButtonPressed() {
        // Moving to the top also hides the blocker and the Try button before the scene script
        // handles the try.
        InstructionsToTop();
        SceneScript().TryButtonPressed();
    }

    public void ResetButtonPressed() { 
        SceneScript().ResetFromButton();
    }

    public void MenuButtonPressed() { 
        SceneScript().MenuFromButton();
    }

    public void CheckAndShowMenuButton() {
        // Any value above zero counts as completed. When the tutorial is not complete, the advance
        // button keeps whatever state it already had.
        if (RCPrefs.GetEncryptedInt("TutorialCompleted") > 0) {
            menuButton.gameObject.SetActive(true);
            advanceButton.gameObject.SetActive(false);
        } else {
            menuButton.gameObject.SetActive(false);
        }
    }

    public void InstructionsToCenter(bool animate=true, bool showTryButton=true, float delay=0)
    {
        instructionsRect.gameObject.SetActive(true);
        // The blocker is shown only with the centered layout; InstructionsToTop hides it again.
        blocker.gameObject.SetActive(true);

        if (animate) {
            // The slide starts at once, while the scale, size and fade wait for the delay. With
            // delay 1, the panel moves during 0–0.5 s and the coach grows during 1–1.5 s.
            instructionsRect.DOAnchorPos(_instructionsCenter, _animationSpeed);
            coachRect.DOScale(_coachScaleCenter, _animationSpeed).SetDelay(delay);
            instructionsRect.DOSizeDelta(_instructionsSizeCenter, 0.5f).SetDelay(delay);

            tryButton.gameObject.SetActive(showTryButton);
            // Alpha is reset to 0 so the Try button fades in from invisible every time; this needs
            // a CanvasGroup on the button.
            tryButton.GetComponent<CanvasGroup>().alpha = 0;
            tryButton.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetDelay(delay);

        } else {
            instructionsRect.anchoredPosition = _instructionsCenter;
            coachRect.localScale = _coachScaleCenter;
            instructionsRect.sizeDelta = _instructionsSizeCenter;

            tryButton.gameObject.SetActive(showTryButton);
        }         
    }

    public void InstructionsToTop(bool animate=true, float delay=0)
    {
        instructionsRect.gameObject.SetActive(true);        
        blocker.gameObject.SetActive(false);

        if (animate) {
            instructionsRect.DOAnchorPos(_instructionsTop, _animationSpeed);
            coachRect.DOScale(_coachScaleTop, _animationSpeed).SetDelay(delay);
            instructionsRect.DOSizeDelta(_instructionsSizeTop, 0.5f).SetDelay(delay);
        } else {            
            instructionsRect.anchoredPosition = _instructionsTop;
            coachRect.localScale = _coachScaleTop;
            instructionsRect.sizeDelta = _instructionsSizeTop;
        }

        // The Try button is hidden whether or not the move is animated.
        tryButton.gameObject.SetActive(false);
    }

    public void AllFingersOff() {
        // Pauses the tweens with id show_touch before the finger objects are hidden.
        DOTween.Pause("show_touch");
        foreach(Transform t in fingerRoot) {
            t.gameObject.SetActive(false);
        }
    }

    public void SetFingerActive(int fingerID, bool isActive, float delay=0) {
        StartCoroutine( SetFingerActive_CR(fingerID, isActive, delay));
    }

    IEnumerator SetFingerActive_CR(int fingerID, bool isActive, float delay) {
        yield return new WaitForSeconds(delay);
        // fingerID is a child index under fingerRoot, so the sibling order in the hierarchy
        // defines which finger each ID means.
        fingerRoot.GetChild(fingerID).gameObject.SetActive(isActive);        
    }

    public void CleanUpAllInstructions() {
        AllArrowsOff();
        AllFingersOff();
        SetSnapBallLabelActive(false);
        swipeRoot.gameObject.SetActive(false);        
        // Deactivating this object last also stops any delayed finger, swipe, arrow or advance
        // coroutines still waiting on it.
        SetInstructionsActive(false);
      }

    public void AllArrowsOff() {
        foreach(Transform t in arrowsRoot) {
            t.gameObject.SetActive(false);
        }
    }

    public void SetAdvanceButtonArrowActive(bool isActive, float delay)
    {
        // Once the tutorial has been completed, the advance arrow is never shown.
        if(RCPrefs.GetEncryptedInt("TutorialCompleted") > 0) {
            return;
        }
        StartCoroutine(SetAdvanceButtonArrowActive_CR(isActive, delay));
    }

    IEnumerator SetAdvanceButtonArrowActive_CR(bool isActive, float delay) {
        yield return new WaitForSeconds(delay);
        advanceArrow.SetActive(isActive);
    }

    public SceneScript_Tutorial2 SceneScript()
    {
        // A hard cast that throws InvalidCastException if the active scene script is a different
        // subclass.
        return (SceneScript_Tutorial2)SceneScript_Base.Instance;
    }
}
