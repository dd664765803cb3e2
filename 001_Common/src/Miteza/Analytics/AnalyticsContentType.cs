namespace Miteza.Analytics
{
    /// <summary>
    /// The kind of content an action concerns, sent as "content_type" through ToLabel, so none
    /// gives "adbp:none".
    /// </summary>
    public enum AnalyticsContentType
    {
        none
    }
}
