/*
 * Sets an Animator trigger on this object after animationDelay seconds. It starts automatically
 * from whichever lifecycle callback startState selects, or when StartAnimation is called.
 * Separately, it can play an audio clip by its index in audioClipsToPlay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIElementAnimatorControl : MonoBehaviour
{
    /// <summary>
    /// None means the trigger fires only when StartAnimation is called from elsewhere.
    /// </summary>
    public enum StartStates { None, Awake, Start, OnEnable}

    public StartStates startState;
    public float animationDelay;
    public string animationStartString = "Show";
    public string[] audioClipsToPlay;

    void Awake() {
        if (startState == StartStates.Awake) {
            StartAnimation();
        }
    }

    void Start() {
        if (startState == StartStates.Start ){
            StartAnimation();
        }
    }

    void OnEnable()
    {
        if (startState == StartStates.OnEnable) {
            StartAnimation();
        }        
    }

    public void StartAnimation() {
        StartCoroutine(StartAnimation_CR());
    }

    IEnumerator StartAnimation_CR() {        
        Animator anim = GetComponent<Animator>();
        if(anim == null) {
            // Without an Animator it returns at once and does not wait for the delay.
            yield break;
        }
        yield return new WaitForSeconds(animationDelay);
        anim.SetTrigger(animationStartString);        
    }


   public void PlayAnimationAudio(int animationIndex)
   {       
        // An index past the end of the array is ignored, so nothing plays.
        if(audioClipsToPlay.Length > animationIndex) {
            AudioController.Play(audioClipsToPlay[animationIndex]);
        }
   }

}
