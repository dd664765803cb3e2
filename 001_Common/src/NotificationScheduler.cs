/*
 * Exposes the notification scheduler interface by forwarding every call to an Android scheduler
 * built in the constructor. Cancelling several ids at once is the only logic it adds.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
public class NotificationScheduler : Notifications.INotificationScheduler
{
    private Notifications.INotificationScheduler _impl; 

    public NotificationScheduler()
    {
        _impl = new Notifications.NotificationSchedulerAndroidImpl();
    }

    public int ScheduleNotification(System.DateTime time, string body, string title = "")
    {
        return _impl.ScheduleNotification(time, body, title);
    }

    public int ScheduleDailyNotification(System.DateTime time, string body, string title = "")
    {
        return _impl.ScheduleDailyNotification(time, body, title);
    }

    public void CancelAllNotifications()
    {
        _impl.CancelAllNotifications();
    }

    /// <summary>
    /// Cancels each id in turn through the single-id call, so an empty list cancels nothing.
    /// </summary>
    public void CancelNotificationsWithId(params int[] ids)
    {
        for (int i = 0; i < ids.Length; i++)
        {
            _impl.CancelNotification(ids[i]);
        }
    }

    public void CancelNotification(int id)
    {
        _impl.CancelNotification(id);
    }

    public void RegisterNotifications()
    {
        _impl.RegisterNotifications();
    }
}
