/*
 * Builds three scenes in code and registers each with Host under its name: the HQ, the player menu
 * and the loot screen. Each builder starts with Context and creates GameObjects through the
 * SceneKit helpers. It fills each component's named fields with chained Set calls, which return
 * the component, and ends by adding the button listeners a scene's inspector would hold. Shared
 * helpers at the bottom make the rooms, the inactive prefab holder, the carousels and the sword
 * cards, so the HQ sword room and the player menu build their cards the same way. Some steps find
 * objects by a name that an earlier step created, so the order of calls inside Hq matters.
 */
using System.Linq;
using SVGImporter;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Example.SceneKit;

namespace Example
{
	/// <summary>
	/// The HQ scenes: "HQ" (the trophy room, the hub and the sword room side by side), "PlayerMenu" (the
	/// two heroes with their swords, health items and upgrades) and "LootScreen" (the sword just won or
	/// upgraded). The prefabs that the scripts instantiate wait under an inactive "Prefabs" object.
	/// Buttons are wired as the scenes' inspector events would be.
	/// </summary>
	public static class HqScenes
	{
		/// <summary>
		/// Only maps scene names to builders; each name must match the one the scene is loaded by,
		/// such as the "PlayerMenu" that the hub's menu button is given.
		/// </summary>
		public static void Register()
		{
			Host.RegisterScene("HQ", Hq);
			Host.RegisterScene("PlayerMenu", PlayerMenu);
			Host.RegisterScene("LootScreen", LootScreen);
		}

		private static void Hq()
		{
			Context();
			var camera = Add<Camera>("Main Camera");
			// The holder is made before the rooms so that TrophyRoom and SwordRoom can park their
			// item and card prefabs under it, inactive.
			var prefabs = Prefabs();
			// This order is the index order everywhere after it: 0 trophy room, 1 hub, 2 sword
			// room, both for the raycaster and canvas group arrays and for the arrow buttons.
			var rooms = new[] { Room("TrophyRoom"), Room("Hub"), Room("SwordRoom") };
			TrophyRoom(rooms[0].transform, prefabs);
			Hub(rooms[1].transform, camera);
			// Recap must run after Hub because it looks up the hub's "Transition" and "Door"
			// children by name; run earlier, Find returns null and the GetComponent call on that
			// result throws.
			Recap(rooms[1].transform);
			// SwordRoom hands back the Animator on the collection, which the controller receives
			// as its carousel animator.
			var collection = SwordRoom(rooms[2].transform, prefabs);

			// Both arrays are built from the same rooms array, so entry i of _raycasters and entry
			// i of _canvasGroups belong to the same room.
			var hq = Add<HqController>("HqController")
				.Set("_cameraTransform", camera.transform)
				.Set("_raycasters", rooms.Select(r => r.GetComponent<GraphicRaycaster>()).ToArray())
				.Set("_canvasGroups", rooms.Select(r => r.GetComponent<CanvasGroup>()).ToArray())
				.Set("_carouselAnimator", collection);
			SoundLanguageScenes.Music(hq.gameObject, "Hq");
			// The arrows stand on the rooms' canvases: Right in the trophy room, both in the hub, Left in the sword room.
			var left = rooms.Skip(1).Select(r => Button("Left", r.transform).Clicks("UI_click_backward")).ToArray();
			// Take(2) and Skip(1) overlap on the hub, which therefore gets both a Left and a Right
			// button; both Left buttons call OnLeftClick and both Right buttons call OnRightClick.
			var right = rooms.Take(2).Select(r => Button("Right", r.transform).Clicks("UI_click_forward")).ToArray();
			foreach (var button in left) button.onClick.AddListener(hq.OnLeftClick);
			foreach (var button in right) button.onClick.AddListener(hq.OnRightClick);
			// The list holds the left buttons first, then the right ones: hub Left, sword room
			// Left, trophy room Right, hub Right.
			hq.Set("_buttons", left.Concat(right).Select(b => b.gameObject).ToArray());
		}

