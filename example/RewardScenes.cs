/*
 * Builds the reward overlay scene in code and wires each component by naming its field in a
 * chained Set call. Register must run before the overlay opens. It makes the credits tile prefab,
 * hands that tile to the RewardGlobalInstaller asset from Resources, and registers Overlay as the
 * scene's builder. Overlay creates the installer and its context, then a canvas, then the reward
 * page, the sword views and the chest under that canvas. It wires the installer last, so every
 * view the installer receives already exists.
 */
using Common.RewardOverlay.Installers;
using SeldeTra.RewardsApp;
using SeldeTra.RewardsApp.RewardViews;
using SVGImporter;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.SceneKit;

namespace Example
{
	/// <summary>
	/// The reward overlay scene, which RewardController opens over the current scene: the reward views (a sword's
	/// animations with their merge panel, a chest, a reward page for credits and gems), and the credits tile
	/// prefab that the reward installer's asset names.
	/// </summary>
	public static class RewardScenes
	{
		public static void Register()
		{
			var tile = Host.CreatePrefab("CreditsRewardView", typeof(RectTransform), typeof(TextMeshProUGUI));
			var creditsView = tile.AddComponent<CreditsRewardView>().Set("_amountText", tile.GetComponent<TextMeshProUGUI>());
			// The asset is changed in memory, so later loads of this path in the same run get the
			// same object, already holding this tile as its credits reward view.
			Resources.Load<RewardGlobalInstaller>("Installers/RewardGlobalInstaller").Set("_creditsRewardView", creditsView);
			Host.RegisterScene("RewardOverlay", Overlay);
		}

		private static void Overlay()
		{
			var installer = Add<RewardOverlayInstaller>("RewardOverlayInstaller");
			// Context is given the installer so the scene's context is built with it; the start
			// scenes call Context with no installer when they need none.
			Context(installer);
			var canvas = Object("RewardCanvas", null, typeof(RectTransform), typeof(Canvas)).transform;

			// The Animator and ItemObtainedTransition sit on the page object itself, because the
			// transition finds the Animator through GetComponent on its own object.
			var page = Object("RewardPage", canvas, typeof(RectTransform), typeof(Animator), typeof(ItemObtainedTransition));
			var rewardPage = page.AddComponent<RewardPageView>()
				.Set("_itemAnimator", page.GetComponent<Animator>()).Set("_skipButton", Button("Collect", page.transform));
			// The page is deactivated only after it is wired, and it stays hidden until the reward
			// code shows it; the chest starts hidden the same way.
			page.SetActive(false);

			var swordView = SwordView(canvas);
			// The controller gets the reward page as its gems view and a currency text placed on
			// that page, so the one page serves both plain rewards and the sword's gems.
			var swordController = Add<SwordAnimationsController>("SwordAnimationsController", canvas)
				.Set("_mainView", swordView).Set("_gemsView", rewardPage)
				.Set("_calvavanInfoText", Add<TextMeshProUGUI>("InfoText", canvas))
				.Set("_currencyText", Add<TextMeshProUGUI>("CurrencyText", page.transform));

			// RewardMainView reaches all three reward views: the page, the sword controller as its
			// sword page, and the view that Chest returns.
			var mainView = Add<RewardMainView>("RewardMainView", canvas)
				.Set("_rewardPageView", rewardPage).Set("_swordPageView", swordController).Set("_chestRewardView", Chest(canvas));
			installer.Set("_mainView", mainView).Set("_swordAnimationsMainView", swordView).Set("_swordAnimationsMainController", swordController);
		}

