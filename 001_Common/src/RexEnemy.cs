/*
 * Enemy that enrages itself: Charge applies _enrageDuff, and while its Duff is an EnrageDuff every
 * attack becomes the special double hit on the active hero. Gaining the enrage switches its
 * element to Charm, and losing it switches the element to Single. It greys its mask along with the
 * ability background through OnPrimeAbility and keeps PrematureHideBackground raised while alive.
 */
using System;
using UnityEngine;

public class RexEnemy : ScriptedEnemy
{
    [Header("REX")]
    [SerializeField]
    private EnrageDuff _enrageDuff;
    [SerializeField]
    private SpriteRenderer _maskImage;

    private int _specialHash = Animator.StringToHash("Special");
    private int _chargeHash = Animator.StringToHash("Charge");

    private bool _hasMovedMask = false;

    public override void Set(CombatManager combatManager, int order, HealthBar healthBar, DuffIndicator duffIndicator)
    {
        base.Set(combatManager, order, healthBar, duffIndicator);

        combatManager.AbilitySequence.OnPrimeAbility.AddListener(OnPrimeAbility);
        // Balanced by the decrement in Die; without that, AbilitySequence would keep hiding the
        // background early after this enemy is gone.
        combatManager.AbilitySequence.PrematureHideBackground++;
    }

    public override void Act(CombatManager combatManager)
    {
        base.Act(combatManager);
        if (!_hasMovedMask)
        {
            // Reparented only once, on the first Act, keeping its world position.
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

    protected override void AttackAction(CombatManager combatManager)
    {
        EnrageDuff enrageDuff = Duff as EnrageDuff;

        if(enrageDuff != null)
        {
            SpecialAction(combatManager);
        }
        else
        {
            base.AttackAction(combatManager);
        }
    }

    protected override void SpecialAction(CombatManager combatManager)
    {
        StartCoroutine(DoAttack(() =>
        {
            combatManager.Attack(this, Element.Type.None, Attack, combatManager.ActiveHero);
        }, 0.3f));
        // The second hit is given 0.6, against 0.3 for the first.
        StartCoroutine(DoAttack(() =>
        {
            combatManager.Attack(this, Element.Type.None, Attack, combatManager.ActiveHero);
        }, 0.6f));
        Animator.SetTrigger(_specialHash);
    }

    protected override void ChargeAction(CombatManager combatManager)
    {
        StartCoroutine(DoAttack(() =>
        {
            combatManager.ApplyDuff(_enrageDuff, this);
        }, 0.3f));
        Animator.SetTrigger(_chargeHash);
    }

    public override void ApplyDuff(Duff duff)
    {
        // Checks the incoming duff, while RemoveDuff checks the one currently held, which is why
        // its check comes before base.RemoveDuff.
        EnrageDuff enrageDuff = duff as EnrageDuff;

        if(enrageDuff != null)
        {
            CurrentForm.ElementType = Element.Type.Charm;
            UpdateRing(true);
        }

        base.ApplyDuff(duff);
    }

    public override void RemoveDuff()
    {
        EnrageDuff enrageDuff = Duff as EnrageDuff;

        if(enrageDuff != null)
        {
            CurrentForm.ElementType = Element.Type.Single;
            UpdateRing(true);
        }

        base.RemoveDuff();
    }
}
