/*
 * Fires the "start" and "stop" triggers on this object's Animator for the timeout button
 * animation.
 */
using UnityEngine;

public class UITimeOutButton2 : MonoBehaviour {
	
	public UITimeOutButton2 ()
	{
	}
	void Start () {
	
	}
	
	public void AnimateTimeOut() {
		GetComponent<Animator>().SetTrigger("start");	
	}
	
	public void StopAnimateTimeOut() {
		GetComponent<Animator>().SetTrigger("stop");
	}
}
