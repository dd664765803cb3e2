public enum QuestDifficulty
{
    /// <summary>
    /// Declared easiest to hardest, so ordered comparisons follow difficulty.
    /// </summary>
    Easy,
    Medium,
    Hard
}
