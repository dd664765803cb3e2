// Stand-in for the Android FreeWheel ad plug-in: the Java class com.tallavex.services.FreeWheelController that the
// game's FreeWheel bridge calls through AndroidJavaClass. It asks the ad server it was given (setServerInfo) for an ad
// (requestAds), keeps the ad loaded until shown (isReadyToPlayAds), plays it for its length (showAds), and tells the
// game each step as the plug-in does, by UnitySendMessage to the GameObject and method given to init: REQUEST_STARTED,
// then after the server's answer REQUEST_ENDED and SLOT_LOADED (REQUEST_FAILED when the device is offline);
// SHOW_STARTED, then SHOW_ENDED when the ad has played; ERROR when asked to show with no ad loaded. The host's part
// registers it for the Java class name (Register) and reads here what it was asked.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Android;

namespace AndroidPlugins
{
	public sealed class FreeWheelPlugin
	{
		public const string JavaClassName = "com.tallavex.services.FreeWheelController";

		/// <summary>The ad server settings given by one setServerInfo call.</summary>
		public sealed class ServerInfo
		{
			public readonly string Url;
			public readonly int NetworkId;
			public readonly string Profile;
			public readonly string SiteSection;
			public readonly string VideoAssetId;

			internal ServerInfo(string url, int networkId, string profile, string siteSection, string videoAssetId)
			{
				Url = url;
				NetworkId = networkId;
				Profile = profile;
				SiteSection = siteSection;
				VideoAssetId = videoAssetId;
			}
		}

		private enum SlotState { Empty, Requesting, Loaded, Playing }

		/// <summary>Seconds the ad server takes to answer a request.</summary>
		public float RequestSeconds = 1f;

		/// <summary>Length in seconds of the ads the server gives.</summary>
		public float AdSeconds = 15f;

		/// <summary>The GameObject and method that init named for the plug-in's messages.</summary>
		public string MessageObject { get; private set; }
		public string MessageMethod { get; private set; }

		/// <summary>The server settings of the last setServerInfo.</summary>
		public ServerInfo Server { get; private set; }

		/// <summary>Every method called on the class, in order.</summary>
		public readonly List<string> Calls = new List<string>();

		/// <summary>The server settings of each ad request made.</summary>
		public readonly List<ServerInfo> Requests = new List<ServerInfo>();

		/// <summary>The server settings of the request that loaded each ad played.</summary>
		public readonly List<ServerInfo> AdsPlayed = new List<ServerInfo>();

		/// <summary>Every message sent to the game, in order.</summary>
		public readonly List<string> Messages = new List<string>();

		private SlotState _slot;
		private ServerInfo _loadedFrom;

		/// <summary>Makes the plug-in and registers it as the Java class (after each Host.Reset).</summary>
		public static FreeWheelPlugin Register()
		{
			var plugin = new FreeWheelPlugin();
			Host.RegisterJavaClass(JavaClassName, plugin.Answer);
			return plugin;
		}

		private object Answer(AndroidJavaObject self, string method, object[] args)
		{
			if (method == "<init>") return null;
			Calls.Add(method);
			switch (method)
			{
				case "init":
					MessageObject = (string)args[1];
					MessageMethod = (string)args[2];
					return null;
				case "setServerInfo":
					Server = new ServerInfo((string)args[0], (int)args[1], (string)args[2], (string)args[3], (string)args[4]);
					return null;
				case "requestAds":
					RequestAds();
					return null;
				case "showAds":
					ShowAds();
					return null;
				case "isReadyToPlayAds":
					return _slot == SlotState.Loaded;
				default:
					return null;
			}
		}

		/// <summary>The plug-in has one ad slot: a request while one is on its way or an ad plays is ignored (the answer
		/// on its way serves it); a request while an ad is loaded replaces that ad.</summary>
		private void RequestAds()
		{
			if (_slot == SlotState.Requesting || _slot == SlotState.Playing) return;
			var server = Server;
			Requests.Add(server);
			_slot = SlotState.Requesting;
			Send("REQUEST_STARTED");
			PluginThread.RunLater(RequestSeconds, () =>
			{
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					_slot = SlotState.Empty;
					Send("REQUEST_FAILED");
					return;
				}
				_slot = SlotState.Loaded;
				_loadedFrom = server;
				Send("REQUEST_ENDED");
				Send("SLOT_LOADED");
			});
		}

		/// <summary>A show while an ad plays is ignored; with no ad loaded the plug-in answers ERROR.</summary>
		private void ShowAds()
		{
			if (_slot == SlotState.Playing) return;
			if (_slot != SlotState.Loaded)
			{
				Send("ERROR");
				return;
			}
			_slot = SlotState.Playing;
			AdsPlayed.Add(_loadedFrom);
			Send("SHOW_STARTED");
			PluginThread.RunLater(AdSeconds, () =>
			{
				_slot = SlotState.Empty;
				Send("SHOW_ENDED");
			});
		}

		private void Send(string message)
		{
			Messages.Add(message);
			UnityPlayer.UnitySendMessage(MessageObject, MessageMethod, message);
		}
	}
}
