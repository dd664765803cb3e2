/*
 * Mini-boss that takes its element from randomly drawn swords the same way NohyasEnemy does,
 * redrawing in Set and whenever SetRandomType is called. Its special slides it 10 units to the
 * right and asks the combat manager for RandomEnemyTypeChange. It slides back when that reports
 * done through OnSpecialDone. With only one alive enemy it attacks instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelmeRix;
using UnityEngine;
using UnityEngine.UI;

public class NohyasMiniBossEnemy : ScriptedEnemy
{
    [SerializeField]
    private Sword[] _swords;

    [SerializeField]
    private Group[] _enemiesToSpawn;

    private List<Sword> availableSwords = new List<Sword>();

    [SerializeField] private SVGImporter.SVGRenderer _sword;

    private Vector3 _startPosition;

    private int _attackHash = Animator.StringToHash("Attack");

    public override void Set(CombatManager combatManager, int order, HealthBar healthBar, DuffIndicator duffIndicator)
    {
        base.Set(combatManager, order, healthBar, duffIndicator);

        Sword sword = GetRandomSword();
        SetSword(sword, false);
    }

    public override void SetRandomType()
    {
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

    private Sword GetRandomSword()
    {
        if (availableSwords.Count == 0)
        {
            availableSwords.AddRange(_swords);
        }

        Sword sword = availableSwords[UnityEngine.Random.Range(0, availableSwords.Count)];
        availableSwords.Remove(sword);

        return sword;
    }

    private void SetSword(Sword sword, bool useAnimation)
    {
        CurrentForm.ElementType = sword.ElementType;

        UpdateRing(useAnimation);

        _sword.vectorGraphics = sword.GameGraphic;
    }

    protected override void SpecialAction(CombatManager combatManager)
    {
        if (combatManager.AliveEnemies.Count == 1)
        {
            AttackAction(combatManager);
            return;
        }

        // Saved so OnSpecialDone can return here; overwritten on each special.
        _startPosition = transform.position;

        StartCoroutine(MoveTo(_startPosition + Vector3.right * 10, 15));

        StartCoroutine(DoAttack(() =>
        {
            combatManager.RandomEnemyTypeChange(OnSpecialDone);
        }, 0.4f));

    }

    private void OnSpecialDone()
    {
        StartCoroutine(MoveTo(_startPosition, 15));
    }

    /// <summary>
    /// Moves only along x, keeping y and z from where the move began. The last step is clamped so x
    /// lands exactly on the target, which is what ends the loop. At speed 15, the 10-unit slide
    /// takes about two thirds of a second.
    /// </summary>
    private IEnumerator MoveTo(Vector3 position, float speed)
    {
        Vector3 newpos = transform.position;

        // Each frame writes the whole stored position back, so changes to y or z made by other
        // code during the move are overwritten.
        while (newpos.x != position.x)
        {
            if (newpos.x > position.x)
            {
                newpos.x -= Time.deltaTime * speed;

                if (newpos.x < position.x)
                {
                    newpos.x = position.x;
                }
            }
            else
            {
                newpos.x += Time.deltaTime * speed;

                if (newpos.x > position.x)
                {
                    newpos.x = position.x;
                }
            }
            transform.position = newpos;

            yield return null;
        }
    }
}
