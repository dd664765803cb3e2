namespace GalnoRex.Content
{
    /// <summary>
    /// A reward collection (a chest) of the content files "reward_collection[_lang]"; skin_id names its
    /// RewardCollectionSkinVO, or null for the game's default skins.
    /// </summary>
    public class RewardCollectionVO
    {
        public uint id { get; set; }
        public bool locked { get; set; }
        public uint? skin_id { get; set; }
    }
}