		private static void TrophyRoom(Transform room, Transform prefabs)
		{
			// The info object gets a CanvasGroup beside its RectTransform; its TrophyInfo
			// component is added inside the board's chain below and points at this object's
			// children.
			var infoObject = Object("TrophyInfo", room, typeof(RectTransform), typeof(CanvasGroup));
			var info = infoObject.transform;
			// The board gets two item prefabs, one built with an icon and one without, plus the
			// empty graphic from Resources for its info panel.
			Add<TrophyBoard>("TrophyBoard", room)
				.Set("_itemPrefab", TrophyItem("TrophyItem", prefabs, true))
				.Set("_emptyItemPrefab", TrophyItem("EmptyTrophyItem", prefabs, false))
				.Set("_info", infoObject.AddComponent<TrophyInfo>()
					.Set("_icon", Svg("TrophyIcon", info))
					.Set("_header", Localized("TrophyTitle", info))
					.Set("_description", Localized("TrophyDescription", info))
					.Set("_progress", Text("TrophyProgress", info))
					.Set("_emptyGraphic", Resources.Load<SVGAsset>("Art/Trophies/empty")));
		}

		/// <summary>
		/// Makes an item prefab under the inactive holder; with filled false no Icon child is made
		/// and _icon is set to null, so only the filled prefab carries an icon.
		/// </summary>
		private static TrophyBoardItem TrophyItem(string name, Transform prefabs, bool filled)
		{
			var item = Object(name, prefabs, typeof(RectTransform)).transform;
			return item.gameObject.AddComponent<TrophyBoardItem>()
				.Set("_icon", filled ? Svg("Icon", item) : null)
				.Set("_graphic", Svg("Graphic", item))
				.Set("_progress", Text("Progress", item));
		}

		/// <summary>The door, the way to the player menu, the experience bar and the upgrade wheel.</summary>
		private static void Hub(Transform hub, Camera camera)
		{
			// The door is a Button carrying HqDoor; Recap later finds this object by the name
			// "Door" and uses it as the open door.
			Button("Door", hub).gameObject.AddComponent<HqDoor>();
			// The welcome voice clip is loaded from Resources and given to VoiceOnStart on the
			// hub's own object.
			hub.gameObject.AddComponent<VoiceOnStart>().Set("_audioClip", Resources.Load<AudioClip>("Sounds/Voice/hq_welcome"));

			// The transition group starts fully transparent, at alpha 0; the menu button and
			// RecapController share this one CanvasGroup, and RecapController finds it by the name
			// "Transition".
			var transition = Object("Transition", hub, typeof(RectTransform), typeof(CanvasGroup)).GetComponent<CanvasGroup>();
			transition.alpha = 0f;
			var toMenu = Button("ToPlayerMenu", hub);
			// The scene string must equal the name Register gives the player menu; the NewSword
			// child becomes the button's new-sword notification.
			var menuButton = toMenu.gameObject.AddComponent<ToPlayerMenuButton>()
				.Set("_camera", camera).Set("_TransitionCanvas", transition).Set("_scene", "PlayerMenu")
				.Set("_newNotification", Object("NewSword", toMenu.transform));
			// The button's onClick calls the component's Click, which holds the camera, the
			// transition group and the target scene set above.
			toMenu.onClick.AddListener(menuButton.Click);

			// The banner starts inactive and is reached only through the ExperienceBar's reward
			// banner field.
			var banner = Object("RewardBanner", hub, typeof(RectTransform));
			banner.SetActive(false);
			// The bar object carries the Animator that ExperienceBar receives, with the level text
			// and the fill Image as its children.
			var bar = Object("ExperienceBar", hub, typeof(RectTransform), typeof(Animator));
			bar.AddComponent<ExperienceBar>()
				.Set("_text", Text("PartyLevel", bar.transform))
				.Set("_animator", bar.GetComponent<Animator>())
				.Set("_overlay", Add<Image>("ExperienceFill", bar.transform))
				.Set("_rewardBanner", banner.AddComponent<RewardBanner>().Set("_text", Text("BannerText", banner.transform)));

			UpgradeWheel(hub);
		}

