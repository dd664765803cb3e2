/*
 * Builds scenes and prefabs in code through Host. Register gives Host one builder per scene name
 * and per enemy prefab path, and nothing is built until Host calls a builder. Each builder makes
 * objects with the helpers imported from SceneKit, then wires private serialized fields by name
 * with Set, so every string must match a field of that component. Encounter creates every part
 * first and then passes the parts into CombatManager and EncounterManager, while Chest wires the
 * cutscene controller. BalloonClips and ChestClips drive animator states and events from their
 * Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SVGImporter;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.SceneKit;
using Object = UnityEngine.Object;

namespace Example
{
	/// <summary>
	/// The battle scenes: "Encounter" (the two heroes, nine enemy slots, the bars and buttons of the battle,
	/// the game over screen, the tutorial troll-goblin's taunt balloon) and "EncounterChest" (the chest the heroes
	/// open after a won battle), and the enemy prefabs that the enemy groups, story quests and the tutorial name:
	/// their hierarchy is built here, their stats come from their data file under Resources/Enemies.
	/// </summary>
	public static class EncounterScenes
	{
		/// <summary>
		/// There is one health bar and one spawnpoint per slot.
		/// </summary>
		public const int Slots = 9;

		/// <summary>
		/// Used both for the registration and for EncounterManager's _chestScene, so the two names
		/// always match.
		/// </summary>
		public const string ChestScene = "EncounterChest";

		/// <summary>The simulator's switch in the inspector: when on, it plays the battles.</summary>
		public static bool Simulate;

		public static void Register()
		{
			// This only registers builders; Host calls each method or lambda later, whenever it
			// needs that scene or prefab.
			Host.RegisterScene("Encounter", Encounter);
			Host.RegisterScene(ChestScene, Chest);
			// Goblin and Trollblin share SimpleEnemy, the only script that receives _visual.
			// Encounter also loads Trollblin by this path as the tutorial enemy.
			Enemy<SimpleEnemy>("Goblin");
			Enemy<SimpleEnemy>("Trollblin");
			Enemy<FlonkEnemy>("Flonk");
			Enemy<GateauxEnemy>("Gateaux");
			Enemy<NohyasEnemy>("Nohyas", "Sword");
			Enemy<NohyasMiniBossEnemy>("NohyasMiniBoss", "Sword");
			Enemy<RexEnemy>("Rex", "Mask");
			Enemy<MorbidiaEnemy>("Morbidia");
			// SuckerPunch gets no BoxCollider2D, so the GetComponent for _hitBox finds no
			// collider.
			Enemy<SuckerPunchEnemy>("SuckerPunch", "Mask", false);
		}

		/// <summary>
		/// An enemy prefab: the pawn's points, its body (the confusor's animator) with the visual, the ring and
		/// the extra part its script shows (a sword or a mask), a hit box that a tap reaches (the sucker punch has none).
		/// </summary>
		private static void Enemy<T>(string name, string part = null, bool hitBox = true) where T : Enemy
		{
			// One path names both the registered prefab and its data TextAsset under Resources;
			// for example, Goblin gives Enemies/Goblin.
			string path = "Enemies/" + name;
			Host.RegisterPrefab(path, () =>
			{
				// The root holds an Animator, the enemy script and the click element; the root's
				// Animator becomes _animator and the Body's own Animator becomes _confusor.
				var prefab = Host.CreatePrefab(name, typeof(Animator), typeof(T), typeof(EnemyClickElement));
				if (hitBox) prefab.AddComponent<BoxCollider2D>();
				var t = prefab.transform;
				var enemy = prefab.GetComponent<T>();
				var center = Child(name + "Center", t);
				var body = Child("Body", t, typeof(Animator));
				var visual = Child("Visual", body, typeof(SVGRenderer));
				var ring = Child("Ring", body);
				// Set returns the component it was called on, so the whole chain keeps wiring the
				// same enemy.
				enemy.Set("_centerPoint", center).Set("_floaterPoint", Child("FloaterPoint", t)).Set("_duffIndicatorPoint", Child("DuffPoint", t))
					.Set("_targetIndicator", Child(name + "Target", t).gameObject)
					.Set("_animator", prefab.GetComponent<Animator>()).Set("_confusor", body.GetComponent<Animator>())
					.Set("_hitBox", prefab.GetComponent<BoxCollider2D>()).Set("_healthBarPoint", Child("HealthBarPoint", t))
					.Set("_subRing", Child("SubRing", ring, typeof(SVGRenderer)).GetComponent<SVGRenderer>())
					.Set("_elementIcon", Child("ElementIcon", ring, typeof(SVGRenderer)).GetComponent<SVGRenderer>())
					.Set("_deathPoofPrefab", Resources.Load<GameObject>("Effects/DeathPoof")).Set("_deathPoofPoint", center);
				if (part == "Sword") enemy.Set("_sword", Child("Sword", body, typeof(SVGRenderer)).GetComponent<SVGRenderer>());
				if (part == "Mask") enemy.Set("_maskImage", Child("Mask", body, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
				// Other enemy scripts also get a Visual child under Body, but it is not wired to
				// them.
				if (enemy is SimpleEnemy) enemy.Set("_visual", visual);
				prefab.GetComponent<EnemyClickElement>().Set("_enemy", enemy);
				// FromJsonOverwrite runs last, so any field named in the data file replaces what
				// was set above, and fields the file leaves out keep the wiring.
				JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>(path).text, enemy);
				return prefab;
			});
		}

		/// <summary>A part of a prefab: made, put in place, then given its components, which wake with the copies.</summary>
		private static Transform Child(string name, Transform parent, params Type[] components)
		{
			var child = Object(name, parent);
			// Components are added only after the child has its name and parent.
			foreach (var type in components) child.AddComponent(type);
			return child.transform;
		}

		private static void Encounter()
		{
			Context();
			Add<EventSystem>("EventSystem");
			var camera = Add<Camera>("Main Camera");
			var shake = camera.gameObject.AddComponent<Screenshake>();
			var effects = Effects();
			// This CanvasGroup spans the whole battle canvas, and AbilitySequence later receives
			// it as _healthbars.
			var canvas = Object("BattleCanvas", null, typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup)).transform;
			// Made before the combat manager, whose Start hides them after their own Start.
			var bars = Enumerable.Range(0, Slots).Select(i => HealthBar("HealthBar" + i, canvas)).ToArray();
			// Slots + 2 gives 11 duff indicators: one per enemy slot and one for each of the two
			// heroes, who each have a DuffPoint.
			var duffs = Enumerable.Range(0, Slots + 2).Select(i => Duff("DuffIndicator" + i, canvas)).ToArray();

			var combat = Add<CombatManager>("CombatManager");
			var encounter = Add<EncounterManager>("EncounterManager");

			// A tap on the background goes to BackgroundClick; its SpriteRenderer also serves as
			// the normal background for ItemBar and AbilitySequence.
			var background = Child("Background", null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(ClickElement));
			background.GetComponent<ClickElement>().OnClick.AddListener(combat.BackgroundClick);
			// The array order matches the indices 0 and 1 that the heroes pass to ActivateHero and
			// SwapSwords.
			var heroes = new[] { Hero(0, "Prohyas", canvas, combat), Hero(1, "Vambre", canvas, combat) };
			var enemies = Object("Enemies", null, typeof(Animator));
			var spawnpoints = Enumerable.Range(0, Slots).Select(i => Child("Spawnpoint" + i, enemies.transform)).ToArray();
			// Slot i sits at x = i - 4, so slot 0 is at -4, slot 4 is at the centre 0 and slot 8
			// is at +4, all at height 1.
			for (int i = 0; i < Slots; i++) spawnpoints[i].position = new Vector3(i - 4f, 1f, 0f);

			var abilityBackground = AbilityBackground();
			var pause = Pause(canvas);
			var itemBar = ItemBar(canvas, combat, background);
			// ItemBar names its button ItemButton, and Find needs that exact name or it returns
			// null.
			var itemButton = itemBar.transform.Find("ItemButton");
			// One Text serves twice: its transform becomes EncounterLootReward's _lootBag, and the
			// Text itself becomes LootBag's _amountText.
			var lootBag = Text("Splints", canvas);
			var loot = Add<EncounterLootReward>("LootReward", canvas)
				.Set("_coinPrefab", Resources.Load<GameObject>("Effects/Coin")).Set("_lootBag", lootBag.transform);
			Add<LootBag>("LootBag", canvas).Set("_amountText", lootBag);

			// CombatManager is wired in one chain once every part exists. This includes the item
			// button animation built inline, with action times from 2 to 6 and animation speeds
			// from 1 to 2.
			combat.Set("_heroes", heroes).Set("_enemyContainer", enemies.GetComponent<Animator>()).Set("_enemySpawnpoints", spawnpoints)
				.Set("_duffIndicators", duffs).Set("_healthBars", bars)
				.Set("_abilitySequence", AbilitySequence(canvas, combat, encounter, itemBar, abilityBackground, pause.gameObject, background))
				.Set("_nohyasTypeChange", TypeChange(combat, abilityBackground))
				.Set("_abilityButton", AbilityButton(canvas, combat, pause)).Set("_itemBar", itemBar)
				.Set("_itemButtonAnimation", itemButton.gameObject.AddComponent<ItemButtonAnimation>()
					.Set("_minActionTime", 2f).Set("_maxActionTime", 6f).Set("_minAnimationSpeed", 1f).Set("_maxAnimationSpeed", 2f)
					.Set("_itemAnimator", itemButton.GetComponent<Animator>()))
				.Set("_lootReward", loot).Set("_screenShake", shake)
				.Set("_floaterContainer", Child("Floaters", canvas)).Set("_floaterPrefab", effects["DamageFloater"])
				.Set("_floaterNormalColor", Color.white).Set("_floaterEffectiveTypeColor", Color.yellow).Set("_floaterIneffectiveTypeColor", Color.grey)
				.Set("_healingPrefab", effects["HealEffect"].transform).Set("_revivePrefab", effects["ReviveEffect"].transform)
				.Set("_spawnEnemyPrefab", effects["SpawnEffect"]).Set("_ineffectiveHitPrefab", effects["TapIneffective"])
				.Set("_effectPrefabs", global::Element.Types.Select(type => new ElementFingerTap
				{
					ElementType = type, Prefabs = new List<GameObject> { effects["Tap" + type] }
				}).ToList());

			var counter = Add<WaveCounter>("WaveCounter", canvas).Set("_currentText", Text("Wave", canvas)).Set("_totalText", Text("Waves", canvas));
			var simulator = Add<Simulator>("Simulator");
			// Simulate is read when the scene is built, so changing it affects only scenes built
			// afterwards.
			simulator.enabled = Simulate;
			// The slot order starts at the centre slot 4 and alternates outward; with the x = i -
			// 4 layout, that gives x = 0, -1, +1, -2, +2 and so on to -4 and +4. The tutorial
			// enemy is loaded from the same path that Register gave the Trollblin prefab.
			encounter.Set("_combatManager", combat).Set("_waveCounter", counter).Set("_gameOverScreen", GameOver(combat, encounter))
				.Set("_experienceBar", ExperienceBar(canvas)).Set("_simulator", simulator)
				.Set("_groups", new[] { "Goblins", "Flonks" }.Select(g => Resources.Load<Group>("Groups/" + g)).ToArray()).Set("_waveCount", 2)
				.Set("_slotOrder", new[] { 4, 3, 5, 2, 6, 1, 7, 0, 8 })
				.Set("_storyQuests", Resources.LoadAll<StoryQuest>("StoryQuests")).Set("_chestScene", ChestScene)
				.Set("_tutorialEnemy", Resources.Load<Enemy>("Enemies/Trollblin")).Set("_enemyTaunt", Taunt(canvas, camera));
		}

		/// <summary>The troll-goblin's taunt balloon over the battle, its text and its voices.</summary>
		private static EnemyTaunt Taunt(Transform canvas, Camera camera)
		{
			// The holder stays inactive while EnemyTaunt is added and wired, so its Awake and
			// OnEnable see filled fields only when SetActive(true) runs.
			var holder = Object("EnemyTaunt");
			holder.SetActive(false);
			var balloon = Object("TauntBalloon", canvas, typeof(RectTransform), typeof(Animator));
			// Pop is a bare instance whose OnStateEnter BalloonClips calls directly.
			balloon.AddComponent<BalloonClips>().Pop = ScriptableObject.CreateInstance<OnTauntBalloonPop>();
			var taunt = holder.AddComponent<EnemyTaunt>().Set("_camera", camera).Set("_canvas", canvas).Set("_balloon", balloon.transform)
				.Set("_textfield", Text("TauntText", balloon.transform)).Set("_idleGroup", Resources.Load<SoundGroup>("Sounds/Trollblin/Idle"))
				.Set("_ineffectiveGroup", Resources.Load<SoundGroup>("Sounds/Trollblin/Ineffective"))
				.Set("_effectiveGroup", Resources.Load<SoundGroup>("Sounds/Trollblin/Effective"));
			holder.SetActive(true);
			return taunt;
		}

		/// <summary>
		/// The taunt balloon's animator controller, as the engine plays it: Show pops the balloon up, and two seconds
		/// later its Pop state, with OnTauntBalloonPop on it, takes it down.
		/// </summary>
		private sealed class BalloonClips : MonoBehaviour
		{
			public StateMachineBehaviour Pop;
			/// <summary>
			/// A value below zero means no pop is scheduled.
			/// </summary>
			private float _popAt = -1f;

			private void Update()
			{
				var animator = GetComponent<Animator>();
				if (!animator.GetBool("Show")) return;
				// The first frame with Show true schedules the pop two seconds ahead; for example,
				// Show at time 10 pops at 12.
				if (_popAt < 0f) _popAt = Time.time + 2f;
				if (Time.time < _popAt) return;
				// The schedule is cleared before popping, so if Show stays true a fresh two
				// seconds begin on the next frame.
				_popAt = -1f;
				Host.SetAnimatorState(animator, "Pop");
				// Called directly, with layer 0 and the state info read right after
				// SetAnimatorState.
				Pop.OnStateEnter(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
			}
		}

		/// <summary>The pooled and spawned effects, by name, and the scene's object pool with them.</summary>
		private static Dictionary<string, GameObject> Effects()
		{
			// Six named effects, plus one Tap effect per element type named "Tap" followed by the
			// type.
			var names = new[] { "TapIneffective", "SwordChangeEffect", "SnowballBreaks", "HealEffect", "ReviveEffect", "SpawnEffect" }
				.Concat(global::Element.Types.Select(type => "Tap" + type));
			var effects = names.ToDictionary(n => n, n => Host.CreatePrefab(n));
			// The floater is added to the dictionary before the pool reads it, so it is pooled
			// along with the rest.
			var floater = Host.CreatePrefab("DamageFloater", typeof(RectTransform));
			floater.AddComponent<DamageFloater>().Set("_text", Child("Damage", floater.transform, typeof(RectTransform), typeof(TextMeshProUGUI)).GetComponent<TMP_Text>());
			effects["DamageFloater"] = floater;

			var poolObject = Object("ObjectPool");
			// The pool object stays inactive while Pools is filled, so ObjectPool wakes with every
			// prefab already listed.
			poolObject.SetActive(false);
			poolObject.AddComponent<ObjectPool>().Pools.AddRange(effects.Values.Select(e => new Pool { Prefab = e }));
			poolObject.SetActive(true);
			return effects;
		}

		private static HealthBar HealthBar(string name, Transform canvas)
		{
			var bar = Object(name, canvas, typeof(RectTransform));
			// The bar object holds only a RectTransform; both Images are its children.
			return bar.AddComponent<HealthBar>().Set("_image", Add<Image>(name + "Fill", bar.transform)).Set("_imageDelayed", Add<Image>(name + "Delayed", bar.transform));
		}

		private static DuffIndicator Duff(string name, Transform canvas)
		{
			var indicator = Object(name, canvas, typeof(RectTransform));
			var container = Object(name + "Shown", indicator.transform, typeof(RectTransform));
			// DuffIndicator receives the Shown child as _container, which holds both the timer
			// image and the icon.
			return indicator.AddComponent<DuffIndicator>().Set("_container", container)
				.Set("_radial", Add<Image>(name + "Timer", container.transform)).Set("_icon", Add<SVGImage>(name + "Icon", container.transform));
		}

		/// <summary>
		/// A hero: tapped, it becomes the active hero (or takes a primed hero ability); health items are dropped on
		/// it; its sword slots show the swords in hand and on the belt, and tapping the belt's swaps them.
		/// </summary>
		private static EncounterHero Hero(int index, string name, Transform canvas, CombatManager combat)
		{
			var t = Child(name, null, typeof(Animator), typeof(BoxCollider2D), typeof(ClickElement));
			// The lambda captures index, so each hero activates itself by position.
			t.GetComponent<ClickElement>().OnClick.AddListener(() => combat.ActivateHero(index));
			var swordObject = Child(name + "Sword", t);
			var graphic = Child(name + "SwordGraphic", swordObject, typeof(SVGRenderer));
			var sword = swordObject.gameObject.AddComponent<EncounterSword>().Set("_renderer", graphic.GetComponent<SVGRenderer>());
			var hero = t.gameObject.AddComponent<EncounterHero>()
				.Set("_centerPoint", Child("Center", t)).Set("_floaterPoint", Child("FloaterPoint", t)).Set("_duffIndicatorPoint", Child("DuffPoint", t))
				.Set("_targetIndicator", Child(name + "Target", t).gameObject)
				.Set("_sword", sword).Set("_swordGraphic", graphic.gameObject).Set("_animator", t.GetComponent<Animator>()).Set("_hitPoint", Child("HitPoint", t));
			// The item drop target lives on the canvas and receives the hero's index rather than
			// the hero.
			Add<EncounterItemDrop>(name + "Drop", canvas).Set("_combatManager", combat).Set("_heroIndex", index);

			// Each hero gets two SwordSlots: this full one, with tags and backs, and the belt
			// button's one below, with only the sword and the tag.
			var slot = Add<SwordSlot>(name + "SwordSlot", canvas);
			slot.Set("_pawn", hero).Set("_image", Svg("Sword", slot.transform)).Set("_slotTag", Svg("Tag", slot.transform))
				.Set("_elementIcon", Svg("Element", slot.transform)).Set("_slotBack", Svg("Back", slot.transform))
				.Set("_activeTag", Svg("ActiveTag", slot.transform)).Set("_activeBack", Svg("ActiveBack", slot.transform));
			var belt = Button(name + "SwapSwords", canvas);
			belt.onClick.AddListener(() => combat.SwapSwords(index));
			belt.gameObject.AddComponent<SwordSlot>().Set("_pawn", hero).Set("_image", Svg("Sword", belt.transform)).Set("_slotTag", Svg("Tag", belt.transform));
			return hero;
		}

		private static AbilityBackgroundAnimation AbilityBackground()
		{
			var t = Child("AbilityBackground", null);
			return t.gameObject.AddComponent<AbilityBackgroundAnimation>().Set("_screen", Child("Screen", t).gameObject)
				.Set("_particles", new[] { Child("Particles", t, typeof(ParticleSystem)).GetComponent<ParticleSystem>() })
				.Set("_background", Child("AbilityBackdrop", t, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
		}

		private static PauseController Pause(Transform canvas)
		{
			// The pause button and the screen's Resume button both call TogglePause; the screen
			// starts hidden.
			var button = Button("Pause", canvas);
			var screen = Object("PauseScreen", canvas, typeof(RectTransform));
			screen.SetActive(false);
			var pause = button.gameObject.AddComponent<PauseController>().Set("_pauseScreen", screen);
			button.onClick.AddListener(pause.TogglePause);
			Button("Resume", screen.transform).onClick.AddListener(pause.TogglePause);
			return pause;
		}

		/// <summary>The item button and the bar of health items it opens, with the carousel of the items.</summary>
		private static ItemBar ItemBar(Transform canvas, CombatManager combat, Transform background)
		{
			// The bar's CanvasGroup goes to _healthCarousel, while the HealthCarousel component
			// itself goes to _carousel.
			var bar = Object("ItemBar", canvas, typeof(RectTransform), typeof(Animator), typeof(CanvasGroup));
			var button = Button("ItemButton", bar.transform);
			button.gameObject.AddComponent<Animator>();
			button.onClick.AddListener(combat.PrimeItemUse);
			var blocker = Object("ItemBlocker", bar.transform, typeof(RectTransform));
			// The blocker starts hidden.
			blocker.SetActive(false);
			return bar.AddComponent<ItemBar>().Set("_healthCarousel", bar.GetComponent<CanvasGroup>()).Set("_animator", bar.GetComponent<Animator>())
				.Set("_carousel", HealthCarousel(bar.transform, Object("DragCanvas", canvas, typeof(RectTransform)).transform).Set("_combatManager", combat))
				.Set("_blocker", blocker).Set("background", background.GetComponent<SpriteRenderer>())
				.Set("_button", button.gameObject);
		}

		/// <summary>The row of carried health items, one draggable card each; the player menu has it too.</summary>
		public static HealthCarousel HealthCarousel(Transform parent, Transform dragCanvas)
		{
			var row = Object("HealthItems", parent, typeof(RectTransform));
			// The card is registered as a prefab and handed to HealthCarousel as
			// _carouselItemPrefab.
			var card = Host.CreatePrefab("HealthItem", typeof(RectTransform));
			var t = card.transform;
			var graphic = Svg("Graphic", t);
			// The drag moves the Graphic child, which is the same SVG image the card shows as
			// _item.
			card.AddComponent<CarouselItemDrag>().Set("_dragItem", graphic.gameObject);
			card.AddComponent<CarouselHealthItem>().Set("_item", graphic).Set("_infoIcon", Svg("Icon", t)).Set("_infoText", Text("Effect", t))
				.Set("_amountText", Text("Amount", t)).Set("_reviveVisual", Object("ReviveVisual", t)).Set("_healingVisual", Object("HealingVisual", t));
			return row.AddComponent<HealthCarousel>().Set("_content", Object("Content", row.transform, typeof(RectTransform)).GetComponent<RectTransform>())
				.Set("_carouselItemPrefab", card).Set("_dragCanvas", dragCanvas);
		}

		private static AbilitySequence AbilitySequence(Transform canvas, CombatManager combat, EncounterManager encounter, ItemBar itemBar,
			AbilityBackgroundAnimation abilityBackground, GameObject pauseButton, Transform background)
		{
			var cinematic = Object("AbilityCinematic", canvas, typeof(RectTransform), typeof(Animator));
			// TopBar and Overlay sit on the canvas, while Battle, the full-screen hero animators
			// and the full-screen swords are made at the scene root.
			return Add<AbilitySequence>("AbilitySequence").Set("_itemBar", itemBar).Set("_topBar", Add<Animator>("TopBar", canvas))
				.Set("_cinematic", cinematic.AddComponent<AbilityCinematic>().Set("_animator", cinematic.GetComponent<Animator>()))
				.Set("_healthbars", canvas.GetComponent<CanvasGroup>())
				.Set("_swordProhyas", Child("FullScreenProhyasSword", null, typeof(SVGRenderer)).GetComponent<SVGRenderer>())
				.Set("_swordVambre", Child("FullScreenVambreSword", null, typeof(SVGRenderer)).GetComponent<SVGRenderer>())
				.Set("_battleAnimator", Add<Animator>("Battle")).Set("_fullScreenHeroAnimator", Add<Animator>("FullScreenHero"))
				.Set("_fullScreenProhyas", Add<Animator>("FullScreenProhyas")).Set("_fullScreenVambre", Add<Animator>("FullScreenVambre"))
				.Set("_overlayAnimator", Add<Animator>("Overlay", canvas)).Set("_pauseButton", pauseButton)
				.Set("_abilityBackgroundAnimation", abilityBackground).Set("_normalBackground", background.GetComponent<SpriteRenderer>())
				.Set("_combatManager", combat).Set("_encounterManager", encounter);
		}

		private static NohyasTypeChange TypeChange(CombatManager combat, AbilityBackgroundAnimation abilityBackground)
		{
			// The TypeChange canvas starts inactive, but NohyasTypeChange sits on its own object
			// and stays active; its time ranges go into public fields through the same Set.
			var canvas = Object("TypeChange", null, typeof(RectTransform), typeof(Canvas), typeof(Animator));
			canvas.SetActive(false);
			return Add<NohyasTypeChange>("NohyasTypeChange").Set("MinTime", 20f).Set("MaxTime", 30f).Set("MinForeshadowTime", 3f).Set("MaxForeshadowTime", 5f)
				.Set("_canvas", canvas.GetComponent<Canvas>()).Set("_animator", canvas.GetComponent<Animator>())
				.Set("_combatManager", combat).Set("_background", abilityBackground);
		}

		private static AbilityButton AbilityButton(Transform canvas, CombatManager combat, PauseController pause)
		{
			var button = Button("AbilityButton", canvas);
			// The ability button starts non-interactable.
			button.interactable = false;
			var t = button.transform;
			var info = Object("AbilityInfo", canvas, typeof(RectTransform), typeof(Animator));
			var ability = button.gameObject.AddComponent<AbilityButton>().Set("_combatManager", combat).Set("_button", button)
				.Set("_radialImage", Add<Image>("AbilityCharge", t)).Set("_enabledContainer", Object("AbilityReady", t, typeof(RectTransform)))
				.Set("_abilityName", Text("AbilityName", t)).Set("_abilityIcon", Object("AbilityIcon", t, typeof(RectTransform), typeof(Animator)).AddComponent<SVGImage>())
				.Set("_abilityBarInfo", info.AddComponent<AbilityBarAnimation>().Set("_title", Localized("AbilityTitle", info.transform))
					.Set("_description", Localized("AbilityDescription", info.transform)))
				.Set("_abilityReadyFx", Child("AbilityReadyFx", t, typeof(ParticleSystem)).GetComponent<ParticleSystem>()).Set("_pauseController", pause);
			button.onClick.AddListener(ability.PrimeAbility);
			return ability;
		}

		/// <summary>The game over screen: Continue (or close) gives up, Watch ad revives both heroes once.</summary>
		private static GameOverScreen GameOver(CombatManager combat, EncounterManager encounter)
		{
			var canvas = Object("GameOver", null, typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup));
			var screen = Object("GameOverScreen", canvas.transform, typeof(RectTransform));
			// The music is a MusicOnStart at the scene root, handed in as _initialMusic.
			return canvas.AddComponent<GameOverScreen>().Set("_screen", screen)
				.Set("_continueButton", Button("Continue", screen.transform).gameObject).Set("_watchAdButton", Button("WatchAd", screen.transform).gameObject)
				.Set("_closeButton", Button("Close", screen.transform).gameObject).Set("_combatManager", combat).Set("_encounterManager", encounter)
				.Set("_initialMusic", Add<MusicOnStart>("Music"));
		}

		private static ExperienceBar ExperienceBar(Transform canvas)
		{
			var banner = Object("RewardBanner", canvas, typeof(RectTransform));
			// The reward banner starts hidden and reaches ExperienceBar as _rewardBanner.
			banner.SetActive(false);
			var bar = Object("ExperienceBar", canvas, typeof(RectTransform), typeof(Animator));
			return bar.AddComponent<ExperienceBar>().Set("_text", Text("PartyLevel", bar.transform)).Set("_animator", bar.GetComponent<Animator>())
				.Set("_overlay", Add<Image>("ExperienceFill", bar.transform))
				.Set("_rewardBanner", banner.AddComponent<RewardBanner>().Set("_text", Text("BannerText", banner.transform)));
		}

		/// <summary>
		/// The chest: the heroes run up to it and stop, each tap on it is a hit, and once open the loot screen
		/// follows. The clips' events (StartRunning, StopRunning, PopChest, EndCutscene, ShowLootScreen) are the
		/// host's calls, made by ChestClips as the animator plays the clips; the chest's Open state sounds through
		/// its SfxAnimationBehaviour.
		/// </summary>
		private static void Chest()
		{
			// Chest starts with the same context, event system and camera as Encounter, but has
			// its own canvas.
			Context();
			Add<EventSystem>("EventSystem");
			var camera = Add<Camera>("Main Camera");
			var canvas = Object("ChestCanvas", null, typeof(RectTransform), typeof(Canvas)).transform;
			var cutscene = Object("ChestCutscene", null, typeof(Animator));
			// The cutscene stays inactive until the end, so the controller and ChestClips wake
			// with every field set, including those set by name in the hero loop.
			cutscene.SetActive(false);
			var chest = Child("Chest", null, typeof(Animator), typeof(BoxCollider2D), typeof(ClickElement));
			var controller = cutscene.AddComponent<EncounterChestCutsceneController>();
			chest.GetComponent<ClickElement>().OnClick.AddListener(controller.ClickChest);
			controller.Set("_animator", cutscene.GetComponent<Animator>()).Set("_startDelay", 0.5f)
				.Set("_fingerTapPrefab", Host.CreatePrefab("ChestTap")).Set("_screenShake", camera.gameObject.AddComponent<Screenshake>()).Set("_camera", camera)
				.Set("_chestClickCollider", chest.GetComponent<BoxCollider2D>()).Set("_chestAnimator", chest.GetComponent<Animator>())
				.Set("_ChestPopParticleSystem", Particles("ChestPop", chest)).Set("_ChestPopParticleSystem2", Particles("ChestPop2", chest))
				.Set("_ChestIdleParticleSystem", Particles("ChestIdle", chest)).Set("_transitionImage", Add<Image>("Transition", canvas))
				.Set("_newColor", Color.white).Set("_upgradeColor", Color.yellow);
			foreach (var hero in new[] { "Prohyas", "Vambre" })
			{
				var t = Child(hero, null, typeof(Animator));
				var sword = Child(hero + "Sword", t, typeof(SVGRenderer));
				// Field names are built from the hero's name; for example, Prohyas gives
				// _prohyasAnimator, _prohyasSword, _prohyasSwordRenderer,
				// _prohyasDustParticleSystem and _prohyasSlashPoint.
				string prefix = "_" + hero.ToLowerInvariant();
				controller.Set(prefix + "Animator", t.GetComponent<Animator>()).Set(prefix + "Sword", sword.gameObject)
					.Set(prefix + "SwordRenderer", sword.GetComponent<SVGRenderer>()).Set(prefix + "DustParticleSystem", Particles(hero + "Dust", t))
					.Set(prefix + "SlashPoint", Child(hero + "SlashPoint", t));
			}
			var clips = cutscene.AddComponent<ChestClips>();
			// ChestClips watches the chest's animator separately from the cutscene's.
			clips.Chest = chest.GetComponent<Animator>();
			// OpenSound is a bare SfxAnimationBehaviour whose OnStateEnter ChestClips calls
			// directly.
			clips.OpenSound = ScriptableObject.CreateInstance<SfxAnimationBehaviour>().Set("_sfx", Resources.Load<AudioClip>("Sounds/Sfx/chest_open"));
			cutscene.SetActive(true);
		}

		private static ParticleSystem Particles(string name, Transform parent)
		{
			return Child(name, parent, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		}

		/// <summary>
		/// The cutscene's animator controllers, as the engine plays them: Start runs the heroes up to the chest for a
		/// second; the chest's Open clip pops it and ends the cutscene, whose Open clip shows the loot screen a
		/// second later.
		/// </summary>
		private sealed class ChestClips : MonoBehaviour
		{
			public Animator Chest;
			public StateMachineBehaviour OpenSound;
			/// <summary>
			/// Both timers use -1 to mean nothing is scheduled.
			/// </summary>
			private float _runUntil = -1f, _showUntil = -1f;

			private void Update()
			{
				var animator = GetComponent<Animator>();
				// The controller sits on the same cutscene object and is looked up every frame.
				var controller = GetComponent<EncounterChestCutsceneController>();
				// Each time Played reports Start, StartRunning is sent at once and StopRunning is
				// scheduled one second later.
				if (Played(animator, "Start"))
				{
					Host.AnimationEvent(animator, "StartRunning");
					_runUntil = Time.time + 1f;
				}
				if (_runUntil > 0f && Time.time >= _runUntil)
				{
					_runUntil = -1f;
					Host.AnimationEvent(animator, "StopRunning");
				}
				if (Played(Chest, "Open"))
				{
					// The chest's Open runs these steps in order: set the state, enter the sound
					// directly, then PopChest and EndCutscene.
					Host.SetAnimatorState(Chest, "Open");
					OpenSound.OnStateEnter(Chest, Chest.GetCurrentAnimatorStateInfo(0), 0);
					controller.PopChest();
					controller.EndCutscene();
				}
				// The cutscene's own Open schedules ShowLootScreen one second ahead; for example,
				// Open at 5.0 shows the loot screen at 6.0.
				if (Played(animator, "Open")) _showUntil = Time.time + 1f;
				if (_showUntil > 0f && Time.time >= _showUntil)
				{
					_showUntil = -1f;
					Host.AnimationEvent(animator, "ShowLootScreen");
				}
			}
		}
	}
}
