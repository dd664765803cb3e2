/*
 * Plays through the start screen, HQ and a kingdom to check the SoundManager's channel sources,
 * crossfades, one-shots and mutes, and the settings panel's languages, links and logout. The
 * helpers find sources by their channel name and reach HQ or the panel by tapping, each asserting
 * the scene it waits for. Mutes and language are checked again after NewRun to show they are
 * saved. The language test restores English in a finally block, so a failure leaves no other
 * language behind.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex;
using GalnoRex.Signals;
using Melvevia;
using Prime31;
using TelmeRix;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Example.PlayerHands;

namespace Game.Tests
{
	/// <summary>Music, effects and voices, the mute toggles, the languages and the kingdom's settings panel.</summary>
	public class SoundLanguageTests : GameTest
	{
		/// <summary>
		/// Each channel's source is named after the channel. Music can have more than one source
		/// during a crossfade.
		/// </summary>
		private static AudioSource[] Sources => Object.FindObjectOfType<SoundManager>().GetComponentsInChildren<AudioSource>();

		private static AudioSource Source(string channel) => Sources.First(s => s.name == channel);

		/// <summary>
		/// Because several Music sources can exist, the clip name picks the right one.
		/// </summary>
		private static AudioSource MusicOf(string clip) => Sources.First(s => s.name == "Music" && s.clip != null && s.clip.name == clip);

		private static string Text(string name) => Shown<TMP_Text>(name).text;

		/// <summary>A returning player plays into HQ, where the door leads to the last kingdom.</summary>
		private static void ToHq()
		{
			Player.Instance.TutorialIndex = 3;
			Tap("Play");
			Assert.True(RunUntilScene("HQ"));
		}

		/// <summary>From HQ's door into the kingdom, where the settings button opens the settings panel.</summary>
		private static void ToSettings()
		{
			ToHq();
			Tap("Door");
			Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Rhyboflaven" && Object.FindObjectOfType<MapPlayer>() != null));
			// 60 frames let the kingdom settle; Tap returns whether it hit a button.
			Host.RunFrames(60);
			Assert.True(Tap("Settings"));
		}

		[Fact]
		public void TheStartScreensMusicCrossFadesIntoHqsPlayClicksAndTheDoorSaysATransitionLine()
		{
			// 130 frames for the theme to reach full volume.
			Host.RunFrames(130);
			var theme = MusicOf("Theme");
			Assert.True(theme.isPlaying);
			Assert.Equal(1f, theme.volume);
			// A clip crossfaded in over the music plays out before the music comes back.
			SoundManager.CrossFadeMusic(AudioClip.Create("Fanfare", 3 * 44100, 1, 44100, false));
			Host.RunFrames(90);
			Assert.Equal(1f, MusicOf("Fanfare").volume);
			// After 90 frames the fanfare is at full volume; 120 frames later it has played out
			// and the theme is back at 1.
			Host.RunFrames(120);
			Assert.Equal(1f, theme.volume);

			ToHq();
			Assert.Contains((Source("Sfx"), "UI_click_forward"), Host.OneShots.Select(s => (s.Source, s.Clip.name)));
			// A name that no clip has plays nothing.
			int played = Host.OneShots.Count;
			SoundManager.PlaySfx("UI_click_nowhere");
			Assert.Equal(played, Host.OneShots.Count);
			Assert.True(Host.RunUntil(() => Sources.Any(s => s.clip != null && s.clip.name == "Hq" && s.volume >= 0.5f)));
			var hq = MusicOf("Hq");
			// Midway through the crossfade, the theme is partly down and the two volumes sum to
			// about 1.
			Assert.InRange(theme.volume, 0.01f, 0.5f);
			Assert.InRange(theme.volume + hq.volume, 0.95f, 1.05f);
			Host.RunFrames(90);
			// 90 frames later the fade is complete: the theme is silent and HQ is at full volume.
			Assert.Equal((0f, 1f), (theme.volume, hq.volume));
			Assert.True(hq.isPlaying);
			Assert.Equal("hq_welcome", Source("Voice").clip.name);

			Tap("Door");
			Assert.StartsWith("transition_", Source("Voice").clip.name);
			Assert.True(Source("Voice").isPlaying);
		}

		[Fact]
		public void ASoundGroupPlaysItsClipsInTurnOrAtRandom()
		{
			var linear = ScriptableObject.CreateInstance<SoundGroup>();
			// The JSON fills private fields. Linear play goes through the clips in order and
			// wraps, giving a, b, a.
			JsonUtility.FromJsonOverwrite("{\"_clips\":[\"Sounds/Sfx/a\",\"Sounds/Sfx/b\"],\"_audioGroup\":\"Sfx\",\"_playStyle\":\"Linear\"}", linear);
			for (int i = 0; i < 3; i++) linear.Play();
			Assert.Equal(new[] { "a", "b", "a" }, Host.OneShots.TakeLast(3).Select(s => s.Clip.name));

			var voices = new HashSet<string>();
			var loot = Resources.Load<SoundGroup>("Sounds/LootScreen");
			// Thirty random plays are expected to reach both loot voices and no other clip.
			for (int i = 0; i < 30; i++)
			{
				loot.Play();
				voices.Add(Source("Voice").clip.name);
			}
			Assert.Equal(new[] { "loot_1", "loot_2" }, voices.OrderBy(v => v));
		}

		[Fact]
		public void AMufflerMutesWhileActiveAndGivesBackOnlyWhatThePlayerHadOn()
		{
			PlayerPrefs.SetInt("MutedVoice", 0);
			// The player turns voice off before the muffler starts, and music was left on.
			SoundManager.MuteVoice(true);

			var muffler = new GameObject("Muffler", typeof(VolumeMuffler));
			Assert.All(Sources.Where(s => s.name == "Music"), s => Assert.True(s.mute));
			Assert.True(Source("Voice").mute);
			Assert.False(Source("Sfx").mute);

			// Deactivating the muffler restores music only; voice stays muted because the player
			// muted it.
			muffler.SetActive(false);
			Assert.All(Sources.Where(s => s.name == "Music"), s => Assert.False(s.mute));
			Assert.True(Source("Voice").mute);
			Assert.False(Source("Sfx").mute);
		}

		[Fact]
		public void EachMuteToggleMutesItsChannelAndTheChoiceIsKeptWhenTheAppQuitsWithThePanelOpen()
		{
			ToSettings();
			foreach (var toggle in new[] { "MusicToggle", "SfxToggle", "VoiceToggle" })
			{
				// One click on each toggle mutes all three channels, which covers every source.
				Example.SceneKit.Click(Shown<SlideToggle>(toggle));
			}
			Assert.All(Sources, s => Assert.True(s.mute));

			// Quit with the panel still open.
			NewRun();
			ToStartScreen();
			Assert.All(Sources, s => Assert.True(s.mute));
			Assert.True(SoundManager.IsMusicMuted() && SoundManager.IsSfxMuted() && SoundManager.IsVoiceMuted());
		}

		[Fact]
		public void TheLanguageSwitchesAndBackOnTheSettingsPanelAndTheChoiceIsKept()
		{
			ToSettings();
			try
			{
				Tap("NextLanguage");
				Assert.Equal("es-ES", Localizer.CurrentLanguageId);
				Assert.Equal(("Ajustes", "Música", "Español"), (Text("SettingsTitle"), Text("MusicToggleLabel"), Text("LanguageName")));
				// Left empty in the Spanish file: the English text.
				Assert.Equal("FAQ", Text("FaqLabel"));
				// The Spanish texts switch both titles to the accented font.
				Assert.Equal(("TitleAccented", "TitleAccented"), (Shown<TMP_Text>("SettingsTitle").font.name, Shown<TMP_Text>("VillageName").font.name));
				Assert.Equal("es_Logo", Shown<Image>("Logo").sprite.name);
				Assert.Equal("es", Run.Container.Resolve<ICurrentLanguage>().CurrentLanguageCodeOrEmpty);

				Tap("PreviousLanguage");
				Assert.Equal(("Settings", "Music", "English"), (Text("SettingsTitle"), Text("MusicToggleLabel"), Text("LanguageName")));
				Assert.Equal(("Title", "Title"), (Shown<TMP_Text>("SettingsTitle").font.name, Shown<TMP_Text>("VillageName").font.name));
				Assert.Equal("en_Logo", Shown<Image>("Logo").sprite.name);
				// English gives an empty language code.
				Assert.Equal("", Run.Container.Resolve<ICurrentLanguage>().CurrentLanguageCodeOrEmpty);

				// Round every offered language both ways: each has its own texts, and every text the game shows.
				var keys = Resources.Load<TextAsset>("Languages/en-US").text.Split('\n')
					.Where(l => l.Contains('|') && !l.StartsWith("//")).Select(l => "[" + l.Split('|')[0] + "]");
				var names = new[] { ("Settings", "English"), ("Ajustes", "Español"), ("Impostazioni", "Italiano"), ("Configurações", "Português"), ("Ustawienia", "Polski") };
				for (int i = 1; i <= 10; i++)
				{
					Tap(i <= 5 ? "NextLanguage" : "PreviousLanguage");
					// Taps 1–5 go forward to index i % 5, so tap 5 wraps to English. Taps 6–10 go
					// back to 10 - i, so tap 6 gives Polski (4) and tap 10 gives English (0).
					Assert.Equal(names[i <= 5 ? i % 5 : 10 - i], (Text("SettingsTitle"), Text("LanguageName")));
					Assert.All(keys, key => Assert.NotEqual("", Localizer.Localize(key)));
				}

				Tap("NextLanguage");
				NewRun();
				// One more Next selects Spanish, and the new run starts with it as its default.
				Assert.Equal("es-ES", Localizer.GetDefaultLanguageId());
			}
			finally
			{
				Localizer.SetLanguage(Localizer.ENGLISH);
			}
		}

		[Fact]
		public void TheSettingsPanelOpensTheCountrysFaqInTheBrowserClosesAndLogsOut()
		{
			ToSettings();
			Tap("Faq");
			Assert.True(Host.RunUntil(() => EtceteraAndroid.WebViewOpen));
			// The FAQ address uses the us country path.
			Assert.Equal(Run.Identity.BaseUrl + "legal/us/faq.html", EtceteraAndroid.WebViewUrl);
			Tap("Close");
			Assert.True(Host.RunUntil(() => !SceneManager.GetSceneByName("Browser").isLoaded));

			Tap("Settings");
			Assert.Null(GameObject.Find("SettingsPanel"));
			// The second tap on Settings closes the panel, and panel_close is among the last two
			// one-shots; tapping again reopens it with panel_open.
			Assert.Contains("panel_close", Host.OneShots.TakeLast(2).Select(o => o.Clip.name));
			Tap("Settings");
			Assert.Contains("panel_open", Host.OneShots.TakeLast(2).Select(o => o.Clip.name));
			var loggedOut = 0;
			Run.Container.Resolve<LoggedOutSignal>().Event += () => loggedOut++;
			Tap("SettingsLogout");
			Assert.True(RunUntilScene("Login"));
			// Logout raises the signal once, returns to Login and drops the Melvevia token.
			Assert.Equal(1, loggedOut);
			Assert.False(Run.Container.Resolve<MelveviaService>().HasToken);
		}
	}
}
