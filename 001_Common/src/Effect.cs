using UnityEngine;

/// <summary>
/// One thing a sword ability or an enemy does to pawns, such as damage, a heal or a duff. An
/// ability runs its effects in sequence, each after its delay.
/// </summary>
public abstract class Effect : MonoBehaviour
{
    /// <summary>
    /// Source is the pawn the effect comes from; it may be null, as for an enemy's heal.
    /// </summary>
    public abstract void Apply(CombatManager combatManager, EncounterPawn source, EncounterPawn[] targets);
}
