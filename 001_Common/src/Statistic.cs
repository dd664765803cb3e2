using System;
using UnityEngine;

/// <summary>
/// A value with its maximum, such as hit points. It is a class, so a hero's or an enemy's
/// statistic is changed in place by everyone who holds it.
/// </summary>
[Serializable]
public class Statistic
{
    [SerializeField]
    float _current;

    [SerializeField]
    float _maximum;

    public float Current
    {
        get
        {
            return _current;
        }
        set
        {
            _current = value;
        }
    }

    public float Maximum
    {
        get
        {
            return _maximum;
        }
        set
        {
            _maximum = value;
        }
    }
}
