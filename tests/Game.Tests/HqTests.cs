/*
 * Reaches HQ and the player menu as a returning player and checks their screens: the sliding
 * rooms, the sword collection, equipping and upgrading swords, items, experience, trophies and the
 * ad wheel. The constructor subscribes to both page signals so every page report is recorded in
 * order in _pages. ToHq and ToPlayerMenu wait until the scene is active and settled before a test
 * taps anything, and ToUpgradeWheel also waits for an ad to load first, because the wheel's
 * WatchAd needs one.
 */
using System.Collections.Generic;
using System.Linq;
using com.adobe.mobile;
using Miteza.Analytics;
using TelmeRix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Example.PlayerHands;

namespace Game.Tests
{
	/// <summary>HQ and the player menu, reached as a returning player: Play, then HQ.</summary>
	public class HqTests : GameTest
	{
		/// <summary>
		/// Page names from both analytics signals, in the order they are reported.
		/// </summary>
		private readonly List<string> _pages = new List<string>();

		public HqTests()
		{
			Run.Container.Resolve<AppDictSignal>().Event += (page, section, subsection, data) => _pages.Add(page);
			Run.Container.Resolve<AppPageSignal>().Event += (page, section, subsection) => _pages.Add(page);
		}

		private static void ToHq(int tutorialIndex = 3)
		{
			// An index of 3 is past the tutorial; the closing-menu test passes 1 to stay inside
			// it.
			Player.Instance.TutorialIndex = tutorialIndex;
			Tap("Play");
			Assert.True(Active("HQ"));
		}

		private static void ToPlayerMenu(int tutorialIndex = 3)
		{
			ToHq(tutorialIndex);
			Tap("ToPlayerMenu");
			Assert.True(Active("PlayerMenu"));
			// The menu's opening animation runs for these 40 frames before it is used.
			Host.RunFrames(40);
		}

		/// <summary>Runs frames until the scene loader has made the scene the active one.</summary>
		private static bool Active(string scene)
		{
			bool active = Host.RunUntil(() => SceneManager.GetActiveScene().name == scene);
			Host.RunFrames(3);
			return active;
		}

		/// <summary>In HQ, with an ad loaded (an earlier screen asked whether one is ready), the wheel is opened.</summary>
		private void ToUpgradeWheel()
		{
			ToHq();
			Run.Ads.AdSeconds = 2f;
			// Asking whether an ad is ready starts loading one; the wheel is opened only after the
			// slot reports it loaded.
			Run.Container.Resolve<AdController>().IsReadyForAd();
			Assert.True(Host.RunUntil(() => Run.Ads.Messages.Last() == "SLOT_LOADED"));
			Tap("FreeUpgrade");
		}

		private static string Text(string name)
		{
			return Shown<TMPro.TMP_Text>(name).text;
		}

		[Fact]
		public void RoomsSlideBetweenTrophiesHubAndSwordsAndTheDoorLeadsToTheLastKingdom()
		{
			ToHq();
			var camera = Camera.main.transform;
			var rooms = new[] { "TrophyRoom", "Hub", "SwordRoom" }.Select(r => GameObject.Find(r)).ToArray();
			var collection = GameObject.Find("Collection").GetComponent<Animator>();
			Assert.Equal(0f, camera.position.x);
			Assert.Equal(new[] { false, true, false }, rooms.Select(r => r.GetComponent<GraphicRaycaster>().enabled));
			// Entering HQ reports only the home page.
			Assert.Equal(new[] { "ctn:surely_you_quest:home" }, _pages);

			Tap("Right");
			Assert.True(Host.RunUntil(() => Shown<Button>("Left") != null));
			// Each room is 19.2 units from the next: the trophy room is to the left at −19.2, the
			// hub at 0 and the sword room to the right at 19.2.
			Assert.Equal(19.2f, camera.position.x, 3);
			// Only the current room is visible and takes input.
			Assert.Equal(new[] { 0f, 0f, 1f }, rooms.Select(r => r.GetComponent<CanvasGroup>().alpha));
			Assert.True(rooms[2].GetComponent<GraphicRaycaster>().enabled);
			// The collection is shown in the sword room and hidden in the trophy room.
			Assert.False(collection.GetBool("Hidden"));
			Assert.Equal("ctn:surely_you_quest:sword collection", _pages.Last());
			// The sword room is the last one: it has no way further right.
			Assert.False(Tap("Right"));

			Tap("Left");
			Assert.True(Host.RunUntil(() => Shown<Button>("Left") != null));
			Tap("Left");
			Assert.True(Host.RunUntil(() => Shown<Button>("Left") != null));
			Assert.Equal(-19.2f, camera.position.x, 3);
			Assert.True(rooms[0].GetComponent<GraphicRaycaster>().enabled);
			Assert.True(collection.GetBool("Hidden"));
			Assert.False(Tap("Left"));

			Tap("Right");
			Assert.True(Host.RunUntil(() => Shown<Button>("Left") != null));
			Tap("Door");
			Assert.True(Active(MapDataController.Instance.LastVisitedKingdom.ToString()));
		}

