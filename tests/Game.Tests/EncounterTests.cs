/*
 * Drives whole battles through the game's own screens. Each test first sets the party, swords,
 * items or difficulty on Player.Instance, then reaches the first wave through ToBattle. It then
 * taps enemies, heroes and buttons and runs frames through Host until the combat state, an
 * animator or the scene shows the expected result. Damage and health are checked against the
 * game's own formulas: the sword's attack times the element multiplier, and enemy health as a
 * fraction of a base of 20 grown by 1.1 per enemy level.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using SVGImporter;
using TelmeRix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.BattleTour;
using static Example.PlayerHands;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>Battles, reached as a returning player reaches them: Play, HQ, the last kingdom, a quest tapped.</summary>
	public class EncounterTests : GameTest
	{
		/// <summary>
		/// Read on each access, so a test sees the heroes and difficulty of the current run even
		/// after NewRun replaced them.
		/// </summary>
		private static Hero[] Heroes => Player.Instance.Party.Heroes;
		private static Difficulty Difficulty => Player.Instance.Difficulty;

		/// <summary>Past the tutorial, into the last kingdom, then a tap on a random quest or on the story's; the first
		/// wave fights.</summary>
		private static void ToBattle(bool story = false)
		{
			// A tutorial index above zero marks a returning player, so Play leads to HQ rather
			// than the intro.
			Player.Instance.TutorialIndex = 3;
			Tap("Play");
			Assert.True(Host.RunUntil(() => Scene == "HQ"));
			// The extra frames let the newly active scene finish starting before the next step
			// uses it.
			Host.RunFrames(30);
			WorldLoader.Instance.LoadLastKingdom();
			// Waiting for the MapPlayer as well as the scene name keeps the quest tap from running
			// before the map is built.
			Assert.True(Host.RunUntil(() => Scene == "Rhyboflaven" && Object.FindObjectOfType<MapPlayer>() != null));
			Host.RunFrames(60);
			Assert.True(TapQuest(story));
		}

		private static string Text(string name)
		{
			// Throws if no shown element has that name, so a missing label fails the test at the
			// lookup itself.
			return Shown<TMP_Text>(name).text;
		}

		/// <summary>The damage the active hero's sword does to the enemy with a tap.</summary>
		private static float Hit(Enemy enemy)
		{
			var sword = Combat.ActiveHero.Sword.Sword;
			// The multiplier is 2 when the sword's element matches the enemy's and 1 otherwise, as
			// GameRulesTests checks. An attack of 10 against a matching goblin therefore gives 20.
			return sword.Attack * global::Element.GetMultiplier(sword.ElementType, enemy.CurrentForm.ElementType);
		}

		private static DamageFloater Floater(float damage)
		{
			// Single throws when no floater, or more than one, shows this amount, so each call
			// proves exactly one hit of that size was shown.
			return Object.FindObjectsOfType<DamageFloater>().Single(f => f.GetComponentInChildren<TMP_Text>().text == damage.FormatBigNumber());
		}

		[Fact]
		public void TappingAQuestStartsItsBattleWithWavesOfTheGroupsWithinTheBudgetAtTheEnemyLevel()
		{
			Difficulty.WaveBudget = 4;
			Difficulty.EnemyLevel = 2;
			ToBattle();

			Assert.Null(EncounterManager.StoryQuest);
			Assert.True(Shown<Animator>("Enemies").GetBool("Show"));
			// Wave 1 of 2: a budget of 4 is spent over two waves.
			Assert.Equal(new[] { "1", "2" }, new[] { Text("Wave"), Text("Waves") });
			// Only a goblin fits a budget of 4; it takes the first slot of the order.
			var goblin = Assert.Single(Combat.AliveEnemies);
			Assert.Equal(("Goblin", 4), (goblin.name, goblin.Slot));
			float hit = Hit(goblin);
			TapEnemy(goblin, 1);
			// Enemy health is a fraction of its maximum. At enemy level 2 a goblin has 20 × 1.1 ×
			// 1.1 = 24.2 points, so a hit of 10 leaves 1 − 10/24.2 ≈ 0.587.
			Assert.Equal(1f - hit / (20f * 1.1f * 1.1f), goblin.Health, 3);
		}

		[Fact]
		public void EnemiesAttackTheActiveHeroAndEachWaveEndsWhenItsEnemiesFallUntilTheHeroesWin()
		{
			Difficulty.WaveBudget = 4;
			ToBattle();
			var active = Combat.ActiveHero;
			var passive = Combat.PassiveHero;

			Host.RunFrames(60);
			// The goblin hits for 5, and only the active hero takes the hit; against a maximum of
			// 100 that leaves 0.95.
			Assert.Equal(1f - 5f / active.Hero.HitPoints.Maximum, active.Health, 3);
			Assert.Equal(1f, passive.Health);
			// The item button hurries more the less health the weakest hero has.
			Assert.Equal(2f - active.Health, Shown<Animator>("ItemButton").speed, 3);

			// Kept so the test can later check that the first wave's goblin was destroyed.
			var first = Combat.AliveEnemies[0];
			Assert.True(TapUntil(() => Text("Wave") == "2" && Combat.IsEngaged));
			// Unity's overloaded equality makes a destroyed object compare equal to null, which is
			// how the test sees that the goblin was removed.
			Assert.True(first == null);
			Assert.Equal("Goblin", Assert.Single(Combat.AliveEnemies).name);
			Assert.True(TapUntil(() => Combat.BattleEnded));
			Assert.Empty(Combat.AliveEnemies);
			// Winning the last wave always leads to the chest scene.
			Assert.True(Host.RunUntil(() => Scene == EncounterScenes.ChestScene));
		}

		[Fact]
		public void TappingAnEnemyHitsItWithTheActiveSwordShowsTheDamageAndChargesTheAbility()
		{
			Difficulty.WaveBudget = 5;
			ToBattle();
			var enemy = Combat.AliveEnemies[0];
			var sword = Combat.ActiveHero.Sword.Sword;
			float hit = Hit(enemy);
			float charge = Player.Instance.AbilityCharge;

			TapEnemy(enemy, 1);
			Assert.True(Combat.ActiveHero.GetComponent<Animator>().GetBool("Attack"));
			Assert.NotNull(Floater(hit));
			Assert.True(enemy.Health < 1f);
			// Each tap adds exactly the sword's own AbilityChargeIncrease when no duff is on the
			// enemy; compare the halved charge checked later.
			Assert.Equal(charge + sword.AbilityChargeIncrease, Player.Instance.AbilityCharge);
		}

		[Fact]
		public void AnEffectiveHitDoesDoubleDamageAndKeepsTheBattlePerfectAndAnIneffectiveOneDoesNot()
		{
			Difficulty.WaveBudget = 4;
			// Level 3 sets the goblin's health to 20 × 1.331 = 26.62, the value used in the health
			// check below.
			Difficulty.EnemyLevel = 3;
			ToBattle();
			var goblin = Combat.AliveEnemies[0];
			var sword = Combat.ActiveHero.Sword.Sword;
			// Giving the goblin the sword's own element makes the next hit effective, with the ×2
			// multiplier.
			goblin.CurrentForm.ElementType = sword.ElementType;

			TapEnemy(goblin, 1);
			var floater = Floater(2 * sword.Attack).GetComponentInChildren<TMP_Text>();
			// Effective hits show a yellow floater at scale 1.2; ineffective ones, below, show
			// grey at 0.9.
			Assert.Equal((Color.yellow, 1.2f), (floater.color, floater.rectTransform.localScale.x));
			Assert.NotNull(Shown<Transform>("Tap" + sword.ElementType));
			Assert.True(goblin.GetComponent<Animator>().GetBool("Crit"));
			Assert.Equal(1f - 2 * sword.Attack / (20f * 1.331f), goblin.Health, 3);
			// The battle stays perfect while every hit has been effective; the first ineffective
			// hit clears it for good.
			Assert.True(Combat.PerfectBattle);

			goblin.CurrentForm.ElementType = global::Element.Types.First(type => type != sword.ElementType);
			TapEnemy(goblin, 1);
			floater = Floater(sword.Attack).GetComponentInChildren<TMP_Text>();
			Assert.Equal((Color.grey, 0.9f), (floater.color, floater.rectTransform.localScale.x));
			Assert.NotNull(Shown<Transform>("TapIneffective"));
			Assert.False(Combat.PerfectBattle);
		}

		[Fact]
		public void TappingTheOtherHeroMakesItActiveAndTheBeltSwordSwapsIntoTheHand()
		{
			ToBattle();
			// There are exactly two heroes, with indices 0 and 1, so 1 − index picks the other
			// one.
			int other = 1 - CombatManager.ActiveHeroIndex;
			SceneKit.Click(Combat.Heroes[other].GetComponent<ClickElement>());
			Assert.Equal(other, CombatManager.ActiveHeroIndex);
			Assert.True(Combat.Heroes[other].GetComponent<Animator>().GetBool("Active"));
			Assert.False(Combat.Heroes[1 - other].GetComponent<Animator>().GetBool("Active"));

			Assert.True(Tap("ProhyasSwapSwords"));
			// Tapping Prohyas's belt slot also makes him the active hero (index 0) before swapping
			// his swords.
			Assert.Equal(0, CombatManager.ActiveHeroIndex);
			Assert.Equal(1, Heroes[0].PrimarySword);
			Assert.Equal("rocket", Combat.ActiveHero.Sword.Sword.Tag);
			// After the swap the hand slot shows the former belt sword and the belt slot shows the
			// former hand sword.
			Assert.Same(Heroes[0].GetSword(1).UiGraphic, Shown<SwordSlot>("ProhyasSwordSlot").transform.Find("Sword").GetComponent<SVGImage>().vectorGraphics);
			Assert.Same(Heroes[0].GetSword(0).UiGraphic, Shown<SwordSlot>("ProhyasSwapSwords").transform.Find("Sword").GetComponent<SVGImage>().vectorGraphics);
			// Vambre carries one sword: no belt to swap from.
			Assert.Null(Shown<SwordSlot>("VambreSwapSwords"));
		}

		[Fact]
		public void AChargedHeroAbilityMarksTheHeroesABackgroundTapCancelsItAndAHeroTapFiresIt()
		{
			var teapot = SwordCollection.Instance.GetSwordByTag("teapot");
			SwordCollection.Instance.AddSwordToInventory(teapot, false);
			Heroes[0].SetSword(0, teapot);
			Heroes[1].SetSword(0, teapot);
			Heroes[0].HitPoints.Current = 40;
			Heroes[1].HitPoints.Current = 60;
			// Setting the charge to the threshold makes the ability ready as soon as the battle
			// starts.
			Player.Instance.AbilityCharge = Player.Instance.AbilityChargeThreshold;
			ToBattle();

			Assert.True(Tap("AbilityButton"));
			Assert.True(Combat.AbilityPrimed);
			// The teapot's ability targets heroes, so only the heroes are marked.
			Assert.All(Combat.Heroes, hero => Assert.True(hero.HasIndicator));
			Assert.All(Combat.AliveEnemies, enemy => Assert.False(enemy.HasIndicator));
			SceneKit.Click(Shown<ClickElement>("Background"));
			Assert.False(Combat.AbilityPrimed);
			// Cancelling clears the marks along with the primed flag.
			Assert.False(Combat.Heroes[0].HasIndicator);

			Assert.True(Tap("AbilityButton"));
			var before = Heroes.Select(hero => hero.HitPoints.Current).ToArray();
			SceneKit.Click(Combat.Heroes[1].GetComponent<ClickElement>());
			// Firing spends the whole charge.
			Assert.Equal(0f, Player.Instance.AbilityCharge);
			Assert.True(Host.RunUntil(() => Combat.IsEngaged));
			// Prohyas gains 30 and Vambre 36. With maximums of 100 and 120 (shown in HqTests),
			// both gains are the same 30% share of each hero's maximum.
			Assert.Equal(new[] { before[0] + 30f, before[1] + 36f }, Heroes.Select(hero => hero.HitPoints.Current));
		}

		[Fact]
		public void FromTheItemBarAHealItemHealsAWoundedHeroAndAReviveItemRaisesAFallenOne()
		{
			Heroes[0].HitPoints.Current = 30;
			Heroes[1].HitPoints.Current = 0;
			ToBattle();
			var heal = HealthCollection.Instance.GetItemAt(0);
			var revive = HealthCollection.Instance.GetItemAt(1);
			// A hero set to 0 points starts the battle already dead.
			Assert.True(Combat.Heroes[1].GetComponent<Animator>().GetBool("Dead"));

			Assert.True(Tap("ItemButton"));
			Assert.True(Combat.ItemUsePrimed);
			// Opening the item bar pauses the fight until an item is used or the bar is closed.
			Assert.False(Combat.IsEngaged);
			UseItem("Heal", "Vambre");
			// A heal on a fallen hero does nothing and uses no item: the carried amount stays at
			// 3.
			Assert.Equal((0f, 3), (Heroes[1].HitPoints.Current, heal.CarryAmount));
			float health = Heroes[0].HitPoints.Current;
			UseItem("Heal", "Prohyas");
			// A heal restores half of Prohyas's maximum of 100 and uses up one item.
			Assert.Equal((health + 50f, 2), (Heroes[0].HitPoints.Current, heal.CarryAmount));

			UseItem("Revive", "Vambre");
			// The revive raises Vambre to 60, half of his 120, and uses the only revive carried.
			Assert.Equal((60f, 0), (Heroes[1].HitPoints.Current, revive.CarryAmount));
			Assert.Equal(2, Combat.AliveHeroes.Count);
			Assert.False(Combat.Heroes[1].GetComponent<Animator>().GetBool("Dead"));
		}

		[Fact]
		public void TheStoryQuestsEnemiesStandThereAtOnceAndEachUsesItsSpecial()
		{
			ToBattle(story: true);
			Assert.NotNull(EncounterManager.StoryQuest);
			// Story enemies appear at once ("ShowInstant") instead of through the normal "Show"
			// animation.
			Assert.True(Shown<Animator>("Enemies").GetBool("ShowInstant"));
			Assert.Equal(new[] { "Morbidia", "Gateaux", "Nohyas", "Rex", "Flonk", "NohyasMiniBoss", "SuckerPunch" }, Combat.AliveEnemies.Select(e => e.name));
			// Slots are fixed places in the formation: Rex stands in slot 4 and the sucker punch
			// in slot 8.
			var rex = Combat.GetEnemyAtSlot(4);
			var suckerPunch = Combat.GetEnemyAtSlot(8);
			var passive = Combat.PassiveHero;

			// The sucker punch takes no tap and has the others' mean health.
			TapEnemy(suckerPunch, 1);
			Assert.True(suckerPunch.IsAlive);
			TapEnemy(rex, 1);
			// Recorded so that the bats' later heal can be seen as a rise above it.
			float hurt = rex.Health;
			// The mean is taken over every enemy but the sucker punch, so it follows the others as
			// they are hurt.
			Assert.Equal(Combat.AllEnemies.Where(e => e != suckerPunch).Average(e => e.Health), suckerPunch.Health, 3);
			// Rex enrages into a charm enemy; Gateaux and then Nohyas summon goblins beside the others.
			Assert.True(Host.RunUntil(() => rex.Duff is EnrageDuff, 300));
			Assert.Equal(global::Element.Type.Charm, rex.CurrentForm.ElementType);
			Assert.True(Shown<DuffIndicator>("DuffIndicator4").DuffIsActive);
			Assert.NotNull(Shown<Transform>("Bats(Clone)"));
			// Slot 6 fills only with the second summon, so waiting for it covers both summons.
			Assert.True(Host.RunUntil(() => Combat.GetEnemyAtSlot(6) != null, 300));
			Assert.Equal(new[] { "Goblin", "Goblin" }, new[] { Combat.GetEnemyAtSlot(0), Combat.GetEnemyAtSlot(6) }.Select(e => e?.name));
			// Flonk hits both heroes; Morbidia's bats heal every enemy unless an ability drives them off.
			Assert.True(Host.RunUntil(() => passive.Health < 1f, 300));
			Assert.True(Host.RunUntil(() => rex.Health > hurt, 300));

			// The mini boss gives every other enemy another element.
			Assert.True(Host.RunUntil(() => Shown<Animator>("TypeChange") != null && Shown<Animator>("TypeChange").GetBool("Activate"), 300));
			// Taken before the element change so that every enemy's new element can be compared
			// with its old one.
			var elements = Combat.AliveEnemies.Where(e => e.name != "NohyasMiniBoss").ToDictionary(e => e, e => e.CurrentForm.ElementType);
			Host.RunFrames(120);
			// Every enemy but the mini boss must have changed, so the assertion fails if even one
			// kept its element.
			Assert.All(elements, pair => Assert.NotEqual(pair.Value, pair.Key.CurrentForm.ElementType));
		}

		[Fact]
		public void BeatenTheHeroesGetOneRevivalForAnAdAndAfterThatContinueGivesUpTheQuest()
		{
			Heroes[0].HitPoints.Current = 2;
			// Two points fall below the goblin's hit of 5, so both heroes fall quickly and the
			// defeat screen appears.
			Heroes[1].HitPoints.Current = 2;
			var town = new CubeIndex(2, 1, -3);
			// On giving up, the player is placed back at this town, as checked at the end.
			MapDataController.Instance.LastVisitedTown = town;
			// A short ad keeps the revival quick to run.
			Run.Ads.AdSeconds = 0.5f;
			ToBattle();
			Assert.True(Host.RunUntil(() => Shown<Button>("WatchAd") != null));
			// Only one revival is offered per battle: the first defeat shows WatchAd and no
			// Continue.
			Assert.Null(Shown<Button>("Continue"));
			int ads = Run.Ads.AdsPlayed.Count;

			Assert.True(Tap("WatchAd"));
			Assert.True(Host.RunUntil(() => Combat.AliveHeroes.Count == 2 && Combat.IsEngaged));
			Assert.Equal(ads + 1, Run.Ads.AdsPlayed.Count);
			// The ad revival restores both heroes to full health, not only the fallen one.
			Assert.All(Heroes, hero => Assert.Equal(hero.HitPoints.Maximum, hero.HitPoints.Current));
			Assert.True(Combat.ActiveHero.IsAlive);

			Heroes[0].HitPoints.Current = 2;
			Heroes[1].HitPoints.Current = 2;
			// The second defeat offers only Continue, because the ad revival is already spent.
			Assert.True(Host.RunUntil(() => Shown<Button>("Continue") != null));
			Assert.Null(Shown<Button>("WatchAd"));
			Assert.True(Tap("Continue"));
			Assert.True(Host.RunUntil(() => Scene == "Rhyboflaven" && Object.FindObjectOfType<MapPlayer>() != null));
			// Giving up resets the wave budget to its minimum and heals the party, besides moving
			// the player.
			Assert.Equal(Difficulty.MinWaveBudget, Difficulty.WaveBudget);
			Assert.All(Heroes, hero => Assert.Equal(hero.HitPoints.Maximum, hero.HitPoints.Current));
			Assert.Equal(town, MapDataController.Instance.PlayerCubePosition);
		}

		[Fact]
		public void AWonBattleIsRecordedPaysSplintsAndExperienceAndTheChestLeadsToTheSwordOnTheLootScreen()
		{
			Difficulty.WaveBudget = 4;
			ToBattle();
			var swords = SwordCollection.Instance.GetAllSwords();
			Assert.True(TapUntil(() => Combat.BattleEnded));

			// One won battle with a budget of 4 pays 20 experience and 20 splints.
			Assert.Equal((1, 20f, 20f), (Player.Instance.EncountersWon, Player.Instance.Party.Experience, Player.Instance.Splints));
			Assert.NotNull(Shown<Transform>("Coin(Clone)"));
			Assert.True(Shown<ExperienceBar>("ExperienceBar").GetComponent<Animator>().GetBool("Show"));
			Host.RunFrames(60);
			// Level 1 needs 100 experience, so 20 fills the bar to 0.2.
			Assert.Equal(0.2f, Shown<Image>("ExperienceFill").fillAmount, 3);
			var sword = SwordLootScreen.NewSword;
			// A sword already owned merges on the loot screen; a new one is added, so the label to
			// check depends on this.
			bool owned = swords.Contains(sword);

			Assert.True(OpenChest());
			Host.RunFrames(10);
			Assert.Contains("chest_open", Host.OneShots.Select(o => o.Clip.name));
			Assert.StartsWith(sword.Name, Text(owned ? "MergedSwordName" : "NewSwordName"));
			Assert.True(SwordCollection.Instance.ContainsSword(sword));
			var streak = TrophyController.Instance.Trophies.Single(t => t.StatisticTag == "EncounterStreak");
			// A single win counts 1 toward the streak trophy's target of 5.
			Assert.Equal("1/5", TrophyController.Instance.GetProgress(streak));
			Assert.True(Tap("Continue"));
			Assert.True(Host.RunUntil(() => Scene == "Rhyboflaven"));
		}

		[Fact]
		public void TheSimulatorTakesTheBestSwordForTheEnemyWinsAndUpgradesTheCheapestSword()
		{
			Player.Instance.Splints = 60;
			Difficulty.WaveBudget = 4;
			var logs = new List<string>();
			// Log messages are collected so the test can find the simulator's upgrade line.
			Application.logMessageReceived += (message, trace, type) => logs.Add(message);
			ToBattle();
			// Prohyas holds two swords, Vambre one.
			SceneKit.Click(Combat.Heroes[0].GetComponent<ClickElement>());
			var hero = Combat.ActiveHero;
			var goblin = Combat.AliveEnemies[0];
			// Matching the goblin to the belt sword makes that one the best choice, so the
			// simulator has to swap to it.
			goblin.CurrentForm.ElementType = hero.Hero.GetSword(1).ElementType;
			// Sets the simulator's private flag that turns on best-sword selection before it is
			// enabled.
			var simulator = Object.FindObjectOfType<Simulator>().Set("_optimalSelect", true);
			simulator.enabled = true;

			Host.RunFrame();
			Assert.Equal(1, hero.Hero.PrimarySword);
			// In a single frame the simulator swaps swords and kills the goblin.
			Assert.Equal(0f, goblin.Health);
			Assert.True(Host.RunUntil(() => Combat.BattleEnded));
			var upgraded = Heroes[0].GetSword(0);
			// 60 splints, plus 20 for the win, minus 50 for the upgrade to level 1, leaves 30.
			Assert.Equal((1, 60f + 20f - 50f), (upgraded.Level, Player.Instance.Splints));
			Assert.Contains(" Hero 0 Sword " + upgraded.Name + " at 1: 1", logs);
		}

		[Fact]
		public void ADuffRunsOnlyWhileTheBattleIsEngagedShowsOnTheEnemysSlotAndHalvesTheCharge()
		{
			var rocket = SwordCollection.Instance.GetSwordByTag("rocket");
			// Prohyas's belt sword is the rocket (see the swap test), so after these two lines
			// either active hero holds the rocket.
			Heroes[0].SwapSwords();
			Heroes[1].SetSword(0, rocket);
			Player.Instance.AbilityCharge = Player.Instance.AbilityChargeThreshold;
			Difficulty.WaveBudget = 4;
			ToBattle();
			var goblin = Combat.AliveEnemies[0];
			Assert.True(Tap("AbilityButton"));
			// The primed rocket ability lands on the tapped goblin and puts a SpeedDuff on it.
			TapEnemy(goblin, 1);
			Assert.True(Host.RunUntil(() => Combat.IsEngaged));
			Assert.IsType<SpeedDuff>(goblin.Duff);
			Assert.True(Shown<DuffIndicator>("DuffIndicator4").DuffIsActive);

			goblin.CurrentForm.ElementType = global::Element.Types.First(type => type != rocket.ElementType);
			TapEnemy(goblin, 1);
			// The ability emptied the charge, so one tap with a duff on the enemy adds half the
			// sword's usual increase.
			Assert.Equal(rocket.AbilityChargeIncrease / 2f, Player.Instance.AbilityCharge);

			Assert.True(Tap("ItemButton"));
			// While the item bar pauses the fight the duff's timer stands still, so it outlasts
			// 600 frames.
			Host.RunFrames(600);
			Assert.NotNull(goblin.Duff);
			Assert.True(Tap("ItemButton"));
			Host.RunFrames(200);
			Assert.NotNull(goblin.Duff);
			Host.RunFrames(120);
			// Once the fight resumes, the duff ends after 200 to 320 frames.
			Assert.Null(goblin.Duff);
			Assert.False(Shown<DuffIndicator>("DuffIndicator4").DuffIsActive);
		}

		[Fact]
		public void AHitLeavingAHeroUnderOnePointIsFatalAndTheOtherHeroFightsOn()
		{
			Difficulty.WaveBudget = 4;
			ToBattle();
			var first = Combat.ActiveHero;
			var other = Combat.PassiveHero;
			// The goblin hits for 5.
			first.Hero.HitPoints.Current = 5.5f;

			Assert.True(Host.RunUntil(() => !first.IsAlive, 300));
			Assert.Equal(0f, first.Hero.HitPoints.Current);
			Assert.Equal(new[] { other }, Combat.AliveHeroes);
			Assert.Same(other, Combat.ActiveHero);
			Assert.True(first.GetComponent<Animator>().GetBool("Dead"));
			// The surviving hero becomes the active one and is attacked next.
			Assert.True(Host.RunUntil(() => other.Health < 1f, 300));
		}
	}
}
