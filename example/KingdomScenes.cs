using System;
using System.Reflection;
using SVGImporter;
using TelmeRix;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.SceneKit;
using Object = UnityEngine.Object;

namespace Example
{
	/// <summary>
	/// The kingdom scenes and the world map. Each kingdom's scene is named after its Kingdom value;
	/// "KingdomTutorial", where HQ's door, the first loot screen and the player menu lead before tutorial
	/// step 3, is Rhyboflaven's map with the tutorial overlay that the first town reached advances. Every
	/// kingdom has the same small map, a rectangle of hex tiles that Grid generates, given the tile data
	/// below; a kingdom differs in its place on the world map, its story quest's index and where its warp
	/// leads.
	/// </summary>
	public static class KingdomScenes
	{
		public const int Columns = 8, Rows = 6;

		/// <summary>A kingdom's map is this many times larger than its place on the world map.</summary>
		public const float WorldScale = 4f;

		/// <summary>The scene the kingdom screen's Collect button opens.</summary>
		public const string CollectScene = "EpisodeListener";

		/// <summary>Where a player with no saved position stands: beside the first town.</summary>
		public static readonly (int Column, int Row) StartTile = (1, 2);

		/// <summary>The towns; the last is walled off by the tiles around it.</summary>
		public static readonly (int Id, int Column, int Row, string Name)[] Towns =
		{
			(0, 2, 2, "Brookside"), (1, 5, 2, "Millhaven"), (2, 7, 5, "Lonely Isle")
		};

		/// <summary>Not walkable: the corner tile (a saved position at index 0,0,0 means none) and a mountain
		/// between the first two towns.</summary>
		public static readonly (int Column, int Row)[] Mountains = { (0, 0), (3, 2) };

		/// <summary>The warp, beside the second town, to town 0 of the next kingdom (the last kingdom's warp
		/// leads to the world map).</summary>
		public static readonly (int Column, int Row) WarpTile = (6, 2);

		/// <summary>The story quest, at the first story index of its kingdom.</summary>
		public static readonly (int Column, int Row) StoryQuestTile = (3, 4);

		private static readonly int[] FirstStoryIndex = { 0, 5, 11, 16, 20 };

		public static void Register()
		{
			Host.RegisterScene("KingdomTutorial", () => BuildKingdom(Kingdom.Rhyboflaven, true));
			for (var kingdom = Kingdom.Rhyboflaven; kingdom < Kingdom.None; kingdom++)
			{
				var k = kingdom;
				Host.RegisterScene(k.ToString(), () => BuildKingdom(k, false));
			}
			Host.RegisterScene("Worldmap", Worldmap);
		}

		/// <summary>The tile of a column and row of the map.</summary>
		public static MapTile Tile(Grid grid, int column, int row)
		{
			int y = row - (column >> 1);
			return grid.TileAt(column, y, -column - y);
		}

