/*
 * Enemy whose element comes from a randomly drawn sword: Set picks one without animation, and
 * Charge draws a new one with the ring animation. Swords are drawn without repeats until all of
 * _swords have been used, then the pool refills. Its special summons a random enemy from a random
 * group into slot 0, or into slot 6 if slot 0 is taken. When both slots are occupied it attacks
 * normally instead.
 */
using System;
using System.Collections.Generic;
using TelmeRix;
using UnityEngine;
using UnityEngine.UI;

public class NohyasEnemy : ScriptedEnemy
{
    [SerializeField]
    private Sword[] _swords;

    [SerializeField]
    private Group[] _enemiesToSpawn;

    private List<Sword> availableSwords = new List<Sword>();

	[SerializeField] private SVGImporter.SVGRenderer _sword;

	private int _specialHash = Animator.StringToHash("Special");
    private int _attackHash = Animator.StringToHash("Attack");
    private int _chargeHash = Animator.StringToHash("Charge");

    public override void Set(CombatManager combatManager, int order, HealthBar healthBar, DuffIndicator duffIndicator)
    {
        base.Set(combatManager, order, healthBar, duffIndicator);

        Sword sword = GetRandomSword();
        SetSword(sword, false);
    }

    protected override void AttackAction(CombatManager combatManager)
    {
        StartCoroutine(DoAttack(() =>
        {
            combatManager.Attack(this, Element.Type.None, Attack, combatManager.ActiveHero);
        }, 0.4f));
        Animator.SetTrigger(_attackHash);
    }

    protected override void ChargeAction(CombatManager combatManager)
    {
        StartCoroutine(DoAttack(() =>
        {
            Sword sword = GetRandomSword();
            SetSword(sword, true);
        }, 0.35f));
        Animator.SetTrigger(_chargeHash);
    }

    /// <summary>
    /// With three swords, each comes up once per round of three draws; the last sword of one round
    /// can still come up first in the next.
    /// </summary>
    private Sword GetRandomSword()
    {
        if(availableSwords.Count == 0)
        {
            availableSwords.AddRange(_swords);
        }

        Sword sword = availableSwords[UnityEngine.Random.Range(0, availableSwords.Count)];
        availableSwords.Remove(sword);

        return sword;
    }

    private void SetSword(Sword sword, bool useAnimation)
    {
        // The current form's element follows the sword, and UpdateRing redraws the element ring,
        // animated only when called from Charge.
        CurrentForm.ElementType = sword.ElementType;

        UpdateRing(useAnimation);

		_sword.vectorGraphics = sword.GameGraphic;
        _sword.sortingOrder = -210;
    }

    protected override void SpecialAction(CombatManager combatManager)
    {
        int slotIndex = 0;

        Enemy enemy = combatManager.GetEnemyAtSlot(slotIndex);

        // Slot 6 is checked only when slot 0 is taken, so enemy is null only if the chosen slot is
        // empty.
        if(enemy != null)
        {
            slotIndex = 6;
            enemy = combatManager.GetEnemyAtSlot(slotIndex);
        }

        if(enemy == null)
        {

            StartCoroutine(DoAttack(() =>
            {
                Group group = _enemiesToSpawn[UnityEngine.Random.Range(0, _enemiesToSpawn.Length)];

                Enemy enemyToSpawn = group.Enemies[UnityEngine.Random.Range(0, group.Enemies.Length)];

                Enemy spawnedEnemy = combatManager.SpawnEnemy(slotIndex, enemyToSpawn, true);

                // Engage runs while EnemyLevel reads 3 below the captured level, e.g. 20 becomes
                // 17, and the level is restored afterwards.
                int enemyLevel = _combatManager.EnemyLevel;

                StartCoroutine(DoAttack(() =>
                {
                    _combatManager.EnemyLevel = enemyLevel - 3;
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
