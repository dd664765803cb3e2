using UnityEngine;

/// <summary>
/// The special ability of a sword: a component asset, loaded from the Resources path the sword
/// names and instantiated under the hero's encounter sword. Target tells the ability sequence
/// which pawns it marks and hands to the ability.
/// </summary>
public class ActiveAbility : MonoBehaviour
{
    [SerializeField]
    AbilityTarget _target;

    public AbilityTarget Target
    {
        get
        {
            return _target;
        }
    }
}
