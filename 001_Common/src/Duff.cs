using SVGImporter;
using UnityEngine;

/// <summary>
/// A timed status effect on a pawn, such as a stronger attack or a slower enemy. One asset is
/// shared by every pawn it is applied to, so it keeps no state of its own: the pawn counts its
/// Duration down and shows its Icon on its duff indicator, and Applying and Removing run once each
/// when the duff comes and goes.
/// </summary>
public abstract class Duff : ScriptableObject
{
    [SerializeField]
    private float _duration;

    [SerializeField]
    private SVGAsset _icon;

    [SerializeField, Tooltip("When true, the duration also runs out while the battle is not engaged")]
    private bool _ignoreEngagedMode;

    public float Duration
    {
        get { return _duration; }
    }

    /// <summary>
    /// Null shows no indicator.
    /// </summary>
    public SVGAsset Icon
    {
        get { return _icon; }
    }

    public bool IgnoreEngagedMode
    {
        get { return _ignoreEngagedMode; }
    }

    public virtual void Applying(EncounterPawn target)
    {
    }

    public virtual void Removing(EncounterPawn target)
    {
    }
}
