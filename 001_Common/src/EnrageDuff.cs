using UnityEngine;

/// <summary>
/// The rage of an enemy: its attack rises by a fraction while it lasts. Rex enrages itself, taking
/// the Charm element, and then every attack is a double hit.
/// </summary>
public class EnrageDuff : Duff
{
    [SerializeField, Tooltip("The fraction added to the pawn's attack.")]
    private float _attackChange;

    public float AttackChange
    {
        get { return _attackChange; }
    }
}
