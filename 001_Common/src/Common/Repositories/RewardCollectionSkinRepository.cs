using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// The backend's chest skins, from the content file "reward_collection_skin[_lang]".
    /// </summary>
    public sealed class RewardCollectionSkinRepository : ContentRepository<RewardCollectionSkin, RewardCollectionSkinVO>
    {
        [Inject]
        public RewardCollectionSkinRepository(ContentManager contentManager)
            : base(contentManager, ContentType.reward_collection_skin, vo => new RewardCollectionSkin(vo))
        {
        }

        /// <summary>
        /// Null when no skin has the id.
        /// </summary>
        public RewardCollectionSkin GetSkinWithId(uint id)
        {
            return Items.FirstOrDefault(s => s.Id == id);
        }
    }
}
