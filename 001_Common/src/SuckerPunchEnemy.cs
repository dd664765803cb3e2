/*
 * Enemy that never attacks and ignores duffs. Its health bar shows the mean health of the other
 * enemies and is recomputed when the combat manager's OnAttack reports a hit on another enemy.
 * Once all the others are dead, it has itself attacked by the active hero. Like RexEnemy, it greys
 * its mask while an ability is primed and keeps PrematureHideBackground raised while alive.
 */
using System;
using UnityEngine;

public class SuckerPunchEnemy : ScriptedEnemy
{
    [SerializeField]
    private SpriteRenderer _maskImage;

    private bool _hasMovedMask = false;

    public override void Set(CombatManager combatManager, int order, HealthBar healthBar, DuffIndicator duffIndicator)
    {
        base.Set(combatManager, order, healthBar, duffIndicator);

        combatManager.AbilitySequence.OnPrimeAbility.AddListener(OnPrimeAbility);
        combatManager.AbilitySequence.PrematureHideBackground++;
        // Detached to the scene root with its world position kept, then attached to this enemy's
        // root transform on the first Act.
        _maskImage.transform.SetParent(null, true);
    }

    public override void Act(CombatManager combatManager)
    {
        base.Act(combatManager);
        if (!_hasMovedMask)
        {
            _maskImage.transform.SetParent(transform.root, true);
            _hasMovedMask = true;
        }
    }

    protected override void Die()
    {
        base.Die();
        _combatManager.AbilitySequence.OnPrimeAbility.RemoveListener(OnPrimeAbility);
        _combatManager.AbilitySequence.PrematureHideBackground--;
    }

    private void OnPrimeAbility(bool value)
    {
        _maskImage.color = value ? Color.grey : Color.white;
    }

    public override void Engage()
    {
        base.Engage();

        // Assigned rather than added, so it replaces whatever handler OnAttack held before.
        _combatManager.OnAttack = OnAttack;

        DisplayHealth();

        DisplayHealthBar(3);
    }

    private void OnAttack(EncounterPawn target, bool isCrit)
    {
        if (target is EncounterHero)
        {
            return;
        }

        // Hits on heroes and on itself don't refresh the display.
        if (target == this)
        {
            return;
        }

        _animator.SetTrigger(isCrit ? "Crit" : "Hurt");

        DisplayHealth();
    }

    /// <summary>
    /// Its health is the mean of the other enemies' health, e.g. 0.4 and 0.8 give 0.6; with no
    /// other enemies it is 0.
    /// </summary>
    private void DisplayHealth()
    {
        var enemies = new System.Collections.Generic.List<Enemy>(_combatManager.AllEnemies);

        enemies.Remove(this);

        float total = 0;
        enemies.ForEach(n => total += n.Health);

        float health = enemies.Count > 0 ? total / enemies.Count : 0f;

        HitPoints.Current = health;
        HitPoints.Maximum = 1;

        _healthBar.SetHealth(health);

        // TrueForAll returns true for an empty list, so this branch also runs when there are no
        // other enemies.
        bool isDead = enemies.TrueForAll(n => n.IsAlive == false);
        if (isDead)
        {
            // Current is set to 1 and then passed as the damage amount.
            HitPoints.Current = 1;
            _combatManager.Attack(_combatManager.ActiveHero, Element.Type.None, HitPoints.Current, this);
        }
        else
        {
            DisplayHealthBar(.5f);
        }
    }

    protected override void AttackAction(CombatManager combatManager)
    {
        return;
    }

    public override void ApplyDuff(Duff duff)
    {
        return;
    }

    public override void RemoveDuff()
    {
        return;
    }
}
