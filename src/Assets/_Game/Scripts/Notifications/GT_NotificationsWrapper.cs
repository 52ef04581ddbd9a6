/*
 * Schedules Android local notifications through the EtceteraAndroid plugin. It keeps each returned
 * ID in a comma-separated list under the PlayerPrefs key "PendingNotificationIDs", so they can be
 * cancelled later. Scheduling appends the new ID, and cancelling walks the stored list, cancels
 * each ID that parses, then clears the key.
 */
using UnityEngine;


[AddComponentMenu("GameTime/Notifications/Notification Wrapper")]
public class GT_NotificationsWrapper {






	public static void RegisterForNotifications() {

	}

	public static void ScheduleLocalNotification ( int secondsFromNow , string message , string action )
	{
		Debug.Log("Scheduling : " + secondsFromNow + " : " + message);
		int notificationID =  Prime31.EtceteraAndroid.scheduleNotification((long)secondsFromNow,"GameTime Football",message,message, null, -1);
		AddNotificationID(notificationID);
	}

	public static void CancelAllLocalNotifications ()
	{
		string currentIDs = PlayerPrefs.GetString("PendingNotificationIDs");

		char[] separator = new char[1];
		separator[0] = ',';

		// Splitting an empty or missing entry yields one empty string, which fails TryParse and is
		// skipped, so an empty key cancels nothing.
		string[] notifIDs = currentIDs.Split(separator);

		int notifInt = 0;
		bool success = false;
		foreach(string notifID in notifIDs)
		{
			success = int.TryParse(notifID,out notifInt);
			if (success)
			{
				Prime31.EtceteraAndroid.cancelNotification(notifInt);
			}
		}

		// The list is cleared even for entries that did not parse, so they are dropped rather than
		// retried.
		PlayerPrefs.SetString("PendingNotificationIDs", string.Empty);
	}

	public static void AddNotificationID ( int notificationIDToAdd )
	{
		string notifPrefString = PlayerPrefs.GetString("PendingNotificationIDs");
		// The first ID is stored without a leading comma: starting from "", adding 5 gives "5",
		// and then adding 7 gives "5,7".
		if (notifPrefString == string.Empty)
		{
			notifPrefString+= notificationIDToAdd.ToString();
		}
		else
		{
			notifPrefString = notifPrefString + "," +notificationIDToAdd.ToString();
		}

		PlayerPrefs.SetString("PendingNotificationIDs", notifPrefString);
	}




}
