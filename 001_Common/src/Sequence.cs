using System;

/// <summary>
/// Shares its name with DOTween's Sequence; qualify one where both are in scope.
/// </summary>
[Serializable]
public struct Sequence
{
    public Effect Effect; // Effect which will be executed
    public float Delay; // Delay in seconds before executing the effect.
}
