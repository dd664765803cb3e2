// Stand-in for the LocalNotification Android plug-in (repeating local notifications): each notification the game sends
// is kept as the device keeps it, with the local time it first shows and its repeat interval; the host's part and
// tests read them here.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
	/// <summary>A repeating notification waiting on the device.</summary>
	public sealed class RepeatingNotification
	{
		public int Id;
		public DateTime FirstShowTime;
		public int IntervalSeconds;
		public string Title;
		public string Message;
		public Color32 BackgroundColor;
		public bool Sound;
		public bool Vibrate;
		public bool Lights;
		public string BigIcon;
	}

	/// <summary>The repeating notifications sent, in order; one sent again with the same id replaces the earlier.</summary>
	public static readonly List<RepeatingNotification> Notifications = new List<RepeatingNotification>();

	/// <summary>Shows the notification after the delay and then again every intervalSeconds.</summary>
	public static void SendRepeatingNotification(int id, TimeSpan delay, int intervalSeconds, string title, string message,
		Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon)
	{
		Notifications.RemoveAll(n => n.Id == id);
		Notifications.Add(new RepeatingNotification
		{
			Id = id,
			FirstShowTime = DateTime.Now + (delay < TimeSpan.Zero ? TimeSpan.Zero : delay),
			IntervalSeconds = intervalSeconds,
			Title = title,
			Message = message,
			BackgroundColor = bgColor,
			Sound = sound,
			Vibrate = vibrate,
			Lights = lights,
			BigIcon = bigIcon
		});
	}

	/// <summary>Forgets the notifications recorded (the host's part, at a new run).</summary>
	public static void Clear()
	{
		Notifications.Clear();
	}
}
