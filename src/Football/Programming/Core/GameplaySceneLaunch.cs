/*
 * Sets up the gameplay scene at launch. Start starts menu music, shows the menu bar, waits for the
 * splash fade and one more frame, and then applies the stored quality level. After that it
 * registers for push notifications and starts a delayed update that writes two free-agent prices
 * from remote prefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameplaySceneLaunch : MonoBehaviour
{
    public GameObject splashFaderGroup;

    /// <summary>
    /// The coroutine form of Start lets the settings and price work wait until the splash fade has
    /// finished.
    /// </summary>
    private IEnumerator Start()
    {
        AudioController.PlayMusic("MenuMusic");
        PanelController.Instance.SetMenuBarVisible(true);
        
        yield return StartCoroutine(FadeSplashScreen_CR());
        
        yield return null;
        
        UpdatePersistentSettings();
        SubscribeToPushNotifications();
        StartCoroutine(UpdatePlayerPricesFromRCPrefs_CR());
    }

    private void FadeSplashScreen()
    {
        StartCoroutine(FadeSplashScreen_CR());
    }

    private IEnumerator FadeSplashScreen_CR()
    {
        // With no fader assigned the fade is skipped and Start continues on the same frame.
        if(splashFaderGroup == null)
        {
            yield break;
        }

        splashFaderGroup.SetActive(true);

        // DontRequireReceiver lets this run even if nothing on the group handles FadeSplashScreen.
        splashFaderGroup.SendMessage("FadeSplashScreen", SendMessageOptions.DontRequireReceiver);

        // The group is hidden after a fixed 1.2 seconds, whatever the fade itself takes.
        yield return new WaitForSeconds(1.2f);

        splashFaderGroup.SetActive(false);
    }

    private void UpdatePersistentSettings()
    {
        UpdateQualitySettings();
    }

    private void SubscribeToPushNotifications()
    {
        OneSignal.Init("ONESIGNAL_APP_ID","GOOGLE_PROJECT_NUMBER",HandleNotification,false);
    }

    /// <summary>
    /// Notifications received are accepted and ignored.
    /// </summary>
    private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
    }

    private IEnumerator UpdatePlayerPricesFromRCPrefs_CR()
    {
        // Wait for the init items call to finish.
        yield return new WaitForSeconds(2);

        // Update Kaepernick to be priced correctly.
        int kaepernickCost = RCPrefs.GetEncryptedInt("ColinKaepernickCost", 40000);
        // The remote-pref cost, 40000 by default, is written to the nCost field of free agent 1;
        // the next call does the same for free agent 2.
        PlayerFileManagement.SetFreeAgentInt("nCost", kaepernickCost, 1);

        // Update Dez Bryant to be priced correctly.
        int dezCost = RCPrefs.GetEncryptedInt("DezBryantCost", 40000);
        PlayerFileManagement.SetFreeAgentInt("nCost", dezCost, 2);
    }

    private void UpdateQualitySettings()
    {
        int qualityLevelDefault = 1;
        // Level 1 is used when no stored QualitySettings value exists.
        QualitySettings.SetQualityLevel(RCPrefs.GetEncryptedInt("QualitySettings", qualityLevelDefault));
    }
}
