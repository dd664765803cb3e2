/*
 * Read-only IContentItem view of an AcrEpisodeVO that also gathers every code the episode answers
 * to into one set.
 */
using System;
using System.Collections.Generic;
using GalnoRex.Content;

namespace Common.Content
{
    public class AcrEpisode : IContentItem
    {
        private readonly AcrEpisodeVO _vo;

        public AcrEpisode(AcrEpisodeVO vo)
        {
            _vo = vo;
            // Ordinal comparison is case-sensitive and duplicates collapse, so acr_code "A1" with
            // alternatives ["A1","b2"] gives {"A1","b2"}. A null alternatives list leaves only the
            // primary code.
            AcrCodes = new HashSet<string>(StringComparer.Ordinal) {vo.acr_code};
            if (vo.alternative_codes != null)
                AcrCodes.UnionWith(vo.alternative_codes);
        }

        public uint Id
        {
            get { return _vo.id; }
        }

        public bool Locked
        {
            get { return _vo.locked; }
        }

        public string Image
        {
            get { return _vo.image; }
        }

        public int? Cooldown
        {
            get { return _vo.cool_down; }
        }

        public HashSet<string> AcrCodes { get; private set; }
    }
}
