/// <summary>
/// Tells healing apart from reviving.
/// </summary>
public enum HealthType
{
    Heal,
    Revive
}
