/// <summary>
/// A serializable pairing of a selector with the effect it applies.
/// </summary>
[System.Serializable]
public struct SelectorOption
{
    public Selector Selector;
    public Effect Option;
}
