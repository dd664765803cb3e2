using UnityEngine;

/// <summary>
/// Changes how long the enemy it is on waits between attacks by a fraction: with 0.5 an enemy of
/// weight 4 waits 6 seconds (dazed).
/// </summary>
public class SpeedDuff : Duff
{
    [SerializeField, Tooltip("The fraction added to the enemy's wait between attacks.")]
    private float _weightChange;

    public float WeightChange
    {
        get { return _weightChange; }
    }
}
