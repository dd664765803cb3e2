using System.Collections.Generic;

namespace GalnoRex.Content
{
    /// <summary>
    /// An achievement of the content files "achievement[_lang]": earning it gives the sword sword_id.
    /// </summary>
    public class AchievementVO : IContentItemVO
    {
        public uint id { get; set; }
        public bool locked { get; set; }
        public bool published { get; set; }
        public CountryFilterType country_filter_type { get; set; }
        public List<string> countries { get; set; }
        public string name { get; set; }
        public string image { get; set; }
        public uint sword_id { get; set; }
        public EarnMethod earn_method { get; set; }

        /// <summary>
        /// How the player earns it: none is 0, the default for an unset method; command when the game sends
        /// "unlock-achievement"; automatic when the backend grants it on its own.
        /// </summary>
        public enum EarnMethod
        {
            none,
            command,
            automatic
        }
    }
}