		/// <summary>
		/// The start panel carries its own Animator, which becomes both _start and _startAnimator,
		/// and its children give the sword image, level progress, level, name and shield. The merge
		/// panel's sword images and objects to disable are empty arrays, not null.
		/// </summary>
		private static SwordAnimationsMainView SwordView(Transform canvas)
		{
			var view = Object("SwordAnimations", canvas, typeof(RectTransform), typeof(CanvasGroup));
			var start = Object("SwordPanel", view.transform, typeof(RectTransform), typeof(Animator));
			var merge = Add<LootScreenInfo>("MergePanel", view.transform)
				.Set("_swordImages", new SVGImage[0]).Set("_disableObjects", new GameObject[0])
				.Set("_swordAttackText", Add<TextMeshProUGUI>("AttackBefore", view.transform))
				.Set("_swordAttackTextNew", Add<TextMeshProUGUI>("AttackAfter", view.transform));
			return view.AddComponent<SwordAnimationsMainView>()
				.Set("_skipButton", Button("Skip", view.transform))
				.Set("_start", start).Set("_startAnimator", start.GetComponent<Animator>())
				.Set("_startSword", Add<RawImage>("SwordImage", start.transform))
				.Set("_progressImage", Add<Image>("LevelProgress", start.transform))
				.Set("_level", Add<TextMeshProUGUI>("Level", start.transform))
				.Set("_swordNameText", Add<TextMeshProUGUI>("SwordName", start.transform))
				.Set("_shieldImage", Add<Image>("Shield", start.transform))
				.Set("_mobileIcon", Object("MobileIcon", view.transform, typeof(RectTransform)).GetComponent<RectTransform>())
				.Set("_mergePanel", merge);
		}

		/// <summary>
		/// The four RawImage pieces go under the chest, while the icon and the jump target go
		/// straight under the canvas, so deactivating the chest leaves them active. The default
		/// skins are Level1, Level2 and Level3, in that order.
		/// </summary>
		private static ChestRewardView Chest(Transform canvas)
		{
			var chest = Object("Chest", canvas, typeof(RectTransform));
			var view = chest.AddComponent<ChestRewardView>()
				.Set("_text", Add<TextMeshProUGUI>("ChestText", chest.transform))
				.Set("_icon", Object("ChestIcon", canvas, typeof(RectTransform)).GetComponent<RectTransform>())
				.Set("_jumpPosition", Object("ChestTarget", canvas, typeof(RectTransform)).GetComponent<RectTransform>())
				.Set("_calvaVanSkin", Skin("CalvaVan"))
				.Set("_defaultSkins", new[] { Skin("Level1"), Skin("Level2"), Skin("Level3") })
				.Set("_bottomPiece", Add<RawImage>("Bottom", chest.transform))
				.Set("_topClosedPiece", Add<RawImage>("TopClosed", chest.transform))
				.Set("_topOpenPiece", Add<RawImage>("TopOpen", chest.transform))
				.Set("_lockPiece", Add<RawImage>("Lock", chest.transform));
			chest.SetActive(false);
			return view;
		}

		/// <summary>
		/// Skin("Level2") loads Chests/Level2/Bottom, TopClosed, TopOpen and Lock. Resources.Load
		/// gives null for a path it cannot find, which leaves that piece null.
		/// </summary>
		private static Skin Skin(string name)
		{
			Texture2D Art(string piece) { return Resources.Load<Texture2D>("Chests/" + name + "/" + piece); }
			return new Skin { BottomPiece = Art("Bottom"), TopClosedPiece = Art("TopClosed"), TopOpenPiece = Art("TopOpen"), LockPiece = Art("Lock") };
		}

		/// <summary>
		/// The reward page's animator controller, as the engine plays it: the CollectItem trigger leads to the
		/// item-obtained state, which is played to its end.
		/// </summary>
		private sealed class ItemObtainedTransition : MonoBehaviour
		{
			/// <summary>
			/// On every frame, when Played returns true for CollectItem on this object's Animator,
			/// the Animator is moved to Base Layer.ItemObtained through Host.SetAnimatorState.
			/// </summary>
			private void Update()
			{
				if (Played(GetComponent<Animator>(), "CollectItem")) Host.SetAnimatorState(GetComponent<Animator>(), "Base Layer.ItemObtained");
			}
		}
	}
}
