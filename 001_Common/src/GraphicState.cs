/// <summary>
/// Names graphic states: none, four tree kinds, plains, rocky ground, water, or mountain.
/// </summary>
public enum GraphicState
{
    None,
    PineTree,
    OakTree,
    PalmTree,
    MapleTree,
    Plains,
    Rocky,
    Water,
    Mountain,

}
