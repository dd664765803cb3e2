/// <summary>
/// What one hit did: the damage dealt after the element and armour changes, whether it was an
/// effective (critical) hit, and whether it killed the target. CombatManager reuses one instance
/// for every hit.
/// </summary>
public class Damage
{
    public bool IsCrit { get; set; }

    public Result Result { get; set; }

    public float Value { get; set; }
}
