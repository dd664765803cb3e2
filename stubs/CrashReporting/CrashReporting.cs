// Stand-in for Unity's Crash Reporting plug-in (UnityEngine.CrashLog.CrashReporting): Init records the project,
// app version and user it reports for, and from then on every exception the game logs becomes a report, as the
// plug-in sends them to the service. The host's part and tests read them here.
using System.Collections.Generic;

namespace UnityEngine.CrashLog
{
	public static class CrashReporting
	{
		public static bool Initialized { get; private set; }
		public static string ProjectId { get; private set; }
		public static string AppVersion { get; private set; }
		public static string UserId { get; private set; }

		/// <summary>The exceptions reported since Init, in order (the logged message of each).</summary>
		public static readonly List<string> Reports = new List<string>();

		public static void Init(string crashReportingProjectId, string appVersion, string userId)
		{
			ProjectId = crashReportingProjectId;
			AppVersion = appVersion;
			UserId = userId;
			if (!Initialized) Application.logMessageReceived += Report;
			Initialized = true;
		}

		private static void Report(string condition, string stackTrace, LogType type)
		{
			if (type == LogType.Exception) Reports.Add(condition);
		}

		/// <summary>Stops reporting and forgets what was recorded (the host's part, at a new run).</summary>
		public static void Clear()
		{
			if (Initialized) Application.logMessageReceived -= Report;
			Initialized = false;
			ProjectId = AppVersion = UserId = null;
			Reports.Clear();
		}
	}
}
