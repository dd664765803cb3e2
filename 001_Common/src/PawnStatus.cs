/// <summary>
/// Names a pawn's status: none, stunned, or confused.
/// </summary>
public enum PawnStatus
{
    None,
    Stunned,
    Confused

}
