public enum QuestState
{
    /// <summary>
    /// Stay is 0, so the default state is Stay, not Hide or Show.
    /// </summary>
    Stay,
    Hide,
    Show
}