		[Fact]
		public void TheCollectionScrollsSnapsAndCentresSwordsAndShowsTheDetailsOfOne()
		{
			var details = new List<Sword>();
			Run.Container.Resolve<SwordDetailSignal>().Event += (sword, page) => details.Add(sword);
			ToHq();
			Tap("Right");
			var carousel = Object.FindObjectOfType<SwordCarousel>();
			var cards = Object.FindObjectsOfType<CarouselSwordHq>();
			Assert.Equal(SwordCollection.Instance.GetAllSwordsList(false).Count, cards.Length);
			// Cards for owned swords are tinted white; the tags are sorted because
			// FindObjectsOfType gives no fixed order.
			Assert.Equal(new[] { "bubble", "dolphin", "rocket" }, cards.Where(c => c.transform.Find("Sword").GetComponent<SVGImporter.SVGImage>().color == Color.white)
				.Select(c => c.GetSword().Tag).OrderBy(t => t));
			Assert.Equal("bubble", carousel.GetSelectedSword().Tag);
			Tap("SwordInfo");
			var bubble = SwordCollection.Instance.GetSwordByTag("bubble");
			Assert.Equal(new[] { "Bubble Sword", "Shields the party from the next hit.", bubble.Attack.FormatBigNumber() }, new[] { Text("InfoName"), Text("InfoAbility"), Text("InfoAttack") });
			Assert.Equal(new[] { bubble }, details);
			// The last tracked action carries the sword's name.
			Assert.Equal("Bubble Sword", ADBMobile.Actions.Last().ContextData["sword_name"]);
			Tap("CloseInfo");
			Assert.Null(GameObject.Find("SwordInfoPanel"));

			var centre = cards.Single(c => c.IsSelected);
			// A drag of 280 to the left moves the selection to the next card, and the carousel
			// snaps it to the centre.
			Drag(centre.gameObject, new Vector2(500, 100), new Vector2(220, 100));
			Assert.Equal("rocket", carousel.GetSelectedSword().Tag);
			Assert.Equal(-300f, ((RectTransform)carousel.Container).anchoredPosition.x, 3);

			Example.SceneKit.Click(cards.Single(c => c.GetSword().Tag == "dolphin"));
			Host.RunFrames(30);
			Assert.Equal("dolphin", carousel.GetSelectedSword().Tag);

			// A card's name, given by the code, stays through a change of language.
			var name = cards.Single(c => c.GetSword().Tag == "dolphin").transform.Find("Name").GetComponent<TMPro.TMP_Text>();
			Assert.Equal("Dolphin Sword", name.text);
			Localizer.SetLanguage(Localizer.SPANISH);
			try
			{
				// A name set by the code is not translated, so it stays English under Spanish.
				Assert.Equal("Dolphin Sword", name.text);
			}
			finally
			{
				Localizer.SetLanguage(Localizer.ENGLISH);
			}
		}

