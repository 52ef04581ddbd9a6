/*
 * Queues in-game notifications in the SQLite Notifications table and shows them, and schedules
 * device reminders when the app is paused or quit. The Notification and PersonalNotification
 * message handlers insert a row keyed by the current career ID. A coroutine started in OnEnable
 * polls the table every two seconds, shows each row's text through PanelController2, and then
 * deletes the rows it showed. On pause, stored local notifications are cancelled and a fresh
 * long-term set is scheduled; on resume they are only cancelled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;

[AddComponentMenu("GameTime/Notifications/NotificationsController")]
public class NotificationsController : MessengerEnabledBehavior {

    /// <summary>
    /// Seconds to wait between polls of the Notifications table.
    /// </summary>
    private float pollTime = 2f;

    public override void OnEnable() {
        base.OnEnable();
        // Each enable starts a new polling loop.
        StartCoroutine(PollNotifications());
    }

    public override void OnDisable() {
        base.OnDisable();
    }

    void Start() {

    }//End of Start

    /// <summary>
    /// On quit, the long-term set is scheduled without first cancelling the stored IDs, unlike the
    /// pause path below.
    /// </summary>
    void OnApplicationQuit()
    {
        ScheduleLongTermNotifications();
    }

    IEnumerator OnApplicationPause(bool didPause)
    {
        // Going to the background replaces any stored reminders with a fresh set; returning
        // cancels them all, so none fire while the game is open.
        if (didPause) {
            GT_NotificationsWrapper.CancelAllLocalNotifications();
            ScheduleLongTermNotifications();
        } else {
            GT_NotificationsWrapper.CancelAllLocalNotifications();
        }
        yield return null;
    }

    void DemoNotifications ()
    {
        // The personal event below passes the text and then an icon name, the same order that
        // PersonalNotification reads from objs.
        Messenger.ReportGenericEvent<string>(Messenger.GenericEvents.Notification, "Energy Full");

        ArrayList objs = new ArrayList();
		objs.Add("The coach is telling you something");
		objs.Add("CoachJohnson");
		Messenger.ReportGenericEvent(Messenger.GenericEvents.PersonalNotification, objs);

    }

	IEnumerator PollNotifications() {
        // Waits one frame, then polls every pollTime seconds for as long as the coroutine runs.
        yield return null;
        while (true) {
            yield return new WaitForSeconds(pollTime);
            // The career ID is read on every pass, so after a career switch only that career's
            // rows are shown and deleted.
            int nCareerID = Career.Instance.CareerID;

            string query = "SELECT * FROM Notifications WHERE nCareerID = " + nCareerID.ToString();
            SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, query);
            List<string>	notifsToDelete = new List<string>();
            while(qr.Step()) {
                string notifTxt = qr.GetString("sNotification");
                string notifIcon = qr.GetString("sIcon");
                // Rows with and without an icon are shown the same way; a non-empty icon only adds
                // an error log.
                if(notifIcon.CompareTo(string.Empty) == 0) {
                    PanelController2.Instance.ShowNotifications(notifTxt);
                }else{
                    Debug.LogError("Really shouldn't be sending this kind of message");
                    PanelController2.Instance.ShowNotifications(notifTxt);
                }
				// Rows are remembered by text rather than by row ID. If two identical rows exist,
				// both are shown, the first DELETE removes both, and the second DELETE matches
				// nothing.
				notifsToDelete.Add(notifTxt);
            }
            // The SELECT is released before any DELETE is issued against the same table.
            qr.Release();
			foreach(string s in notifsToDelete){
	            query = "DELETE FROM Notifications WHERE nCareerID = " + nCareerID.ToString() + " AND sNotification = '" + EscapeSql(s) + "'";
    	        qr = new SQLiteQuery(DB.Instance.db, query);
    	        qr.Step();
    	        qr.Release();
			}
        }
    }

    /// <summary>
    /// Null becomes an empty string, other values go through ToString, and single quotes are
    /// doubled, so "Coach's call" becomes "Coach''s call" inside a quoted SQL literal.
    /// </summary>
    private static string EscapeSql(object value) {
        string text = (value == null) ? string.Empty : value.ToString();
        return text.Replace("'", "''");
    }

	#region Message Handlers
	/// <summary>
	/// objs[0] is the text and the optional objs[1] is the icon. A missing icon becomes "", and a
	/// non-string item becomes null through the as-cast, which EscapeSql stores as "".
	/// </summary>
	protected override IEnumerator Notification(ArrayList objs) {
		yield return base.Notification(objs);
        string str = objs[0] as string;
        string icon = (objs.Count > 1) ? (objs[1] as string) : "";

        string query = "INSERT INTO Notifications (nCareerID, sNotification, sIcon) VALUES (" + Career.Instance.CareerID.ToString() + ",'" + EscapeSql(str) + "','" + EscapeSql(icon) + "')";
        SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, query);
        qr.Step();
        qr.Release();
	}

	protected override IEnumerator PersonalNotification(ArrayList objs) {
		yield return base.Notification(objs);
        // Requires at least two items in objs; both are written through ToString, so non-string
        // items are stored as their text form.
        string query = "INSERT INTO Notifications (nCareerID, sNotification, sIcon) VALUES (" + Career.Instance.CareerID.ToString() + ",'" + EscapeSql(objs[0]) + "','" + EscapeSql(objs[1]) + "')";
        SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, query);
        qr.Step();
        qr.Release();
	}

	protected override IEnumerator GameStartedFromSS() {
		yield return base.GameStartedFromSS();
		// Runs after the base handler has finished; notifications are hidden when a game starts
		// from SS and shown again when it ends.
		HideNotifications();
	}

	protected override IEnumerator GameEndedFromSS() {
		yield return base.GameEndedFromSS();
		ShowNotifications();
	}
	#endregion
    #region Long Term Scheduling



    /// <summary>
    /// Returns 22:00 local time on today's date.
    /// </summary>
    public static DateTime NightLimit ()
    {
        DateTime currentTime = System.DateTime.Now;
        DateTime nightLimit = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 22, 0, 0); //22:00

        return nightLimit;
    }
    
    /// <summary>
    /// Returns 06:00 local time on today's date.
    /// </summary>
    public static DateTime EarlyMorningLimit()
    {
    	DateTime currentTime = System.DateTime.Now;
        DateTime earlyMorningLimit = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 6, 0, 0); //06:00
        return earlyMorningLimit;
    }

    /// <summary>
    /// The hour field is 11 on a 24-hour clock, so this returns 11:59:59 in the morning of today,
    /// not the end of the day.
    /// </summary>
    public static DateTime Midnight()
    {
        DateTime currentTime = System.DateTime.Now;
        DateTime midnightTime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 11, 59, 59);
        return midnightTime;
    }

    /// <summary>
    /// Returns 18:00 local time on today's date.
    /// </summary>
    public static DateTime EveningPlayThreshold()
    {
        DateTime currentTime = System.DateTime.Now;
        DateTime eveningplayThreshold = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 18, 00, 00);
        return eveningplayThreshold;
    }

    /// <summary>
    /// After 22:00 the date moves to tomorrow, and the time is then set to 11:00. At 23:30 this
    /// gives 11:00 the next day; at 15:00 it gives 11:00 today, which has already passed.
    /// </summary>
    public static DateTime EarlyMorningEnergyTime()
    {
        DateTime currentTime = System.DateTime.Now;
        //If its late at night move into tomorrow
        if( currentTime > NightLimit() )
        {
            currentTime = currentTime.AddDays(1);    //Move to tomorrow
        }

        DateTime earlyMorningETime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 11, 00, 00);
        return earlyMorningETime;
    }

    /// <summary>
    /// Schedules 18 reminders: tomorrow at 20:30, day +3 and day +5 at 20:00, then 15 weekly ones
    /// at 20:00 from day +7 to day +105. Each message is drawn from NextDayNotificationMessage.
    /// </summary>
    public static void ScheduleLongTermNotifications()
    {
		Debug.Log("Scheduling Notifications");

        // preferedMinute applies only to the first, next-day reminder; the later ones are all on
        // the hour.
        int preferedHour = 20;   //8 PM
        int preferedMinute = 30; //More towards 9
        //Select or curent Date and time
        DateTime currentTime = System.DateTime.Now;
        //Create an integer revpresenting the seconds from now for the next notifications
        int secondsFromNow = 0;
        DateTime eventTime = currentTime;


        //BLOCK 0 : It has been 1 day and under 24 hours - Any X day and prefered time
        string notificationMessage = string.Empty;

        //Create a Prefered Time to launch the notification, and make it tomorrow
        eventTime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, preferedHour, preferedMinute, 0);
        eventTime = eventTime.AddDays(1);    //Move to tomorrow

        //The Difference between the event and now is the time from now in seconds
        secondsFromNow = (int)(eventTime - currentTime).TotalSeconds;
        notificationMessage = NextDayNotificationMessage();
        GT_NotificationsWrapper.ScheduleLocalNotification(secondsFromNow,notificationMessage,"Bririnia Weldemex Football:");


        eventTime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, preferedHour, 0, 0);
        eventTime = eventTime.AddDays(3);    //Move to XDays
        //The Difference between the event and now is the time from now in seconds
        secondsFromNow = (int)(eventTime - currentTime).TotalSeconds;
        notificationMessage = NextDayNotificationMessage();
        GT_NotificationsWrapper.ScheduleLocalNotification(secondsFromNow,notificationMessage,"Bririnia Weldemex Football:");


        eventTime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, preferedHour, 0, 0);
        eventTime = eventTime.AddDays(5);    //Move to X Days
        //The Difference between the event and now is the time from now in seconds
        secondsFromNow = (int)(eventTime - currentTime).TotalSeconds;
        notificationMessage = NextDayNotificationMessage();
        GT_NotificationsWrapper.ScheduleLocalNotification(secondsFromNow,notificationMessage,"Bririnia Weldemex Football:");
		
        // i runs from 1 to 15, giving offsets of 7, 14, up to 105 days.
        for(int i = 1; i < 16; ++i)
        {
            eventTime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, preferedHour, 0, 0);
            eventTime = eventTime.AddDays(7 * i);    //week intervals
            //The Difference between the event and now is the time from now in seconds
            secondsFromNow = (int)(eventTime - currentTime).TotalSeconds;
            notificationMessage = NextDayNotificationMessage();
            GT_NotificationsWrapper.ScheduleLocalNotification(secondsFromNow,notificationMessage,"Bririnia Weldemex Football:");
        }
    }

    public static string NextDayNotificationMessage()
    {
        List<string> notifChoices = new List<string>();
        notifChoices.Add("Get back in the game!");
        notifChoices.Add("Let's get back out there and show them what you've got!");
        notifChoices.Add("You have a challenger. It's GameTime. Let's go play some football!");
        notifChoices.Add("Greatness doesn't take days off. It's time for some football!");
        notifChoices.Add("Do you know what time it is? It's GameTime baby!");
        notifChoices.Add("Are you ready for another game? Get back on the field!");
        notifChoices.Add("Advance your team to the next tournament and get closer to legendary status.");
		notifChoices.Add("Come back for your Daily Bonus!");
		notifChoices.Add("You like money right? Come back for your Daily Bonus!");
		notifChoices.Add("It's time for your Daily Bonus!");
        
        // The integer overload of Random.Range excludes its maximum, so the index runs from 0 to
        // Count-1 and any of the ten messages can be picked.
        string notificationMessage = notifChoices[UnityEngine.Random.Range(0,notifChoices.Count)];

        return notificationMessage;
    }

    public static string LongTermNotificationMessage()
    {
        List<string> notifChoices = new List<string>();
        notifChoices.Add("It's been a while. Let's back on the field!");
        
        notifChoices.Add("You're team is bored. Get them out of the locker room and on to the field.");
        notifChoices.Add("You're team is distraught without you.");

        notifChoices.Add("Are you ready for another game? Get back on the field!");
        notifChoices.Add("Coach and Bririnia are looking for you. Get back in the game!");
        notifChoices.Add("Advance your team to the next tournament and get closer to legendary status.");

        notifChoices.Add("Prove Coach wrong. He knew you would quit. Let's go play!");

        
        notifChoices.Add("You have a challenger. It's GameTime. Let's go play some football!");
        notifChoices.Add("Greatness doesn't take days off. It's time for some football!");
        notifChoices.Add("Do you know what time it is? It's GameTime baby!");
		notifChoices.Add("Come back for your Daily Bonus!");
		notifChoices.Add("You like money right? Come back for your Daily Bonus!");
        
        // Picks one of the eleven long-term messages in the same way, with the maximum excluded.
        string notificationMessage = notifChoices[UnityEngine.Random.Range(0,notifChoices.Count)];

        return notificationMessage;
    }
        
    public static void TestNotifications()
    {
        Debug.Log("Scheduling Test Notifications");
        
		// Six test reminders fire 10 to 60 seconds from now, and their IDs are stored like any
		// others, so a pause or resume cancels them.
		GT_NotificationsWrapper.ScheduleLocalNotification(10,"Test10","Bririnia Weldemex Football:");
		GT_NotificationsWrapper.ScheduleLocalNotification(20,"Test20","Bririnia Weldemex Football:");
		GT_NotificationsWrapper.ScheduleLocalNotification(30,"Test30","Bririnia Weldemex Football:");
		GT_NotificationsWrapper.ScheduleLocalNotification(40,"Test40","Bririnia Weldemex Football:");
		GT_NotificationsWrapper.ScheduleLocalNotification(50,"Test50","Bririnia Weldemex Football:");
		GT_NotificationsWrapper.ScheduleLocalNotification(60,"Test60","Bririnia Weldemex Football:");
    }

    public static void NotificationTimeTests()
    {
        // Runs the normal long-term schedule from the current time.
        ScheduleLongTermNotifications();
    }

        #endregion


    #region UI Testing

	public static void TestNotificationUI() {
        // Appends the frame count so that repeated test notifications can be told apart.
        Messenger.ReportNotification("THIS IS A TEST NOTIFICATION : " + Time.frameCount);
	}
	#endregion

}//End of Class
