using UnityEngine;

/// <summary>
/// A hero of the party in battle. Its health is the hero's own hit points, so what happens here
/// stays after the battle, and items and revives that change the hero change this pawn too. The
/// active hero attacks the enemy the player taps with the sword in hand and fills the ability
/// charge; the other waits on the bench.
/// </summary>
public class EncounterHero : EncounterPawn
{
    [SerializeField]
    private EncounterSword _sword;

    [SerializeField]
    private GameObject _swordGraphic;

    [SerializeField]
    private Animator _animator;

    [SerializeField, Tooltip("Where enemies' attacks, such as Morbidia's bats, land")]
    private Transform _hitPoint;

    private static readonly int _activeHash = Animator.StringToHash("Active");
    private static readonly int _deadHash = Animator.StringToHash("Dead");
    private static readonly int _healingHash = Animator.StringToHash("Healing");
    private static readonly int _abilityHash = Animator.StringToHash("Ability");
    private static readonly int _itemHoverHash = Animator.StringToHash("ItemHover");
    private static readonly int _attackHash = Animator.StringToHash("Attack");
    private static readonly int _hurtHash = Animator.StringToHash("Hurt");

    public Hero Hero { get; private set; }

    public EncounterSword Sword
    {
        get { return _sword; }
    }

    public Transform HitPoint
    {
        get { return _hitPoint; }
    }

    public override bool IsAlive
    {
        get { return Hero.HitPoints.Current > 0; }
    }

    /// <summary>
    /// The fraction of the maximum hit points left, from 0 to 1.
    /// </summary>
    public override float Health
    {
        get { return Hero.HitPoints.Current / Hero.HitPoints.Maximum; }
    }

    public void Set(Hero hero, DuffIndicator duffIndicator)
    {
        Set(duffIndicator);
        Hero = hero;
        _sword.Set(hero);
    }

    /// <summary>
    /// A hero who starts the battle fallen lies down, without the events of a death.
    /// </summary>
    public void BeDead()
    {
        _animator.SetBool(_deadHash, true);
    }

    /// <summary>
    /// The pose of the hero in front (active) or on the bench.
    /// </summary>
    public void SetActive(bool active)
    {
        _animator.SetBool(_activeHash, active);
    }

    public void TriggerHealingAnimation(bool value)
    {
        _animator.SetBool(_healingHash, value);
    }

    public void SwapSwords()
    {
        _sword.Swap();
    }

    /// <summary>
    /// A tap on an enemy: the sword's attack, scaled by attack as a percentage, in the sword's
    /// element. Every hit on a living enemy charges the ability by the sword's charge increase.
    /// </summary>
    public void ActiveAttack(CombatManager combatManager, EncounterPawn target, float attack)
    {
        if (!target.IsAlive)
        {
            return;
        }

        TelmeRix.Sword sword = _sword.Sword;
        bool stronger = Element.IsStronger(sword.ElementType, ((Enemy)target).CurrentForm.ElementType);

        _animator.SetTrigger(_attackHash);
        combatManager.Attack(this, sword.ElementType, sword.Attack * attack / 100f, target);
        combatManager.IncreaseAbilityCharge(sword.AbilityChargeIncrease, stronger);
    }

    public void Revive()
    {
        _animator.SetBool(_deadHash, false);
    }

    /// <summary>
    /// Only the graphic hides: the sword and its abilities stay active.
    /// </summary>
    public void ShowSword(bool value)
    {
        _swordGraphic.SetActive(value);
    }

    public void SetAbilityState(bool value)
    {
        _animator.SetBool(_abilityHash, value);
    }

    /// <summary>
    /// Uses the ability of the sword in hand on the targets; returns the seconds it takes.
    /// </summary>
    public float TriggerAbility(CombatManager combatManager, EncounterPawn[] targets)
    {
        return _sword.ActiveAbility.Trigger(combatManager, this, targets);
    }

    public void OnItemHoverIn()
    {
        _animator.SetBool(_itemHoverHash, true);
    }

    public void OnItemHoverOut()
    {
        _animator.SetBool(_itemHoverHash, false);
    }

    /// <summary>
    /// As for enemies, a hit that leaves less than 1 hit point is fatal and sets them to 0.
    /// </summary>
    public override bool IsFatalHit(float damage)
    {
        if (Hero.HitPoints.Current - damage < 1)
        {
            Hero.HitPoints.Current = 0;
            return true;
        }
        return false;
    }

    protected override void Die()
    {
        base.Die();
        _animator.SetBool(_deadHash, true);
    }

    protected override void TakeDamage(Damage result)
    {
        Hero.HitPoints.Current -= result.Value;
        _animator.SetTrigger(_hurtHash);
    }

    /// <summary>
    /// The factor is a fraction of the maximum hit points, capped at the maximum; a fallen hero is
    /// not healed.
    /// </summary>
    public override void Heal(float factor)
    {
        if (IsAlive)
        {
            Hero.HitPoints.Current = Mathf.Min(Hero.HitPoints.Current + factor * Hero.HitPoints.Maximum, Hero.HitPoints.Maximum);
        }
    }
}
