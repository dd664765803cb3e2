using System;
using System.Linq;
using AndroidPlugins;
using Common;
using Common.Browser;
using Common.RewardOverlay.Installers;
using GalnoRex;
using Melvevia;
using Miteza;
using Miteza.Analytics;
using SeldeTra.EpisodeListenerApp;
using Servers;
using TelmeRix;
using UnityEngine;
using Zenject;

namespace Example
{
	/// <summary>
	/// Unity's part of one run of the game: the device, the stand-in servers, the scenes, the project
	/// context with the project's installers, and the app controller on it.
	/// </summary>
	public sealed class GameRun : IDisposable
	{
		private const string ShippedIdentityUrl = "http://127.0.0.1:47311/";

		public readonly BackendServer Backend = new BackendServer();
		public readonly IdentityServer Identity = new IdentityServer();
		public readonly VideoServer Videos = new VideoServer();
		public readonly RecognitionServer Recognition;
		public FreeWheelPlugin Ads { get; private set; }
		public AndroidActivity Device { get; private set; }
		public AppController App { get; private set; }
		public string DeviceCountry = "US";

		public DiContainer Container => ProjectContext.Instance.Container;

		/// <summary>A new run: the engine starts afresh, with its saved data in the given folder.</summary>
		public GameRun(string dataPath)
		{
			Recognition = new RecognitionServer(Backend);
			Host.Reset();
			Host.PersistentDataPath = dataPath;
			Prime31.EtceteraAndroid.inlineWebViewClose();
		}

		/// <summary>Starts the servers that are not running where the shipped settings point.</summary>
		public void StartServers()
		{
			if (!Backend.IsRunning) Backend.Start(new Uri(Resources.Load<BackendSettings>("Settings/BackendSettings").BackendUrl).Port);
			if (!Identity.IsRunning) Identity.Start(new Uri(ShippedIdentityUrl).Port);
		}

		/// <summary>Starts the servers on free ports and points the loaded settings at them.</summary>
		public void StartPrivateServers()
		{
			Backend.Start();
			Identity.Start();
			JsonUtility.FromJsonOverwrite("{\"_backendUrl\":\"" + Backend.BaseUrl + "\"}", Resources.Load<BackendSettings>("Settings/BackendSettings"));
			JsonUtility.FromJsonOverwrite("{\"_melveviaUrl\":\"" + Identity.BaseUrl + "\"}", Resources.Load<MelveviaSettings>("Settings/MelveviaSettings"));
			foreach (var country in Resources.LoadAll<MelveviaCountrySettings>("Settings/Countries"))
			{
				JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(country).Replace(ShippedIdentityUrl, Identity.BaseUrl), country);
			}
		}

		/// <summary>The device's plug-ins, the scenes, the project context and the app controller, as Unity
		/// starts them; the app's own start runs on the first frame.</summary>
		public AppController Boot()
		{
			Host.RegisterJavaClass("java.util.Locale", (self, method, args) =>
				method == "getDefault" ? new AndroidJavaObject("java.util.Locale") : method == "getCountry" ? DeviceCountry : null);
			Ads = FreeWheelPlugin.Register();
			Device = AndroidActivity.Register();
			Videos.Start();
			Host.HostRedirects[VideoServer.SiteHost] = Videos.BaseUrl;
			Recognition.Start();
			Backend.SetCountryConfig("fallback", Recognition.Host, "fallback-access-key", "fallback-access-secret");
			StartScenes.Register();
			GameScenes.Register();

			ProjectContext.Create(
				Resources.Load<CommonInstaller>("Installers/CommonInstaller"),
				Resources.Load<BrowserGlobalInstaller>("Installers/BrowserGlobalInstaller"),
				Resources.Load<GalnoRexInstaller>("Installers/GalnoRexInstaller"),
				Resources.Load<AnalyticsSignalsInstaller>("Installers/AnalyticsSignalsInstaller"),
				Resources.Load<MitezaInstaller>("Installers/MitezaInstaller"),
				Resources.Load<RewardGlobalInstaller>("Installers/RewardGlobalInstaller"),
				Resources.Load<EpisodeListenerGlobalInstaller>("Installers/EpisodeListenerGlobalInstaller"));
			App = Container.InstantiatePrefab(Resources.Load<AppController>("Prefabs/AppController")).GetComponent<AppController>();
			return App;
		}

		/// <summary>Logs in on the login screen as a player would, with an account the identity stand-in is
		/// given first if it lacks it.</summary>
		public bool LogIn(string username, string pin)
		{
			if (!Identity.Users.Any(u => u.Username == username)) Identity.CreateUser(username, pin, username + "@example.org", DeviceCountry);
			return PlayerHands.LogIn(username, pin);
		}

		/// <summary>Ends the run as the device does: the app hears that it quits, the servers stop.</summary>
		public void Dispose()
		{
			Host.Quit();
			Backend.Stop();
			Identity.Stop();
			Videos.Stop();
			Recognition.Stop();
			// Requests still on their way fail now; their answers are dropped with the run.
			System.Threading.Thread.Sleep(100);
			Host.Reset();
		}
	}
}
