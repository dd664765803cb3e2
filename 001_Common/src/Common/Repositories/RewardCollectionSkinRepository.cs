using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using RSG;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// The backend's chest skins, from the content file "reward_collection_skin[_lang]". It registers with the
    /// content manager, so every content sync refreshes it; until the first sync it holds none.
    /// </summary>
    public sealed class RewardCollectionSkinRepository : IContentSyncable
    {
        private List<RewardCollectionSkin> _skins = new List<RewardCollectionSkin>();

        [Inject]
        public RewardCollectionSkinRepository(ContentManager contentManager)
        {
            contentManager.RegisterContentSyncable(this);
        }

        /// <summary>
        /// Replaces the skins with the synced ones; a failed sync keeps the ones held.
        /// </summary>
        public IPromise SyncContent(ContentManager contentManager)
        {
            return contentManager.GetContentData<RewardCollectionSkinVO>(ContentType.reward_collection_skin)
                .Then(vos => { _skins = vos.Select(vo => new RewardCollectionSkin(vo)).ToList(); return Promise.Resolved(); });
        }

        /// <summary>
        /// Null when no skin has the id.
        /// </summary>
        public RewardCollectionSkin GetSkinWithId(uint id)
        {
            return _skins.FirstOrDefault(s => s.Id == id);
        }
    }
}
