using System;
using UnityEngine;

/// <summary>
/// How hard the encounters are for the player: the level of the enemies and the budget of points
/// a wave of enemies may cost. A lost encounter lowers the budget, never below MinWaveBudget. The
/// authored fields are the start of a new player; the rest is saved through the Archive.
/// </summary>
[Serializable]
public class Difficulty : IArchivable
{
    [SerializeField]
    int _startEnemyLevel;

    [SerializeField]
    int _startWaveBudget = 10;

    [SerializeField]
    int _minWaveBudget = 5;

    public int EnemyLevel { get; set; }

    public int WaveBudget { get; set; }

    public int MinWaveBudget
    {
        get
        {
            return _minWaveBudget;
        }
    }

    public void Load(Archive archive)
    {
        EnemyLevel = archive.LoadInt("enemyLevel", _startEnemyLevel);
        WaveBudget = archive.LoadInt("waveBudget", _startWaveBudget);
    }

    public void Save(Archive archive)
    {
        archive.Save("enemyLevel", EnemyLevel);
        archive.Save("waveBudget", WaveBudget);
    }
}
