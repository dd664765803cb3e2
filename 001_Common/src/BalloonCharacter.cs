/// <summary>
/// Names a balloon character, with None set to -1 so that Prohyas is 0.
/// </summary>
public enum BalloonCharacter
{
    None = -1,
    Prohyas,
    Vambre

}
