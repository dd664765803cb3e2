/// <summary>
/// Names two sword kinds, shooting and swinging.
/// </summary>
public enum SwordType
{
    Shooting,
    Swinging
}