		/// <summary>Taps an object on the map (an InteractiveMapElement) as a player would: down, then up.</summary>
		public static void TapOnMap(Component target)
		{
			var data = new PointerEventData(EventSystem.current) { position = new Vector2(100, 100) };
			ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerDownHandler);
			Host.RunFrame();
			ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerUpHandler);
		}

		/// <summary>Where the kingdom's map lies on the world map.</summary>
		private static Vector3 WorldmapOrigin(Kingdom kingdom)
		{
			return new Vector3(4f + 4f * (int)kingdom, 0f, 4f);
		}

		private static void BuildKingdom(Kingdom kingdom, bool tutorial)
		{
			Context();
			Add<EventSystem>("EventSystem");
			var grid = Map(kingdom);
			var transition = Object("Transition", null, typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup)).GetComponent<CanvasGroup>();

			var camera = Object("KingdomCamera", null, typeof(CameraBounds), typeof(CameraPanning), typeof(CameraZoom), typeof(KingdomCamera), typeof(CameraZoomController));
			camera.transform.position = new Vector3(0f, 10f, 0f);
			camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			var centre = (Tile(grid, 0, 0).transform.position + Tile(grid, Columns - 1, Rows - 1).transform.position) / 2f;
			camera.GetComponent<CameraBounds>().Set("_cameraBounds", new Vector3(Columns * 1.5f + 2f, 0f, Rows * 1.8f + 2f)).Set("_offset", centre);
			camera.GetComponent<CameraPanning>().Set("_bounds", camera.GetComponent<CameraBounds>());
			camera.GetComponent<CameraZoom>().Set("_minZoom", 1.5f).Set("_maxZoom", 6f);
			var kingdomCamera = camera.GetComponent<KingdomCamera>()
				.Set("_zoomCurve", AnimationCurve.Linear(0, 0, 1, 1)).Set("_autoMoveCurve", AnimationCurve.Linear(0, 0, 1, 1))
				.Set("_transitionCanvas", transition).Set("_minZoom", 2f).Set("_fromZoom", 6f);

			var canvas = Object("KingdomCanvas", null, typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup));
			var worldmap = Object("WorldmapPlacement").transform;
			worldmap.position = -WorldmapOrigin(kingdom) * WorldScale;
			worldmap.localScale = new Vector3(WorldScale, 1f, WorldScale);
			var player = Add<MapPlayer>("MapPlayer");
			var hero = Add<Animator>("Hero", player.transform);
			player.Set("_worldmap", worldmap).Set("_kingdomCanvas", canvas.GetComponent<CanvasGroup>())
				.Set("_playerAnimators", new[] { hero }).Set("_graphicHolders", new[] { hero.gameObject });
			if (tutorial) player.Set("_tutorialScript", TutorialOverlay());

			var zoomToggle = Button("ZoomToggle", canvas.transform);
			var zoomController = camera.GetComponent<CameraZoomController>()
				.Set("_minZoom", 2f).Set("_maxZoom", 6f).Set("_transitionDuration", 1f).Set("_player", player).Set("_zoomOutButton", zoomToggle.gameObject)
				.Set("_zoomCurve", AnimationCurve.Linear(0, 0, 1, 1)).Set("_moveCurve", AnimationCurve.Linear(0, 0, 1, 1));
			// The inspector's call on the toggle runs before the controller's own listener: the first tap
			// reads the saved zoom.
			zoomToggle.onClick.AddListener(zoomController.Initialize);

			var controller = Add<KingdomController>("KingdomController");
			var playerIndicator = Indicator("PlayerIndicator", canvas.transform, camera, controller.FocusOnPlayer).Set("_trackingItem", player.transform);
			var storyIndicator = Indicator("StoryQuestIndicator", canvas.transform, camera, controller.FocusOnStoryQuest);
			var route = Add<LineRenderer>("Route");
			route.gameObject.AddComponent<TreasureLine>().Set("_lineRenderer", route).Set("_segmentLength", 0.5f).Set("_percentageGap", 20f);
			var quests = Add<QuestController>("Quests")
				.Set("_kingdomGrid", grid).Set("_player", player).Set("_worldmap", worldmap).Set("_storyQuestIndicator", storyIndicator)
				.Set("_route", route.GetComponent<TreasureLine>()).Set("_questAmount", 3).Set("_encounterScene", "Encounter")
				.Set("_questPrefab", Host.CreatePrefab("Quest")).Set("_storyQuestPrefab", Host.CreatePrefab("StoryQuest"));
			var clouds = Add<CloudController>("Clouds")
				.Set("_grid", grid).Set("_camera", camera.transform).Set("_cloudPrefabs", new[] { Host.CreatePrefab("Cloud") });
			var health = Add<MapHealth>("MapHealth", canvas.transform)
				.Set("_healthbarProhyas", HealthBar("ProhyasHealth", canvas.transform)).Set("_healthbarVambre", HealthBar("VambreHealth", canvas.transform));
			KingdomButtons(canvas, camera, kingdomCamera);
			StoryDialogue(quests, canvas, tutorial);

			var town = Host.CreatePrefab("Town", typeof(MapTown));
			var townCanvas = Object("TownCanvas", town.transform, typeof(RectTransform), typeof(Canvas));
			town.GetComponent<MapTown>().Set("_townCanvas", townCanvas.GetComponent<Canvas>())
				.Set("_villageNameText", Add<TextMeshProUGUI>("VillageName", townCanvas.transform).TitleFont());
			var warp = Host.CreatePrefab("Warp", typeof(WarpTile));
			warp.GetComponent<WarpTile>().Set("_warpCanvas", WarpCanvas());

			controller.Set("_kingdom", kingdom).Set("_kingdomGrid", grid).Set("_player", player).Set("_camera", kingdomCamera)
				.Set("_questController", quests).Set("_cloudController", clouds).Set("_mapHealth", health).Set("_playerIndicator", playerIndicator)
				.Set("_fastTravelSFX", Resources.Load<AudioClip>("Sounds/FastTravel")).Set("_healSFX", Resources.Load<AudioClip>("Sounds/Heal"))
				.Set("_fallbackTile", Tile(grid, StartTile.Column, StartTile.Row))
				.Set("_townPrefab", town).Set("_warpPrefab", warp).Set("_healParticle", Host.CreatePrefab("HealParticle", typeof(ParticleSystem)));
		}

		/// <summary>The grid, generated by its own code, and the tiles given their inspector data.</summary>
		private static Grid Map(Kingdom kingdom)
		{
			var grid = Add<Grid>("Grid");
			grid.mapShape = MapShape.Rectangle;
			grid.mapWidth = Columns;
			grid.mapHeight = Rows;
			grid.GenerateGrid();

			foreach (var town in Towns)
			{
				Tile(grid, town.Column, town.Row).Set("_state", TileState.Town).Set("_townId", town.Id).Set("_villageName", town.Name);
			}
			var isle = Towns[Towns.Length - 1];
			foreach (var wall in grid.Neighbours(Tile(grid, isle.Column, isle.Row))) wall.Set("_state", TileState.NotWalkable);
			foreach (var mountain in Mountains) Tile(grid, mountain.Column, mountain.Row).Set("_state", TileState.NotWalkable);
			Tile(grid, WarpTile.Column, WarpTile.Row).Set("_state", TileState.WarpTile).Set("_warpKingdom", kingdom + 1).Set("_townId", 0);
			Tile(grid, StoryQuestTile.Column, StoryQuestTile.Row).Set("_state", TileState.StoryQuest).Set("_storyIndex", FirstStoryIndex[(int)kingdom]);
			return grid;
		}

		/// <summary>Equip (the player menu), Collect, the settings toggle and the zoom out to the world map.</summary>
		private static void KingdomButtons(GameObject canvas, GameObject camera, KingdomCamera kingdomCamera)
		{
			var menuTransition = Object("MenuTransition", canvas.transform, typeof(RectTransform), typeof(CanvasGroup)).GetComponent<CanvasGroup>();
			menuTransition.alpha = 0f;
			var equip = Button("Equip", canvas.transform).gameObject.AddComponent<ToPlayerMenuButton>()
				.Set("_camera", camera.GetComponent<Camera>()).Set("_TransitionCanvas", menuTransition).Set("_scene", "PlayerMenu")
				.Set("_newNotification", Object("NewSword", canvas.transform));
			var collect = Button("Collect", canvas.transform).gameObject.AddComponent<SceneSelect>().Set("_scene", CollectScene);
			var settingsPanel = SoundLanguageScenes.SettingsPanel(canvas.transform);
			SoundLanguageScenes.Music(canvas, "Kingdom");
			var settings = Button("Settings", canvas.transform).Clicks("UI_click_forward").gameObject.AddComponent<SettingPanelToggle>().Set("_settingsPanel", settingsPanel);
			var onZoomOut = new UnityEvent();
			onZoomOut.AddListener(kingdomCamera.ZoomtoWorld);
			canvas.AddComponent<KingdomCanvas>()
				.Set("_equipButton", equip).Set("_collectButton", collect).Set("_settingsButton", settings)
				.Set("_zoomButton", Object("Zoom", canvas.transform, typeof(RectTransform)).AddComponent<TextButton>()).Set("_onZoomOut", onZoomOut);
		}

		/// <summary>The story quest's dialogue: the balloon between the speakers' portraits, a tap anywhere moves
		/// it on. On the tutorial map the menu button shows from the first sword on, and the ways off the map
		/// open when the tutorial is over.</summary>
		private static void StoryDialogue(QuestController quests, GameObject kingdomCanvas, bool tutorial)
		{
			var canvas = Object("DialogueCanvas", null, typeof(RectTransform), typeof(Canvas)).transform;
			var balloon = Object("Balloon", canvas, typeof(RectTransform), typeof(Animator), typeof(BalloonClips)).transform;
			var dialogue = Add<DialogueController>("DialogueController", canvas)
				.Set("_canvas", canvas.GetComponent<Canvas>()).Set("_questController", quests)
				.Set("_leftCharacter", Speaker("LeftCharacter", canvas)).Set("_rightCharacter", Speaker("RightCharacter", canvas))
				.Set("_balloon", balloon.gameObject.AddComponent<DialogueBalloon>().Set("_animator", balloon.GetComponent<Animator>())
					.Set("_text", Add<TextMeshProUGUI>("BalloonText", balloon)).Set("_leftName", Add<TextMeshProUGUI>("LeftName", balloon))
					.Set("_rightName", Add<TextMeshProUGUI>("RightName", balloon))
					.Set("_leftPointer", Object("LeftPointer", balloon)).Set("_rightPointer", Object("RightPointer", balloon)))
				.Set("_disableCanvas", kingdomCanvas.GetComponent<CanvasGroup>()).Set("_tapSfx", Resources.Load<AudioClip>("Sounds/Click"));
			Button("DialogueContinue", canvas).onClick.AddListener(dialogue.Continue);
			quests.Set("_storyDialogue", Add<DialogueQuestController>("StoryDialogue", canvas)
				.Set("_dialogueController", dialogue).Set("_storyQuests", Resources.Load<StoryQuests>("Dialogues/StoryQuests")));

			if (!tutorial) return;
			kingdomCanvas.transform.Find("Equip").gameObject.AddComponent<HideDuringTutorial>().Set("tutorialIndex", 1);
			kingdomCanvas.transform.Find("Zoom").gameObject.AddComponent<DisableButtonDuringTutorial>();
			kingdomCanvas.transform.Find("Collect").gameObject.AddComponent<DisableButtonDuringTutorial>();
		}

		/// <summary>The balloon's animator controller, as the engine plays it: the Wobble clip's event puts in the
		/// new speaker's name and line.</summary>
		private sealed class BalloonClips : MonoBehaviour
		{
			private void Update()
			{
				if (Played(GetComponent<Animator>(), "Wobble")) Host.AnimationEvent(GetComponent<Animator>(), "UpdateBalloon");
			}
		}

		/// <summary>A side of the dialogue: the speaker's portrait in front of the background.</summary>
		private static DialogueCharacterController Speaker(string name, Transform canvas)
		{
			var holder = Object(name, canvas, typeof(RectTransform), typeof(Animator));
			var speaker = Object("Speaker", holder.transform, typeof(RectTransform), typeof(Animator));
			return holder.AddComponent<DialogueCharacterController>()
				.Set("_animator", speaker.GetComponent<Animator>()).Set("_holderAnimator", holder.GetComponent<Animator>())
				.Set("_container", speaker.GetComponent<RectTransform>()).Set("_background", Add<Image>("Background", speaker.transform));
		}

		/// <summary>A screen-edge arrow; tapping it moves the camera to what it tracks.</summary>
		private static ItemIndicator Indicator(string name, Transform canvas, GameObject camera, UnityAction onTap)
		{
			var button = Object(name, canvas, typeof(RectTransform), typeof(CanvasGroup)).AddComponent<Button>();
			button.onClick.AddListener(onTap);
			return button.gameObject.AddComponent<ItemIndicator>()
				.Set("_camera", camera.GetComponent<Camera>()).Set("_arrow", Object("Arrow", button.transform, typeof(RectTransform)).GetComponent<RectTransform>());
		}

		private static PlayerMenuHealthBar HealthBar(string name, Transform canvas)
		{
			var bar = Add<PlayerMenuHealthBar>(name, canvas);
			return bar.Set("_bar", Object("Bar", bar.transform, typeof(RectTransform)).GetComponent<RectTransform>()).Set("_text", Add<Text>("Text", bar.transform));
		}

		/// <summary>The warp's prompt: the character asks, Yes warps, No closes.</summary>
		private static WarpCanvas WarpCanvas()
		{
			var warpCanvas = Object("WarpCanvas", null, typeof(RectTransform), typeof(Canvas)).AddComponent<WarpCanvas>();
			var character = Object("WarpCharacter", warpCanvas.transform, typeof(RectTransform), typeof(Animator));
			var buttons = Object("Buttons", character.transform, typeof(RectTransform));
			character.AddComponent<DialogueCharacter>().Set("_description", Add<Text>("Text", character.transform)).Set("_buttons", buttons);
			Button("WarpYes", buttons.transform).onClick.AddListener(warpCanvas.AcceptWarp);
			Button("WarpNo", buttons.transform).onClick.AddListener(warpCanvas.DeclineWarp);
			warpCanvas.Set("_character", character.GetComponent<DialogueCharacter>()).gameObject.SetActive(false);
			return warpCanvas;
		}

		/// <summary>The tutorial's steps on the map: the first town reached, then the next tap.</summary>
		private static TutorialUIOverlay TutorialOverlay()
		{
			var canvas = Object("TutorialOverlay", null, typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup));
			var stateType = typeof(TutorialUIOverlay).GetNestedType("OverlayState", BindingFlags.NonPublic);
			var states = Array.CreateInstance(stateType, 2);
			for (int i = 0; i < states.Length; i++)
			{
				states.SetValue(Activator.CreateInstance(stateType).Set("Content", Object("Step" + i, canvas.transform, typeof(RectTransform)))
					.Set("Shape", TutorialOverlayShape.CIRCLE), i);
			}
			return canvas.AddComponent<TutorialUIOverlay>().Set("_canvasGroup", canvas.GetComponent<CanvasGroup>())
				.Set("_circleHole", Hole("CircleHole", canvas.transform)).Set("_squareHole", Hole("SquareHole", canvas.transform)).Set("_states", states);
		}

		private static RectTransform Hole(string name, Transform parent)
		{
			return Object(name, parent, typeof(RectTransform)).GetComponent<RectTransform>();
		}

		/// <summary>The world map: every kingdom's towns where its map lies, the player, the story quest, the way
		/// back to the last kingdom and to HQ.</summary>
		private static void Worldmap()
		{
			Context();
			Add<EventSystem>("EventSystem");
			var camera = Object("WorldmapCamera", null, typeof(CameraBounds));
			camera.transform.position = new Vector3(0f, 10f, 0f);
			camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			camera.GetComponent<CameraBounds>().Set("_cameraBounds", new Vector3(26f, 0f, 10f)).Set("_offset", new Vector3(13.5f, 0f, 5.5f));

			Transform fallbackTown = null;
			for (var kingdom = Kingdom.Rhyboflaven; kingdom < Kingdom.None; kingdom++)
			{
				foreach (var town in Towns)
				{
					var renderer = Add<SVGRenderer>(kingdom + " " + town.Name);
					renderer.vectorGraphics = Resources.Load<SVGAsset>("Worldmap/Town");
					int y = town.Row - (town.Column >> 1);
					renderer.transform.position = WorldmapOrigin(kingdom) + new Vector3(1.5f * town.Column, 0f, Mathf.Sqrt(3) * (y + town.Column / 2f)) / WorldScale;
					renderer.gameObject.AddComponent<WorldmapTown>().Set("_kingdom", kingdom).Set("_townId", town.Id)
						.Set("_greyedVersion", Resources.Load<SVGAsset>("Worldmap/TownGreyed")).Set("_clickSfx", Resources.Load<AudioClip>("Sounds/Click"));
					fallbackTown = fallbackTown ?? renderer.transform;
				}
			}
			var player = Add<WorldmapPlayer>("WorldmapPlayer").Set("_fallbackTown", fallbackTown);
			var storyQuest = Add<WorldmapStoryQuest>("WorldmapStoryQuest");
			storyQuest.Set("_portal", Object("Portal", storyQuest.transform)).Set("_canvas", Object("StoryQuestCanvas", storyQuest.transform));
			Add<WorldmapController>("WorldmapController").Set("_camera", camera.GetComponent<Camera>()).Set("_player", player.transform)
				.Set("_minZoom", 1f).Set("_maxZoom", 4f).Set("_transitionDuration", 1f)
				.Set("_zoomInCurve", AnimationCurve.Linear(0, 0, 1, 1)).Set("_moveCurve", AnimationCurve.Linear(0, 0, 1, 1));

			var canvas = Object("WorldmapCanvas", null, typeof(RectTransform), typeof(Canvas)).transform;
			Button("BackToKingdom", canvas).gameObject.AddComponent<LoadLastKingdom>();
			var hq = Button("Hq", canvas);
			hq.onClick.AddListener(hq.gameObject.AddComponent<LoadHq>().Set("_clickSfx", Resources.Load<AudioClip>("Sounds/Click")).Load);
		}
	}
}
