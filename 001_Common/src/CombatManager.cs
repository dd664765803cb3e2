/*
 * Runs a wave-based battle between two heroes and the enemies spawned into numbered slots.
 * StartWave builds the participant lists, spawns each enemy into its slot and activates a hero.
 * ProcessTurn then lets every living participant act and reports a winner as soon as one side's
 * alive list empties. Player input (hero taps, sword swaps, attacks, ability and item priming,
 * background clicks) toggles three flags: IsEngaged, the primed ability and ItemUsePrimed, which
 * decide whether turns and active attacks run. Attack is the shared damage path: it scales by the
 * source's duff, fills one reused Damage object, prunes the alive lists on a death and spawns a
 * colored damage floater. Start must run before StartWave, because it builds AliveHeroes and
 * AllEnemies.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SVGImporter;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEventExt;

public class CombatManager : MonoBehaviour
{
    #region Public members

    /// <summary>
    /// Static, so every instance shares it; -1 means no active hero, and StartWave keeps any other
    /// value instead of choosing again, so the active hero carries from wave to wave.
    /// </summary>
    public static int ActiveHeroIndex = -1;

    // engagement to true means the active hero will deal damage for active attacks
    public bool IsEngaged
    {
        get { return _isEngaged; }
        // Pushes the flag to every participant, so it needs the Participants list that StartWave
        // creates; set it only after a wave has started.
        set
        {
            _isEngaged = value;

            for (int i = 0; i < Participants.Count; i++)
                Participants[i].IsEngaged = _isEngaged;
        }
    }

    public bool AbilityPrimed { get { return _abilityPrimed; } }

    /// <summary>
    /// Unity's null comparison is true for destroyed objects, so this is true only when every enemy
    /// spawned since Start has been destroyed, not merely killed; it is also true before any enemy
    /// spawns.
    /// </summary>
    public bool AllEnemiesAreDead { get { return AllEnemies.Count(enemy => enemy != null) == 0; } }

    /// <summary>
    /// Invoked at the end of Attack with the target and whether the hit was critical.
    /// </summary>
    public System.Action<EncounterPawn, bool> OnAttack;
    #endregion Public members

    #region Unity fields

    [SerializeField]
    private EncounterHero[] _heroes;


    [SerializeField]
    private Animator _enemyContainer;

    [SerializeField]
    private Transform[] _enemySpawnpoints;

    /// <summary>
    /// Enemy slots use the entry at their slot index and heroes use entry 9 + hero index, so the
    /// array needs at least 9 + hero count entries.
    /// </summary>
    [SerializeField]
    private DuffIndicator[] _duffIndicators;

    /// <summary>
    /// Indexed by enemy slot, so each slot owns one health bar.
    /// </summary>
    [SerializeField]
    private HealthBar[] _healthBars;

    [SerializeField]
    private AbilitySequence _abilitySequence;

    [SerializeField]
    private NohyasTypeChange _nohyasTypeChange;

    [Header("Bottom bar")]
    [SerializeField]
    private AbilityButton _abilityButton;

    [SerializeField]
    private ItemBar _itemBar;

    [SerializeField]
    private ItemButtonAnimation _itemButtonAnimation;

    [SerializeField, Space(5)]
    private EncounterLootReward _lootReward;

    [SerializeField]
    private Screenshake _screenShake;

    [SerializeField, Header("Damage Floater")]
    private Transform _floaterContainer;

    [SerializeField]
    private GameObject _floaterPrefab;

    [SerializeField]
    private Color _floaterNormalColor;

    [SerializeField]
    private Color _floaterEffectiveTypeColor;

    [SerializeField]
    private Color _floaterIneffectiveTypeColor;

    [SerializeField, Header("FX Prefabs")]
    private Transform _healingPrefab;

    [SerializeField]
    private Transform _revivePrefab;

    [SerializeField]
    private GameObject _spawnEnemyPrefab;

    [SerializeField]
    private GameObject _ineffectiveHitPrefab;

    /// <summary>
    /// Looked up by element type in ActiveAttack, so each sword element needs an entry with at
    /// least one prefab.
    /// </summary>
    [SerializeField]
    private List<ElementFingerTap> _effectPrefabs;

    [SerializeField]
    private AudioClip _abilityActivatedSFX;

    [SerializeField]
    private AudioClip _abilityCancelledSFX;

    #endregion Unity fields


    public EncounterHero[] Heroes { get { return _heroes; } }

    public EncounterHero ActiveHero { get { return ActiveHeroIndex == -1 ? null : _heroes[ActiveHeroIndex]; } }

    /// <summary>
    /// Assumes exactly two heroes: the passive one is whichever of indices 0 and 1 is not active.
    /// </summary>
    public EncounterHero PassiveHero { get { return ActiveHeroIndex == -1 ? null : ActiveHeroIndex == 0 ? _heroes[1] : _heroes[0]; } }

    public AbilitySequence AbilitySequence { get { return _abilitySequence; } }

    public bool ItemUsePrimed { get; private set; }

    public bool PerfectBattle { get; private set; }

    public int EnemyLevel { get; set; }

    #region Events

    public IntEvent OnSwordSwap
    {
        get { return _onSwordSwap; }
    }

    public IntEvent OnSwapHero
    {
        get { return _onSwapHero; }
    }

    public UnityEvent OnAbilityPrimed
    {
        get { return _onAbilityPrimed; }
    }

    public UnityEvent OnAbilityUnprimed
    {
        get { return _onAbilityUnprimed; }
    }

    public UnityEvent OnAbilityUsed
    {
        get { return _onAbilityUsed; }
    }

    public IntEvent OnHeroHealed
    {
        get { return _onHeroHealed; }
    }

    public IntEvent OnHeroDefeated
    {
        get { return _onHeroDefeated; }
    }

    public IntEvent OnHeroRevived
    {
        get { return _onHeroRevived; }
    }

    public UnityEvent OnNewWave
    {
        get { return _onNewWave; }
    }

    #endregion Events


    public bool DisableAttacks { get; set; }

    public bool BattleEnded { get; set; }

    public bool IsDuffActive
    {
        get
        {
            // Skips the last two indicators; with eleven entries and the hero indicators at 9 and
            // 10, that leaves only the enemy slots 0 to 8.
            for (int i = 0; i < _duffIndicators.Length - 2; i++)
            {
                if (_duffIndicators[i].DuffIsActive)
                    return true;
            }

            return false;
        }
    }

    #region Private fields

    /// <summary>
    /// One instance is reused by every Attack, which resets IsCrit and Result before each hit.
    /// </summary>
    private readonly Damage _damage = new Damage();
    
    /// <summary>
    /// Floater text scales: the small one for ineffective hits on enemies, the large one for
    /// effective hits.
    /// </summary>
    private Vector3 _textSizeSmall = new Vector3(0.9f, 0.9f, 0.9f);
    private Vector3 _textSizeLarge = new Vector3(1.2f, 1.2f, 1.2f);

    private readonly IntEvent _onSwordSwap = new IntEvent();
    private readonly IntEvent _onSwapHero = new IntEvent();
    private readonly UnityEvent _onAbilityPrimed = new UnityEvent();
    private readonly UnityEvent _onAbilityUnprimed = new UnityEvent();
    private readonly UnityEvent _onAbilityUsed = new UnityEvent();
    private readonly IntEvent _onHeroHealed = new IntEvent();
    private readonly IntEvent _onHeroDefeated = new IntEvent();
    private readonly IntEvent _onHeroRevived = new IntEvent();
    private readonly UnityEvent _onNewWave = new UnityEvent();


    public List<EncounterPawn> Participants { get; private set; }

    public List<EncounterHero> AliveHeroes { get; private set; }

    public List<Enemy> AliveEnemies { get; private set; }

    public List<Enemy> AllEnemies { get; private set; }

    private bool _isEngaged;
    private bool _abilityPrimed;
    /// <summary>
    /// Counts swaps since Start and is reported to the trophy system after every swap.
    /// </summary>
    private int _trophySwordsSwapped;

    #endregion Private fields


    /// <summary>
    /// Binds each hero to its party data and to duff indicator 9 + i, then hides all indicators and
    /// bars. Heroes that are already dead get BeDead and stay out of AliveHeroes.
    /// </summary>
    void Start()
    {
        var party = TelmeRix.Player.Instance.Party;
        // party.Heroes must have at least as many entries as _heroes.
        for (int i = 0; i < _heroes.Length; i++)
            _heroes[i].Set(party.Heroes[i], _duffIndicators[9 + i]);

        for (int i = 0; i < _duffIndicators.Length; i++)
            _duffIndicators[i].SetVisible(false);

        for (int i = 0; i < _healthBars.Length; i++)
            _healthBars[i].SetVisible(false);

        AliveHeroes = new List<EncounterHero>();
        foreach (var hero in _heroes)
        {
            if(hero.IsAlive) AliveHeroes.Add(hero);
            else hero.BeDead();
        }
        
        AllEnemies = new List<Enemy>();

        _trophySwordsSwapped = 0;
        PerfectBattle = true;
    }

    /// <summary>
    /// Distinct enemy element types destroyed during this battle; its count is the trophy value.
    /// </summary>
    private readonly List<Element.Type> _trophyElementTypes = new List<Element.Type>();

    /// <summary>
    /// GetComponentsInChildren also checks the spawnpoint itself and skips inactive children; the
    /// first living enemy wins, and null means the slot is empty or all its enemies are dead.
    /// </summary>
    public Enemy GetEnemyAtSlot(int slot)
    {
        var spawnpoint = _enemySpawnpoints[slot];
        var enemies = spawnpoint.GetComponentsInChildren<Enemy>();

        foreach (var enemy in enemies)
        {
            if (enemy.IsAlive)
                return enemy;
        }

        return null;
    }

    /// <summary>
    /// Participants is rebuilt with the heroes first and the enemies after them in slot order, so
    /// heroes act first in ProcessTurn. AllEnemies is not cleared, so it accumulates across waves.
    /// </summary>
    public IEnumerator StartWave(Wave wave)
    {
        Participants = new List<EncounterPawn>();
        foreach (var hero in _heroes)
            Participants.Add(hero);

        AliveEnemies = new List<Enemy>();
        for (int i = 0; i < _enemySpawnpoints.Length; i++)
        {
            // wave.Enemies is read by slot index and needs at least one entry per spawnpoint; a
            // null entry leaves that slot empty.
            if (wave.Enemies[i] != null)
            {
                SpawnEnemy(i, wave.Enemies[i]);
            }
        }

        // With no active hero, a random index of 0 or 1 is chosen when both heroes live; otherwise
        // -1 makes ActivateHero take the first living hero.
        ActivateHero(ActiveHeroIndex == -1
            ? AliveHeroes.Count == 2 ? UnityEngine.Random.Range(0, 2) : -1
            : ActiveHeroIndex);
        // Needs ActiveHeroIndex set, so it must follow ActivateHero.
        PassiveHero.TriggerHealingAnimation(true);

        // enemies come out of hiding
        var story = EncounterManager.StoryQuest;
        // Enemies play the pop-in animation unless a story quest turns it off.
        if (story == null || story.EnemiesPopIn)
            _enemyContainer.SetTrigger("Show");
        else
            _enemyContainer.SetTrigger("ShowInstant");
        
        // The one-second wait lets the show animation play before anyone engages.
        yield return new WaitForSeconds(1);

        for (int i = 0; i < Participants.Count; i++)
            Participants[i].Engage();

        // Stays disengaged if the item bar is already open, because item use and engagement
        // exclude each other.
        IsEngaged = !ItemUsePrimed;
        _abilityPrimed = false;

        _onNewWave.Invoke();
    }

    /// <summary>
    /// Can also be called mid-wave, with useEffect for a spawn effect, but only after StartWave has
    /// created AliveEnemies and Participants. The index passed to Set is the alive count before
    /// this enemy is added.
    /// </summary>
    public Enemy SpawnEnemy(int slot, Enemy prefab, bool useEffect = false)
    {
        var enemy = Instantiate(prefab, _enemySpawnpoints[slot].position, _enemySpawnpoints[slot].localRotation);
        if (enemy != null)
        {
            enemy.gameObject.name = prefab.name;
            // Keeping the world position leaves the enemy on the spawnpoint after it is parented
            // there.
            enemy.transform.SetParent(_enemySpawnpoints[slot], true);
            // Like the health bar, the duff indicator is the slot's, so no two living enemies
            // share one.
            enemy.Set(this, AliveEnemies.Count, _healthBars[slot], _duffIndicators[slot]);
            enemy.Slot = slot;
            SortToSlot(enemy.gameObject, slot);
            // Runs after Slot is set, so the ability targets see the new enemy in its slot.
            _abilitySequence.UpdateTargets();

            Participants.Add(enemy);
            AliveEnemies.Add(enemy);
            AllEnemies.Add(enemy);
        }

        // The spawn effect is placed even when no enemy was created.
        if (useEffect)
            Instantiate(_spawnEnemyPrefab, _enemySpawnpoints[slot].position, Quaternion.identity);

        return enemy;
    }

    /// <summary>
    /// Lowers every renderer's sorting order by 50 per slot, inactive ones included, so higher
    /// slots draw behind lower ones. For example, an order of 10 in slot 2 becomes -90. It
    /// subtracts from the current value, so sorting the same object twice shifts it again.
    /// </summary>
    public static void SortToSlot(GameObject enemy, int slot)
    {
        var svg = enemy.GetComponentsInChildren<SVGRenderer>(true);
        for (int i = 0; i < svg.Length; i++)
            svg[i].sortingOrder -= slot * 50;

        var sprite = enemy.GetComponentsInChildren<SpriteRenderer>(true);
        for (int i = 0; i < sprite.Length; i++)
        {
            var render = sprite[i];
            render.sortingOrder = render.sortingOrder - slot * 50;
        }
    }

    /// <summary>
    /// Only plays the hide animation; the lists are left as they are until the next StartWave.
    /// </summary>
    public void ResetWave()
    {
        _enemyContainer.SetTrigger("Hide");
    }

    /// <summary>
    /// Runs only while engaged or while an ability or item use is primed. Each living participant
    /// acts in list order, and the win checks run after every act, so the turn stops at the first
    /// decisive one. Heroes are checked first, so if both sides fall together the enemies win.
    /// </summary>
    public TurnResult ProcessTurn()
    {
        if (IsEngaged || _abilityPrimed || ItemUsePrimed)
        {
            for (int i = 0; i < Participants.Count; i++)
            {
                if (Participants[i] != null && Participants[i].IsAlive)
                {
                    Participants[i].Act(this);

                    if (AliveHeroes.Count == 0)
                    {
                        // Calling PrimeAbility while primed cancels it, which refills the button
                        // and raises the unprimed event. It also sets IsEngaged back to true, so
                        // IsEngaged is cleared after it.
                        if (_abilityPrimed) PrimeAbility(); /* prevent from ability to charge only one way */
                        IsEngaged = false;
                        if (!_itemBar.IsHidden) _itemBar.SetVisible(false);

                        return TurnResult.EnemiesWon;
                    }
                    // Clears all three flags, so later ProcessTurn calls do nothing until
                    // StartWave engages again.
                    if (AliveEnemies.Count == 0)
                    {
                        IsEngaged = false;
                        _abilityPrimed = false;
                        ItemUsePrimed = false;

                        return TurnResult.HeroesWon;
                    }
                }
            }
        }
        return TurnResult.None;
    }

    #region Handling player input
    /// <summary>
    /// Guards run in this order: battle over, item bar open, ability target, ability primed.
    /// Passing -1 picks the first living hero; if none lives, every hero is deactivated and
    /// ActiveHeroIndex becomes -1. The swap event fires only when the index actually changes.
    /// </summary>
    public void ActivateHero(int index)
    {
        if (BattleEnded) return;
        if (ItemUsePrimed)
        {
            return;
        }
        // Tapping a hero marked by a primed ability uses the ability on that hero.
        if (index != -1 && HandleAbility(_heroes[index]))
            return;
        // While an ability is primed, taps on heroes it does not mark are ignored.
        if (_abilityPrimed)
        {
            return;
        }

        if (index != -1)
        {
            var hero = _heroes[index];
            // Tapping a dead hero does nothing.
            if (!hero.IsAlive)
                return;
        }
        else
        {
            for (int i = 0; i < _heroes.Length; i++)
            {
                if (_heroes[i].IsAlive)
                {
                    index = i;
                    break;
                }
            }
        }

        for (int i = 0; i < _heroes.Length; i++)
            _heroes[i].SetActive(i == index);

        if (ActiveHeroIndex != index)
            _onSwapHero.Invoke(index);

        ActiveHeroIndex = index;
    }

    /// <summary>
    /// Blocked while either kind of priming is open. The swap event fires before the swap, and the
    /// swapped hero is then activated if it is not already, subject to ActivateHero's guards.
    /// </summary>
    public void SwapSwords(int index)
    {
        if (_abilityPrimed || ItemUsePrimed) return;

        _onSwordSwap.Invoke(index);
        _heroes[index].SwapSwords();

        _trophySwordsSwapped++;
        TrophyController.Instance.SetValue("SwordsSwapped", _trophySwordsSwapped);

        if (index != ActiveHeroIndex)
            ActivateHero(index);
    }

    public void ActiveAttack(EncounterPawn target, Vector3 eventPosition)
    {
        if (DisableAttacks)
            return;
        EncounterHero hero = ActiveHero;
        // A primed ability consumes the tap through HandleAbility first, even when not engaged;
        // only an unconsumed tap while engaged becomes an attack worth 100.
        if (hero != null && !HandleAbility(target) && IsEngaged)
        {
            Ray ray = Camera.main.ScreenPointToRay(eventPosition);
            // The hit effect is placed one world unit in front of the camera along the tap's ray.
            Vector3 hitPoint = ray.origin + ray.direction;

            Element.Type type = hero.Sword.Sword.ElementType;

            var point = _effectPrefabs.Find(n => n.ElementType == type);
            var prefab = point.Prefabs[ UnityEngine.Random.Range(0, point.Prefabs.Count) ];

            // Any element other than the enemy's current one gets the ineffective prefab, which is
            // a stricter test than the IsStronger check Attack uses for floater color.
            if (type != ((target as Enemy).CurrentForm.ElementType))
                prefab = _ineffectiveHitPrefab;

            ObjectPool.Spawn(prefab, hitPoint, Quaternion.identity);

            hero.ActiveAttack(this, target, 100f);
        }
    }

    /// <summary>
    /// Any charge gained without a stronger element marks the battle imperfect; only Start sets
    /// PerfectBattle back to true.
    /// </summary>
    public void IncreaseAbilityCharge(float increase, bool hasStrongerElement)
    {
        _abilityButton.IncreaseAbilityCharge(increase, hasStrongerElement);

        if (!hasStrongerElement)
        {
            PerfectBattle = false;
        }
    }

    public bool IsAbilityAvailable
    {
        get { return ActiveHero != null && ActiveHero.IsAlive && (IsEngaged || _abilityPrimed); }
    }

    public string AbilityName
    {
        get { return ActiveHero != null ? ActiveHero.Sword.Sword.ActiveName : null; }
    }

    public SVGAsset AbilityIcon
    {
        get { return ActiveHero != null ? ActiveHero.Sword.Sword.ActiveIcon : null; }
    }

    public EncounterSword AbilitySword
    {
        get { return ActiveHero != null ? ActiveHero.Sword : null; }
    }

    /// <summary>
    /// Toggles the ability. Cancelling re-engages, refills the button and removes the prime.
    /// Priming needs engagement and a charge exactly equal to the threshold, and it disengages, so
    /// active attacks stop while ProcessTurn still runs through the primed flag.
    /// </summary>
    public void PrimeAbility()
    {
        if (_abilityPrimed)
        {
            SoundManager.PlaySfx(_abilityCancelledSFX, 1f);
            
            IsEngaged = true;
            _abilityPrimed = false;
            _abilityButton.Refill();
            _abilitySequence.RemovePrime();
            _onAbilityUnprimed.Invoke();
        }
        else
        {
            if (!IsEngaged) return;
            if (TelmeRix.Player.Instance.AbilityCharge != TelmeRix.Player.Instance.AbilityChargeThreshold) return;

            SoundManager.PlaySfx(_abilityActivatedSFX, 1f);
            
            IsEngaged = false;
            _abilityPrimed = true;
            _abilitySequence.Prime();
            _onAbilityPrimed.Invoke();
        }
    }

    /// <summary>
    /// Consumes the prime only on an attackable target that shows an indicator, and returns true so
    /// callers treat the tap as used. Until OnAbilityDone runs, IsEngaged and the prime flag are
    /// both false, so ProcessTurn does nothing unless item use is primed.
    /// </summary>
    private bool HandleAbility(EncounterPawn target)
    {
        if (!_abilityPrimed) return false;
        if (!target.IsAttackable) return false;
        if (!target.HasIndicator) return false;

        _abilityPrimed = false;
        _abilitySequence.Activate(target, OnAbilityDone);
        TelmeRix.Player.Instance.AbilityCharge = 0f;
        _onAbilityUsed.Invoke();
        _nohyasTypeChange.AddAbilityTime();

        return true;
    }

    /// <summary>
    /// Callback from the ability sequence that re-engages the battle and starts the button's
    /// cooldown.
    /// </summary>
    private void OnAbilityDone()
    {
        IsEngaged = true;
        _abilityPrimed = false;
        _abilityButton.ResetCooldown();
    }

    /// <summary>
    /// Toggles the item bar; engagement is off while the bar is open and comes back when it closes.
    /// </summary>
    public void PrimeItemUse()
    {
        if (ItemUsePrimed)
        {
            _itemBar.SetVisible(false);
            ItemUsePrimed = false;
            IsEngaged = true;
        }
        else
        {
            _itemBar.SetVisible(true);
            ItemUsePrimed = true;
            IsEngaged = false;
        }
    }

    #endregion Handling player input
    #region Visualizing state

    public void ShowAliveHeroIndicators()
    {
        for (var i = 0; i < AliveHeroes.Count; i++)
            AliveHeroes[i].ShowIndicator(true);
    }

    public void ShowDeadHeroIndicators()
    {
        for (var i = 0; i < _heroes.Length; i++)
        {
            if (!_heroes[i].IsAlive)
                _heroes[i].ShowIndicator(true);
        }
    }

    /// <summary>
    /// Assumes exactly two heroes.
    /// </summary>
    public void RemoveHeroIndicators()
    {
        _heroes[0].ShowIndicator(false);
        _heroes[1].ShowIndicator(false);
    }

    #endregion Visualizing state

    /// <summary>
    /// Ignored until the tutorial index reaches 3; otherwise it cancels whichever of ability or
    /// item use is primed, ability first.
    /// </summary>
    public void BackgroundClick()
    {
        if(TelmeRix.Player.Instance.TutorialIndex < 3) return;
        
        if (_abilityPrimed) PrimeAbility();
        if (ItemUsePrimed) PrimeItemUse();
    }

    /// <summary>
    /// Returns early for a null or dead target. A source duff that is an AttackDuff or EnrageDuff
    /// raises attack by its AttackChange fraction, so 100 with 0.5 becomes 150.
    /// </summary>
    public void Attack(EncounterPawn source, Element.Type elementType, float attack, EncounterPawn target)
    {
        if (target == null) return;
        if (!target.IsAlive) return;

        _damage.IsCrit = false;
        _damage.Result = Result.None;

        var attackDuff = source.Duff as AttackDuff;
        if (attackDuff != null)
            attack += attack*attackDuff.AttackChange;

        EnrageDuff enrageduff = source.Duff as EnrageDuff;
        if (enrageduff != null)
            attack += attack * enrageduff.AttackChange;

        target.ApplyDamage(elementType, attack, _damage);

        // The item button timing uses the lowest health over all heroes, dead ones included.
        if (target is EncounterHero)
        {
            float time = float.MaxValue;
            for (int i = 0; i < _heroes.Length; i++)
                time = Mathf.Min(time, _heroes[i].Health);

            _itemButtonAnimation.UpdateActionTime(time);
        }

        if (_damage.Result == Result.TargetDied)
        {
            var hero = target as EncounterHero;
            if (hero != null)
            {
                // Listeners get the hero's index in _heroes, as the other hero events give it.
                var index = System.Array.IndexOf(_heroes, hero);
                // Heroes are checked before enemies; the defeated hero then leaves AliveHeroes and
                // another living hero is activated, subject to ActivateHero's guards.
                _onHeroDefeated.Invoke(index);

                AliveHeroes.Remove(hero);
                ActivateHero(-1);
            }

            var enemy = target as Enemy;
            if (enemy != null)
                AliveEnemies.Remove(enemy);
        }

        // Floaters come from the pool and are parented without keeping world position, then moved
        // onto the target's floater point.
        if (target.FloaterPoint != null)
        {
            var floater = ObjectPool.Spawn(_floaterPrefab, new Vector3(), new Quaternion());
            floater.transform.SetParent(_floaterContainer, false);
            floater.transform.position = target.FloaterPoint.position;

            // Hero targets keep the normal color and a text scale of one.
            var size = Vector3.one;
            floater.transform.localScale = size;

            var color = _floaterNormalColor;
            if (target is Enemy)
            {
                var enemyType = (target as Enemy).CurrentForm.ElementType;
                // Only a stronger element gives the large effective floater; an equal or weaker
                // element gives the small ineffective one.
                if (Element.IsStronger(elementType, enemyType))
                {
                    color = _floaterEffectiveTypeColor;
                    size = _textSizeLarge;

                    var heroSource = source as EncounterHero;
                    // Screen shake is kept for effective hits by the active hero.
                    if (_heroes[ActiveHeroIndex] == heroSource)
                    {
                        _screenShake.DoPunch(0.2f);
                    }
                }
                else
                {
                    color = _floaterIneffectiveTypeColor;
                    size = _textSizeSmall;
                }
            }

            // Value was filled in by ApplyDamage above.
            floater.GetComponent<DamageFloater>().SetDamage(_damage.Value, color, size);
        }

        if (OnAttack != null)
            OnAttack(target, _damage.IsCrit);
    }

    public void RandomEnemyTypeChange(System.Action onTypeChanged)
    {
        _nohyasTypeChange.Activate(onTypeChanged);
    }

    public void ApplyDuff(Duff duff, EncounterPawn target)
    {
        target.ApplyDuff(duff);
    }

    /// <summary>
    /// Plays the effect and raises the event with the hero index; this method does not change
    /// health itself.
    /// </summary>
    public void Heal(int index)
    {
        var hero = _heroes[index];
        Instantiate(_healingPrefab, hero.CenterPoint.position, hero.CenterPoint.localRotation);

        _onHeroHealed.Invoke(index);
    }

    /// <summary>
    /// Effect only, with no event.
    /// </summary>
    public void Heal(EncounterPawn pawn)
    {
        Instantiate(_healingPrefab, pawn.CenterPoint.position, pawn.CenterPoint.localRotation);
    }


    /// <summary>
    /// Re-engages the revived hero so it acts in turns again; it does not become the active hero.
    /// </summary>
    public void Revive(int index)
    {
        var hero = _heroes[index];
        hero.Revive();
        hero.Engage();
        AliveHeroes.Add(hero);

        Instantiate(_revivePrefab, hero.CenterPoint.position, hero.CenterPoint.localRotation);

        _onHeroRevived.Invoke(index);
    }

    public void SpawnCoins(Vector2 position, float modifier, bool addToCounter)
    {
        _lootReward.CreateAutoLoot(position, modifier, addToCounter);
    }

    /// <summary>
    /// Ignores None and types already counted, so the trophy value is the number of distinct types.
    /// </summary>
    public void SetTrophyTypeDestroyed(Element.Type type)
    {
        if (type == Element.Type.None) return;
        if (_trophyElementTypes.Contains(type)) return;
        
        _trophyElementTypes.Add(type);
        TrophyController.Instance.SetValue("DifferentEnemyTypeDestroyed", _trophyElementTypes.Count);
    }

    public Enemy SelectEnemy()
    {
        return SelectOne(AliveEnemies);
    }

    private static T SelectOne<T>(IList<T> collection)
    {
        // An empty list gives default, which is null for enemies; Random.Range with ints excludes
        // the maximum, so every index can be picked.
        return collection.Count == 0 ? default(T) : collection[UnityEngine.Random.Range(0, collection.Count)];
    }
}
