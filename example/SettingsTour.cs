using System;
using System.Linq;
using Common.Content;
using Prime31;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Example.PlayerHands;

namespace Example
{
	/// <summary>
	/// In a kingdom, tries the settings panel as a player would and prints what is heard and shown: the music
	/// and the muted channels (as an earlier run left them), each mute switch tapped (kept for the next run),
	/// the language switched to the next and back, the FAQ in the browser, then Log out.
	/// </summary>
	public static class SettingsTour
	{
		private static readonly string[] Labels = { "SettingsTitle", "MusicToggleLabel", "SfxToggleLabel", "VoiceToggleLabel", "LanguageName", "LogoutLabel", "FaqLabel" };

		public static void Run(GameRun run)
		{
			Host.RunFrames(120);
			var sources = UnityEngine.Object.FindObjectOfType<SoundManager>().GetComponentsInChildren<AudioSource>();
			Console.WriteLine("sound: music playing: " + string.Join(", ", sources.Where(s => s.name == "Music" && s.isPlaying && s.volume > 0f).Select(s => s.clip.name))
				+ "; clicks heard: " + string.Join(", ", Host.OneShots.Select(s => s.Clip.name)));
			PrintMuted(sources);

			Console.WriteLine("player: taps Settings, then the music, effects and voice switches");
			Tap("Settings");
			foreach (var toggle in new[] { "MusicToggle", "SfxToggle", "VoiceToggle" }) SceneKit.Click(Shown<SlideToggle>(toggle));
			PrintMuted(sources);
			PrintTexts(run);
			foreach (var button in new[] { "NextLanguage", "PreviousLanguage" })
			{
				Console.WriteLine("player: taps " + button);
				Tap(button);
				PrintTexts(run);
			}

			Console.WriteLine("player: taps FAQ");
			Tap("Faq");
			Host.RunUntil(() => EtceteraAndroid.WebViewOpen, 600);
			Console.WriteLine("browser: " + EtceteraAndroid.WebViewUrl);
			Tap("Close");
			Console.WriteLine("player: taps Log out");
			Tap("SettingsLogout");
			Host.RunUntil(() => SceneManager.GetActiveScene().name == "Login", 600);
		}

		private static void PrintMuted(AudioSource[] sources)
		{
			Console.WriteLine("sound: muted: " + string.Join(", ", sources.Where(s => s.mute).Select(s => s.name).Distinct().DefaultIfEmpty("none")));
		}

		private static void PrintTexts(GameRun run)
		{
			var content = run.Container.Resolve<ICurrentLanguage>().CurrentLanguageCodeOrEmpty;
			Console.WriteLine("language: " + Localizer.CurrentLanguageId + " (content \"" + content + "\"), logo " + Shown<UnityEngine.UI.Image>("Logo").sprite.name
				+ ", title font " + Shown<TMP_Text>("SettingsTitle").font.name + ": " + string.Join(" / ", Labels.Select(l => Shown<TMP_Text>(l).text)));
		}
	}
}
