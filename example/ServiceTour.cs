using System;
using System.Collections.Generic;
using System.Linq;
using CalvaVan.UI;
using Common;
using Helpshift;
using Prime31;
using Servers;
using TMPro;
using UnityEngine;
using static Example.PlayerHands;

namespace Example
{
	/// <summary>
	/// From the start screen, tries the services as a player would and prints what each stand-in
	/// recorded: leaving and coming back, help, the companion app without and with the app, each
	/// cheat command, a video, analytics, and the back button with two bidders up to quitting.
	/// </summary>
	public static class ServiceTour
	{
		public static void Run(GameRun run)
		{
			Console.WriteLine("player: leaves the app");
			Host.Pause(true);
			// The reminders are printed with their show times while paused, and again without them
			// after resuming, so the two lists show what each change did.
			Print("reminders", EtceteraAndroid.Notifications.Select(n => n.Configuration.title + " at " + n.ShowTime));
			Console.WriteLine("player: comes back");
			Host.Pause(false);
			Print("reminders", EtceteraAndroid.Notifications.Select(n => n.Configuration.title));

			Console.WriteLine("player: taps the FAQ and Contact buttons");
			Tap("HelpFaq");
			Tap("HelpContact");
			Print("help screens", HelpshiftSdk.Shown.Select(s => s.Name + " " + string.Join(",", s.Options.Select(o => o.Key + "=" + o.Value))));

			Console.WriteLine("player: taps the companion app button and OK, without the app, then with it");
			Tap("CompanionApp");
			Tap("ModalOk");
			// The package is installed only between the two taps, so the first tap takes the path
			// without the app and the second the path with it. Both outcomes are read afterwards
			// from OpenedUrls and StartedPackages.
			run.Device.InstalledPackages.Add("com.example.calvavan");
			Tap("CompanionApp");
			Tap("ModalOk");
			Print("urls opened", Host.OpenedUrls);
			Print("apps started", run.Device.StartedPackages);

			foreach (var command in new[] { "LANG", "Send Debug", "Send Save", "All Towns", "Fake Rewards", "Pending Promises" })
			{
				Console.WriteLine("player: runs the cheat " + command);
				Tap(command);
				// The language is printed after the first LANG only; the six further taps below
				// show where repeated LANG leaves it.
				if (command == "LANG") Console.WriteLine("language: " + Localizer.CurrentLanguageId);
			}
			for (int i = 0; i < 6; i++) Tap("LANG");
			Console.WriteLine("language after six more LANG: " + Localizer.CurrentLanguageId);
			Print("shared", EtceteraAndroid.Shares.Select(s => s.Subject + " (" + s.Text.Length + " characters)"));

			Console.WriteLine("player: plays a video");
			run.Videos.AddVideo("trailer", 22, 18);
			// The video is added under the same id before the coroutine asks for it. RunUntil is
			// then given the condition that some played movie contains trailer.
			run.Container.Resolve<ICoroutineProvider>().StartCoroutine(YouTube.DoPlayVideo("trailer"));
			Host.RunUntil(() => Host.PlayedMovies.Any(m => m.Contains("trailer")), 600);
			Print("movies played", Host.PlayedMovies);
			Print("analytics states", com.adobe.mobile.ADBMobile.States.Select(h => h.Name));
			Print("analytics actions", com.adobe.mobile.ADBMobile.Actions.Select(h => h.Name));

			Console.WriteLine("player: presses back while a panel bids 10 and the quit handler bids its lowest");
			run.Container.Resolve<AndroidBackButtonController>().SetBackEventObject(() => Console.WriteLine("back: the panel closes"), 10);
			// The first press is expected to close the panel. The second then reaches the quit
			// handler's modal, and ModalOk confirms it before QuitRequested is printed.
			PressBack();
			Console.WriteLine("player: presses back again");
			PressBack();
			Console.WriteLine("modal: " + Shown<TMP_Text>("ModalText").text);
			Tap("ModalOk");
			Console.WriteLine("quit requested: " + Host.QuitRequested);
		}

		/// <summary>The player presses the Android back button once.</summary>
		public static void PressBack()
		{
			// Escape stands for the back button. It is held in KeysUp for exactly one frame, so it
			// is seen once, and then two more frames pass so that whatever it opened can appear.
			Host.Input.KeysUp.Add(KeyCode.Escape);
			Host.RunFrame();
			Host.Input.KeysUp.Clear();
			Host.RunFrames(2);
		}

		private static void Print(string what, IEnumerable<string> items)
		{
			// items is enumerated twice, once by Any and once by Join, so a lazy Select over live
			// data is read twice. An empty sequence prints as "what: none".
			Console.WriteLine(what + ": " + (items.Any() ? string.Join("; ", items) : "none"));
		}
	}
}
