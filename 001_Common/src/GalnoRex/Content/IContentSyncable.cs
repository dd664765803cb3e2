using RSG;

namespace GalnoRex.Content
{
    /// <summary>
    /// Holds content that ContentManager keeps in sync with the server, e.g. a repository.
    /// </summary>
    public interface IContentSyncable
    {
        /// <summary>
        /// Reads its content through the content manager; resolves once the content is in place.
        /// </summary>
        IPromise SyncContent(ContentManager contentManager);
    }
}
