using System;

namespace Notifications
{
    /// <summary>
    /// Schedules and cancels the device's local notifications. The id a schedule call returns is
    /// the one CancelNotification takes.
    /// </summary>
    public interface INotificationScheduler
    {
        int ScheduleNotification(DateTime time, string body, string title = "");

        /// <summary>
        /// The notification shows first at the given time, then again every day.
        /// </summary>
        int ScheduleDailyNotification(DateTime time, string body, string title = "");

        void CancelAllNotifications();

        void CancelNotification(int id);

        void RegisterNotifications();
    }
}
