using System.Collections.Generic;

namespace GalnoRex.Content
{
    /// <summary>
    /// An episode of the content files "episode[_lang]": the audio recognition codes it is known by (acr_code and
    /// any alternative_codes), its thumbnail, and how many seconds must pass before it gives a reward again.
    /// </summary>
    public class AcrEpisodeVO
    {
        public uint id { get; set; }
        public bool locked { get; set; }
        public string name { get; set; }
        public string image { get; set; }
        public string acr_code { get; set; }

        /// <summary>
        /// Null when the episode has only its acr_code.
        /// </summary>
        public IEnumerable<string> alternative_codes { get; set; }

        /// <summary>
        /// Null when the episode has no cooldown of its own.
        /// </summary>
        public int? cool_down { get; set; }
    }
}
