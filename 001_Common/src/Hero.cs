using System;
using UnityEngine;

/// <summary>
/// One hero of the party (0 is Prohyas, 1 is Vambre): hit points and one or two swords.
/// SwordIndices are positions in SwordCollection's inventory, which keeps its order; a slot
/// number (0 or 1) is a position in SwordIndices, and PrimarySword is the slot of the sword in
/// hand. The authored fields are the start of a new player; the rest is saved through the Archive.
/// </summary>
[Serializable]
public class Hero : IArchivable
{
    /// <summary>
    /// Maximum hit points at party level 0. Balancing raises them with the party's level.
    /// </summary>
    [SerializeField]
    float _baseHitPoints = 100;

    /// <summary>
    /// Inventory positions of the swords a new player's hero holds; one or two.
    /// </summary>
    [SerializeField]
    int[] _startSwordIndices = { 0 };

    Statistic _hitPoints = new Statistic();
    int[] _swordIndices = new int[0];
    int _primarySword;

    #region properties

    public Statistic HitPoints
    {
        get
        {
            return _hitPoints;
        }
    }

    public bool IsAlive
    {
        get
        {
            return _hitPoints.Current > 0;
        }
    }

    public int[] SwordIndices
    {
        get
        {
            return _swordIndices;
        }
    }

    public int PrimarySword
    {
        get
        {
            return _primarySword;
        }
    }

    /// <summary>
    /// The other slot. A hero with one sword has no sword in it, so callers check
    /// SwordIndices.Length first.
    /// </summary>
    public int SecondarySword
    {
        get
        {
            return _primarySword == 0 ? 1 : 0;
        }
    }

    #endregion

    public TelmeRix.Sword GetSword(int slot)
    {
        return SwordCollection.Instance.GetSword(_swordIndices[slot]);
    }

    /// <summary>
    /// Puts an inventory sword in a slot. Filling the empty second slot of a one-sword hero gives
    /// the hero a second sword.
    /// </summary>
    public void SetSword(int slot, TelmeRix.Sword sword)
    {
        if (slot >= _swordIndices.Length)
        {
            Array.Resize(ref _swordIndices, slot + 1);
        }
        _swordIndices[slot] = SwordCollection.Instance.IndexOfSword(sword);
    }

    /// <summary>
    /// The other sword comes to hand. A hero with one sword keeps it.
    /// </summary>
    public void SwapSwords()
    {
        if (_swordIndices.Length > 1)
        {
            _primarySword = SecondarySword;
        }
    }

    /// <summary>
    /// Sets the maximum hit points for the party's level. A living hero gains the added points, a
    /// fallen one stays down.
    /// </summary>
    public void ApplyLevel(int partyLevel)
    {
        float maximum = Balancing.GetHeroHealth(_baseHitPoints, partyLevel);
        if (IsAlive)
        {
            _hitPoints.Current += maximum - _hitPoints.Maximum;
        }
        _hitPoints.Maximum = maximum;
    }

    #region Archival

    /// <summary>
    /// The maximum comes from the party level, so the party applies it before loading the hero; a
    /// hero with no saved hit points starts with full health.
    /// </summary>
    public void Load(Archive archive)
    {
        _hitPoints.Current = archive.LoadFloat("hitPoints", _hitPoints.Maximum);
        _swordIndices = new int[archive.LoadInt("swordCount", _startSwordIndices.Length)];
        for (int i = 0; i < _swordIndices.Length; i++)
        {
            _swordIndices[i] = archive.LoadInt("sword" + i, i < _startSwordIndices.Length ? _startSwordIndices[i] : 0);
        }
        _primarySword = archive.LoadInt("primarySword", 0);
    }

    public void Save(Archive archive)
    {
        archive.Save("hitPoints", _hitPoints.Current);
        archive.Save("swordCount", _swordIndices.Length);
        for (int i = 0; i < _swordIndices.Length; i++)
        {
            archive.Save("sword" + i, _swordIndices[i]);
        }
        archive.Save("primarySword", _primarySword);
    }

    #endregion
}
