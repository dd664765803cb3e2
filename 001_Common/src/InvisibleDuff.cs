/// <summary>
/// Hides the enemy it is on inside a snowball: everything but its ring moves out of sight until the
/// duff ends. An enemy that dies under it breaks out of the snowball at once.
/// </summary>
public class InvisibleDuff : Duff
{
    public override void Applying(EncounterPawn target)
    {
        var enemy = target as Enemy;
        if (enemy != null)
        {
            enemy.SetVisible(false);
        }
    }

    public override void Removing(EncounterPawn target)
    {
        var enemy = target as Enemy;
        if (enemy != null)
        {
            enemy.SetVisible(true);
        }
    }
}
