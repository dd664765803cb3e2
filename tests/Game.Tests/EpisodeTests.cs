/*
 * Exercises the episode listener from start to reward. Host.Microphone stands in for what the
 * device hears, and Run.Backend records requests and serves episode content. Failures arrive
 * through EpisodeDetectionFailedSignal into _failures, and the tests pair each failure name with
 * the error text on the page. OpenListener must run before a test listens, because it subscribes
 * the failure list and opens the collect scene from a kingdom. The last class checks that startup
 * asks for microphone permission once the app has initialized.
 */
using System.Collections.Generic;
using System.Linq;
using CalvaVan.UI;
using Common;
using Common.Signals;
using Example;
using SeldeTra.EpisodeListenerApp;
using TelmeRix;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Example.PlayerHands;

namespace Game.Tests
{
	/// <summary>The episode listener, opened from a kingdom: the microphone hears an episode on TV, the recognition
	/// service names it, the player collects its reward.</summary>
	public class EpisodeTests : GameTest
	{
		/// <summary>
		/// Filled only after OpenListener subscribes it, one failure name per failed listen, in
		/// order.
		/// </summary>
		private readonly List<string> _failures = new List<string>();

		/// <summary>A returning player goes from HQ to the last kingdom and taps Collect there.</summary>
		private void OpenListener()
		{
			// Subscribed on every call, so a test that opened the listener twice would record each
			// failure twice.
			Run.Container.Resolve<EpisodeDetectionFailedSignal>().Event += _failures.Add;
			Player.Instance.TutorialIndex = 1;
			Tap("Play");
			Assert.True(RunUntilScene("HQ"));
			Host.RunFrames(30);
			WorldLoader.Instance.LoadLastKingdom();
			Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Rhyboflaven"));
			Host.RunFrames(60);
			Assert.True(Tap("Collect"));
			Assert.True(RunUntilScene(KingdomScenes.CollectScene));
		}

		private static bool Shows(string page)
		{
			// Up to 3000 frames, because listening and recognition take time before a page
			// appears.
			return Host.RunUntil(() => Shown<Page>(page) != null, 3000);
		}

		private static string Text(string name)
		{
			return Shown<TextMeshProUGUI>(name).text;
		}

		private IEnumerable<string> Identified()
		{
			// Only identify requests claim a reward, so an empty result shows that nothing was
			// claimed.
			return Run.Backend.Requests.Where(r => r.Contains("episode-identify"));
		}

		[Fact]
		public void AKnownEpisodeHeardInSpanishIsShownItsRewardCollectedThroughTheOverlayThenTheListenerWaitsItsMinute()
		{
			Localizer.SetLanguage(Localizer.SPANISH);
			// The finally block restores English so that later tests see the default language.
			try
			{
				// The run is restarted after the language is set, so the start screen is reached
				// under Spanish.
				NewRun();
				ToStartScreen();
				Host.Microphone.Hearing = "ep-101-promo";
				OpenListener();

				Assert.True(Shows("SuccessPage"));
				var thumbnail = Shown<RawImage>("Thumbnail");
				Assert.True(Host.RunUntil(() => thumbnail.enabled));
				// The thumbnail is fetched from the backend's uploads folder by episode id.
				Assert.Equal(Run.Backend.BaseUrl + "uploads/episodes/101.png", thumbnail.texture.name);
				Assert.True(Shows("RewardPage"));
				var screen = Object.FindObjectOfType<EpisodeListenerMainView>().GetComponent<CanvasGroup>();
				Tap("CollectReward");
				Assert.True(RunUntilScene("RewardOverlay"));
				// The listener screen stays locked while the reward overlay is open and unlocks
				// once the overlay unloads by itself.
				Assert.False(screen.interactable);
				Assert.True(Host.RunUntil(() => !SceneManager.GetSceneByName("RewardOverlay").isLoaded, 6000));

				Assert.True(screen.interactable);
				// Exactly one identify request is made, carrying the heard episode's id.
				Assert.Equal(new[] { "POST /api/commands/episode-identify?episodeId=101" }, Identified());
				Assert.Equal(5, Run.Backend.Players.Single().Swords[1]);
				Assert.True(SwordCollection.Instance.ContainsSword("anchor"));
				Assert.True(Shows("WaitPage"));
				var left = int.Parse(Text("Minutes")) * 60 + int.Parse(Text("Seconds"));
				// After a successful claim the wait counts down from at most one minute.
				Assert.InRange(left, 1, 60);
				Assert.Empty(_failures);
			}
			finally
			{
				Localizer.SetLanguage(Localizer.ENGLISH);
			}
		}