		/// <summary>The recap of the hours away: while it talks the door is closed and the heroes are out; a tap
		/// moves it on.</summary>
		private static void Recap(Transform hub)
		{
			// The recap is built and wired while active and is deactivated only afterwards, so it
			// waits hidden until something turns it on.
			var recap = Object("Recap", hub, typeof(RectTransform));
			var character = Object("RecapCharacter", recap.transform, typeof(RectTransform), typeof(Animator));
			// DialogueCharacter lives on the RecapCharacter child, beside that child's Animator,
			// with a UI Text for its description.
			var dialogue = recap.AddComponent<DialogueRecapController>().Set("_character",
				character.AddComponent<DialogueCharacter>().Set("_description", Add<Text>("RecapText", character.transform)));
			// A tap on RecapContinue moves the dialogue on through Continue.
			Button("RecapContinue", recap.transform).onClick.AddListener(dialogue.Continue);
			recap.SetActive(false);
			// _doorOpen is the hub's existing Door object, while DoorClosed and Characters are new
			// objects made here.
			Add<RecapController>("RecapController", hub)
				.Set("_transitionCanvas", hub.Find("Transition").GetComponent<CanvasGroup>()).Set("_recap", dialogue)
				.Set("_doorOpen", hub.Find("Door").gameObject).Set("_doorClosed", Object("DoorClosed", hub, typeof(RectTransform)))
				.Set("_characters", Object("Characters", hub, typeof(RectTransform)));
		}

		/// <summary>A button opens the wheel popup (hidden while a won sword waits for the loot screen).</summary>
		private static void UpgradeWheel(Transform hub)
		{
			// The popup is hidden at once; only the FreeUpgrade button's listener shows it, and
			// the close button hides it again.
			var popup = Object("UpgradeWeaponPopup", hub, typeof(RectTransform));
			popup.SetActive(false);
			// The two screens go into _screens in the order ad screen, then wheel screen.
			var adScreen = Object("AdScreen", popup.transform, typeof(RectTransform));
			var wheelScreen = Object("WheelScreen", popup.transform, typeof(RectTransform));
			// The three slices, Slice0 to Slice2, are children of the spinner, so they move with
			// the spinner holder.
			var spinner = Object("Spinner", wheelScreen.transform, typeof(RectTransform)).transform;
			// The overlay starts inactive inside the popup.
			var overlay = Add<Image>("WheelOverlay", popup.transform);
			overlay.gameObject.SetActive(false);
			var close = Button("CloseWheel", adScreen.transform);
			// The slowdown curve is linear, from 1 at time 0 down to 0 at time 1; at time 0.25 it
			// gives 0.75.
			popup.AddComponent<UpgradeWeaponPopup>()
				.Set("_spinnerHolder", spinner)
				.Set("_telmerixs", Enumerable.Range(0, 3).Select(i => Svg("Slice" + i, spinner).rectTransform).ToArray())
				.Set("_screens", new[] { adScreen, wheelScreen })
				.Set("_telmerixName", Text("WheelSword", wheelScreen.transform))
				.Set("_spinnerSlowdownCurve", AnimationCurve.Linear(0f, 1f, 1f, 0f))
				.Set("_overlay", overlay)
				.Set("_spinnerArrowTick", Add<Animator>("Arrow", wheelScreen.transform))
				.Set("_closeButton", close)
				.Set("_adButton", Button("WatchAd", adScreen.transform));
			// Close deactivates the popup directly through a lambda, without going through
			// UpgradeWeaponPopup.
			close.onClick.AddListener(() => popup.SetActive(false));

			// FreeUpgrade is a separate hub button; HideButtonNewSword sits on it, and its click
			// activates the popup.
			var open = Button("FreeUpgrade", hub);
			open.gameObject.AddComponent<HideButtonNewSword>();
			open.onClick.AddListener(() => popup.SetActive(true));
		}

		/// <summary>The sword collection and its detail panel; returns the collection's animator.</summary>
		private static Animator SwordRoom(Transform room, Transform prefabs)
		{
			// The Animator sits on Collection, the carousel's parent, and is what SwordRoom
			// returns.
			var collection = Object("Collection", room, typeof(RectTransform), typeof(Animator));
			// The card prefab is built under the inactive prefab holder and passed to the carousel
			// as its item prefab.
			var carousel = Carousel<SwordCarousel>(collection.transform, SwordCard<CarouselSwordHq>("CarouselSwordHq", prefabs));
			// SwordInfo is a room button outside the carousel that asks the carousel to show its
			// info.
			Button("SwordInfo", room).onClick.AddListener(carousel.ShowInfo);

			// The panel object carries a CanvasGroup and a MenuPanel; InfoPanel lives on a
			// separate object and only points at the panel and its children.
			var panel = Object("SwordInfoPanel", room, typeof(RectTransform), typeof(CanvasGroup), typeof(MenuPanel)).transform;
			var info = Add<InfoPanel>("InfoPanel", room)
				.Set("_panel", panel.gameObject)
				.Set("_item", Svg("InfoSword", panel)).Set("_background", Svg("InfoBackground", panel))
				.Set("_ability", Svg("InfoAbilityIcon", panel)).Set("_typeIcon", Svg("InfoElement", panel))
				.Set("_header", Text("InfoName", panel)).Set("_abilityDescription", Text("InfoAbility", panel))
				.Set("_attack", Text("InfoAttack", panel));
			// CloseInfo sits inside the panel and closes it through InfoPanel.
			Button("CloseInfo", panel).onClick.AddListener(info.ClosePanel);
			return collection.GetComponent<Animator>();
		}

