/// <summary>
/// Names taunt kinds: growl, ineffective, or hurt.
/// </summary>
public enum TauntType
{
    Growl,
    Ineffective,
    Hurt
}