		[Fact]
		public void HeroesSwapAndASwordDraggedOntoASlotIsEquippedByThatHeroAndNoSwordTwice()
		{
			SwordCollection.Instance.AddSwordToInventory("cactus");
			ToPlayerMenu();
			// Opening the menu plays the "menu_open" sound.
			Assert.Contains("menu_open", Host.OneShots.Select(o => o.Clip.name));
			var heroes = Player.Instance.Party.Heroes;
			var card = Object.FindObjectOfType<EquipSwordCarousel>().Container.GetComponentInChildren<CarouselSword>();
			Assert.Equal("cactus", card.GetSword().Tag);
			// Prohyas starts with the bubble in his hand slot; Swap shows the other hero in the
			// same slots.
			Assert.Equal("bubble", Shown<CarouselSword>("Inventory0Primary").GetSword().Tag);

			Tap("Swap");
			Assert.Equal("dolphin", Shown<CarouselSword>("Inventory0Primary").GetSword().Tag);
			Assert.True(Shown<Animator>("Vambre").GetBool("Active"));
			Tap("Swap");
			Assert.Equal("bubble", Shown<CarouselSword>("Inventory0Primary").GetSword().Tag);

			// Each drop writes only the slot it is made on: Prohyas's second slot, then after the swap Vambre's
			// primary, while his empty second slot stays empty, then that one.
			Drag(card.gameObject, Vector2.zero, new Vector2(0, 200), Shown<CarouselSword>("Inventory0Secondary").gameObject);
			Assert.Equal(new[] { "bubble", "cactus" }, new[] { 0, 1 }.Select(slot => heroes[0].GetSword(slot).Tag));
			// The sword pushed out of the slot (the rocket) goes back to the card, so no sword is
			// ever held twice.
			Assert.Equal("rocket", card.GetSword().Tag);
			Tap("Swap");
			Drag(card.gameObject, Vector2.zero, new Vector2(0, 200), Shown<CarouselSword>("Inventory0Primary").gameObject);
			// Vambre's only slot now holds the rocket, and the dolphin he held moves to the card.
			Assert.Equal(new[] { "rocket" }, heroes[1].SwordIndices.Select(i => SwordCollection.Instance.GetSword(i).Tag));
			Assert.Equal("dolphin", card.GetSword().Tag);

			Drag(card.gameObject, Vector2.zero, new Vector2(0, 200), Shown<CarouselSword>("Inventory0Secondary").gameObject);
			Assert.Equal(new[] { "rocket", "dolphin" }, new[] { 0, 1 }.Select(slot => heroes[1].GetSword(slot).Tag));
			Assert.Null(card.GetSword());
			// With no sword left, the card also shows no attack.
			Assert.Empty(card.transform.Find("Attack").GetComponent<TMPro.TMP_Text>().text);

			// The emptied card has no sword left to give.
			Drag(card.gameObject, Vector2.zero, new Vector2(0, 200), Shown<CarouselSword>("Inventory1Primary").gameObject);
			// Dropping the empty card on Prohyas's slot leaves his swords as they were.
			Assert.Equal(new[] { "bubble", "cactus" }, new[] { 0, 1 }.Select(slot => heroes[0].GetSword(slot).Tag));

			// After a restart the menu opens with the swords equipped.
			SaveData.Save();
			NewRun();
			ToStartScreen();
			ToPlayerMenu();
			Assert.Equal(new[] { "bubble", "cactus" }, new[] { "Inventory0Primary", "Inventory0Secondary" }.Select(s => Shown<CarouselSword>(s).GetSword().Tag));
		}

		[Fact]
		public void AnUpgradeSpendsTheSplintsItCostsAndIsRefusedWithoutThem()
		{
			var bubble = SwordCollection.Instance.GetSwordByTag("bubble");
			// The cost is read before upgrading, since it rises with the level.
			float cost = bubble.LevelSplints;
			Player.Instance.Splints = cost + 10;
			ToPlayerMenu();
			var upgrade = Shown<Button>("Inventory0UpgradePrimary");
			Assert.True(upgrade.interactable);
			Assert.Equal(cost.FormatCurrency(), Text("Inventory0UpgradePrimaryCost"));
			Assert.Equal((bubble.GetUpgradedAttackValue() - bubble.Attack).FormatBigNumber(), Text("Inventory0UpgradePrimaryAttack"));

			var upgrades = new List<string>();
			Run.Container.Resolve<SwordUpgradeSignal>().Event += (sword, page) => upgrades.Add(sword.Slug + " " + page);
			Tap("Inventory0UpgradePrimary");
			Assert.Equal(new[] { "bubble ctn:surely_you_quest:game" }, upgrades);
			Assert.Equal(1, bubble.Level);
			// Splints were set to cost + 10, so exactly 10 remain.
			Assert.Equal(10, Player.Instance.Splints, 3);
			var slot = Shown<CarouselSword>("Inventory0Primary").transform;
			Assert.Equal(new[] { "Level 2", bubble.Attack.FormatBigNumber() }, new[] { "Level", "Attack" }.Select(t => slot.Find(t).GetComponent<TMPro.TMP_Text>().text));
			// The 10 remaining splints cannot pay for the next level, so both upgrade buttons turn
			// off.
			Assert.False(upgrade.interactable);
			Assert.False(Shown<Button>("Inventory0UpgradeSecondary").interactable);

			Example.SceneKit.Click(upgrade);
			// A click on the disabled button changes neither the level nor the splints.
			Assert.Equal(1, bubble.Level);
			Assert.Equal(10, Player.Instance.Splints, 3);

			// Vambre, with one sword, has no second sword to upgrade.
			Player.Instance.Splints = 1e6f;
			Tap("Swap");
			Tap("Swap");
			// Two swaps bring Prohyas back, and with plenty of splints his second sword can be
			// upgraded.
			Assert.True(Shown<Button>("Inventory0UpgradeSecondary").interactable);
			Tap("Swap");
			Assert.False(Shown<Button>("Inventory0UpgradeSecondary").interactable);
		}

