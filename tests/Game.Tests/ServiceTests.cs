/*
 * Exercises the services around the game through the shared run: taps on named buttons, host hooks
 * for pause, quit and back, and the recorded calls of platform SDK classes such as HelpshiftSdk,
 * EtceteraAndroid, LocalNotification and ADBMobile. Tests clear a record before the steps they
 * check, then assert the recorded calls, their order and their fields. Resolve takes services and
 * signals from the run's container. Several tests call NewRun to show that state outlives the app.
 */
using System.Collections.Generic;
using System.Linq;
using CalvaVan.Cheats;
using CalvaVan.UI;
using com.adobe.mobile;
using Common;
using Example;
using Common.Repositories;
using Common.RewardOverlay;
using Common.Signals;
using GalnoRex.Signals;
using Helpshift;
using Miteza.Analytics;
using Prime31;
using RSG;
using TelmeRix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Example.PlayerHands;

namespace Game.Tests
{
	/// <summary>The services around the game: help, the companion app, the cheats console, the back button, return
	/// reminders, analytics, the app state signals and videos.</summary>
	public class ServiceTests : GameTest
	{
		private T Resolve<T>() { return Run.Container.Resolve<T>(); }

		[Fact]
		public void TheHelpButtonsOpenTheFaqsAndAConversationWithPrivateOptions()
		{
			// Clearing first means only the two taps below are recorded.
			HelpshiftSdk.Clear();
			Tap("HelpFaq");
			Tap("HelpContact");

			Assert.Equal(new[] { "FAQs", "Conversation" }, HelpshiftSdk.Shown.Select(s => s.Name));
			var options = new Dictionary<string, object> { { "hideNameAndEmail", "yes" }, { "enableFullPrivacy", "yes" } };
			Assert.All(HelpshiftSdk.Shown, s => Assert.Equal(options, s.Options));
		}

		[Fact]
		public void TheCompanionAppStartsAfterOkOrItsStorePageOpensWhenItIsNotInstalled()
		{
			Tap("CompanionApp");
			Assert.Equal(Localizer.Localize("[label_check_calvavan]"), Shown<TMPro.TMP_Text>("ModalText").text);
			Tap("ModalOk");
			// Without the package installed, OK starts nothing and opens the store page instead.
			Assert.Empty(Run.Device.StartedPackages);
			Assert.Equal("market://details?id=com.example.calvavan", Host.OpenedUrls.Last());

			Run.Device.InstalledPackages.Add("com.example.calvavan");
			Tap("CompanionApp");
			Tap("ModalOk");
			Assert.Equal(new[] { "com.example.calvavan" }, Run.Device.StartedPackages);
			// Once installed, OK starts the package, and the store link from the first attempt
			// stays the only one opened.
			Assert.Single(Host.OpenedUrls, url => url.StartsWith("market://"));
		}

		[Fact]
		public void EachCheatCommandDoesWhatItSays()
		{
			var console = Resolve<DebugConsole>();
			EtceteraAndroid.Clear();

			Tap("LANG");
			// The first tap of the language cheat goes from English to Spanish and stores the
			// choice in PlayerPrefs.
			Assert.Equal("es-ES", Localizer.CurrentLanguageId);
			Assert.Equal("es-ES", PlayerPrefs.GetString(Localizer.LanguagePrefKey));
			// Six more taps pass through the other languages, each with a language name, and
			// arrive back at en-US.
			for (int i = 0; i < 6; i++)
			{
				Tap("LANG");
				Assert.NotEqual("", Localizer.Localize("[label_language_name]"));
			}
			Assert.Equal("en-US", Localizer.CurrentLanguageId);

			Debug.Log("a line for the log");
			Tap("Send Debug");
			Player.Instance.Splints = 321;
			// The save is written after setting 321 splints, so the shared save text must contain
			// 321.
			SaveData.Save();
			Tap("Send Save");
			// Shares hold the debug log first and the save second, in tap order.
			Assert.Contains("a line for the log", EtceteraAndroid.Shares[0].Text);
			Assert.Equal("Debug log", EtceteraAndroid.Shares[0].Subject);
			Assert.Equal(SaveData.GetSaveData(), EtceteraAndroid.Shares[1].Text);
			Assert.Contains("321", EtceteraAndroid.Shares[1].Text);

			Tap("All Towns");
			// All Towns must give towns 0, 1 and 2 in each of the five kingdoms.
			foreach (var kingdom in new[] { Kingdom.Rhyboflaven, Kingdom.DinosaurKingdom, Kingdom.Transylbria, Kingdom.BarrenFaceland, Kingdom.KeelhaulCove })
				Assert.All(new[] { 0, 1, 2 }, town => Assert.True(MapDataController.Instance.HasTown(kingdom, town)));

			var pending = new Promise { Name = "waits for the player" };
			Tap("Pending Promises");
			// The console lists the named promise on its last "pending promises" line; the promise
			// is resolved afterwards.
			Assert.Contains("'waits for the player'>", console.Text.Split('\n').Last(l => l.Contains("pending promises: ")));
			pending.Resolve();
		}

