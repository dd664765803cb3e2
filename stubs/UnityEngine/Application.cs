// Stand-in for UnityEngine.Application, Debug, Screen, SystemInfo, Handheld and QualitySettings: the device is
// an Android phone; what the game asks of the device is recorded on Host.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
		Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish,
		Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static string version => Host.Version;
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static bool isMobilePlatform => true;
		public static SystemLanguage systemLanguage => Host.SystemLanguage;
		public static NetworkReachability internetReachability => Host.InternetReachability;
		public static string persistentDataPath => Host.PersistentDataPath;
		/// <summary>
		/// A plain folder beside the program in this stub; on Android, Unity gives a path inside
		/// the APK, which File cannot read.
		/// </summary>
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }

		public static void Quit() { Host.Quit(); }

		internal static void Log(LogType type, string message, string stackTrace = "")
		{
			(type == LogType.Log ? Console.Out : Console.Error).WriteLine("[" + type + "] " + message);
			logMessageReceived?.Invoke(message, stackTrace, type);
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild => true;

		public static void Log(object message) { Application.Log(LogType.Log, Text(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Application.Log(LogType.Warning, Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Application.Log(LogType.Error, Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) { Application.Log(LogType.Exception, exception.ToString(), exception.StackTrace ?? ""); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }

		public static void Assert(bool condition, object message = null)
		{
			if (!condition) Application.Log(LogType.Assert, Text(message ?? "Assertion failed"));
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
		public static void Break() { }
		public static void DebugBreak() { }

		private static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }

	public static class Screen
	{
		/// <summary>
		/// These can be set in this stub so the size can be chosen; in Unity, width, height and dpi
		/// are read-only and come from the display.
		/// </summary>
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static float dpi { get; set; } = 320f;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => Host.DeviceId;
		/// <summary>
		/// Fixed strings in this stub; Unity reports the real device model and operating system
		/// version.
		/// </summary>
		public static string deviceModel => "Android phone";
		public static string operatingSystem => "Android OS";
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path) { return PlayFullScreenMovie(path, Color.black); }

		public static bool PlayFullScreenMovie(string path, Color bgColor,
			FullScreenMovieControlMode controlMode = FullScreenMovieControlMode.Full)
		{
			return PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit);
		}

		/// <summary>Plays a full-screen movie; the device plays it while the game waits. Recorded on Host.</summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode,
			FullScreenMovieScalingMode scalingMode)
		{
			Host.PlayedMovies.Add(path);
			return true;
		}

		/// <summary>
		/// Does nothing in this stub; on a phone, Unity vibrates the device.
		/// </summary>
		public static void Vibrate() { }
	}

	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }
		public static int vSyncCount { get; set; }
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>Unity's social platform API; the game imports the namespace and uses none of its types.</summary>
	internal static class SocialPlatformsNamespace { }
}
