/*
 * Names the parameter keys, such as "storyId" or "jobId", that identify items of each kind. These
 * are string constants, and AllParams gathers all fifteen.
 */
namespace GalnoRex
{
    public static class ParamIds
    {
        public const string CommunityGame = "communityGameId";
        public const string DailyReward = "dailyRewardId";
        public const string ContentItem = "contentItemId";
        public const string Sword = "swordId";
        public const string RewardCollection = "rewardCollectionId";
        public const string RewardCollectionUpgrade = "rewardCollectionUpgradeId";
        public const string Story = "storyId";
        public const string Episode = "episodeId";
        public const string Character = "characterId";
        public const string CharacterVideo = "characterVideoId";
        public const string MapLocation = "mapLocationId";
        public const string Trophy = "trophyId";
        public const string Achievement = "achievementId";
        public const string Job = "jobId";
        public const string TimeGame = "timeGameId";

        /// <summary>
        /// Lists each constant above once, in declaration order; a new constant must be added here
        /// too or anything iterating AllParams will not see it.
        /// </summary>
        public static readonly string[] AllParams = new string[]
        {
            CommunityGame,
            DailyReward,
            ContentItem,
            Sword,
            RewardCollection,
            RewardCollectionUpgrade,
            Story,
            Episode,
            Character,
            CharacterVideo,
            MapLocation,
            Trophy,
            Achievement,
            Job,
            TimeGame
        };
    }
}
