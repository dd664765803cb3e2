using UnityEngine;

/// <summary>
/// Heals each target by a fraction of its maximum health: 0.25 of 200 heals 50.
/// </summary>
public class HealEffect : Effect
{
    [SerializeField, Range(0f, 1f)]
    private float _factor;

    public override void Apply(CombatManager combatManager, EncounterPawn source, EncounterPawn[] targets)
    {
        for (int i = 0; i < targets.Length; i++)
        {
            targets[i].Heal(_factor);
        }
    }
}