		/// <summary>
		/// The controller and its heroes are made before the canvas, and the controller's fields
		/// are filled only after the health controller and the carousel they need exist.
		/// </summary>
		private static void PlayerMenu()
		{
			Context();
			var camera = Add<Camera>("Main Camera");
			// Screenshake sits on the same camera that PlayerMenuController receives.
			camera.gameObject.AddComponent<Screenshake>();
			// Made first, so that its Start gives each panel its hero before the panels' Start read it.
			var menu = Add<PlayerMenuController>("Characters");
			menu.gameObject.AddComponent<SfxOnStart>().Set("_audioClip", Resources.Load<AudioClip>("Sounds/Sfx/menu_open"));
			var prefabs = Prefabs();
			// A root canvas, made with no parent, holds everything in the menu except the
			// controller and its heroes.
			var canvas = Object("Canvas", null, typeof(RectTransform), typeof(Canvas)).transform;
			// One transition group is shared by the controller and the menu bar.
			var transition = Object("Transition", canvas, typeof(RectTransform), typeof(CanvasGroup)).GetComponent<CanvasGroup>();
			var drag = Object("DragCanvas", canvas, typeof(RectTransform)).transform;
			// The carousel shows only collected swords and drags cards onto DragCanvas; both
			// inventories share this one carousel and this drag canvas.
			var carousel = Carousel<EquipSwordCarousel>(canvas, SwordCard<CarouselSword>("CarouselSword", prefabs))
				.Set("_showOnlyCollectedItems", true).Set("_dragCanvas", drag);

			var healthObject = Object("Health", canvas, typeof(RectTransform));
			var health = healthObject.AddComponent<HealthController>()
				.Set("_prohyasBar", HealthBar("ProhyasHealth", healthObject.transform))
				.Set("_vambreBar", HealthBar("VambreHealth", healthObject.transform))
				.Set("_level", Add<Text>("PartyLevel", healthObject.transform));
			// EncounterScenes builds the health carousel on the same canvas and drag canvas.
			EncounterScenes.HealthCarousel(canvas, drag);

			// Each curve has a single key, so it gives the same value at every time: 0 for
			// position and 1 for scale.
			menu.Set("_positionCurve", new AnimationCurve(new Keyframe(0f, 0f)))
				.Set("_scaleCurve", new AnimationCurve(new Keyframe(0f, 1f)))
				.Set("_camera", camera)
				.Set("_transitionCanvas", transition)
				.Set("_characters", new[] { Character(0, "Prohyas", menu.transform, health), Character(1, "Vambre", menu.transform, health) })
				.Set("_inventories", new[] { Inventory("Inventory0", canvas, carousel, drag), Inventory("Inventory1", canvas, carousel, drag) });
			// Swap is wired to the controller's OnPlayerSwap.
			Button("Swap", canvas).onClick.AddListener(menu.OnPlayerSwap);

			var bar = Add<MenuBar>("MenuBar", canvas).Set("_transitionCanvas", transition);
			Button("CloseMenu", bar.transform).onClick.AddListener(bar.CloseCharacterMenu);
		}

		/// <summary>A hero of the menu, on which health items are dropped.</summary>
		private static PlayerCharacter Character(int index, string name, Transform parent, HealthController health)
		{
			var hero = Object(name, parent, typeof(RectTransform), typeof(Animator));
			// The heal particle prefab comes from Resources, and the hero's own transform is given
			// as its position.
			var character = hero.AddComponent<PlayerCharacter>()
				.Set("_characterIndex", index).Set("_animator", hero.GetComponent<Animator>())
				.Set("_activeBool", "Active").Set("_swordModeBool", "SwordMode").Set("_eatTrigger", "Eat").Set("_drinkTrigger", "Drink")
				.Set("_healParticles", Resources.Load<GameObject>("Effects/Heal")).Set("_healParticlesPosition", hero.transform);
			// HealthItemDrop gets the same index as the character, so hero 0 is Prohyas and hero 1
			// is Vambre for both components.
			hero.AddComponent<HealthItemDrop>().Set("_heroIndex", index).Set("_controller", health).Set("_character", character);
			return character;
		}

