/*
 * Enemy that attacks the active hero. Its special summons enemyToSpawn into enemy slot 0 when that
 * slot is empty and falls back to a normal attack otherwise.
 */
using System;
using UnityEngine;

public class GateauxEnemy : ScriptedEnemy
{
    [SerializeField]
    private Enemy enemyToSpawn;

    private int _specialHash = Animator.StringToHash("Special");
    private int _attackHash = Animator.StringToHash("Attack");

    protected override void AttackAction(CombatManager combatManager)
    {
        StartCoroutine(DoAttack(() =>
        {
            combatManager.Attack(this, Element.Type.None, Attack, combatManager.ActiveHero);
        }, 1f));
        Animator.SetTrigger(_attackHash);
    }

    protected override void SpecialAction(CombatManager combatManager)
    {
        int slotIndex = 0;

        Enemy enemy = combatManager.GetEnemyAtSlot(slotIndex);

        if (enemy == null)
        {
            StartCoroutine(DoAttack(() =>
            {
                Enemy spawnedEnemy = combatManager.SpawnEnemy(slotIndex, enemyToSpawn, true);

                // The level is captured at spawn time. During Engage, EnemyLevel reads 5 lower and
                // is then put back, e.g. 20 becomes 15 for the call and returns to 20.
                int enemyLevel = _combatManager.EnemyLevel;

                // The Engage step is a second DoAttack given 0.3, started from inside the first
                // one, which was given 0.5.
                StartCoroutine(DoAttack(() =>
                {
                    _combatManager.EnemyLevel = enemyLevel - 5;
                    spawnedEnemy.Engage();
                    spawnedEnemy.IsEngaged = combatManager.IsEngaged;
                    _combatManager.EnemyLevel = enemyLevel;
                }, 0.3f));
            }, 0.5f));

            Animator.SetTrigger(_specialHash);
        }
        else
        {
            AttackAction(combatManager);
        }
    }
}
