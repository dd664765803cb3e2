using System.Collections.Generic;

namespace GalnoRex.Content
{
    /// <summary>
    /// A time game (an adventure job) of the content files "time_game[_lang]": it runs for duration seconds,
    /// then gives its rewards.
    /// </summary>
    public class TimeGameVO : IContentItemVO
    {
        public uint id { get; set; }
        public bool locked { get; set; }
        public bool published { get; set; }
        public CountryFilterType country_filter_type { get; set; }
        public List<string> countries { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public int duration { get; set; }
        public string image { get; set; }
        public List<RewardVO> rewards { get; set; }
    }
}