		[Fact]
		public void AHealItemHealsAWoundedHeroAndAReviveItemOnlyAFallenOne()
		{
			var heroes = Player.Instance.Party.Heroes;
			heroes[1].HitPoints.Current = 30;
			ToPlayerMenu();
			var items = Object.FindObjectsOfType<CarouselHealthItem>();
			var heal = items.Single(i => i.GetHealthItem().name == "Heal");
			var revive = items.Single(i => i.GetHealthItem().name == "Revive");
			// Vambre's maximum is 120.
			Assert.Equal("30/120", Shown<Text>("VambreHealthText").text);
			// Each item shows its own kind's visual.
			Assert.Equal(new[] { false, true, true, false }, new[] { heal, revive }.SelectMany(i => new[] { "ReviveVisual", "HealingVisual" }.Select(v => i.transform.Find(v).gameObject.activeSelf)));

			Drag(heal.gameObject, Vector2.zero, new Vector2(0, 200), Shown<HealthItemDrop>("Vambre").gameObject);
			// A heal adds half the maximum: 30 + 60 = 90.
			Assert.Equal(90, heroes[1].HitPoints.Current);
			Assert.Equal(2, heal.GetHealthItem().CarryAmount);
			Assert.Equal("x2", heal.transform.Find("Amount").GetComponent<TMPro.TMP_Text>().text);
			// 90 / 120 gives a fill of 0.75.
			Assert.Equal(new[] { "90/120", "0.75" }, new[] { Shown<Text>("VambreHealthText").text, Shown<Image>("VambreHealthFill").fillAmount.ToString(System.Globalization.CultureInfo.InvariantCulture) });

			Drag(revive.gameObject, Vector2.zero, new Vector2(0, 200), Shown<HealthItemDrop>("Vambre").gameObject);
			// A revive does nothing to a hero who is alive, but the item is still used up.
			Assert.Equal(90, heroes[1].HitPoints.Current);
			Assert.Equal(1, revive.GetHealthItem().CarryAmount);

			heroes[0].HitPoints.Current = 0;
			// A fallen hero takes no heal, only a revive.
			Drag(heal.gameObject, Vector2.zero, new Vector2(0, 200), Shown<HealthItemDrop>("Prohyas").gameObject);
			Assert.Equal((0f, 2), (heroes[0].HitPoints.Current, heal.GetHealthItem().CarryAmount));
			Drag(revive.gameObject, Vector2.zero, new Vector2(0, 200), Shown<HealthItemDrop>("Prohyas").gameObject);
			// The revive raises Prohyas to half of his 100.
			Assert.Equal(50, heroes[0].HitPoints.Current);
			Assert.Equal(0, revive.GetHealthItem().CarryAmount);
			Assert.Equal("50/100", Shown<Text>("ProhyasHealthText").text);
		}

		[Fact]
		public void ExperienceFillsTheBarAndPastTheNextLevelShowsTheLevelUpBanner()
		{
			ToHq();
			var bar = Object.FindObjectOfType<ExperienceBar>();
			var fill = Shown<Image>("ExperienceFill");
			Assert.Equal(new[] { "Level 1", "0" }, new[] { Text("PartyLevel"), fill.fillAmount.ToString() });

			Player.Instance.Party.Experience = 50;
			bar.UpdateProgress();
			Host.RunFrames(60);
			Assert.Equal(0.5f, fill.fillAmount, 3);

			// Level 1 takes 100 experience, level 2 another 120.
			Player.Instance.Party.Experience = 150;
			bar.UpdateProgress();
			Assert.True(Host.RunUntil(() => Shown<RewardBanner>("RewardBanner") != null, 120));
			Assert.Equal(new[] { "Level 2!", "Level 2" }, new[] { Text("BannerText"), Text("PartyLevel") });
			Assert.True(bar.GetComponent<Animator>().GetBool("LevelUp"));
			Host.RunFrames(240);
			// At 150 experience, 100 goes to level 1 and the other 50 counts toward level 2's 120,
			// giving 50/120.
			Assert.Equal(50f / 120f, fill.fillAmount, 3);
			Assert.Null(Shown<RewardBanner>("RewardBanner"));
		}

