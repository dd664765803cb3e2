using System;
using UnityEngine;

/// <summary>
/// The player's two heroes (0 is Prohyas, 1 is Vambre) with the level and experience they share.
/// Level counts from 0; LevelDisplay is the level as the player sees it, from 1. Experience is the
/// total earned, and the party is at the highest level whose Balancing.GetRequiredExp it has
/// reached.
/// </summary>
[Serializable]
public class Party : IArchivable
{
    [SerializeField]
    Hero[] _heroes = new Hero[0];

    int _level;
    float _experience;

    #region properties

    public Hero[] Heroes
    {
        get
        {
            return _heroes;
        }
    }

    public int Level
    {
        get
        {
            return _level;
        }
    }

    public string LevelDisplay
    {
        get
        {
            return (_level + 1).ToString();
        }
    }

    /// <summary>
    /// Raising the experience past the next level's requirement raises the level, as many levels
    /// as it covers, and with it the heroes' hit points. The level never goes down.
    /// </summary>
    public float Experience
    {
        get
        {
            return _experience;
        }
        set
        {
            _experience = value;

            int level = _level;
            while (_experience >= Balancing.GetRequiredExp(level + 1))
            {
                level++;
            }

            if (level > _level)
            {
                _level = level;
                ApplyLevel();
            }
        }
    }

    #endregion

    /// <summary>
    /// Raises the party one level, granting the experience that level needs.
    /// </summary>
    public void LevelUp()
    {
        Experience = Mathf.Max(_experience, Balancing.GetRequiredExp(_level + 1));
    }

    /// <summary>
    /// Every hero, fallen or not, back to full hit points.
    /// </summary>
    public void Revive()
    {
        for (int i = 0; i < _heroes.Length; i++)
        {
            _heroes[i].HitPoints.Current = _heroes[i].HitPoints.Maximum;
        }
    }

    void ApplyLevel()
    {
        for (int i = 0; i < _heroes.Length; i++)
        {
            _heroes[i].ApplyLevel(_level);
        }
    }

    #region Archival

    public void Load(Archive archive)
    {
        _level = archive.LoadInt("level", 0);
        _experience = archive.LoadFloat("experience", 0);
        for (int i = 0; i < _heroes.Length; i++)
        {
            // The maximum first, so a hero without saved hit points starts at the full maximum.
            _heroes[i].ApplyLevel(_level);
            archive.Load("hero" + i, _heroes[i]);
        }
    }

    public void Save(Archive archive)
    {
        archive.Save("level", _level);
        archive.Save("experience", _experience);
        for (int i = 0; i < _heroes.Length; i++)
        {
            archive.Save("hero" + i, _heroes[i]);
        }
    }

    #endregion
}