		[Fact]
		public void SilenceSeveralEpisodesAnUnknownOneAndNothingRecognisedInTimeShowTheirFailureThenAKnownOneIsFound()
		{
			var failed = new List<string>();
			void Listen(string hearing)
			{
				Host.Microphone.Hearing = hearing;
				// After a failure the listener has to be restarted with TryAgain and Listen; the
				// first listen starts on its own when the scene opens.
				if (Shown<Page>("FailedPage") != null)
				{
					Tap("TryAgain");
					Tap("Listen");
				}
				var count = _failures.Count;
				Assert.True(Host.RunUntil(() => _failures.Count > count, 3000));
				Assert.True(Shows("FailedPage"));
				// Each entry pairs the failure name with the error text shown, so both are checked
				// together.
				failed.Add(_failures.Last() + ": " + Text("ErrorText"));
			}

			// Episode 105 is added to the backend's content only, so the service can recognise its
			// code while the game's own list does not know it.
			Run.Backend.SetContent("episode", Run.Backend.GetContent("episode").TrimEnd().TrimEnd(']')
				+ ", { \"id\": 105, \"name\": \"Aired After The Sync\", \"acr_code\": \"ep-105\" }]");
			OpenListener();
			// Hearing nothing (null) counts as no microphone.
			Listen(null);
			// Two codes heard at once give the Multiple failure.
			Listen("ep-101,ep-103");
			var started = Time.time;
			Listen("ep-105");
			// A code that is recognised but unknown fails at once, before the listening time has
			// run out.
			Assert.True(Time.time - started < EpisodeScenes.ListenTime);
			started = Time.time;
			Listen("a talk show");
			// When nothing is recognised, the failure comes only after the full listening time.
			Assert.True(Time.time - started >= EpisodeScenes.ListenTime);

			Assert.Equal(new[]
			{
				"NoMic: " + Localizer.Localize("[collect_error_no_mic]"), "Multiple: " + Localizer.Localize("[collect_error_multiple]"),
				"None: " + Localizer.Localize("[collect_error_unknown]"), "None: " + Localizer.Localize("[collect_error_unknown]")
			}, failed);
			// No failed attempt sends an identify request.
			Assert.Empty(Identified());
			Host.Microphone.Hearing = "ep-101";
			Tap("TryAgain");
			Tap("Listen");
			Assert.True(Shows("SuccessPage"));
		}

		[Fact]
		public void ARefusedMicrophoneShowsTheNoMicrophonePage()
		{
			Host.Microphone.Refused = true;
			Host.Microphone.Hearing = "ep-101";
			OpenListener();

			Assert.True(Shows("FailedPage"));
			Assert.Equal(new[] { "NoMic" }, _failures);
			Assert.Equal(Localizer.Localize("[collect_error_no_mic]"), Text("ErrorText"));
		}

		[Fact]
		public void TheSameEpisodeWithinItsCooldownFailsWithWaitDay()
		{
			// Episode 102 is put on a one-hour cooldown, so hearing it again is refused.
			Run.Container.Resolve<CooldownController>().SetCooldown(102, 3600);
			Host.Microphone.Hearing = "ep-102";
			OpenListener();

			Assert.True(Shows("FailedPage"));
			Assert.Equal(new[] { "WaitDay" }, _failures);
			Assert.Equal(Localizer.Localize("[collect_error_wait]"), Text("ErrorText"));
			Host.RunFrames(180);
			Assert.Null(Shown<Page>("RewardPage"));

			// Leaving claims nothing.
			SceneLoader.Instance.LoadPreviousScene();
			Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Rhyboflaven"));
			// RunUntil returns false when 300 frames pass without an identify request.
			Assert.False(Host.RunUntil(() => Identified().Any(), 300));
		}

		[Fact]
		public void WhileTheRetryCooldownRunsTheCountdownShowsTheTimeLeftAndItsEndBringsBackTheStartPage()
		{
			Run.Container.Resolve<CooldownController>().SetCooldown(3, 2);
			OpenListener();

			Assert.True(Shows("WaitPage"));
			// The wait page counts the remaining 2 seconds as hours, minutes and seconds.
			Assert.Equal("00:00:02", Text("Hours") + ":" + Text("Minutes") + ":" + Text("Seconds"));
			Assert.True(Shows("StartPage"));
		}
	}

	/// <summary>The microphone permission, asked at the start.</summary>
	public class MicrophonePermissionTest : StartTest
	{
		[Fact]
		public void TheMicrophoneIsOpenedOnceTheAppHasInitializedAndClosedAFrameLater()
		{
			AcceptedTermsBefore();
			Run.Boot();
			bool? askedOnInitialize = null;
			// Records whether permission had been asked at the very moment initialization was
			// signalled.
			Run.Container.Resolve<AppDidInitializeSignal>().Event += () => askedOnInitialize = Host.Microphone.PermissionAsked;
			Assert.False(Host.Microphone.PermissionAsked);

			Assert.True(Host.RunUntil(() => askedOnInitialize != null));
			Assert.True(askedOnInitialize);
			Assert.True(Host.Microphone.Recording);
			Host.RunFrames(2);
			// Recording that was started only to ask for permission stops within two frames.
			Assert.False(Host.Microphone.Recording);
		}
	}
}
