/*
 * Lists the statistics trophies can track, each pairing a tag with a SetType. The Statistics
 * getter builds a new array copy on each read, so callers cannot add or remove entries in the
 * serialized list through it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrophyStatistics : ScriptableObject
{
    [SerializeField]
    List<TrophyStatistic> _statistics = new List<TrophyStatistic>();

    public TrophyStatistic[] Statistics
    {
        get
        {
            return _statistics.ToArray();
        }
    }
}

[Serializable]
public class TrophyStatistic
{
    [SerializeField]
    string _tag;

    [SerializeField]
    SetType _setType;

    public string Tag
    {
        get
        {
            return _tag;
        }
    }

    public SetType SetType
    {
        get
        {
            return _setType;
        }
    }
}
