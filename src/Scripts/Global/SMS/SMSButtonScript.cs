/*
 * Shows the SMS reward value on coinsLabel; the null first argument formats as empty, so 2500
 * appears as " 2,500".
 */
using UnityEngine;

public class SMSButtonScript : MonoBehaviour {
		
	public  UILabel coinsLabel;
	
	// Use this for initialization
	void Start () {
	
		int tempTimesNumberReachable = DB.GetGlobalSettingInt("nSMSRewardValue_Remote");
						
		coinsLabel.text =  string.Format("{0:#,0} {1:#,0}",
										null, 
										tempTimesNumberReachable);
		
	}
}