		/// <summary>A hero's panel: the two sword slots (drop targets) and their upgrade buttons.</summary>
		private static PlayerInventory Inventory(string name, Transform parent, SwordCarousel carousel, Transform drag)
		{
			var panel = Object(name, parent, typeof(RectTransform), typeof(Animator));
			var inventory = panel.AddComponent<PlayerInventory>();
			// Slot and upgrade names come from the panel name: Inventory0 gives Inventory0Primary,
			// Inventory0Secondary and Inventory0UpgradePrimary. The upgrade containers get sword
			// order 0 and 1 to match the primary and secondary slots.
			inventory.Set("_primarySword", Slot(name + "Primary", panel.transform, inventory))
				.Set("_secondarySword", Slot(name + "Secondary", panel.transform, inventory))
				.Set("_swordCarousel", carousel).Set("_dragCanvas", drag)
				.Set("_panelAnimator", panel.GetComponent<Animator>())
				.Set("_showTrigger", "Show").Set("_hideTrigger", "Hide").Set("_swapTrigger", "Swap")
				.Set("_upgradeContainers", new[] { Upgrade(name + "UpgradePrimary", panel.transform, 0), Upgrade(name + "UpgradeSecondary", panel.transform, 1) })
				.Set("_particleSwordUpgrade", Resources.Load<GameObject>("Effects/SwordUpgrade"));
			return inventory;
		}

		private static CarouselSword Slot(string name, Transform parent, PlayerInventory inventory)
		{
			// A slot is a plain sword card without the click and drag components that SwordCard
			// adds.
			var slot = Card<CarouselSword>(Object(name, parent, typeof(RectTransform)));
			var drop = slot.gameObject.AddComponent<CarouselSwordItemDrop>().Set("_onDrop", new UnityEvent());
			// Every drop on the slot calls the inventory's UpdateDrop.
			drop.OnSwordDrop.AddListener(inventory.UpdateDrop);
			return slot;
		}

		private static PanelUpgradeContainer Upgrade(string name, Transform parent, int swordOrder)
		{
			var button = Button(name, parent);
			// The cost text is a child of the upgrade button.
			Text(name + "Cost", button.transform);
			// The _nextAttackValue text is placed on the panel, beside the button rather than
			// inside it.
			var container = button.gameObject.AddComponent<PanelUpgradeContainer>()
				.Set("_nextAttackValue", Text(name + "Attack", parent)).Set("_upgradeButton", button);
			// FromJsonOverwrite changes only the fields named in the JSON, so this writes
			// swordOrder into _sword and keeps the fields that Set filled; for swordOrder 1 the
			// text is {"_sword":1}.
			JsonUtility.FromJsonOverwrite("{\"_sword\":" + swordOrder + "}", container);
			return container;
		}

		private static PlayerMenuHealthBar HealthBar(string name, Transform parent)
		{
			var bar = Object(name, parent, typeof(RectTransform));
			// _fill is true and _bar is the RectTransform of the Fill image child, with the value
			// text beside it.
			return bar.AddComponent<PlayerMenuHealthBar>().Set("_fill", true)
				.Set("_bar", Add<Image>(name + "Fill", bar.transform).rectTransform)
				.Set("_text", Add<Text>(name + "Text", bar.transform));
		}

		private static void LootScreen()
		{
			Context();
			var canvas = Object("Canvas", null, typeof(RectTransform), typeof(Canvas)).transform;
			// The Upgrade button's GameObject goes to _upgradeButton, while its click is wired to
			// UpgradeButton below.
			var upgrade = Button("Upgrade", canvas);
			// Two info panels are built, one for a newly won sword and one for a merged sword; the
			// voices come from a SoundGroup in Resources.
			var loot = Add<SwordLootScreen>("SwordLootScreen", canvas)
				.Set("_upgradeButton", upgrade.gameObject)
				.Set("_newScreenInfo", LootInfo("NewSword", canvas))
				.Set("_mergeScreenInfo", LootInfo("MergedSword", canvas))
				.Set("_voices", Resources.Load<SoundGroup>("Sounds/LootScreen"));
			upgrade.onClick.AddListener(loot.UpgradeButton);
			Button("Continue", canvas).onClick.AddListener(loot.ContinueButton);
		}

