/*
 * Holds string constants that name commands, each written as lowercase words joined by hyphens.
 * They cover these areas: creating a story and identifying an episode; meeting characters and
 * watching their videos; visiting map locations; unlocking and buying swords, content items and
 * reward collections. They also cover starting, stopping and completing jobs, time games and
 * community games; shortening games with ads or credits; daily rewards and ad rewards; and
 * unlocking trophies and achievements.
 */
namespace GalnoRex
{
    /// <summary>
    /// Each string is const, so it is copied into the calling code at compile time. A changed value
    /// therefore reaches other assemblies only after they are rebuilt.
    /// </summary>
    public static class Commands
    {
        public const string ClearNewSwords = "clear-new-swords";
		public const string StoryCreate = "story-create";
		public const string EpisodeIdentify = "episode-identify";
        public const string CharacterMeet = "character-meet";
        public const string CharacterVideoWatch = "character-video-watch";
        public const string MapLocationVisit = "map-location-visit";
        public const string SwordExternalUnlock = "sword-external-unlock";
        public const string BuyContentItem = "buy-content-item";
        public const string BuySword = "buy-sword";
        public const string BuyRewardCollection = "buy-reward-collection";
        public const string BuyRewardCollectionUpgrade = "buy-reward-collection-upgrade";
        public const string JobComplete = "job-complete";
        public const string JobCompleteTask = "job-complete-task";
        public const string JobStart = "job-start";
        public const string JobStop = "job-stop";
        public const string RewardCollectionOpen = "reward-collection-open";
        public const string TimeGameComplete = "time-game-complete";
        public const string TimeGameStart = "time-game-start";
        public const string TimeGameStop = "time-game-stop";
        public const string TimeGameShortenWithAd = "time-game-shorten-with-ad";
        public const string TimeGameShortenWithCredits = "time-game-shorten-with-credits";
        public const string CommunityGameStart = "community-game-start";
        public const string CommunityGameShortenWithAd = "community-game-shorten-with-ad";
        public const string CommunityGameShortenWithCredits = "community-game-shorten-with-credits";
        public const string CommunityGameComplete = "community-game-complete";
        public const string DailyRewardGet = "daily-reward-get";
        public const string GetCreditsFromAd = "get-credits-from-ad";
        public const string GetSwordFromAd = "get-sword-from-ad";
        public const string GetRewardCollectionUpgradeFromAd = "get-reward-collection-upgrade-from-ad";
        public const string UnlockTrophy = "unlock-trophy";
        public const string UnlockAchievement = "unlock-achievement";
    }
}
