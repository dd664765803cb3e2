/// <summary>
/// The result of a turn: none, heroes won, or enemies won.
/// </summary>
public enum TurnResult
{
    None,
    HeroesWon,
    EnemiesWon
}
