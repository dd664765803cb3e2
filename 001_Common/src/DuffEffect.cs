using UnityEngine;

/// <summary>
/// Puts a duff on each target, such as a dazed enemy or a stronger hero.
/// </summary>
public class DuffEffect : Effect
{
    [SerializeField]
    private Duff _duff;

    public override void Apply(CombatManager combatManager, EncounterPawn source, EncounterPawn[] targets)
    {
        for (int i = 0; i < targets.Length; i++)
        {
            combatManager.ApplyDuff(_duff, targets[i]);
        }
    }
}
