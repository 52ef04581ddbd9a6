/*
 * Runs a bonus prize popup. Each time it is enabled, it resets the collected flag, plays the intro
 * tween and its sounds, then shows the tap prompt. The first CollectPressed rolls a prize from
 * encrypted pref ranges chosen by bonusType, then plays the collect tween and coin particles.
 * After about three seconds it hides the popup and adds the prize to the account. Tweens are
 * addressed by the string IDs PrizeIntroAnimation and CollectAnimation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class UIMenuController_CollectBonus : MonoBehaviour
{
    public enum BonusTypes {Video, Daily, None}

    public GameObject football;
    public GameObject shadow;
    public GameObject tapText;
    public GameObject prizeText;    
    public GameObject coinParticles;

    public TextMeshProUGUI bonusTypeLabel;

    int _prizeAmount;
    bool _prizeGiven;
    public BonusTypes bonusType;

    bool _started;

    void Start()
    {
        StartOrEnable();
    }

    void OnEnable() {
        if (_started) {
            StartOrEnable();
        }
    }

    void StartOrEnable() {
        _started = true;
        // The reset lets the prize be collected once each time the popup is shown.
        _prizeGiven = false;
        StartCoroutine(IntroAnimation());
    }

    IEnumerator IntroAnimation() {              
        UpdateBonusText();       

        prizeText.gameObject.SetActive(false);
        coinParticles.SetActive(false);
        tapText.gameObject.SetActive(false);

        Debug.Log("Intro Started");

        DOTween.Restart("PrizeIntroAnimation", true);
        // Timing: the swoosh plays at 0.25 s, the bounces at 0.75 s and 0.9 s, and the tap prompt
        // appears with the second bounce.
        yield return new WaitForSeconds(0.25f);

       
        AudioController.Play("FastSwoosh", 50,0 ,0);
        yield return new WaitForSeconds(0.5f);
         AudioController.Play("BallBounce");
        yield return new WaitForSeconds(0.15f);
        AudioController.Play("BallBounce");

        tapText.gameObject.SetActive(true);
    }

    public void CollectPressed() {
        // Extra taps during the collect sequence do nothing.
        if(! _prizeGiven) {
            _prizeGiven = true;
            StartCoroutine(CollectAnimation());
        }
    }

    IEnumerator CollectAnimation() {
        tapText.gameObject.SetActive(false);
        prizeText.gameObject.SetActive(true);

        // The amount is rolled and written into the prize text before the collect tween shows it.
        CalculateAndSetPrizeAmount();
        
        DOTween.Restart("CollectAnimation", true);
        AudioController.Play("select");
        yield return new WaitForSeconds(0.1f);

        coinParticles.SetActive(true);
        AudioController.Play("LevelUp");
        yield return new WaitForSeconds(3);
        coinParticles.SetActive(false);
        gameObject.SetActive(false);

        // Cash is added only at the end, about 3.1 s after the tap and after the popup has been
        // hidden.
        AccountController.Instance.AddCash(_prizeAmount);
    }

    void UpdateBonusText() {
        // The label comes from the enum name, so Daily becomes "Daily Bonus" and None becomes
        // "None Bonus".
        string bonusLine = bonusType.ToString() + " Bonus";
        bonusTypeLabel.text = bonusLine;
    }

    public void SetBonusType(BonusTypes type) {
        bonusType = type;
    }

    public void CalculateAndSetPrizeAmount() {      // This is the big one

        // These defaults of 10 to 20 are used only for None.
        int minVal = 10;
        int maxVal = 20;

        if(bonusType == BonusTypes.Daily) {
            minVal = RCPrefs.GetEncryptedInt("DailyBonusMin");
            maxVal = RCPrefs.GetEncryptedInt("DailyBonusMax");
        }

        if(bonusType == BonusTypes.Video) {
            minVal = RCPrefs.GetEncryptedInt("VideoPrizeMin");
            maxVal = RCPrefs.GetEncryptedInt("VideoPrizeMax");

            float bonusChance = RCPrefs.GetEncryptedFloat("PrizeBonusChance");
            float roll = Random.value;
            // Random.value lies in [0, 1], so with a bonus chance of 0.1 about one video prize in
            // ten uses the bonus range instead of the normal one.
            if(roll < bonusChance) {
                minVal = RCPrefs.GetEncryptedInt("VideoPrizeBonusMin");
                maxVal = RCPrefs.GetEncryptedInt("VideoPrizeBonusMax");
            }
        }
        
        // The int overload of Random.Range excludes the maximum. With 10 to 20, a roll of 17 gives
        // 17 / 5 = 3.4, truncated to 3, so the prize is 15. Only 10 or 15 can result.
        float prizeFloat = Random.Range(minVal, maxVal);
        prizeFloat = (int)(prizeFloat / 5.0f) * 5;          // Round down to nearest 5
        CalculateAndSetPrizeAmount((int)prizeFloat);
    }

    public void CalculateAndSetPrizeAmount(int prizeAmount) {
        _prizeAmount = prizeAmount;
        // The format "#,###" adds group separators, so 12500 shows as 12,500 under an English
        // culture.
        prizeText.GetComponentInChildren<TextMeshProUGUI>().text = prizeAmount.ToString("#,###");        
    }


}
