/*
 * A component whose Unity callbacks are all empty; its static receiveNotification only logs
 * "Received It".
 */
using UnityEngine;

[AddComponentMenu("GameTime/Notifications/Notifications")]
public class Notifications :MonoBehaviour {

	void  Start()
	{
		
	}

	void OnApplicationPause()
	{

	}

	void  Update()
	{
	}

	void  OnEnable()
	{
	}

	public static void receiveNotification()
	{
		print("Received It");
	}







}//End of Class
