/*
 * Implements the notification interface by only logging each call to the Unity console with
 * rich-text colour tags, so nothing reaches the device.
 */
using System;
using UnityEngine;

namespace Notifications
{
    public class NotificationSchedulerNullImpl : INotificationScheduler
    {
        public int ScheduleNotification(System.DateTime time, string body, string title = "")
        {
            // The {2:T} format prints only the long time of day, not the date.
            Debug.LogFormat("<color=#0ff>Notification <i>`{0}: {1}`</i> scheduled at {2:T}</color>", title, body, time);
            // Ids are random in 0 to int.MaxValue - 1, so they can repeat or be 0.
            return UnityEngine.Random.Range(0, int.MaxValue);
        }

        public int ScheduleDailyNotification(System.DateTime time, string body, string title = "")
        {
            Debug.LogFormat("<color=#ff0>Daily Notification <i>`{0}: {1}`</i> scheduled at {2:T}</color>", title, body, time);
            return UnityEngine.Random.Range(0, int.MaxValue);
        }

        public void CancelAllNotifications()
        {
            Debug.LogFormat("<color=#ff0><b>All notifications cancelled</b></color>");
        }

        public void CancelNotification(int id)
        {
            Debug.LogFormat("<color=#ff0><b>All notifications cancelled</b></color>");
        }

        public void RegisterNotifications()
        {

        }
    }
}
