/// <summary>
/// Names two target selections: a hero, or all enemies.
/// </summary>
public enum Selector
{
    Hero,
    EnemyAll
}
