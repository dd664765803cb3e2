using System;
using System.Collections.Generic;

namespace GalnoRex.Content
{
    /// <summary>
    /// A community game of the content files "community_game[_lang]", open between its dates (a null date sets
    /// no bound); its rewards are reached by points scored or by plays.
    /// </summary>
    public class CommunityGameVO : IContentItemVO
    {
        public uint id { get; set; }
        public bool locked { get; set; }
        public bool published { get; set; }
        public CountryFilterType country_filter_type { get; set; }
        public List<string> countries { get; set; }
        public DateTimeOffset? startDate { get; set; }
        public DateTimeOffset? endDate { get; set; }
        public List<RewardsInfo> rewardsPoints { get; set; }
        public List<RewardsInfo> rewardsPlays { get; set; }

        /// <summary>
        /// The reward given on reaching threshold points or plays.
        /// </summary>
        public class RewardsInfo
        {
            public int threshold { get; set; }
            public RewardVO reward { get; set; }
        }
    }
}
