/*
 * Builds a notification scheduler on Awake and cancels everything pending on Start. Its public
 * methods then schedule one-off or daily notifications a given number of seconds from now, using
 * the Inspector text and title.
 */
using System;
using UnityEngine;

public class NotificationTester : MonoBehaviour
{
    private NotificationScheduler _notifications;

    [SerializeField]
    private string _notificationText = "Test notification";
    [SerializeField]
    private string _notificationTitle = "Test title!";

    void Awake()
    {
        _notifications = new NotificationScheduler();
    }

    void Start()
    {
        _notifications.CancelAllNotifications();
    }

    public void ScheduleDaily(int seconds)
    {
        // The offset becomes an absolute local time here, and the Android scheduler turns it back
        // into a delay from now.
        DateTime dateTime = DateTime.Now + TimeSpan.FromSeconds(seconds);
        _notifications.ScheduleDailyNotification(dateTime, _notificationText, _notificationTitle);
    }

    public void Schedule(int seconds)
    {
        DateTime dateTime = DateTime.Now + TimeSpan.FromSeconds(seconds);
        _notifications.ScheduleNotification(dateTime, _notificationText, _notificationTitle);
    }

    public void Cancel()
    {
        _notifications.CancelAllNotifications();
    }
}
