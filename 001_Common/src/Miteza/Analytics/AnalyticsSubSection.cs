namespace Miteza.Analytics
{
    /// <summary>
    /// The part of a section a page belongs to. It is sent through ToLabel, which turns
    /// underscores into spaces; none sends no subsection but still ends the "hierachy" value.
    /// </summary>
    public enum AnalyticsSubSection
    {
        none
    }
}
