using System.Collections.Generic;

namespace GalnoRex.Content
{
    /// <summary>
    /// A character of the content files "character[_lang]".
    /// </summary>
    public class CharacterVO
    {
        public uint id { get; set; }
        public bool locked { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string full_description { get; set; }
        public string alignment { get; set; }
        public string quote { get; set; }
        public string unlock_hint { get; set; }
        public string unlocked_icon { get; set; }
        public string locked_icon { get; set; }
        public string image { get; set; }
        public string alignment_image { get; set; }
        public string vlog_image { get; set; }
        public string keywords { get; set; }
        public List<Polaroid> polaroids { get; set; }
        public bool featured { get; set; }
        public bool only_for_dialogues { get; set; }
        /// <summary>
        /// The content items related to the character, each named by its type (a ContentType name)
        /// and id.
        /// </summary>
        public List<RelatedItem> related { get; set; }

        /// <summary>
        /// A snapshot shown on the character's page.
        /// </summary>
        public class Polaroid
        {
        }

        public class RelatedItem
        {
            public string type { get; set; }
            public uint id { get; set; }
        }
    }
}
