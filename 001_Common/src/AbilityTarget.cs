/// <summary>
/// Lists who an ability aims at: one enemy, one hero, all enemies, all heroes, or a special case.
/// </summary>
public enum AbilityTarget
{
    SingleEnemy,
    SingleHero,
    AllEnemy,
    AllHero,
    Special,
}
