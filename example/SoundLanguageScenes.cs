using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.SceneKit;

namespace Example
{
	/// <summary>
	/// The sound and language objects of the screens, as the inspector places them: the music a screen starts,
	/// click sounds on buttons, the title font that the language may swap, and the kingdom's settings panel (the
	/// mute toggles, the language buttons, logout and FAQ, with localized labels and the localized logo).
	/// </summary>
	public static class SoundLanguageScenes
	{
		/// <summary>Music that the screen starts, cross-fading from what played before.</summary>
		public static void Music(GameObject screen, string clip)
		{
			screen.AddComponent<MusicOnStart>().Set("_musicClip", Resources.Load<AudioClip>("Sounds/Music/" + clip));
		}

		/// <summary>A click sound, one of SoundSettings' effects by name, on a button.</summary>
		public static Button Clicks(this Button button, string sfxName)
		{
			button.gameObject.AddComponent<SfxClickSound>().Set("_sfxName", sfxName);
			return button;
		}

		/// <summary>A text in the title font, set by code, whose font follows the language.</summary>
		public static T TitleFont<T>(this T text) where T : TMP_Text
		{
			SetTitleFont(text);
			text.gameObject.AddComponent<FontLocalizer>();
			return text;
		}

		/// <summary>The settings panel, hidden until the settings button opens it.</summary>
		public static GameObject SettingsPanel(Transform canvas)
		{
			var panel = Object("SettingsPanel", canvas, typeof(RectTransform));
			panel.SetActive(false);
			panel.AddComponent<SoundAction>().Set("_enableClip", Resources.Load<AudioClip>("Sounds/Sfx/panel_open"))
				.Set("_disableClip", Resources.Load<AudioClip>("Sounds/Sfx/panel_close"));
			JsonUtility.FromJsonOverwrite("{\"_enableType\":\"Sfx\",\"_disableType\":\"Sfx\"}", panel.GetComponent<SoundAction>());
			var t = panel.transform;
			SetTitleFont(Label("SettingsTitle", t, "[label_settings]").GetComponent<TMP_Text>());
			MuteToggle("MusicToggle", t, "Music", "[label_music]");
			MuteToggle("SfxToggle", t, "Sfx", "[label_sfx]");
			MuteToggle("VoiceToggle", t, "Voice", "[label_voice]");

			var language = Object("Language", t, typeof(RectTransform)).transform;
			language.gameObject.AddComponent<LanguageButton>()
				.Set("_text", Label("LanguageName", language, "[label_language_name]").GetComponent<TMP_Text>())
				.Set("_nextButton", Button("NextLanguage", language).Clicks("UI_click_forward"))
				.Set("_prevButton", Button("PreviousLanguage", language).Clicks("UI_click_backward"));

			var logout = Button("SettingsLogout", t).Clicks("UI_click_backward");
			Label("LogoutLabel", logout.transform, "[label_logout]");
			var faq = Button("Faq", t).Clicks("UI_click_forward");
			Label("FaqLabel", faq.transform, "[label_faq]");
			panel.AddComponent<global::SettingsPanel>().Set("_logoutButton", logout).Set("_faqButton", faq);
			Add<Image>("Logo", t).gameObject.AddComponent<ImageLocalizer>();
			return panel;
		}

		/// <summary>A switch that mutes one of the sound manager's channels (Music, Sfx or Voice).</summary>
		private static void MuteToggle(string name, Transform panel, string channel, string tag)
		{
			var toggle = Object(name, panel, typeof(RectTransform));
			Label(name + "Label", toggle.transform, tag);
			toggle.AddComponent<SlideToggle>()
				.Set("_handle", Object("Handle", toggle.transform, typeof(RectTransform)).GetComponent<RectTransform>())
				.Set("_offPosition", new Vector2(-20f, 0f)).Set("_onPosition", new Vector2(20f, 0f));
			JsonUtility.FromJsonOverwrite("{\"_audio\":\"" + channel + "\"}", toggle.AddComponent<SoundToggle>());
		}

		/// <summary>The title font, which CustomLanguageFont swaps for a language that needs other glyphs.</summary>
		private static void SetTitleFont(TMP_Text text)
		{
			text.font = Resources.Load<TMP_FontAsset>("Fonts/Title");
			text.fontSharedMaterial = Resources.Load<Material>("Fonts/Title Outline");
		}

		private static TextLocalizer Label(string name, Transform parent, string tag)
		{
			return Localized(name, parent).Set("_tag", tag);
		}
	}
}
