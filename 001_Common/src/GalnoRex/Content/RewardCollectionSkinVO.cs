using System.Collections.Generic;

namespace GalnoRex.Content
{
    /// <summary>
    /// The look of a chest, from the content files "reward_collection_skin[_lang]": one set of images for each
    /// chest level.
    /// </summary>
    public class RewardCollectionSkinVO
    {
        public uint id { get; set; }
        public bool locked { get; set; }
        public List<SkinImages> skins { get; set; }

        /// <summary>
        /// The image addresses of the chest's pieces at a level (1 for the first).
        /// </summary>
        public class SkinImages
        {
            public int level { get; set; }
            public string bottom_image { get; set; }
            public string top_closed_image { get; set; }
            public string top_open_image { get; set; }
            public string lock_image { get; set; }
        }
    }
}
