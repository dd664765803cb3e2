/*
 * Plays into HQ, leaves for a kingdom scene and checks the kingdom map against the layout in
 * KingdomScenes. It covers the player's tile, fog, quests, A* routes and walking them, the kingdom
 * camera's touch control and bounds, the world map and warps, button locking, saved map progress
 * and the health bars. Most checks wait with Host.RunUntil or a fixed number of frames, so that
 * movement, camera animation and scene loads finish first.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using TelmeRix;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Example.PlayerHands;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>The kingdoms and the world map, entered from HQ as the game's own callers enter them.</summary>
	public class MapTests : GameTest
	{
		/// <summary>
		/// These are looked up again on every access instead of being cached, because scenes load
		/// and unload during a test.
		/// </summary>
		private static Grid Grid => Object.FindObjectOfType<Grid>();
		private static MapPlayer MapPlayer => Object.FindObjectOfType<MapPlayer>();
		private static KingdomController Controller => Object.FindObjectOfType<KingdomController>();
		private static MapDataController MapData => MapDataController.Instance;
		/// <summary>
		/// Camera is the kingdom camera's Transform and hides UnityEngine.Camera, which is why the
		/// component type is written in full wherever it is used.
		/// </summary>
		private static Transform Camera => Controller.KingdomCamera.transform;

		/// <summary>
		/// Tile takes a (Column, Row) pair from the KingdomScenes constants; Town looks up entry id
		/// of KingdomScenes.Towns the same way.
		/// </summary>
		private static MapTile Tile((int Column, int Row) at) => KingdomScenes.Tile(Grid, at.Column, at.Row);

		private static MapTile Town(int id) => Tile((KingdomScenes.Towns[id].Column, KingdomScenes.Towns[id].Row));

		/// <summary>A returning player plays into HQ and leaves it as HQ's door does before tutorial step 3
		/// (for the tutorial kingdom), or for the last kingdom as the loot screen and game over do.</summary>
		private void ToKingdom(bool tutorial = false)
		{
			Player.Instance.TutorialIndex = 1;
			Tap("Play");
			Assert.True(RunUntilScene("HQ"));
			Host.RunFrames(30);
			if (tutorial) SceneLoader.Instance.LoadScene("KingdomTutorial", true, true);
			else WorldLoader.Instance.LoadLastKingdom();
			// The expected scene follows the branch: KingdomTutorial, or else Rhyboflaven as the
			// last kingdom.
			InKingdom(tutorial ? "KingdomTutorial" : "Rhyboflaven");
		}

		private static void InKingdom(string scene)
		{
			// Waits for both the active scene's name and a MapPlayer, then runs 60 more frames
			// before a test reads the map.
			Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == scene && MapPlayer != null));
			Host.RunFrames(60);
		}

		private static void TapTown(int id)
		{
			// Taps the town tile's MapTown child. A town still under clouds has no such child (see
			// Town(1) in the first test), so its clouds must be cleared first.
			KingdomScenes.TapOnMap(Town(id).GetComponentInChildren<MapTown>());
		}

		private static bool Arrived(MapTile tile)
		{
			return Host.RunUntil(() => MapData.PlayerCubePosition.Equals(tile.index) && !MapPlayer.IsMoving);
		}

		private static List<Vector3> Sorted(IEnumerable<Vector3> positions)
		{
			// Orders by x and then by z, so two lists of the same positions compare equal whatever
			// order they were gathered in.
			return positions.OrderBy(p => p.x).ThenBy(p => p.z).ToList();
		}

		[Fact]
		public void AKingdomStartsWithThePlayerOnItsSavedTileTheFogClearedAroundItQuestsAndTheStoryRoute()
		{
			ToKingdom(tutorial: true);

			var start = Tile(KingdomScenes.StartTile);
			// The grid holds all Columns times Rows tiles. Only the start tile and its neighbours
			// are revealed; both sides are ordered by name so the order does not matter. The
			// camera starts at orthographic size 2.
			Assert.Equal(KingdomScenes.Columns * KingdomScenes.Rows, Grid.Tiles.Count);
			Assert.Equal(start.index, MapData.PlayerCubePosition);
			Assert.Equal(start.transform.position, MapPlayer.transform.position);
			Assert.True(Controller.KingdomCamera.IsInsideView(start.transform.position));
			Assert.Equal(2f, Camera.GetComponent<UnityEngine.Camera>().orthographicSize);
			Assert.Equal(Grid.Neighbours(start).Append(start).OrderBy(t => t.name), Grid.Tiles.Values.Where(t => t.IsRevealed()).OrderBy(t => t.name));
			// The first town is beside the start, so it is revealed and stands on its tile; the next is under clouds.
			Assert.NotNull(Town(0).GetComponentInChildren<MapTown>());
			Assert.Null(Town(1).GetComponentInChildren<MapTown>());
			// Each of the three quest tiles carries a Quest clone, the story tile carries a
			// StoryQuest clone, and the LineRenderer draws a route with at least one point.
			Assert.Equal(3, MapDataController.ActiveQuestTiles.Count);
			Assert.All(MapDataController.ActiveQuestTiles, q => Assert.NotNull(Grid.TileAt(q).transform.Find("Quest(Clone)")));
			Assert.NotNull(Tile(KingdomScenes.StoryQuestTile).transform.Find("StoryQuest(Clone)"));
			Assert.True(Object.FindObjectOfType<LineRenderer>().positionCount > 0);
		}

		[Fact]
		public void TappingATownWalksTheRouteThereSavesThePositionHealsThePartyClearsTheFogAndRegeneratesQuests()
		{
			ToKingdom(tutorial: true);
			// The second hero is set to 1 HP, so arriving at a town can be seen to heal it to
			// Maximum.
			var hero = Player.Instance.Party.Heroes[1].HitPoints;
			hero.Current = 1;

			TapTown(0);
			Assert.True(Arrived(Town(0)));
			Assert.Equal(hero.Maximum, hero.Current);
			// The first town ever: the tutorial shows its first step, and the next tap its second.
			Assert.True(Player.Instance.VisitedFirstTown);
			Assert.True(Host.RunUntil(() => GameObject.Find("Step0") != null));
			// Holding mouse button 0 moves the tutorial from Step0 to Step1. The buttons are
			// cleared afterwards so that the press does not carry into later frames.
			Host.Input.MouseButtons.Add(0);
			Assert.True(Host.RunUntil(() => GameObject.Find("Step1") != null));
			Host.Input.MouseButtons.Clear();

			// The next town is found (as quests around it would find it); the walk there follows A*'s route.
			Controller.ClearCloudsAt(Town(1));
			// CalculateRoute returns the destination first and the start last (see the A* test),
			// so it is reversed into walking order.
			var route = AStar.CalculateRoute(Town(0), Town(1), Grid);
			route.Reverse();
			var walked = new List<MapTile>();
			hero.Current = 1;
			TapTown(1);
			// Each frame, the tile the moving player stands exactly on is recorded once. The match
			// must be exact, so walked can hold fewer tiles than the route.
			Assert.True(Host.RunUntil(() =>
			{
				var on = Grid.Tiles.Values.FirstOrDefault(t => t.transform.position == MapPlayer.transform.position);
				if (MapPlayer.IsMoving && on != null && !walked.Contains(on)) walked.Add(on);
				return MapData.PlayerCubePosition.Equals(Town(1).index) && !MapPlayer.IsMoving;
			}));
			Assert.True(walked.Count >= 2);
			// The walk is compared with the route's tail: for a route of 5 tiles and 3 walked,
			// Skip(2) leaves the last 3.
			Assert.Equal(route.Skip(route.Count - walked.Count), walked);

			Assert.Equal(Town(1).index, MapData.LastVisitedTown);
			var worldmap = GameObject.Find("WorldmapPlacement").transform;
			// The world-map position is the town's offset from WorldmapPlacement divided by
			// KingdomScenes.WorldScale.
			Assert.Equal((Town(1).transform.position - worldmap.position) / KingdomScenes.WorldScale, MapData.PlayerWorldPosition);
			Assert.Equal(hero.Maximum, hero.Current);
			Assert.All(Grid.Neighbours(Town(1)), t => Assert.True(t.IsRevealed()));
			Assert.NotEmpty(MapDataController.ActiveQuestTiles);
			// The regenerated quests lie 1 to 4 tiles from the town just reached.
			Assert.All(MapDataController.ActiveQuestTiles, q => Assert.InRange(Grid.Distance(q, Town(1).index), 1, 4));
		}

		[Fact]
		public void ATownWithNoRouteLeavesThePlayerWhereHeIsAndTheMapUsable()
		{
			// On a screen that reports no dpi as well.
			Screen.dpi = 0f;
			// The finally block puts dpi back to 320, so a failing assertion does not leave a dpi
			// of 0 for later tests.
			try
			{
				ToKingdom();
				// Town(2) has no route (A* returns null for it in the last test). After 300 frames
				// the player has not moved, the canvas still takes input, and a reachable town is
				// still travelled to.
				Controller.ClearCloudsAt(Town(2));
				var start = MapData.PlayerCubePosition;

				TapTown(2);
				Host.RunFrames(300);
				Assert.Equal(start, MapData.PlayerCubePosition);
				Assert.True(Object.FindObjectOfType<KingdomCanvas>().GetComponent<CanvasGroup>().interactable);
				Assert.True(Tap("Settings"));
				TapTown(0);
				Assert.True(Arrived(Town(0)));
			}
			finally
			{
				Screen.dpi = 320f;
			}
		}

		[Fact]
		public void TheRoutePreviewLeadsToTheStoryQuestAndCloudsCoverTheUnrevealedTilesNearTheCamera()
		{
			ToKingdom();
			var story = Tile(KingdomScenes.StoryQuestTile);
			// The preview runs from the player to the story tile. Zip pairs each point with the
			// one before it, and every step must be √3 long to 3 decimals. An unreachable town
			// gives an empty path.
			var path = MapPlayer.VisualizePath(story);
			Assert.Equal(MapPlayer.transform.position, path[0]);
			Assert.Equal(story.transform.position, path.Last());
			Assert.All(path.Skip(1).Zip(path, Vector3.Distance), step => Assert.Equal(Mathf.Sqrt(3), step, 3));
			Assert.Empty(MapPlayer.VisualizePath(Town(2)));

			// The active clouds must sit exactly on the unrevealed tiles within 3 of the tile
			// nearest the camera, no more and no fewer. This is checked at the start, after the
			// camera moves to the story quest, and after the story tile's clouds are cleared and
			// two frames have run.
			void CloudsOverUnrevealedTilesInRange()
			{
				var centre = Grid.NearestTileAt(Camera.position);
				var clouds = Object.FindObjectOfType<CloudController>().transform.Cast<Transform>().Where(c => c.gameObject.activeSelf);
				Assert.Equal(Sorted(Grid.TilesInRange(centre, 3).Where(t => !t.IsRevealed()).Select(t => t.transform.position)), Sorted(clouds.Select(c => c.position)));
			}
			CloudsOverUnrevealedTilesInRange();
			Assert.True(Tap("StoryQuestIndicator"));
			Host.RunFrames(120);
			Assert.Equal(story, Grid.NearestTileAt(Camera.position));
			CloudsOverUnrevealedTilesInRange();
			Controller.ClearCloudsAt(story);
			Host.RunFrames(2);
			CloudsOverUnrevealedTilesInRange();
		}

		[Fact]
		public void FromAfarThePlayersArrowPointsAtHimAndATapBringsTheCameraBack()
		{
			ToKingdom();
			Assert.True(Tap("StoryQuestIndicator"));
			Host.RunFrames(120);
			// After the camera moves to the story quest, the player is out of view. The arrow's
			// direction from the camera in the x-z plane must match the player's: the dot product
			// of the unit vectors must be within 0.001 of 1.
			Assert.False(Controller.KingdomCamera.IsInsideView(MapPlayer.transform.position));
			var arrow = GameObject.Find("PlayerIndicator").transform.position - Camera.position;
			var player = MapPlayer.transform.position - Camera.position;
			Assert.InRange(Vector2.Dot(new Vector2(arrow.x, arrow.z).normalized, new Vector2(player.x, player.z).normalized), 0.999f, 1.001f);
			Assert.True(Tap("PlayerIndicator"));
			Host.RunFrames(120);
			Assert.True(Controller.KingdomCamera.IsInsideView(MapPlayer.transform.position));
		}

		[Fact]
		public void TheKingdomCameraPansInsideItsBoundsPinchesOnTheMapPlaneAndMovesToTheLatestRequest()
		{
			ToKingdom();
			var before = Camera.position;
			// Replaces all touches with the given points, numbers the fingers by their index, and
			// runs one frame.
			void Touches(TouchPhase phase, params Vector2[] at)
			{
				Host.Input.Touches.Clear();
				Host.Input.Touches.AddRange(at.Select((p, i) => new Touch { fingerId = i, position = p, phase = phase }));
				Host.RunFrame();
			}

			// A drag 200 px left and 100 px down moves the camera towards greater x and z, at the
			// same height.
			Touches(TouchPhase.Began, new Vector2(960, 540));
			Touches(TouchPhase.Moved, new Vector2(760, 440));
			Touches(TouchPhase.Ended);
			Assert.True(Camera.position.x > before.x && Camera.position.z > before.z);
			Assert.Equal(before.y, Camera.position.y);
			Touches(TouchPhase.Began, new Vector2(960, 540));
			// A drag far off screen is clamped: x stays between 0 and 1.5 per column, for example
			// 0 to 13.5 with ten columns.
			Touches(TouchPhase.Moved, new Vector2(-3000, 540));
			Touches(TouchPhase.Ended);
			Assert.InRange(Camera.position.x, 0f, 1.5f * (KingdomScenes.Columns - 1));

			// Spreading two fingers that also move up zooms in and pans the map along with them.
			before = Camera.position;
			// The fingers start 200 px apart and end 400 px apart and 60 px higher, which takes
			// the size from 2 to 1.5.
			Touches(TouchPhase.Began, new Vector2(860, 540), new Vector2(1060, 540));
			Touches(TouchPhase.Moved, new Vector2(760, 600), new Vector2(1160, 600));
			Touches(TouchPhase.Ended);
			Assert.Equal(1.5f, Camera.GetComponent<UnityEngine.Camera>().orthographicSize);
			Assert.Equal(before.y, Camera.position.y);
			Assert.True(Camera.position.z < before.z);
			Host.Input.Touches.Clear();

			// A town tapped while the camera moves to the story quest is still travelled to.
			SceneKit.Click(Shown<Button>("StoryQuestIndicator"));
			// Only one frame runs, so the camera is still moving when the town is tapped.
			Host.RunFrame();
			TapTown(0);
			Assert.True(Arrived(Town(0)));
			Assert.True(Controller.KingdomCamera.IsInsideView(Town(0).transform.position));
		}

		[Fact]
		public void TheOlderZoomToggleKeepsItsStateInPlayerPrefsAcrossVisits()
		{
			ToKingdom();
			// ZoomToggle zooms in to size 2 and stores the state as 1 under the PlayerPrefs key
			// _isZoomedIn. That value is still there after the round trip through the world map,
			// and toggling again then zooms out to 6.
			Assert.True(Tap("ZoomToggle"));
			Assert.True(CameraZoomController.Instance.IsZoomedIn);
			Host.RunFrames(60);
			Assert.Equal(2f, Camera.GetComponent<UnityEngine.Camera>().orthographicSize);

			Assert.True(Tap("Zoom"));
			Assert.True(RunUntilScene("Worldmap"));
			Assert.Equal(1, PlayerPrefs.GetInt("_isZoomedIn", 0));
			Assert.True(Tap("BackToKingdom"));
			InKingdom("Rhyboflaven");
			Assert.True(Tap("ZoomToggle"));
			Assert.False(CameraZoomController.Instance.IsZoomedIn);
			Host.RunFrames(60);
			Assert.Equal(6f, Camera.GetComponent<UnityEngine.Camera>().orthographicSize);
		}

		[Fact]
		public void TheWorldMapShowsThePlayersTownsAndTravelsToATownAfterAsking()
		{
			ToKingdom();
			Controller.ClearCloudsAt(Town(1));
			Assert.True(Tap("Zoom"));
			Assert.True(RunUntilScene("Worldmap"));
			Host.RunFrames(90);

			Assert.Equal(MapData.PlayerWorldPosition, Object.FindObjectOfType<WorldmapPlayer>().transform.position);
			Assert.Equal(MapData.StoryQuestPosition, Object.FindObjectOfType<WorldmapStoryQuest>().transform.position);
			Assert.Equal(4f, Object.FindObjectOfType<UnityEngine.Camera>().orthographicSize);
			// Only the visited kingdom's towns stay; the one not found yet is greyed.
			var towns = Object.FindObjectsOfType<WorldmapTown>().ToDictionary(t => t.name, t => t.GetComponent<SVGImporter.SVGRenderer>().vectorGraphics.name);
			Assert.Equal(new[] { "Town", "Town", "TownGreyed" }, KingdomScenes.Towns.Select(t => towns["Rhyboflaven " + t.Name]));
			// The count equals the length of KingdomScenes.Towns, so no other kingdom's towns are
			// drawn.
			Assert.Equal(KingdomScenes.Towns.Length, towns.Count);

			KingdomScenes.TapOnMap(Object.FindObjectsOfType<WorldmapTown>().First(t => t.name == "Rhyboflaven Millhaven"));
			Assert.Equal("Travel to this town?", Shown<TMP_Text>("ModalText").text);
			SceneKit.Click(Shown<Button>("ModalOk"));
			// Millhaven is Town(1), so it becomes LastVisitedTown.
			Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Rhyboflaven" && MapPlayer != null));
			Assert.Equal(Town(1).index, MapData.LastVisitedTown);
			// The player walks from his saved tile to the town the camera looks at.
			var positions = new HashSet<Vector3>();
			// HashSet.Add returns false once a position repeats, that is, when the player has held
			// still for a frame. Together with standing on the town, this marks the end of the
			// walk. More than 10 distinct positions shows that he walked there and did not simply
			// appear.
			Assert.True(Host.RunUntil(() => !positions.Add(MapPlayer.transform.position) && MapPlayer.transform.position == Town(1).transform.position));
			Assert.True(positions.Count > 10);
			Assert.Equal(Town(1).transform.position, MapPlayer.transform.position);
			Assert.True(Controller.KingdomCamera.IsInsideView(Town(1).transform.position));
		}

		[Fact]
		public void AWarpTakesThePlayerToATownOfTheNextKingdomAndTheWorldMapLeadsBackToThePlayerOrToHQ()
		{
			// StoryIndex is set before entering the kingdom. The warp tile's clouds are cleared so
			// its WarpTile can be tapped, and 5 frames let the warp dialog appear.
			Player.Instance.StoryIndex = 5;
			ToKingdom();
			Controller.ClearCloudsAt(Tile(KingdomScenes.WarpTile));
			KingdomScenes.TapOnMap(Tile(KingdomScenes.WarpTile).GetComponentInChildren<WarpTile>());
			Host.RunFrames(5);
			Assert.Equal("Travel to the Dinosaur Kingdom?", Object.FindObjectOfType<WarpCanvas>().GetComponentInChildren<Text>().text);
			Assert.True(Tap("WarpYes"));
			InKingdom("DinosaurKingdom");
			Assert.Equal(Kingdom.DinosaurKingdom, MapData.LastVisitedKingdom);
			Assert.Equal(Town(0).index, MapData.PlayerCubePosition);
			Assert.Equal(Town(0).transform.position, MapPlayer.transform.position);

			Assert.True(Tap("Zoom"));
			Assert.True(RunUntilScene("Worldmap"));
			Assert.NotNull(Shown<WorldmapTown>("DinosaurKingdom Brookside"));
			// Tapping the world-map player returns to the kingdom he is in, and Hq asks for
			// confirmation before loading HQ.
			KingdomScenes.TapOnMap(Object.FindObjectOfType<WorldmapPlayer>());
			InKingdom("DinosaurKingdom");
			Assert.True(Tap("Zoom"));
			Assert.True(RunUntilScene("Worldmap"));
			Assert.True(Tap("Hq"));
			Assert.Equal("Go back to the headquarters?", Shown<TMP_Text>("ModalText").text);
			Assert.True(Tap("ModalOk"));
			Assert.True(RunUntilScene("HQ"));
		}

		[Fact]
		public void TheKingdomButtonsLockAfterTheFirstWayOut()
		{
			ToKingdom();
			Assert.True(Tap("Settings"));
			Assert.NotNull(GameObject.Find("SettingsPanel"));
			Assert.True(Tap("Settings"));
			Assert.Null(GameObject.Find("SettingsPanel"));

			// Equip makes the canvas non-interactable, so the Settings and Collect clicks that
			// follow have no effect: no panel opens and the collect scene never loads, while
			// PlayerMenu does.
			SceneKit.Click(Shown<Button>("Equip"));
			Assert.False(Object.FindObjectOfType<KingdomCanvas>().GetComponent<CanvasGroup>().interactable);
			SceneKit.Click(Shown<Button>("Settings"));
			SceneKit.Click(Shown<Button>("Collect"));
			Assert.Null(GameObject.Find("SettingsPanel"));
			Assert.True(RunUntilScene("PlayerMenu"));
			Assert.False(SceneManager.GetSceneByName(KingdomScenes.CollectScene).isLoaded);
		}

		[Fact]
		public void MapProgressIsThereAgainAfterARestartAndAFreshSaveLoads()
		{
			// A save and NewRun come first, so the test starts from a restart. The kingdom is left
			// for the world map before the second restart. After that, the tile, the last town,
			// the screen position and the revealed tiles must all match, the tiles in the grid's
			// enumeration order.
			SaveData.Save();
			NewRun();
			ToStartScreen();
			ToKingdom();
			TapTown(0);
			Assert.True(Arrived(Town(0)));
			var revealed = Grid.Tiles.Values.Where(t => t.IsRevealed()).Select(t => t.index).ToList();
			Assert.True(Tap("Zoom"));
			Assert.True(RunUntilScene("Worldmap"));

			NewRun();
			ToStartScreen();
			ToKingdom();
			Assert.Equal(Town(0).index, MapData.PlayerCubePosition);
			Assert.Equal(Town(0).index, MapData.LastVisitedTown);
			Assert.Equal(Town(0).transform.position, MapPlayer.transform.position);
			Assert.Equal(revealed, Grid.Tiles.Values.Where(t => t.IsRevealed()).Select(t => t.index));
		}

		[Fact]
		public void MapHealthShowsBothHeroesHitPoints()
		{
			var heroes = Player.Instance.Party.Heroes;
			// The hit points are set before the kingdom is built, so the bars show them from the
			// start. Reaching a town heals Vambre (heroes[1]) to Maximum, and the bar follows.
			heroes[0].HitPoints.Current = 30;
			heroes[1].HitPoints.Current = 7;
			ToKingdom();
			string Shows(string bar) => GameObject.Find(bar).GetComponentInChildren<Text>().text;
			string HitPoints(Statistic s) => s.Current.FormatBigNumber() + "/" + s.Maximum.FormatBigNumber();
			Assert.Equal("30/" + heroes[0].HitPoints.Maximum.FormatBigNumber(), Shows("ProhyasHealth"));
			Assert.Equal(HitPoints(heroes[1].HitPoints), Shows("VambreHealth"));
			TapTown(0);
			Assert.True(Arrived(Town(0)));
			Assert.Equal(HitPoints(heroes[1].HitPoints), Shows("VambreHealth"));
			Assert.Equal(heroes[1].HitPoints.Maximum, heroes[1].HitPoints.Current);
		}

		[Fact]
		public void AStarGoesRoundBlockedTilesAndThroughUnrevealedOnesOnlyWhenCloudsAreAllowed()
		{
			ToKingdom();
			var town = Town(0);
			var mountain = Tile(KingdomScenes.Mountains[1]);
			var beyond = KingdomScenes.Tile(Grid, 4, 3);
			// The mountain is the midpoint of the town and tile (4, 3) in cube coordinates, so it
			// sits on the straight line between them.
			Assert.Equal(mountain.index, new CubeIndex((town.index.x + beyond.index.x) / 2, (town.index.y + beyond.index.y) / 2, (town.index.z + beyond.index.z) / 2));

			// The route has 4 tiles, goal first, and avoids the mountain; Town(2) has no route at
			// all.
			var route = AStar.CalculateRoute(town, beyond, Grid);
			Assert.Equal(beyond, route[0]);
			Assert.Equal(town, route.Last());
			Assert.Equal(4, route.Count);
			Assert.DoesNotContain(mountain, route);
			Assert.Null(AStar.CalculateRoute(town, Town(2), Grid));

			// With clouds disallowed (false), there is no route until every tile of the earlier
			// route is revealed. After that a route exists, and it crosses revealed tiles only.
			Assert.Null(AStar.CalculateRoute(town, beyond, Grid, false));
			foreach (var tile in route) Controller.ClearCloudsAt(tile);
			Assert.All(AStar.CalculateRoute(town, beyond, Grid, false), t => Assert.True(t.IsRevealed()));
		}
	}
}
