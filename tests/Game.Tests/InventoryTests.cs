/*
 * Exercises the logged-in game's item collections through their singletons: levelling a sword
 * against the player's splints, syncing swords with the backend in both directions, filtering
 * health items by carry amount, completing trophies from statistics and keeping that across a save
 * and restart, and the modal confirm dialog. The running game, Run's identity and backend services
 * and the tap helpers come from GameTest and PlayerHands.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Repositories;
using Common.User;
using RSG;
using TelmeRix;
using UnityEngine;
using Player = TelmeRix.Player;
using Xunit;
using static Example.PlayerHands;

namespace Game.Tests
{
	/// <summary>Swords, health items, trophies and the confirm dialog of a logged-in game.</summary>
	public class InventoryTests : GameTest
	{
		[Fact]
		public void ASwordLevelsUpOnlyWhenThePlayerHasTheSplintsForIt()
		{
			var sword = SwordCollection.Instance.GetSword(0);
			Assert.Equal("Bubble Sword", sword.Name);
			Assert.Equal(Element.Type.Charm, sword.ElementType);
			Assert.Equal("Abilities/Bubble", sword.ActiveAbility);
			Assert.Equal(Balancing.GetPlayerAttack(0, 0f), sword.Attack);

			// With one splint too few, LevelUp leaves the level at 0.
			Player.Instance.Splints = sword.LevelSplints - 1;
			sword.LevelUp();
			Assert.Equal(0, sword.Level);

			// With exactly LevelSplints the level rises to 1 and the splints drop to 0, so the
			// whole LevelSplints is spent; Attack then follows Balancing.GetPlayerAttack for level
			// 1.
			Player.Instance.Splints = sword.LevelSplints;
			sword.LevelUp();
			Assert.Equal(1, sword.Level);
			Assert.Equal(0, Player.Instance.Splints);
			Assert.Equal(Balancing.GetPlayerAttack(1, 0f), sword.Attack);
		}

		[Fact]
		public void SwordsGoToTheBackendWhenFoundAndComeFromItWhenUnlockedThere()
		{
			// hero1's uuid is the key of the player record on the backend.
			var uuid = Run.Identity.Users.Single(u => u.Username == "hero1").Uuid;
			var repository = Run.Container.Resolve<SwordRepository>();
			var swords = SwordCollection.Instance;
			Assert.False(swords.HasNewSword());
			// Raising dolphin to 2 sets up the level the new cactus is expected to take below.
			swords.GetSwordByTag("dolphin").ApplyLevel(2);

			swords.AddSwordToInventory("cactus");
			var cactusId = repository.GetSwordBySlug("cactus").Id;
			// The backend stores the sword under its repository Id, not its slug, and the write is
			// waited for with RunUntil instead of being checked at once.
			Assert.True(Host.RunUntil(() => Run.Backend.GetPlayer(uuid).Swords.ContainsKey(cactusId)));
			Assert.True(swords.GetSwordByTag("cactus").IsNewSword);
			// A second one takes the level of its element's best, then, at that level, one more.
			Assert.Equal(2, swords.GetSwordByTag("cactus").Level);
			swords.AddSwordToInventory("cactus");
			Assert.Equal(3, swords.GetSwordByTag("cactus").Level);

			// Anchor is unlocked only on the backend. The player reload is waited for before
			// LoadApiSwords runs, so the collection is rebuilt from the refreshed data.
			Run.Backend.SetSwordXp(uuid, repository.GetSwordBySlug("anchor").Id, 5);
			Wait(Run.Container.Resolve<PlayerController>().LoadPlayer());
			swords.LoadApiSwords();
			Assert.True(swords.ContainsSword("anchor"));
		}

		[Fact]
		public void HealthItemsListOnlyThoseThePlayerCarries()
		{
			var items = HealthCollection.Instance;
			Assert.Equal(new[] { HealthType.Heal, HealthType.Revive }, items.GetAllItems().Select(i => i.HealthType));
			// Emptying the item at index 1 (Revive) leaves only the Heal item, named Healing
			// Potion, in the filled list.
			items.GetItemAt(1).CarryAmount = 0;
			Assert.Equal(new[] { "Healing Potion" }, items.GetAllFilledItems().Select(i => i.ItemName));
		}

		[Fact]
		public void AStatisticPastItsGoalCompletesItsTrophyOnceAndThatIsSaved()
		{
			var trophies = TrophyController.Instance;
			var master = trophies.Trophies.Single(t => t.StatisticTag == "MaxSwordLevel");
			var completed = new List<string>();
			master.OnComplete.AddListener(completed.Add);

			// 3 is under the goal and 6 passes it. Dropping to 2 and rising to 7 must not complete
			// it a second time, so the listener sees exactly one title. Progress reads 5/5 even at
			// 7, so the shown value is capped at the goal.
			trophies.SetValue("MaxSwordLevel", 3);
			Assert.False(master.IsCompleted);
			trophies.SetValue("MaxSwordLevel", 6);
			trophies.SetValue("MaxSwordLevel", 2);
			trophies.SetValue("MaxSwordLevel", 7);
			Assert.Equal(new[] { master.Title }, completed);
			Assert.Equal("5/5", trophies.GetProgress(master));

			// The save comes before NewRun, so the completed flag can be read back in the new run.
			SaveData.Save();
			NewRun();
			ToStartScreen();
			Assert.True(TrophyController.Instance.Trophies.Single(t => t.StatisticTag == "MaxSwordLevel").IsCompleted);
		}

		[Fact]
		public void TheConfirmDialogRunsItsActionOnOkOnly()
		{
			int confirmed = 0;
			ModalWindow.Show(Localizer.Localize("[closegame]"), () => confirmed++);
			Assert.Equal("Do you want to quit the game?", GameObject.Find("ModalText").GetComponent<TMPro.TMP_Text>().text);
			// Cancel closes the quit dialog without running its action. OK on the ShowOk dialog
			// runs its action, so the count is 1, and afterwards no Window object is left.
			Tap("ModalCancel");
			ModalWindow.ShowOk(Localizer.Localize("[error_no_internet]"), () => confirmed++);
			Tap("ModalOk");

			Assert.Equal(1, confirmed);
			Assert.False(GameObject.Find("Window") != null);
		}
	}
}
