// Stand-in for the Prime31 plug-ins (Etcetera for Android, P31Error, Utils): local notifications kept, listed and cancelled by id; the e-mail composer's call recorded.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class P31Error
    {
        public string message = "";
        public override string ToString() { return message; }
    }

    public static class Utils
    {
        public static void logObject(object obj) { Debug.Log(Describe(obj)); }

        static string Describe(object obj)
        {
            var dict = obj as IDictionary;
            if (dict != null)
            {
                var parts = new List<string>();
                foreach (DictionaryEntry e in dict) parts.Add(e.Key + ": " + Describe(e.Value));
                return "{" + string.Join(", ", parts) + "}";
            }
            var list = obj as IEnumerable;
            if (list != null && !(obj is string))
            {
                var parts = new List<string>();
                foreach (var o in list) parts.Add(Describe(o));
                return "[" + string.Join(", ", parts) + "]";
            }
            return obj == null ? "null" : obj.ToString();
        }
    }

    public static class EtceteraAndroid
    {
        public class Notification
        {
            public int id;
            public long secondsFromNow;
            public string title, subtitle, tickerText, extraData;
        }

        static int lastId;
        public static readonly List<Notification> scheduledNotifications = new List<Notification>();
        // to, subject, body, attachment of the last composer shown
        public static string[] lastEmailComposer;

        /// <summary>
        /// The notification is only kept in scheduledNotifications and logged; nothing is posted to
        /// the device, unlike the plug-in, which shows it after secondsFromNow.
        /// </summary>
        public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode)
        {
            int id = requestCode >= 0 ? requestCode : ++lastId;
            cancelNotification(id);
            scheduledNotifications.Add(new Notification { id = id, secondsFromNow = secondsFromNow, title = title, subtitle = subtitle, tickerText = tickerText, extraData = extraData });
            Debug.Log("[Notifications] scheduled " + id + " in " + secondsFromNow + "s: " + subtitle);
            return id;
        }

        public static void cancelNotification(int id)
        {
            if (scheduledNotifications.RemoveAll(n => n.id == id) > 0) Debug.Log("[Notifications] cancelled " + id);
        }

        /// <summary>
        /// No composer opens, unlike the plug-in, which hands the mail to the device's mail app;
        /// the arguments are only kept in lastEmailComposer and logged, and isHTML is ignored.
        /// </summary>
        public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML, string attachmentFilePath)
        {
            lastEmailComposer = new[] { toAddress, subject, text, attachmentFilePath };
            Debug.Log("[Email] composer to '" + toAddress + "' subject '" + subject + "' attachment '" + attachmentFilePath + "'");
        }
    }
}
