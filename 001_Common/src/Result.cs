public enum Result
{
    /// <summary>
    /// None is 0, the default; TargetDied is the only other outcome.
    /// </summary>
    None,
    TargetDied
}
