using System;
using System.Linq;

namespace GalnoRex.Content
{
    public static class ContentItemVOExtensions
    {
        public static bool IsPublished(this IContentItemVO item)
        {
            return item.published;
        }

        /// <summary>
        /// Country codes compare without case. An unknown country (null) gets only the items offered
        /// everywhere or blacklisting some countries.
        /// </summary>
        public static bool IsAvailableForCountry(this IContentItemVO item, string countryCode)
        {
            bool listed = item.countries != null && countryCode != null
                          && item.countries.Any(c => string.Equals(c, countryCode, StringComparison.OrdinalIgnoreCase));

            switch (item.country_filter_type)
            {
                case CountryFilterType.whitelist:
                    return listed;
                case CountryFilterType.blacklist:
                    return !listed;
                default:
                    return true;
            }
        }
    }
}
