/// <summary>
/// Two enums with the same three audio categories in different member orders, so their integer
/// values differ.
/// </summary>
public enum AudioTypes
{
    Music,
    Voice,
    Sfx
}

public enum AudioGroup
{
    Music,
    Sfx,
    Voice
}
