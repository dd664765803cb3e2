/*
 * Enemy whose special spawns a bat effect on the active hero, lands five small hits, shows the
 * enemy health bars and then heals every alive enemy. Set subscribes OnAbilityUsed, which destroys
 * the bats and clears _batsAnimation. The delayed heal checks that field, so a hero ability used
 * in the meantime cancels the heal.
 */
using UnityEngine;

public class MorbidiaEnemy : ScriptedEnemy
{
    [SerializeField]
    private GameObject _bats;
    [SerializeField]
    private HealEffect _heal;

    private GameObject _batsAnimation;

    private int _specialHash = Animator.StringToHash("Special");
    private int _attackHash = Animator.StringToHash("Attack");

    public override void Set(CombatManager combatManager, int order, HealthBar healthBar, DuffIndicator duffIndicator)
    {
        base.Set(combatManager, order, healthBar, duffIndicator);

        combatManager.OnAbilityUsed.AddListener(OnAbilityUsed);
    }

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
        int multiplier = 5;

        float time = 1;
        float end = 4;

        // spacing is (4 - 1) / 5 = 0.6, so the hits are given 1, 1.6, 2.2, 2.8 and 3.4. Each deals
        // Attack divided by 4, so the five hits together come to five quarters of Attack.
        float spacing = (end - time) / multiplier;

        for (int i = 0; i < multiplier; i ++)
        {
            StartCoroutine(DoAttack(() =>
            {
                combatManager.Attack(this, Element.Type.None, Attack/(multiplier-1), combatManager.ActiveHero);
            }, time+(i*spacing)));
        }

        StartCoroutine(DoAttack(() =>
        {
            foreach(Enemy enemy in combatManager.AliveEnemies)
            {
                enemy.DisplayHealthBar(1);
            }
        }, 3.5f));

        StartCoroutine(DoAttack(() =>
        {
            if(_batsAnimation != null)
            {
                var healTargets = new System.Collections.Generic.List<EncounterPawn>();

                foreach (Enemy enemy in combatManager.AliveEnemies)
                {
                    healTargets.Add(enemy);
                }

                _heal.Apply(combatManager, null, healTargets.ToArray());
            }
        }, 4.5f));

        // Replaced on every special; OnAbilityUsed destroys only the instance held here.
        _batsAnimation = Instantiate(_bats, combatManager.ActiveHero.HitPoint.position, Quaternion.identity);

        Animator.SetTrigger(_specialHash);
    }

    private void OnAbilityUsed()
    {
        if(_batsAnimation != null)
        {
            Destroy(_batsAnimation);
            _batsAnimation = null;
        }
    }
}
