/*
 * Scrolls a credits panel upward at speed units per second while auto-scrolling is on. Manual
 * scrolling pauses it, and it resumes two seconds after the user lets go; enabling the panel
 * restarts it.
 */
using UnityEngine;
using System.Collections;

public class UIMenuController_Info : UIMenuController_Base
{
		
		
	private bool animateCredits = false;
	
	public UIPanel creditsPanel;
	public float speed = 6f;	
	
	private void Start(){}
	
	public override void OnEnable ()
	{
		base.OnEnable();
		animateCredits = true;
	}
	
	public void CloseInfoPanel()
	{
		PanelController.Instance.DismissPanelNoAnimation("Panel-Info");
	}
	

	public void ManualScrollingStarted()
	{
		animateCredits = false;
		
	}
	
	public void ManualScrollingStopped()
	{
		StartCoroutine ("DelayContinueScrolling");
		
		
	}
	
	IEnumerator DelayContinueScrolling()
	{
		yield return new WaitForSeconds(2f);
		animateCredits = true;
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		if(!animateCredits) return;
		
		// Once the panel rises above y 2810 it jumps back to -163, so the credits loop.
		if(creditsPanel.transform.localPosition.y > 2810)
		{
			creditsPanel.transform.localPosition = new Vector3(creditsPanel.transform.localPosition.x, -163, creditsPanel.transform.localPosition.z);	
		}
		
		Vector3 newSpeed = new Vector3(0, speed * Time.deltaTime, 0);
		creditsPanel.transform.localPosition = creditsPanel.transform.localPosition + newSpeed;
	
		// The clip centre's y moves opposite to the panel, keeping the clipped window fixed on
		// screen while the content slides through it.
		creditsPanel.clipRange = new Vector4(0f,-creditsPanel.transform.localPosition.y, creditsPanel.clipRange.z, creditsPanel.clipRange.w);
		
	}
	
	
	
	
	
	
	
	
}
