using System.Collections.Generic;

namespace GalnoRex.Content
{
    /// <summary>
    /// A content item as a content file holds it: its id, whether it is published, and the countries it is
    /// offered in (see ContentItemVOExtensions).
    /// </summary>
    public interface IContentItemVO
    {
        uint id { get; }
        bool locked { get; }
        bool published { get; }

        /// <summary>
        /// How countries is read: none offers the item everywhere, whitelist only in those countries, blacklist
        /// everywhere but there.
        /// </summary>
        CountryFilterType country_filter_type { get; }

        /// <summary>
        /// Country codes, e.g. "US"; may be null.
        /// </summary>
        List<string> countries { get; }
    }
}
