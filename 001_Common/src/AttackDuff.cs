using UnityEngine;

/// <summary>
/// Changes the attack of the pawn it is on by a fraction: with 0.5 an attack of 100 deals 150.
/// </summary>
public class AttackDuff : Duff
{
    [SerializeField, Tooltip("The fraction added to the pawn's attack; negative weakens it.")]
    private float _attackChange;

    public float AttackChange
    {
        get { return _attackChange; }
    }
}