		private static LootScreenInfo LootInfo(string name, Transform parent)
		{
			// Each panel names its children after itself, such as NewSwordGraphic or
			// MergedSwordAttackBefore; the old and new attack are separate texts, and
			// _disableObjects is an empty array, not null.
			var info = Object(name, parent, typeof(RectTransform));
			var t = info.transform;
			return info.AddComponent<LootScreenInfo>()
				.Set("_swordImages", new[] { Svg(name + "Graphic", t) })
				.Set("_swordNameText", Text(name + "Name", t))
				.Set("_swordDescriptionText", Add<Text>(name + "Description", t))
				.Set("_swordLevelText", Add<Text>(name + "Level", t))
				.Set("_swordAttackText", Text(name + "AttackBefore", t))
				.Set("_swordAttackTextNew", Text(name + "Attack", t))
				.Set("_disableObjects", new GameObject[0]);
		}

		/// <summary>A carousel of sword cards, on a row 1000 wide.</summary>
		private static T Carousel<T>(Transform parent, CarouselSword card) where T : SwordCarousel
		{
			// The carousel object is named after its type, such as SwordCarousel or
			// EquipSwordCarousel. It is sized 1000 by 300 and has a Content child for the card
			// instances.
			var carousel = Object(typeof(T).Name, parent, typeof(RectTransform));
			((RectTransform)carousel.transform).sizeDelta = new Vector2(1000f, 300f);
			var content = Object("Content", carousel.transform, typeof(RectTransform));
			return carousel.AddComponent<T>()
				.Set("_content", content.transform)
				.Set("_carouselItemPrefab", card.gameObject)
				.Set("_onSnap", new UnityEvent());
		}

		/// <summary>The card prefab of a sword carousel: centred by a tap, dragged out or scrolled.</summary>
		private static T SwordCard<T>(string name, Transform prefabs) where T : CarouselSword
		{
			var card = Card<T>(Object(name, prefabs, typeof(RectTransform), typeof(Animator), typeof(LayoutElement)));
			// With a minimum width of 220, no more than four whole cards fit the 1000-wide row,
			// since 4 × 220 = 880.
			card.GetComponent<LayoutElement>().minWidth = 220f;
			card.gameObject.AddComponent<CarouselItemClick>();
			// Find("Sword") looks up the child that Card made for the sword graphic, so Card must
			// run first; that child is the object that gets dragged.
			card.gameObject.AddComponent<CarouselItemDrag>().Set("_dragItem", card.transform.Find("Sword").gameObject).Set("_carouselDrag", true);
			return card;
		}

		/// <summary>A sword card's graphics and texts.</summary>
		private static T Card<T>(GameObject card) where T : CarouselSword
		{
			var t = card.transform;
			// The fields filled here are shared by every sword card; both Slot and SwordCard call
			// this.
			return card.AddComponent<T>()
				.Set("_item", Svg("Sword", t)).Set("_background", Svg("Background", t))
				.Set("_infoIcon", Svg("AttackIcon", t)).Set("_infoText", Text("Attack", t))
				.Set("_typeIcon", Svg("Element", t)).Set("_swordName", Localized("Name", t).Set("_dynamic", true))
				.Set("_swordLevel", Text("Level", t)).Set("_newNotification", Object("New", t));
		}

		/// <summary>A room of HQ: its own canvas, raycaster and canvas group.</summary>
		private static GameObject Room(string name)
		{
			// Each room is its own root canvas with a raycaster and a canvas group, which
			// HqController receives per room.
			return Object(name, null, typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster), typeof(CanvasGroup));
		}

		/// <summary>Where the scene keeps its prefabs: inactive, so only their copies live.</summary>
		private static Transform Prefabs()
		{
			// Every scene makes its own Prefabs holder and deactivates it right after creation,
			// before any prefab is put under it.
			var prefabs = Object("Prefabs");
			prefabs.SetActive(false);
			return prefabs.transform;
		}
	}
}
