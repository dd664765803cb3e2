/// <summary>
/// Localizes a tag written in code, such as "[level_text_sword]".Localize(level), with the
/// arguments for its format items.
/// </summary>
public static class LocalizerExtensions
{
    public static string Localize(this string tag, params object[] args)
    {
        return Localizer.Localize(tag, args);
    }
}
