using UnityEngine;
 
public class AndroidScreenOrientation : MonoBehaviour {
	
	private int checkOrientationiCountdown = 0;
	static int countDownStart = 15;
	
	 	// Awake is called when the script instance is being loaded.
	void Awake() 
	{
		//This persists between scenes and since this isn't a singleton we need to remove it on scene changes if a previous "clone" exists
		DontDestroyOnLoad(transform.gameObject);
		AndroidScreenOrientation[] SOs = FindObjectsOfType<AndroidScreenOrientation>();
		// DestroyImmediate removes this newer copy before it can run, which keeps the first
		// instance alive across scenes.
		if (SOs.Length > 1)
			DestroyImmediate(gameObject);
	}
 
	void Update()
	{
		//Wait a bit so we don't check too often
		if (checkOrientationiCountdown > 0)
		{
			checkOrientationiCountdown--;
		}
		else
		{
			// The countdown runs from 15 to 0, so the check happens every 16th frame.
			checkOrientationiCountdown = countDownStart;//reset countdown
			
			// The cast comparison relies on the two enums sharing integer values for the landscape
			// members. Portrait and flat device orientations are never applied.
			if ((int)Screen.orientation != (int)Input.deviceOrientation) 
			{
				//Changes orientation based on where the device is held
				if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight)
				{
					Debug.Log("Changing Orientation");

					Screen.orientation = (ScreenOrientation)Input.deviceOrientation;
					
				}
			}			
		}		
	}
}
