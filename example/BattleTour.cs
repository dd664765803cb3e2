using System;
using System.Linq;
using TelmeRix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Example.PlayerHands;
using Object = UnityEngine.Object;

namespace Example
{
	/// <summary>
	/// A battle as a player plays it (the example's --battle), from a kingdom: a quest tapped, taps on the
	/// enemies until the first wave ends, a sword swap, the battle won through the chest to the loot screen;
	/// then another quest, taps until the ability is charged, the ability, a heal from the item bar, the
	/// battle lost, the ad's revive, lost again and given up.
	/// </summary>
	public static class BattleTour
	{
		public static CombatManager Combat => Object.FindObjectOfType<CombatManager>();

		public static string Scene => SceneManager.GetActiveScene().name;

		/// <summary>On the kingdom's map, taps a quest (or the story's quest, reading its dialogue through) and waits
		/// until its first wave fights.</summary>
		public static bool TapQuest(bool story = false)
		{
			var quest = GameObject.Find(story ? "StoryQuest(Clone)" : "Quest(Clone)");
			if (quest == null) return false;
			KingdomScenes.TapOnMap(quest.GetComponent<InteractiveMapElement>());
			Button next = null;
			while (story && Host.RunUntil(() => Scene == "Encounter" || ((next = Shown<Button>("DialogueContinue")) != null && next.IsInteractable())) && Scene != "Encounter")
			{
				SceneKit.Click(next);
				Host.RunFrames(20);
			}
			return Host.RunUntil(() => Scene == "Encounter" && Combat != null && Combat.IsEngaged);
		}

		/// <summary>Taps the enemy, as a finger on it (reaching it through its hit box), and lets a few frames pass.</summary>
		public static void TapEnemy(EncounterPawn enemy, int frames = 6)
		{
			if (enemy.GetComponent<Collider2D>() != null) SceneKit.Click(enemy.GetComponent<EnemyClickElement>());
			Host.RunFrames(frames);
		}

		/// <summary>Taps the first living enemy until done holds (true) or the battle is left (false).</summary>
		public static bool TapUntil(Func<bool> done)
		{
			while (!done())
			{
				if (Scene != "Encounter") return false;
				var enemy = Combat.AliveEnemies.FirstOrDefault();
				if (enemy != null) TapEnemy(enemy);
				else Host.RunFrame();
			}
			return true;
		}

		/// <summary>Drags the carried health item onto the hero's drop target.</summary>
		public static void UseItem(string item, string hero)
		{
			var card = Object.FindObjectsOfType<CarouselHealthItem>().First(i => i.GetHealthItem().name == item);
			Drag(card.gameObject, Vector2.zero, new Vector2(0, 200), Shown<EncounterItemDrop>(hero + "Drop").gameObject);
		}

		/// <summary>Taps the chest, once the heroes stand at it, until it opens and the loot screen shows.</summary>
		public static bool OpenChest()
		{
			return Host.RunUntil(() =>
			{
				var chest = Shown<BoxCollider2D>("Chest");
				if (chest != null && chest.enabled) SceneKit.Click(chest.GetComponent<ClickElement>());
				Host.RunFrames(10);
				return Scene == "LootScreen";
			});
		}

