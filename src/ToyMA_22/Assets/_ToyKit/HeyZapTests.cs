/*
 * Starts the ads SDK with no options, waits one second, then opens its mediation test suite.
 */
using UnityEngine;
using System.Collections;

public class HeyZapTests : MonoBehaviour {

	IEnumerator Start() {
		Heyzap.HeyzapAds.start("YOUR_HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
		
		yield return new WaitForSeconds(1);
		Debug.Log ("SHould be showing the test suite!!!!");
		Heyzap.HeyzapAds.ShowMediationTestSuite();
		
	}
	
	
	// Update is called once per frame
	void Update () {
	
	}
}