		[Fact]
		public void TheTrophyBoardShowsEachTrophyFilledOrEmptyAndItsInfoForItsState()
		{
			var trophies = TrophyController.Instance;
			// A maximum sword level of 5 completes the first trophy, so only it appears filled.
			trophies.SetValue("MaxSwordLevel", 5);
			ToHq();
			Tap("Left");
			var items = Object.FindObjectOfType<TrophyBoard>().GetComponentsInChildren<TrophyBoardItem>();
			Assert.Equal(new[] { "TrophyItem(Clone)", "EmptyTrophyItem(Clone)", "EmptyTrophyItem(Clone)" }, items.Select(i => i.name));
			Assert.Equal(trophies.Trophies.Select(trophies.GetProgress), items.Select(i => i.transform.Find("Progress").GetComponent<TMPro.TMP_Text>().text));

			var info = Object.FindObjectOfType<TrophyInfo>();
			var icon = Shown<SVGImporter.SVGImage>("TrophyIcon");
			Example.SceneKit.Click(items[0]);
			Assert.Equal(new[] { "Sword Master", "Completed!", "5/5" }, new[] { Text("TrophyTitle"), Text("TrophyDescription"), Text("TrophyProgress") });
			Assert.Same(trophies.Trophies[0].Graphic, icon.vectorGraphics);
			Assert.Equal(1f, info.GetComponent<CanvasGroup>().alpha);

			// Clicking the info panel hides it again by fading its alpha to 0.
			Example.SceneKit.Click(info);
			Assert.Equal(0f, info.GetComponent<CanvasGroup>().alpha);
			Example.SceneKit.Click(items[1]);
			Assert.Equal(new[] { "Sword Collector", "Own 6 swords." }, new[] { Text("TrophyTitle"), Text("TrophyDescription") });
			// An unearned trophy shows a different graphic in the info panel from its own.
			Assert.NotSame(trophies.Trophies[1].Graphic, icon.vectorGraphics);
		}

		[Fact]
		public void ClosingTheMenuDuringTheTutorialLeadsToTheTutorialKingdom()
		{
			ToPlayerMenu(1);
			Tap("CloseMenu");
			Assert.True(Active("KingdomTutorial"));
			// Closing the menu during the tutorial moves the tutorial on by one step.
			Assert.Equal(2, Player.Instance.TutorialIndex);
		}

		[Fact]
		public void AfterAnAdTheWheelUpgradesTheSwordItStopsOnAndTheLootScreenShowsIt()
		{
			ToUpgradeWheel();
			var wheelSwords = new[] { "bubble", "dolphin", "rocket" }.Select(SwordCollection.Instance.GetSwordByTag).ToArray();
			int adsPlayed = Run.Ads.AdsPlayed.Count;

			Tap("WatchAd");
			Assert.True(Host.RunUntil(() => Shown<RectTransform>("WheelScreen") != null));
			Assert.Equal(adsPlayed + 1, Run.Ads.AdsPlayed.Count);
			Assert.True(Active("LootScreen"));
			var upgraded = wheelSwords.Single(s => s.Level > 0);
			Assert.True(upgraded.Level >= 3);
			// The wheel records when it last upgraded a sword, so this time lies within the last
			// few minutes.
			Assert.True(Player.Instance.IncentifiedAds.PreviousSwordUpgradeTime > System.DateTime.UtcNow.AddMinutes(-5));
			Assert.Equal(new[] { upgraded.Name + " Upgrade", upgraded.Attack.FormatBigNumber() }, new[] { Text("MergedSwordName"), Text("MergedSwordAttack") });
		}

		[Fact]
		public void WithoutAConnectionTheWheelAsksForOneAndDoesNotSpin()
		{
			ToUpgradeWheel();
			int adsPlayed = Run.Ads.AdsPlayed.Count;
			// The connection is cut only after the ad has loaded, so the refusal comes from the
			// tap itself.
			Host.InternetReachability = NetworkReachability.NotReachable;

			Tap("WatchAd");
			Assert.Equal("You need a connection to the internet to watch a video.", Text("ModalText"));
			Tap("ModalOk");
			Host.RunFrames(60);
			Assert.NotNull(Shown<RectTransform>("AdScreen"));
			Assert.Null(Shown<RectTransform>("WheelScreen"));
			// No ad was played and the wheel never opened.
			Assert.Equal(adsPlayed, Run.Ads.AdsPlayed.Count);
		}
	}
}
