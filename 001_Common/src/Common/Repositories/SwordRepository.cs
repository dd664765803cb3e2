using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using RSG;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// The backend's swords, from the content file "sword[_lang]". It registers with the content
    /// manager, so every content sync refreshes it; until the first sync it holds no swords.
    /// </summary>
    public sealed class SwordRepository : IContentSyncable
    {
        private List<Sword> _swords = new List<Sword>();

        [Inject]
        public SwordRepository(ContentManager contentManager)
        {
            contentManager.RegisterContentSyncable(this);
        }

        /// <summary>
        /// Replaces the swords with the synced ones; a failed sync keeps the ones held.
        /// </summary>
        public IPromise SyncContent(ContentManager contentManager)
        {
            return contentManager.GetContentData<SwordVO>(ContentType.sword)
                .Then(vos => { _swords = vos.Select(vo => new Sword(vo)).ToList(); return Promise.Resolved(); });
        }

        public IEnumerable<Sword> GetAllSwords()
        {
            return _swords;
        }

        /// <summary>
        /// Null when no sword has the id.
        /// </summary>
        public Sword GetSwordById(uint id)
        {
            return _swords.FirstOrDefault(s => s.Id == id);
        }

        /// <summary>
        /// Null when no sword has the slug.
        /// </summary>
        public Sword GetSwordBySlug(string slug)
        {
            return _swords.FirstOrDefault(s => s.Slug == slug);
        }
    }
}
