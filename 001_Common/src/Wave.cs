/// <summary>
/// Groups an array of enemies with an integer point cost.
/// </summary>
public struct Wave
{
    public int PointCost;
    public Enemy[] Enemies;
}
