/*
 * Plays the story screens end to end on the run that GameTest leaves at the start screen. Taps and
 * drags go through shared helpers, and each wait hands a condition to Host.RunUntil and asserts
 * that it reports success. Tutorial and story progress are set on Player.Instance before Play is
 * tapped, so the same HQ door leads either to the tutorial kingdom or to Rhyboflaven. The recap
 * tests save, move the saved last time back, and start a NewRun on the same data path, so the next
 * start reads that edited save. One analytics signal and Unity's error log are subscribed to, to
 * count what the screens raise.
 */
using System;
using System.Globalization;
using System.Linq;
using Example;
using TelmeRix;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Example.BattleTour;
using static Example.PlayerHands;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>The intro, the dialogues, the recap of the time away and the tutorial, as a player meets them.</summary>
	public class StoryTests : GameTest
	{
		private const float Frame = 0.05f;

		/// <summary>
		/// Reads the text of the named TMP_Text; it throws if nothing by that name is shown.
		/// </summary>
		private static string Text(string name) => Shown<TMP_Text>(name).text;

		/// <summary>
		/// True while any AudioSource in the scene holds a clip of that name, whether or not it is
		/// playing.
		/// </summary>
		private static bool Heard(string clip) => Object.FindObjectsOfType<AudioSource>().Any(s => s.clip != null && s.clip.name == clip);

		/// <summary>Taps the intro's Next once the step has ended (its arrow is up); the tap is taken.</summary>
		private static void NextStep()
		{
			// Waits for the arrow, then lets three more frames pass before tapping. The arrow must
			// then be gone, which proves the step accepted the tap and did not ignore it.
			Assert.True(Host.RunUntil(() => GameObject.Find("NextArrow") != null, 600, Frame));
			Host.RunFrames(3, Frame);
			SceneKit.Click(Shown<Button>("Next"));
			Assert.Null(GameObject.Find("NextArrow"));
		}

		/// <summary>A new player taps Play and then Next at each step of the intro, up to HQ.</summary>
		private static void PlayIntro()
		{
			Tap("Play");
			Assert.True(RunUntilScene("Intro"));
			// Seventeen taps: the count the full intro test reaches, with one at the first line,
			// fifteen in its loop and a last one into HQ.
			for (int step = 1; step <= 17; step++) NextStep();
			Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "HQ", 600, Frame));
			Host.RunFrames(5);
		}

		[Fact]
		public void ANewPlayerIsToldTheIntroStepByStepAndArrivesInHq()
		{
			Tap("Play");
			Assert.True(RunUntilScene("Intro"));
			// The same button is used for every tap in this test; only the timing of the taps
			// differs.
			var next = Shown<Button>("Next");

			// Taps while the house zooms in, and while the first step grows in, are ignored.
			Host.RunFrames(20, Frame);
			// Tapped during the zoom. Finding the first line shown afterwards proves that this tap
			// and the next one skipped nothing.
			SceneKit.Click(next);
			Assert.True(Host.RunUntil(() => Shown<RectTransform>("HouseZoom") == null, 600, Frame));
			Host.RunFrames(2, Frame);
			SceneKit.Click(next);
			Assert.True(Host.RunUntil(() => GameObject.Find("NextArrow") != null, 600, Frame));
			Host.RunFrames(20, Frame);
			Assert.Equal("Another quiet day at home. Too quiet, if you ask me.", Text("DialogueText"));
			Assert.Equal("Prohyas", Text("NameText"));
			Assert.True(Heard("Intro_2"));

			NextStep();
			Assert.True(Host.RunUntil(() => GameObject.Find("NextArrow") != null, 600, Frame));
			Assert.Equal(Localizer.Localize("[introvideo_3]"), Text("DialogueText"));
			Assert.Equal("Vambre", Text("NameText"));
			Assert.True(Heard("Intro_3"));

			for (int step = 2; step < 17; step++)
			{
				NextStep();
				Assert.True(Host.RunUntil(() => GameObject.Find("NextArrow") != null, 600, Frame));
				Assert.Equal(Localizer.Localize("[introvideo_" + (step + 2) + "]"), Text("DialogueText"));
				// Only step 3, whose line is introvideo_5, also checks the backgrounds and the
				// heroes' fade.
				if (step != 3) continue;
				// Both heroes before the full-screen background, Zange gone.
				Assert.Equal("Background2", Shown<Image>("FullScreenBackground").sprite.name);
				Assert.False(Shown<Image>("MaskedBackground").enabled);
				Assert.Equal(new[] { 1f, 1f, 0f }, new[] { "prohyas", "vambre", "Zange" }.Select(c => Shown<CanvasGroup>(c).alpha));
			}
			Assert.Equal("Zange", Text("NameText"));
			NextStep();
			Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "HQ", 600, Frame));
			// Finishing the intro leaves the tutorial at its first step.
			Assert.Equal(0, Player.Instance.TutorialIndex);
		}

		/// <summary>A player past the tutorial plays into HQ and goes through its door to the last kingdom.</summary>
		private static Grid ToKingdom()
		{
			// Index 3 puts the player past the tutorial, so HQ's door opens onto Rhyboflaven
			// rather than onto KingdomTutorial.
			Player.Instance.TutorialIndex = 3;
			Tap("Play");
			Assert.True(RunUntilScene("HQ"));
			Tap("Door");
			Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Rhyboflaven" && Shown<MapPlayer>("MapPlayer") != null));
			Host.RunFrames(60);
			// Sixty frames let the map settle before the grid is taken for tile lookups.
			return Object.FindObjectOfType<Grid>();
		}

		private static MapTile Revealed(Grid grid, (int Column, int Row) at)
		{
			var tile = KingdomScenes.Tile(grid, at.Column, at.Row);
			// Clears the clouds over the tile, so that its contents can be tapped from the map.
			Object.FindObjectOfType<KingdomController>().ClearCloudsAt(tile);
			return tile;
		}

		/// <summary>The speaker's portrait shown on a side of the dialogue.</summary>
		private static string Portrait(string side)
		{
			// Takes the Speaker's children that are active and not named Background; Assert.Single
			// fails unless exactly one portrait is on.
			var shown = Shown<DialogueCharacterController>(side).transform.Find("Speaker").Cast<Transform>().Where(t => t.gameObject.activeSelf && t.name != "Background");
			return Assert.Single(shown).name;
		}

		private static bool IsActiveSide(string side) => Shown<Animator>(side).GetBool("IsActive");

		[Fact]
		public void AtTheStoryQuestItsDialogueIsToldLineByLineAndThenTheEncounterStarts()
		{
			int dialogues = 0;
			// The stub signal calls listeners at once, so the count can be read right after each
			// tap. It stays 1 even after the encounter starts: one dialogue raises the signal
			// once, not once per line.
			Run.Container.Resolve<Miteza.Analytics.QuestDialogueSignal>().Event += () => dialogues++;
			var storyQuest = Revealed(ToKingdom(), KingdomScenes.StoryQuestTile);
			// A trophy completed on the map waits until the dialogue is over.
			TrophyController.Instance.SetValue("SwordCount", 6);

			KingdomScenes.TapOnMap(storyQuest.transform.Find("StoryQuest(Clone)"));
			var canvas = Shown<Canvas>("DialogueCanvas");
			Assert.True(Host.RunUntil(() => canvas.enabled));
			// The kingdom canvas is faded out while the dialogue shows, and it is checked again at
			// full alpha once the dialogue ends.
			Assert.Equal(1, dialogues);
			Assert.Equal("Look, someone is waving at us!", Text("BalloonText"));
			Assert.Equal("Prohyas", Text("LeftName"));
			Assert.NotNull(GameObject.Find("LeftPointer"));
			Assert.Null(GameObject.Find("RightPointer"));
			Assert.Equal("happy(Clone)", Portrait("LeftCharacter"));
			Assert.True(IsActiveSide("LeftCharacter"));
			Assert.False(IsActiveSide("RightCharacter"));
			Assert.True(Heard("story_rhybo_0_0"));
			Assert.Equal(0f, Shown<CanvasGroup>("KingdomCanvas").alpha);

			// A new speaker: the balloon wobbles, and its clip's event puts in the new name and text. The old
			// man has no portrait of his own.
			Tap("DialogueContinue");
			Assert.Equal("Heroes, at last! A troll-goblin blocks the bridge.", Text("BalloonText"));
			Assert.Equal("Old Man", Text("RightName"));
			Assert.Equal("none(Clone)", Portrait("RightCharacter"));
			Assert.False(IsActiveSide("LeftCharacter"));
			Assert.True(Heard("story_rhybo_0_1"));

			Tap("DialogueContinue");
			Assert.Equal("Vambre", Text("LeftName"));
			Assert.Equal("angry(Clone)", Portrait("LeftCharacter"));
			// The trophy reached before the dialogue has no notification yet, even after two
			// lines.
			Assert.Null(Shown<TMP_Text>("NotificationTitle"));

			Tap("DialogueContinue");
			Assert.True(Host.RunUntil(() => !canvas.enabled));
			Assert.Equal("Sword Collector", Text("NotificationTitle"));
			// The notification's graphic must be the very object held by the second trophy in the
			// list.
			Assert.Same(TrophyController.Instance.Trophies[1].Graphic, Shown<SVGImporter.SVGImage>("NotificationGraphic").vectorGraphics);
			Assert.Equal(1f, Shown<CanvasGroup>("KingdomCanvas").alpha);
			Assert.True(RunUntilScene("Encounter"));
			Assert.Equal(1, dialogues);
		}

		[Fact]
		public void TheWarpPromptAsksWithItsButtonsAndNoPutsItAway()
		{
			// Set before the kingdom loads, so the map is built for this story index.
			Player.Instance.StoryIndex = 5;
			var warp = Revealed(ToKingdom(), KingdomScenes.WarpTile);
			KingdomScenes.TapOnMap(warp.GetComponentInChildren<WarpTile>());
			Host.RunFrames(5);

			var prompt = Shown<DialogueCharacter>("WarpCharacter").GetComponent<Animator>();
			Assert.True(prompt.GetBool("Show"));
			Assert.Equal("Travel to the Dinosaur Kingdom?", prompt.GetComponentInChildren<Text>().text);
			Assert.NotNull(Shown<Button>("WarpYes"));
			// Tap returns whether the button could be pressed, so the No button must have been
			// live.
			Assert.True(Tap("WarpNo"));
			Assert.True(prompt.GetBool("Hide"));
			Assert.True(Host.RunUntil(() => Shown<WarpCanvas>("WarpCanvas") == null));
			Assert.Equal("Rhyboflaven", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void TheRandomQuestCheckReportsEachLineWithoutItsPortrait()
		{
			var errors = new System.Collections.Generic.List<string>();
			// Only Error-level messages are kept; the check is expected to report missing
			// portraits through the error log.
			Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Error) errors.Add(message); };
			var check = SceneKit.Add<TestRandomDialogues>("TestRandomDialogues").Set("_baseKingdomTag", "rhybo").Set("_update", true);
			Host.RunFrames(2);
			// Two frames let the check run once; exactly one line in this kingdom lacks its
			// portrait.
			Assert.Equal(new[] { "Missing character: Dialogue/oldman/happy" }, errors);

			errors.Clear();
			// Setting _update again asks for a second check, this time on the other kingdom, which
			// must log nothing.
			check.Set("_baseKingdomTag", "dino").Set("_update", true);
			Host.RunFrames(2);
			Assert.Empty(errors);
		}

		/// <summary>The player, at the tutorial step given, leaves the game and comes back hours after the
		/// last save (the save's time is moved back), then plays into HQ.</summary>
		private void ReturnAfter(double hours, int tutorialIndex = 3)
		{
			Player.Instance.TutorialIndex = tutorialIndex;
			// Saves first, so that the archive read back holds the current progress, including the
			// tutorial index just set.
			SaveData.Save();
			var archive = JsonUtility.FromJson<Archive>(SaveData.GetSaveData());
			// The time is stored as DateTime.ToBinary in invariant digits. For ReturnAfter(3) it
			// becomes the current time minus three hours.
			archive.Save("Player/lastTime", DateTime.UtcNow.AddHours(-hours).ToBinary().ToString(CultureInfo.InvariantCulture));
			PlayerPrefs.SetString("SaveData", JsonUtility.ToJson(archive));
			// NewRun keeps DataPath, so the edited save survives, while the old run is disposed
			// and the servers start afresh.
			NewRun();
			ToStartScreen();
			Tap("Play");
			Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "HQ"));
			Host.RunFrames(5);
		}

		/// <summary>Taps the recap on, with the chance roll of the sword coming out under or over 10% (the
		/// chance after three hours).</summary>
		private static void ContinueRecap(bool swordRoll)
		{
			// Picks the first seed from 0 to 999 whose first System.Random draw falls below 0.1
			// when swordRoll is true, or at 0.1 or above when it is false. First throws if no seed
			// in that range fits.
			UnityEngine.Random.InitState(Enumerable.Range(0, 1000).First(seed => new System.Random(seed).NextDouble() < 0.1 == swordRoll));
			SceneKit.Click(Shown<Button>("RecapContinue"));
			Host.RunFrames(5);
		}

		private static string RecapText => Shown<Text>("RecapText").text;

		[Fact]
		public void BackAfterThreeHoursTheRecapTellsOfASwordUpgradedMeanwhileAndTheLootScreenShowsIt()
		{
			ReturnAfter(3);
			Assert.Equal("You were away for 3 hours.", RecapText);
			// While the first recap text shows, HQ's door and characters are hidden; they come
			// back after the first continue.
			Assert.Null(Shown<Button>("Door"));
			Assert.Null(GameObject.Find("Characters"));
			int levels = SwordCollection.Instance.GetAllSwords().Sum(s => s.Level);

			ContinueRecap(swordRoll: true);
			Assert.NotNull(Shown<Button>("Door"));
			Assert.NotNull(GameObject.Find("Characters"));
			Assert.Equal("While you were away, a sword was upgraded!", RecapText);
			Tap("RecapContinue");
			Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "LootScreen"));
			Host.RunFrames(5);
			Assert.NotNull(GameObject.Find("MergedSword"));
			Assert.Null(Shown<Button>("Upgrade"));
			// The sum of all sword levels rises by exactly one, the upgrade the recap announced.
			Assert.Equal(levels + 1, SwordCollection.Instance.GetAllSwords().Sum(s => s.Level));

			// Back in HQ the recap, already shown, does not come again.
			Tap("Continue");
			Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "HQ"));
			Host.RunFrames(5);
			// The recap ran once on this return and is not rebuilt when HQ loads again.
			Assert.Null(Shown<DialogueRecapController>("Recap"));
			Assert.NotNull(Shown<Button>("Door"));
		}

		[Fact]
		public void BackAfterThreeHoursWithNoSwordUpgradedTheRecapEndsWithTheDoorOpen()
		{
			ReturnAfter(3);
			ContinueRecap(swordRoll: false);
			Assert.Equal("Nothing happened while you were away.", RecapText);
			Tap("RecapContinue");
			Assert.True(Shown<Animator>("RecapCharacter").GetBool("Hide"));
			Assert.True(Host.RunUntil(() => Shown<RecapController>("RecapController") == null));
			Assert.NotNull(Shown<Button>("Door"));
			Assert.Equal("HQ", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void NoRecapUnderTwoHoursAwayOrBeforeTheTutorialsThirdStep()
		{
			// One and a half hours is too short a time away for a recap.
			ReturnAfter(1.5);
			Assert.Null(Shown<DialogueRecapController>("Recap"));
			Assert.NotNull(Shown<Button>("Door"));

			// A second return, three hours this time, but with the tutorial still at index 2, also
			// gets no recap.
			ReturnAfter(3, tutorialIndex: 2);
			Assert.Null(Shown<DialogueRecapController>("Recap"));
			Assert.NotNull(Shown<Button>("Door"));
		}

		private static void InTutorialKingdom()
		{
			Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "KingdomTutorial" && Shown<MapPlayer>("MapPlayer") != null));
			Host.RunFrames(60);
		}

		/// <summary>
		/// A button counts as locked when it is shown but not interactable; Shown must find it.
		/// </summary>
		private static bool Locked(string button) => !Shown<Button>(button).IsInteractable();

		[Fact]
		public void ANewPlayerIsWalkedThroughTheTutorialWithTheWaysOffTheTutorialMapLocked()
		{
			PlayIntro();
			Tap("Door");
			InTutorialKingdom();
			Assert.Null(Shown<Button>("Equip"));
			Assert.True(Locked("Zoom") && Locked("Collect"));

			// The first sword, new to the player, comes from the chest after the first encounter.
			Assert.True(TapQuest());
			// Taps keep going until the battle ends; the chest then yields the first sword.
			Assert.True(TapUntil(() => Combat.BattleEnded));
			Assert.True(OpenChest());
			Host.RunFrames(5);
			Assert.StartsWith(SwordCollection.Instance.GetSwordByTag("accordion").Name, Text("NewSwordName"));
			Tap("Continue");
			InTutorialKingdom();
			// Each tutorial step raises TutorialIndex by one: 1 after the first battle, 2 after
			// equipping and 3 after the second battle.
			Assert.Equal(1, Player.Instance.TutorialIndex);
			Assert.NotNull(Shown<Button>("Equip"));
			Assert.True(Locked("Zoom") && Locked("Collect"));

			// The first town reached shows the tutorial's overlay, which leads on to the menu.
			var town = KingdomScenes.Tile(Object.FindObjectOfType<Grid>(), KingdomScenes.Towns[0].Column, KingdomScenes.Towns[0].Row);
			KingdomScenes.TapOnMap(town.GetComponentInChildren<MapTown>());
			Assert.True(Host.RunUntil(() => GameObject.Find("Step0") != null));
			Assert.True(Tap("Equip"));
			Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "PlayerMenu"));
			Host.RunFrames(30);
			var card = Object.FindObjectOfType<EquipSwordCarousel>().Container.GetComponentInChildren<CarouselSword>();
			// Drags the carousel's first card up onto the first hero's secondary slot, which is
			// sword index 1 below.
			Drag(card.gameObject, Vector2.zero, new Vector2(0, 200), Shown<CarouselSword>("Inventory0Secondary").gameObject);
			Assert.Equal("accordion", Player.Instance.Party.Heroes[0].GetSword(1).Tag);
			Assert.True(Tap("CloseMenu"));
			InTutorialKingdom();
			Assert.Equal(2, Player.Instance.TutorialIndex);
			Assert.NotNull(Shown<Button>("Equip"));
			Assert.True(Locked("Zoom") && Locked("Collect"));

			// The battle won at this step ends the tutorial: the loot screen, and then HQ's door, lead to the last kingdom.
			Assert.True(TapQuest());
			Assert.True(TapUntil(() => Combat.BattleEnded));
			Assert.Equal(3, Player.Instance.TutorialIndex);
			Assert.True(OpenChest());
			Host.RunFrames(5);
			Tap("Continue");
			Assert.True(Host.RunUntil(() => BattleTour.Scene == "Rhyboflaven" && Shown<MapPlayer>("MapPlayer") != null));
			// Loads HQ directly from the kingdom, then goes back through the door to show that it
			// now leads to the last kingdom.
			SceneLoader.Instance.LoadScene("HQ", true, true);
			Assert.True(Host.RunUntil(() => BattleTour.Scene == "HQ"));
			Host.RunFrames(5);
			Tap("Door");
			Assert.True(Host.RunUntil(() => BattleTour.Scene == "Rhyboflaven" && Shown<MapPlayer>("MapPlayer") != null));
		}

		/// <summary>The troll-goblin's taunt shows in its balloon: a localized line of the kind, with the line's voice;
		/// the balloon then pops.</summary>
		private static void Taunted(string kind)
		{
			var balloon = Shown<Animator>("TauntBalloon");
			Assert.True(balloon.GetBool("Show"));
			string tag = "tutorial_encounter_trollblin_" + kind + "_";
			// Exactly one of the four localized lines of this kind must match the balloon. Its
			// index then names the voice clip, such as trollblin_idle_2 for the third line.
			int line = Enumerable.Range(0, 4).Single(i => Text("TauntText") == Localizer.Localize("[" + tag + i + "]"));
			Assert.True(Heard("trollblin_" + kind + "_" + line));
			Assert.True(Host.RunUntil(() => !balloon.GetBool("Show")));
		}

		[Fact]
		public void TheTutorialsTrollGoblinGrowlsAsItAppearsAndTauntsTheHeroesAtEachHit()
		{
			// Index 2 is the tutorial's last step, so the quest here is the battle against the
			// troll-goblin alone.
			Player.Instance.TutorialIndex = 2;
			Tap("Play");
			Assert.True(RunUntilScene("HQ"));
			Tap("Door");
			InTutorialKingdom();
			Assert.True(TapQuest());
			var troll = Assert.Single(Combat.AliveEnemies);
			Assert.Equal("Trollblin", troll.name);
			Taunted("idle");

			var sword = Combat.ActiveHero.Sword.Sword;
			// Gives the troll the first element type that is neither None nor the sword's, so this
			// hit draws the ineffective taunt. The matching type set next draws the effective one.
			troll.CurrentForm.ElementType = global::Element.Types.First(type => type != global::Element.Type.None && type != sword.ElementType);
			TapEnemy(troll, 1);
			Taunted("ineffective");
			troll.CurrentForm.ElementType = sword.ElementType;
			TapEnemy(troll, 1);
			Taunted("effective");
		}
	}
}