		[Fact]
		public void FakeRewardsReachTheBackendEventSignalsInTheirOrderWhileAIsHeldAndTheOpenListenersRewardOverlay()
		{
			SceneLoader.Instance.LoadScene(KingdomScenes.CollectScene, true, true);
			Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == KingdomScenes.CollectScene));
			var shown = new List<string>();
			var overlay = Resolve<RewardController>();
			overlay.OnCredits += d => shown.Add("credits " + d.amount);
			overlay.OnContentItem += d => shown.Add("unlock " + d.contentItemId);
			overlay.OnSwordUnlock += d => shown.Add("sword " + d.swordId);
			overlay.OnChest += d => shown.Add("chest " + d.level);
			var heard = new List<string>();
			Resolve<CreditsEventSignal>().Event += d => heard.Add("credits " + d.amount);
			Resolve<RewardCollectionUpgradeSignal>().Event += d => heard.Add("upgrade " + d.level);
			Resolve<ContentItemUnlockEventSignal>().Event += d => heard.Add("unlock " + d.contentItemId);
			Resolve<SwordUnlockEventSignal>().Event += d => heard.Add("sword " + d.swordId);
			Resolve<RewardCollectionSignal>().Event += d => heard.Add("chest " + d.level);

			// The A key is held only for the duration of the tap.
			Host.Input.Keys.Add(KeyCode.A);
			Tap("Fake Rewards");
			Host.Input.Keys.Clear();

