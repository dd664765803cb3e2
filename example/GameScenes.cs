/*
 * Builds the scenes after login in code and registers each builder with Host by scene name, along
 * with the trophy controller's prefab; the other groups of scenes register through their own
 * classes. Managers fills one scene with the sound manager, the player's data objects, the map and
 * world loaders, the scene loader with its transition canvas, and a hidden modal window. The start
 * screen wires Main to its canvas and buttons, then lets ServiceScenes add to the same canvas.
 */
using System.Collections.Generic;
using SVGImporter;
using TelmeRix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEventExt;
using static Example.SceneKit;

namespace Example
{
	/// <summary>
	/// The scenes after login: "Managers" (the game's singletons, kept while the game scenes come and go),
	/// "Main" (the start screen), and the scenes Play leads to.
	/// </summary>
	public static class GameScenes
	{
		/// <summary>The scenes whose progress is saved when the player leaves them.</summary>
		public static readonly List<string> SaveAfterScenes = new List<string>
		{
			"HQ", "PlayerMenu", "LootScreen", "Encounter", "Worldmap",
			"Rhyboflaven", "DinosaurKingdom", "Transylbria", "BarrenFaceland", "KeelhaulCove"
		};

		public static void Register()
		{
			Host.RegisterScene("Managers", Managers);
			Host.RegisterScene("Main", StartScreen);
			Host.RegisterPrefab("Prefabs/TrophyController", Trophies);
			// Each group of scenes registers its own names and builders.
			IntroScenes.Register();
			HqScenes.Register();
			ServiceScenes.Register();
			KingdomScenes.Register();
			RewardScenes.Register();
			EpisodeScenes.Register();
			EncounterScenes.Register();
		}

		private static void Managers()
		{
			Context();
			var sound = Add<SoundManager>("SoundManager").Set("_soundSettings", Resources.Load<SoundSettings>("Settings/SoundSettings"));
			// The start screen's music starts with the sound manager: Main loads a frame before this scene.
			SoundLanguageScenes.Music(sound.gameObject, "Theme");
			// Each of these four is a copy of a prefab loaded from Resources; the trophy path is
			// the one that Register gives the Trophies builder.
			UnityEngine.Object.Instantiate(Resources.Load<Player>("Prefabs/Player"));
			UnityEngine.Object.Instantiate(Resources.Load<SwordCollection>("Prefabs/SwordCollection"));
			UnityEngine.Object.Instantiate(Resources.Load<HealthCollection>("Prefabs/HealthCollection"));
			UnityEngine.Object.Instantiate(Resources.Load<TrophyController>("Prefabs/TrophyController"));
			Add<MapDataController>("MapDataController");
			Add<WorldLoader>("WorldLoader");

			// A root canvas; the colour transition image is created as its child before the scene
			// loader is handed both.
			var transition = Object("TransitionCanvas", null, typeof(RectTransform), typeof(Canvas));
			// The "_saveAfterScenes" value is a new list built from SaveAfterScenes, so a change
			// the loader makes to its own list leaves the shared list as it is.
			Add<SceneLoader>("SceneLoader")
				.Set("_transitionCanvas", transition)
				.Set("_colorTransition", Add<Image>("ColorTransition", transition.transform))
				.Set("_transitionVoice", Resources.Load<SoundGroup>("Sounds/Transition"))
				.Set("_saveAfterScenes", new List<string>(SaveAfterScenes))
				.Set("_onLevelLoaded", new StringEvent());

			var modal = Object("ModalWindow", null, typeof(RectTransform), typeof(Canvas));
			var window = Object("Window", modal.transform, typeof(RectTransform));
			// The window starts hidden, and with it the text and both buttons created under it.
			window.SetActive(false);
			modal.AddComponent<ModalWindow>()
				.Set("_window", window)
				.Set("_text", Add<TextMeshProUGUI>("ModalText", window.transform))
				.Set("_okButton", Button("ModalOk", window.transform))
				.Set("_cancelButton", Button("ModalCancel", window.transform));
		}

		/// <summary>The trophy controller's prefab: its data file, and the notice that shows a completed trophy's
		/// title and graphic.</summary>
		private static GameObject Trophies()
		{
			var prefab = Host.CreatePrefab("TrophyController", typeof(TrophyController));
			var notice = Object("TrophyNotification", prefab.transform);
			// The Set calls run first, while the argument is evaluated, so the JSON text is
			// applied last and any field it names overrides what they set.
			JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("Prefabs/TrophyController").text, prefab.GetComponent<TrophyController>()
				.Set("_notification", notice)
				.Set("_notificationTitle", Add<TextMeshProUGUI>("NotificationTitle", notice.transform))
				.Set("_notificationGraphic", Add<SVGImage>("NotificationGraphic", notice.transform)));
			return prefab;
		}

		private static void StartScreen()
		{
			Context();
			// Program polls this CanvasGroup, counting the start screen as ready only once it is
			// interactable.
			var canvas = Object("StartScreen", null, typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup));
			Add<global::Main>("Main", canvas.transform)
				.Set("_canvasGroup", canvas.GetComponent<CanvasGroup>())
				.Set("_logoutButton", Button("Logout", canvas.transform).Clicks("UI_click_backward"))
				.Set("_playGameButton", Button("Play", canvas.transform).Clicks("UI_click_forward"))
				.Set("_spinner", Object("Spinner", canvas.transform));
			// Runs last, on the same canvas transform, after Main and its buttons are in place.
			ServiceScenes.StartScreen(canvas.transform);
		}
	}
}
