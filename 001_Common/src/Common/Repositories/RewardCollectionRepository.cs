using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using RSG;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// The backend's reward collections (chests), from the content file "reward_collection[_lang]". It registers
    /// with the content manager, so every content sync refreshes it; until the first sync it holds none.
    /// </summary>
    public sealed class RewardCollectionRepository : IContentSyncable
    {
        private List<RewardCollection> _rewardCollections = new List<RewardCollection>();

        [Inject]
        public RewardCollectionRepository(ContentManager contentManager)
        {
            contentManager.RegisterContentSyncable(this);
        }

        /// <summary>
        /// Replaces the collections with the synced ones; a failed sync keeps the ones held.
        /// </summary>
        public IPromise SyncContent(ContentManager contentManager)
        {
            return contentManager.GetContentData<RewardCollectionVO>(ContentType.reward_collection)
                .Then(vos => { _rewardCollections = vos.Select(vo => new RewardCollection(vo)).ToList(); return Promise.Resolved(); });
        }

        /// <summary>
        /// Null when no collection has the id.
        /// </summary>
        public RewardCollection GetRewardCollectionWithId(uint id)
        {
            return _rewardCollections.FirstOrDefault(c => c.Id == id);
        }
    }
}
