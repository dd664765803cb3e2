/*
 * Checks state that lasts beyond a single screen: where Play leads, that saved progress is what
 * the next run loads, and how SceneLoader changes, returns to and overlays scenes and when it
 * saves. SaveData.Save followed by NewRun and ToStartScreen reproduces a restart, so the values
 * checked afterwards come only from the save.
 */
using System.Linq;
using TelmeRix;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Example.PlayerHands;

namespace Game.Tests
{
	/// <summary>The local game state after login: the start screen, saving, scene changes, swords, trophies.</summary>
	public class GameStateTests : GameTest
	{
		[Fact]
		public void PlayTakesANewPlayerToTheIntroAndAReturningOneToHQ()
		{
			Assert.Equal(0, Player.Instance.TutorialIndex);
			Tap("Play");
			Assert.True(RunUntilScene("Intro"));

			Player.Instance.TutorialIndex = 1;
			// Saved before the restart, because NewRun starts from whatever was saved.
			SaveData.Save();
			NewRun();
			ToStartScreen();
			Tap("Play");
			Assert.True(RunUntilScene("HQ"));
		}

		[Fact]
		public void ProgressSavedInOneRunIsWhatTheNextRunLoads()
		{
			var swords = SwordCollection.Instance;
			Assert.Equal(new[] { "bubble", "rocket", "dolphin" }, swords.GetAllSwords().Select(s => s.Tag));
			Player.Instance.TutorialIndex = 2;
			Player.Instance.Splints = 500;
			swords.AddSwordToInventory("cactus");
			// Read before LevelUp, since the cost belongs to the level being left.
			var cost = swords.GetSword(0).LevelSplints;
			swords.GetSword(0).LevelUp();
			Player.Instance.Party.Heroes[1].HitPoints.Current = 7;
			HealthCollection.Instance.GetItemAt(0).CarryAmount = 1;
			SaveData.Save();

			NewRun();
			ToStartScreen();

			Assert.Equal(2, Player.Instance.TutorialIndex);
			Assert.Equal(500 - cost, Player.Instance.Splints, 2);
			Assert.Equal(new[] { "bubble", "rocket", "dolphin", "cactus" }, SwordCollection.Instance.GetAllSwords().Select(s => s.Tag));
			Assert.Equal(1, SwordCollection.Instance.GetSword(0).Level);
			// A sword added during play stays marked as new after the restart.
			Assert.True(SwordCollection.Instance.GetSword(3).IsNewSword);
			Assert.Equal(7, Player.Instance.Party.Heroes[1].HitPoints.Current);
			Assert.Equal(1, HealthCollection.Instance.GetItemAt(0).CarryAmount);
		}

		/// <summary>Runs frames until the scene loader has finished its change and the scene is the active one.</summary>
		private static bool ChangedTo(string scene)
		{
			bool active = Host.RunUntil(() => SceneManager.GetActiveScene().name == scene);
			// Two more frames let the loader finish its change after the switch of active scene.
			Host.RunFrames(2);
			return active;
		}

		[Fact]
		public void SceneChangesUnloadTheOldSceneLoadTheNextAsActiveAndSaveWhenLeavingAGameScene()
		{
			Host.RegisterScene("PlayerMenu", () => { });
			Host.RegisterScene("Overlay", () => { });
			var loaded = new System.Collections.Generic.List<string>();
			var loader = SceneLoader.Instance;
			Player.Instance.TutorialIndex = 1;

			Tap("Play");
			Assert.True(ChangedTo("HQ"));
			Assert.False(SceneManager.GetSceneByName("Main").isLoaded);
			Assert.True(SceneManager.GetSceneByName("Managers").isLoaded);
			// Going from Main to HQ saves nothing; the save happens only when leaving a game scene
			// such as HQ.
			Assert.Equal("", SaveData.GetSaveData());

			Player.Instance.Splints = 42;
			loader.LoadScene("PlayerMenu", Color.red);
			Assert.True(ChangedTo("PlayerMenu"));
			// Leaving HQ wrote the splints of 42 into the save.
			Assert.Contains("42", SaveData.GetSaveData());

			loader.LoadPreviousScene();
			Assert.True(ChangedTo("HQ"));
			// The previous scene swaps back and forth between the last two scenes, so a second
			// call returns to PlayerMenu.
			loader.LoadPreviousScene();
			Assert.True(ChangedTo("PlayerMenu"));

			loader.LoadOverlayScene("Overlay", () => loaded.Add("Overlay"));
			Assert.True(Host.RunUntil(() => loaded.Count == 1));
			// The overlay loads beside the current scene, and PlayerMenu stays the active one.
			Assert.Equal("PlayerMenu", SceneManager.GetActiveScene().name);
			loader.UnloadOverlayScene();
			Assert.False(SceneManager.GetSceneByName("Overlay").isLoaded);
		}
	}
}
