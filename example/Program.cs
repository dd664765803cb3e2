using System;
using System.IO;
using System.Linq;
using Common.Signals;
using GalnoRex.Signals;
using TelmeRix;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
	/// <summary>
	/// Starts the game as the device would and runs it until it waits for the player, printing each scene
	/// that loads and each step of the start.
	///   --accept-terms         taps Accept on the terms screen
	///   --offline              starts with the game backend down; brings it up and taps Retry when asked
	///   --login NAME PIN       on the login screen, logs in (making the account on the identity stand-in first)
	///   --play                 taps Play on the start screen
	///   --services             on the start screen, tries the services (see ServiceTour) and prints what they recorded
	///   --require-version V    the backend demands app version V
	///   --reset                forgets what earlier runs saved
	///   --intro                in the intro, taps Next at each step until HQ loads
	///   --kingdom              once the game waits in the intro or HQ, goes back to the last kingdom
	///   --tap-town             in a kingdom, taps the nearest other town and waits until the player arrives
	///   --content-offline      the backend's content files cannot be reached: the stored copy serves
	///   --refuse-mic           the player refuses the app the microphone
	///   --spanish              the device speaks Spanish (the game's language unless an earlier run chose one)
	///   --settings             in a kingdom, tries the settings panel (see SettingsTour): mutes, languages, FAQ, logout
	///   --listen RECORDING     in a kingdom, taps Collect while the microphone hears RECORDING (see EpisodeTour)
	///   --battle               in a kingdom, plays a battle won through the chest and one lost (see BattleTour)
	///   --simulate             in a kingdom, taps a quest with the battle's simulator on, which plays it
	/// </summary>
	public static class Program
	{
		private static readonly string[] WaitingScenes = { "Terms", "Login", "UpdateRequired", "Error", "Main", "Intro", "HQ" };

		public static int Main(string[] args)
		{
			var dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-example");
			if (args.Contains("--reset") && Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
			int versionIndex = Array.IndexOf(args, "--require-version");
			int loginIndex = Array.IndexOf(args, "--login");
			int listenIndex = Array.IndexOf(args, "--listen");

			using (var run = new GameRun(dataPath))
			{
				if (versionIndex >= 0) run.Backend.AppVersion = args[versionIndex + 1];
				run.StartServers();
				if (args.Contains("--offline")) run.Backend.Stop();
				if (args.Contains("--content-offline")) run.Backend.ContentReachable = false;
				if (args.Contains("--refuse-mic")) Host.Microphone.Refused = true;
				if (args.Contains("--spanish")) Host.SystemLanguage = SystemLanguage.Spanish;

				string waitingIn = null;
				SceneManager.sceneLoaded += (scene, mode) =>
				{
					Console.WriteLine("scene: " + scene.name);
					if (WaitingScenes.Contains(scene.name) || Enum.IsDefined(typeof(Kingdom), scene.name)) waitingIn = scene.name;
				};
				run.Boot();
				run.Container.Resolve<SplashDoneSignal>().Event += () => Console.WriteLine("step: splash videos played");
				run.Container.Resolve<AppDidInitializeSignal>().Event += () => Console.WriteLine("step: backend ready, version accepted");
				run.Container.Resolve<LoggedInSignal>().Event += () => Console.WriteLine("step: logged in");
				run.Container.Resolve<LoggedInSignal>().Event += () => Console.WriteLine("step: content files asked of the backend: "
					+ string.Join(", ", run.Backend.Requests.Where(r => r.StartsWith("GET /uploads/content-api/") && !r.EndsWith("_sync")).Select(r => r.Substring(25)).DefaultIfEmpty("none")));
				run.Container.Resolve<AppDidStartSignal>().Event += () => Console.WriteLine("step: game started");

				for (int frame = 0; frame < 3600; frame++)
				{
					Host.RunFrame();
					System.Threading.Thread.Sleep(2);
					if (waitingIn == "Terms" && args.Contains("--accept-terms"))
					{
						Console.WriteLine("player: accepts the terms");
						SceneKit.Click(GameObject.Find("Accept").GetComponent<UnityEngine.UI.Button>());
						waitingIn = null;
					}
					else if (waitingIn == null && SceneManager.GetActiveScene().name == "RequireInternet" && !run.Backend.IsRunning)
					{
						Console.WriteLine("player: back online, taps Retry");
						run.StartServers();
						SceneKit.Click(GameObject.Find("Retry").GetComponent<UnityEngine.UI.Button>());
					}
					else if (waitingIn == "Login" && loginIndex >= 0)
					{
						Console.WriteLine("player: logs in as " + args[loginIndex + 1]);
						run.LogIn(args[loginIndex + 1], args[loginIndex + 2]);
						waitingIn = null;
					}
					else if (waitingIn == "Main" && GameObject.Find("StartScreen").GetComponent<CanvasGroup>().interactable)
					{
						Console.WriteLine("step: start screen ready");
						if (args.Contains("--services")) ServiceTour.Run(run);
						if (!args.Contains("--play") || Host.QuitRequested) break;
						Console.WriteLine("player: taps Play");
						SceneKit.Click(GameObject.Find("Play").GetComponent<UnityEngine.UI.Button>());
						waitingIn = null;
					}
					else if (waitingIn == "Intro" && args.Contains("--intro"))
					{
						Console.WriteLine("player: taps Next at each step of the intro, once its arrow shows");
						int steps = 0;
						// The fade to black, once it blocks taps, covers the button.
						while (Host.RunUntil(() => GameObject.Find("NextArrow") != null && !GameObject.Find("FadeToBlack").GetComponent<CanvasGroup>().blocksRaycasts, 600))
						{
							SceneKit.Click(GameObject.Find("Next").GetComponent<UnityEngine.UI.Button>());
							Host.RunFrames(10);
							steps++;
						}
						Host.RunUntil(() => SceneManager.GetActiveScene().name == "HQ");
						Console.WriteLine("step: " + steps + " taps on Next");
						waitingIn = SceneManager.GetActiveScene().name;
					}
					else if ((waitingIn == "Intro" || waitingIn == "HQ") && args.Contains("--kingdom"))
					{
						Host.RunFrames(30);
						Console.WriteLine("player: goes back to the last kingdom");
						WorldLoader.Instance.LoadLastKingdom();
						waitingIn = null;
					}
					else if (waitingIn != null && Enum.IsDefined(typeof(Kingdom), waitingIn))
					{
						Host.RunFrames(60);
						TapTown(args.Contains("--tap-town"));
						if (args.Contains("--settings")) SettingsTour.Run(run);
						if (listenIndex >= 0) EpisodeTour.Run(run, args[listenIndex + 1]);
						if (args.Contains("--battle")) BattleTour.Run();
						if (args.Contains("--simulate")) BattleTour.Simulate();
						break;
					}
					else if (waitingIn != null && waitingIn != "Main")
					{
						Host.RunFrames(60);
						break;
					}
				}
				Console.WriteLine("waiting for the player in: " + SceneManager.GetActiveScene().name);
			}
			return 0;
		}

		/// <summary>Tells where the player stands on the kingdom's map; with tap, taps the nearest other town
		/// and tells how the player arrived.</summary>
		private static void TapTown(bool tap)
		{
			var map = MapDataController.Instance;
			var player = UnityEngine.Object.FindObjectOfType<MapPlayer>();
			Func<int> revealed = () => UnityEngine.Object.FindObjectOfType<Grid>().Tiles.Values.Count(t => t.IsRevealed());
			Console.WriteLine("step: the player stands on tile " + map.PlayerCubePosition + ", " + revealed() + " tiles revealed");
			var town = UnityEngine.Object.FindObjectsOfType<MapTown>().Select(t => t.GetComponentInParent<MapTile>())
				.Where(t => !t.index.Equals(map.PlayerCubePosition)).OrderBy(t => Vector3.Distance(t.transform.position, player.transform.position)).FirstOrDefault();
			if (!tap || town == null) return;
			Console.WriteLine("player: taps the town " + town.VillageName);
			var hero = Player.Instance.Party.Heroes[0].HitPoints;
			hero.Current = 1;
			int steps = 0;
			var last = player.transform.position;
			KingdomScenes.TapOnMap(town.GetComponentInChildren<MapTown>());
			Host.RunUntil(() =>
			{
				if (player.transform.position != last && UnityEngine.Object.FindObjectOfType<Grid>().Tiles.Values.Any(t => t.transform.position == player.transform.position)) steps++;
				last = player.transform.position;
				return map.PlayerCubePosition.Equals(town.index) && !player.IsMoving;
			});
			Host.RunFrames(30);
			Console.WriteLine("step: the player arrived at " + town.VillageName + " (tile " + map.PlayerCubePosition + ") after " + steps + " step(s), the party healed (hero 1 at "
				+ hero.Current + "/" + hero.Maximum + "), " + revealed() + " tiles revealed");
		}
	}
}
