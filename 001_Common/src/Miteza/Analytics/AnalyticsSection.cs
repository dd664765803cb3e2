namespace Miteza.Analytics
{
    /// <summary>
    /// The part of the app a page or action belongs to. The raw member name is sent as "section"
    /// and inside "hierachy"; none sends no section. Only account is marked as not requiring
    /// authentication.
    /// </summary>
    public enum AnalyticsSection
    {
        none,
        account,
        prequest,
        quest,
        swords
    }
}
