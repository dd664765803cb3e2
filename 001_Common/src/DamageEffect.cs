using UnityEngine;

/// <summary>
/// Hits each target with the source hero's sword: its attack times the multiplier, in the sword's
/// element, so the hit is effective against enemies of that element.
/// </summary>
public class DamageEffect : Effect
{
    [SerializeField]
    private float _multiplier = 1f;

    public override void Apply(CombatManager combatManager, EncounterPawn source, EncounterPawn[] targets)
    {
        TelmeRix.Sword sword = ((EncounterHero)source).Sword.Sword;
        for (int i = 0; i < targets.Length; i++)
        {
            combatManager.Attack(source, sword.ElementType, sword.Attack * _multiplier, targets[i]);
        }
    }
}
