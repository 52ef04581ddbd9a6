/*
 * Opens a share screen: it shows a watermark while a screenshot is taken, then hides it, blocks
 * other input and slides the panel in. Each share button passes the screenshot to SocialController
 * and closes the panel, which plays an out animation and deactivates half a second later.
 * Disabling the panel also removes the input blocker.
 */
using UnityEngine;
using System.Collections;


public class UIMenuController_Share : UIMenuController_Base
{
	public enum ShareStates{None,Stats,GameSummary};
	
	public GameObject FBShareScreenButton;
	public GameObject TwitterShareScreenButton;
	public GameObject EmailShareScreenButton;
	
	public GameObject InteractivityBlocker;
	
	public GameObject WatermarkObject;
	
	public GameObject zDepthAnimator;
	
	private ShareStates shareState;

    public override void OnEnable()
	{
        base.OnEnable();
        StartCoroutine("ShowSharePanel");
	}

    public override void OnDisable()
    {
        base.OnDisable();
         InteractivityBlocker.SetActive(false);
    }

	void RefreshButtons()
	{
	}

    IEnumerator ShowSharePanel()
    {
       	FBShareScreenButton.SetActive(false);
		WatermarkObject.SetActive(true);
        // The frame waits let the watermark become active before the capture call and keep it on
        // for one frame afterwards, before it is hidden.
        yield return null;
		 SocialController.Instance.TakeScreenShot();
        yield return null;
       
        WatermarkObject.SetActive(false);
        InteractivityBlocker.SetActive(true);
        yield return null;
		
		
        // The clip name must match exactly, including its trailing space.
        zDepthAnimator.GetComponent<Animation>().Play("Share Panel-In Up ");
    }

    public void HideSharePanel()
	{
        StartCoroutine("HideSharePanelCR");
	}

    IEnumerator HideSharePanelCR()
    {
        zDepthAnimator.GetComponent<Animation>().Play("Panel-Out Down");
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
    }
    
    void UpdateButtons()
    {
		bool gameSummaryActive = SocialController.Instance.IsGameSummaryScreen();

        // Labels read SCORE on the game summary screen and STATS otherwise.
        FBShareScreenButton.GetComponentInChildren<UILabel>().text = gameSummaryActive ? "SHARE SCORE" : "SHARE STATS";
        TwitterShareScreenButton.GetComponentInChildren<UILabel>().text = gameSummaryActive ? "TWEET SCORE" : "TWEET STATS";
        EmailShareScreenButton.GetComponentInChildren<UILabel>().text = gameSummaryActive ? "EMAIL SCORE" : "EMAIL STATS";

    }

    public void FacebookShareScreen()
	{
		SocialController.Instance.PostScreenToFacebook();
		HideSharePanel();
	}

	public void TwitterScreenshot()
	{
		
		SocialController.Instance.TwitterScreenshot();
		HideSharePanel();
	}

	public void EmailScreenshot()
	{
		SocialController.Instance.EmailScreenshot();
		HideSharePanel();
	}

	
}