		public static void Run()
		{
			// The tour fights as a player past the tutorial: before, every battle is the troll-goblin's alone.
			Player.Instance.TutorialIndex = 3;
			var heroes = Player.Instance.Party.Heroes;
			Func<string> health = () => string.Join(", ", heroes.Select(h => h.HitPoints.Current + "/" + h.HitPoints.Maximum));
			Console.WriteLine("player: taps a quest");
			if (!TapQuest()) return;
			Console.WriteLine("step: wave 1 of " + Shown<TMPro.TMP_Text>("Waves").text + ": " + string.Join(", ", Combat.AliveEnemies.Select(Describe)));
			TapUntil(() => Shown<TMPro.TMP_Text>("Wave").text == "2" && Combat.IsEngaged);
			Console.WriteLine("step: wave 1 won; wave 2: " + string.Join(", ", Combat.AliveEnemies.Select(Describe)) + "; heroes " + health());

			Console.WriteLine("player: swaps Prohyas's swords");
			Tap("ProhyasSwapSwords");
			Console.WriteLine("step: Prohyas holds the " + Combat.Heroes[0].Sword.Sword.Tag + ", Prohyas is the active hero: " + (Combat.ActiveHero == Combat.Heroes[0]));

			TapUntil(() => false);
			Console.WriteLine("step: battle won; splints " + Player.Instance.Splints + ", experience " + Player.Instance.Party.Experience + ", encounters won " + Player.Instance.EncountersWon);
			Console.WriteLine("player: taps the chest until it opens");
			if (!OpenChest()) return;
			Host.RunFrames(30);
			Console.WriteLine("step: the loot screen shows " + Object.FindObjectsOfType<TMPro.TMP_Text>().First(t => t.name.EndsWith("SwordName") && t.gameObject.activeInHierarchy).text);
			Tap("Continue");
			if (!Host.RunUntil(() => Object.FindObjectOfType<MapPlayer>() != null)) return;
			Host.RunFrames(60);

			Console.WriteLine("player: taps a quest; the ability has " + Player.Instance.AbilityCharge + " of its charge");
			if (!TapQuest()) return;
			if (TapUntil(() => Shown<Button>("AbilityButton").IsInteractable()))
			{
				Console.WriteLine("player: taps the ability button (" + Combat.AbilitySword.Sword.Tag + "), then an enemy it marks");
				Tap("AbilityButton");
				var target = Combat.Participants.First(p => p.HasIndicator);
				SceneKit.Click(target.GetComponent<EnemyClickElement>() ?? (Component)target.GetComponent<ClickElement>());
				Host.RunUntil(() => Combat.IsEngaged || Scene != "Encounter");
				Console.WriteLine("step: the ability is used: " + string.Join(", ", Combat.AliveEnemies.Select(Describe)) + "; heroes " + health());
			}

			if (Host.RunUntil(() => Scene != "Encounter" || Combat.Heroes.Any(h => h.Health < 1f)) && Scene == "Encounter")
			{
				var wounded = Combat.Heroes.OrderBy(h => h.Health).First();
				Console.WriteLine("player: opens the item bar and drops a heal item on " + wounded.name + " (heroes " + health() + ")");
				Tap("ItemButton");
				UseItem("Heal", wounded.name);
				Tap("ItemButton");
				Console.WriteLine("step: heroes " + health() + ", heal items left: " + HealthCollection.Instance.GetItemAt(0).CarryAmount);
			}

			Console.WriteLine("player: lets the enemies fight");
			Host.RunUntil(() => Shown<Button>("WatchAd") != null, 20000);
			Console.WriteLine("step: game over (heroes " + health() + "); player: taps Watch ad");
			Tap("WatchAd");
			Host.RunUntil(() => Combat.IsEngaged && Combat.AliveHeroes.Count == 2, 2000);
			Console.WriteLine("step: the ad played, the heroes are back (" + health() + ") and fight on");
			Host.RunUntil(() => Shown<Button>("Continue") != null, 20000);
			Console.WriteLine("step: game over again, no second ad; player: taps Continue");
			Tap("Continue");
			Host.RunUntil(() => Object.FindObjectOfType<MapPlayer>() != null);
			Console.WriteLine("step: back in " + Scene + " at the last town, heroes " + health() + ", wave budget " + Player.Instance.Difficulty.WaveBudget);
		}

		/// <summary>The example's --simulate: a quest tapped with the encounter's simulator on, which plays the battle.</summary>
		public static void Simulate()
		{
			Player.Instance.TutorialIndex = 3;
			EncounterScenes.Simulate = true;
			Console.WriteLine("player: taps a quest; the simulator plays it");
			if (!TapQuest() || !Host.RunUntil(() => Combat.BattleEnded, 20000)) return;
			Console.WriteLine("step: the battle is " + (Combat.AliveHeroes.Count > 0 ? "won" : "lost") + "; swords " + string.Join(", ", Player.Instance.Party.Heroes
				.Select(h => string.Join("+", h.SwordIndices.Select((s, i) => h.GetSword(i).Tag + " " + (h.GetSword(i).Level + 1))))) + "; encounters won " + Player.Instance.EncountersWon);
			if (Combat.AliveHeroes.Count > 0 && OpenChest()) Console.WriteLine("step: the chest opened to the loot screen");
		}

		private static string Describe(Enemy enemy)
		{
			return enemy.name + " (" + enemy.CurrentForm.ElementType + (enemy.Duff != null ? ", " + enemy.Duff.name : "") + ")";
		}
	}
}
