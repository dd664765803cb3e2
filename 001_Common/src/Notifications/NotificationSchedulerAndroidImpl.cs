/*
 * Schedules and cancels Android local notifications through plugin calls and numbers them from a
 * counter kept in PlayerPrefs. Each schedule call takes a fresh id from GetNewId, turns the target
 * time into a delay from now and returns the id. The caller later passes that id to
 * CancelNotification.
 */
using Prime31;
using System;
using UnityEngine;
using UnityEngine.Android;

namespace Notifications
{
    public static class INotificationSchedulerExt
    {
        private const string _idKey = "NotificationId";

        public static int GetNewId(this INotificationScheduler scheduler)
        {
            // Example: a stored 4 returns 5 and stores 5. At Int32.MaxValue - 1 it returns
            // Int32.MaxValue and stores 0, so ids start again at 1 and are never 0.
            int currentId = PlayerPrefs.GetInt(_idKey, 0);
            PlayerPrefs.SetInt(_idKey, ++currentId % Int32.MaxValue);
            PlayerPrefs.Save();
            return currentId;
        }
    }

    public class NotificationSchedulerAndroidImpl : INotificationScheduler
    {
        private const int _secondsPerDay = 24 * 60 * 60;
        private readonly Color32 _color = new Color32(9, 170, 150, 255);

        public int ScheduleNotification(System.DateTime time, string body, string title = "")
        {
            try
            {
                int id = this.GetNewId();

                // A target time in the past gives a negative delay, and the cast to long drops
                // fractions of a second.
                TimeSpan delta = time - DateTime.Now;
                Debug.LogFormat("Notification {0} scheduled in {1}", id, delta.TotalSeconds);
                var config = new AndroidNotificationConfiguration((long)delta.TotalSeconds, title, body, body)
                {
                    cancelsNotificationId = id
                };
                EtceteraAndroid.scheduleNotification(config);

                return id;
            }
            catch (Exception)
            {
            }

            // Any exception while scheduling is swallowed, and 0 tells the caller that nothing was
            // scheduled.
            return 0;

        }

        public int ScheduleDailyNotification(System.DateTime time, string body, string title = "")
        {
            int id = this.GetNewId();

            TimeSpan delta = time - DateTime.Now;
            Debug.LogFormat("Notification {0} scheduled in {1}", id, delta.TotalSeconds);

            // Repeats every 86,400 seconds after the first delay. Unlike ScheduleNotification, a
            // failure here throws to the caller.
            LocalNotification.SendRepeatingNotification(id , delta, _secondsPerDay, title, body, _color, true, true, true, String.Empty);

            return id;
        }

        public void CancelAllNotifications()
        {
            EtceteraAndroid.cancelAllNotifications();
        }

        public void CancelNotification(int id)
        {
            EtceteraAndroid.cancelNotification(id);
        }

        public void RegisterNotifications()
        {

        }
    }
}
