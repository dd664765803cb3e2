using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// The backend's reward collections (chests), from the content file "reward_collection[_lang]".
    /// </summary>
    public sealed class RewardCollectionRepository : ContentRepository<RewardCollection, RewardCollectionVO>
    {
        [Inject]
        public RewardCollectionRepository(ContentManager contentManager)
            : base(contentManager, ContentType.reward_collection, vo => new RewardCollection(vo))
        {
        }

        /// <summary>
        /// Null when no collection has the id.
        /// </summary>
        public RewardCollection GetRewardCollectionWithId(uint id)
        {
            return Items.FirstOrDefault(c => c.Id == id);
        }
    }
}
