/// <summary>
/// Names a scripted action: none, attack, special, or charge.
/// </summary>
public enum ScriptedAction
{
    None,
    Attack,
    Special,
    Charge
}
