/// <summary>
/// Names the five kingdoms, with None last so that it has the value 5.
/// </summary>
public enum Kingdom
{
    Rhyboflaven,
    DinosaurKingdom,
    Transylbria,
    BarrenFaceland,
    KeelhaulCove,
    None
}
