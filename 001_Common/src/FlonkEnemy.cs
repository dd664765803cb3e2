/*
 * Enemy whose special hits both the active and the passive hero with its full Attack in a single
 * DoAttack call given 0.3, while the Special animation trigger is set right away.
 */
using System;
using UnityEngine;

public class FlonkEnemy : ScriptedEnemy
{
    private int _specialHash = Animator.StringToHash("Special");

    protected override void SpecialAction(CombatManager combatManager)
    {
        StartCoroutine(DoAttack(() =>
        {
            combatManager.Attack(this, Element.Type.None, Attack, combatManager.ActiveHero);
            combatManager.Attack(this, Element.Type.None, Attack, combatManager.PassiveHero);
        }, 0.3f));
        Animator.SetTrigger(_specialHash);
    }
}
