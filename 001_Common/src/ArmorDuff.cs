using UnityEngine;

/// <summary>
/// Changes the damage the pawn it is on takes by a fraction: with 0.25 a hit of 100 does 125, with
/// -0.5 it does 50.
/// </summary>
public class ArmorDuff : Duff
{
    [SerializeField, Tooltip("The fraction added to the damage taken; negative protects.")]
    private float _damageChange;

    public float DamageChange
    {
        get { return _damageChange; }
    }
}
