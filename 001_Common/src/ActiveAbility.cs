using System.Collections;
using UnityEngine;

/// <summary>
/// The special ability of a sword: a component asset, loaded from the Resources path the sword
/// names and instantiated under the hero's encounter sword. Target tells the ability sequence
/// which pawns it marks and hands to the ability; Trigger runs the ability's effects on them, each
/// after its delay.
/// </summary>
public class ActiveAbility : MonoBehaviour
{
    [SerializeField]
    AbilityTarget _target;

    [SerializeField]
    Sequence[] _sequence;

    public AbilityTarget Target
    {
        get
        {
            return _target;
        }
    }

    /// <summary>
    /// Starts the effects and returns the seconds until the last one has been applied.
    /// </summary>
    public float Trigger(CombatManager combatManager, EncounterHero source, EncounterPawn[] targets)
    {
        float duration = 0f;
        for (int i = 0; i < _sequence.Length; i++)
        {
            StartCoroutine(ApplyAfterDelay(_sequence[i], combatManager, source, targets));
            duration = Mathf.Max(duration, _sequence[i].Delay);
        }
        return duration;
    }

    IEnumerator ApplyAfterDelay(Sequence step, CombatManager combatManager, EncounterHero source, EncounterPawn[] targets)
    {
        yield return Yielders.Wait(step.Delay);
        step.Effect.Apply(combatManager, source, targets);
    }
}
