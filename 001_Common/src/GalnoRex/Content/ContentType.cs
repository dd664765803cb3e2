/*
 * Lists the kinds of content item. Apart from Unknown, the members are lowercase names with
 * underscores.
 */
namespace GalnoRex.Content
{
    public enum ContentType
    {
        /// <summary>
        /// Unknown comes first, so it is 0 and is the value a default ContentType holds.
        /// </summary>
        Unknown,

        credit,
        sword,
        character,
        map_location,
        character_video,
        community_game,
        time_game,
        job,
        map_location_item,
        reward_collection,
        reward_collection_upgrade,
        episode,
        story,
        daily_reward,
        trophy,
        achievement,
        game,
        game_event,
		reward_collection_skin,
        app_translation,
        tutorial_video
    }
}
