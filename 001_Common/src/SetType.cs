/// <summary>
/// Names how a value is set: added, replaced, or replaced only if greater.
/// </summary>
public enum SetType
{
    Add,
    Replace,
    ReplaceIfGreater
}
