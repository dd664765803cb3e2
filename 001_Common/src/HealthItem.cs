using SVGImporter;
using UnityEngine;

/// <summary>
/// A kind of health item the player carries, such as a heal or a revive. Its texts are looked up
/// by tag as "[" + tag + "_name]" and "[" + tag + "_description]". Effectiveness is the part of a
/// hero's maximum hit points it gives. How many the player carries is per-player state written
/// through the Archive; the authored amount is what a new player starts with.
/// </summary>
public class HealthItem : ScriptableObject, IArchivable
{
    [SerializeField]
    string _tag;

    [SerializeField]
    SVGAsset _icon;

    [SerializeField]
    SVGAsset _graphic;

    [SerializeField]
    HealthType _healthType;

    [SerializeField, Range(0, 1)]
    float _effectiveness;

    [SerializeField, Tooltip("How many a new player carries")]
    int _startAmount;

    /// <summary>
    /// A ScriptableObject gets OnEnable when it loads, so a freshly loaded item holds the start
    /// amount.
    /// </summary>
    void OnEnable()
    {
        CarryAmount = _startAmount;
    }

    #region properties

    public string ItemName
    {
        get
        {
            return Localizer.Localize("[" + _tag + "_name]");
        }
    }

    public string ItemDescription
    {
        get
        {
            return Localizer.Localize("[" + _tag + "_description]");
        }
    }

    public SVGAsset Icon
    {
        get
        {
            return _icon;
        }
    }

    public SVGAsset Graphic
    {
        get
        {
            return _graphic;
        }
    }

    public HealthType HealthType
    {
        get
        {
            return _healthType;
        }
    }

    public float Effectiveness
    {
        get
        {
            return _effectiveness;
        }
    }

    public int CarryAmount { get; set; }

    #endregion

    #region Archival

    public void Load(Archive archive)
    {
        CarryAmount = archive.LoadInt("carryAmount", _startAmount);
    }

    public void Save(Archive archive)
    {
        archive.Save("carryAmount", CarryAmount);
    }

    #endregion
}
