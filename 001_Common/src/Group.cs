using UnityEngine;

/// <summary>
/// A kind of enemy that a wave can hold: one of its Enemies is picked at random, and it costs its
/// PointCost of the player's wave budget. Nohyas also summons from groups.
/// </summary>
public class Group : ScriptableObject
{
    [SerializeField]
    private Enemy[] _enemies;

    [SerializeField]
    private int _pointCost;

    public Enemy[] Enemies
    {
        get { return _enemies; }
    }

    public int PointCost
    {
        get { return _pointCost; }
    }
}
