using System;
using System.Collections.Generic;
using System.Linq;
using GalnoRex.Content;
using RSG;

namespace Common.Repositories
{
    /// <summary>
    /// The backend's items of one content type, from its content file "&lt;type&gt;[_lang]". It registers with
    /// the content manager, so every content sync refreshes it; until the first sync it holds none.
    /// </summary>
    public abstract class ContentRepository<TItem, TVO> : IContentSyncable
    {
        private readonly ContentType _contentType;
        private readonly Func<TVO, TItem> _createItem;

        protected ContentRepository(ContentManager contentManager, ContentType contentType, Func<TVO, TItem> createItem)
        {
            _contentType = contentType;
            _createItem = createItem;
            contentManager.RegisterContentSyncable(this);
        }

        protected List<TItem> Items { get; private set; } = new List<TItem>();

        /// <summary>
        /// Replaces the items with the synced ones; a failed sync keeps the ones held.
        /// </summary>
        public IPromise SyncContent(ContentManager contentManager)
        {
            return contentManager.GetContentData<TVO>(_contentType)
                .Then(vos => { Items = vos.Select(_createItem).ToList(); return Promise.Resolved(); });
        }
    }
}