			// The signals hear ten events, including upgrade 2. None of the overlay events hooked
			// here carries the upgrade, so shown ends with nine entries.
			Assert.Equal(new[] { "credits 9876", "upgrade 2", "unlock 312", "unlock 10", "sword 112", "sword 886", "sword 5",
				"chest 1", "chest 2", "chest 3" }, heard);
			// The overlay shows them one at a time.
			Assert.True(RunUntilScene("RewardOverlay"));
			// Up to 12000 frames for the overlay to show all nine pages and unload its scene.
			Assert.True(Host.RunUntil(() => !SceneManager.GetSceneByName("RewardOverlay").isLoaded, 12000));
			Assert.Equal(new[] { "credits 9876", "unlock 312", "unlock 10", "sword 112", "sword 886", "sword 5", "chest 1", "chest 2", "chest 3" }, shown);
		}

		[Fact]
		public void BackRunsTheHighestBidOfTheFrameThenTheQuitHandlerAsksBeforeQuitting()
		{
			var backButton = Resolve<AndroidBackButtonController>();
			var closed = new List<string>();
			var close = SceneKit.Button("ClosePanel", null);
			close.onClick.AddListener(() => closed.Add("panel"));

			// Two handlers bid in the same frame: the button with bid 10 wins and is clicked, the
			// callback with bid 5 is not run, and no dialog opens.
			backButton.SetBackEventObject(close.gameObject, 10);
			backButton.SetBackEventObject(() => closed.Add("lower bid"), 5);
			ServiceTour.PressBack();
			Assert.Equal(new[] { "panel" }, closed);
			Assert.False(Shown<Button>("ModalOk"));

			// The second press reaches the quit handler, which only asks; the app quits once OK is
			// tapped.
			ServiceTour.PressBack();
			Assert.Equal(Localizer.Localize("[closegame]"), Shown<TMPro.TMP_Text>("ModalText").text);
			Assert.False(Host.QuitRequested);
			Tap("ModalOk");
			Assert.True(Host.QuitRequested);
		}

		[Fact]
		public void AfterTutorialStepThreeLeavingSchedulesTheReminderAndComingBackCancelsItEvenFromAnEarlierRun()
		{
			EtceteraAndroid.Clear();
			// At tutorial index 2, a pause and resume schedule nothing.
			Player.Instance.TutorialIndex = 2;
			Host.Pause(true);
			Host.Pause(false);
			Assert.Empty(EtceteraAndroid.Notifications);

			Player.Instance.TutorialIndex = 3;
			// From index 3, a pause schedules one reminder with the localized texts, and the
			// resume cancels it.
			Host.Pause(true);
			var reminder = Assert.Single(EtceteraAndroid.Notifications).Configuration;
			Assert.Equal(Localizer.Localize("[notification_title]"), reminder.title);
			Assert.Equal(Localizer.Localize("[notification_description]"), reminder.subtitle);
			Host.Pause(false);
			Assert.Empty(EtceteraAndroid.Notifications);

			SaveData.Save();
			// NewRun leaves one reminder scheduled from the ended run, and reaching the start
			// screen in the new run cancels it.
			NewRun();
			Assert.Single(EtceteraAndroid.Notifications);
			ToStartScreen();
			Assert.Empty(EtceteraAndroid.Notifications);
		}

		[Fact]
		public void TheNotificationTesterSchedulesOnceOrDailyAndCancels()
		{
			EtceteraAndroid.Clear();
			LocalNotification.Clear();
			SceneManager.LoadScene("NotificationTester", LoadSceneMode.Additive);
			Tap("TestNotification");
			Tap("TestDailyNotification");

			var once = Assert.Single(EtceteraAndroid.Notifications).Configuration;
			Assert.Equal("Test title!", once.title);
			// The one-off is due in about a minute, and the range allows for time passing. The
			// daily one goes to LocalNotification with a 24 * 60 * 60 = 86400 second interval.
			Assert.InRange(once.secondsFromNow, 58, 60);
			Assert.Equal(24 * 60 * 60, Assert.Single(LocalNotification.Notifications).IntervalSeconds);
			Tap("TestCancelNotifications");
			Assert.Empty(EtceteraAndroid.Notifications);
		}

		[Fact]
		public void PagesTapsSwordsAndDialoguesReachAnalyticsWithTheMergedDefaultFields()
		{
			var startScreen = GameObject.Find("StartScreen");
			ADBMobile.Clear();
			// Switching the start screen off and on makes it report its page state again after the
			// record was cleared.
			startScreen.SetActive(false);
			startScreen.SetActive(true);
			Tap("HelpFaq");
			var swords = Resolve<SwordRepository>();
			// Picks a local sword that also exists in the repository, since the detail signal
			// takes the local sword and the others the repository one.
			var localSword = SwordCollection.Instance.GetAllSwords().First(s => swords.GetSwordBySlug(s.Slug) != null);
			var sword = swords.GetSwordBySlug(localSword.Slug);
			Resolve<SwordDetailSignal.Trigger>().Fire(localSword, "ctn:surely_you_quest:sword detail");
			Resolve<SwordUpgradeSignal.Trigger>().Fire(sword, "ctn:surely_you_quest:inventory");
			Resolve<SwordCollectSignal.Trigger>().Fire(sword, "ctn:surely_you_quest:loot");
			Resolve<QuestDialogueSignal.Trigger>().Fire();

			// Two page states and five actions; the quest dialogue is recorded as an action.
			Assert.Equal(new[] { "ctn:surely_you_quest:home", "ctn:surely_you_quest:help" }, ADBMobile.States.Select(s => s.Name));
			Assert.Equal(new[] { "surely_you_quest:click:help:faq", "ctn:surely_you_quest:sword detail",
				"surely_you_quest:click:sword:upgrade", "surely_you_quest:click:sword:collect", "ctn:surely_you_quest:game" },
				ADBMobile.Actions.Select(s => s.Name));
			// The default fields merge into every hit, states and actions alike.
			Assert.All(ADBMobile.States.Concat(ADBMobile.Actions), hit =>
			{
				Assert.Equal("app:surely_you_quest", hit.ContextData["app_name"]);
				Assert.Equal(Host.DeviceId, hit.ContextData["device_id"]);
				Assert.Equal("Landscape", hit.ContextData["orientation"]);
			});

			var home = ADBMobile.States[0].ContextData;
			Assert.Equal("ayakm|tallavex|tallavex|surely_you_quest|none|none", home["hierachy"]);
			// user_rank is the rank floored to an integer, so 3.9 would give "3".
			Assert.Equal(Mathf.FloorToInt(Resolve<Common.User.PlayerController>().GetRankInfo().Rank).ToString(), home["user_rank"]);
			Assert.Equal("does not require authentication", ADBMobile.States[1].ContextData["auth_requirement"]);
			var tap = ADBMobile.Actions[0].ContextData;
			Assert.Equal(new object[] { "faq", "account", "surely_you_quest:click:help:faq", "1" },
				new[] { tap["button"], tap["section"], tap["interaction"], tap["event_interaction"] });
			Assert.Equal(sword.Name, ADBMobile.Actions[1].ContextData["sword_name"]);
			// sword_level is the player's sword level with two decimals.
			Assert.Equal(Resolve<Common.User.PlayerController>().GetLevelOfSword(sword.Id).ToString("F2"), ADBMobile.Actions[2].ContextData["sword_level"]);
			Assert.Equal("1", ADBMobile.Actions[3].ContextData["event_sword_collected"]);
			Assert.Equal("quest", ADBMobile.Actions[4].ContextData["section"]);

			Kochava.ReceiveAttribution("{\"campaign\":\"spring\"}");
			// Attribution from Kochava is echoed to the debug console with its raw JSON.
			Assert.Contains("kochava Attribution Data {\"campaign\":\"spring\"}", Resolve<DebugConsole>().Text);
		}

		[Fact]
		public void TheEnginesPauseResumeAndQuitBecomeTheAppStateSignals()
		{
			var heard = new List<string>();
			Resolve<AppDidPauseSignal>().Event += () => heard.Add("pause");
			Resolve<AppDidResumeSignal>().Event += () => heard.Add("resume");
			Resolve<AppWillQuitSignal>().Event += () => heard.Add("quit");

			Host.Pause(true);
			Host.Pause(false);
			Host.Quit();
			// Each host event maps to its own signal, in the order it happened.
			Assert.Equal(new[] { "pause", "resume", "quit" }, heard);
		}

		[Fact]
		public void AVideoPlaysItsMp4StreamFullScreen()
		{
			Run.Videos.AddVideo("trailer", 22, 18, 36);
			Resolve<ICoroutineProvider>().StartCoroutine(YouTube.DoPlayVideo("trailer"));
			// Of the three streams registered, the one for 18 is expected to play.
			Assert.True(Host.RunUntil(() => Host.PlayedMovies.Contains(Run.Videos.StreamUrl("trailer", 18))));

			// With the site out of reach, nothing plays and the game goes on.
			Run.Videos.Stop();
			var ended = false;
			// The wrapper sets ended so the test can see DoPlayVideo finish even when no stream is
			// reached.
			System.Collections.IEnumerator Play()
			{
				yield return YouTube.DoPlayVideo("trailer");
				ended = true;
			}
			Resolve<ICoroutineProvider>().StartCoroutine(Play());
			Assert.True(Host.RunUntil(() => ended));
			// Single shows that the failed attempt added no second play.
			Assert.Single(Host.PlayedMovies, Run.Videos.StreamUrl("trailer", 18));
		}
	}
}
