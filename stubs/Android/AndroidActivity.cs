// Stand-in for the Android activity that Unity's player runs in (com.unity3d.player.UnityPlayer.currentActivity) and
// its package manager: the apps installed on the device (the host's part installs them), the launch intent of an
// installed app (none for an app that is not installed, as Android answers), and the apps started through their
// launch intents, which the host's part reads. Starting no intent fails, as on Android. Register makes the game's
// Java calls on these classes reach one such device.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AndroidPlugins
{
	public sealed class AndroidActivity
	{
		public const string PlayerClassName = "com.unity3d.player.UnityPlayer";
		private const string ActivityClassName = "android.app.Activity";
		private const string PackageManagerClassName = "android.content.pm.PackageManager";

		/// <summary>The package names of the apps installed on the device.</summary>
		public readonly List<string> InstalledPackages = new List<string>();

		/// <summary>The package names of the apps started, in order.</summary>
		public readonly List<string> StartedPackages = new List<string>();

		private readonly Dictionary<AndroidJavaObject, string> _intentPackages = new Dictionary<AndroidJavaObject, string>();

		public static AndroidActivity Register()
		{
			var device = new AndroidActivity();
			var activity = new AndroidJavaObject(ActivityClassName);
			var packageManager = new AndroidJavaObject(PackageManagerClassName);
			Host.RegisterJavaClass(PlayerClassName, (self, method, args) => method == "get:currentActivity" ? activity : null);
			Host.RegisterJavaClass(ActivityClassName, (self, method, args) =>
			{
				if (method == "getPackageManager") return packageManager;
				if (method == "startActivity") device.Start((AndroidJavaObject)args[0]);
				return null;
			});
			Host.RegisterJavaClass(PackageManagerClassName, (self, method, args) =>
				method == "getLaunchIntentForPackage" ? device.LaunchIntent((string)args[0]) : null);
			return device;
		}

		private AndroidJavaObject LaunchIntent(string packageName)
		{
			if (!InstalledPackages.Contains(packageName)) return null;
			var intent = new AndroidJavaObject("android.content.Intent");
			_intentPackages[intent] = packageName;
			return intent;
		}

		private void Start(AndroidJavaObject intent)
		{
			if (intent == null) throw new InvalidOperationException("java.lang.NullPointerException: startActivity with no intent");
			StartedPackages.Add(_intentPackages[intent]);
		}
	}
}
