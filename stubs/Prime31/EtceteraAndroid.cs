// Stand-in for Prime31's Etcetera plug-in for Android (EtceteraAndroid): local notifications, the native share sheet
// and the inline web view. Scheduled notifications are kept as the device keeps them until cancelled (each with the
// time it shows); what was shared and what the web view shows are recorded. The host's part and tests read them here.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		/// <summary>A notification waiting on the device, and the local time it shows.</summary>
		public sealed class ScheduledNotification
		{
			public readonly AndroidNotificationConfiguration Configuration;
			public readonly DateTime ShowTime;

			internal ScheduledNotification(AndroidNotificationConfiguration configuration, DateTime showTime)
			{
				Configuration = configuration;
				ShowTime = showTime;
			}

			public int Id => Configuration.cancelsNotificationId;
		}

		/// <summary>What was handed to the share sheet.</summary>
		public sealed class Share
		{
			public readonly string Text;
			public readonly string Subject;
			public readonly string ChooserText;
			public readonly string ImagePath;

			internal Share(string text, string subject, string chooserText, string imagePath)
			{
				Text = text;
				Subject = subject;
				ChooserText = chooserText;
				ImagePath = imagePath;
			}
		}

		/// <summary>The notifications scheduled and not cancelled, in the order scheduled.</summary>
		public static readonly List<ScheduledNotification> Notifications = new List<ScheduledNotification>();

		public static readonly List<Share> Shares = new List<Share>();

		/// <summary>Whether the inline web view is on screen, the page it shows and its frame (in display points).</summary>
		public static bool WebViewOpen { get; private set; }
		public static string WebViewUrl { get; private set; }
		public static int WebViewX { get; private set; }
		public static int WebViewY { get; private set; }
		public static int WebViewWidth { get; private set; }
		public static int WebViewHeight { get; private set; }

		/// <summary>Every page the inline web view was shown or sent to, in order.</summary>
		public static readonly List<string> WebViewHistory = new List<string>();

		public static void scheduleNotification(AndroidNotificationConfiguration config)
		{
			Notifications.RemoveAll(n => n.Id == config.cancelsNotificationId);
			Notifications.Add(new ScheduledNotification(config, DateTime.Now.AddSeconds(Math.Max(0L, config.secondsFromNow))));
		}

		public static void cancelNotification(int notificationId)
		{
			Notifications.RemoveAll(n => n.Id == notificationId);
		}

		public static void cancelAllNotifications()
		{
			Notifications.Clear();
		}

		public static void shareWithNativeShareIntent(string text, string subject, string chooserText, string fullPathToImage)
		{
			Shares.Add(new Share(text, subject, chooserText, fullPathToImage));
		}

		public static void inlineWebViewShow(string url, int x, int y, int width, int height)
		{
			WebViewOpen = true;
			WebViewX = x;
			WebViewY = y;
			WebViewWidth = width;
			WebViewHeight = height;
			Navigate(url);
		}

		/// <summary>Sends the open web view to another page; with no view open nothing shows.</summary>
		public static void inlineWebViewSetUrl(string url)
		{
			if (WebViewOpen) Navigate(url);
		}

		public static void inlineWebViewClose()
		{
			WebViewOpen = false;
			WebViewUrl = null;
		}

		private static void Navigate(string url)
		{
			WebViewUrl = url;
			WebViewHistory.Add(url);
		}

		/// <summary>Forgets everything recorded and closes the web view (the host's part, at a new run).</summary>
		public static void Clear()
		{
			Notifications.Clear();
			Shares.Clear();
			WebViewHistory.Clear();
			inlineWebViewClose();
		}
	}
}
