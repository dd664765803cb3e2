/*
 * Drives the reward overlay through the run's container and backend. Backend commands raise reward
 * events, and the listening RewardController opens the RewardOverlay scene and fires one event per
 * reward page shown. The handlers read the overlay's own views at that moment, so the lists record
 * what a player saw and in what order. The first test then starts a new run to check that the
 * rewards were saved.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Download;
using Common.Repositories;
using Common.RewardOverlay;
using Common.Signals;
using GalnoRex;
using RSG;
using SeldeTra.RewardsApp;
using SeldeTra.RewardsApp.RewardViews;
using TelmeRix;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using PlayerController = Common.User.PlayerController;

namespace Game.Tests
{
	/// <summary>The reward overlay: the rewards of backend commands shown one after another.</summary>
	public class RewardTests : GameTest
	{
		private static string Text(string path)
		{
			// Looks the path up beside RewardMainView, under its parent, so it works only while
			// the overlay is loaded.
			return Object.FindObjectOfType<RewardMainView>().transform.parent.Find(path).GetComponent<TMP_Text>().text;
		}

		[Fact]
		public void CommandRewardsShowOneAfterAnotherAndLandInTheSavedGame()
		{
			var controller = Run.Container.Resolve<RewardController>();
			var backend = Run.Container.Resolve<BackendService>();
			var swords = Run.Container.Resolve<SwordRepository>();
			var shown = new List<string>();
			controller.OnSwordUnlock += d => shown.Add("sword " + swords.GetSwordById(d.swordId).Slug);
			// The level text is read as the credits event fires, which records what the sword
			// panel shows on that page.
			controller.OnCredits += d => shown.Add("credits " + d.amount + ", level shown " + Text("SwordAnimations/SwordPanel/Level"));
			controller.OnChest += d => shown.Add("chest " + d.rewardCollectionId);
			// The chest's bottom texture is read as the next item shows, which proves the cached
			// skin is already applied.
			controller.OnContentItem += d => shown.Add("item " + d.contentItemId + ", chest shown "
				+ Object.FindObjectOfType<ChestRewardView>().transform.Find("Bottom").GetComponent<RawImage>().texture.name);
			var viewed = new List<uint>();
			Run.Container.Resolve<RewardViewedSignal>().Event += viewed.Add;
			var rocket = SwordCollection.Instance.GetSwordByTag("rocket");
			int rocketLevel = rocket.Level;
			float splints = Player.Instance.Splints;

			// The chest's skin is in the download cache already, so it is in place when the item after it shows.
			var bottom = Run.Backend.BaseUrl + "uploads/chests/harbour/bottom_2.png";
			Wait(Run.Container.Resolve<IAssetDownloader<Texture2D>>().Download(bottom));

			controller.StartListeningToRewardEvents();
			Wait(backend.SwordExternalUnlock(swords.GetSwordBySlug("anchor").Id));
			var closed = false;
			// The close wait is hooked after the first command but before the others, so it
			// resolves only when the whole queue has been shown.
			controller.WaitUntilOverlayIsClosed().Done(() => closed = true);
			Wait(backend.SwordExternalUnlock(swords.GetSwordBySlug("rocket").Id));
			Wait(backend.EpisodeIdentify(101));
			Wait(backend.EpisodeIdentify(104));
			// The last page is 50 credits, so the run waits up to 6000 frames for a credits view
			// showing 50.
			Assert.True(Host.RunUntil(() => Object.FindObjectsOfType<CreditsRewardView>().Any(v => v.GetComponent<TMP_Text>().text == "50"), 6000));
			// The currency text shows everything gained since the test began, formatted as
			// currency.
			Assert.Equal((Player.Instance.Splints - splints).FormatCurrency(), Text("RewardPage/CurrencyText"));
			Assert.True(Host.RunUntil(() => closed));

			// Four commands give eight pages, in the order they were shown.
			Assert.Equal(new[] { "sword anchor", "sword rocket", "sword anchor", "credits 10, level shown 2", "sword harpoon", "chest 8",
				"item 31, chest shown " + bottom, "credits 50, level shown 1" }, shown);
			Assert.Equal(new uint[] { 1, 4, 1, 6 }, viewed);
			Assert.False(SceneManager.GetSceneByName("RewardOverlay").isLoaded);
			Assert.True(Run.Container.Resolve<PlayerController>().IsItemUnlocked(31));
			Assert.True(SwordCollection.Instance.ContainsSword("anchor"));
			Assert.Equal(rocketLevel + 1, rocket.Level);
			splints = Player.Instance.Splints;
			Assert.True(splints > 0);

			// The same splints and rocket level after a new run show that the rewards reached the
			// save.
			NewRun();
			ToStartScreen();
			Assert.Equal(splints, Player.Instance.Splints);
			Assert.Equal(rocketLevel + 1, SwordCollection.Instance.GetSwordByTag("rocket").Level);
		}

		[Fact]
		public void ASwordWhoseImageCannotBeHadClosesTheOverlay()
		{
			var controller = Run.Container.Resolve<RewardController>();
			controller.StartListeningToRewardEvents();
			// With content unreachable, the sword's image cannot load; the overlay must still
			// close within 6000 frames.
			Run.Backend.ContentReachable = false;
			Wait(Run.Container.Resolve<BackendService>().SwordExternalUnlock(Run.Container.Resolve<SwordRepository>().GetSwordBySlug("anchor").Id));
			var closed = false;
			controller.WaitUntilOverlayIsClosed().Done(() => closed = true);
			Assert.True(Host.RunUntil(() => closed, 6000));
		}

		[Fact]
		public void AChestLevelShowsTheSameDefaultSkinWhetherSetOrFromARewardCollectionWithoutSkin()
		{
			// Loads the overlay without any reward, only to reach its chest view.
			SceneManager.LoadScene("RewardOverlay", LoadSceneMode.Additive);
			Assert.True(RunUntilScene("RewardOverlay"));
			var chest = Object.FindObjectOfType<RewardMainView>().transform.parent.Find("Chest").GetComponent<ChestRewardView>();
			var bottom = chest.transform.Find("Bottom").GetComponent<RawImage>();

			foreach (var level in new[] { 1, 2, 3 })
			{
				chest.SetChestLevel(level);
				var skin = bottom.texture;
				// Reward collection 9 has no skin, so applying it at the same level must keep the
				// texture SetChestLevel chose.
				chest.UpdateChestGraphics(new EventsResponseVO.Event.RewardCollectionData { rewardCollectionId = 9, level = level });
				Assert.Same(skin, bottom.texture);
			}
		}
	}
}
