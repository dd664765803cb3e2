// Stand-in for Prime31's Etcetera plug-in for Android: the settings of one local notification that
// EtceteraAndroid.scheduleNotification takes.
namespace Prime31
{
	public class AndroidNotificationConfiguration
	{
		/// <summary>Seconds from the time it is scheduled until it shows (none or less: at once).</summary>
		public long secondsFromNow;
		public string title;
		public string subtitle;
		public string tickerText;
		/// <summary>The id the notification is known by: scheduling it replaces a pending notification with this id,
		/// and cancelNotification(id) removes it.</summary>
		public int cancelsNotificationId;

		public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
		{
			this.secondsFromNow = secondsFromNow;
			this.title = title;
			this.subtitle = subtitle;
			this.tickerText = tickerText;
		}
	}
}
